/*
 * Supplies the device id for geofence synchronization by calling a getter given at construction,
 * so the id is read anew on every access instead of cached.
 */
using System;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    public class GeofenceSyncronizationExecutorSettings : Core.Operations.IGeofenceSyncronizationExecutorSettings
    {
        public GeofenceSyncronizationExecutorSettings(Func<string> uniqueDeviceIdGetter)
        {
            Check.That<PreCondition>().WithId("180226114423").IsNotNull(uniqueDeviceIdGetter);

            m_uniqueDeviceIdGetter = uniqueDeviceIdGetter;
        }

        public string UniqueDeviceId => m_uniqueDeviceIdGetter();

        readonly Func<string> m_uniqueDeviceIdGetter;
    }
}
