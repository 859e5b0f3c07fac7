/*
 * Converts between the day plans of a time program and the timebars the weekly editor shows, and
 * back again. TimebarConverter builds a Timebar of Quota values from a DailyPlan, in one of two
 * ways: two-state plans use the comfort and reduced temperatures passed in, and continuous plans
 * take each slice's temperature from the plan. ApplyTimebar writes a timebar back into a plan,
 * which the view model uses when it saves or matches scenarios. Quota converts to
 * SerializableQuota for state snapshots, and eRefreshReason decides how far a refresh may
 * overwrite what is on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Common.TimeProg;
using JetBrains.Annotations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Presentation.Heating
{
    public partial class WeeklyProgViewModel
    {
        /// <summary>
        /// A day split into quotas in time order. The percentages add up to exactly 1 and the start
        /// times are within the day and distinct.
        /// </summary>
        [CheckEquality]
        public class Timebar : IEnumerable<Quota>
        {
            /// <summary>
            /// Filled once in the constructor and never replaced, so a Timebar does not change
            /// after it is built; edits produce a new instance.
            /// </summary>
            [NotNull]
            [ItemNotNull]
            private readonly IList<Quota> m_quotas;

            /// <summary>
            /// The checks below each enumerate the sequence, so a lazy query, such as the Select
            /// passed by LoadState, runs once per check and again for the copy.
            /// </summary>
            public Timebar([NotNull] [ItemNotNull] IEnumerable<Quota> quotas)
            {
                // An empty sequence is rejected, and the sum must be exactly 1 in decimal. For
                // example, 0.5 + 0.5 passes, but three quotas of 0.33333 sum to 0.99999 and fail.
                Check.That<PreCondition>()
                    .WithId("191019154001")
                    .IsNotNullOrEmpty(quotas)
                    .WithId("191019155009")
                    .IsTrue(quotas.All(x => x != null))
                    .WithId("191019154017")
                    .IsTrue(quotas.All(x => x.TimeOfDay >= TimeSpan.Zero && x.TimeOfDay < TimeSpan.FromDays(1)))
                    .WithId("191019154108")
                    .IsTrue(quotas.Sum(x => x.Percentage) == 1)
                    .WithId("191019154137")
                    .IsTrue(quotas.Select(x => x.TimeOfDay).NotContainsDuplicates());

                // Taking an array copy keeps later changes to the caller's collection out of this
                // timebar.
                m_quotas = quotas.ToArray();
            }

            public override Boolean Equals(Object obj)
            {
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                if (obj == null)
                {
                    return false;
                }

                // The as-cast also accepts derived Timebar instances.
                var that = obj as Timebar;
                if (that == null)
                {
                    return false;
                }

                // Checking the counts first keeps the index loop below within both arrays.
                if (m_quotas.Count != that.m_quotas.Count)
                {
                    return false;
                }

                // Compares quotas in the same position, so the same quotas in a different order
                // are not equal.
                for (var i = m_quotas.Count; --i >= 0;)
                {
                    var quota = m_quotas[i];
                    var another = that.m_quotas[i];

                    // Quota equality compares all four values, so two timebars with the same
                    // slices but different temperatures are not equal.
                    if (!quota.Equals(another))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Combines the quota hashes in order, as Equals compares them in order, so equal
            /// timebars get equal hashes.
            /// </summary>
            public override Int32 GetHashCode()
            {
                unchecked
                {
                    // The unchecked block lets the multiplication by 397 wrap around instead of
                    // throwing on long timebars.
                    var hash = 17;
                    foreach (var quota in m_quotas)
                    {
                        // ReSharper disable once NonReadonlyMemberInGetHashCode
                        hash = hash * 397 ^ quota.GetHashCode();
                    }

                    return hash;
                }
            }

            public static Boolean operator ==(Timebar first, Timebar second)
            {
                if (ReferenceEquals(first, second))
                {
                    return true;
                }

                // Both operands are cast to Object so that the null test does not call this
                // operator again.
                if ((Object)first == null)
                {
                    return false;
                }

                if ((Object)second == null)
                {
                    return false;
                }

                // Equals handles the rest, so == and Equals never disagree.
                return first.Equals(second);
            }

            public static Boolean operator !=(Timebar first, Timebar second) => !(first == second);

            #region Implementation of IEnumerable<out Quota>

            /// <inheritdoc />
            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
            /// </returns>
            /// <filterpriority>1</filterpriority>
            public IEnumerator<Quota> GetEnumerator()
            {
                // Enumerates the internal array directly; callers can read the quotas but not
                // replace them.
                return m_quotas.GetEnumerator();
            }

            /// <inheritdoc />
            /// <summary>
            /// Returns an enumerator that iterates through a collection.
            /// </summary>
            /// <returns>
            /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
            /// </returns>
            /// <filterpriority>2</filterpriority>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion

            /// <summary>
            /// Returns a new timebar with the same slices; comfort quotas take comfortTemp and the
            /// others take reducedTemp.
            /// </summary>
            public Timebar ChangeTemperature(Decimal comfortTemp, Decimal reducedTemp)
            {
                // Sized to the quota count because every quota is mapped one to one.
                var list = new List<Quota>(m_quotas.Count);

                foreach (var quota1 in m_quotas)
                {
                    var quota2 = quota1.ChangeTemperature(comfortTemp, reducedTemp);
                    list.Add(quota2);
                }

                // The new timebar runs the constructor checks again; times and percentages are
                // unchanged, so they still pass.
                return new Timebar(list);
            }
        }

        /// <summary>
        /// Start time, share of the day in (0, 1], whether it is comfort, and its temperature.
        /// Equality is value equality through Tuple.
        /// </summary>
        public class Quota :
            Tuple<TimeSpan, Decimal, Boolean, Decimal>
        {
            /// <summary>
            /// Only the percentage is checked here; the time-of-day range, the sum and duplicate
            /// starts are checked by Timebar.
            /// </summary>
            public Quota(
                TimeSpan timeOfDay,
                Decimal percentage,
                Boolean isComfort,
                Decimal temperature)
                : base(
                    timeOfDay,
                    percentage,
                    isComfort,
                    temperature)
            {
                // ----------------------------------------------------------------------------
                // precondition(s)
                // ----------------------------------------------------------------------------
                Check.That<PreCondition>()
                    .WithId("191019153652")
                    .IsTrue(percentage > 0 && percentage <= 1);
                // ----------------------------------------------------------------------------
                // postcondition(s)
                // ----------------------------------------------------------------------------

                // ----------------------------------------------------------------------------
                // code
                // ----------------------------------------------------------------------------
            }

            // @formatter:off
            public TimeSpan TimeOfDay => Item1;
            public Decimal Percentage => Item2;
            public Boolean IsComfort => Item3;
            public Decimal Temperature => Item4;
            // @formatter:on

            public Quota ChangeTemperature(Decimal comfortTemp, Decimal reducedTemp)
            {
                // For example, with comfort 21 and reduced 16, a comfort quota takes 21 and any
                // other quota takes 16.
                var temperature = IsComfort ? comfortTemp : reducedTemp;

                var quota = new Quota(
                    TimeOfDay,
                    Percentage,
                    IsComfort,
                    temperature);

                return quota;
            }

            public SerializableQuota ToSerializableQuota()
            {
                // TotalMinutes is cast to Int32, which drops seconds: 06:30:45 is stored as 390.
                // The percentage is copied unchanged, so a restored day still sums to 1.
                var retval = new SerializableQuota
                {
                    Percentage = Percentage,
                    TimeOfDay = (Int32)TimeOfDay.TotalMinutes,
                    IsComfort = IsComfort,
                    Temperature = Temperature,
                };
                return retval;
            }
        }

        [StaticClass]
        public static class TimebarConverter
        {
            // ReSharper disable InconsistentNaming
            private const Decimal k_comfortThresholdMetric = 18.0M;
            /// <summary>
            /// Continuous slices at or above this temperature are shown as comfort; 64.4 °F equals
            /// 18 °C.
            /// </summary>
            private const Decimal k_comfortThresholdUsCustomary = 64.4M;
            /// <summary>
            /// Minutes in a day, used both to turn slice durations into shares and to turn shares
            /// back into durations.
            /// </summary>
            private const Decimal k_dayAsMinutes = 1440;
            // ReSharper restore InconsistentNaming

            public static Timebar FromDailyPlan(
                [NotNull] DailyPlan dailyPlan,
                Decimal comfortTemp,
                Decimal reducedTemp)
            {
                // --------------------------------------------------------------------------------
                // precondition(s)
                // --------------------------------------------------------------------------------
                Check.That<PreCondition>()
                    .WithId("191019171327")
                    .IsNotNull(dailyPlan)
                    .WithId("191019172843")
                    .IsTrue(dailyPlan.WeeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
                    .WithId("191019171531")
                    .IsTrue(dailyPlan.Slices.All(x => x.TemperatureId == 0 || x.TemperatureId == 1));

                // --------------------------------------------------------------------------------
                // postcondition(s)
                // --------------------------------------------------------------------------------

                // --------------------------------------------------------------------------------
                // code
                // --------------------------------------------------------------------------------
                var lastSlice = dailyPlan.Slices.Last();
                // Last() above has already thrown on a plan with no slices. With one slice no
                // adjustment is made, so that slice passes the Timebar sum check only if it covers
                // the whole 1440 minutes.
                var sliceCount = dailyPlan.Slices.Count;
                var quotas = new List<Quota>(sliceCount);

                foreach (var slice in dailyPlan.Slices)
                {
                    var percentage = _SlicePercentage(slice);

                    // The precondition limits ids to 0 and 1; id 1 is comfort and takes
                    // comfortTemp.
                    var temperature = slice.TemperatureId == 1
                        ? comfortTemp
                        : reducedTemp;

                    // The last quota takes what remains after rounding, so the Timebar sum check
                    // holds. For example, three slices of 480 minutes round to 0.33333 each, and
                    // the last becomes 0.33334.
                    if (sliceCount > 1 && ReferenceEquals(slice, lastSlice))
                    {
                        // safety measure
                        percentage = 1 - quotas.Sum(x => x.Percentage);
                    }

                    // The quota starts at the slice's lower bound, and its comfort flag follows
                    // the same id test as the temperature.
                    var quota = new Quota(
                        slice.LowerBound,
                        percentage,
                        slice.TemperatureId == 1,
                        temperature);

                    quotas.Add(quota);
                }

                var timeBar = new Timebar(quotas);

                return timeBar;
            }

            /// <summary>
            /// Continuous variant: temperatures come from the plan, and comfort is derived from a
            /// threshold instead of a slice id.
            /// </summary>
            public static Timebar FromDailyPlan(
                [NotNull]DailyPlan dailyPlan,
                eMeasurementSystem measurementSystem)
            {

                // --------------------------------------------------------------------------------
                // precondition(s)
                // --------------------------------------------------------------------------------
                Check.That<PreCondition>()
                    .WithId("191019171327")
                    .IsNotNull(dailyPlan)
                    .WithId("191019172918")
                    .IsTrue(dailyPlan.WeeklyPlan.Mode == eTimeProgMode.TempRange)
                    .WithId("191020060727")
                    .IsTrue(EnumUtils.IsValid(measurementSystem));

                // --------------------------------------------------------------------------------
                // postcondition(s)
                // --------------------------------------------------------------------------------

                // --------------------------------------------------------------------------------
                // code
                // --------------------------------------------------------------------------------
                var lastSlice = dailyPlan.Slices.Last();
                var sliceCount = dailyPlan.Slices.Count;
                var quotas = new List<Quota>(sliceCount);
                var weeklyPlan = dailyPlan.WeeklyPlan;

                // Any measurement system other than metric uses the Fahrenheit threshold. For
                // example, 19 in metric is comfort and 17 is not.
                var comfortThreshold = measurementSystem == eMeasurementSystem.Metric
                    ? k_comfortThresholdMetric
                    : k_comfortThresholdUsCustomary;

                foreach (var slice in dailyPlan.Slices)
                {
                    var percentage = _SlicePercentage(slice);
                    // The weekly plan's converter turns the stored temperature id into a
                    // temperature value.
                    var temperature = weeklyPlan.Convert.FromId(slice.TemperatureId);

                    if (sliceCount > 1 && ReferenceEquals(slice, lastSlice))
                    {
                        // safety measure
                        percentage = 1 - quotas.Sum(x => x.Percentage);
                    }

                    // The comfort flag set here is the one ChangeTemperature later uses to choose
                    // between the comfort and reduced values.
                    var quota = new Quota(
                        slice.LowerBound,
                        percentage,
                        temperature >= comfortThreshold,
                        temperature);

                    quotas.Add(quota);
                }

                var timeBar = new Timebar(quotas);

                return timeBar;
            }

            /// <summary>
            /// Needs a timebar whose quotas match the plan's mode. It writes only the given day of
            /// the plan passed in and does not store it.
            /// </summary>
            public static void ApplyTimebar(
                [NotNull] Timebar timebar,
                [NotNull] TimeProg timeProg,
                DayOfWeek dayOfWeek)
            {
                // --------------------------------------------------------------------------------
                // code
                // --------------------------------------------------------------------------------
                var weeklyPlan = timeProg.WeeklyPlan;

                var dailyPlan = weeklyPlan[dayOfWeek];
                // The day is emptied first, so the timebar replaces every earlier slice of that
                // day.
                dailyPlan.Clear();

                // Slices are laid end to end from midnight, and each quota's own TimeOfDay is not
                // read. For example, shares of 0.25, 0.5 and 0.25 give 00:00–06:00, 06:00–18:00
                // and 18:00–24:00.
                var from = TimeSpan.Zero;

                foreach (var quota in timebar)
                {
                    // Each quota's duration is rounded to whole minutes, so edges move by at most
                    // half a minute; 0.33334 of a day gives 480 minutes.
                    var to = from.Add(_Duration(quota));

                    // Two-state plans store id 1 for comfort and 0 for reduced; continuous plans
                    // convert the quota's temperature back to an id.
                    if (weeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
                    {
                        dailyPlan.Add(from, to, quota.IsComfort ? 1 : 0);
                    }
                    else
                    {
                        var tempId = weeklyPlan.Convert.ToId(quota.Temperature);
                        dailyPlan.Add(from, to, tempId);
                    }

                    // The next slice starts where this one ended, so there are no gaps or overlaps
                    // between slices.
                    from = to;
                }
            }

            #region Helpers

            /// <summary>
            /// The share of a 1440-minute day, rounded to 5 decimals; 390 minutes gives 0.27083.
            /// </summary>
            private static Decimal _SlicePercentage(DaySlice slice) => Math.Round(Convert.ToDecimal(slice.Duration.TotalMinutes) / k_dayAsMinutes, 5);

            private static TimeSpan _Duration(Quota quota)
            {
                // Math.Round on a decimal rounds halves to the even number. For example, 0.27083 ×
                // 1440 = 389.9952, which gives 390 minutes.
                var duration = (Int32)Math.Round(k_dayAsMinutes * quota.Percentage);
                return TimeSpan.FromMinutes(duration);
            }

            #endregion
        }

        /// <summary>
        /// ComfortOrReducedTempChanged is the only reason that refreshes over unsaved edits, and it
        /// changes only temperatures.
        /// </summary>
        public enum eRefreshReason : Byte
        {
            /// <summary>
            /// Values start at 1, so the default value 0 of this enum is not one of its members.
            /// </summary>
            ComfortOrReducedTempChanged = 1,
            TimeProgChanged = 2,
            Other = 3,
        }
    }
}
