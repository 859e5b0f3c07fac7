/*
 * Seeds the local database with one demo plant's full state. That state covers the plant record,
 * its feature flags and plant data, per-zone records and time programs, and data items for the
 * hybrid, heat pump, cascade and buffer cases. It also covers menu info, energy accounts and
 * statistics, consumption settings, a CAT profile and a CO2 report. _PopulateDatabase is the entry
 * point and fixes the order: features and plant data are created first because the hybrid and
 * cascade steps later read the features and change the plant data. Every time program goes through
 * _AddTimeProg, which picks a program id and then calls the overridden _CreateTimeProg.
 */
using System;
using System.Linq;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;

namespace BrineNex.Mobile.Demo
{
    public class DebugDemoBootstrapper : DemoBootstrapper
    {
        /// <summary>
        /// The tempRangeModeHint argument is ignored and isExtended is always true, so heating and
        /// cooling zone programs always get the extended plan. The Dhw, Extra1 and Extra2 programs
        /// still get the two-level plan, because their cases never read isExtended.
        /// </summary>
        protected override TimeProg _CreateTimeProg(string gatewayId, eProgId progId, bool tempRangeModeHint = false)
        {
            const bool isExtended = true;
            return new TimeProg
            {
                GatewayId = gatewayId,
                ProgId = progId,
                WeeklyPlan = _CreateEmptyWeeklyPlan(progId, isExtended)
            };
        }

        /// <summary>
        /// Each zone program id gets either an extended plan, built from the 10, 30 and 0.5
        /// arguments with at most 12 daily switches, or a plan over the levels 0 and 1. Any id not
        /// listed, including a zone id outside 1 to 6, throws ArgumentOutOfRangeException.
        /// </summary>
        protected override WeeklyPlan _CreateEmptyWeeklyPlan(eProgId progId, bool isExtended = false)
        {
            // This value is used only by the extended cooling plan, where it is passed as the
            // fourth constructor argument.
            const decimal setpoint = 30m;
            switch (progId)
            {
                case eProgId.ChZn1:
                case eProgId.ChZn2:
                case eProgId.ChZn3:
                case eProgId.ChZn4:
                case eProgId.ChZn5:
                case eProgId.ChZn6:
                {
                    if (isExtended) return new WeeklyPlan(10m, 30m, 0.5m) { IsExtended = true, MaxDailySwitches = 12 };
                    return new WeeklyPlan(new[] { 0, 1 }) { IsExtended = false };
                }
                case eProgId.Dhw:
                    return new WeeklyPlan(new[] { 0, 1 }) { IsExtended = false };

                case eProgId.CoolZn1:
                case eProgId.CoolZn2:
                case eProgId.CoolZn3:
                case eProgId.CoolZn4:
                case eProgId.CoolZn5:
                case eProgId.CoolZn6:
                {
                    // Cooling differs from heating only by the extra setpoint argument; with
                    // isExtended false both fall back to the same two-level plan.
                    if (isExtended) return new WeeklyPlan(10m, 30m, 0.5m, setpoint) { IsExtended = true, MaxDailySwitches = 12 };
                    return new WeeklyPlan(new[] { 0, 1 }) { IsExtended = false };
                }

                case eProgId.Extra1:
                    return new WeeklyPlan(new[] { 0, 1 }) { IsExtended = false };

                case eProgId.Extra2:
                    return new WeeklyPlan(new[] { 0, 1 }) { IsExtended = false };

                default:
                    throw new ArgumentOutOfRangeException("progId");
            }
        }

