/*
 * One indexed holiday period between From and To, with an IsOutOfService flag; both dates read
 * DateTime.MinValue when missing.
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class BsbHolidayDTO
    {
        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public DateTime From { get; set; }

        [DataMember]
        public DateTime To { get; set; }

        [DataMember]
        public bool IsOutOfService { get; set; }
    }
}
