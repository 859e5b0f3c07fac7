/*
 * Adapts Newtonsoft.Json to the restorable-state ISerializer, turning state objects into JSON
 * strings and back into the requested type.
 */
using Newtonsoft.Json;
using System;
using UtilsLite.Droid.RestorableState;

namespace BrineNex.Mobile.Infrastructure
{
    public class RestorableStateSerializer : ISerializer
    {
        public string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public object DeserializeObject(string value, Type type)
        {
            return JsonConvert.DeserializeObject(value, type);
        }
    }
}
