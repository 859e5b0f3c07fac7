/*
 * Contract for converting between app entities and communication DTOs, all as overloads of one Map
 * method. Each overload takes a source and a destination and returns the destination type. Many
 * types map both ways, such as ZoneData, PackedWeeklyPlan, PackedDailyPlan, CatProfile,
 * BsbHoliday, DataItem and VirtualZoneInfo. Others go one way only, such as RemoteLitePlantDTO to
 * Plant or Deroga to DerogaDTO.
 */
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.Communications.CloudMessages;

namespace BrineNex.Mobile.Core.Infrastructure {
    public interface ICoreObjMapper {
        /// <summary>
        /// The overload is picked at compile time from both argument types, so the static type of
        /// the destination matters as much as that of the source.
        /// </summary>
        Plant Map(RemoteLitePlantDTO source, Plant destination);

        PlantData Map(PlantDataDTO source, PlantData destination);

        ZoneData Map(ZoneDataDTO source, ZoneData destination);

        PackedWeeklyPlan Map(PackedWeeklyPlanDTO result, PackedWeeklyPlan destination);

        PackedDaySliceDTO Map(PackedDaySlice source, PackedDaySliceDTO destination);

        PackedDailyPlanDTO Map(PackedDailyPlan source, PackedDailyPlanDTO destination);

        PackedWeeklyPlanDTO Map(PackedWeeklyPlan source, PackedWeeklyPlanDTO destination);

        DerogaDTO Map(Deroga source, DerogaDTO destination);

        /// <summary>
        /// Two overloads return BusError: one from BusErrorDTO and one from
        /// BlockingErrorNotification. A literal null source with a BusError destination matches
        /// both overloads and does not compile.
        /// </summary>
        BusError Map(BusErrorDTO source, BusError destination);

        PackedDailyPlan Map(PackedDailyPlanDTO source, PackedDailyPlan destination);

        Sequence Map(SequenceDTO source, Sequence destination);

        CatProfile Map(CatProfileDTO source, CatProfile destination);

        BsbPlantData Map(BsbPlantDataDTO source, BsbPlantData destination);

        BsbZoneData Map(BsbZoneDataDTO source, BsbZoneData destination);

        BsbHoliday Map(BsbHolidayDTO source, BsbHoliday destination);

        BsbHolidayDTO Map(BsbHoliday source, BsbHolidayDTO destination);

        CatProfileDTO Map(CatProfile source, CatProfileDTO destination);

        LocationDTO Map(Location source, LocationDTO destination);

        ZoneDTO Map(Zone source, ZoneDTO destination);

        NumericVariableDTO Map(NumericVariable source, NumericVariableDTO destination);

        ZoneDataDTO Map(ZoneData source, ZoneDataDTO destination);

        MenuItemInfoDTO Map(MenuItemInfo source, MenuItemInfoDTO destination);

        MenuItemInfo Map(MenuItemInfoDTO source, MenuItemInfo destination);

        GmapsCountryBoundsDTO Map(GmapsCountryBounds source, GmapsCountryBoundsDTO destination);

        GmapsCountryBounds Map(GmapsCountryBoundsDTO source, GmapsCountryBounds destination);

        PlantFeatures Map(RemotePlantFeaturesDTO source, PlantFeatures destination);

        RemotePlantFeaturesDTO Map(PlantFeatures source, RemotePlantFeaturesDTO destination);

        DataItem Map(DataItemDTO source, DataItem destination);

        DataItemDTO Map(DataItem source, DataItemDTO destination);

        SetDataItemDTO Map(SetDataItem source, SetDataItemDTO destination);

        VirtualZoneInfo Map(VirtualZoneInfoDTO source, VirtualZoneInfo destination);

        VirtualZoneInfoDTO Map(VirtualZoneInfo source, VirtualZoneInfoDTO destination);

        /// <summary>
        /// Turns a cloud-message error notification into the same BusError type that the
        /// BusErrorDTO overload produces.
        /// </summary>
        BusError Map(BlockingErrorNotification source, BusError destination);
    }
}
