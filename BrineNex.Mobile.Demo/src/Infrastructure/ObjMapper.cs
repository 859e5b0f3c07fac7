/*
 * Converts zone data and packed weekly time programs into transfer objects by walking the object
 * tree. A zone's temperatures and override go through their own overloads, and a weekly plan fans
 * out into daily plans and then day slices, each mapped into a freshly created DTO. Deroga and
 * NumericVariable are copied by AutoMapper's static mapper, the rest field by field. Every
 * overload rejects a null source or destination through a precondition check.
 */
using System.Linq;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Entities;
using AutoMapper;
using UtilsLite.Diagnostics;


namespace BrineNex.Mobile.Demo.Infrastructure
{
    public class ObjMapper : IObjMapper
    {
        public ZoneDataDTO Map(ZoneData source, ZoneDataDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000951").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201000952").IsNotNull(destination);
            destination.ComfortTemp = Map(source.ComfortTemp, new NumericVariableDTO());
            destination.Deroga = Map(source.Deroga, new DerogaDTO());
            destination.EconomyTemp = Map(source.EconomyTemp, new NumericVariableDTO());
            // Always sent as false; nothing from the source feeds it.
            destination.HeatRequest = false;
            // The (int) casts turn the allowed options and the current value into plain integers
            // for the DTO.
            destination.Mode = new OptionVariableDTO {AllowedOptions = source.Mode.AllowedOptions.Select(x => (int) x).ToArray(), Value = (int)source.Mode.Value};
            destination.RoomTemp = (decimal)(double)source.RoomTemp;
            return destination;
        }

        public DerogaDTO Map(Deroga source, DerogaDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000953").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201000954").IsNotNull(destination);
            // Depends on the static AutoMapper configuration holding a Deroga to DerogaDTO map;
            // the NumericVariable overload below likewise needs its own map.
            Mapper.Map(source, destination);
            return destination;
        }

        public NumericVariableDTO Map(NumericVariable source, NumericVariableDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000955").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201000956").IsNotNull(destination);
            Mapper.Map(source, destination);
            return destination;
        }



        public PackedWeeklyPlanDTO Map(Common.TimeProg.PackedWeeklyPlan source, PackedWeeklyPlanDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000957").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201000958").IsNotNull(destination);
            // A null DailyPlans makes Select throw, and an empty one gives an empty array.
            destination.DailyPlans = source.DailyPlans.Select(d => Map(d, new PackedDailyPlanDTO())).ToArray();
            return destination;
        }

        public PackedDailyPlanDTO Map(Common.TimeProg.PackedDailyPlan source, PackedDailyPlanDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000959").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201001000").IsNotNull(destination);
            destination.Days = source.Days;
            destination.Slices = source.Slices.Select(s => Map(s, new PackedDaySliceDTO())).ToArray();
            return destination;
        }

        public PackedDaySliceDTO Map(Common.TimeProg.PackedDaySlice source, PackedDaySliceDTO destination)
        {
            Check.That<PreCondition>().WithId("710201001001").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201001002").IsNotNull(destination);
            // The cast drops fractions of a minute: a FromTime of 7 h 30 min 45 s is 450.75
            // minutes and is stored as 450.
            destination.FromMinute = (int)source.FromTime.TotalMinutes;
            destination.TemperatureId = source.TemperatureId;
            return destination;
        }
    }
}
