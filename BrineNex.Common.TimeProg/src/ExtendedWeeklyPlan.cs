/*
 * Holds a week of heating switch points per weekday and converts between them and the slice-based
 * WeeklyPlan. FromWeeklyPlan turns each slice's start into a Switch, storing either the raw
 * temperature id or, in other modes, the temperature in tenths of a degree. ToWeeklyPlan first
 * gives days that lack a midnight switch one from an earlier day, then rebuilds slices in which
 * each switch lasts until the next one or until 24:00. Compact groups the days whose switch sets
 * are equal regardless of order. Each nested DailyPlan learns its weekday from its key in Days,
 * and the Days getter re-applies it on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

// ReSharper disable once CheckNamespace
namespace BrineNex.Common.TimeProg
{
    public class ExtendedWeeklyPlan : DiagnosableObject
    {
        /// <summary>
        /// Keyed by weekday; each value's own DayOfWeek is taken from this key through the Days
        /// getter, so the key and the stored day must agree.
        /// </summary>
        private Dictionary<DayOfWeek, DailyPlan> m_days;

        public ExtendedWeeklyPlan()
        {
            Days = new Dictionary<DayOfWeek, DailyPlan>();
        }

        public PilotExtras PilotExtras { get; set; }
        public bool MidnightBlocked { get; set; }
        public int MaxDailySwitches { get; set; }
        public eTimeProgMode Mode { get; set; }
        public decimal TempTick { get; set; }
        public Range<decimal> TempRange { get; set; }

        public Dictionary<DayOfWeek, DailyPlan> Days
        {
            get
            {
                // Runs on every read, not only after deserialization, so any DailyPlan already in
                // the dictionary is given its key as its day before a caller uses it.
                if (m_days != null)
                {
                    // Seems like JSON-NET bypasses constructor
                    m_days.Each(x => x.Value.DayOfWeek.TryInitialize(x.Key));
                }
                return m_days;
            }
            set { m_days = value; }
        }

        /// <summary>
        /// Usually Monday
        /// </summary>
        public List<DailyPlan> GetDays(DayOfWeek firstDayOfWeek)
        {
            var mapper = new DayOfWeekMapper(firstDayOfWeek, 1);
            // Sorts by the mapper's value for each plan's stored day, so the list starts from
            // firstDayOfWeek rather than following enum order, where Sunday is 0.
            return Days.Values.OrderBy(x => mapper.MappedValue((DayOfWeek) x.DayOfWeek)).ToList();
        }

        public static ExtendedWeeklyPlan FromWeeklyPlan(WeeklyPlan source)
        {
            Check.That<PreCondition>().WithId("171110115704").IsNotNull(source);

            // MidnightBlocked comes from DefaultSettings, not from the source plan.
            var extended = new ExtendedWeeklyPlan
            {
                MaxDailySwitches = source.MaxDailySwitches,
                Mode = source.Mode,
                TempTick = source.TempTick,
                PilotExtras = source.PilotExtras?.Clone(),
                MidnightBlocked = ExtendedWeeklyPlan.DefaultSettings.IsMidnightBlocked,
            };

            // In TempRange mode the range runs from the source's BaseTemp up to the temperature of
            // its highest allowed id; Max throws if the id list is empty.
            if (source.Mode == eTimeProgMode.TempRange)
            {
                var max = source.AllowedTemperatureIds.Max();

                var maxTemp = source.Convert.FromId(max);

                extended.TempRange = new Range<decimal>(source.BaseTemp, maxTemp);
            }

            foreach (var dayPlanRow in source.DailyPlans(DayOfWeek.Monday))
            {
                var dailyPlan = extended.Days.GetValueOrAdd(dayPlanRow.Key, () => new DailyPlan());

                foreach (var daySlice in dayPlanRow.Value.Slices)
                {
                    // ComfortOrReduced keeps the slice's temperature id as it is; any other mode
                    // stores the converted temperature in tenths, truncated by the int cast, so
                    // 21.57 becomes 215.
                    if (source.Mode == eTimeProgMode.ComfortOrReduced)
                    {
                        dailyPlan.Add(new Switch(daySlice.LowerBound, daySlice.TemperatureId));
                    }
                    else
                    {
                        var tenthOfDegreesOrRegime = (int)(source.Convert.FromId(daySlice.TemperatureId) * 10.0m);
                        dailyPlan.Add(new Switch(daySlice.LowerBound, tenthOfDegreesOrRegime));
                    }
                }
            }

            // A plan added by GetValueOrAdd only gets its weekday on a later Days read, so this
            // line also covers the plan added last.
            extended.Days.Each(x => x.Value.DayOfWeek.TryInitialize(x.Key));
            var result = extended.RemoveRedundantSwitches();

            return result;
        }

        public ExtendedWeeklyPlan RemoveRedundantSwitches()
        {
            return this;
        }

        /// <summary>
        /// bind past day's last value to Zero (i.e. midnight of current day)
        /// </summary>
        public ExtendedWeeklyPlan EnsureAtLeastOneSwitchPerDay()
        {
            // Days are walked by the enum value of their stored weekday (Sunday first). Each plan
            // is changed in place, so a day that receives a switch here already counts as
            // non-empty for the days after it.
            var switchLists = Days.Values
                .OrderBy(x => x.DayOfWeek.Value)
                .ToList();

            foreach (var switchList in switchLists)
            {
                var allSwitchesOfDay = switchList.OrderBy(x => x.Time).ToList();

                // No switches on current day, add one from the past day
                if (allSwitchesOfDay.IsEmpty() || allSwitchesOfDay.First().Time > TimeSpan.Zero)
                {
                    // find last Switch of past day
                    var pastDays = switchLists.PreviousDays(switchList).Where(x => x.Any());
                    // Only the first day that PreviousDays yields with any switch is used. Its
                    // latest switch is inserted at 00:00, so the day opens with the value still in
                    // force from before midnight: a previous day whose last switch is 180 gives
                    // this day a 00:00 switch of 180. If no earlier day has a switch, nothing is
                    // inserted.
                    foreach (var dailyPlan in pastDays)
                    {
                        var pastDaySwitch = dailyPlan.OrderBy(x => x.Time).Last();
                        switchList.Insert(0, new Switch(TimeSpan.Zero, pastDaySwitch.TenthOfDegreesOrRegime));
                        break;
                    }
                }
            }

            return this;
        }


        public WeeklyPlan ToWeeklyPlan()
        {
            // Changes this plan before converting it. Days without a switch at midnight get one
            // copied from an earlier day, and the assertion below depends on that; a day that is
            // still empty fails it.
            EnsureAtLeastOneSwitchPerDay();

            var result = new WeeklyPlan();
            // Only TempRange builds the result from the TempRange bounds and TempTick, so
            // TempRange must be set in that mode.
            if (Mode == eTimeProgMode.TempRange)
            {
                result = new WeeklyPlan(this.TempRange.LowerBound, this.TempRange.UpperBound, this.TempTick);
            }

            result.PilotExtras = this.PilotExtras?.Clone();
            result.MaxDailySwitches = MaxDailySwitches;
            result.IsExtended = true; // True because this is an extended plan

            // Each switch becomes a slice from its time to the next switch's time, and the last
            // one runs to 24:00. For example, switches at 00:00, 06:00 and 22:00 give
            // [00:00,06:00), [06:00,22:00) and [22:00,24:00).
            foreach (var dailyPlan in Days.Values)
            {
                var orderedSwitches = dailyPlan.OrderBy(x => x.Time).ToList();
                Check.That<Assertion>().WithId("171110155830").IsTrue(orderedSwitches.Count >= 1);
                var resultDailyPlan = result[(DayOfWeek) dailyPlan.DayOfWeek];

                var lastSwitch = orderedSwitches.Last();

                var index = -1;
                foreach (var switchRow in orderedSwitches)
                {
                    index++;

                    // Compile last switch to next day's zero, i.e. end
                    if (switchRow == lastSwitch)
                    {
                        var temp = switchRow.TenthOfDegreesOrRegime;
                        // Stored tenths are turned back into an id, so 215 becomes ToId(21.5);
                        // other modes pass the stored number through unchanged.
                        if (Mode == eTimeProgMode.TempRange)
                        {
                            var x = switchRow.TenthOfDegreesOrRegime;
                            temp = result.Convert.ToId(x / 10.0m);
                        }

                        resultDailyPlan.Add(switchRow.Time, TimeSpan.FromHours(24), temp);
                        continue;
                    }

                    var nextSwitch = orderedSwitches[index + 1];
                    var temp2 = switchRow.TenthOfDegreesOrRegime;
                    if (Mode == eTimeProgMode.TempRange)
                    {
                        var x = switchRow.TenthOfDegreesOrRegime;
                        temp2 = result.Convert.ToId(x / 10.0m);
                    }

                    resultDailyPlan.Add(switchRow.Time, nextSwitch.Time, temp2);
                }
            }

            return result;
        }

        /// <summary>
        /// Days with equal switch sets share one key, so the result maps each distinct schedule to
        /// every weekday that uses it.
        /// </summary>
        public Dictionary<SwitchList, List<DayOfWeek>> Compact()
        {
            RemoveRedundantSwitches();

            var result = new Dictionary<SwitchList, List<DayOfWeek>>();
            foreach (var dailyPlan in Days.Values)
            {
                var switchList = new SwitchList(dailyPlan);
                result.GetValueOrAdd(switchList, () => new List<DayOfWeek>()).Add((DayOfWeek)dailyPlan.DayOfWeek);
            }

            return result;
        }

        /// <summary>
        /// Equals and GetHashCode both sort by time first, so two lists holding the same switches
        /// in a different order match and act as one dictionary key.
        /// </summary>
        public class SwitchList : List<Switch>
        {
            public SwitchList()
            {
            }

            public SwitchList(IEnumerable<Switch> list) : base(list)
            {
            }

            public override bool Equals(object obj)
            {
                // Any IEnumerable<Switch> can compare equal, not only another SwitchList; switches
                // match by value through Tuple equality.
                var other = obj as IEnumerable<Switch>;
                if (other == null)
                    return false;

                var result = this.OrderBy(x => x.Time).SequenceEqual(other.OrderBy(x => x.Time));
                return result;
            }

            public override int GetHashCode()
            {
                // unchecked lets the multiply by 397 wrap around instead of throwing when overflow
                // checking is on; an empty list hashes to 17.
                unchecked
                {
                    var hashCode = 17;
                    foreach (var switchItem in this.OrderBy(x => x.Time))
                    {
                        hashCode = (hashCode*397) ^ switchItem.Time.GetHashCode();
                        hashCode = (hashCode*397) ^ switchItem.TenthOfDegreesOrRegime.GetHashCode();
                    }

                    return hashCode;
                }
            }

            
        }


        /// <summary>
        /// The Tuple base gives value equality and hashing on time and value, which SwitchList's
        /// Equals and GetHashCode rely on.
        /// </summary>
        public class Switch : Tuple<TimeSpan, int>
        {
            public Switch(TimeSpan time, int tenthOfDegreesOrRegime)
                : base(time, tenthOfDegreesOrRegime)
            {
            }

            public TimeSpan Time { get { return this.Item1; } }
            public int TenthOfDegreesOrRegime { get { return this.Item2; } }
        }


        public class DailyPlan : List<Switch>
        {
            /// <summary>
            /// Holds the invalid weekday until the Days getter supplies the dictionary key.
            /// </summary>
            private readonly SettableOnce<DayOfWeek> m_dayOfWeek = new SettableOnce<DayOfWeek>(EnumHelper<DayOfWeek>.Invalid);

            public DailyPlan()
            {
            }

            public DailyPlan(IEnumerable<Switch> switches) : base(switches)
            {
            }

            public SettableOnce<DayOfWeek> DayOfWeek => m_dayOfWeek;
        }

        public static class DefaultSettings
        {
            public const bool IsMidnightBlocked = true;
        }
    }
}
