/*
 * Byte-backed Wi-Fi enums. Implicit members follow on, so SharedKey and On are 1, Wep is 1 and Wpa
 * is 2.
 */
namespace BrineNex.Mobile.Core.WiFiConfiguration
{
	public enum eWepAuth : byte
	{
		Open = 0,
		SharedKey
	}

	public enum eWiFiDhcp : byte
	{
		Off = 0,
		On
	}

	public enum eWiFiAuth : byte
	{
		Open = 0,
		Wep,
		Wpa
	}
}
