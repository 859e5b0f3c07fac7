/*
 * One shared JSON serializer for the RestorableState, FragmentHelper and JsonParcelable serializer
 * interfaces. It prefers the JsonGen registry when the type is supported. Otherwise it uses
 * Newtonsoft.Json with compact output that skips null properties.
 */
using System;
using JsonGen;
using Newtonsoft.Json;
using UtilsLite.Droid;

namespace BrineNex.Mobile.Infrastructure
{
    public class JsonSerializer : RestorableState.ISerializer, FragmentHelper.ISerializer, JsonParcelable.ISerializer
    {
        public string SerializeObject(object obj)
        {
			// A null object serializes to null rather than to the JSON literal, and the runtime
			// type lookup below is skipped.
			if (obj == null)
			{
				return null;
			}
		
			var serializer = JsonSerializerRegistry.Serializer;
            var type = obj.GetType();
            if (serializer.CanSerialize(type))
            {
                return serializer.Serialize(obj, includeNullValues: false);
            }

            return JsonConvert.SerializeObject(obj, ms_settings);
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

        /// <summary>
        /// Static and shared by every instance; it matches the registry path by leaving out null
        /// values.
        /// </summary>
        static readonly JsonSerializerSettings ms_settings = new JsonSerializerSettings
        {
            Formatting = Formatting.None,
            NullValueHandling = NullValueHandling.Ignore
        };
    }
}
