/*
 * Request to push a free-text message to a gateway's user; unlike CustomMessageNotification it
 * names a FinalUser and carries no timestamp.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class CustomMessageNotificationDTO
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public string FinalUser { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Body { get; set; }
    }
}
