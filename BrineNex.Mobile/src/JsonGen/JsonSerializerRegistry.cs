/*
 * Keeps per-type JSON write functions and exposes an IJsonSerializer that writes an object with
 * the function registered for its runtime type. Output is compact JSON, with no indentation. The
 * map is created lazily from MapFactory on first use, so MapFactory.Value must be set before the
 * first Register or Serialize call.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Collections;

namespace JsonGen
{
    /// <summary>
    /// The writer of each type that registered one; MapFactory must be given before the first
    /// Register or Serializer use.
    /// </summary>
    public static class JsonSerializerRegistry
    {
        public static readonly SettableOnce<IConcurrentMapFactory> MapFactory = new SettableOnce<IConcurrentMapFactory>();

        public static IJsonSerializer Serializer { get; } = new JsonGenSerializer();

        public static void Register<T>(Action<T, JsonTextWriter> serialize)
        {
            // Wraps the typed writer so the map can store it. The cast back to T is valid because
            // the entry is looked up by the object's own type.
            _Map().AddOrUpdate(typeof(T), (obj, writer) => serialize((T)obj, writer));
        }

        private static IConcurrentMap<Type, Action<object, JsonTextWriter>> _Map()
        {
            if (ms_map == null)
            {
                lock (ms_sync)
                {
                    if (ms_map == null) ms_map = MapFactory.Value.Create<Type, Action<object, JsonTextWriter>>();
                }
            }
            return ms_map;
        }

        private static readonly object ms_sync = new object();
        private static IConcurrentMap<Type, Action<object, JsonTextWriter>> ms_map;

        private class JsonGenSerializer : IJsonSerializer
        {
            /// <summary>
            /// True only for types registered here.
            /// </summary>
            public bool CanSerialize(Type type) => _Map().Get(type).IsDefined;

            public string Serialize(object obj, bool includeNullValues = true, bool isDataContract = true)
            {
                using (var text = new StringWriter())
                using (var writer = new JsonTextWriter(text) { Formatting = Formatting.None })
                {
                    // For a null obj, a true includeNullValues gives "null", and false gives an
                    // empty string.
                    if (obj == null)
                    {
                        if (includeNullValues) writer.WriteNull();
                    }
                    else
                    {
                        // The lookup uses the exact runtime type, so a subclass of a registered
                        // type is not found under its base type.
                        _Map().Get(obj.GetType()).Value(obj, writer);
                    }
                    // Pushes anything the JSON writer still buffers into the StringWriter before
                    // its text is read.
                    writer.Flush();
                    return text.ToString();
                }
            }
        }
    }
}
