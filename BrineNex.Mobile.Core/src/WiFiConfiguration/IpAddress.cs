/*
 * Parses dotted-quad IPv4 text into four bytes and keeps the trimmed input text, so a failed parse
 * can still show what was typed. Every failure path stores four zero octets, and those read as
 * invalid.
 */
using System.Linq;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.WiFiConfiguration
{
    public class IpAddress
    {
        //Types
        //Members
        public static readonly IpAddress Invalid = new IpAddress(null, null);

        private readonly string m_attemptedValue;
        private readonly byte[] m_octects;

        //(De)Constructors
        private IpAddress(string attemptedValue, byte[] octects)
        {
            m_attemptedValue = (attemptedValue ?? string.Empty).Trim();
            m_octects = octects ?? new byte[4];
        }

        //Properties
        public string AttemptedValue { get { return m_attemptedValue; } }
        public bool IsValid { get { return m_octects.Any(x => x != 0); } }

        //Methods
        public static IpAddress Parse(string value)
        {
            if (value.IsNullOrBlank(true))
                return new IpAddress(value, null);

            value = value.Trim();
            var tmp = value.Split('.');
            if (tmp.Length != 4)
                return new IpAddress(value, null);

            var octects = new byte[4];
            for (var i = 0; i < 4; ++i)
            {
                byte octect;
                if (!byte.TryParse(tmp[i], out octect))
                    return new IpAddress(value, null);
                octects[i] = octect;
            }

            return new IpAddress(value, octects);
        }

        public override string ToString()
        {
            // Formats the octets rather than AttemptedValue, so a failed parse prints its four
            // zero octets.
            return m_octects.ToCommaSeparatedString(".");
        }
    }
}
