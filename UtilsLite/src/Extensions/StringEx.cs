using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UtilsLite.Extensions
{
    public static class StringEx
    {
        /// <summary>
        /// The text's bytes in the encoding, as a stream to read from the start.
        /// </summary>
        public static System.IO.Stream ToStream(this string self, Encoding encoding)
        {
            return new System.IO.MemoryStream(encoding.GetBytes(self));
        }

        public static string EmptyIfNull(this string self)
        {
            return self ?? string.Empty;
        }

        /// <summary>
        /// The first length characters, or the whole string when it is shorter.
        /// </summary>
        public static string Left(this string self, int length)
        {
            return self.Length <= length ? self : self.Substring(0, length);
        }

        /// <summary>
        /// With trim, a string of only white space counts as blank.
        /// </summary>
        public static bool IsNullOrBlank(this string self, bool trim)
        {
            return trim ? string.IsNullOrWhiteSpace(self) : string.IsNullOrEmpty(self);
        }

        /// <summary>
        /// Null, empty and white-space-only strings are blank.
        /// </summary>
        public static bool IsNullOrBlank(this string self)
        {
            return self.IsNullOrBlank(true);
        }

        public static bool CaseInsensitiveEquals(this string self, string other)
        {
            return string.Equals(self, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// string.Format with the current culture.
        /// </summary>
        public static string FormatMe(this string self, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, self, args);
        }

        /// <summary>
        /// string.Format with the invariant culture, e.g. for keys.
        /// </summary>
        public static string InvariantFormat(this string self, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, self, args);
        }

        public static string Capitalize(this string self)
        {
            if (string.IsNullOrEmpty(self))
            {
                return self;
            }
            return char.ToUpper(self[0], CultureInfo.CurrentCulture) + self.Substring(1);
        }

        /// <summary>
        /// Puts a space before each capital letter that follows a lower-case letter or a digit, as
        /// "EventAggregatorNotConstructed" gives "Event Aggregator Not Constructed".
        /// </summary>
        public static string SpaceCamelCases(this string self)
        {
            if (string.IsNullOrEmpty(self))
            {
                return self;
            }
            var sb = new StringBuilder(self.Length + 8);
            for (var i = 0; i < self.Length; i++)
            {
                var c = self[i];
                if (i > 0 && char.IsUpper(c) && (char.IsLower(self[i - 1]) || char.IsDigit(self[i - 1])))
                {
                    sb.Append(' ');
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        public static string SurroundWith(this string self, eSurroundSimbol simbol)
        {
            switch (simbol)
            {
                case eSurroundSimbol.RoundBrackets: return "(" + self + ")";
                case eSurroundSimbol.SquareBrackets: return "[" + self + "]";
                case eSurroundSimbol.CurlyBrackets: return "{" + self + "}";
                case eSurroundSimbol.DoubleQuote: return "\"" + self + "\"";
                case eSurroundSimbol.Apostrophe: return "'" + self + "'";
                default: throw new ArgumentOutOfRangeException(nameof(simbol));
            }
        }

        /// <summary>
        /// Converts the text, read in the invariant culture, to T. Enum names are matched without
        /// regard to case; a number gives the enum value with that number.
        /// </summary>
        public static T ConvertTo<T>(this string self)
        {
            return (T)_ConvertTo(self, typeof(T));
        }

        public static bool TryConvertTo<T>(this string self, out T value)
        {
            try
            {
                value = self.ConvertTo<T>();
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                value = default(T);
                return false;
            }
        }

        private static object _ConvertTo(string text, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return string.IsNullOrWhiteSpace(text) ? null : _ConvertTo(text, underlying);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text.Trim(), true);
            }
            if (type == typeof(Guid))
            {
                return Guid.Parse(text);
            }
            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The text written count times in a row: "-".Repeat(3) gives "---".
        /// </summary>
        public static string Repeat(this string self, int count)
        {
            return string.Concat(Enumerable.Repeat(self, count));
        }

        /// <summary>
        /// True when every character is 7-bit ASCII.
        /// </summary>
        public static bool IsAscii(this string self)
        {
            return self != null && self.All(c => c < 128);
        }

        /// <summary>
        /// True for pairs of hex digits, as FromHexString reads them; with spaces, pairs may be
        /// separated by single spaces ("0A 1B").
        /// </summary>
        public static bool IsValidHexString(this string self, bool withSpaces = false)
        {
            var text = withSpaces ? (self ?? string.Empty).Replace(" ", string.Empty) : self;
            return !string.IsNullOrEmpty(text) && text.Length % 2 == 0 && text.All(Uri.IsHexDigit);
        }

        /// <summary>
        /// Reads "HH:mm" as a time of day; "24:00" gives a whole day.
        /// </summary>
        public static TimeSpan FromShortTimeString(this string self)
        {
            var parts = self.Trim().Split(':');
            if (parts.Length != 2) throw new FormatException("Not a HH:mm time: " + self);
            return new TimeSpan(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture), 0);
        }

        /// <summary>
        /// Reads a time of day written in the culture's short time pattern; "24:00" gives a whole day.
        /// </summary>
        public static TimeSpan FromShortTimeString(this string self, IFormatProvider culture)
        {
            if (self.Trim() == "24:00") return TimeSpan.FromDays(1);
            return DateTime.ParseExact(self.Trim(), "t", culture).TimeOfDay;
        }

        /// <summary>
        /// Reads pairs of hex digits, as "0a1B" gives { 0x0A, 0x1B }.
        /// </summary>
        public static byte[] FromHexString(this string self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            if (self.Length % 2 != 0) throw new FormatException("Odd number of hex digits: " + self);

            var bytes = new byte[self.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(self.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return bytes;
        }
    }
}
