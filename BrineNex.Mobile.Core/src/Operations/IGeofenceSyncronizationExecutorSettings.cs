/*
 * Supplies the read-only unique device id that the geofence synchronization executor settings
 * expose.
 */
namespace BrineNex.Mobile.Core.Operations {
    #region Imports

    #endregion

    public interface IGeofenceSyncronizationExecutorSettings {
        string UniqueDeviceId { get; }
    }
}
