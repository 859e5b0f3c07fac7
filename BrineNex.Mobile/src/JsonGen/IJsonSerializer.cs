using System;

namespace JsonGen
{
    /// <summary>
    /// Writes JSON through the serializers registered in JsonSerializerRegistry.
    /// </summary>
    public interface IJsonSerializer
    {
        bool CanSerialize(Type type);

        /// <summary>
        /// The registered writers leave null members out themselves; with includeNullValues a
        /// null object is written as the JSON null. isDataContract is the names' source of the
        /// Newtonsoft fallback; the registered writers already carry their names.
        /// </summary>
        string Serialize(object obj, bool includeNullValues = true, bool isDataContract = true);
    }
}
