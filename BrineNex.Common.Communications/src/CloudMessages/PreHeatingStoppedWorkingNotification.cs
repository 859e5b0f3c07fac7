using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Pushed when the pre-heating of a plant has stopped working.
    /// </summary>
    [DataContract]
    public class PreHeatingStoppedWorkingNotification : CloudMessage
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public DateTime UtcTimestamp { get; set; }
    }
}
