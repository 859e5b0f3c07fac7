/*
 * Reply to an accepted remote-control request; ExpiresOn stays null when the payload gives no
 * expiry.
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class AcceptedRemoteControlRequestDTO
    {
        [DataMember]
        public DateTime? ExpiresOn { get; set; }
    }
}
