using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;

namespace UtilsLite
{
    /// <summary>
    /// Maps a value of one enum onto another: through the function registered for the pair of
    /// types, else through the mapping made by CreateMap, else by equal names.
    /// </summary>
    public static class EnumMapper
    {
        public static readonly SettableOnce<IConcurrentMapFactory> MapFactory = new SettableOnce<IConcurrentMapFactory>();

        private static readonly Dictionary<Tuple<Type, Type>, object> ms_funcs = new Dictionary<Tuple<Type, Type>, object>();
        private static readonly Dictionary<Tuple<Type, Type>, IEnumMapping> ms_mappings = new Dictionary<Tuple<Type, Type>, IEnumMapping>();

        /// <summary>
        /// The function gets the source value and the fallback (the invalid value of TDest), and
        /// returns the fallback for a value it cannot map. A later registration replaces the earlier.
        /// </summary>
        public static void RegisterMappingFunc<TSource, TDest>(Func<TSource, TDest, TDest> func)
            where TSource : struct, IComparable
            where TDest : struct, IComparable
        {
            Check.That<PreCondition>().IsNotNull(func);

            lock (ms_funcs)
            {
                ms_funcs[Tuple.Create(typeof(TSource), typeof(TDest))] = func;
            }
        }

        public static EnumMapping<TSource, TDest> CreateMap<TSource, TDest>()
            where TSource : struct, IComparable, IFormattable
            where TDest : struct, IComparable, IFormattable
        {
            var mapping = new EnumMapping<TSource, TDest>();
            lock (ms_mappings)
            {
                ms_mappings[Tuple.Create(typeof(TSource), typeof(TDest))] = mapping;
            }
            return mapping;
        }

        public static Mapper<TSource> Map<TSource>(this TSource value)
            where TSource : struct, IComparable
        {
            return new Mapper<TSource>(value);
        }

        /// <summary>
        /// Fails when a mapping made by CreateMap leaves destination values unmapped and not ignored.
        /// </summary>
        public static void AssertConfigurationIsValid()
        {
            IEnumMapping[] mappings;
            lock (ms_mappings)
            {
                mappings = ms_mappings.Values.ToArray();
            }
            foreach (var mapping in mappings)
            {
                var missing = mapping.MissingMappings();
                Check.That<Assertion>().IsTrue(missing.Count == 0,
                    "Missing mappings from " + mapping.Source.Name + " to " + mapping.Destination.Name + ": " + string.Join(", ", missing));
            }
        }

        public struct Mapper<TSource> where TSource : struct, IComparable
        {
            private readonly TSource m_value;

            public Mapper(TSource value)
            {
                m_value = value;
            }

            /// <summary>
            /// With checkValid, a value that maps to nothing valid of TDest fails the check; without
            /// it, the invalid value of TDest comes back.
            /// </summary>
            public TDest To<TDest>(bool checkValid = true) where TDest : struct, IComparable
            {
                var key = Tuple.Create(typeof(TSource), typeof(TDest));
                var invalid = EnumHelper<TDest>.Invalid;
                TDest result = invalid;

                object func;
                lock (ms_funcs)
                {
                    ms_funcs.TryGetValue(key, out func);
                }
                if (func != null)
                {
                    result = ((Func<TSource, TDest, TDest>)func)(m_value, invalid);
                }
                else
                {
                    IEnumMapping mapping;
                    lock (ms_mappings)
                    {
                        ms_mappings.TryGetValue(key, out mapping);
                    }
                    var name = m_value.ToString();
                    var literal = mapping != null ? mapping.LiteralFor(name) : name;
                    TDest parsed;
                    if (literal != null && EnumHelper<TDest>.TryParse(literal, out parsed))
                    {
                        result = parsed;
                    }
                }

                if (checkValid)
                {
                    // The invalid value of TSource (e.g. None) stands for the invalid value of TDest.
                    Check.That<PostCondition>().IsTrue(EnumHelper<TDest>.Contains(result) || !EnumHelper<TSource>.Contains(m_value),
                        "No " + typeof(TDest).Name + " for " + typeof(TSource).Name + "." + m_value);
                }
                return result;
            }
        }
    }
}
