/*
 * Serializes RestSharp request bodies to JSON, using the generated serializer for types it
 * supports and Json.NET for others. The constructor is private, so from outside it can only be
 * created through the nested Factory.
 */
using JetBrains.Annotations;
using JsonGen;
using Newtonsoft.Json;
using RestSharp.Serializers;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Bridge.Communications.Proxies
{
    public class MyJsonSerializer 
        : Singleton<MyJsonSerializer>
        , ISerializer
    {
        public class Factory : IFactory
        {
            public MyJsonSerializer Create()
            {
                return new MyJsonSerializer();
            }
        }

        private MyJsonSerializer()
        {
            ContentType = "application/json";
        }

        /// <summary>
        /// RootElement, Namespace and DateFormat are only stored; Serialize never reads them.
        /// </summary>
        public string RootElement
        {
            get;
            set;
        }

        public string Namespace
        {
            get;
            set;
        }

        public string DateFormat
        {
            get;
            set;
        }

        public string ContentType
        {
            get;
            set;
        }

        /// <summary>
        /// A null object gives a null body, not the JSON text "null".
        /// </summary>
        public string Serialize(object obj)
        {
            // Check argument.
            if (obj == null)
                return null;

            // Create serializer.
            var _serializer = JsonSerializerRegistry.Serializer;

            // Serialize value.
            return
              _serializer.CanSerialize(obj.GetType()) ?
                _serializer.Serialize(obj, false) : JsonConvert.SerializeObject(obj);
        }
    }  
}
