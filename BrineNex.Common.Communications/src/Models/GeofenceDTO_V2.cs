/*
 * Reports a geofence event from a mobile device for a gateway, with the device's details nested;
 * Timestamp is a raw long whose unit this contract does not fix.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class GeofenceDTO_V2
    {
        [DataMember]
        public string MobileDeviceId { get; set; }

        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public long Timestamp { get; set; }

        [DataMember]
        public eGeofenceEventDTO Event { get; set; }

        [DataMember]
        public MobileDeviceInfoDTO MobileDeviceInfo { get; set; }
    }
}
