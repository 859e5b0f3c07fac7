/*
 * Keeps per-type JSON read functions and exposes one shared IJsonParser that uses them. A
 * registered type is read by its own function, which gets the parser back so it can read nested
 * values and arrays. Any other type falls back to a default Newtonsoft JsonSerializer. The map is
 * created lazily from MapFactory on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Collections;

namespace JsonGen
{
    /// <summary>
    /// The parser of each type that registered one; MapFactory must be given before the first
    /// Register or Parser use.
    /// </summary>
    public static class JsonParserRegistry
    {
        public static readonly SettableOnce<IConcurrentMapFactory> MapFactory = new SettableOnce<IConcurrentMapFactory>();

        public static IJsonParser Parser { get; } = new JsonParser();

        public static void Register<T>(Func<JsonTextReader, IJsonParser, T> parse)
        {
            // The lambda boxes a value-type result into object, which a Func<..., T> cannot be
            // converted to directly. Registering the same type again replaces the earlier
            // function.
            _Map().AddOrUpdate(typeof(T), (reader, parser) => parse(reader, parser));
        }

        internal static Option<Func<JsonTextReader, IJsonParser, object>> Get(Type type)
        {
            return _Map().Get(type);
        }

        private static IConcurrentMap<Type, Func<JsonTextReader, IJsonParser, object>> _Map()
        {
            if (ms_map == null)
            {
                lock (ms_sync)
                {
                    if (ms_map == null) ms_map = MapFactory.Value.Create<Type, Func<JsonTextReader, IJsonParser, object>>();
                }
            }
            return ms_map;
        }

        private static readonly object ms_sync = new object();
        private static IConcurrentMap<Type, Func<JsonTextReader, IJsonParser, object>> ms_map;

        private class JsonParser : IJsonParser
        {
            /// <summary>
            /// True only for types that were registered, never for primitives.
            /// </summary>
            public bool CanParse(Type type) => Get(type).IsDefined;

            public bool CanParse<T>() => CanParse(typeof(T));

            public object Parse(string json, Type type)
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    // Moves the fresh reader onto its first token, so _ParseValue can test it for
                    // Null.
                    reader.Read();
                    return _ParseValue(reader, type);
                }
            }

            public T Parse<T>(string json) => (T)Parse(json, typeof(T));

            /// <summary>
            /// Unlike Parse(string, Type), this reads from the reader's current token and does not
            /// advance it first.
            /// </summary>
            public T Parse<T>(JsonTextReader reader) => (T)_ParseValue(reader, typeof(T));

            public T ParsePrimitive<T>(JsonTextReader reader) => ms_serializer.Deserialize<T>(reader);

            public T? ParseNullablePrimitive<T>(JsonTextReader reader) where T : struct => ms_serializer.Deserialize<T?>(reader);

            /// <summary>
            /// The cached array delegate consumes tokens up to and including EndArray.
            /// </summary>
            public List<T> ParseArray<T>(JsonTextReader reader) => ArrayParserFactory.Create<T>()(reader, this);

            private object _ParseValue(JsonTextReader reader, Type type)
            {
                // A JSON null gives null without asking any registered function.
                if (reader.TokenType == JsonToken.Null) return null;
                var parse = Get(type);
                // Registered functions take priority; everything else goes to the default
                // serializer.
                return parse.IsDefined ? parse.Value(reader, this) : ms_serializer.Deserialize(reader, type);
            }

            /// <summary>
            /// One serializer shared by all calls, created with Newtonsoft's default settings.
            /// </summary>
            private static readonly JsonSerializer ms_serializer = JsonSerializer.CreateDefault();
        }
    }
}
