using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Pushed when the hot water of a plant is ready; Message is the text shown to the user.
    /// </summary>
    [DataContract]
    public class ShowersReadyNotification : CloudMessage
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public DateTime UtcTimestamp { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
