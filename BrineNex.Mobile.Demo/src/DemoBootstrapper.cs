/*
 * Seeds the local database with demo plants and their settings, reshaping values for the brand
 * chosen in the app settings. Run opens one transaction, wipes every stored plant, gives each demo
 * plant a brand-specific location and hands it to the subclass's _PopulateDatabase, then commits.
 * The protected helpers are the building blocks those subclasses call: they build time programs,
 * SLP data items, menu items, energy accounts and service-centre profiles. The measurement system
 * is fixed once in the constructor from the brand. The conversion helpers read it to return metric
 * data unchanged, or to convert it through the bus temperature converter.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Demo.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Patterns;
using TimeProg = BrineNex.Mobile.Entities.TimeProg;
using eMeasurementSystem = BrineNex.Mobile.Entities.eMeasurementSystem;

#endregion

namespace BrineNex.Mobile.Demo
{
    public abstract partial class DemoBootstrapper : IDemoBootstrapper
    {
        #region Fields

        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<IClock> Clock = new Injectable<IClock>();
        public readonly Injectable<IDemoEnvironment> DemoEnvirornment = new Injectable<IDemoEnvironment>();
        public readonly Injectable<IDemoTextProvider> TextProvider = new Injectable<IDemoTextProvider>();
        /// <summary>
        /// Declared here but never read in this part of the class.
        /// </summary>
        public readonly InjectableList<SequencesFillerBase> SequencesFillers = new InjectableList<SequencesFillerBase>();
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<IDemoTextProvider> DemoTextProvider = new Injectable<IDemoTextProvider>();
        /// <summary>
        /// Assigned only in the constructor; every _ConvertToSystemMeasure and _ConvertTemperature
        /// call reads it to decide whether, and into which system, temperatures are converted.
        /// </summary>
        protected readonly eMeasurementSystem m_measurementSystem;

        #endregion

        #region Constructor

        /// <summary>
        /// Reads AppSettings while the object is being built, so the brand must be available at
        /// construction time and not only before Run.
        /// </summary>
        public DemoBootstrapper()
        {
            // Maps each known brand to metric or US customary units; any brand not listed here
            // makes construction fail.
            switch (AppSettings.@_.Brand)
            {
                case eBrand.Syvono:
                case eBrand.Rentavia:
                case eBrand.Velvoro:
                case eBrand.Raldetra:
                    m_measurementSystem = eMeasurementSystem.Metric;
                    break;
                case eBrand.Galrira:
                case eBrand.Cyleren:
                    m_measurementSystem = eMeasurementSystem.UsCustomary;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion

        #region Implementation of IDemoBootstrapper

        /// <summary>
        /// The whole demo seeding happens in one transaction. The commit at the end is reached only
        /// when every plant has been populated without an exception.
        /// </summary>
        public virtual void Run()
        {
            using (var transaction = Database.@_.BeginTransaction())
            {
                // Removes every plant first (the predicate is always true), so running the demo
                // twice leaves only the current demo plants rather than duplicates.
                Database.@_.Plants.RemoveWhere(x => true);

                foreach (IDemoPlant demoPlant in DemoEnvirornment.@_.DemoPlants)
                {
                    // The location is chosen per brand and overwritten on the demo plant object
                    // before it is stored. Velvoro and Raldetra get their own addresses; every
                    // other brand, the US-customary ones included, falls to the default Italian
                    // address.
                    switch (AppSettings.@_.Brand)
                    {
                        case eBrand.Velvoro:
                            demoPlant.Location = new Location {
                                                                  CountryCode = "DE",
                                                                  Address = "Beispielstraße 1",
                                                                  CityName = "Musterstadt",
                                                                  Admin2Name = "Baden-Württemberg",
                                                                  Admin1Name = ""
                                                              };
                            break;
                        case eBrand.Raldetra:
                            demoPlant.Location = new Location {
                                                                  CountryCode = "NL",
                                                                  Address = "Main street 21",
                                                                  CityName = "Amsterdam",
                                                                  Admin2Name = "The Netherlands",
                                                                  Admin1Name = ""
                                                              };
                            break;
                        default:
                            demoPlant.Location = new Location {
                                                                  CountryCode = "IT",
                                                                  Address = "via Esempio 1",
                                                                  CityName = "Corsico",
                                                                  Admin2Name =  "Milano" ,
                                                                  Admin1Name =  "Lombardia"
                                                              };
                            break;
                    }
                    // Subclass hook; it sees the plant with the location already set above.
                    _PopulateDatabase(demoPlant);
                }

                transaction.Commit();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called once per demo plant inside Run's open transaction, so implementations must not
        /// commit or start their own.
        /// </summary>
        protected abstract void _PopulateDatabase(IDemoPlant demoPlant);

        /// <summary>
        /// Builds the default weekly plan for a program. Domestic hot water and non-extended
        /// programs get a two-value switches plan. Extended heating and cooling plans use the 10–30
        /// range with step 0.5 and at most 12 switches a day.
        /// </summary>
        protected virtual WeeklyPlan _CreateEmptyWeeklyPlan(eProgId progId, bool isExtendedTimeProg = false)
        {
            // Upper temperature bound passed only to extended cooling plans; extended heating
            // plans pass null instead.
            const int maxCoolTemp = 30;
            // Extended programs are allowed only for Raldetra. For other brands the hint is
            // ignored.
            isExtendedTimeProg &= AppSettings.@_.Brand == eBrand.Raldetra;
            
            // Domestic hot water (switches-only)
            if (progId == eProgId.Dhw)
                return new WeeklyPlan(new[] {0, 1}, 0, decimal.Zero, decimal.Zero)
                       {
                           // Dhw is tested before the heating and cooling checks, so it gets the
                           // switches plan even when an extended plan was requested.
                           IsExtended = false
                       };

            // For example, a heating program on Raldetra with the hint true takes the extended
            // branch; the same call on any other brand has the hint cleared above and returns the
            // switches plan.
            if (progId.IsHeatingProg())
            {
                if (isExtendedTimeProg)
                    return new WeeklyPlan(10m, 30m, 0.5m, null)
                           {
                               IsExtended = isExtendedTimeProg,
                               MaxDailySwitches = 12
                           };
                return new WeeklyPlan(new[] {0, 1}, 0, decimal.Zero, decimal.Zero)
                       {
                           IsExtended = false
                       };
            }

            if (progId.IsCoolingProg())
            {
                if (isExtendedTimeProg)
                    return new WeeklyPlan(10m, 30m, 0.5m, maxCoolTemp)
                           {
                               IsExtended = isExtendedTimeProg,
                               MaxDailySwitches = 12
                           };
                return new WeeklyPlan(new[] {0, 1}, 0, decimal.Zero, decimal.Zero)
                       {
                           IsExtended = false
                       };
            }

            // Any program id that is neither Dhw nor a heating or cooling program is rejected.
            throw new ArgumentOutOfRangeException("progId");
        }

        /// <summary>
        /// The hint is forwarded as the extended flag, so it takes effect only for Raldetra and
        /// never for Dhw.
        /// </summary>
        protected virtual TimeProg _CreateTimeProg(string gatewayId, eProgId progId, bool tempRangeModeHint = false) => new TimeProg {
            GatewayId = gatewayId,
            ProgId = progId,
            WeeklyPlan = _CreateEmptyWeeklyPlan(progId, tempRangeModeHint)
        };

        /// <summary>
        /// Writes the fixed SLP data items for a plant, all at index 0 of its gateway. Because each
        /// is stored with AddOrUpdate, a repeated call replaces the items instead of adding copies.
        /// </summary>
        protected virtual void _PopulateDatabaseForSlp(Plant plant)
        {
            // The four flow temperatures share the same 40–75 range and start value 50. They are
            // marked read-only, so they display as readings rather than settings.
            var rangeTemperatureItem = DataItem.CreateNumeric(plant.GatewayId, 0, eDataItemId.FlowTemperature1, 50, new Range<decimal>(40, 75), 0, 1, "°");
            rangeTemperatureItem.IsReadOnly = true;
            Database.@_.DataItems.AddOrUpdate(rangeTemperatureItem);

            var rangeTemperatureItem2 = DataItem.CreateNumeric(plant.GatewayId, 0, eDataItemId.FlowTemperature2, 50, new Range<decimal>(40, 75), 0, 1, "°");
            rangeTemperatureItem2.IsReadOnly = true;
            Database.@_.DataItems.AddOrUpdate(rangeTemperatureItem2);

            var rangeTemperatureItem3 = DataItem.CreateNumeric(plant.GatewayId, 0, eDataItemId.FlowTemperature3, 50, new Range<decimal>(40, 75), 0, 1, "°");
            rangeTemperatureItem3.IsReadOnly = true;
            Database.@_.DataItems.AddOrUpdate(rangeTemperatureItem3);

            var rangeTemperatureItem4 = DataItem.CreateNumeric(plant.GatewayId, 0, eDataItemId.FlowTemperature4, 50, new Range<decimal>(40, 75), 0, 1, "°");
            rangeTemperatureItem4.IsReadOnly = true;
            Database.@_.DataItems.AddOrUpdate(rangeTemperatureItem4);

            // Mode items are stored as enum values: program mode and comfort operation.
            var slpProgramOrManual = DataItem.CreateEnum(plant.GatewayId, 0, eDataItemId.SlpProgramOrManual, eSlpManualOrProgram.Program);
            Database.@_.DataItems.AddOrUpdate(slpProgramOrManual);

            var slpOperMode = DataItem.CreateEnum(plant.GatewayId, 0, eDataItemId.SlpOperMode, eSlpOperMode.Comfort);
            Database.@_.DataItems.AddOrUpdate(slpOperMode);

            var solarPump = DataItem.CreateBoolean(plant.GatewayId, 0, eDataItemId.SolarPump, false);
            solarPump.IsReadOnly = true;
            Database.@_.DataItems.AddOrUpdate(solarPump);
            
            // Setpoint adjustment starts at the bottom of its 40–75 range and stays editable.
            var setPoint = DataItem.CreateNumeric(plant.GatewayId, 0, eDataItemId.SetPointAdjustment, 40, new Range<decimal>(40, 75), 0, 1, "°");
            Database.@_.DataItems.AddOrUpdate(setPoint);

            // Tank setpoint starts at the top of the same range.
            var tankSetPoint = DataItem.CreateNumeric(plant.GatewayId, 0, eDataItemId.DhwTemperatureSetpoint, 75, new Range<decimal>(40, 75), 0, 1, "°");
            Database.@_.DataItems.AddOrUpdate(tankSetPoint);

            var dg1 = DataItem.CreateBoolean(plant.GatewayId, 0, eDataItemId.Dg1, false);
            Database.@_.DataItems.AddOrUpdate(dg1);

            var dg2 = DataItem.CreateBoolean(plant.GatewayId, 0, eDataItemId.Dg2, false);
            Database.@_.DataItems.AddOrUpdate(dg2);

            // Outside temperature reuses the 40–75 range with value 57 and is read-only.
            var temperatureOutside = DataItem.CreateNumeric(plant.GatewayId, 0, eDataItemId.TemperatureExternal, 57, new Range<decimal>(40, 75), 0, 1, "°");
            temperatureOutside.IsReadOnly = true;
            Database.@_.DataItems.AddOrUpdate(temperatureOutside);
        }

        /// <summary>
        /// Builds one MenuItemInfo per entry in the fixed list for the given gateway, stamped with
        /// the current UI culture name. The result is a fully built list, not a lazy sequence.
        /// </summary>
        protected IEnumerable<MenuItemInfo> _LoadMenuItemInfo(string gatewayId)
        {
            var eMenuItems = new List<eMenuItem> {
                eMenuItem.DhwSetTemp,
                eMenuItem.DhwSetTemp4Tech,
                eMenuItem.SolInput,
                eMenuItem.MaxChAdjustable,
                eMenuItem.HybridSystemTankChargeMode,
                eMenuItem.HybridSystemTankChargeModeEvo2,
                eMenuItem.HybridSystemHybridMode,
                eMenuItem.CoolSetpointTemperature,
                eMenuItem.CoolSwitchDifferential,
                eMenuItem.CoolingTimeProgramSwitches,
            };

            // Captured once so every item in this call carries the same culture name.
            var culture = CultureInfo.CurrentCulture;
            var res = new List<MenuItemInfo>();
            foreach (eMenuItem menuItem in eMenuItems)
            {
                var item = new MenuItemInfo
                {
                    MenuItem = menuItem,
                    GatewayId = gatewayId,
                    Culture = culture.Name,
                };

                // Plain numeric items only get Value 0. The three hybrid items also become enums
                // with an option table. CoolingTimeProgramSwitches matches no case and is added
                // with Value left at its default.
                switch (menuItem)
                {
                    case eMenuItem.DhwSetTemp4Tech:
                    case eMenuItem.DhwSetTemp:
                    case eMenuItem.MaxChAdjustable:
                    case eMenuItem.SolInput:
                    case eMenuItem.CoolSwitchDifferential:
                    case eMenuItem.CoolSetpointTemperature:
                        item.Value = 0;
                        break;
                    case eMenuItem.HybridSystemTankChargeMode:
                        item.IsEnum = true;
                        item.Value = 0;

                        // Options map each enum member's integer value to its name. ToDictionary
                        // would throw on duplicate integer values within the enum.
                        item.Options = EnumHelper<eHybridTankChargeMode>.NamedValues.ToDictionary(x => (int) x.First,
                                                                                                  y => y.Second);
                        break;
                    case eMenuItem.HybridSystemTankChargeModeEvo2:
                        item.IsEnum = true;
                        item.Value = 0;

                        item.Options = EnumHelper<eHybridTankChargeMode>.NamedValues.ToDictionary(x => (int)x.First,
                                                                                                  y => y.Second);
                        break;

                    // Same pattern as the tank charge modes, but with the hybrid mode enum as the
                    // option source.
                    case eMenuItem.HybridSystemHybridMode:
                        item.IsEnum = true;
                        item.Value = 0;

                        item.Options = EnumHelper<eHybridMode>.NamedValues.ToDictionary(x => (int) x.First, y => y.Second);
                        break;
                }

                res.Add(item);
            }

            return res;
        }

        /// <summary>
        /// For metric brands the same instance is returned, not a copy. Callers must not assume
        /// they may change the result without touching the input.
        /// </summary>
        protected ZoneData _ConvertToSystemMeasure(ZoneData zoneData)
        {
            if (m_measurementSystem == eMeasurementSystem.Metric)
                return zoneData;
            
            // Conversion works on a clone, so a US-customary conversion leaves the input
            // untouched.
            var clone = zoneData.Clone();

            // One-argument calls go to the NumericVariable overload, which converts value, step
            // and bounds. The two-argument calls convert a single nullable value with the given
            // step, 0.5 here for room temperatures.
            clone.ComfortTemp = _ConvertTemperature(clone.ComfortTemp);
            clone.DesiredRoomTemp = _ConvertTemperature(clone.DesiredRoomTemp, 0.5);
            clone.EconomyTemp = _ConvertTemperature(clone.EconomyTemp);
            clone.RoomTemp = _ConvertTemperature(clone.RoomTemp, 0.5);
            return clone;
        }

        /// <summary>
        /// Same contract as the ZoneData overload: metric returns the input itself, otherwise a
        /// converted clone.
        /// </summary>
        protected PlantData _ConvertToSystemMeasure(PlantData plantData)
        {
            if (m_measurementSystem == eMeasurementSystem.Metric)
                return plantData;

            var clone = plantData.Clone();
            clone.DhwComfortTemp = _ConvertTemperature(clone.DhwComfortTemp);
            // Storage temperature is converted with a whole-degree step, while outside temperature
            // below uses 0.5.
            clone.DhwStorageTemperature = _ConvertTemperature(clone.DhwStorageTemperature, 1);
            clone.DhwTimeProgComfortTemp = _ConvertTemperature(clone.DhwTimeProgComfortTemp);
            clone.DhwTimeProgEconomyTemp = _ConvertTemperature(clone.DhwTimeProgEconomyTemp);
            clone.OutsideTemp = _ConvertTemperature(clone.OutsideTemp, 0.5);
            return clone;
        }

        /// <summary>
        /// Velvoro and Raldetra get their own contact data. Every other brand gets the Italian
        /// centre. The Velvoro profile sets no phone number and no Admin2Name.
        /// </summary>
        protected virtual CatProfile _DoGetCatProfile(string gatewayId) => AppSettings.@_.Brand == eBrand.Velvoro
            ? new CatProfile {
                GatewayId = gatewayId,
                Name = "Example Heating Assistance",
                Address = "Beispielstr 1",
                City = "00000 Musterstadt"
            }
            : AppSettings.@_.Brand == eBrand.Raldetra
                ? new CatProfile {
                    GatewayId = gatewayId,
                    Name = "Sample Support Desk",
                    Address = "Voorbeeldstraat 1",
                    City = "Voorbeeldstad",
                    Admin2Name = "",
                    Phone = "+31 (0) 000 000 000"
                }
                : new CatProfile {
                    GatewayId = gatewayId,
                    Name = "Centro Assistenza",
                    Address = "Viale Esempio, 1",
                    City = "Esempiopoli",
                    Admin2Name = "Ancona",
                    Phone = "+390000000000"
                };

        /// <summary>
        /// Prefers the text provider's name for the gateway and falls back to the gateway id when
        /// none is defined.
        /// </summary>
        protected string _GetPlantName(IDemoPlant demoPlant)
        {
            var name = TextProvider.@_.PlantName(demoPlant.GatewayId);
            if (name.IsDefined)
                return name.Value;
            return demoPlant.GatewayId;
        }
        #endregion

        /// <summary>
        /// Lazily yields three accounts per period: heating, cooling and domestic hot water. They
        /// are produced only as the caller enumerates, so database reads happen at that time.
        /// </summary>
        protected virtual IEnumerable<EnergyAccount> _CreateEnergyAccount(double fillPercentage, Plant plant)
        {
            // count is the 1-based position of the period in the enum order, so later periods get
            // proportionally larger figures.
            var count = 0;
            foreach (eEnergyAccountPeriod period in EnumHelper<eEnergyAccountPeriod>.Values)
            {
                count++;
                // Features are looked up again for every period. If nothing is stored for the
                // gateway, GetOrDefault supplies the fallback.
                var features = Database.@_.PlantFeatures.GetOrDefault(plant.GatewayId);
                // The figure is fillPercentage × count × 100, truncated to int. For example, 0.5
                // on the second period gives 0.5 × 2 × 100 = 100. An energy type the plant does
                // not use reports 0.
                yield return new EnergyAccount {
                    GatewayId = plant.GatewayId,
                    Electric = features.UseElectricity() ? (int) (fillPercentage * count * 100) : 0,
                    Gas = features.UseGas() ? (int) (fillPercentage * count * 100) : 0,
                    Period = period,
                    Usage = eEnergyUsage.Ch
                };
                yield return new EnergyAccount {
                    GatewayId = plant.GatewayId,
                    Electric = features.UseElectricity() ? (int) (fillPercentage * count * 100) : 0,
                    Gas = features.UseGas() ? (int) (fillPercentage * count * 100) : 0,
                    Period = period,
                    Usage = eEnergyUsage.Cooling
                };
                yield return new EnergyAccount {
                    GatewayId = plant.GatewayId,
                    Electric = features.UseElectricity() ? (int) (fillPercentage * count * 100) : 0,
                    Gas = features.UseGas() ? (int) (fillPercentage * count * 100) : 0,
                    Period = period,
                    Usage = eEnergyUsage.Dhw
                };
            }
        }

        /// <summary>
        /// Hybrid variant yielding four accounts per period, with the same count-based figure as
        /// _CreateEnergyAccount.
        /// </summary>
        protected virtual IEnumerable<EnergyAccount> _CreateHybridEnergyAccount(double fillPercentage, Plant plant)
        {
            var count = 0;
            foreach (eEnergyAccountPeriod period in EnumHelper<eEnergyAccountPeriod>.Values)
            {
                count++;
                var features = Database.@_.PlantFeatures.GetOrDefault(plant.GatewayId);

                yield return new EnergyAccount {
                    GatewayId = plant.GatewayId,
                    Electric = features.UseElectricity() ? (int) (fillPercentage * count * 100) : 0,
                    Gas = features.UseGas() ? (int) (fillPercentage * count * 100) : 0,
                    Period = period,
                    Usage = eEnergyUsage.ChVmcElec
                };
                yield return new EnergyAccount {
                    GatewayId = plant.GatewayId,
                    Electric = features.UseElectricity() ? (int) (fillPercentage * count * 100) : 0,
                    Gas = features.UseGas() ? (int) (fillPercentage * count * 100) : 0,
                    Period = period,
                    Usage = eEnergyUsage.ChHeatingPumpElec
                };
                yield return new EnergyAccount {
                    GatewayId = plant.GatewayId,
                    Electric = features.UseElectricity() ? (int) (fillPercentage * count * 100) : 0,
                    Gas = features.UseGas() ? (int) (fillPercentage * count * 100) : 0,
                    Period = period,
                    Usage = eEnergyUsage.CoolVmcElec
                };
                // The hot water account of a hybrid plant never reports gas, whatever the plant
                // features say.
                yield return new EnergyAccount {
                    GatewayId = plant.GatewayId,
                    Electric = features.UseElectricity() ? (int) (fillPercentage * count * 100) : 0,
                    Gas = 0,
                    Period = period,
                    Usage = eEnergyUsage.Dhw
                };
            }
        }

        /// <summary>
        /// Scales the variable by 10 so the bus converter, which takes integer tenths, can convert
        /// value, max and min. Each result is divided by 10 to return to degrees. Value is
        /// converted while Step is still scaled; Step is scaled back before Max and Min are
        /// converted.
        /// </summary>
        protected NumericVariable _ConvertTemperature(NumericVariable numericVariable)
        {
            var clone = numericVariable.Multiply(10d);
            var converter = BusValueConverter.Temperature;
            // Translates the entity-level measurement system enum into the one the bus converter
            // expects.
            var system = EnumMapper.Map(m_measurementSystem).To<BrineNex.Common.UnitOfMeasures.eMeasurementSystem>(false);

            clone.Value = converter.ToMeasurementSystem((int) clone.Value, system, true, (int?) clone.Step)/10d;
            clone.Step = clone.Step/10d;
            clone.Max = converter.ToMeasurementSystem((int) clone.Max, system, true, (int?) clone.Step)/10d;
            clone.Min = converter.ToMeasurementSystem((int) clone.Min, system, true, (int?) clone.Step)/10d;
            return clone;
        }

        /// <summary>
        /// A missing value stays missing; only present values are converted.
        /// </summary>
        private double? _ConvertTemperature(double? value, double step)
        {
            if (!value.HasValue)
                return null;

            return _ConvertTemperature(value.Value, step);
        }

        /// <summary>
        /// Converts one temperature through the bus converter in tenths of a degree.
        /// </summary>
        private double _ConvertTemperature(double value, double step)
        {
            var converter = BusValueConverter.Temperature;
            var system = EnumMapper.Map(m_measurementSystem).To<BrineNex.Common.UnitOfMeasures.eMeasurementSystem>(false);
            // Truncation keeps only one decimal: 21.5 becomes 215 tenths and the step 0.5 becomes
            // 5, while any further digits are dropped before conversion.
            var valueConverted = (int)(value * 10);
            var stepConverted = (int) (step * 10);

            // The converter's integer tenths are divided by 10d, so the result is again in degrees
            // with at most one decimal.
            return converter.ToMeasurementSystem(valueConverted, system, true, stepConverted) / 10d;
        }
    }
}
