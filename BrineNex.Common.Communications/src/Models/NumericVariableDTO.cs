/*
 * A settable number with its Min, Max and Step, plus an optional PrevValue that stays null when no
 * earlier value is sent.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class NumericVariableDTO
    {
        [DataMember]
        public decimal Value { get; set; }

        [DataMember]
        public decimal? PrevValue { get; set; }

        [DataMember]
        public decimal Min { get; set; }

        [DataMember]
        public decimal Max { get; set; }

        [DataMember]
        public decimal Step { get; set; }
    }
}
