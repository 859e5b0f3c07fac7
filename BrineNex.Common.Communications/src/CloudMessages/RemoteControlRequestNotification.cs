using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Pushed when someone asks to take remote control of a plant.
    /// </summary>
    [DataContract]
    public class RemoteControlRequestNotification : CloudMessage
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public string GatewaySerial { get; set; }

        [DataMember]
        public DateTime RequestedOn { get; set; }
    }
}