        /// <summary>
        /// The order of these steps matters: later steps take the plant, features and plantData
        /// objects returned by the first three calls.
        /// </summary>
        protected override void _PopulateDatabase(IDemoPlant demoPlant)
        {
            var plant = _AddPlant(demoPlant);
            var features = _AddPlantFeatures(demoPlant);
            // A plant with DHW disabled gets a mode fixed to AlwaysActive with that single option;
            // otherwise the mode starts at TimeBased with three choices.
            var plantData = _AddPlantData(demoPlant, demoPlant.DhwDisabled ? _DhwModeAlwaysActive() : _DhwModeProgrammable());
            // When ZoneNumbers is empty, no zone records or zone programs are written, and
            // _AddPlantFeatures marks the plant as having virtual zones. A zone number outside 1
            // to 6 throws from _AddTimeProg after its zone records have already been stored.
            foreach (var zoneNumber in demoPlant.ZoneNumbers)
            {
                _AddZoneItems(demoPlant, zoneNumber);
                _AddHeatingTimeProg(demoPlant, zoneNumber);
                if (PlantModeHelper.IsCoolingSupported(demoPlant.PlantMode))
                    _AddCoolingTimeProg(demoPlant, zoneNumber);
            }
            if (!demoPlant.DhwDisabled)
                _AddDhwTimeProgs(demoPlant);
            // A hybrid plant never gets the conventional-boiler branch here, even when HasBoiler
            // is set; it adds that item itself when its features report a boiler.
            if (demoPlant.IsHyBrid)
                _DataItemsForHybrid(demoPlant, features);
            else if (demoPlant.HasBoiler)
                _DataItemsForConventionalBoiler(demoPlant);
            // The heat pump and heat pump cascade checks are independent of each other and of the
            // hybrid branch, so several of them can run for one plant.
            if (demoPlant.IsHp)
                _DataItemsForHp(demoPlant);
            if (demoPlant.IsHpCascade)
                _DataItemsForHpCascade(demoPlant, features, plantData);
            // A buffer adds both its data items and its own time programs.
            if (demoPlant.HasBuffer)
            {
                _DataItemsForBuffer(demoPlant);
                _AddBufferTimeProg(demoPlant);
            }
            if (demoPlant.HasSlp)
                _PopulateDatabaseForSlp(plant);
            foreach (var menuItemInfo in _LoadMenuItemInfo(demoPlant.GatewayId))
                Database._.MenuItemInfos.AddOrUpdate(menuItemInfo);
            // _EnergyStatistics deletes every energy account of this gateway before running the
            // fillers. The accounts added just below must therefore come after it, or they would
            // be wiped.
            _EnergyStatistics(demoPlant, plant);
            // The factor 1d passed here matches the factor _EnergyStatistics gives each sequence
            // filler.
            foreach (var energyAccount in demoPlant.IsHyBrid ? _CreateHybridEnergyAccount(1d, plant) : _CreateEnergyAccount(1d, plant))
                Database._.EnergyAccounts.AddOrUpdate(energyAccount);
            _AddConsumptionSettings(demoPlant);
            _AddCatProfiles(demoPlant);
            _AddOtherDataItems(demoPlant);
        }

        /// <summary>
        /// UtcOffset is the local zone's offset at the current moment, in whole minutes; for
        /// example, a local offset of two hours gives 120.
        /// </summary>
        private Plant _AddPlant(IDemoPlant demoPlant)
        {
            var item = new Plant
            {
                GatewayId = demoPlant.GatewayId,
                GatewaySerial = demoPlant.GatewaySerial,
                Name = _GetPlantName(demoPlant),
                SystemType = demoPlant.GwSystemType,
                LinkType = eGwLinkType.WiFi,
                UtcOffset = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                Location = demoPlant.Location,
                MeasurementSystem = m_measurementSystem,
                MqttApiVersion = 8,
            };
            Database._.Plants.AddOrUpdate(item);
            return item;
        }

        /// <summary>
        /// The converted copy is what gets stored, while the unconverted object is returned.
        /// _DataItemsForHpCascade changes that returned object and converts it again on each write.
        /// </summary>
        private PlantData _AddPlantData(IDemoPlant demoPlant, OptionVariable<eDhwMode> dhwMode)
        {
            var plantData = new PlantData
            {
                GatewayId = demoPlant.GatewayId,
                AutomaticThermoregulation = true,
                DhwComfortTemp = new NumericVariable(0, 60, 45, 1),
                DhwMode = dhwMode,
                HolidayUntil = null,
                OutsideTemp = 12,
                PlantMode = demoPlant.PlantMode,
                DhwStorageTemperature = demoPlant.IsHp ? 48 : (double?)null,
                DhwTimeProgEconomyTemp = new NumericVariable(0, 60, 55, 1),
                DhwTimeProgComfortTemp = new NumericVariable(0, 60, 57, 1),
            };
            Database._.PlantData.AddOrUpdate(_ConvertToSystemMeasure(plantData));
            return plantData;
        }

