/*
 * Prepares stacked energy charts for the current gateway's plant. Refresh loads the sequences for
 * CurrentPeriod, keeps those matching ActiveChart via _Filter, derives the x range from the
 * longest sequence (or from plant local time when there is no data), right-aligns every series
 * into a fixed column count with _Normalize, takes the rounded largest column sum as YMax and
 * builds the axis labels. The two registered commands only change CurrentPeriod, so Refresh must
 * run afterwards for the outputs to follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Presentation.Reports
{
    /// <summary>View-Model für den Anzeigiert-Schirm.</summary>
    public class ChartViewModel : ViewModelBase<eChartCmdId>, IChartViewModel
    {
        #region Constructors/Destructors

        /// <summary>Ctor.</summary>
        public ChartViewModel(IAppEnvironment appEnvironment, IDatabase database, ReadOnlyAppState appState, IClock clock)
        {
            // All four dependencies are required, because the later methods dereference them
            // without further checks.
            Check.That <PreCondition>()
                    .WithId("150112150627").IsNotNull(appEnvironment)
                    .WithId("150112150917").IsNotNull(database)
                    .WithId("150112153222").IsNotNull(appState)
                    .WithId("150119135123").IsNotNull(clock);

            m_appEnvironment = appEnvironment;
            m_database = database;
            m_appState = appState;
            m_clock = clock;

            // Starting period that Refresh uses until SetCurrentPeriod or RotateChart changes it.
            CurrentPeriod = eSequencePeriod.Last12Months;

            // Register all commands.
            Commands.Register(_CreateSetCurrentPeriodCommand());
            // Each id can be registered only once, since CommandRegistry adds to a dictionary and
            // a duplicate id throws.
            Commands.Register(_CreateRotateChartCommand());
        }

        #region Methods

        /// <summary>Liefert einen Befehl, um die aktuelle Periode zu ändern.</summary>
        /// <returns>Liefert immer eine gültige Instanz.</returns>
        private ICommand <eChartCmdId> _CreateRotateChartCommand()
        {
            // Ignores its arguments and advances CurrentPeriod to the next entry of m_periods; it
            // does not call Refresh.
            ICommand <eChartCmdId> command = new RelayCommand <eChartCmdId>
                (
                    eChartCmdId.RotateChart,
                    executeFunc: (token, objects) => CurrentPeriod = _RotatePeriod()
                );

            return command;
        }

        /// <summary>Liefert einen Befehl, um die aktuelle Periode zu ändern.</summary>
        /// <returns>Liefert immer eine gültige Instanz.</returns>
        private ICommand <eChartCmdId> _CreateSetCurrentPeriodCommand()
        {
            // Expects the new eSequencePeriod as the first argument; an empty argument array
            // throws IndexOutOfRangeException, and a value of another type throws
            // InvalidCastException.
            ICommand <eChartCmdId> command = new RelayCommand <eChartCmdId>
                (
                    eChartCmdId.SetCurrentPeriod,
                    executeFunc: (token, objects) => CurrentPeriod = (eSequencePeriod)objects[0]
                );

            return command;
        }

        /// <summary>
        /// Returns the height of the tallest stacked column: for each index it sums the values of
        /// all sequences at that index and keeps the largest sum. For example, sequences [1, 2] and
        /// [3] give column sums 4 and 2, so the result is 4. Because result starts at 0, it is
        /// never negative.
        /// </summary>
        private static decimal _CalculateMax(IEnumerable <Sequence> sequences)
        {
            Check.That <PreCondition>()
                    .WithId("150112162032").IsNotNull(sequences)
                    .WithId("150112162047").IsNotNull(sequences.Any());

            // The longest sequence sets how many column indices are summed.
            Sequence maxRows = sequences.OrderByDescending(s => s.YValues.Count).First();

            decimal result = 0m;
            for (int i = 0; i < maxRows.YValues.Count; i++)
            {
                decimal sum = 0m;
                foreach (Sequence s in sequences)
                {
                    // A sequence shorter than the current index adds 0, so here the series are
                    // aligned from their first value.
                    decimal y = s.YValues.ElementAtOrDefault(i);
                    sum += y;
                }

                result = Math.Max(result, sum);
            }

            return result;
        }

        /// <summary>
        /// Chooses which sequence kinds make up the chart for ActiveChart; the returned Where
        /// queries are evaluated only when the caller enumerates them.
        /// </summary>
        private IEnumerable <Sequence> _Filter(IEnumerable <Sequence> sequences)
        {
            switch (ActiveChart)
            {
                case eChartKind.Metering:

                    // The current gateway's plant data decides whether cooling values join the
                    // heating and hot water kinds.
                    var palntData = m_database.PlantData.Get(m_appState.CurrentGatewayId);

                    if (PlantModeHelper.IsCoolingSupported(palntData.PlantMode))
                    {
                        return sequences.Where(s => s.Kind == eSequenceKind.Ch || s.Kind == eSequenceKind.Dhw || s.Kind == eSequenceKind.Cool);
                    }

                    return sequences.Where(s => s.Kind == eSequenceKind.Ch || s.Kind == eSequenceKind.Dhw);

                case eChartKind.Solar:
                    return sequences.Where(s => s.Kind == eSequenceKind.Solar);

                // Same cooling rule as Metering, applied to the HeatingPumpElec kinds.
                case eChartKind.HybridElectric:

                    if (PlantModeHelper.IsCoolingSupported(m_database.PlantData.Get(m_appState.CurrentGatewayId).PlantMode))
                    {
                        return sequences.Where(s => s.Kind == eSequenceKind.ChHeatingPumpElec || s.Kind == eSequenceKind.DhwHeatingPumpElec || s.Kind == eSequenceKind.Cool);
                    }

                    return sequences.Where(s => s.Kind == eSequenceKind.ChHeatingPumpElec || s.Kind == eSequenceKind.DhwHeatingPumpElec);

                // Gas charts never include the cooling kind.
                case eChartKind.HybridGas:
                    return sequences.Where(s => s.Kind == eSequenceKind.ChBoilerGas || s.Kind == eSequenceKind.DhwBoilerGas);

                default:
                    // Any other chart kind throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Recomputes IsEmpty, YValues, YMax, the x range and all labels from the database for the
        /// current gateway; CurrentPeriod and ActiveChart must be set before the call.
        /// </summary>
        public override void Refresh()
        {
            Plant plant = m_database.Plants.Get(m_appState.CurrentGatewayId);
            // Sorted longest first, so FirstOrDefault returns the sequence with the most values,
            // which anchors the x range.
            IOrderedEnumerable <Sequence> sequences = _Filter(m_database.Sequences.Where(m_appState.CurrentGatewayId, CurrentPeriod))
                    .OrderByDescending(x => x.YValues.Count);

            Sequence maxRows = sequences.FirstOrDefault();
            List <string> xLabels = new List <string>();
            DateTime minXValue;

            // There is either no matching sequence or the longest one has no values, so the empty
            // state is shown and the range is counted back from the plant's local time instead of
            // from data.
            if (maxRows == null || maxRows.YValues.IsEmpty())
            {
                IsEmpty = true;
                // The same static read-only instance is reused for every empty refresh.
                YValues = ms_emptyYValues;
                DateTime now = plant.LocalTime(m_clock);
                switch (CurrentPeriod)
                {
                    case eSequencePeriod.Last24Hours:
                        now = now.RoundToHours();

                        // der erste Balken auf dem Schirm muss gerade Stunde anzeigen
                        if (now.TimeOfDay.Hours % 2 != 0)
                        {
                            // die vorherige gerade Stunde
                            now = now.AddHours(-1);
                        }
                        // Twelve two-hour columns place the first and last bar 22 hours apart. For
                        // example, a rounded hour of 15 becomes 14, so minXValue is 16:00 the day
                        // before and the labels read 16 and 14.
                        minXValue = now.AddHours(-22);
                        break;

                    case eSequencePeriod.Last7Days:
                        // Day and month ranges are counted back one whole period from now.
                        minXValue = now.AddDays(-7);
                        break;

                    case eSequencePeriod.Last30Days:
                        minXValue = now.AddDays(-30);
                        break;

                    case eSequencePeriod.Last12Months:
                        minXValue = now.AddMonths(-12);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                // With data, minXValue is the x of the first padded column: FirstXValue shifted
                // back by the columns the longest series lacks.
                IsEmpty = false;
                switch (CurrentPeriod)
                {
                    case eSequencePeriod.Last24Hours:
                        // Each column covers two hours: 10 values give -24 + 20 = -4 hours, two
                        // empty columns before the data, while 12 values give no shift.
                        minXValue = maxRows.FirstXValue.AddHours(-24 + maxRows.YValues.Count*2);
                        break;

                    case eSequencePeriod.Last7Days:
                        // Each column covers one day, so 7 values give no shift.
                        minXValue = maxRows.FirstXValue.AddDays(-7 + maxRows.YValues.Count);
                        break;

                    case eSequencePeriod.Last30Days:
                        // Each column covers two days: 15 values give no shift, while 10 values
                        // shift back 10 days.
                        minXValue = maxRows.FirstXValue.AddDays(-30 + maxRows.YValues.Count*2);
                        break;

                    case eSequencePeriod.Last12Months:
                        minXValue = maxRows.FirstXValue.AddMonths(-12 + maxRows.YValues.Count);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Keyed by kind, so each kind may occur only once; a second sequence of the same
                // kind makes ToDictionary throw ArgumentException.
                Dictionary <eSequenceKind, IList <decimal>> dictionary = sequences.ToDictionary(s => s.Kind, s => s.YValues);
                // Rounded with precision that depends on magnitude, so a maximum of 12.4 becomes
                // 12.
                YMax = MeteringDataHelper.Round(_CalculateMax(sequences));
                YValues = _Normalize(dictionary);
            }

            // Builds the x-axis labels by walking forward from minXValue in steps that match the
            // column layout of each period.
            switch (CurrentPeriod)
            {
                case eSequencePeriod.Last24Hours:
                    // Only the first and last bar hours are labeled, each as two digits.
                    LeftLabel = minXValue.Hour.ToString("00");
                    minXValue = minXValue.AddHours(22);
                    RightLabel = minXValue.Hour.ToString("00");
                    xLabels.Add(LeftLabel);
                    xLabels.Add(RightLabel);
                    break;

                case eSequencePeriod.Last7Days:
                    for (int i = 0; i < 7; i++)
                    {
                        // For Chinese (ZH) the third character of the full day name is used, and
                        // otherwise the capitalized first letter of the abbreviated name; this
                        // gives one label per day for seven days.
                        string dayOfWeek2 = m_appEnvironment.SystemCulture.TwoLetterISOLanguageName.ToUpper() == "ZH" 
                            ? m_appEnvironment.SystemCulture.DateTimeFormat.DayNames[(int)minXValue.DayOfWeek].Substring(2, 1) 
                            : m_appEnvironment.SystemCulture.DateTimeFormat.AbbreviatedDayNames[(int)minXValue.DayOfWeek].Substring(0, 1).Capitalize();

                        xLabels.Add(dayOfWeek2);
                        minXValue = minXValue.AddDays(1);
                    }
                    // Weekly charts use only per-day labels, so the side labels are cleared.
                    LeftLabel = null;
                    RightLabel = null;
                    break;

                case eSequencePeriod.Last30Days:
                    // Month abbreviations frame the chart, while the x labels give the day numbers
                    // of the first date and of the date 29 days later.
                    LeftLabel = _AbbrMonth(minXValue);
                    xLabels.Add(minXValue.Day.ToString());
                    minXValue = minXValue.AddDays(29);
                    xLabels.Add(minXValue.Day.ToString());
                    RightLabel = _AbbrMonth(minXValue);
                    break;

                case eSequencePeriod.Last12Months:
                    // Side labels show two-digit years, and the x labels show the first month and
                    // the month eleven later, which spans twelve monthly columns.
                    LeftLabel = _AbbrYear(minXValue);
                    xLabels.Add(_AbbrMonth(minXValue));

                    minXValue = minXValue.AddMonths(11);
                    xLabels.Add(_AbbrMonth(minXValue));
                    RightLabel = _AbbrYear(minXValue);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The label list is exposed as a read-only wrapper.
            XLabels = xLabels.AsReadOnly();
        }

        /// <summary>
        /// Right-aligns each series into the period's fixed column count by padding zeros on the
        /// left, so the latest value lands in the last column. For example, Last7Days with [5, 6,
        /// 7] gives [0, 0, 0, 0, 5, 6, 7]. A series longer than the column count is copied whole,
        /// because the first loop does not run and the second indexes it from 0.
        /// </summary>
        private Dictionary <eSequenceKind, IList <decimal>> _Normalize(ICollection <KeyValuePair <eSequenceKind, IList <decimal>>> dictionary)
        {
            var result = new Dictionary <eSequenceKind, IList <decimal>>(dictionary.Count);
            foreach (KeyValuePair <eSequenceKind, IList <decimal>> pair in dictionary)
            {
                int columns;
                // Column counts per period are 12 two-hour bars, 7 days, 15 two-day bars and 12
                // months, matching the offsets Refresh uses for minXValue.
                switch (CurrentPeriod)
                {
                    case eSequencePeriod.Last24Hours:
                        columns = 12;
                        break;

                    case eSequencePeriod.Last7Days:
                        columns = 7;
                        break;

                    case eSequencePeriod.Last30Days:
                        columns = 15;
                        break;

                    case eSequencePeriod.Last12Months:
                        columns = 12;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                var newValues = new List <decimal>(columns);
                for (int i = 0; i < columns - pair.Value.Count; i++)
                {
                    newValues.Add(0);
                }

                for (int i = columns - pair.Value.Count; i < columns; i++)
                {
                    // Output column i takes source index i - (columns - count), which is 0 at the
                    // first column that is not padding.
                    newValues.Add(pair.Value[i - columns + pair.Value.Count]);
                }
                result.Add(pair.Key, newValues);
            }

            return result;
        }

        /// <summary>Rotiert den Wert von <see cref="CurrentPeriod"/> um eine Periode weiter.</summary>
        /// <returns>Liefert immer einen gültigen Wert.</returns>
        private eSequencePeriod _RotatePeriod()
        {
            // The order of m_periods defines the rotation. After Last12Months it wraps to
            // Last24Hours, and a period missing from the list gives IndexOf -1, which also lands
            // on Last24Hours.
            int index = m_periods.IndexOf(CurrentPeriod);
            index++;
            if (index >= m_periods.Count)
            {
                index = 0;
            }

            return m_periods[index];
        }

        /// <summary>Liefert den abgekuerzten Monat-Namen.</summary>
        /// <returns>Liefert immer einen gültigen Wert.</returns>
        private string _AbbrMonth(DateTime date)
        {
            // For Chinese (ZH) cultures the culture's own abbreviated month name is used instead
            // of a cut of the full name.
            if (m_appEnvironment.SystemCulture.TwoLetterISOLanguageName.ToUpper() == "ZH")
            {
                return m_appEnvironment.SystemCulture.DateTimeFormat.GetAbbreviatedMonthName(date.Month);
            }
            // Takes up to the first three letters of the full month name.
            string monthName = m_appEnvironment.SystemCulture.DateTimeFormat.MonthNames[date.Month - 1];
            // Math.Min keeps Substring in range for month names shorter than three characters.
            return monthName.Substring(0, Math.Min(3, monthName.Length)).Capitalize();
        }

        /// <summary>Liefert den abgekuerzten Jahr-Namen.</summary>
        /// <returns>Liefert immer einen gültigen Wert.</returns>
        private static string _AbbrYear(DateTime date)
        {
            // The year is padded to four digits before the last two are taken, so year 987 yields
            // '87.
            string result = date.Year.ToString("0000").Substring(2, 2);
            return '\'' + result;
        }

        #endregion Methods

        #endregion Constructors/Destructors

        #region Properties

        /// <summary>Die ausgewählte Periode.</summary>
        public eSequencePeriod CurrentPeriod { get; protected set; }

        /// <summary>Die Textbeschriftung der X-Achse.</summary>
        public IList <string> XLabels { get; protected set; }

        /// <summary>Die X-y Werte aller Diagramme.</summary>
        public IDictionary <eSequenceKind, IList <decimal>> YValues { get; protected set; }

        /// <summary>Soll die Nachricht 'Keine Daten' angezeigt werden?</summary>
        public bool IsEmpty { get; private set; }

        /// <summary>Die Maßeinheit der Y-Achse.</summary>
        public string UnitOfMeasure => "kWh";

        /// <summary>
        /// The rounded largest stacked column sum, which is updated only when Refresh finds data.
        /// </summary>
        public decimal YMax { get; private set; }

        /// <summary>
        /// Read by _Filter during Refresh, so a change takes effect only at the next Refresh.
        /// </summary>
        public eChartKind ActiveChart { get; set; }

        /// <summary>
        /// Both side labels are null for Last7Days.
        /// </summary>
        public string LeftLabel { get; private set; }

        public string RightLabel { get; private set; }

        /// <summary>
        /// Computed on every get from the current gateway's plant features: hybrid systems get the
        /// two hybrid kinds instead of Metering, and Solar is appended when the plant has solar, so
        /// the list holds at most three entries.
        /// </summary>
        public IList <eChartKind> SupportedChartKinds
        {
            get
            {
                var result = new List <eChartKind>(4);

                if (m_database.PlantFeatures.Get(m_appState.CurrentGatewayId).IsHybridSystem)
                {
                    result.Add(eChartKind.HybridElectric);
                    result.Add(eChartKind.HybridGas);
                }
                else
                {
                    result.Add(eChartKind.Metering);
                }

                if (m_database.PlantFeatures.Get(m_appState.CurrentGatewayId).HasSolar)
                {
                    result.Add(eChartKind.Solar);
                }

                return result;
            }
        }

        #endregion Properties

        #region Fields

        private readonly IAppEnvironment m_appEnvironment;
        private readonly IDatabase m_database;
        private readonly ReadOnlyAppState m_appState;
        private readonly IClock m_clock;
        /// <summary>
        /// The period order that _RotatePeriod cycles through.
        /// </summary>
        private readonly List <eSequencePeriod> m_periods = new List <eSequencePeriod>
        {
            eSequencePeriod.Last24Hours,
            eSequencePeriod.Last7Days,
            eSequencePeriod.Last30Days,
            eSequencePeriod.Last12Months
        };

        /// <summary>
        /// The empty YValues used when there is no data, shared by all instances.
        /// </summary>
        private static readonly IDictionary <eSequenceKind, IList <decimal>> ms_emptyYValues = UtilsLite.Extensions.DictionaryEx.AsReadOnly(new Dictionary <eSequenceKind, IList <decimal>>
            ());

        #endregion Fields
    }
}
