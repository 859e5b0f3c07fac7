/*
 * Describes the app database as a single IDatastore that hands out a separate repository for each
 * kind of stored data. Callers reach plants, zones, history, energy, error and settings records
 * through one object rather than opening stores of their own.
 */
using SQLite.Repos;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Data store interface for the <c>BrineNex</c> app database.
    /// </summary>
    public interface IDatabase : IDatastore
    {
        /// <summary>
        /// Exposes one repository per table of the app database.
        /// </summary>
        IPlantRepository Plants { get; }
        IZoneRepository Zones { get; }
        IPlantDataRepository PlantData { get; }
        IBsbPlantDataRepository BsbPlantData { get; }
        IZoneDataRepository ZoneData { get; }
        IBsbZoneDataRepository BsbZoneData { get; }
        IBsbHolidayRepository BsbHolidays { get; }
        ITimeProgRepository TimeProgs { get; }
        ILoginRepository Logins { get; }
        IBusErrorRepository BusErrors { get; }
        IBlockingErrorRepository BlockingErrors { get; }
        ICO2ReportRepository CO2Reports { get; }
        ISequenceRepository Sequences { get; }
        IEnergyAccountRepository EnergyAccounts { get; }
        ICatProfileRepository CatProfiles { get; }
        IPreferenceRepository Preferences { get; }
        IScenarioRepository Scenarios { get; }
        /// <summary>
        /// After adding, changing or removing entries, this repository raises Changed. Wrapping a
        /// batch of edits in BeginChanging holds the event back and raises it once when the
        /// returned object is disposed. Zone number 0 selects the plant's global history.
        /// </summary>
        IActionHistoryItemRepository ActionHistory { get; }
        IVmcSynopticRepository VmcSynoptics { get; }
        IGeofenceRepository Geofences { get; }
        IMenuItemInfoRepository MenuItemInfos { get; }
        IDataItemRepository DataItems { get; }
        IPlantFeaturesRepository PlantFeatures { get; }
        IConsumptionSettingsRepository ConsumptionSettings { get; }
        IRemoteControlRepository RemoteControls { get; }
        IPlantPreferenceRepository PlantPreferences { get; }
    }
}
