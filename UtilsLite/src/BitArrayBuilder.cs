/*
 * Builds a bit sequence, most significant bit first, up to a capacity that must be a multiple of
 * 8. It converts the sequence to bytes or to an unsigned integer of matching width. AppendBits
 * adds the low bits of a value in big-endian order. The conversions pad missing trailing bits with
 * zeros, so bits appended first land in the highest positions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
    public class BitArrayBuilder
    {
        /// <summary>
        /// Capacity in bits. It is checked after each append, and each integer conversion requires
        /// it to equal that result's width.
        /// </summary>
        private readonly ushort m_size;
        private readonly List<bool> m_bits;

        public BitArrayBuilder(ushort size)
        {
            Check.That<PreCondition>().WithId("710102000015").IsTrue(size % 8 == 0);
            m_bits = new List<bool>(size);
            m_size = size;
        }

        public BitArrayBuilder(ushort size, IEnumerable<bool> bits)
        {
            Check.That<PreCondition>().WithId("710102000016").IsTrue(size % 8 == 0);
            Check.That<PreCondition>().WithId("710102000017").IsNotNull(bits);

            m_bits = new List<bool>(size);
            m_bits.AddRange(bits);
            m_size = size;
        }

        public void AppendBits(UInt64 value, byte numOfBits)
        {
            // This is the largest value that fits in numOfBits. Widths of 64 or more are handled
            // separately because C# masks the shift count, so 1UL << 64 would give 1 and the limit
            // would become 0.
            UInt64 max = numOfBits >= 64 ? UInt64.MaxValue : (1UL << numOfBits) - 1;
            Check.That<PreCondition>().WithId("710102000018").IsTrue(value <= max);

            var newBits = new List<bool>(numOfBits);
            // Collects bits least significant first, and Reverse then puts them most significant
            // first: value 5 with 4 bits gives 0101.
            for (int i = 0; i < numOfBits; i++)
            {
                var bit = (value & 1) == 1;
                newBits.Add(bit);
                value >>= 1;
            }

            newBits.Reverse();
            m_bits.AddRange(newBits);
            // This check runs after the bits are added, so the list already holds them when it
            // fails.
            Check.That<Invariant>().WithId("710102000019").IsTrue(m_bits.Count <= m_size);
        }

        public byte ToByte()
        {
            Check.That<Assertion>().WithId("710102000020").IsTrue(m_size == 8);

            byte result = 0;
            var bitsToConvert = new List<bool>(m_bits);
            // Pads with false at the end, so a builder holding 101 is read as 10100000 = 160.
            bitsToConvert.AddRange(new bool[m_size - m_bits.Count]);

            // After reversing, index i carries weight 2^i, so the loop sums the powers of the set
            // bits.
            bitsToConvert.Reverse();
            for (int i = 0; i < m_size; i++)
            {
                if (!bitsToConvert[i]) continue;
                result += (byte)Math.Pow(2, i);
            }
            return result;
        }

        public UInt16 ToUint16()
        {
            Check.That<Assertion>().WithId("710102000021").IsTrue(m_size == 16);

            UInt16 result = 0;
            var bitsToConvert = new List<bool>(m_bits);
            bitsToConvert.AddRange(new bool[m_size - m_bits.Count]);

            bitsToConvert.Reverse();
            for (int i = 0; i < m_size; i++)
            {
                if (!bitsToConvert[i]) continue;
                result += (UInt16)Math.Pow(2, i);
            }
            return result;
        }

        public UInt32 ToUint32()
        {
            Check.That<Assertion>().WithId("710102000022").IsTrue(m_size == 32);

            UInt32 result = 0;
            var bitsToConvert = new List<bool>(m_bits);
            bitsToConvert.AddRange(new bool[m_size - m_bits.Count]);

            bitsToConvert.Reverse();
            for (int i = 0; i < m_size; i++)
            {
                if (!bitsToConvert[i]) continue;
                result += (UInt32)Math.Pow(2, i);
            }
            return result;
        }

        public UInt64 ToUint64()
        {
            Check.That<Assertion>().WithId("710102000023").IsTrue(m_size == 64);

            UInt64 result = 0;
            var bitsToConvert = new List<bool>(m_bits);
            bitsToConvert.AddRange(new bool[m_size - m_bits.Count]);

            bitsToConvert.Reverse();
            for (int i = 0; i < m_size; i++)
            {
                if (!bitsToConvert[i]) continue;
                // Math.Pow returns a double, but every power of two up to 2^63 is exact in a
                // double, so the cast loses nothing.
                result += (UInt64)Math.Pow(2, i);
            }
            return result;
        }

        public IEnumerable<byte> ToBytes()
        {
            // Cuts the bits into groups of 8, where only the last group can be short; that group
            // is padded to 8 entries in place.
            var splittedBits = m_bits.Split(8).ToArray();
            var lastItem = splittedBits.Last();
            if (lastItem.Count < 8)
            {
                var newLast = lastItem.PadRight(8);
                lastItem.Clear();
                lastItem.AddRange(newLast);
            }

            // Each group goes through an 8-bit builder, so a group's first bit becomes its byte's
            // high bit; the Select is lazy and computes bytes on enumeration.
            return splittedBits.Select(x => new BitArrayBuilder(8, x).ToByte());
        }

        public ReadOnlyCollection<bool> Bits
        {
            // Wraps the live list rather than a copy, so later appends show through it.
            get { return new ReadOnlyCollection<bool>(m_bits); }
        }

        public override string ToString()
        {
            // The first appended bit appears leftmost.
            return new string(m_bits.Select(b => b ? '1' : '0').ToArray());
        }
    }
}
