/*
 * Reply carrying the plant features plus a full DataItemDTO for each item, under the keys
 * "features" and "items".
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class GetDataItemsReply
    {
        [DataMember(Name = "features")]
        public RemotePlantFeaturesDTO Features { get; set; }

        [DataMember(Name = "items")]
        public List<DataItemDTO> Items { get; set; }
    }
}
