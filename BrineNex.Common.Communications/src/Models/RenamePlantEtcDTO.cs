/*
 * Carries a plant's name with its street and postal code as three strings, each serialized under
 * its property name.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class RenamePlantEtcDTO
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Street { get; set; }

        [DataMember]
        public string PostalCode { get; set; }
    }
}
