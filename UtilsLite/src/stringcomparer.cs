/*
 * Equality comparer for strings under a chosen StringComparison, for use with dictionaries and
 * sets.
 */
using System.Collections.Generic;

namespace UtilsLite
{
    public class StringComparer : IEqualityComparer<string>
    {
        public StringComparer(System.StringComparison comparison)
        {
            m_comparison = comparison;
        }

        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, m_comparison);
        }

        public int GetHashCode(string obj)
        {
            // Null hashes like the empty string instead of throwing.
            obj = obj ?? string.Empty;

            switch (m_comparison)
            {
                // Case-insensitive modes hash a lowercased copy, so strings differing only in
                // case, which Equals treats as equal, share a hash.
                case System.StringComparison.OrdinalIgnoreCase:
                case System.StringComparison.CurrentCultureIgnoreCase:
                    obj = obj.ToLower();
                    break;
                case System.StringComparison.InvariantCultureIgnoreCase:
                    obj = obj.ToLowerInvariant();
                    break;
                default:
                    break;
            }

            return
            (
                obj.GetHashCode()
            );
        }

        private readonly System.StringComparison m_comparison;
    }
}
