/*
 * Bundles SetDataItemDTO entries with the plant's RemotePlantFeaturesDTO in one request, each
 * serialized under its property name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class SetDataItemsRequest
    {
        [DataMember]
        public List<SetDataItemDTO> Items { get; set; }

        [DataMember]
        public RemotePlantFeaturesDTO Features { get; set; }
    }
}
