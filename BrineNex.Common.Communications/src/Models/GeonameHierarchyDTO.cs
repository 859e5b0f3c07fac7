/*
 * Bundles a country and its options with three GeonameListDTO levels, Admin1, Admin2 and City,
 * each carrying its own id, option list and item list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class GeonameHierarchyDTO
    {
        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public List<CountryDTO> CountryOptions { get; set; }

        [DataMember]
        public GeonameListDTO Admin1 { get; set; }

        [DataMember]
        public GeonameListDTO Admin2 { get; set; }

        [DataMember]
        public GeonameListDTO City { get; set; }
    }
}
