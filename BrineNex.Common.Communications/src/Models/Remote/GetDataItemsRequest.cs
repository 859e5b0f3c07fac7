/*
 * Request body that names the data items to fetch, says whether a cache may serve them, and
 * carries the plant's features and a culture string.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class GetDataItemsRequest
    {
        [DataMember(Name = "useCache")]
        public bool UseCache { get; set; }

        /// <summary>
        /// Items are plain strings; this type does not define their allowed values.
        /// </summary>
        [DataMember(Name = "items")]
        public List<string> Items { get; set; }

        [DataMember(Name = "features")]
        public RemotePlantFeaturesDTO Features { get; set; }

        [DataMember(Name = "culture")]
        public string Culture { get; set; }
    }
}
