using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Pushed when a plant's gateway stops answering the cloud.
    /// </summary>
    [DataContract]
    public class GatewayOfflineNotification : CloudMessage
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public DateTime UtcTimestamp { get; set; }
    }
}
