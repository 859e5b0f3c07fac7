/*
 * Stores a daily schedule as only its start times and temperature ids, together with the weekdays
 * that share it, for DataContract serialization. Create flattens a DailyPlan's slices into
 * PackedDaySlice entries. ToDailyPlan rebuilds the end times by letting each slice run until the
 * next one starts and the last one until 24:00.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

// ReSharper disable once CheckNamespace
namespace BrineNex.Common.TimeProg
{
    /// <summary>
    /// DailyPlan that is ready to be serizalized to be packed
    /// </summary>
    [DataContract]
    public class PackedDailyPlan
    {
        public static PackedDailyPlan Create(IEnumerable<DayOfWeek> days, DailyPlan dailyPlan)
        {
            Check.That<PreCondition>()
                .WithId("710201000231").IsNotNull(days)
                .WithId("710201000232").IsNotNull(dailyPlan);

            var result = new PackedDailyPlan();
            result.m_days.AddRange(days);

            // Slices are kept in the plan's enumeration order, which ToDailyPlan relies on when it
            // pairs each entry with the one after it.
            foreach (var slice in dailyPlan.Slices)
            {
                result.m_slices.Add(PackedDaySlice.FromDaySlice(slice));
            }
            
            return result;
        }

        private IList<DayOfWeek> m_days = new List<DayOfWeek>();

        private IList<PackedDaySlice> m_slices = new List<PackedDaySlice>();

        [DataMember(Name = "days")]
        public IList<DayOfWeek> Days
        {
            get { return m_days; }
            set { m_days = value; }
        }

        [DataMember(Name = "slices")]
        public IList<PackedDaySlice> Slices
        {
            get { return m_slices; }
            set { m_slices = value; }
        }

        public DailyPlan ToDailyPlan()
        {
            // An empty slice list fails this precondition, because the last slice is needed to
            // close the day at 24:00.
            Check.That<PreCondition>().WithId("710201000233").IsTrue(m_slices.Any());
            var result = new DailyPlan(0);

            // ReSharper disable once PossibleNullReferenceException
            var last = m_slices.Last();
            var slicesCount = m_slices.Count;
            if (slicesCount == 1)
            {
                var singleSlice = m_slices.First();
                result.Add(singleSlice.FromTime, TimeSpan.FromHours(24), singleSlice.TemperatureId);
            }
            else
            {
                // Example: starts of 00:00 id 1, 06:00 id 2 and 22:00 id 1 are rebuilt as
                // [00:00,06:00) id 1, [06:00,22:00) id 2 and [22:00,24:00) id 1. The final slice
                // is added only once, when the loop reaches it as toSlice.
                for (var i = 1; i < slicesCount; i++)
                {
                    var fromSlice = m_slices[i - 1];
                    var toSlice = m_slices[i];
                    result.Add(fromSlice.FromTime, toSlice.FromTime, fromSlice.TemperatureId);

                    // last slice
                    if (toSlice == last)
                    {
                        result.Add(toSlice.FromTime, TimeSpan.FromHours(24), toSlice.TemperatureId);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Constructor for de-serializing
        /// </summary>
        public PackedDailyPlan()
        {
        }
    }

    [DataContract]
    public class PackedDaySlice
    {
        public PackedDaySlice()
        {
        }

        public PackedDaySlice(TimeSpan fromTime, int temperatureId)
        {
            FromTime = fromTime;
            TemperatureId = temperatureId;
        }

        /// <summary>
        /// inclusive!  
        /// </summary>
        [DataMember(Name = "from")]
        public TimeSpan FromTime { get; set; }

        [DataMember(Name = "temp")]
        public int TemperatureId { get; set; }

        /// <summary>
        /// Only the lower bound and the id are kept; the upper bound is dropped and later derived
        /// from the next slice's start.
        /// </summary>
        internal static PackedDaySlice FromDaySlice(DaySlice slice)
        {
            Check.That<PreCondition>().WithId("710201000234").IsNotNull(slice);
            return new PackedDaySlice(slice.LowerBound, slice.TemperatureId);
        }
    }
}
