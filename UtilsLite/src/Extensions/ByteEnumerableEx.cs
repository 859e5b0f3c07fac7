using System.Collections.Generic;
using System.Linq;

namespace UtilsLite.Extensions
{
    public static class ByteEnumerableEx
    {
        /// <summary>
        /// Two upper-case hex digits per byte, separated by a space when asked: "0A 1B" or "0A1B".
        /// </summary>
        public static string ToHexString(this IEnumerable<byte> self, bool withSpaces = false)
        {
            return string.Join(withSpaces ? " " : string.Empty, self.Select(b => b.ToString("X2")));
        }
    }
}
