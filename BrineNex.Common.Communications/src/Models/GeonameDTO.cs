/*
 * One place entry with a numeric id, a name and a HasChildren flag, used as a list item by
 * GeonameListDTO and GwRegistrationRequestDTO.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class GeonameDTO
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool HasChildren { get; set; }
    }
}
