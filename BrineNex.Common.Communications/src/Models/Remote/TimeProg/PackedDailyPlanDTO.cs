/*
 * Groups the days of the week that share one list of PackedDaySliceDTO slices, serialized as days
 * and slices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote.TimeProg
{
    [DataContract]
    public class PackedDailyPlanDTO
    {
        [DataMember(Name = "days")]
        public IList<DayOfWeek> Days { get; set; }

        [DataMember(Name = "slices")]
        public IList<PackedDaySliceDTO> Slices { get; set; }
    }
}
