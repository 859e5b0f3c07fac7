/*
 * Converts between the remote DTOs and the mobile entities, in both directions for packed weekly
 * plans. Each overload checks that source and destination are not null, fills the caller's
 * destination and returns it. Plant, plant data, zone data, deroga, bus error and cat profile are
 * copied by the static AutoMapper Mapper. Weekly plans are copied by hand: a weekly plan maps each
 * daily plan through the daily-plan overloads, and those map each slice. On the way, a slice's
 * TimeSpan start time and its whole-minute offset are converted into each other.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core.Infrastructure
{
    internal class ObjMapper : IObjMapper
    {
        #region IObjMapper implementation

        public Plant Map(RemotePlantDTO source, Plant destination)
        {
            // Every overload opens with the same pair of precondition checks, each with its own
            // identifier.
            Check.That<PreCondition>().WithId("710201000709").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000710").IsNotNull(destination); ;

            // The value returned by Mapper.Map is discarded; the destination is filled in place
            // and that same instance is returned.
            Mapper.Map<RemotePlantDTO, Plant>(source, destination);
            return destination;
        }

        public PlantData Map(PlantDataDTO source, PlantData destination)
        {
            Check.That<PreCondition>().WithId("710201000711").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000712").IsNotNull(destination); ;

            Mapper.Map<PlantDataDTO, PlantData>(source, destination);
            return destination;
        }

        public ZoneData Map(ZoneDataDTO source, ZoneData destination)
        {
            Check.That<PreCondition>().WithId("710201000713").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000714").IsNotNull(destination); ;

            Mapper.Map<ZoneDataDTO, ZoneData>(source, destination);
            return destination;
        }

        public PackedWeeklyPlan Map(PackedWeeklyPlanDTO source, PackedWeeklyPlan destination)
        {
            Check.That<PreCondition>().WithId("710201000715").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000716").IsNotNull(destination); ;

            // Assigns a fresh list, so any daily plans already in the destination are replaced
            // rather than appended to.
            destination.DailyPlans = new List<PackedDailyPlan>();

            // Each daily-plan DTO goes to the PackedDailyPlan overload below, which builds that
            // plan's slices.
            foreach (PackedDailyPlanDTO dailyPlanDTO in source.DailyPlans)
                destination.DailyPlans.Add(Map(dailyPlanDTO, new PackedDailyPlan()));

            return destination;
        }

        public PackedWeeklyPlanDTO Map(PackedWeeklyPlan source, PackedWeeklyPlanDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000717").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000718").IsNotNull(destination); ;

            // ToArray runs the Select at once, so every daily plan is converted here rather than
            // when DailyPlans is first read.
            destination.DailyPlans = source.DailyPlans.Select(d => Map(d, new PackedDailyPlanDTO())).ToArray();

            return destination;
        }

        public DerogaDTO Map(Deroga source, DerogaDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000719").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000720").IsNotNull(destination); ;

            // Unlike the AutoMapper overloads above, this one returns the result of Mapper.Map
            // directly.
            return Mapper.Map<Deroga, DerogaDTO>(source, destination);
        }

        public BlockingError Map(BusErrorDTO source, BlockingError destination)
        {
            Check.That<PreCondition>().WithId("710201000721").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000722").IsNotNull(destination); ;

            // The types are written with partial namespaces, matching BusErrorDTO and
            // BlockingError to the models and entities imports.
            return Mapper.Map<Common.Communications.Models.BusErrorDTO, Entities.BlockingError>(source, destination);
        }

        public PackedDailyPlanDTO Map(PackedDailyPlan source, PackedDailyPlanDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000723").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000724").IsNotNull(destination); ;

            // Days is assigned as-is, with no conversion.
            destination.Days = source.Days;
            destination.Slices = source.Slices.Select(s => Map(s, new PackedDaySliceDTO())).ToArray();

            return destination;
        }

        public PackedDaySliceDTO Map(PackedDaySlice source, PackedDaySliceDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000725").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000726").IsNotNull(destination); ;

            // The cast to int truncates the fractional minutes. For example, a start of 07:30:45
            // gives TotalMinutes 450.75, which becomes 450, so seconds are lost on the way to the
            // DTO.
            destination.FromMinute = (int)source.FromTime.TotalMinutes;
            destination.TemperatureId = source.TemperatureId;

            return destination;
        }

        public PackedDailyPlan Map(PackedDailyPlanDTO source, PackedDailyPlan destination)
        {
            Check.That<PreCondition>().WithId("710201000727").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000728").IsNotNull(destination); ;

            destination.Days = source.Days;
            destination.Slices = new List<PackedDaySlice>();

            foreach (PackedDaySliceDTO sliceDTO in source.Slices)
                destination.Slices.Add(new PackedDaySlice(TimeSpan.FromMinutes(sliceDTO.FromMinute), sliceDTO.TemperatureId));

            return destination;
        }

        public Sequence Map(SequenceDTO source, Sequence destination)
        {
            Check.That<PreCondition>().WithId("710201000729").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000730").IsNotNull(destination); ;

            // The DTO's Values array is assigned to YValues without being transformed.
            destination.YValues = source.Values;
            // EnumMapper translates the DTO enum value into the entity enum. The period on the
            // next line is translated the same way.
            destination.Kind = EnumMapper.Map<eSequenceKindDTO>(source.Kind).To<eSequenceKind>();
            destination.Period = EnumMapper.Map<eSequencePeriodDTO>(source.Period).To<eSequencePeriod>();

            return destination;
        }

        public CatProfile Map(CatProfileDTO source, CatProfile destination)
        {
            Check.That<PreCondition>().WithId("710201000731").IsNotNull(source); ;
            Check.That<PreCondition>().WithId("710201000732").IsNotNull(destination); ;

            // Like the other AutoMapper overloads, this fills the destination in place and returns
            // it.
            Mapper.Map<CatProfileDTO, CatProfile>(source, destination);
            return destination;
        }

        #endregion
    }
}