        /// <summary>
        /// Several flags are derived from the demo plant rather than fixed. HasVirtualZones is true
        /// only when there are no zone numbers, and IsDhwBoilerPresent follows IsHp. HasBoiler
        /// follows IsHyBrid, and every buffer-related flag follows HasBuffer.
        /// </summary>
        private PlantFeatures _AddPlantFeatures(IDemoPlant demoPlant)
        {
            var features = new PlantFeatures
            {
                GatewayId = demoPlant.GatewayId,
                IsHpSystem = demoPlant.IsHp,
                IsHybridSystem = demoPlant.IsHyBrid,
                IsCascadeSystem = false,
                HasVirtualZones = !demoPlant.ZoneNumbers.Any(),
                HasVmc = demoPlant.HasVmc,
                HasExtendedTimeProg = false,
                IsDhwBoilerPresent = demoPlant.IsHp,
                IsDhwProgSupported = true,
                IsHvInputOff = null,
                HasSolar = demoPlant.HasSolar,
                HasConventionalBoiler = false,
                HasBoiler = demoPlant.IsHyBrid,
                IsPilotSupported = demoPlant.IsPilotSupported,
                IsVmcR2 = false,
                IsEvo2 = false,
                HasAutomaticThermoregulation = false,
                IsDhwHidden = false,
                IsDhwModeChangeable = true,
                WeatherProvider = eWeatherProvider.None,
                HasFireplace = false,
                HasSlp = demoPlant.HasSlp,
                BmsActive = null,
                HasEm20 = demoPlant.HasEm20,

                HasTwoCoolingTemp = demoPlant.HasBuffer,
                IsHpCascadeSystem = demoPlant.IsHpCascade,
                HpCascadeConfig = demoPlant.HpCascadeConfig,
                BufferTimeProgAvailable = demoPlant.HasBuffer,
                HasDistinctHeatCoolSetpoints = demoPlant.HasBuffer,

                LastUpdate = DateTime.Now,
                HasMetering = true,
            };
            Database._.PlantFeatures.AddOrUpdate(features);
            return features;
        }

        private void _DataItemsForConventionalBoiler(IDemoPlant demoPlant)
        {
            Database._.DataItems.AddOrUpdate(DataItem.CreateBoolean(demoPlant.GatewayId, 0, eDataItemId.ConventionalBoiler, true));
        }

        /// <summary>
        /// Each enum data item carries an options map from the integer value of every enum member
        /// to its display text from DemoTextProvider. All items are written for zone 0.
        /// </summary>
        private void _DataItemsForHybrid(IDemoPlant demoPlant, PlantFeatures features)
        {
            Database._.DataItems.AddOrUpdate(DataItem.CreateEnum(demoPlant.GatewayId, 0, eDataItemId.HybridTankChargeMode, eHybridTankChargeMode.Standard, null, EnumHelper<eHybridTankChargeMode>.Values.ToDictionary(x => (int)x, x => DemoTextProvider._.TextForHybridTankChargeMode((int)x))));
            Database._.DataItems.AddOrUpdate(DataItem.CreateBoolean(demoPlant.GatewayId, 0, eDataItemId.FastPartialVacation, false));
            Database._.DataItems.AddOrUpdate(DataItem.CreateBoolean(demoPlant.GatewayId, 0, eDataItemId.SlowPartialVacation, false));
            Database._.DataItems.AddOrUpdate(DataItem.CreateEnum(demoPlant.GatewayId, 0, eDataItemId.HybridMode, eHybridMode.Auto, null, EnumHelper<eHybridMode>.Values.ToDictionary(x => (int)x, x => DemoTextProvider._.TextForHybridModeOption((int)x))));

            // When called from _PopulateDatabase this is always true, because _AddPlantFeatures
            // sets HasBoiler from IsHyBrid.
            if (features.HasBoiler)
            {
                Database._.DataItems.AddOrUpdate(DataItem.CreateBoolean(demoPlant.GatewayId, 0, eDataItemId.ConventionalBoiler, true));
            }
        }

