using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JsonGen
{
    /// <summary>
    /// Reads JSON through the parsers registered in JsonParserRegistry; values and types without
    /// a registered parser are handed on to Newtonsoft.Json.
    /// </summary>
    public interface IJsonParser
    {
        bool CanParse(Type type);

        bool CanParse<T>();

        object Parse(string json, Type type);

        T Parse<T>(string json);

        /// <summary>
        /// The reader stands on the object's opening token.
        /// </summary>
        T Parse<T>(JsonTextReader reader);

        /// <summary>
        /// The reader stands on the value token.
        /// </summary>
        T ParsePrimitive<T>(JsonTextReader reader);

        T? ParseNullablePrimitive<T>(JsonTextReader reader) where T : struct;

        /// <summary>
        /// The reader stands on StartArray and is left on the matching EndArray.
        /// </summary>
        List<T> ParseArray<T>(JsonTextReader reader);
    }
}
