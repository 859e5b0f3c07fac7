using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Pushed when the cloud predicts that a plant needs maintenance.
    /// </summary>
    [DataContract]
    public class PredictiveMaintenanceNotification : CloudMessage
    {
        [DataMember]
        public DateTime UtcTimestamp { get; set; }
    }
}