        /// <summary>
        /// The DHW setpoint starts as 65 within 60 to 80 with step 1 and is passed through
        /// _ConvertTemperature. Only the converted value, range and step are stored.
        /// </summary>
        private void _DataItemsForHp(IDemoPlant demoPlant)
        {
            var value = new NumericVariable { Value = 65, Step = 1, Max = 80, Min = 60 };
            value = _ConvertTemperature(value);
            Database._.DataItems.AddOrUpdate(DataItem.CreateNumeric(demoPlant.GatewayId, 0, eDataItemId.HybridDhwSetpoint, (decimal)value.Value, new Range<decimal>((decimal)value.Min, (decimal)value.Max), 1, (decimal)value.Step, "°C"));
            // The compression-cycle value 168 is stored within a range of 24 to 248 with step 1.
            Database._.DataItems.AddOrUpdate(DataItem.CreateNumeric(demoPlant.GatewayId, 0, eDataItemId.VaporCompressionCycles, new decimal(168), new Range<decimal>(new decimal(24), new decimal(248)), 1, 1, "h"));
            Database._.DataItems.AddOrUpdate(DataItem.CreateBoolean(demoPlant.GatewayId, 0, eDataItemId.Antilegionella, false));
            Database._.DataItems.AddOrUpdate(DataItem.CreateBoolean(demoPlant.GatewayId, 0, eDataItemId.FastPartialVacation, false));
            Database._.DataItems.AddOrUpdate(DataItem.CreateBoolean(demoPlant.GatewayId, 0, eDataItemId.SlowPartialVacation, false));
            Database._.DataItems.AddOrUpdate(DataItem.CreateBoolean(demoPlant.GatewayId, 0, eDataItemId.HeatingElement, true));
        }

        /// <summary>
        /// Each cascade capability is checked on its own, and plantData is stored again after every
        /// change. A configuration with several capabilities therefore writes the record several
        /// times, and each later write includes the earlier changes.
        /// </summary>
        private void _DataItemsForHpCascade(IDemoPlant demoPlant, PlantFeatures features, PlantData plantData)
        {
            var cascadeConfig = features.HpCascadeConfigAsEnum();
            if (HpCascadeHelper.HasDhwBoost(cascadeConfig))
            {
                Database._.DataItems.AddOrUpdate(DataItem.CreateBoolean(demoPlant.GatewayId, 0, eDataItemId.Antilegionella, false));
            }
            if (HpCascadeHelper.HasDhwMode(cascadeConfig))
            {
                // The programmable mode replaces whatever mode _PopulateDatabase chose, including
                // AlwaysActive for a plant with DHW disabled.
                plantData.DhwMode = _DhwModeProgrammable();
                Database._.PlantData.AddOrUpdate(_ConvertToSystemMeasure(plantData));
            }
            if (HpCascadeHelper.HasTimeProgTemperatures(cascadeConfig))
            {
                plantData.DhwTimeProgEconomyTemp = new NumericVariable(0, 60, 55, 1);
                plantData.DhwTimeProgComfortTemp = new NumericVariable(0, 60, 57, 1);
                Database._.PlantData.AddOrUpdate(_ConvertToSystemMeasure(plantData));
            }
            if (HpCascadeHelper.HasStorageTemperature(cascadeConfig))
            {
                // A cascade with storage temperature sets 61, replacing the 48 or null set in
                // _AddPlantData.
                plantData.DhwStorageTemperature = 61;
                Database._.PlantData.AddOrUpdate(_ConvertToSystemMeasure(plantData));
            }
        }

