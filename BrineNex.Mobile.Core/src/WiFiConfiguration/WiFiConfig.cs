/*
 * Holds one Wi-Fi setup: SSID choices, an auth mode per SSID in AuthList matched by index, a
 * password, DHCP or static IP settings, a gateway serial and a key. AuthFor maps the selected
 * Ssid.Value to its mode. IsPasswordValid, IsValid and EncodePasswordIfNeeded all go through
 * AuthFor and throw ArgumentOutOfRangeException when the SSID has no paired entry.
 * EncodePasswordIfNeeded requires IsPasswordValid to pass, then hex-encodes the password according
 * to the mode. DecodeHexEncodedSsid turns hex SSID text back into readable text by trying UTF-8
 * first and then GB2312.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.WiFiConfiguration
{
    public class WiFiConfig : UtilsLite.ICloneable
    {
        //Types
        //Members
        private static readonly int[] ms_validWepAsciiPwdSizes = new[] {5, 13};
        private static readonly int[] ms_validWepHexPwdSizes = new[] {10, 26};
        private readonly List<Encoding> m_encodings;
        /// <summary>
        /// Its Value is read in every constructor, clones included, to obtain the GB2312 encoding.
        /// </summary>
        private readonly Injectable<ITextEncodingProvider> m_textEncodingProvider = new Injectable<ITextEncodingProvider>();

        //(De)Constructors
        public WiFiConfig()
        {
            Ssid = new Option<string>();
            AuthList = new List<eWiFiAuth>();
            StaticIpConfig = new StaticIpConfig();
            Dhcp = new Option<eWiFiDhcp>();
            WepAuth = new Option<eWepAuth>();
            WepAuth.Value = eWepAuth.SharedKey;
            // The list order sets the decode priority, so UTF-8 is tried before GB2312.
            m_encodings = new List<Encoding>(2)
            {
                Encoding.UTF8,
                m_textEncodingProvider.Value.GetGb2312()
            };
        }

        //Properties
        public Option<string> Ssid { get; set; }
        public IList<eWiFiAuth> AuthList { get; set; }
        public string Password { get; set; }
        public Option<eWiFiDhcp> Dhcp { get; set; }
        public StaticIpConfig StaticIpConfig { get; set; }
        public string GatewaySerial { get; set; }
        public string Key { get; set; }
        public Option<eWepAuth> WepAuth { get; set; }

        //Methods
        public string EncodePasswordIfNeeded()
        {
            Check.That<PreCondition>().WithId("150723105231").IsTrue(IsPasswordValid());

            // A null Ssid.Value is looked up as the empty string.
            var auth = AuthFor(Ssid.Value ?? string.Empty);
            var pwd = (Password ?? string.Empty).Trim();
            switch (auth)
            {
                case eWiFiAuth.Open:
                case eWiFiAuth.Wpa:
                    if (Ssid.IsHexEncoded)
                    {
                        // For example, "password" becomes its 8 UTF-8 bytes written as 16 hex
                        // characters.
                        pwd = Encoding.UTF8.GetBytes(pwd).ToHexString();
                    }
                    return pwd;
                case eWiFiAuth.Wep:
                    // ASCII keys are hex-encoded twice. For example, "abcde" gives 10 hex
                    // characters, and those 10 characters encoded again give 20.
                    if (ms_validWepAsciiPwdSizes.Any(x => x == pwd.Length))
                    {
                        var hexRepresentation = Encoding.UTF8.GetBytes(pwd).ToHexString();
                        return Encoding.UTF8.GetBytes(hexRepresentation).ToHexString();
                    }
                    // A 10- or 26-digit hex key is encoded once, so 10 digits become 20. Keys of
                    // any other length are returned unchanged.
                    if (ms_validWepHexPwdSizes.Any(x => x == pwd.Length))
                    {
                        return Encoding.UTF8.GetBytes(pwd).ToHexString();
                    }
                    return pwd;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static bool IsWepPasswordValid(string pwd)
        {
            pwd = (pwd ?? string.Empty).Trim();
            // ASCII-length keys may contain any characters, while hex-length keys must also be
            // valid hex. For example, "12345" passes and "ZZZZZZZZZZ" fails.
            return ms_validWepAsciiPwdSizes.Any(x => x == pwd.Length) || (ms_validWepHexPwdSizes.Any(x => x == pwd.Length) && pwd.IsValidHexString());
        }

        public static bool IsWpaPasswordValid(string pwd)
        {
            pwd = (pwd ?? string.Empty).Trim();
            // The only rule is at least 8 characters after trimming, with no maximum.
            return pwd.Length >= 8;
        }

        public bool IsPasswordValid()
        {
            // A non-ASCII password fails in every mode, Open included. A blank password skips this
            // check.
            if (!Password.IsNullOrBlank(true))
            {
                if (!Password.IsAscii())
                {
                    return false;
                }
            }

            var auth = AuthFor(Ssid.Value ?? string.Empty);
            switch (auth)
            {
                case eWiFiAuth.Open:
                    return true;
                case eWiFiAuth.Wep:
                    return IsWepPasswordValid(Password);
                case eWiFiAuth.Wpa:
                    return IsWpaPasswordValid(Password);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public bool IsValid()
        {
            // The static addresses matter only when DHCP is off.
            if (Dhcp.Value == eWiFiDhcp.Off)
            {
                if (StaticIpConfig == null)
                    return false;
                if (!StaticIpConfig.IsValid())
                    return false;
            }

            if (GatewaySerial.IsNullOrBlank(true))
                return false;

            if (Key.IsNullOrBlank(true))
                return false;

            // Every SSID option needs exactly one auth entry, because AuthFor pairs them by index.
            if (Ssid.Options.Count != AuthList.Count)
                return false;

            if (!IsPasswordValid())
                return false;
            return true;
        }

        object UtilsLite.ICloneable.Clone()
        {
            return Clone();
        }

        public WiFiConfig Clone()
        {
            // Lists and options are copied, and a null StaticIpConfig stays null. The new instance
            // builds its own encodings list in its constructor.
            return new WiFiConfig
            {
                AuthList = new List<eWiFiAuth>(AuthList),
                Dhcp = Dhcp.Clone(),
                GatewaySerial = GatewaySerial,
                Key = Key,
                Password = Password,
                Ssid = Ssid.Clone(),
                StaticIpConfig = StaticIpConfig == null ? null : StaticIpConfig.Clone(),
                WepAuth = WepAuth.Clone()
            };
        }

        public eWiFiAuth AuthFor(string ssid)
        {
            // IndexOf on a string list does an exact, case-sensitive match.
            var index = Ssid.Options.IndexOf(ssid);
            if (index >= 0 && index < AuthList.Count)
            {
                return AuthList[index];
            }
            // Callers' switches send this value to their default case, which throws.
            return EnumHelper<eWiFiAuth>.Invalid;
        }

        public string DecodeHexEncodedSsid(string ssid)
        {
            Check.That<PreCondition>().WithId("160115093747").IsNotNullOrEmpty(ssid);
            byte[] bytes;
            try
            {
                // Text that is not valid hex is returned unchanged through the catch below.
                bytes = ssid.FromHexString().ToArray();
            }
            catch
            {
                return ssid;
            }
            string decodedSsid;
            // Returns the first encoding whose round trip succeeds. If none does, the original hex
            // text is returned.
            foreach (var encoding in m_encodings)
            {
                if (TryToDecode(bytes, encoding, out decodedSsid))
                    return decodedSsid;
            }
            return ssid;
        }

        private static bool TryToDecode(byte[] bytes, Encoding encoding, out string result)
        {
            try
            {
                // Invalid byte sequences decode to replacement characters that re-encode to
                // different bytes, so the comparison rejects an encoding that does not fit the
                // data.
                var decoded = encoding.GetString(bytes, 0, bytes.Length);
                var bytesAfterDecoding = encoding.GetBytes(decoded);
                if (bytes.SequenceEqual(bytesAfterDecoding))
                {
                    result = decoded;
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
    }
}
