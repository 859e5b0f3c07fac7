/*
 * Holds two optional times, expiresOn and requestedOn. Null means the value is not set and is
 * distinct from any date.
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class RemoteControlDTO
    {
        [DataMember(Name = "expiresOn")]
        public DateTime? ExpiresOn { get; set; }

        [DataMember(Name = "requestedOn")]
        public DateTime? RequestedOn { get; set; }
    }
}
