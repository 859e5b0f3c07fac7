using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Pushed when a plant's bus reports a blocking error.
    /// </summary>
    [DataContract]
    public class BlockingErrorNotification : CloudMessage, UtilsLite.ICloneable
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public DateTime UtcTimestamp { get; set; }

        [DataMember]
        public int FaultIndex { get; set; }

        [DataMember]
        public int Multiplicity { get; set; }

        [DataMember]
        public string FaultCode { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public string ErrorDescription { get; set; }

        [DataMember]
        public bool IsResettable { get; set; }

        /// <summary>
        /// Every member is a value or a string, so a member-wise copy is a full copy.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
