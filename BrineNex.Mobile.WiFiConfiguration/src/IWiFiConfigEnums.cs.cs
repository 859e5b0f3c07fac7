/*
 * Enumerations for Wi-Fi configuration: authentication modes, WEP sub-mode, DHCP state,
 * authentication for hidden networks, and countries.
 */
namespace BrineNex.Mobile.WiFiConfiguration{
	
	/// <summary>
	/// Values jump from 2 to 100, so the range is not contiguous, and casting a byte from 3 to 99
	/// gives a value with no named member.
	/// </summary>
	public enum eWiFiAuth : byte { Open=0, Wep=1, Wpa=2, Wpa2=100, MixedWpaWpa2=101,
 SHARED = 102,
 AUTOMATIC = 103, }

	public enum eWepAuth : byte { Open=0, SharedKey=1 }

	public enum eWiFiDhcp : byte { Off=0, On=1 }

	/// <summary>
	/// Numbered apart from eWiFiAuth: casting eWiFiAuth.Wpa, which is 2, to this type gives
	/// WepShared, so convert by member name or an explicit map.
	/// </summary>
	public enum eWiFiAuth4HiddenNetworks : byte { Open=0, WepOpen=1, WepShared=2, Wpa=3, Wpa2=4, MixedWpaWpa2=5, AD_HOC = 6, INFRASTRUCTURE = 7, INVALID = 8, WEP = 9, }

	/// <summary>
	/// Backed by int and numbered from 1 with no zero member, so default(eCountry) is 0 and matches
	/// no country.
	/// </summary>
	public enum eCountry : int 
	{
			
		Italy = 1,
		Spain = 2,
		France = 3,
		Germany = 4,
		Hungary = 5,
		China = 6,
		GreatBritain = 7,
		Macao = 8,
		HongKong = 9,
		Poland = 10,
		Turkey = 11,
		Russia = 12,
		Romania = 13,
		Denmark = 14,
		Portugal = 15,
		Austria = 16,
		Netherlands = 17,
		Belgium = 18,
		CzechRepublic = 19,
		Ukraine = 20,
		Argentina = 21,
		Croatia = 22,
		Greece = 23,
		Belarus = 24,
		Switzerland = 25,
		Ireland = 26,
		Lithuania = 27,
		Kazakhstan = 28,
		Iran = 29,
		Liechtenstein = 30,
		Cyprus = 31,
		Serbia = 32,
		Slovakia = 33,
		Estonia = 34,
		Latvia = 35,
		Bulgaria = 36,
		Canada = 37,
		Usa = 38,
		IsleOfMan = 39,
		Morocco = 40,
		India = 41,
		Vietnam = 42,
		Singapore = 43,
		Indonesia = 44,
		Slovenia = 45,
		ALBANIA = 46,
		AUSTRALIA = 47,
		BOSNIA_HERZEGOVINA = 48,
		FIJI = 49,
		FINLAND = 50,
		KOSOVO = 51,
		MACEDONIA = 52,
		MAURITIUS = 53,
		MONTENEGRO = 54,
		NEW_ZEALAND = 55,
		NORWAY = 56,
		SOUTH_AFRICA = 57,
		SWEDEN = 58,

	}
}
