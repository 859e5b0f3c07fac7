/*
 * Converts between transfer objects and app entities. Incoming data maps from DTO to entity.
 * Plans, day slices and Deroga map from entity to DTO, and the daily and weekly plans go both
 * ways. Each of the 12 overloads takes a destination besides the source and returns the mapped
 * result. Every overload has a different source type, so the source alone selects the overload,
 * even when a null literal is passed as destination.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Infrastructure
{
	internal interface IObjMapper
	{
		Plant Map(RemotePlantDTO source, Plant destination);
		PlantData Map(PlantDataDTO source, PlantData destination);
		ZoneData Map(ZoneDataDTO source, ZoneData destination);
		PackedWeeklyPlan Map(PackedWeeklyPlanDTO result, PackedWeeklyPlan destination);
		PackedDaySliceDTO Map(PackedDaySlice source, PackedDaySliceDTO destination);
		PackedDailyPlanDTO Map(PackedDailyPlan source, PackedDailyPlanDTO destination);
		PackedWeeklyPlanDTO Map(PackedWeeklyPlan source, PackedWeeklyPlanDTO destination);
		DerogaDTO Map(Deroga source, DerogaDTO destination);
		BlockingError Map(BusErrorDTO source, BlockingError destination);
		PackedDailyPlan Map(PackedDailyPlanDTO source, PackedDailyPlan destination);
		Sequence Map(SequenceDTO source, Sequence destination);
		CatProfile Map(CatProfileDTO source, CatProfile destination);
	}
}
