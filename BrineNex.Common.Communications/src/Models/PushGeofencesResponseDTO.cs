/*
 * Reply to a geofence push, carrying an UnsubscribeList of strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class PushGeofencesResponseDTO
    {
        [DataMember]
        public List<string> UnsubscribeList { get; set; }
    }
}
