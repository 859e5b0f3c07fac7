/*
 * Holds a Temperature, an ExpiresOn time and an Enabled flag; ExpiresOn is not nullable, so an
 * omitted expiry reads DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class DerogaDTO
    {
        [DataMember]
        public decimal Temperature { get; set; }

        [DataMember]
        public DateTime ExpiresOn { get; set; }

        [DataMember]
        public bool Enabled { get; set; }
    }
}
