using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.WiFiConfiguration
{
	//***********************************************************************
    public static class AccessPoint
	{
		//-------------------------------------------------------------------
		public static readonly LazyInjectable<IAndroidPieHeuristics> AndroidPieHeuristics = new LazyInjectable<IAndroidPieHeuristics>();

		//-------------------------------------------------------------------
		public static readonly Injectable<IClock> Clock = new Injectable<IClock>();

		//-------------------------------------------------------------------
		public static readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();

		//-------------------------------------------------------------------
		public static readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();

		//-------------------------------------------------------------------
		public static readonly Injectable<IWiFiConfigSettings> Settings = new Injectable<IWiFiConfigSettings>();

		//-------------------------------------------------------------------
		public static bool IsNotRemoteGwThermo(UtilsLite.Wizards.WizardContext context)
		{
			// Returns false rather than true when the SSID cannot be read on Android Pie or later,
			// so "not remote" is only claimed when it can be checked.
			Check.That<PreCondition>()
				.WithId("190328220706").IsNotNull(context);

            if (context.IsAndroid() && context.IsAndroidPieOrAbove())
            {
	            // Both calls return delegates; they are invoked in the condition below, so the
	            // state is read at the moment of the check.
	            var hasAccessFineLocationPermissions = context.AccessFineLocationPermissionsGranted();
	            var isGeolocationActive = context.IsGeolocationActive();
	            if (!hasAccessFineLocationPermissions() || !isGeolocationActive())
	            {
		            // This is to cover the issue where permissions were revoked or
                    // geolocation was switched off: in this case we cannot retrieve
                    // the current SSID, and then we cannot say with certainty that
                    // we are connected to a remote gw thermo ap
	            	return false;
	            }
            }

            // Off Android Pie, or with permission and geolocation on, the answer is the plain
            // negation of the SSID check.
            return ! _IsRemoteGwThermoSsid();
		}

        //-------------------------------------------------------------------
        public static bool IsRemoteGwThermo(this UtilsLite.Wizards.WizardContext context, bool useAndroidPieFallback)
        {
			// Unlike IsNotRemoteGwThermo, this method may fall back to a heuristic instead of
			// giving up when the SSID is unreadable.
			Check.That<PreCondition>()
				.WithId("190328192833").IsNotNull(context);

            if (context.IsAndroid() && context.IsAndroidPieOrAbove())
            {
	            var hasAccessFineLocationPermissions = context.AccessFineLocationPermissionsGranted();
	            var isGeolocationActive = context.IsGeolocationActive();
	            if (hasAccessFineLocationPermissions() && isGeolocationActive())
	            {
		            // Permission and geolocation are both on, so the current SSID can be read and
		            // compared directly.
		            return _IsRemoteGwThermoSsid();
	            }
	            else if (useAndroidPieFallback)
	            {
		            // This is to cover the issue where permissions were revoked or
		            // geolocation was switched off: in this case we cannot retrieve
		            // the current SSID, and then we cannot say with certainty that
		            // we are connected to a remote gw thermo ap, so we try
		            // a heuristic method
		            return AndroidPieHeuristics.Value.IsConnectedToRemoteGwThermoAccessPoint().ValueOrDefault();
	            }
	            else
	            {
		            // Without the fallback, an unreadable SSID counts as not connected.
		            return false;
	            }
            }
            else
            {
                // On other platforms, or on Android before Pie, the SSID is read with no location
                // preconditions.
                return _IsRemoteGwThermoSsid();
            }
        }

        //-------------------------------------------------------------------
        private static bool _IsRemoteGwThermoSsid()
        {
            return WiFiManagerHelper.IsRemoteGwThermoSsid(WiFiManager.Value); 
        }
    }
}
