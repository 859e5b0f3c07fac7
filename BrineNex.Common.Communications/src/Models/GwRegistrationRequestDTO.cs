/*
 * Request to register a gateway by serial and MAC address, with a nickname and a location. Unlike
 * LocationDTO, the admin levels and city travel as GeonameDTO objects holding id and name
 * together, and map data is nested as GoogleMapsDataDTO.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class GwRegistrationRequestDTO
    {
        [DataMember]
        public string Serial { get; set; }

        [DataMember]
        public string MacAddress { get; set; }

        [DataMember]
        public string Nickname { get; set; }

        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public GeonameDTO Adm1 { get; set; }

        [DataMember]
        public GeonameDTO Adm2 { get; set; }

        [DataMember]
        public GeonameDTO City { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public GoogleMapsDataDTO GmapsData { get; set; }
    }
}
