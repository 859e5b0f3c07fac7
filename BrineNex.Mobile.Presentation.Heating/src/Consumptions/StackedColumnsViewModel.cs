/*
 * Builds the data for a stacked column chart of one eEnergy value for the current gateway and
 * exposes it to a view through observable properties and commands. Refresh does the work. It loads
 * the plant and picks the sequence kinds that fit the plant's features and MQTT API version. It
 * then reads stored sequences, or generated ones in tutorial mode, pads them with zero points,
 * sums kinds that share a chart series and keeps only the current or the previous calendar period.
 * The period, view-mode and previous/next commands change state and then call Refresh, and changes
 * to the current gateway's sequences reach Refresh through an event suppressor. Tutorial mode
 * saves the period and visibility, forces the previous year, and restores both on exit.
 */
namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BrineNex.Common.TimeProg;
    using BrineNex.Common.UnitOfMeasures;
    using BrineNex.Mobile.Core;
    using BrineNex.Mobile.Core.Infrastructure;
    using BrineNex.Mobile.Core.Services;
    using BrineNex.Mobile.Demo;
    using BrineNex.Mobile.Entities;
    using BrineNex.Mobile.Entities.Infrastructure;
    using BrineNex.Mobile.Presentation.Heating.Infrastructure;
    using BrineNex.Mobile.Presentation.Infrastructure;
    using BrineNex.Mobile.Presentation.Tutorials;
    using SQLite.Repos;
    using UtilsLite;
    using UtilsLite.Collections;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;
    using UtilsLite.Patterns;
    using UtilsLite.Patterns.Mvvm;

    /// <summary>
    /// Implements ITutorialLifeCycle through EnterTutorialMode and ExitTutorialMode, which must be
    /// called in that order because exit reads the context that enter stores.
    /// </summary>
    public class StackedColumnsViewModel : VwModelBase, ITutorialLifeCycle
    {
        public ObservableProperty<eViewMode> ViewMode { get; protected set; }
        public ObservableProperty<StackedColumnsData> ChartData { get; protected set; }
        public ObservableProperty<string> ChartLabel { get; protected set; }
        public ObservableProperty<bool> CanSwitchToCurrencyView { get; protected set; }
        public ObservableProperty<bool> IsCurrentDataVisible { get; protected set; }

        public IMvvmCommand<eChartPeriod> SwitchPeriod { get; protected set; }
        public IMvvmCommand<eViewMode> SwitchMode { get; protected set; }

        public IMvvmCommand GoNext { get; protected set; }
        public IMvvmCommand GoPrevious { get; protected set; }

        public eChartPeriod Period => m_period;
        public eEnergy Energy => m_energy;

        /// <summary>
        /// Each Injectable is read through its Value only when a method needs it. SequencesFillers
        /// is used only in tutorial mode.
        /// </summary>
        public readonly Injectable<IEnergyConverterRepository> EnergyConverterRepository = new();
        public readonly Injectable<IDataItemService> DataItemService = new();
        public readonly InjectableList<SequencesFillerBase> SequencesFillers = new();

        private readonly eEnergy m_energy;
        /// <summary>
        /// Sequence changes from the database go through this suppressor instead of calling Refresh
        /// directly; Refresh runs from its Survived handler.
        /// </summary>
        private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new(500);

        /// <summary>
        /// Mapped from m_period and read only by _XLabel, so it has to be reassigned whenever
        /// m_period changes, as the constructor and _SwitchPeriod do.
        /// </summary>
        private eSequencePeriod m_seqPeriod;

        private eChartPeriod m_period;

        /// <summary>
        /// Non-null only between EnterTutorialMode and ExitTutorialMode; while set, Refresh builds
        /// the chart from the fillers' sequences instead of the database.
        /// </summary>
        private TutorialContext m_tutorialMode;

        public StackedColumnsViewModel(eEnergy energy, eChartPeriod period) : base(true)
        {
            // Both arguments must be defined enum values; each check carries its own id.
            Check.That<PreCondition>().WithId("191119164843").IsTrue(EnumUtils.IsValid(energy))
                .WithId("191121105335").IsTrue(EnumUtils.IsValid(period));

            m_energy = energy;
            m_period = period;
            m_seqPeriod = m_period.Map().To<eSequencePeriod>();
            // Starts with empty axis ranges, no labels and no series so the view has a valid chart
            // before the first Refresh.
            ChartData.Value = new StackedColumnsData(Range<decimal>.Empty, Range<decimal>.Empty, EmptyList<string>.Instance,
                new Dictionary<eChartSeries, IList<decimal>>());

            // ProducedSolar is always shown in energy units. Other energies start in Currency only
            // when the gateway's settings allow it and the saved preference asks for it. Otherwise
            // ViewMode keeps its initial value.
            if (m_energy == eEnergy.ProducedSolar)
            {
                ViewMode.Value = eViewMode.Energy;
            }
            else if (AppState.Value.HasCurrentGateway)
            {
                var features = Database.Value.PlantFeatures.GetOrDefault(AppState.Value.CurrentGatewayId);
                if (_CanSwitchToCurrencyView(features))
                {
                    var preferences = Database.Value.Preferences.GetDefault();
                    ViewMode.Value = preferences.ShowConsumptionsAsCurrency ? eViewMode.Currency : eViewMode.Energy;
                }
            }

            IsCurrentDataVisible.Value = true;

            // GoNext is enabled only while the previous period is shown and GoPrevious only while
            // the current one is shown, so a user can step back one period and forward again,
            // never further.
            this.Command(x => x.GoNext).DependsOn(x => x.IsCurrentDataVisible).Enabled(m => !m.IsCurrentDataVisible).Execute(_GoNext);
            this.Command(x => x.GoPrevious).DependsOn(x => x.IsCurrentDataVisible).Enabled(m => m.IsCurrentDataVisible).Execute(_GoPrevious);
            this.Command(x => x.SwitchPeriod).AlwaysEnabled().Execute(_SwitchPeriod);
            this.Command(x => x.SwitchMode).AlwaysEnabled().Execute(_SwitchMode);
            m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;
        }

        public override void Refresh()
        {
            // Used only as the timestamp of the zero placeholder points when there is no data.
            var utcNow = Clock.Value.UtcNow.RoundToSeconds();
            string gatewayId = AppState.Value.CurrentGatewayId;

            var plant = Database.Value.Plants.Get(gatewayId);
            // BSB plants leave the chart untouched: ChartData, ChartLabel and
            // CanSwitchToCurrencyView keep whatever values they had.
            if (plant.IsBsb)
            {
                return;
            }

            var localTime = plant.LocalTime(Clock.Value);

            var feats = Database.Value.PlantFeatures.Get(gatewayId);

            eSequencePeriod period;

            // Only Year and Month are mapped explicitly; every other chart period reads the
            // Last24Hours sequences.
            if (m_period == eChartPeriod.Year)
            {
                period = eSequencePeriod.Last12Months;
            }
            else if (m_period == eChartPeriod.Month)
            {
                period = eSequencePeriod.Last30Days;
            }
            else
            {
                period = eSequencePeriod.Last24Hours;
            }

            IList<Sequence> sequences;
            // Fillers run in ExecOrder, and only the current gateway's Last12Months sequences are
            // kept whatever m_period is; EnterTutorialMode switches to Year so these match the
            // chart.
            if (m_tutorialMode != null)
            {
                sequences = SequencesFillers.Value.OrderBy(x => x.ExecOrder).SelectMany(x => x.CreateSequences(feats, 1)).Where(x => x.GatewayId == gatewayId).Where(x => x.Period == eSequencePeriod.Last12Months).ToList();
            }
            else
            {
                sequences = Database.Value.Sequences.Where(gatewayId, period);
            }

            // Plants with MQTT API version 8 or newer use the newer kind rules. The kind iterators
            // throw ArgumentOutOfRangeException for an energy they do not handle, and that happens
            // here, while ToHashSet enumerates them.
            HashSet<eSequenceKind> kinds = plant.MqttApiVersion >= 8
                ? Enumerable.ToHashSet(_SequenceKindsApi8(feats))
                : Enumerable.ToHashSet(_SequenceKinds(feats));

            // Keeps only sequences of the selected kinds, in the order the source returned them.
            Sequence[] items = sequences.Where(x => kinds.Contains(x.Kind)).ToArray();

            Range<decimal> yRangeRight = Range<decimal>.Empty;

            decimal maxY = 0;
            var aggregatedValues = new Dictionary<eSequenceKind, IList<HistoricValue<decimal>>>();

            var currPeriod = _CurrentPeriod(localTime);
            var prevPeriod = _PreviousPeriod(localTime);

            // Only this first kept sequence decides whether real data is plotted. If it is null or
            // has no Y values, every kind gets zero placeholders instead, even if later sequences
            // have data.
            var currentSolarOrCurrentEnergy = items.FirstOrDefault();

            ConsumptionSettings settings = Database.Value.ConsumptionSettings.GetOrDefault(gatewayId);

            eGasGenre gw = settings.GasType.Map().To<eGasGenre>();

            IEnergyConverter converter = EnergyConverterRepository.Value.For(gw);

            // Resets the mode on every refresh, so ProducedSolar can never stay in Currency.
            if (m_energy == eEnergy.ProducedSolar)
            {
                ViewMode.Value = eViewMode.Energy;
            }

            Dictionary<eChartSeries, List<HistoricValue<decimal>>> aggregatedAggregatedValues;
            if (!(currentSolarOrCurrentEnergy is null) && !currentSolarOrCurrentEnergy.YValues.IsNullOrEmpty())
            {
                if (ViewMode.Value == eViewMode.Currency)
                {
                    // Each non-RoomTemp sequence is passed to Transform with the configured unit
                    // cost before its values and the maximum are read below; RoomTemp keeps its
                    // temperatures.
                    _TransformToCurrency(items.Where(x => x.Kind != eSequenceKind.RoomTemp), gatewayId);
                }

                // One list per kind, built with the plant's API version; ToDictionary assumes no
                // two kept sequences share a kind.
                var valueListByKind = items.ToDictionary(s => s.Kind, s => s.HistoricValuesOrFictitious(plant.MqttApiVersion).ToList());

                // RoomTemp is left out because temperatures go on the right axis (yRangeRight),
                // not into the stacked totals.
                decimal localMaxY = _CalculateMax(items.Where(x => x.Kind != eSequenceKind.RoomTemp));

                if (ViewMode.Value == eViewMode.Currency)
                {
                    // Gas costs are plotted per gas energy unit, so the maximum is converted too.
                    maxY = MeteringDataHelper.RoundCurrency(m_energy == eEnergy.ConsumedGas ? MeteringDataHelper.KwhToGasEnergyUnit(localMaxY, settings.GasEnergyUnit, converter) : localMaxY);
                }
                else if (m_energy == eEnergy.ConsumedGas)
                {
                    // In energy view gas totals are converted from kWh to the configured gas
                    // energy unit before rounding, to match the per-point conversion applied
                    // further down.
                    maxY = MeteringDataHelper.RoundGasEnergyUnit(localMaxY, settings.GasEnergyUnit, converter);
                }
                else
                {
                    maxY = MeteringDataHelper.RoundKwh(localMaxY);
                }

                var tempSeq = items.FirstOrDefault(x => x.Kind == eSequenceKind.RoomTemp);

                // The right axis is widened by 0.1 on both sides after rounding to one decimal.
                // For example, a minimum of 19.84 gives 19.8 - 0.1 = 19.7, and a maximum of 22.31
                // gives 22.3 + 0.1 = 22.4. Without a temperature sequence the axis stays Empty.
                if (tempSeq is not null && tempSeq.YValues.Any())
                {
                    var minTemp = Math.Round(tempSeq.YValues.Min(x => x), 1) - 0.1m;
                    var maxTemp = tempSeq.YValues.Max(x => x);
                    maxTemp = Math.Round(maxTemp, 1) + 0.1m;

                    yRangeRight = new Range<decimal>(minTemp, maxTemp);
                }

                foreach (var kvp in valueListByKind)
                {
                    List<HistoricValue<decimal>> added = kvp.Value;

                    // Pads each kind with zero points so that every series covers both the current
                    // and the previous period.
                    added = _Normalize(added, currPeriod, prevPeriod, plant.MqttApiVersion);
                    aggregatedValues.Add(kvp.Key, added);
                }
            }
            else
            {
                // Every selected kind gets one zero at utcNow, padded the same way, so the chart
                // shows empty columns with labels.
                foreach (eSequenceKind kind in kinds)
                {
                    var list = _Normalize(new[] { new HistoricValue<decimal>(utcNow, 0) }, currPeriod, prevPeriod, plant.MqttApiVersion);
                    aggregatedValues.Add(kind, list);
                }
            }

            aggregatedAggregatedValues = new Dictionary<eChartSeries, List<HistoricValue<decimal>>>();

            // Several sequence kinds can map to the same eChartSeries; their normalized lists are
            // grouped by series and summed into one list per series.
            foreach (var items2 in (from a in aggregatedValues
                                    select new { Series = a.Key.Map().To<eChartSeries>(), a.Value } into x
                                    group x by x.Series).ToArray())
            {
                var list = SequenceAggregator.Sum(from x in items2 select x.Value);
                aggregatedAggregatedValues.Add(items2.Key, list);
            }

            // Both branches are built the same way and differ only in which period's points are
            // kept and which label is shown.
            if (IsCurrentDataVisible.Value)
            {
                var items3 = new Dictionary<eChartSeries, IList<decimal>>();

                List<string> labels = new List<string>();

                foreach (var kvp in aggregatedAggregatedValues)
                {
                    var list = kvp.Value;

                    // Keeps only the points inside the current period; the padding from _Normalize
                    // makes this a full set of slots.
                    var yValues = list.Where(x => currPeriod.Contains(x.Timestamp)).Select(x => x.Value);

                    // For ConsumedGas every non-RoomTemp value is converted from kWh to the gas
                    // energy unit, in both view modes.
                    if (m_energy == eEnergy.ConsumedGas && kvp.Key != eChartSeries.RoomTemp)
                    {
                        yValues = yValues.Select(x => MeteringDataHelper.KwhToGasEnergyUnit(x, settings.GasEnergyUnit, converter));
                    }

                    items3.Add(kvp.Key, yValues.ToArray());

                    // The x labels come from the non-RoomTemp series with the most points; when
                    // counts tie, the first series seen is kept. If every series is RoomTemp, the
                    // labels stay empty.
                    if (kvp.Key != eChartSeries.RoomTemp)
                    {
                        List<string> localLabels = list.Where(x => currPeriod.Contains(x.Timestamp)).Select(x => _XLabel(x.Timestamp)).ToList();

                        if (localLabels.Count > labels.Count)
                        {
                            labels = localLabels;
                        }
                    }
                }

                // The left axis always starts at 0 and ends at the rounded maximum stacked total.
                var data = new StackedColumnsData(new Range<decimal>(0, maxY), yRangeRight, labels, items3);
                ChartData.Value = data;
                ChartLabel.Value = _TimeLabel(localTime);
            }
            else
            {
                var items3 = new Dictionary<eChartSeries, IList<decimal>>();

                List<string> labels = new List<string>();

                foreach (var kvp in aggregatedAggregatedValues)
                {
                    var list = kvp.Value;

                    // Same selection as the current-period branch but over prevPeriod.
                    var yValues = list.Where(x => prevPeriod.Contains(x.Timestamp)).Select(x => x.Value);

                    if (m_energy == eEnergy.ConsumedGas && kvp.Key != eChartSeries.RoomTemp)
                    {
                        yValues = yValues.Select(x => MeteringDataHelper.KwhToGasEnergyUnit(x, settings.GasEnergyUnit, converter));
                    }

                    items3.Add(kvp.Key, yValues.ToArray());

                    if (kvp.Key != eChartSeries.RoomTemp)
                    {
                        List<string> localLabels = list.Where(x => prevPeriod.Contains(x.Timestamp)).Select(x => _XLabel(x.Timestamp)).ToList();

                        if (localLabels.Count > labels.Count)
                        {
                            labels = localLabels;
                        }
                    }
                }

                var data = new StackedColumnsData(new Range<decimal>(0, maxY), yRangeRight, labels, items3);

                ChartData.Value = data;
                // The label names the period one step back, computed with _Previous.
                ChartLabel.Value = _TimeLabel(_Previous(localTime));
            }

            // Refreshed at the end so the mode switch reflects the current settings.
            CanSwitchToCurrencyView.Value = _CanSwitchToCurrencyView(feats);
        }

        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
        {
            // Only Sequence entities of the current gateway trigger a refresh; all other entity
            // changes are ignored.
            if (e.Value is Sequence sq && sq.GatewayId == AppState.Value.CurrentGatewayId)
            {
                m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
            }
        }

        private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
        {
            Refresh();
        }

        /// <summary>
        /// Shows the previous period. It only sets the flag; Refresh then picks prevPeriod.
        /// </summary>
        private void _GoPrevious(object[] obj)
        {
            IsCurrentDataVisible.Value = false;
            Refresh();
        }

        /// <summary>
        /// Returns to the current period and rebuilds the chart.
        /// </summary>
        private void _GoNext(object[] obj)
        {
            IsCurrentDataVisible.Value = true;
            Refresh();
        }

        /// <summary>
        /// Currency view needs settings for the gateway and the unit costs its system type
        /// consumes. Hybrid is tested before HP, so a plant that passes both tests needs both
        /// costs. Any other plant needs only the gas cost.
        /// </summary>
        private bool _CanSwitchToCurrencyView(PlantFeatures features)
        {
            ConsumptionSettings settings = Database.Value.ConsumptionSettings.TryGet(features.GatewayId);

            if (settings is null)
            {
                return false;
            }

            if (HpCascadeHelper.IsHybridSystemForConsumptions(features))
            {
                return settings.ElectricityCost.HasValue && settings.GasCost.HasValue;
            }

            if (HpCascadeHelper.IsHpSystemForConsumptions(features))
            {
                return settings.ElectricityCost.HasValue;
            }

            return settings.GasCost.HasValue;
        }

        /// <summary>
        /// Title of the shown period: year number for Year, capitalized month name for Month, and
        /// day, lowercase month name and year for Day. Any other period throws.
        /// </summary>
        private string _TimeLabel(DateTime localTime)
        {
            switch (m_period)
            {
                case eChartPeriod.Year:
                    return localTime.Year.ToString();
                case eChartPeriod.Month:
                    return _MonthName(localTime);
                case eChartPeriod.Day:
                    return string.Format("{0} {1} {2}", localTime.Day, _MonthName(localTime).ToLower(), localTime.Year);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Moves back one period length; used only to build the title of the previous period.
        /// </summary>
        private DateTime _Previous(DateTime localTime)
        {
            switch (m_period)
            {
                case eChartPeriod.Year:
                    return localTime.AddYears(-1);
                case eChartPeriod.Month:
                    return localTime.AddMonths(-1);
                case eChartPeriod.Day:
                    return localTime.AddDays(-1);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Column labels: two-digit hour (7 becomes "07"), one-letter weekday from the system
        /// culture, day of month, or abbreviated month name, chosen by m_seqPeriod.
        /// </summary>
        private string _XLabel(DateTime item)
        {
            switch (m_seqPeriod)
            {
                case eSequencePeriod.Last24Hours:
                    return item.Hour.ToString("00");
                case eSequencePeriod.Last7Days:
                    DayOfWeek dayOfWeek = item.DayOfWeek;
                    return AppEnvironment.Value.SystemCulture.OneLetterDayOfWeek(dayOfWeek);
                case eSequencePeriod.Last30Days:
                    return item.Day.ToString();
                case eSequencePeriod.Last12Months:
                    return _ShortMonthName(item);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Requires a non-empty list, because First and Last throw on an empty one. Zero points are
        /// added after the last value while they stay inside currPeriod and before the first value
        /// while they stay in prevPeriod. For example, in Day mode with a last point at 20:00,
        /// 22:00 is added and the next step to 00:00 of the next day stops the loop.
        /// </summary>
        private List<HistoricValue<decimal>> _Normalize(IList<HistoricValue<decimal>> historicValues, Range<DateTime> currPeriod, Range<DateTime> prevPeriod, int mqttApiVersion)
        {
            var list = new LinkedList<HistoricValue<decimal>>();
            list.AddRange(historicValues);

            // Computed from m_period here rather than read from m_seqPeriod; both are the same
            // mapping.
            eSequencePeriod seqPeriod = m_period.Map().To<eSequencePeriod>();

            var minutesSpan = TimeSpan.Zero;

            // Step between padding points: 2 hours for the day chart, 1 day for weekly, 2 days for
            // monthly on API versions below 8 and 1 day from version 8 on. Monthly steps are
            // handled separately.
            switch (seqPeriod)
            {
                case eSequencePeriod.Last24Hours:
                    minutesSpan = TimeSpan.FromHours(2);
                    break;
                case eSequencePeriod.Last7Days:
                    minutesSpan = TimeSpan.FromDays(1);
                    break;
                case eSequencePeriod.Last30Days:
                    minutesSpan = mqttApiVersion < 8 ? TimeSpan.FromDays(2) : TimeSpan.FromDays(1);
                    break;
                case eSequencePeriod.Last12Months:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Months differ in length, so the year chart steps with AddMonths. Backward padding
            // keeps going while the timestamp lies in either period, so it can also fill gaps in
            // the current year.
            if (seqPeriod == eSequencePeriod.Last12Months)
            {
                while (true)
                {
                    var ts = list.Last().Timestamp.AddMonths(1);
                    if (!currPeriod.Contains(ts))
                    {
                        break;
                    }
                    list.AddLast(new HistoricValue<decimal>(ts, 0));
                }
                while (true)
                {
                    var ts = list.First().Timestamp.AddMonths(-1);
                    if (!prevPeriod.Contains(ts) && !currPeriod.Contains(ts))
                    {
                        break;
                    }
                    list.AddFirst(new HistoricValue<decimal>(ts, 0));
                }
            }
            else
            {
                // Backward padding stops at the first timestamp outside prevPeriod, so a first
                // value already before it gets no earlier points.
                while (true)
                {
                    var ts = list.Last().Timestamp.Add(minutesSpan);
                    if (!currPeriod.Contains(ts))
                    {
                        break;
                    }
                    list.AddLast(new HistoricValue<decimal>(ts, 0));
                }
                while (true)
                {
                    var ts = list.First().Timestamp.Subtract(minutesSpan);
                    if (!prevPeriod.Contains(ts))
                    {
                        break;
                    }
                    list.AddFirst(new HistoricValue<decimal>(ts, 0));
                }
            }
            // The result is sorted by timestamp whatever order the input had.
            return list.OrderBy(x => x.Timestamp).ToList();
        }

        /// <summary>
        /// Inclusive range of the calendar period holding localTime, ending one second before the
        /// next period starts. For a time on 15 March, Year gives 1 January 00:00:00 to 31 December
        /// 23:59:59, and Month gives 1 March 00:00:00 to 31 March 23:59:59.
        /// </summary>
        private Range<DateTime> _CurrentPeriod(DateTime localTime)
        {
            DateTime s;
            switch (m_period)
            {
                case eChartPeriod.Year:
                {
                    s = localTime.Date.AddDays(1 - localTime.Day).AddMonths(1 - localTime.Month);
                    var s2 = s;
                    var s1 = s.AddYears(1);
                    return new Range<DateTime>(s2, s1.AddSeconds(-1));
                }
                case eChartPeriod.Month:
                {
                    s = localTime.Date.AddDays(1 - localTime.Day);
                    var s2 = s;
                    var s1 = s.AddMonths(1);
                    return new Range<DateTime>(s2, s1.AddSeconds(-1));
                }
                case eChartPeriod.Day:
                {
                    var s2 = localTime.Date;
                    var s1 = localTime.Date.AddDays(1);
                    return new Range<DateTime>(s2, s1.AddSeconds(-1));
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The calendar period just before _CurrentPeriod, ending one second before that period's
        /// start. For a time on 15 March, Month gives 1 February 00:00:00 to the last second of
        /// February.
        /// </summary>
        private Range<DateTime> _PreviousPeriod(DateTime localTime)
        {
            DateTime s;

            switch (m_period)
            {
                case eChartPeriod.Year:
                {
                    s = localTime.Date.AddDays(1 - localTime.Day).AddMonths(1 - localTime.Month);
                    var s1 = s.AddYears(-1);
                    var s2 = s.AddSeconds(-1);
                    return new Range<DateTime>(s1, s2);
                }
                case eChartPeriod.Month:
                {
                    s = localTime.Date.AddDays(1 - localTime.Day);
                    var s1 = s.AddMonths(-1);
                    var s2 = s.AddSeconds(-1);
                    return new Range<DateTime>(s1, s2);
                }
                case eChartPeriod.Day:
                {
                    var s1 = localTime.Date.AddDays(-1);
                    var s2 = localTime.Date.AddSeconds(-1);
                    return new Range<DateTime>(s1, s2);
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private string _ShortMonthName(DateTime date)
        {
            return MonthNameHelper.LocalizedAbbrMonthName(date);
        }

        private string _MonthName(DateTime date)
        {
            // MonthNames is zero-based, hence Month - 1; the name is capitalized for use as a
            // title.
            return AppEnvironment.Value.SystemCulture.DateTimeFormat.MonthNames[date.Month - 1].Capitalize();
        }

        /// <summary>
        /// Returns the largest column total across the given sequences, summed index by index. For
        /// example, Y values [1, 2] and [3] give totals 4 and 2, so the result is 4. An empty input
        /// gives 0.
        /// </summary>
        private static decimal _CalculateMax(IEnumerable<Sequence> sequences)
        {
            Check.That<PreCondition>().WithId("150112162032").IsNotNull(sequences);

            if (sequences.IsEmpty())
            {
                return 0;
            }

            // The longest sequence sets how many indexes are summed; shorter sequences add 0 past
            // their end through ElementAtOrDefault.
            Sequence longest = sequences.OrderByDescending(s => s.YValues.Count).First();

            decimal maxSum = 0;
            for (int i = 0; i < longest.YValues.Count; ++i)
            {
                decimal sum = 0;
                foreach (Sequence seq in sequences)
                {
                    decimal value = seq.YValues.ElementAtOrDefault(i);
                    sum += value;
                }

                // maxSum starts at 0, so if every total is negative the result is 0.
                maxSum = Math.Max(maxSum, sum);
            }

            return maxSum;
        }

        /// <summary>
        /// Gas sequences use GasCost, and ConsumedElectricity and VmcElectricity use
        /// ElectricityCost. Missing settings or a missing cost give a factor of 0. Other energies,
        /// such as ProducedSolar, are not passed to Transform.
        /// </summary>
        private void _TransformToCurrency(IEnumerable<Sequence> seqList, string gatewayId)
        {
            ConsumptionSettings settings = Database.Value.ConsumptionSettings.TryGet(gatewayId);

            foreach (Sequence seq in seqList)
            {
                if (m_energy == eEnergy.ConsumedGas)
                {
                    if (settings is null)
                    {
                        seq.Transform(0);
                    }
                    else
                    {
                        seq.Transform((decimal)settings.GasCost.ValueOrDefault());
                    }
                }

                if (m_energy == eEnergy.ConsumedElectricity || m_energy == eEnergy.VmcElectricity)
                {
                    if (settings is null)
                    {
                        seq.Transform(0);
                    }
                    else
                    {
                        seq.Transform((decimal)settings.ElectricityCost.ValueOrDefault());
                    }
                }
            }
        }

        /// <summary>
        /// Kind rules for API versions below 8. Every energy except ProducedSolar adds RoomTemp,
        /// and a plant with HasSlp adds DhwResistorElec. The plant-type branch then adds the
        /// energy's own kinds.
        /// </summary>
        private IEnumerable<eSequenceKind> _SequenceKinds(PlantFeatures features)
        {
            if (m_energy != eEnergy.ProducedSolar)
            {
                yield return eSequenceKind.RoomTemp;
            }

            if (features.HasSlp.ValueOrDefault())
            {
                yield return eSequenceKind.DhwResistorElec;
            }

            // In hybrid systems gas and electricity select the same kinds. Dhw is left out only
            // when DHW is hidden and no DHW boiler is present.
            if (features.IsHybridSystem)
            {
                switch (m_energy)
                {
                    case eEnergy.ConsumedGas:
                    case eEnergy.ConsumedElectricity:
                        if (!features.IsDhwHidden.ValueOrDefault())
                        {
                            yield return eSequenceKind.DhwHeatingPumpElec;
                        }

                        yield return eSequenceKind.ChHeatingPumpElec;

                        if (features.IsDhwHidden.ValueOrDefault() && !features.IsDhwBoilerPresent.ValueOrDefault())
                        {
                            break;
                        }

                        yield return eSequenceKind.Dhw;

                        break;
                    case eEnergy.ProducedSolar:

                        if (features.HasSolar)
                        {
                            yield return eSequenceKind.Solar;
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else if (features.IsHpSystem)
            {
                // Heat pump systems handle electricity, solar and VmcElectricity; ConsumedGas
                // throws here.
                switch (m_energy)
                {
                    case eEnergy.ConsumedElectricity:
                        yield return eSequenceKind.Ch;

                        if (features.IsDhwHidden.ValueOrDefault() && !features.IsDhwBoilerPresent.ValueOrDefault())
                        {
                            break;
                        }

                        yield return eSequenceKind.Dhw;

                        break;
                    case eEnergy.ProducedSolar:

                        if (features.HasSolar)
                        {
                            yield return eSequenceKind.Solar;
                        }

                        break;
                    case eEnergy.VmcElectricity:

                        if (features.HasVmc)
                        {
                            yield return eSequenceKind.ChVmcElec;
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                // Other plants: gas shows Ch plus Dhw unless DHW is hidden, electricity shows only
                // cooling, and only when the data item service reports that cooling is supported.
                switch (m_energy)
                {
                    case eEnergy.ConsumedGas:
                        yield return eSequenceKind.Ch;

                        if (features.IsDhwHidden.ValueOrDefault())
                        {
                            break;
                        }

                        yield return eSequenceKind.Dhw;

                        break;
                    case eEnergy.ConsumedElectricity:

                        if (_IsCoolingSupported(features.GatewayId))
                        {
                            yield return eSequenceKind.Cool;
                        }

                        break;
                    case eEnergy.ProducedSolar:

                        if (features.HasSolar)
                        {
                            yield return eSequenceKind.Solar;
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Kind rules for API version 8 and newer. They classify the plant with HpCascadeHelper
        /// instead of the IsHybridSystem and IsHpSystem flags.
        /// </summary>
        private IEnumerable<eSequenceKind> _SequenceKindsApi8(PlantFeatures features)
        {
            if (m_energy != eEnergy.ProducedSolar)
            {
                yield return eSequenceKind.RoomTemp;
            }

            if (features.HasSlp.ValueOrDefault())
            {
                yield return eSequenceKind.DhwResistorElec;
            }

            if (HpCascadeHelper.IsHybridSystemForConsumptions(features))
            {
                // In hybrid systems gas adds ChBoilerGas only when DHW is visible and always adds
                // ChHeatingPumpElec. Electricity uses only the aggregated ChHpResAggr kind, and
                // VmcElectricity throws.
                switch (m_energy)
                {
                    case eEnergy.ConsumedGas:
                        if (!features.IsDhwHidden.ValueOrDefault())
                        {
                            yield return eSequenceKind.ChBoilerGas;
                        }

                        yield return eSequenceKind.ChHeatingPumpElec;

                        if (features.IsDhwHidden.ValueOrDefault() && !features.IsDhwBoilerPresent.ValueOrDefault())
                        {
                            break;
                        }

                        yield return eSequenceKind.Dhw;

                        break;
                    case eEnergy.ConsumedElectricity:
                        yield return eSequenceKind.ChHpResAggr;
                        break;
                    case eEnergy.ProducedSolar:

                        if (features.HasSolar)
                        {
                            yield return eSequenceKind.Solar;
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else if (HpCascadeHelper.IsHpSystemForConsumptions(features))
            {
                // Heat pumps on the newer API always show Dhw with ChHpResAggr, without the
                // hidden-DHW check used elsewhere.
                switch (m_energy)
                {
                    case eEnergy.ConsumedElectricity:
                        yield return eSequenceKind.ChHpResAggr;
                        yield return eSequenceKind.Dhw;
                        break;
                    case eEnergy.ProducedSolar:

                        if (features.HasSolar)
                        {
                            yield return eSequenceKind.Solar;
                        }

                        break;
                    case eEnergy.VmcElectricity:

                        if (features.HasVmc)
                        {
                            yield return eSequenceKind.ChVmcElec;
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                switch (m_energy)
                {
                    case eEnergy.ConsumedGas:
                        yield return eSequenceKind.Ch;

                        if (features.IsDhwHidden.ValueOrDefault())
                        {
                            break;
                        }

                        yield return eSequenceKind.Dhw;

                        break;
                    case eEnergy.ConsumedElectricity:

                        if (_IsCoolingSupported(features.GatewayId))
                        {
                            yield return eSequenceKind.Cool;
                        }

                        break;
                    case eEnergy.ProducedSolar:

                        if (features.HasSolar)
                        {
                            yield return eSequenceKind.Solar;
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private bool _IsCoolingSupported(string gatewayId)
        {
            return DataItemService.Value.IsCoolingSupported(gatewayId);
        }

        /// <summary>
        /// Ignores a request for the mode already shown, and Currency when the last refresh found
        /// it unavailable; otherwise it switches and rebuilds.
        /// </summary>
        private void _SwitchMode(eViewMode obj)
        {
            if (ViewMode.Value == obj)
            {
                return;
            }

            if (obj == eViewMode.Currency && !CanSwitchToCurrencyView.Value)
            {
                return;
            }

            ViewMode.Value = obj;

            Refresh();
        }

        /// <summary>
        /// Ignores the period already shown. Otherwise it updates m_period and m_seqPeriod together
        /// so the x labels match, then rebuilds.
        /// </summary>
        private void _SwitchPeriod(eChartPeriod obj)
        {
            if (m_period == obj)
            {
                return;
            }

            m_period = obj;

            m_seqPeriod = m_period.Map().To<eSequencePeriod>();

            Refresh();
        }

        /// <summary>
        /// The context is stored first so that the refreshes triggered by SwitchPeriod and
        /// GoPrevious already use tutorial sequences. SwitchPeriod does nothing when Year is
        /// already shown, so the final Refresh makes sure the chart is rebuilt.
        /// </summary>
        public void EnterTutorialMode()
        {
            m_tutorialMode = new TutorialContext
            {
                WasCurrentDataVisible = IsCurrentDataVisible.Value,
                PreviousChartPeriod = m_period,
            };

            SwitchPeriod.Execute(eChartPeriod.Year);
            GoPrevious.Execute();

            Refresh();
        }

        /// <summary>
        /// Must follow EnterTutorialMode, since m_tutorialMode is dereferenced without a null
        /// check. Visibility and period are restored while the context is still set, and the last
        /// Refresh after clearing it reloads database sequences.
        /// </summary>
        public void ExitTutorialMode()
        {
            if (m_tutorialMode.WasCurrentDataVisible)
            {
                GoNext.Execute();
            }

            SwitchPeriod.Execute(m_tutorialMode.PreviousChartPeriod);

            m_tutorialMode = null;

            Refresh();
        }

        /// <summary>
        /// State saved on entering tutorial mode and restored on exit: whether the current period
        /// was shown, and which chart period was active.
        /// </summary>
        private class TutorialContext
        {
            public bool WasCurrentDataVisible { get; set; }
            public eChartPeriod PreviousChartPeriod { get; internal set; }
        }
    }
}
