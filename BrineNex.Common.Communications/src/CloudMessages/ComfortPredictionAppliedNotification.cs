using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Pushed when a comfort prediction has been applied to a plant; Subject and Body are shown to the user.
    /// </summary>
    [DataContract]
    public class ComfortPredictionAppliedNotification : CloudMessage
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public DateTime UtcTimestamp { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Body { get; set; }
    }
}
