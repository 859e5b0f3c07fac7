/*
 * Holds a device description for IMobileDeviceInfo. Manufacturer, model and OS version are stored
 * as passed, without checks, and the device identifier is read once at construction from Android
 * secure settings through the application context; nothing changes afterwards.
 */
using System;
using Android.App;
using Android.Provider;
using BrineNex.Mobile.Core.Infrastructure;

namespace BrineNex.Mobile.Infrastructure
{
    public class MobileDeviceInfo : IMobileDeviceInfo
    {
        public MobileDeviceInfo(
            String manufacturer, String model, String operatingSystemVersion)
        {
            Manufacturer = manufacturer;
            Model = model;
            OperatingSystemVersion = operatingSystemVersion;

            // Take unique identifier assigned to apps and made available
            // starting from Android 8
            MobileDeviceId = Settings.Secure.GetString(Application.Context.ContentResolver,
                    Settings.Secure.AndroidId);
        }

        public String Manufacturer { get; }

        public String Model { get; }

        public String OperatingSystemVersion { get; }

        public String MobileDeviceId { get; }
    }
}
