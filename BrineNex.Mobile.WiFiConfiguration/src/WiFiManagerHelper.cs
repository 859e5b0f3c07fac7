using System.Linq;

using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.WiFiConfiguration
	{
	/// <summary>
	/// Helper static class that provides static helper methods for IWiFiManager.
	/// </summary>
	public static class WiFiManagerHelper
		{
		//---------------------------------------------------------------------

		#region Data

		static readonly Injectable<IWiFiConfigSettings> ms_settings = new Injectable<IWiFiConfigSettings>();

		#endregion

		//---------------------------------------------------------------------

		#region Public methods

		/// <summary>
		/// Checks whether the currently connected WiFi represents a connection to the internal WiFi network set up
		/// by the REM 3.0
		/// </summary>
		public static bool IsRemoteGwThermoSsid(this IWiFiManager self)
			{
			Check.That<PreCondition>().WithId("170611222201").IsNotNull(self);

			// A null current name becomes empty, which matches only an empty configured prefix.
			var currentSsid = self.CurrentSsid() ?? string.Empty;
			// Prefix match, so access point names with a suffix appended still count.
			return currentSsid.StartsWith(ms_settings.Value.RemoteGwThermoAccessPointSsid);
			}

		public static bool AnyNetworkMatchesRemoteGwThermoSsid(this IWiFiManager self, out string ssid)
			{
			Check.That<PreCondition>().WithId("170622123624").IsNotNull(self);

			// Takes the first network whose name starts with the configured prefix; list order
			// decides between several matches.
			var matchingNetwork = self.Networks.FirstOrDefault(
				x => x.StartsWith(ms_settings.Value.RemoteGwThermoAccessPointSsid)
				);

			if (matchingNetwork == null)
				{
				// On no match the out value is empty rather than null.
				ssid = string.Empty;
				return false;
				}

			ssid = matchingNetwork;
			return true;
			}

		#endregion
		}
	}
