/*
 * Flat location record for a plant: country, address, postal code, coordinates, radius, and for
 * the city and both admin levels a name and a numeric id side by side.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class LocationDTO
    {
        [DataMember(Name = "country")]
        public string CountryCode { get; set; }

        [DataMember(Name = "addr")]
        public string Address { get; set; }

        [DataMember(Name = "cityName")]
        public string CityName { get; set; }

        /// <summary>
        /// The "city" key holds the numeric id while "cityName" holds the text, and likewise for
        /// adm1 and adm2; ids read 0 when missing.
        /// </summary>
        [DataMember(Name = "city")]
        public long CityId { get; set; }

        [DataMember(Name = "adm1Name")]
        public string Admin1Name { get; set; }

        [DataMember(Name = "adm1")]
        public long Admin1Id { get; set; }

        [DataMember(Name = "adm2Name")]
        public string Admin2Name { get; set; }

        [DataMember(Name = "adm2")]
        public long Admin2Id { get; set; }

        [DataMember(Name = "postalCode")]
        public string PostalCode { get; set; }

        [DataMember(Name = "lat")]
        public double Latitude { get; set; }

        [DataMember(Name = "lng")]
        public double Longitude { get; set; }

        [DataMember(Name = "radius")]
        public double Radius { get; set; }
    }
}
