using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using ICloneable = UtilsLite.ICloneable;

namespace BrineNex.Mobile.WiFiConfiguration
	{
	/// <summary>
	/// Gateway Wi-Fi settings: SSID choices with a parallel AuthList, password, IP settings and
	/// gateway identity.
	/// </summary>
	public class WiFiConfig : DiagnosableObject, ICloneable
		{
		//---------------------------------------------------------------------

		#region Constructor

		public WiFiConfig()
			{
			Ssid = new WiFiCfgOption<string>();
			AuthList = new List<eWiFiAuth>();
			IpConfig = new WiFiCfgIpConfig();
			Dhcp = new WiFiCfgOption<eWiFiDhcp>();

			WepAuth = new WiFiCfgOption<eWepAuth>
				{
				Options = EnumHelper<eWepAuth>.Values,
				Value = eWepAuth.SharedKey
				};

			// Decode order matters: UTF-8 is tried before GB2312 when reading hex-encoded SSIDs.
			m_encodings = new List<Encoding>(2);
			m_encodings.Add(Encoding.UTF8);
			m_encodings.Add(m_textEncodingProvider.Value.GetGb2312());
			}

		#endregion

		//---------------------------------------------------------------------

		#region Public properties

		public WiFiCfgOption<string> Ssid { get; set; }
		public IList<eWiFiAuth> AuthList { get; set; }
		public string Password { get; set; }

		/// <summary>
		/// This method handles special encoding requirements for passwords
		/// </summary>
		public string EncodePasswordIfNeeded()
			{
			// Call only after IsPasswordValid is true, since each branch relies on a valid length.
			Check.That<PreCondition>().WithId("150723105231").IsTrue(IsPasswordValid());

			// Auth comes from the selected SSID; an unknown SSID falls back to WPA2.
			var authForSsid = AuthFor(Ssid.Value ?? string.Empty);
			var pwd = (Password ?? string.Empty).Trim();

			switch (authForSsid)
				{
				case eWiFiAuth.Open:
				case eWiFiAuth.Wpa:
				case eWiFiAuth.Wpa2:
				case eWiFiAuth.MixedWpaWpa2:
					// With a hex-encoded SSID the password is hex encoded too: "abc" becomes
					// "616263".
					if (Ssid.IsHexEncoded)
						{
						pwd = Encoding.UTF8.GetBytes(pwd).ToHexString(false);
						}
					break;

				case eWiFiAuth.Wep:
					// A 5 or 13 character key is hex encoded twice.
					if (ms_validWepAsciiPwdSizes.Any(x => x == pwd.Length))
						{
						// The thermostat documentation states that the value to be entered into
						// Key equals to the the ASCCI value of the hexadecimal encoded password.
						// The actual value to be entered into Key is the hexadecimal encoded ASCCI
						// value of the hexadecimal encoded password!!!!
						//
						// The actual value to be entered into Key is the hexadecimal encoded ASCCI
						// value of the hexadecimal encoded password.
						// 
						// Ok. This means that the password must be converted to a hexadecimal string
						// representing the ASCII representation of each password character: Each ASCCI
						// value should be encoded into its own hex string. Then all hex strings should
						// be concatenated. Then the entire concatenated hex string should be ASCCI encoded OR
						// double hex encoded

						var tempPwd = Encoding.UTF8.GetBytes(pwd).ToHexString(false);
						// Example: "A" becomes "41", then "3431".
						pwd = Encoding.UTF8.GetBytes(tempPwd).ToHexString(false);
						}
					else if (ms_validWepHexPwdSizes.Any(x => x == pwd.Length))
						{
						// A 10 or 26 character key is already hex and is hex encoded once.
						pwd = Encoding.UTF8.GetBytes(pwd).ToHexString(false);
						}
					// else -> unexpected (Validity of the password has been checked above!)

					break;

				default:
					throw new ArgumentOutOfRangeException();
				}

			return pwd;
			}

		public WiFiCfgOption<eWiFiDhcp> Dhcp { get; set; }
		public WiFiCfgIpConfig IpConfig { get; set; }
		public string GatewaySerial { get; set; }
		public string Key { get; set; }
		public WiFiCfgOption<eWepAuth> WepAuth { get; set; }
		public List<double> RssiList { get; set; }
		public string GatewayMacAddress { get; set; }
		public string FamilyName { get; set; }

		#endregion

		//---------------------------------------------------------------------

		#region Public methods

		public bool IsRem3OrAbove
			{
			// Case-insensitive prefix test on the family name; a null name gives false.
			get { return (FamilyName ?? string.Empty).ToUpper().StartsWith("REM"); }
			}

		#endregion

		//---------------------------------------------------------------------

		#region Public static methods

		public static bool IsWepPasswordValid(string pwd)
			{
			pwd = (pwd ?? string.Empty).Trim();

			// Any text of 5 or 13 characters passes; 10 or 26 characters must also be hex digits.
			if (ms_validWepAsciiPwdSizes.Any(x => x == pwd.Length)) return true;
			if (!ms_validWepHexPwdSizes.Any(x => x == pwd.Length)) return false;
			if (!pwd.IsValidHexString(false)) return false;
			return true;
			}

		public static bool IsWpaPasswordValid(string pwd)
			{
			pwd = (pwd ?? string.Empty).Trim();
			// Length is counted after trimming, so surrounding spaces do not count.
			return pwd.Length >= 8;
			}

		#endregion

		//---------------------------------------------------------------------

		#region ICloneable methods

		public WiFiConfig Clone()
			{
			// SSID, DHCP, WEP auth and the lists are copied; IpConfig may be null and RssiList
			// comes back as a list even when null.
			return new WiFiConfig
				{
				AuthList = new List<eWiFiAuth>(AuthList),
				Dhcp = Dhcp.Clone(),
				GatewaySerial = GatewaySerial,
				Key = Key,
				Password = Password,
				Ssid = Ssid.Clone(),
				IpConfig = IpConfig == null ? null : IpConfig.Clone(),
				WepAuth = WepAuth.Clone(),
				RssiList = new List<double>(RssiList ?? new List<double>()),
				GatewayMacAddress = GatewayMacAddress,
				FamilyName = FamilyName
				};
			}

		#endregion

		//---------------------------------------------------------------------

		#region Other public methods

		public bool IsPasswordValid()
			{
			// Password validity checks

			if (!Password.IsNullOrBlank() && !Password.IsAscii())
				{
				// The password contains non-ASCCI characters. It's not possible.
				return false;
				}

			// Password size checks
			//
			// The firmware supports only password for the same SSID of the remembered one. This is
			// why the following cheeck the auth of the selected SSID only - and not all the auths for
			// all available SSIDs.

			var authForSsid = AuthFor(Ssid.Value ?? string.Empty);
			// Only the selected SSID's auth is checked, since the password belongs to that
			// network.
			switch (authForSsid)
				{
				case eWiFiAuth.Open:
					return true;
				case eWiFiAuth.Wep:
					return IsWepPasswordValid(Password);
				case eWiFiAuth.Wpa:
				case eWiFiAuth.Wpa2:
				case eWiFiAuth.MixedWpaWpa2:
					return IsWpaPasswordValid(Password);
				default:
					throw new ArgumentOutOfRangeException();
				}
			}

		public bool IsValid()
			{
			// IP settings are checked only when DHCP is off.
			if (Dhcp.Value == eWiFiDhcp.Off)
				{
				if (IpConfig == null) return false;
				if (!IpConfig.IsValid()) return false;
				}

			if (GatewaySerial.IsNullOrBlank()) return false;
			if (Key.IsNullOrBlank()) return false;
			
			// Each SSID option needs a matching auth entry at the same index.
			if (Ssid.Options.Count != AuthList.Count) return false;

			if (!IsPasswordValid()) return false;

			return true;
			}

		object ICloneable.Clone()
			{
			return Clone();
			}

		public eWiFiAuth AuthFor(string ssid)
			{
			// AuthList is indexed in parallel with Ssid.Options; a missing or out-of-range entry
			// logs a warning and gives WPA2.
			var index = Ssid.Options.IndexOf(ssid);
			if ((index > -1) && (index < AuthList.Count)) return AuthList[index];
			Logger.WriteWarning("WiFi Auth not found for SSID {0}".FormatMe(ssid));
			return eWiFiAuth.Wpa2;
			}

		public string DecodeHexEncodedSsid(string ssid)
			{
			if (ssid.IsNullOrBlank()) return string.Empty;

			byte[] valueAsHex;
			// Text that is not valid hex is returned unchanged.
			try { valueAsHex = ssid.FromHexString().ToArray(); }
			catch { return ssid; }

			foreach (var encoding in m_encodings)
				{
				string result;
				// The first encoding that decodes and re-encodes to the same bytes wins; if none
				// does, the hex text is returned.
				if (_TryDecode(valueAsHex, encoding, out result)) return result;
				}

			return ssid;
			}

		#endregion

		//---------------------------------------------------------------------

		#region Helpers

		private static bool _TryDecode(byte[] bytes, Encoding encoding, out string result)
			{
			try
				{
				var text = encoding.GetString(bytes, 0, bytes.Length);
				var check = encoding.GetBytes(text);
				// The round trip rejects bytes the encoding would silently replace or change.
				var isValid = bytes.SequenceEqual(check);

				if (isValid)
					{
					result = text;
					return true;
					}

				result = null;
				return false;
				}
			catch
				{
				result = null;
				return false;
				}
			}

		#endregion

		//---------------------------------------------------------------------

		#region Data

		private static readonly int[] ms_validWepAsciiPwdSizes = new[] { 5, 13 };
		private static readonly int[] ms_validWepHexPwdSizes = new[] { 10, 26 };

		private readonly List<Encoding> m_encodings;

		private readonly Injectable<ITextEncodingProvider> m_textEncodingProvider =
			new Injectable<ITextEncodingProvider>();

		#endregion
		}
	}
