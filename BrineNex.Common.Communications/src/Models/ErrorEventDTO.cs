/*
 * Records one gateway error event with UTC and local times, kind, code and description, and builds
 * a text key for it.
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class ErrorEventDTO
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public DateTime UtcTime { get; set; }

        [DataMember]
        public DateTime LocalTime { get; set; }

        [DataMember]
        public eErrorEventKindDTO Eventkind { get; set; }

        [DataMember]
        public string ErrorCode { get; set; }

        [DataMember]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Identifies the event within a history: same gateway, time, kind and code.
        /// </summary>
        public string UniqueId()
        {
            // Joins gateway, tick count, kind name and code with pipes, e.g.
            // "gw1|637000000000000000|Kind|E10"; LocalTime and the description are left out, and a
            // null string part adds nothing.
            return GatewayId + "|" + UtcTime.Ticks + "|" + Eventkind + "|" + ErrorCode;
        }
    }
}
