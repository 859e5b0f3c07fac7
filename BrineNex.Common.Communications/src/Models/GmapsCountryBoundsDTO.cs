/*
 * Map bounds for a country as a rectangle given by its north-east and south-west corners, plus a
 * marker point, all as double latitudes and longitudes. Missing coordinates deserialize as 0,
 * which is a real position rather than an absent one.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class GmapsCountryBoundsDTO
    {
        [DataMember(Name = "country")]
        public string CountryCode { get; set; }

        [DataMember(Name = "neLat")]
        public double NeLatitude { get; set; }

        [DataMember(Name = "neLng")]
        public double NeLongitude { get; set; }

        [DataMember(Name = "swLat")]
        public double SwLatitude { get; set; }

        [DataMember(Name = "swLng")]
        public double SwLongitude { get; set; }

        [DataMember(Name = "markerLat")]
        public double MarkerLatitude { get; set; }

        [DataMember(Name = "markerLng")]
        public double MarkerLongitude { get; set; }
    }
}