        /// <summary>
        /// Option texts here are the enum member names from ToString, not texts from
        /// DemoTextProvider. Every setpoint starts at 50 within 24 to 248.
        /// </summary>
        private void _DataItemsForBuffer(IDemoPlant demoPlant)
        {
            Database._.DataItems.AddOrUpdate(DataItem.CreateEnum(demoPlant.GatewayId, 0, eDataItemId.BufferControlMode, eBufferControlMode.HybridConfort, null, EnumHelper<eBufferControlMode>.Values.ToDictionary(x => (int)x, x => x.ToString())));
            Database._.DataItems.AddOrUpdate(DataItem.CreateNumeric(demoPlant.GatewayId, 0, eDataItemId.HeatingBufferSetpoint, 50, new Range<decimal>(24, 248), 0, 1, "°C"));
            Database._.DataItems.AddOrUpdate(DataItem.CreateNumeric(demoPlant.GatewayId, 0, eDataItemId.HybridBufferSetpoint, 50, new Range<decimal>(24, 248), 0, 1, "°C"));
            // The cooling setpoints are stored only when the plant mode supports cooling, the same
            // check used for the cooling zone programs and Extra2.
            if (PlantModeHelper.IsCoolingSupported(demoPlant.PlantMode))
            {
                Database._.DataItems.AddOrUpdate(DataItem.CreateNumeric(demoPlant.GatewayId, 0, eDataItemId.HybridBufferSetpointCool, 50, new Range<decimal>(24, 248), 0, 1, "°C"));
                Database._.DataItems.AddOrUpdate(DataItem.CreateNumeric(demoPlant.GatewayId, 0, eDataItemId.CoolingBufferSetpoint, 50, new Range<decimal>(24, 248), 0, 1, "°C"));
            }
        }

        /// <summary>
        /// The first argument is the current mode and the array lists the modes a user may pick.
        /// </summary>
        private static OptionVariable<eDhwMode> _DhwModeProgrammable()
        {
            return new OptionVariable<eDhwMode>(eDhwMode.TimeBased, new[]
            {
                eDhwMode.TimeBased, eDhwMode.AlwaysActive, eDhwMode.Disabled,
            });
        }

        private static OptionVariable<eDhwMode> _DhwModeAlwaysActive()
        {
            return new OptionVariable<eDhwMode>(eDhwMode.AlwaysActive, new[] { eDhwMode.AlwaysActive });
        }

        /// <summary>
        /// Reads the stored DhwMode item for zone 0, replaces its option texts with one text per
        /// option in the same order, and writes it back. The item must already be stored, because
        /// the result of Get is used without a check.
        /// </summary>
        private void _AddDhwModeTexts(IDemoPlant demoPlant)
        {
            var dhwMode = Database._.DataItems.Get(demoPlant.GatewayId, 0, eDataItemId.DhwMode);
            dhwMode.OptionTexts = dhwMode.Options.Select(x => DemoTextProvider._.TextForDhwModeOption(x)).ToList();
            Database._.DataItems.AddOrUpdate(dhwMode);
        }

        /// <summary>
        /// Maps a zone number and the cooling flag to its program id; for example, zone 3 with
        /// cooling true gives CoolZn3. Numbers outside 1 to 6 throw IndexOutOfRangeException.
        /// </summary>
        private void _AddTimeProg(IDemoPlant demoPlant, int zoneNumber, bool cooling)
        {
            eProgId progId;
            switch (zoneNumber)
            {
                case 1:
                    progId = cooling ? eProgId.CoolZn1 : eProgId.ChZn1;
                    break;
                case 2:
                    progId = cooling ? eProgId.CoolZn2 : eProgId.ChZn2;
                    break;
                case 3:
                    progId = cooling ? eProgId.CoolZn3 : eProgId.ChZn3;
                    break;
                case 4:
                    progId = cooling ? eProgId.CoolZn4 : eProgId.ChZn4;
                    break;
                case 5:
                    progId = cooling ? eProgId.CoolZn5 : eProgId.ChZn5;
                    break;
                case 6:
                    progId = cooling ? eProgId.CoolZn6 : eProgId.ChZn6;
                    break;
                default:
                    throw new IndexOutOfRangeException();
            }
            // TimeProgIsTempRangeMode is passed as the hint, but the overridden _CreateTimeProg
            // ignores it.
            Database._.TimeProgs.AddOrUpdate(_CreateTimeProg(demoPlant.GatewayId, progId, demoPlant.TimeProgIsTempRangeMode));
        }

        /// <summary>
        /// This overload is for programs not tied to a zone and leaves the hint at its default of
        /// false.
        /// </summary>
        private void _AddTimeProg(IDemoPlant demoPlant, eProgId progId)
        {
            Database._.TimeProgs.AddOrUpdate(_CreateTimeProg(demoPlant.GatewayId, progId));
        }

