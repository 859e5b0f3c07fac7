using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Pushed when geofencing has set a temporary temperature (deroga) on a plant.
    /// </summary>
    [DataContract]
    public class GeofenceDerogaNotification : CloudMessage
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public DateTime UtcTimestamp { get; set; }

        [DataMember]
        public DateTime DerogaExpiresOn { get; set; }

        [DataMember]
        public decimal DerogaTemperature { get; set; }
    }
}
