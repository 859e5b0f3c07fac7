/*
 * Gateway connectivity state as two flags, IsOnline and IsOffline48H, sent under camelCase keys.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class GatewayInfoDTO
    {
        [DataMember(Name = "isOnline")]
        public bool IsOnline { get; set; }

        [DataMember(Name = "isOffline48H")]
        public bool IsOffline48H { get; set; }
    }
}
