/*
 * Lists wanted data items by id and zone, with a UseCache flag, plant features and a culture
 * string under short camelCase keys; the items use DataItemIdentifierDTO, so their zone travels as
 * "zn".
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class GetDataItemsRequest_V2
    {
        [DataMember(Name = "useCache")]
        public bool UseCache { get; set; }

        [DataMember(Name = "items")]
        public List<DataItemIdentifierDTO> Items { get; set; }

        [DataMember(Name = "features")]
        public RemotePlantFeaturesDTO Features { get; set; }

        [DataMember(Name = "culture")]
        public string Culture { get; set; }
    }
}
