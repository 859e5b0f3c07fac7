/*
 * Carries one fault reported from a gateway's bus, with its timestamp, indices, code, priority,
 * description, and reset and blocking flags. The DataMember names map each property to a short
 * wire key, so payload producers and consumers must use those keys, not the property names.
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class BusErrorDTO
    {
        [DataMember(Name = "gw")]
        public string GatewayId { get; set; }

        [DataMember(Name = "timestamp")]
        public DateTime UtcTimestamp { get; set; }

        [DataMember(Name = "fault")]
        public int FaultIndex { get; set; }

        [DataMember(Name = "mult")]
        public int Multiplicity { get; set; }

        [DataMember(Name = "code")]
        public string FaultCode { get; set; }

        [DataMember(Name = "pri")]
        public int Priority { get; set; }

        [DataMember(Name = "errDex")]
        public string ErrorDescription { get; set; }

        [DataMember(Name = "res")]
        public bool IsResettable { get; set; }

        [DataMember(Name = "blk")]
        public bool IsBlocking { get; set; }
    }
}
