/*
 * Builds and caches one delegate per element type that reads a JSON array into a List<T>. The
 * cache map is created lazily from MapFactory, so MapFactory.Value has to be set before the first
 * Create call. Each element goes to the type's registered parser if it has one, and otherwise to
 * the parser's primitive reading.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Collections;

namespace JsonGen
{
    /// <summary>
    /// One list reader per element type, kept once made: registered element types go to their
    /// parser, the others are read as primitives.
    /// </summary>
    public static class ArrayParserFactory
    {
        public static readonly SettableOnce<IConcurrentMapFactory> MapFactory = new SettableOnce<IConcurrentMapFactory>();

        public static Func<JsonTextReader, IJsonParser, List<T>> Create<T>()
        {
            // Double-checked creation, so concurrent first callers build only one map.
            if (ms_map == null)
            {
                lock (ms_sync)
                {
                    if (ms_map == null) ms_map = MapFactory.Value.Create<Type, object>();
                }
            }

            var known = ms_map.Get(typeof(T));
            // The cast holds because the entry under typeof(T) is always the delegate built for
            // that same T.
            if (known.IsDefined) return (Func<JsonTextReader, IJsonParser, List<T>>)known.Value;

            Func<JsonTextReader, IJsonParser, List<T>> parseArray = (reader, parser) =>
            {
                var list = new List<T>();
                // The reader is expected to sit on StartArray, and each Read moves it to the next
                // element. Reading stops at EndArray or when input ends.
                while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                {
                    list.Add(parser.CanParse<T>() ? parser.Parse<T>(reader) : parser.ParsePrimitive<T>(reader));
                }
                return list;
            };
            // If two threads race, both delegates behave the same, and TryAdd keeps only the
            // first.
            ms_map.TryAdd(typeof(T), parseArray);
            return parseArray;
        }

        private static readonly object ms_sync = new object();
        private static IConcurrentMap<Type, object> ms_map;
    }
}
