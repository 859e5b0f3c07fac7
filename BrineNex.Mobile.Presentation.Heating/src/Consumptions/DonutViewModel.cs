/*
 * Builds the data for a donut chart that splits the current plant's energy consumption into
 * heating, hot water and cooling series, for the one energy kind chosen at construction. Refresh
 * reads the plant, its features, its consumption settings and its energy accounts from the
 * database. It picks a period offered by PeriodOptions, builds the set of usages to include from
 * the system type and MQTT API version, and sums gas or electricity per series, converting to
 * currency when that view mode is active. Boiler electricity is totalled into its own property.
 * Energy-account changes for the current gateway go through a 500-millisecond
 * RepeatedEventSuppressor whose Survived event calls Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
    public class DonutViewModel : VwModelBase
    {
        public ObservableProperty<eViewMode> ViewMode { get; protected set; }
        public ObservableProperty<DonutData> ChartData { get; protected set; }
        public ObservableProperty<bool> CanSwitchToCurrencyView { get; protected set; }
        public ObservableProperty<bool> IsDataAvaible { get; protected set; }
        public ObservableProperty<string> Unit { get; protected set; }
        public ObservablePropertyEx<decimal> BoilerElectricity { get; protected set; }
        public readonly Injectable<IEnergyConverterRepository> EnergyConverterRepository = new Injectable<IEnergyConverterRepository>();
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
        public readonly Injectable<IGasTypeTextProvider> GasTypeTextProvider = new Injectable<IGasTypeTextProvider>();
        public ObservableProperty<eEnergyAccountPeriod> Period { get; protected set; }
        public eEnergy Energy { get; }

        public DonutViewModel( eEnergy energy )
            : base(isShared: false) 
        {
            // Rejects energy values that are not defined members of eEnergy, before any state is
            // set.
            Check.That<PreCondition>().WithId( "191121135437" ).IsTrue( EnumUtils.IsValid( energy ) );
            Energy = energy;
            // Starts in the energy (not currency) view with no data, until the first Refresh fills
            // the chart.
            ViewMode.Value = eViewMode.Energy;
            IsDataAvaible.Value = false;
            // The suppressor is a field initializer, so it already exists when the constructor
            // body subscribes here.
            m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;
        }

        /// <summary>
        /// Recomputes every observable output from the database; it is called directly and again
        /// after each surviving database event.
        /// </summary>
        public override void Refresh()
        {
            // PeriodOptions is a lazy iterator that rereads the database on every enumeration, and
            // options is enumerated up to three times below, so it is materialized once here.
            var options = PeriodOptions().ToArray();
            var gatewayId = AppState.@_.CurrentGatewayId;
            var plant = Database.@_.Plants.Get(gatewayId);
            // BSB plants leave every property as it was, including the chart from any earlier
            // call.
            if ( plant.IsBsb )
                return;
            var features = Database.@_.PlantFeatures.GetOrDefault(gatewayId);
            var settings = Database.@_.ConsumptionSettings.GetOrDefault(features.GatewayId);
            CanSwitchToCurrencyView.Value = _CanSwitchToCurrencyView(features, settings);

            // Keeps the selected Period if it is still offered, otherwise falls back to the first
            // option; options is never empty because LastMonth is always yielded. Example: Period
            // CurrentMonth on an API 7 plant is not offered, so LastMonth is used, while
            // Period.Value itself stays unchanged.
            var period = options.Where(x => x.Key == Period.Value).Any()
                ? options.Where(x => x.Key == Period.Value).First().Key
                : options.First().Key;

            var accounts = Database.@_.EnergyAccounts.Where(gatewayId, period);

            // The hash set collapses usages that both _Usages and _UsagesApi8 yield, such as
            // ChBoilerGas on a plant with a boiler.
            var set = Enumerable.ToHashSet(_Usages( features ));
            if ( plant.MqttApiVersion >= 8 )
            {
                set = Enumerable.ToHashSet(set.Concat( _UsagesApi8( features ) ));
            }

            // For LastMonth the feature-based set is discarded and replaced by a fixed set, so
            // plant features only shape the other periods.
            if ( period == eEnergyAccountPeriod.LastMonth )
            {
                if ( Energy == eEnergy.VmcElectricity )
                {
                    set = new HashSet<eEnergyUsage> { eEnergyUsage.CoolVmcElec, eEnergyUsage.ChVmcElec }; // (vmc R2) 
                }
                else
                {
                    set = new HashSet<eEnergyUsage> { eEnergyUsage.Ch, eEnergyUsage.Cooling, eEnergyUsage.Dhw };
                }
            }
            else
            {
                if ( Energy == eEnergy.VmcElectricity )
                {
                    set = new HashSet<eEnergyUsage> { eEnergyUsage.CoolVmcElec, eEnergyUsage.ChVmcElec };
                }
                else
                {
                    var vmcSet = new HashSet<eEnergyUsage> { eEnergyUsage.CoolVmcElec, eEnergyUsage.ChVmcElec };
                    // Non-ventilation energies drop the ventilation usages that _Usages adds for
                    // VMC R2 plants.
                    set = Enumerable.ToHashSet(set.Where( x => !vmcSet.Contains( x ) ));
                }
            }

            var dictionary = new Dictionary<eChartSeries, decimal>();

            var boilerElectricity = 0M;
            var isBoilerVisible = false;
            // Only accounts whose usage survived the filtering above contribute to either the
            // boiler total or the chart.
            foreach ( var account in accounts.Where( x => set.Contains( x.Usage ) ) )
            {
                // On API 8+ only the two boiler-electricity usages feed the boiler total; on older
                // APIs every included account counts, but only on plants that are neither
                // heat-pump nor hybrid. This runs before the series check, so boiler-electricity
                // accounts count here even though their series is Invalid and they are skipped
                // from the chart.
                if ( plant.MqttApiVersion >= 8 )
                {
                    if ( account.Usage == eEnergyUsage.ChBoilerElec || account.Usage == eEnergyUsage.DhwBoilerElec )
                    {
                        boilerElectricity += account.Electric;
                        isBoilerVisible = true;
                    }
                }
                else 
                {
                    if ( !features.IsHpSystem && !features.IsHybridSystem )
                    {
                        boilerElectricity += account.Electric;
                        isBoilerVisible = true;
                    }
                }

                var series = _SeriesFromUsage(account.Usage);
                // Production and boiler-electricity usages map to Invalid and are left out of the
                // chart.
                if ( series.IsInvalid() ) 
                    continue;

                switch ( Energy )
                {
                    case eEnergy.ConsumedGas:
                    {
                        // Account gas is in kWh and is converted into the configured gas energy
                        // unit with the converter for the mapped gas genre before being added.
                        var seriesGas = dictionary.GetValueOrAdd(series, () => 0M);
                        var gas = EnumMapper.Map( settings.GasType ).To<eGasGenre>( false );
                        var converter = EnergyConverterRepository.@_.For(gas);
                        var gasConverted = MeteringDataHelper.KwhToGasEnergyUnit(account.Gas, settings.GasEnergyUnit,converter);
                        seriesGas += gasConverted;
                        dictionary[ series ] = seriesGas;
                        break;
                    }
                    case eEnergy.ConsumedElectricity:
                    // Both electricity energies sum the kWh electric value unchanged.
                    case eEnergy.VmcElectricity:
                    {
                        var seriesElectricity = dictionary.GetValueOrAdd(series, () => 0M);
                        seriesElectricity += account.Electric;
                        dictionary[ series ] = seriesElectricity;
                        break;
                    }
                }
            }

            // The boiler row becomes visible whenever a matching account exists, even if its total
            // is zero.
            BoilerElectricity.IsVisible.Value = isBoilerVisible;
            BoilerElectricity.Value = boilerElectricity;

            var unit = GasTypeTextProvider.@_.GasEnergyUnit(settings.GasEnergyUnit);
            // Electricity energies always show kWh, whatever gas unit is configured.
            if ( Energy != eEnergy.ConsumedGas )
                unit = GasTypeTextProvider.@_.GasEnergyUnit(eGasEnergyUnit.kWh); // electricity in kWh

            if ( ViewMode.Value == eViewMode.Currency )
            {
                // Replaces the physical totals with money and the unit with the currency symbol;
                // keys stay the same.
                dictionary = _TransformToCurrency(dictionary, settings);
                unit = CurrencyHelper.GetCurrencySymbol(settings.Currency);
            }

            Unit.Value = unit;

            if (ViewMode.Value == eViewMode.Currency)
            {
                // A missing electricity tariff gives 0. Example: 12.5 kWh at a tariff of 0.30
                // shows 3.75.
                BoilerElectricity.Value = BoilerElectricity.Value * (decimal)settings.ElectricityCost.ValueOrDefault();
            }
                
            // True when at least one series exists, even if all its values are zero.
            IsDataAvaible.Value = dictionary.Any();
            ChartData.Value = new DonutData( dictionary, unit );
        }

        /// <returns>[ filter, description ]</returns>
        public IEnumerable<KeyValuePair<eEnergyAccountPeriod,string>> PeriodOptions()
        {
            // Because this is an iterator, the gateway and plant are read on each enumeration, not
            // when the method is called.
            string gatewayId = AppState.@_.CurrentGatewayId;
            Plant plant = Database.@_.Plants.Get( gatewayId );
            DateTime localTime = plant.LocalTime( Clock.@_ );
            // Months are computed in the plant's local time. Example: a local time of 15 March
            // gives 1 March for the current month and 1 February for the last.
            var currentMonth = new DateTime( localTime.Year, localTime.Month, day: 1 );
            var lastMonth = currentMonth.AddMonths( months: -1 );

            // CurrentMonth is offered only to API 8+ plants and always comes before LastMonth,
            // which every plant gets; Refresh relies on this order for its fallback.
            if ( plant.MqttApiVersion >= 8 )
            {
                yield return new KeyValuePair<eEnergyAccountPeriod, string>( eEnergyAccountPeriod.CurrentMonth, MonthNameHelper.LocalizedAbbrMonthName( currentMonth ) );
            }

            yield return new KeyValuePair<eEnergyAccountPeriod, string>(eEnergyAccountPeriod.LastMonth, MonthNameHelper.LocalizedAbbrMonthName( lastMonth ));
        }

        /// <summary>
        /// Maps a usage to the chart series it is summed into. Usages that are not listed throw, so
        /// any new usage that can reach Refresh's loop must be added here.
        /// </summary>
        eChartSeries _SeriesFromUsage( eEnergyUsage usage )
        {
            switch ( usage )
            {
                case eEnergyUsage.Ch:
                case eEnergyUsage.ChHeatingPumpElec:
                case eEnergyUsage.ChResistorElec:
                case eEnergyUsage.ChBoilerGas:
                case eEnergyUsage.ChHpResAggr:
                case eEnergyUsage.ChHpGas:
                    return eChartSeries.Ch;
                case eEnergyUsage.DhwHeatingPumpElec:
                case eEnergyUsage.Dhw:
                case eEnergyUsage.DhwResistorElec:
                case eEnergyUsage.DhwBoilerGas:
                case eEnergyUsage.DhwHpResAggr:
                case eEnergyUsage.DhwHpGas:
                    return eChartSeries.Dhw;
                case eEnergyUsage.Cooling:
                    return eChartSeries.Cool;
                case eEnergyUsage.ProdChHeatingPump:
                case eEnergyUsage.ProdDhwHeatingPump:
                case eEnergyUsage.ProdCoolHeatingPump:
                case eEnergyUsage.ProdChBoiler:
                case eEnergyUsage.ProdChResitor:
                case eEnergyUsage.ProdDhwBoiler:
                case eEnergyUsage.ProdDhwResistor:
                case eEnergyUsage.ProdSolar:
                    return EnumHelper<eChartSeries>.Invalid; //  Disable filtering by Product (Hp/Ch/etc) on Activity screen
                // Ventilation electricity is merged into the ordinary heating and cooling series.
                case eEnergyUsage.ChVmcElec:
                    return eChartSeries.Ch;
                case eEnergyUsage.CoolVmcElec:
                    return eChartSeries.Cool;
                case eEnergyUsage.ChBoilerElec:
                case eEnergyUsage.DhwBoilerElec:
                    return EnumHelper<eChartSeries>.Invalid;
                default:
                    throw new ArgumentOutOfRangeException( nameof( usage ) );
            }
        }

        /// <summary>
        /// Lists usages from the plant features for all API versions; the first of hybrid,
        /// heat-pump or other that matches decides the group, and VMC R2 usages are appended last.
        /// </summary>
        IEnumerable<eEnergyUsage> _Usages(PlantFeatures features)
        {
            if ( features.IsHybridSystem )
            {
                if ( features.HasBoiler )
                {
                    yield return eEnergyUsage.ChBoilerGas;

                    // A null IsDhwHidden counts as shown, here and in every hot-water check below.
                    if ( !( features.IsDhwHidden ?? false ) )
                        yield return eEnergyUsage.DhwBoilerGas;
                }

                yield return eEnergyUsage.ChResistorElec;
                yield return eEnergyUsage.ChHeatingPumpElec;

                if ( !( features.IsDhwHidden ?? false ) )
                {
                    yield return eEnergyUsage.DhwHeatingPumpElec;
                    yield return eEnergyUsage.DhwResistorElec;
                }

                // Cooling appears only when the data item service reports cooling support for this
                // gateway.
                if (DataItemService.@_.IsCoolingSupported(features.GatewayId))
                    yield return eEnergyUsage.Cooling;
            }
            else if ( features.IsHpSystem )
            {
                yield return eEnergyUsage.Ch;

                if ( !( features.IsDhwHidden ?? false ) )
                    yield return eEnergyUsage.Dhw;

                if (DataItemService.@_.IsCoolingSupported(features.GatewayId))
                    yield return eEnergyUsage.Cooling;
            }
            else
            {
                yield return eEnergyUsage.Ch;

                if ( !( features.IsDhwHidden ?? false ) )
                    yield return eEnergyUsage.Dhw;
            }

            // Added for any system type; Refresh later keeps only these for VmcElectricity, or
            // removes them for other energies when the period is not LastMonth.
            if ( features.HasVmc && features.IsVmcR2 )
            {
                yield return eEnergyUsage.ChVmcElec;
                yield return eEnergyUsage.CoolVmcElec;
            }
        }

        /// <summary>
        /// Adds the usages reported from MQTT API 8 on. It classifies the system with
        /// HpCascadeHelper instead of the feature flags used by _Usages, and it is the only source
        /// of the boiler-electricity and heat-pump gas usages.
        /// </summary>
        IEnumerable<eEnergyUsage> _UsagesApi8(PlantFeatures features)
        {
            // A null HasSlp is treated as false.
            if ( features.HasSlp.ValueOrDefault() )
            {
                yield return eEnergyUsage.DhwHeatingPumpElec;
                yield return eEnergyUsage.DhwResistorElec;
            }

            if ( HpCascadeHelper.IsHybridSystemForConsumptions( features ) )
            {
                if ( features.HasBoiler )
                {
                    yield return eEnergyUsage.ChBoilerGas;
                    yield return eEnergyUsage.ChBoilerElec;

                    if ( !( features.IsDhwHidden ?? false ) )
                    {
                        yield return eEnergyUsage.DhwBoilerGas;
                        yield return eEnergyUsage.DhwBoilerElec;
                    }
                }

                yield return eEnergyUsage.ChHpGas;
                if ( !( features.IsDhwHidden ?? false ) )
                    yield return eEnergyUsage.DhwHpGas;

                if (DataItemService.@_.IsCoolingSupported(features.GatewayId))
                    yield return eEnergyUsage.Cooling;
            }
            else if ( HpCascadeHelper.IsHpSystemForConsumptions( features ) )
            {
                yield return eEnergyUsage.ChHpGas;
                if ( !( features.IsDhwHidden ?? false ) )
                    yield return eEnergyUsage.DhwHpGas;

                if (DataItemService.@_.IsCoolingSupported(features.GatewayId))
                    yield return eEnergyUsage.Cooling;
            }
            else
            {
                yield return eEnergyUsage.ChBoilerGas;
                yield return eEnergyUsage.ChBoilerElec;

                if ( !( features.IsDhwHidden ?? false ) )
                {
                    yield return eEnergyUsage.DhwBoilerGas;
                    yield return eEnergyUsage.DhwBoilerElec;
                }
            }
        }

        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<SQLite.Repos.IEntity> e)
        {
            var account = e.Value as EnergyAccount;
            // Only energy-account changes for the current gateway trigger a refresh; other
            // entities and gateways are ignored.
            if ( account != null && account.GatewayId == AppState.@_.CurrentGatewayId )
            {
                // Notifications go through the suppressor instead of calling Refresh directly, so
                // Refresh runs from its Survived event.
                m_dbEventSuppressor.NotifyEvent( Null.Instance, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Currency view needs a tariff for each energy the system uses. Example: a hybrid plant
        /// with an electricity cost but no gas cost returns false. Null settings always return
        /// false.
        /// </summary>
        bool _CanSwitchToCurrencyView( PlantFeatures features, ConsumptionSettings settings)
        {
            if ( settings == null )
                return false;

            if (HpCascadeHelper.IsHybridSystemForConsumptions(features))
            {
                return settings.ElectricityCost.HasValue && settings.GasCost.HasValue;
            }
            if (HpCascadeHelper.IsHpSystemForConsumptions(features))
            {
                return  settings.ElectricityCost.HasValue;
            }

            return  settings.GasCost.HasValue;
        }

        Dictionary<eChartSeries , decimal> _TransformToCurrency( Dictionary<eChartSeries , decimal> dictionary, ConsumptionSettings settings)
        {
            // Sized to the source dictionary, since each key is copied once for the current
            // energy.
            var result = new Dictionary<eChartSeries , decimal>( dictionary.Count );
            foreach (var kvp in dictionary)
            {
                // Gas is converted with the gas tariff. Consumed and ventilation electricity are
                // converted with the electricity tariff.
                if (Energy == eEnergy.ConsumedGas)
                {
                    if ( settings == null )
                    {
                        result.Add(kvp.Key, decimal.Zero);
                    }
                    else
                    {
                        // A missing gas cost gives a value of 0, not an error.
                        var sum = kvp.Value * (decimal)settings.GasCost.ValueOrDefault();
                        result.Add(kvp.Key, sum);
                    }
                }
                
                if (Energy == eEnergy.ConsumedElectricity || Energy == eEnergy.VmcElectricity)
                {
                    if (settings == null)
                    {
                        result.Add(kvp.Key, decimal.Zero);
                    }
                    else
                    {
                        var sum = kvp.Value * (decimal)settings.ElectricityCost.ValueOrDefault();
                        result.Add(kvp.Key, sum);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Every event that survives the suppressor triggers a full refresh.
        /// </summary>
        void _Handle_DbEventSuppressor_Survived( object sender, SurvivedEventArgs<Null, EventArgs> e )
        {
            Refresh();
        }

        /// <summary>
        /// Created at construction with a 500-millisecond window and fed by
        /// _OnEntityAddedOrUpdated.
        /// </summary>
        readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>( millisecs: 500 );
    }
}