        private void _AddCoolingTimeProg(IDemoPlant demoPlant, int zoneNumber)
        {
            _AddTimeProg(demoPlant, zoneNumber, cooling: true);
        }

        private void _AddHeatingTimeProg(IDemoPlant demoPlant, int zoneNumber)
        {
            _AddTimeProg(demoPlant, zoneNumber, cooling: false);
        }

        private void _AddDhwTimeProgs(IDemoPlant demoPlant)
        {
            _AddTimeProg(demoPlant, eProgId.Dhw);
        }

        /// <summary>
        /// A buffer always gets the Extra1 program; Extra2 is added only when the plant mode
        /// supports cooling.
        /// </summary>
        private void _AddBufferTimeProg(IDemoPlant demoPlant)
        {
            _AddTimeProg(demoPlant, eProgId.Extra1);

            if (PlantModeHelper.IsCoolingSupported(demoPlant.PlantMode))
            {
                _AddTimeProg(demoPlant, eProgId.Extra2);
            }
        }

        /// <summary>
        /// Writes the zone record and its converted zone data. Comfort and economy temperatures
        /// range from 10 to 30 in steps of 0.5.
        /// </summary>
        private void _AddZoneItems(IDemoPlant demoPlant, int zoneNumber)
        {
            Database._.Zones.AddOrUpdate(new Zone
            {
                GatewayId = demoPlant.GatewayId,
                ZoneNumber = zoneNumber,
            });
            Database._.ZoneData.AddOrUpdate(_ConvertToSystemMeasure(new ZoneData
            {
                GatewayId = demoPlant.GatewayId,
                ZoneNumber = zoneNumber,
                ComfortTemp = new NumericVariable(10, 30, 20, 0.5),
                EconomyTemp = new NumericVariable(10, 30, 18, 0.5),
                Deroga = new Deroga(false, 0, Clock._.Now.Date),
                Mode = new OptionVariable<eZoneMode>(
                    eZoneMode.Manual,
                    new[] { eZoneMode.Off, eZoneMode.TimeProg, eZoneMode.Manual }),
                RoomTemp = 19,
                DesiredRoomTemp = 20.5,
            }));
        }

        /// <summary>
        /// Clears this gateway's energy accounts and sequences, then runs every sequence filler in
        /// ascending ExecOrder, so fillers that depend on earlier output run after it.
        /// </summary>
        private void _EnergyStatistics(IDemoPlant demoPlant, Plant plant)
        {
            Database._.EnergyAccounts.RemoveWhere(x => x.GatewayId == demoPlant.GatewayId);
            Database._.Sequences.RemoveWhere(x => x.GatewayId == demoPlant.GatewayId);
            foreach (var item in SequencesFillers._.OrderBy(x => x.ExecOrder))
            {
                item.PopulateDatabase(plant, 1d);
            }
        }

        /// <summary>
        /// Fixes the consumption settings to euro, natural gas and kWh for the gas energy unit.
        /// </summary>
        private void _AddConsumptionSettings(IDemoPlant demoPlant)
        {
            var consumptionSettings = new ConsumptionSettings
            {
                GatewayId = demoPlant.GatewayId,
                Currency = eCurrency.Euro,
                GasType = eGasType.NaturalGas,
                GasEnergyUnit = BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.kWh,
            };
            Database._.ConsumptionSettings.AddOrUpdate(consumptionSettings);
        }

        private void _AddCatProfiles(IDemoPlant demoPlant)
        {
            // The profile comes from _DoGetCatProfile for this gateway and is stored as returned.
            var item = _DoGetCatProfile(demoPlant.GatewayId);
            Database._.CatProfiles.AddOrUpdate(item);
        }

        /// <summary>
        /// Stores one CO2 report with fixed values of 100 saved kilograms and 200 car kilometres.
        /// </summary>
        private void _AddOtherDataItems(IDemoPlant demoPlant)
        {
            Database._.CO2Reports.AddOrUpdate(new CO2Report
            {
                GatewayId = demoPlant.GatewayId,
                SavedAsKilograms = 100,
                SavedCarKilometers = 200,
            });
        }
    }
}
