/*
 * Packs a weekly time program: daily plans, each naming its days and slices, plus the allowed and
 * default temperature ids, BaseTemp, Tick, a switch limit, an extended flag and a PilotExtrasDTO,
 * all under short member names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote.TimeProg
{
    [DataContract]
    public class PackedWeeklyPlanDTO
    {
        [DataMember(Name = "plans")]
        public IList<PackedDailyPlanDTO> DailyPlans { get; set; }

        [DataMember(Name = "allowedTemp")]
        public IList<int> AllowedTemperatureIds { get; set; }

        /// <summary>
        /// Nothing here checks that this id is among AllowedTemperatureIds, or that the slices of a
        /// day stay within MaxDailySwitches.
        /// </summary>
        [DataMember(Name = "defaultTemp")]
        public int DefaultTemperatureId { get; set; }

        [DataMember(Name = "baseTemp")]
        public decimal BaseTemp { get; set; }

        [DataMember(Name = "tick")]
        public decimal Tick { get; set; }

        [DataMember(Name = "maxSwitches")]
        public int MaxDailySwitches { get; set; }

        [DataMember(Name = "ext")]
        public bool IsExtended { get; set; }

        [DataMember(Name = "pilot")]
        public PilotExtrasDTO PilotExtras { get; set; }
    }
}
