/*
 * Works out which virtual knob data item a gateway zone should show, and from that whether the
 * zone runs on flow or offset temperature. KnobDataItem reads the plant mode, automatic
 * thermoregulation and zone mode data items, then the zone's virtual info. Where a time program
 * decides, it also reads the program's current slot at the plant's local time.
 * EvalueateOperativeMode turns the chosen item into an operative mode, and IsOpModeFlowOffsetTemp
 * chains the two for plants with virtual zones. Database and Clock are resolved on every call, so
 * both must be provided first.
 */
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Entities.Infrastructure;


namespace BrineNex.Mobile.Entities
{

    /// <summary>
    /// Helper class for the virtual zones feature.
    /// Computations are uselessly slow and numerous, and since 
    /// the virtual zone feature presentations layers use them
    /// heavily to determine ui mode, caching is strongly needed 
    /// to make synoptic-screen navigation smooth.
    /// </summary>
    public class VirtualZonesHelper : IVirtualZonesHelper
    {
        /// <summary>
        /// Supplies the plants, data items, zones, time programs and plant features read below.
        /// </summary>
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        
        /// <summary>
        /// Used only to compute the plant's local time for time-program lookups.
        /// </summary>
        public readonly Injectable<IClock> Clock = new Injectable<IClock>();

        /// <summary>
        /// Needs a non-empty gateway id and a zone in 1..3. Returns Invalid when a needed data item
        /// is missing. Otherwise the checks run in a fixed order: automatic thermoregulation off,
        /// then offset heat request mode, then the seasonal thermoregulation mode, then zone mode
        /// and the program.
        /// </summary>
        public eDataItemId KnobDataItem(string gatewayId, int zoneNumber)
        {
            Check.That<PreCondition>()
                 .WithId("191219093609").IsNotNullOrEmpty(gatewayId, trim: false)
                 .WithId("191219093620").IsTrue(zoneNumber >= 1 && zoneNumber <= 3);
            var localTime = Database._.Plants.Get(gatewayId).LocalTime(Clock._);
            var allDataItems = Database._.DataItems.Where(gatewayId, new[] { eDataItemId.PlantMode, eDataItemId.AutomaticThermoregulation, eDataItemId.ZoneMode });

            // shortcut: virtual knobs are not applicable if plant mode data is missing

            if (!allDataItems.Any(x => x.ItemId == eDataItemId.PlantMode))
            {
                return EnumHelper<eDataItemId>.Invalid;
            }
            // Plant mode sets the season: cooling selects the Cool variant of each knob below, and
            // any other mode selects the Heat variant.
            var isCool = PlantModeHelper.IsCooling(allDataItems.First(x => x.ItemId == eDataItemId.PlantMode).ToOptionVariable<ePlantMode>());

            // shortcut: virtual knobs are not applicable if thermoregulation data is missing

            if (!allDataItems.Any(x => x.ItemId == eDataItemId.AutomaticThermoregulation))
            {
                return EnumHelper<eDataItemId>.Invalid;
            }
            // Reads the value through ValueOrDefault, so an unreadable boolean does not throw
            // here.
            bool isAutomaticThermoregOn = allDataItems.First(x => x.ItemId == eDataItemId.AutomaticThermoregulation).ToBoolean().ValueOrDefault();

            // by now we should have everyhting needed to determine the virtualized knob

            if (!allDataItems.Any(x => x.ItemId == eDataItemId.ZoneMode && x.Zone == zoneNumber))
            {
                return EnumHelper<eDataItemId>.Invalid;
            }
            var zoneMode = allDataItems.First(x => x.ItemId == eDataItemId.ZoneMode && x.Zone == zoneNumber).ToOptionVariable<eZoneMode>().Value;
            var virtualInfo = Database._.Zones.Get(gatewayId, zoneNumber).VirtualInfo;

            // With automatic thermoregulation off, the knob is the direct flow setpoint, whatever
            // the virtual info says.
            if (!isAutomaticThermoregOn)
            {
                return isCool
                        ? eDataItemId.VirtTempSetpointCool
                        : eDataItemId.VirtTempSetpointHeat;
            }
            // Offset heat request mode picks the offset knob in both seasons, before either
            // thermoregulation mode is looked at.
            if (virtualInfo.HeatRequestMode == eVirtHeatRequestMode.OffsetTemp)
            {
                return isCool
                        ? eDataItemId.VirtTempOffsetCool
                        : eDataItemId.VirtTempOffsetHeat;
            }
            eProgId progId;
            if (isCool)
            {
                if (virtualInfo.ThermoregModeCool != eVirtThermoregModeCool.OutdoorTempOnly)
                {
                    if (zoneMode.IsManual())
                    {
                        return eDataItemId.VirtComfortTemp;
                    }
                    // Cooling program ids follow CoolZn1 in zone order, e.g. zone 2 gives CoolZn1
                    // + 1.
                    progId = (eProgId)((int)eProgId.CoolZn1 - 1 + zoneNumber);
                    // The active weekly-plan slot at the plant's local time decides. Any slot id
                    // other than 1 gives the reduced knob.
                    return Database._.TimeProgs.GetOrDefault(gatewayId, progId).WeeklyPlan.CurrentTemperatureId(localTime) == 1 //comfort
                                ? eDataItemId.VirtComfortTemp
                                : eDataItemId.VirtReducedTemp;  
                }
                // Reached only when cooling thermoregulation is outdoor-only.
                return eDataItemId.VirtTempOffsetCool;
            }
            else
            {
                // In heating, both outdoor-only and basic thermoregulation use the offset knob,
                // unlike cooling, where only outdoor-only does.
                if (virtualInfo.ThermoregModeHeat == eVirtThermoregModeHeat.OutdoorTempOnly
                 || virtualInfo.ThermoregModeHeat == eVirtThermoregModeHeat.BasicThermoreg)
                {
                    return eDataItemId.VirtTempOffsetHeat;
                }
                // Manual zone mode means the comfort knob, without consulting the program.
                if (zoneMode.IsManual())
                {
                    return eDataItemId.VirtComfortTemp;
                }
                // Heating program ids follow ChZn1 in the same way, e.g. zone 3 gives ChZn1 + 2.
                progId = (eProgId)((int)eProgId.ChZn1 - 1 + zoneNumber);
                return Database._.TimeProgs.GetOrDefault(gatewayId, progId).WeeklyPlan.CurrentTemperatureId(localTime) == 1 //comfort
                                ? eDataItemId.VirtComfortTemp
                                : eDataItemId.VirtReducedTemp;
            }
        }

