/*
 * One geoname level: an Id plus two separate GeonameDTO lists, Options and Items; Id reads 0 when
 * missing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class GeonameListDTO
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public List<GeonameDTO> Options { get; set; }

        [DataMember]
        public List<GeonameDTO> Items { get; set; }
    }
}
