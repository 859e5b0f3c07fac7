/*
 * A series of decimal values tagged with its eSequenceKindDTO and eSequencePeriodDTO. An unset
 * kind reads INVALID and an unset period reads THISWEEK.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class SequenceDTO
    {
        [DataMember]
        public eSequenceKindDTO Kind { get; set; }

        [DataMember]
        public eSequencePeriodDTO Period { get; set; }

        [DataMember]
        public IList<decimal> Values { get; set; }
    }
}
