/*
 * Serializes objects for JavaScript requests. It prefers the JsonGen registry serializer or parser
 * when it supports the type, and otherwise falls back to Newtonsoft.Json; null values are omitted
 * on the registry path.
 */
using System;
using JsonGen;
using Newtonsoft.Json;
using static UtilsLite.Droid.JavascriptRequest;

namespace BrineNex.Mobile.Infrastructure
{
    public class JavascriptRequestSerializer: ISerializer
    {
        public string SerializeObject(object obj)
        {
			var serializer = JsonSerializerRegistry.Serializer;
            // obj must not be null, because its runtime type is read here.
            if (serializer.CanSerialize(obj.GetType()))
            {
                return serializer.Serialize(obj, includeNullValues: false);
            }

            return JsonConvert.SerializeObject(obj, Formatting.None);
        }

        public object DeserializeObject(string value, Type type)
        {
			var parser = JsonParserRegistry.Parser;
			if (parser.CanParse(type))
			{
				return parser.Parse(value, type);
			}

			return JsonConvert.DeserializeObject(value, type);
        }
    }
}
