/*
 * Pairs the members of one enum type with those of another by name, keeping the pairs as
 * source-name to destination-name strings. The constructor pairs every destination member whose
 * name also appears in the source. Pair followed by With adds or replaces a pair, and Ignore and
 * IgnoreAllMissingMappings mark destination names as handled. MissingMappings reports destination
 * names not yet in that handled set, which is built lazily from the constructor's pairs and then
 * grown by With and the Ignore calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
    public class EnumMapping<TSource, TDest> : IEnumMapping
        where TSource : struct, IComparable, IFormattable
        where TDest : struct, IComparable, IFormattable
    {
        #region Fields
        /// <summary>
        /// Keys are source member names and values are destination member names, both from ToString
        /// or NamedValues.
        /// </summary>
        private readonly Dictionary<string, string> m_source2destMap = new Dictionary<string, string> ();
        private readonly Lazy<ISet<string>> m_destSetLazy;
        #endregion Fields
        #region Construction
        public EnumMapping ()
        {
            foreach (var dest in EnumHelper<TDest>.NamedValues)
            {
                // Matches by member name only, whatever the numeric values are.
                var source =
                    EnumHelper<TSource>.NamedValues.FirstOrDefault (x => x.Second == dest.Second)
                ;
                if (source != null)
                {
                    m_source2destMap.Add (source.Second, dest.Second);
                }
            }

            // Built on first use from the map's values at that moment. After that it changes only
            // through direct adds.
            m_destSetLazy = new Lazy<ISet<string>> (() => new HashSet<string> (m_source2destMap.Values));
        }
        #endregion Construction
        #region Properties
        private ISet<string> _DestSet
        {
            get
            {
                return m_destSetLazy.Value;
            }
        }
        #endregion Properties
        #region API
        /// <summary>
        /// Lists destination names that are neither paired nor ignored. With destination A, B, C
        /// and source A, B, the result is C until C is paired or ignored.
        /// </summary>
        public IList<string> MissingMappings ()
        {
            var list = new List<string> ();
            foreach (var destination in EnumHelper<TDest>.NamedValues)
            {
                if (!_DestSet.Contains (destination.Second))
                {
                    list.Add (destination.Second);
                }
            }
            return list;
        }

        public Type Source
        {
            get
            {
                return typeof (TSource);
            }
        }

        public Type Destination
        {
            get
            {
                return typeof (TDest);
            }
        }

        public string LiteralFor (string sourceLiteral)
        {
            string result;
            // Returns null for a source name with no pair. Ignored destinations add nothing here.
            m_source2destMap.TryGetValue (sourceLiteral, out result);
            return result;
        }
        #endregion API
        #region Public Interfaces
        public Pairing Pair (TDest destination)
        {
            // A destination value that is not a declared member fails here. The returned Pairing
            // is completed by With.
            Check.That<PreCondition> ().WithId ("150113112004").IsTrue (EnumHelper<TDest>.Contains (destination));

            return new Pairing (this, destination);
        }

        public EnumMapping<TSource, TDest> Ignore (TDest destination)
        {
            Check.That<PreCondition> ().WithId ("150113141558").IsTrue (EnumHelper<TDest>.Contains (destination));

            // Only marks the name as handled. It affects MissingMappings alone, not LiteralFor.
            _DestSet.Add (destination.ToString ());

            return this;
        }

        public EnumMapping<TSource, TDest> IgnoreAllMissingMappings ()
        {
            MissingMappings ().Each (x => _DestSet.Add (x));

            return this;
        }

        /// <summary>
        /// Delegates to EnumMapper.CreateMap with the type arguments swapped, and nothing from this
        /// instance is passed along.
        /// </summary>
        public EnumMapping<TDest, TSource> ReverseMap ()
        {
            return EnumMapper.CreateMap<TDest, TSource> ();
        }
        #endregion Public Interfaces
        #region Nested types
        public class Pairing
        {
            private readonly EnumMapping<TSource, TDest> m_mapping;
            private readonly TDest m_destination;
            internal Pairing (EnumMapping<TSource, TDest> mapping, TDest destination)
            {
                m_mapping = mapping;
                m_destination = destination;
            }


            /// <summary>
            /// Returns the parent mapping, so calls chain, for example Pair(x).With(y).Ignore(z).
            /// </summary>
            public EnumMapping<TSource, TDest> With (TSource source)
            {
                Check.That<PreCondition> ().WithId ("150113222448").IsTrue (EnumHelper<TSource>.Contains (source));

                // Overwrites any earlier mapping for this source, and marks the destination as
                // handled for MissingMappings.
                m_mapping.m_source2destMap[source.ToString ()] = m_destination.ToString ();
                m_mapping._DestSet.Add (m_destination.ToString ());
                return m_mapping;
            }
        }
        #endregion Nested types
    }
}
