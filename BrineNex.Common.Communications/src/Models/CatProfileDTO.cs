/*
 * Profile record tied to a gateway: name, an address split into city and two admin levels,
 * country, contact data, a read-only flag, an optional next maintenance date and a URL.
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class CatProfileDTO
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string Admin1Name { get; set; }

        [DataMember]
        public string Admin2Name { get; set; }

        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Null when no maintenance date is set; a non-nullable DateTime would read as
        /// DateTime.MinValue instead.
        /// </summary>
        [DataMember]
        public DateTime? NextMaintenance { get; set; }

        [DataMember]
        public string Url { get; set; }
    }
}
