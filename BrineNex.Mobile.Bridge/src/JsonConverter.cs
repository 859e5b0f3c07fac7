using System;
using JsonGen;
using Newtonsoft.Json;
using UtilsLite.Serialization;

namespace BrineNex.Mobile.Bridge
{
    /// <summary>
    /// JSON text of the app's objects: through the generated JsonGen readers and writers where a
    /// type has them, else through Json.NET.
    /// </summary>
    public class JsonConverter : IJsonConverter
    {
        public string ToJsonString(object obj)
        {
            var serializer = JsonSerializerRegistry.Serializer;
            return obj != null && serializer.CanSerialize(obj.GetType())
                ? serializer.Serialize(obj, includeNullValues: false)
                : JsonConvert.SerializeObject(obj);
        }

        public T FromJsonString<T>(string jsonString)
        {
            return (T)FromJsonString(jsonString, typeof(T));
        }

        public object FromJsonString(string jsonString, Type objType)
        {
            var parser = JsonParserRegistry.Parser;
            return parser.CanParse(objType)
                ? parser.Parse(jsonString, objType)
                : JsonConvert.DeserializeObject(jsonString, objType);
        }
    }
}
