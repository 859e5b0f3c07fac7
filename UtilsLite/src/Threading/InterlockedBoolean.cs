using System.Threading;

namespace UtilsLite.Threading
{
    /// <summary>
    /// A flag shared by threads, false at first.
    /// </summary>
    public class InterlockedBoolean
    {
        private int m_value;

        public bool Value => Volatile.Read(ref m_value) != 0;

        /// <summary>
        /// Makes the flag true when it holds ifValue, in one step; true when it did. So True(false)
        /// answers true to one caller only.
        /// </summary>
        public bool True(bool ifValue)
        {
            var expected = ifValue ? 1 : 0;
            return Interlocked.CompareExchange(ref m_value, 1, expected) == expected;
        }
    }
}
