using System;

namespace BrineNex.Mobile.WiFiConfiguration
	{
	/// <summary>
	/// Helper static class that provides static helper methods for eWiFiAuth4HiddenNetworks.
	/// </summary>
	public static class WiFiAuthHelper
		{
		//---------------------------------------------------------------------

		#region Public methods

		/// <summary>
		/// Returns a hidden Wi-Fi auth value for the requested normal Wi-Fi auth mode.
		/// </summary>
		public static eWiFiAuth4HiddenNetworks ToHidden(this eWiFiAuth wiFiAuth, eWepAuth wepAuth)
			{
			// Maps each normal auth mode to its hidden-network value; WEP splits in two depending
			// on the WEP auth mode.
			switch (wiFiAuth)
				{
					case eWiFiAuth.Open:
						return eWiFiAuth4HiddenNetworks.Open;
					case eWiFiAuth.Wep:
						// Any WEP auth other than SharedKey maps to WepOpen.
						return (wepAuth == eWepAuth.SharedKey)
							? eWiFiAuth4HiddenNetworks.WepShared
							: eWiFiAuth4HiddenNetworks.WepOpen;
					case eWiFiAuth.Wpa:
						return eWiFiAuth4HiddenNetworks.Wpa;
					case eWiFiAuth.Wpa2:
						return eWiFiAuth4HiddenNetworks.Wpa2;
					case eWiFiAuth.MixedWpaWpa2:
						return eWiFiAuth4HiddenNetworks.MixedWpaWpa2;
					default:
						// Thrown for any mode not listed, so a new eWiFiAuth value needs a case
						// here.
						throw new ArgumentOutOfRangeException("wiFiAuth");
				}
			}

		#endregion
		}
	}
