using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class ActionDTO
    {
        [DataMember]
        public eActionKindDTO Kind { get; set; }

        [DataMember]
        public DateTime UtcTimestamp { get; set; }

        /// <summary>
        /// The zone the action was made on.
        /// </summary>
        [DataMember]
        public int Zone { get; set; }
    }
}
