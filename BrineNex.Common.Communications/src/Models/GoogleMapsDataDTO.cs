/*
 * Place data from a map lookup: centre latitude and longitude, a radius, and postal code, country,
 * two admin levels, city and street as strings. It is nested as GmapsData in
 * GwRegistrationRequestDTO, and its keys are the property names, so renaming a property changes
 * the payload.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class GoogleMapsDataDTO
    {
        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }

        [DataMember]
        public double Radius { get; set; }

        [DataMember]
        public string PostalCode { get; set; }

        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public string Adm1 { get; set; }

        [DataMember]
        public string Adm2 { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string Street { get; set; }
    }
}
