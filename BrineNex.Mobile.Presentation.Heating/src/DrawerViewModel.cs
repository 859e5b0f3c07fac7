/*
 * Computes the drawer menu's state for the current gateway: the plant name, which menu entries to
 * show, the owned plants list and zone summary data. Refresh reads an app-state snapshot, the most
 * recent login and locally stored plant records, then derives every visibility flag from them.
 * Most entries need a non-CAT login and an "operative" plant, meaning the gateway is connected and
 * all of its plant data is stored locally. The constructor runs Refresh once, and callers call it
 * again to recompute every property from the current data.
 */
using BrineNex.Mobile.Core.Configuration;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Presentation.Heating
{
    public class DrawerViewModel
    {
        public string PlantName { get; private set; }
        public int Zones { get; private set; }
        public Zone FirstZone { get; private set; }
        public bool HasVirtualZones { get; private set; }
        public bool LogOutItemVisible {get;private set; } = true;
        public bool HomeItemVisible { get; private set; }
        public bool ProgramItemVisible { get; private set; }
        public bool SmartProgramItemVisible { get; private set; }
        public bool BsbHolidaysItemVisible { get; private set; }
        public bool OperativeModeItemVisible { get; private set; }
        public bool ConsumptionsItemVisible { get; private set; }
        public bool PlantSettingsItemVisible { get; private set; }
        public bool BsbPlantSettingsItemVisible { get; private set; }
        public bool VmcSummaryItemVisible { get; private set; }
        public bool DhwItemVisible { get; private set; }
        public bool DhwProgSupported { get; private set; }
        public bool BsbDhwItemVisible { get; private set; }
        public bool SlpDhwItemVisible { get; private set; }
        public bool AssistanceItemVisible { get; private set; }
        public bool GuestItemVisible { get; private set; }
        public bool SupportItemVisible { get; private set; }
        public bool ProfileSettingsItemVisible { get; private set; }
        public bool DiscoverBrandItemVisible { get; private set; }
        public bool AnyDhwItemVisible { get; private set; }
        public bool AnyPlantSettingsItemVisible { get; private set; }
        public bool AnyProgramItemVisible { get; private set; }
        public bool ReducedControlCapabilities { get; private set; }
        public bool SmartFunctionsItemVisible { get; private set; }
        public bool IsBsb { get; private set; }
        public IEnumerable<Plant> Plants { get; private set; }

        /// <summary>
        /// Field initializers run before the constructor body, so these injectables already exist
        /// when the constructor calls Refresh.
        /// </summary>
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>()
            ;
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

        public DrawerViewModel()
        {
            Refresh();
        }

        public void Refresh()
        {
            var snapshot = AppState.Value.TakeSnapshot();
            // Defaults keep the flag expressions evaluable when there is no current gateway or
            // nothing stored for it; default features then drive the feature-dependent checks.
            var features = new PlantFeatures();
            var plant = new Plant();
            // Reset so that a later Refresh without a current gateway does not keep a BSB flag
            // from an earlier plant.
            this.IsBsb = false;

            // True while some of the plant data is not stored in the local DB
            var plantDataMissing = true;
            var login = Database.Value.Logins.TryGetMostRecent();
            var isNotCat = !login.IsCat;
            // China is matched on either country code; this only affects
            // SmartFunctionsItemVisible.
            var isChina = login.CountryCode == "CN" || login.CountryCode == "CNH";
            this.ProfileSettingsItemVisible = isNotCat;
            if ( snapshot.HasCurrentGateway )
            {
                var storedFeatures = Database.Value.PlantFeatures.TryGet(snapshot.CurrentGatewayId);
                if ( storedFeatures != null )
                {
                    features = storedFeatures;
                }
                var storedPlant = Database.Value.Plants.TryGet(snapshot.CurrentGatewayId);
                if ( storedPlant != null )
                {
                    plant = storedPlant;
                }
                this.PlantName = plant.NameOrDefault();
                this.IsBsb = plant.IsBsb;
                // BSB and non-BSB plants keep their plant data in separate tables, so completeness
                // is checked against the table matching the plant type.
                if ( plant.IsBsb )
                {
                    var bsbPlantData = Database.Value.BsbPlantData.TryGet(plant.GatewayId);
                    // Example: stored features and plant but no BsbPlantData gives
                    // plantDataMissing true, so isOperative is false and Home, Program and the
                    // settings entries stay hidden.
                    plantDataMissing = storedFeatures == null || storedPlant == null || bsbPlantData == null;
                }
                else
                {
                    var plantData = Database.Value.PlantData.TryGet(plant.GatewayId);
                    plantDataMissing = storedFeatures == null || storedPlant == null || plantData == null;
                }
            }
            // Without a current gateway, plantDataMissing stays true, so the plant is never
            // operative in that case.
            var isOperative = !snapshot.NotConnectedWithGateway && !plantDataMissing;
            this.HomeItemVisible = isNotCat && isOperative;
            // Program and SmartProgram split on IsPilotSupported, so at most one of them is true.
            this.ProgramItemVisible = isNotCat && isOperative && !features.IsPilotSupported;
            this.SmartProgramItemVisible = isNotCat && isOperative && features.IsPilotSupported;
            // Any program entry is suppressed while BMS or Zigbee is active, even when one of the
            // two program items is visible.
            this.AnyProgramItemVisible = isNotCat && (ProgramItemVisible || SmartProgramItemVisible) && !features.BmsActive.ValueOrDefault() && !features.ZigbeeActive;
            this.BsbHolidaysItemVisible = isNotCat && isOperative && IsBsb;
            this.SmartFunctionsItemVisible = isNotCat && !isChina && isOperative && !features.ZigbeeActive && !features.BmsActive.ValueOrDefault() && (features.PreHeatingSupported || features.IsPilotSupported);
            this.OperativeModeItemVisible = isNotCat && isOperative && !IsBsb && !features.BmsActive.ValueOrDefault();
            this.ConsumptionsItemVisible = isNotCat && isOperative && snapshot.HasCurrentGateway;
            this.PlantSettingsItemVisible = isNotCat && isOperative && !IsBsb;
            this.BsbPlantSettingsItemVisible = isNotCat && isOperative && IsBsb;
            // Combines the BSB and non-BSB settings entries, which are mutually exclusive through
            // IsBsb.
            this.AnyPlantSettingsItemVisible = (isNotCat && PlantSettingsItemVisible) || BsbPlantSettingsItemVisible;
            this.VmcSummaryItemVisible = isNotCat && isOperative && features.HasVmc && features.IsVmcR2 && AppSettings.Value.Brand == eBrand.SyvonoOringhiWaterFilters;
            this.DhwItemVisible = isNotCat && isOperative && !IsBsb && !features.IsDhwHidden.ValueOrDefault();
            this.DhwProgSupported = DhwItemVisible && features.IsDhwProgSupported.ValueOrDefault();
            this.BsbDhwItemVisible = isNotCat && isOperative && IsBsb && !features.IsDhwHidden.ValueOrDefault();
            // Unlike the other DHW flags, this one does not check isNotCat; AnyDhwItemVisible
            // applies that check afterwards.
            this.SlpDhwItemVisible = isOperative && features.HasSlp.ValueOrDefault() && !IsBsb;
            this.AnyDhwItemVisible = isNotCat && (DhwItemVisible || BsbDhwItemVisible || SlpDhwItemVisible);
            this.AssistanceItemVisible = isNotCat && snapshot.HasCurrentGateway;
            this.GuestItemVisible = isNotCat && snapshot.HasCurrentGateway;
            this.SupportItemVisible = isNotCat && snapshot.HasCurrentGateway;
            this.DiscoverBrandItemVisible = isNotCat && snapshot.HasCurrentGateway && !snapshot.DemoMode;
            // Follows BmsActive alone, regardless of login type, gateway or operative state.
            this.ReducedControlCapabilities = features.BmsActive.ValueOrDefault();
            // The owned plants list is reloaded on every Refresh, including when there is no
            // current gateway.
            this.Plants = Database.Value.Plants.OwnedBy(AppState.Value.AuthToken.UserName);
            if ( snapshot.HasCurrentGateway )
            {
                var zones = Database.Value.Zones.Where(snapshot.CurrentGatewayId);
                // With virtual zones, hidden zones are not counted. Example: 3 zones with 1 hidden
                // and DHW programming supported gives 2 + 1 = 3.
                Zones = features.HasVirtualZones ? zones.Count(x => !x.IsHidden) : zones.Count;
                Zones += features.IsDhwProgSupported.ValueOrDefault() ? 1 : 0;
                HasVirtualZones = features.HasVirtualZones;
                // FirstZone comes from the unfiltered list, so it can be a hidden zone.
                FirstZone = zones.FirstOrDefault();
            }
            else
            {
                // Clears zone data so a previous gateway's zones do not remain after the current
                // gateway is gone.
                Zones = 0;
                HasVirtualZones = false;
                FirstZone = null;
            }
        }
    }
}