        /// <summary>
        /// Setpoint knobs mean flow temperature and offset knobs mean offset temperature. Any other
        /// valid item, such as comfort or reduced, means plain temperature.
        /// </summary>
        public eVirtOperativeMode EvalueateOperativeMode(eDataItemId knobDataItemId)
        {
            // Catches the Invalid value that KnobDataItem returns when data is missing.
            if (!UtilsLite.EnumUtils.IsValid(knobDataItemId))
            {
                return eVirtOperativeMode.Undefined;
            }
            if (knobDataItemId == eDataItemId.VirtTempSetpointHeat
             || knobDataItemId == eDataItemId.VirtTempSetpointCool)
            {
                return eVirtOperativeMode.FlowTemp;
            }
            if (knobDataItemId == eDataItemId.VirtTempOffsetHeat
             || knobDataItemId == eDataItemId.VirtTempOffsetCool)
            {
                return eVirtOperativeMode.OffsetTemp;
            }
            return eVirtOperativeMode.Temp;
        }

        /// <summary>
        /// Returns false when the plant has no feature record or no virtual zones; otherwise true
        /// only for flow or offset mode.
        /// </summary>
        public bool IsOpModeFlowOffsetTemp(string gatewayId, int zoneNumber = 0)
        {
            var features = Database._.PlantFeatures.TryGet(gatewayId);
            if (features == null || !features.HasVirtualZones)
            {
                return false;
            }

            int zoneNum = zoneNumber;
            // A zone number of 0 or below selects the gateway's lowest-numbered zone.
            if (zoneNumber <= 0)
            {
                // LINQ First throws when the gateway has no zones.
                zoneNum = Database._.Zones.Where(gatewayId).OrderBy(x => x.ZoneNumber).First().ZoneNumber;
            }

            // A zone number above 3 fails KnobDataItem's precondition.
            var knobDataItemId = features.HasVirtualZones ? KnobDataItem(gatewayId, zoneNum) : EnumHelper<eDataItemId>.Invalid;
            var operativeMode = EvalueateOperativeMode(knobDataItemId);
            return operativeMode == eVirtOperativeMode.FlowTemp
                || operativeMode == eVirtOperativeMode.OffsetTemp;
        }
    }
}
