/*
 * Declares the mapping contract the demo layer depends on: one Map overload per entity type, each
 * taking a source entity and a destination DTO and returning a DTO. The using aliases pin
 * DataItemDTO, NumericVariableDTO and DayPlanDTO to the Common communications models, so an
 * implementation must resolve those names to the same types for its overloads to match.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Communications.Proxies;

using DataItemDTO = BrineNex.Common.Communications.Models.DataItemDTO;

using NumericVariableDTO = BrineNex.Common.Communications.Models.NumericVariableDTO;

using DayPlanDTO = BrineNex.Common.Communications.Models.Remote.TimeProg.PackedDailyPlanDTO;

namespace BrineNex.Mobile.Demo.Infrastructure
{
    public interface IDemoObjMapper
    {
        ZoneDataDTO Map(ZoneData source, ZoneDataDTO destination);

        NumericVariableDTO Map(NumericVariable source, NumericVariableDTO destination);

        DerogaDTO Map(Deroga source, DerogaDTO destination);

        PackedWeeklyPlanDTO Map(PackedWeeklyPlan source, PackedWeeklyPlanDTO destination);

        DayPlanDTO Map(PackedDailyPlan source, DayPlanDTO destination);

        PackedDaySliceDTO Map(PackedDaySlice source, PackedDaySliceDTO destination);

        ZoneDTO Map(Zone source, ZoneDTO destination);

        /// <summary>
        /// The parameter is named location here but source in DemoObjMapper; a caller that names
        /// the argument through the interface must write location.
        /// </summary>
        LocationDTO Map(Location location, LocationDTO destination);

        CatProfileDTO Map(CatProfile source, CatProfileDTO destination);

        RemotePlantFeaturesDTO Map(PlantFeatures source, RemotePlantFeaturesDTO destination);

        DataItemDTO Map(DataItem source, DataItemDTO destination);
    }
}
