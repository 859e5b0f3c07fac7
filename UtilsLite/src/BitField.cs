/*
 * Maps names to bit masks and reads or builds 64-bit flag values with them. A name counts as set
 * only when every bit of its mask is set in the value. ToDictionary and GetFlaggedBits read flags,
 * ToUint64 builds a value, and the maps passed in are taken through Clone. The optional sequence
 * map gives each name an ordered list of masks whose presence is packed into a small number.
 */
using System;
using System.Collections.Generic;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Collections;

namespace UtilsLite
{
    public class BitField<TName>
    {
        private readonly IDictionary<TName, ulong> m_reverseMap;
        private readonly IDictionary<TName, IList<ulong>> m_sequenceMap;

        internal BitField(IDictionary<TName, ulong> map): this(map, null) {}

        internal BitField(IDictionary<TName, ulong> map, IDictionary<TName, IList<UInt64>> sequenceMap)
        {
            Check.That<PreCondition>().WithId("710102000024").IsNotNull(map);
            m_reverseMap = map.Clone();

            if (sequenceMap != null)
            {
                m_sequenceMap = sequenceMap.Clone();
            }
        }

        public ulong GetSequenceValue(TName name, ulong value)
        {
            Check.That<PreCondition>().WithId("710102000025").IsNotNull(name);
            Check.That<PreCondition>().WithId("710102000026").IsTrue(m_sequenceMap.ContainsKey(name));
            Check.That<Assertion>().WithId("710102000027").IsNotNull(m_sequenceMap);

            int counter = 0;
            ulong result = 0;
            // Each fully present mask adds 2^position: masks [0x1, 0x4] with value 0x5 give 1 + 2
            // = 3, and with value 0x4 give 2.
            foreach (ulong f in m_sequenceMap[name])
            {
                if ((value & f) == f) result += (ulong)Math.Pow(2, counter);
                counter++;
            }
            return result;
        }
        public Set<TName> GetFlaggedBits(ulong value)
        {
            var dictionary = ToDictionary(value);
            return GetFlaggedBits(dictionary);
        }

        public Set<TName> GetFlaggedBits(IDictionary<TName, bool> dictionary)
        {
            Check.That<PreCondition>().WithId("710102000028").IsNotNull(dictionary);

            var result = new Set<TName>();
            foreach (var kvp in dictionary)
            {
                if (kvp.Value) result.Add(kvp.Key);
            }
            return result;
        }

        public IDictionary<TName, bool> ToDictionary(ulong value)
        {
            var result = new Dictionary<TName, bool>();
            foreach (var kv in m_reverseMap)
            {
                // A multi-bit mask needs all its bits set, and names whose masks overlap can both
                // report true.
                var isSet = ((value & kv.Value) == kv.Value);
                result.Add(kv.Key, isSet);
            }

            return result;
        }

        public ulong ToUint64(IDictionary<TName, bool> value)
        {
            UInt64 result = 0;
            foreach (var key in value)
            {
                // False entries and unknown names are skipped. Masks are summed, which matches a
                // bitwise OR only when no two true masks share bits.
                if (key.Value && m_reverseMap.ContainsKey(key.Key))
                {
                    result += m_reverseMap[key.Key];
                }
            }
            return result;
        }

        public bool IsFlagged(TName name, ulong value)
        {
            Check.That<PreCondition>().WithId("710102000029").IsTrue(m_reverseMap.ContainsKey(name));

            // A mask of several bits is flagged only when all of them are set in value.
            var checker = m_reverseMap[name];
            return (value & checker) == checker;
        }
    } 
}
