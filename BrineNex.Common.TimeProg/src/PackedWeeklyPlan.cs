/*
 * Serializable form of a whole WeeklyPlan: its settings plus one PackedDailyPlan per distinct
 * daily schedule, each listing the weekdays that use it. FromWeeklyPlan groups days by their
 * DailyPlan value and, in TempRange mode, keeps only the smallest and largest allowed id.
 * ToWeeklyPlan expands those ids again when Tick is positive and fills each listed day with a
 * freshly rebuilt DailyPlan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UtilsLite.Diagnostics;

// ReSharper disable once CheckNamespace
namespace BrineNex.Common.TimeProg
{
    [DataContract]
    public class PackedWeeklyPlan
    {
        /// <summary>
        /// Transform regular WeeklyPlan instance into the instance that is ready for packaging
        /// </summary>
        public static PackedWeeklyPlan FromWeeklyPlan(WeeklyPlan weeklyPlan)
        {
            Check.That<PreCondition>().WithId("710201000235").IsNotNull(weeklyPlan);

            var result = new PackedWeeklyPlan
            {
                BaseTemp = weeklyPlan.BaseTemp,
                Tick = weeklyPlan.TempTick,
                IsExtended = weeklyPlan.IsExtended,
                MaxDailySwitches = weeklyPlan.MaxDailySwitches,
                DefaultTemperatureId = weeklyPlan.DefaultTemperatureId,
                PilotExtras = weeklyPlan.PilotExtras
            };

            if (weeklyPlan.Mode == eTimeProgMode.TempRange)
            {
                // Min and Max throw on an empty id list. The two ends are enough because
                // ToWeeklyPlan expands them back into a contiguous range when Tick is positive.
                var min = weeklyPlan.AllowedTemperatureIds.Min();
                var max = weeklyPlan.AllowedTemperatureIds.Max();

                result.AllowedTemperatureIds = new[] {min, max};
            }
            else
            {
                result.AllowedTemperatureIds = weeklyPlan.AllowedTemperatureIds.ToArray();
            }

            // Grouping uses the equality of the DailyPlan values, so days whose plans compare
            // equal are stored once, together with all their weekdays.
            foreach (var dailyPlan in weeklyPlan.DailyPlans(DayOfWeek.Monday).GroupBy(pair => pair.Value))
            {
                var packedDailyPlan = PackedDailyPlan.Create(dailyPlan.Select(x => x.Key).ToArray(), dailyPlan.Key);
                result.m_dayPlans.Add(packedDailyPlan);
            }

            return result;
        }

        [DataMember(Name = "ext")]
        public bool IsExtended { get; set; }

        private IList<PackedDailyPlan> m_dayPlans = new List<PackedDailyPlan>();

        [DataMember(Name = "plans")]
        public IList<PackedDailyPlan> DailyPlans
        {
            get { return m_dayPlans; }
            set { m_dayPlans = value; }
        }

        [DataMember(Name = "allowedTemp")]
        public IList<int> AllowedTemperatureIds { get; set; }

        [DataMember(Name = "defaultTemp")]
        public int DefaultTemperatureId { get; set; }


        [DataMember(Name = "baseTemp")]
        public decimal BaseTemp { get; set; }

        [DataMember(Name = "tick")]
        public decimal Tick { get; set; }

        [DataMember(Name = "maxSwitches")]
        public int MaxDailySwitches { get; set; }

        [DataMember(Name = "pilot")]
        public PilotExtras PilotExtras { get; set; }


        public WeeklyPlan ToWeeklyPlan(WeeklyPlan result = null)
        {
            IEnumerable<int> allTemperatures = AllowedTemperatureIds;
            // With a positive Tick every id between the smallest and the largest is restored, so
            // stored ids {3,7} become 3,4,5,6,7; with a Tick of zero or less the stored list is
            // used as it is.
            if (Tick > decimal.Zero)
            {
                var min = AllowedTemperatureIds.Min();
                var max = AllowedTemperatureIds.Max();
                allTemperatures = Enumerable.Range(min, max - min + 1);
                Check.That<Assertion>()
                    .WithId("171111140537").IsTrue(allTemperatures.Min() == min)
                    .WithId("171111140602").IsTrue(allTemperatures.Max() == max);
            }

            // A plan passed in by the caller keeps its own temperatures, default and base; only
            // the switch limit, the flags, the pilot data and the listed days are written to it.
            result = result ?? new WeeklyPlan(allTemperatures, DefaultTemperatureId, BaseTemp, Tick);
            result.MaxDailySwitches = MaxDailySwitches;
            result.IsExtended = IsExtended;
            // PilotExtras is assigned by reference here, while ExtendedWeeklyPlan clones it.
            result.PilotExtras = PilotExtras;

            foreach (var dailyPlan in m_dayPlans)
            {
                // ToDailyPlan runs once per day, so days that share a packed plan still get
                // separate DailyPlan instances; weekdays not listed keep whatever the result
                // already held.
                foreach (var day in dailyPlan.Days)
                {
                    result[day] = dailyPlan.ToDailyPlan();
                }
            }

            return result;
        }
    }
}
