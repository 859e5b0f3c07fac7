/*
 * Declares one Map overload per source type, turning mobile zone entities and time-program plans
 * into their transfer objects; each overload fills the destination the caller passes in and
 * returns it.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Entities;
using PackedDailyPlan = BrineNex.Common.TimeProg.PackedDailyPlan;
using PackedDaySlice = BrineNex.Common.TimeProg.PackedDaySlice;
using PackedWeeklyPlan = BrineNex.Common.TimeProg.PackedWeeklyPlan;


namespace BrineNex.Mobile.Demo.Infrastructure
{
    public interface IObjMapper
    {
        ZoneDataDTO Map(ZoneData source, ZoneDataDTO destination);
        NumericVariableDTO Map(NumericVariable source, NumericVariableDTO destination);
        DerogaDTO Map(Deroga source, DerogaDTO destination);

        PackedWeeklyPlanDTO Map(PackedWeeklyPlan source, PackedWeeklyPlanDTO destination);
        PackedDailyPlanDTO Map(PackedDailyPlan source, PackedDailyPlanDTO destination);
        PackedDaySliceDTO Map(PackedDaySlice source, PackedDaySliceDTO destination);
    }
}
