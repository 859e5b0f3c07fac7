/*
 * Converts 32-bit and 64-bit integers to and from byte arrays in a chosen byte order. BitConverter
 * works in the host's order, and _Order reverses the bytes whenever that differs from the
 * converter's order. For example, BigEndian.FromInt32(1) gives 00 00 00 01 on any host.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UtilsLite
{
    /// <summary>
    /// Turns integers into bytes and back in a fixed byte order.
    /// </summary>
    public class ByteConverter
    {
        public static readonly ByteConverter BigEndian = new ByteConverter(false);
        public static readonly ByteConverter LittleEndian = new ByteConverter(true);
        /// <summary>
        /// The instance whose order matches the host, so it never reverses bytes.
        /// </summary>
        public static readonly ByteConverter HostEndian = BitConverter.IsLittleEndian ? LittleEndian : BigEndian;

        private readonly bool m_littleEndian;

        private ByteConverter(bool littleEndian)
        {
            m_littleEndian = littleEndian;
        }

        public bool IsLittleEndian
        {
            get { return m_littleEndian; }
        }

        /// <summary>
        /// Reverses the array in place, so callers pass arrays they own.
        /// </summary>
        private byte[] _Order(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian != m_littleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        public byte[] FromUInt64(UInt64 value)
        {
            return _Order(BitConverter.GetBytes(value));
        }

        public byte[] FromInt32(Int32 value)
        {
            return _Order(BitConverter.GetBytes(value));
        }

        public UInt64 ToUInt64(IEnumerable<byte> bytes)
        {
            // ToArray copies the input, so the caller's sequence is never reordered. The input
            // should hold exactly 8 bytes, and fewer make BitConverter throw.
            var array = _Order(bytes.ToArray());
            return BitConverter.ToUInt64(array, 0);
        }

        public Int32 ToInt32(IEnumerable<byte> bytes)
        {
            // The same for 4 bytes.
            var array = _Order(bytes.ToArray());
            return BitConverter.ToInt32(array, 0);
        }
    }
}
