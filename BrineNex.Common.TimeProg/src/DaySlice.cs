/*
 * Defines a time-of-day slice carrying a temperature id, stored as a closed range whose upper
 * bound sits one tick before its whole-minute end, so adjacent slices are exactly one tick apart.
 * Public moves and removal are passed on to the owning DailyPlan, which must be set first. The
 * internal Split, Sum, Subtract and Change* methods never alter a slice; each builds new slices
 * through the main constructor, passing exclusive ends back in so that the one-tick shift is
 * applied again.
 */
using System;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Common.TimeProg {
    public class DaySlice : UtilsLite.Range<TimeSpan> {
        /// <summary>
        /// Slices are closed on both ends, so one ends one tick before the next one starts; adding
        /// this tick to UpperBound gives the exclusive end.
        /// </summary>
        public static readonly TimeSpan GapBetweenSlices = TimeSpan.FromTicks(1);

        /// <summary>
        /// Never changes after construction; ChangeTemperature returns a new slice instead.
        /// </summary>
        private readonly int m_temperatureId;

        /// <summary>
        /// Swapped arguments are put in order; after RoundToSeconds the larger value loses one
        /// tick, unless it is zero, so 07:00 to 10:00 gives LowerBound 07:00 and UpperBound
        /// 09:59:59.9999999.
        /// </summary>
        public DaySlice(TimeSpan fromTime, TimeSpan toTime, int temperatureId) : base(
                _LowerBetween(fromTime, toTime)
            .RoundToSeconds(),
                _UpperBetween(fromTime, toTime)
            .RoundToSeconds()
                > TimeSpan.Zero
            ? _UpperBetween(fromTime, toTime)
            .RoundToSeconds()
            .Subtract(TimeSpan.FromTicks(1))
            : TimeSpan.Zero
            ) {
            Check.That<PreCondition>().WithId("710201000204").IsTrue(LowerBound >= TimeSpan.Zero);
            Check.That<PreCondition>().WithId("710201000205").IsTrue(UpperBound <= TimeSpan.FromHours(24));

            // Together with the next check, this requires both ends to have a zero seconds
            // component, and the upper check reads RoundedUpperBound to undo the tick shift.
            Check.That<PreCondition>().WithId("710201000208").IsTrue(LowerBound.Seconds == 0);
            Check.That<PreCondition>().WithId("710201000209").IsTrue(RoundedUpperBound.Seconds == 0);

            m_temperatureId = temperatureId;
        }

        public DaySlice(double fromHour, double toHour, int temperatureId)
            : this(TimeSpan.FromHours(fromHour), TimeSpan.FromHours(toHour), temperatureId) {
        }

        /// <summary>
        /// Copies the bounds straight into the base, so the shift is not applied a second time;
        /// DailyPlan is not copied and stays null.
        /// </summary>
        DaySlice(DaySlice source) : base(source.LowerBound, source.UpperBound) {
            m_temperatureId = source.TemperatureId;
        }

        private static TimeSpan _LowerBetween(TimeSpan first, TimeSpan second) =>
            first < second ? first : second;

        private static TimeSpan _UpperBetween(TimeSpan first, TimeSpan second) =>
            first > second ? first : second;

        /// <summary>
        /// Contiguous means the later-sorting range starts exactly one tick after the other ends:
        /// 07:00-10:00 ends at 09:59:59.9999999, so a range starting at 10:00 qualifies.
        /// </summary>
        public override bool IsContiguousWith(UtilsLite.Range<TimeSpan> other) {
            Check.That<PreCondition>().WithId("710201000210").IsNotNull(other);

            var sorted = new System.Collections.Generic.List<UtilsLite.Range<TimeSpan>>();
            sorted.Add(this);
            sorted.Add(other);
            sorted.Sort((x, y) => x.CompareTo(y));

            var left = sorted[0];
            return sorted[1].LowerBound.Subtract(left.UpperBound) == GapBetweenSlices;
        }

        /// <summary>
        /// Set only inside the assembly; MoveLowerBound, MoveUpperBound and Remove require it.
        /// </summary>
        public DailyPlan DailyPlan { get; internal set; }

        public TimeSpan RoundedUpperBound => UpperBound.Add(GapBetweenSlices);

        /// <summary>
        /// LowerBound equal to UpperBound counts as zero length; otherwise 07:00-10:00 gives 10:00
        /// minus 07:00 = 3 h.
        /// </summary>
        public TimeSpan Duration
            => LowerBound == UpperBound
            ? TimeSpan.Zero
            : RoundedUpperBound.Subtract(LowerBound);

        public int TemperatureId {
            get { return m_temperatureId; }
        }

        public void MoveLowerBound(TimeSpan newLower) {
            Check.That<PreCondition>().WithId("710201000211").IsNotNull(DailyPlan);
            // Bounds are compared against the exclusive end, so newLower has to stay before it.
            Check.That<PreCondition>().WithId("710201000212").IsTrue(newLower < RoundedUpperBound);

            if (LowerBound == newLower) {
                return;
            }

            DailyPlan.MoveLowerBound(this, newLower);
        }

        public void MoveUpperBound(TimeSpan newUpper) {
            Check.That<PreCondition>().WithId("710201000213").IsNotNull(DailyPlan);
            Check.That<PreCondition>().WithId("710201000214").IsTrue(newUpper > LowerBound);

            // The new end is taken as exclusive, the same form the constructor receives, so it is
            // compared with RoundedUpperBound.
            if (newUpper == RoundedUpperBound) {
                return;
            }

            DailyPlan.MoveUpperBound(this, newUpper);
        }

        public void Remove() {
            Check.That<PreCondition>().WithId("710201000215").IsNotNull(DailyPlan);
            DailyPlan.Remove(this);
        }

        /// <summary>
        /// The clone has no DailyPlan, so calling MoveLowerBound, MoveUpperBound or Remove on it
        /// fails their preconditions.
        /// </summary>
        public DaySlice Clone() {
            return new DaySlice(this);
        }

        public DaySlice ChangeTemperature(int id) {
            // Passing RoundedUpperBound makes the constructor rebuild the same UpperBound.
            return new DaySlice(LowerBound, RoundedUpperBound, id);
        }

        /// <summary>
        /// Returns the parts of this slice lying outside the inner slice, keeping this temperature:
        /// 06:00-22:00 split by 08:00-10:00 gives 06:00-08:00 and 10:00-22:00, and a side that is
        /// missing or only one tick long adds nothing.
        /// </summary>
        internal System.Collections.Generic.ICollection<DaySlice> Split(DaySlice slice) {
            Check.That<PreCondition>().WithId("710201000216").IsNotNull(slice);
            Check.That<PreCondition>().WithId("710201000217").IsTrue(Contains(slice));
            Check.That<PreCondition>().WithId("710201000218").IsTrue(slice.TemperatureId != m_temperatureId);

            var rc = new System.Collections.Generic.List<DaySlice>(capacity: 2);

            if (slice.LowerBound != LowerBound) {
                var candidate = new DaySlice(
                    LowerBound
                    , slice.LowerBound
                    , m_temperatureId
                );

                if (candidate.Duration > GapBetweenSlices) {
                    rc.Add(candidate);
                }
            }

            if (slice.UpperBound != UpperBound) {
                // Starts at the inner slice's exclusive end and passes this slice's exclusive end,
                // which the constructor shifts back to UpperBound.
                var candidate = new DaySlice(
                    slice.UpperBound.Add(GapBetweenSlices)
                    , UpperBound.Add(GapBetweenSlices)
                    , m_temperatureId
                );

                if (candidate.Duration > GapBetweenSlices) {
                    rc.Add(candidate);
                }
            }

            return rc;
        }

        /// <summary>
        /// Joins two partly overlapping same-temperature slices: the start comes from the slice
        /// that sorts first and the exclusive end from the other, so 07:00-10:00 with 09:00-12:00
        /// gives 07:00-12:00.
        /// </summary>
        internal DaySlice Sum(DaySlice slice) {
            Check.That<PreCondition>().WithId("710201000219").IsNotNull(slice);
            Check.That<PreCondition>().WithId("710201000220").IsTrue(slice.TemperatureId == m_temperatureId);
            Check.That<PreCondition>().WithId("710201000221").IsTrue(Overlaps(slice));
            Check.That<PreCondition>().WithId("710201000222").IsTrue(!Contains(slice));
            Check.That<PreCondition>().WithId("710201000223").IsTrue(!IsContainedBy(slice));

            var sorted = new System.Collections.Generic.List<DaySlice>();
            sorted.Add(this);
            sorted.Add(slice);
            sorted.Sort((x, y) => x.CompareTo(y));

            var left = sorted[0];
            var right = sorted[1];

            return new DaySlice(left.LowerBound, right.RoundedUpperBound, m_temperatureId);
        }

        /// <summary>
        /// Removes a partly overlapping slice of another temperature from this one; for this
        /// 07:00-10:00 and 09:00-12:00 the overlap starts at 09:00, not at LowerBound, so
        /// 07:00-09:00 is returned.
        /// </summary>
        internal DaySlice Subtract(DaySlice slice) {
            Check.That<PreCondition>().WithId("710201000224").IsNotNull(slice);
            Check.That<PreCondition>().WithId("710201000225").IsTrue(slice.TemperatureId != m_temperatureId);
            Check.That<PreCondition>().WithId("710201000226").IsTrue(Overlaps(slice));
            Check.That<PreCondition>().WithId("710201000227").IsTrue(!Contains(slice));
            Check.That<PreCondition>().WithId("710201000228").IsTrue(!IsContainedBy(slice));

            var intersect = Intersect(slice);
            // The overlap covers this slice's start, so the remainder begins one tick after the
            // overlap ends and runs to this exclusive end.
            if (intersect.LowerBound == LowerBound) {
                return new DaySlice(intersect.UpperBound.Add(GapBetweenSlices), RoundedUpperBound, m_temperatureId);
            }

            return new DaySlice(LowerBound, intersect.LowerBound, m_temperatureId);
        }

        internal DaySlice ChangeLowerBound(TimeSpan newLower) {
            Check.That<PreCondition>().WithId("710201000229").IsTrue(newLower <= RoundedUpperBound);

            return new DaySlice(newLower, RoundedUpperBound, m_temperatureId);
        }

        /// <summary>
        /// newUpper is an exclusive end, like the constructor's toTime.
        /// </summary>
        internal DaySlice ChangeUpperBound(TimeSpan newUpper) {
            Check.That<PreCondition>().WithId("710201000230").IsTrue(newUpper >= LowerBound);

            return new DaySlice(LowerBound, newUpper, m_temperatureId);
        }

        public override string ToString() {
            // Prints the exclusive end, so 07:00-10:00 shows 10:00 rather than 09:59; an end of 24
            // h shows as 00 because hh prints only the hours component.
            return LowerBound.ToString(@"hh\:mm") + " - " + RoundedUpperBound.ToString(@"hh\:mm")
                + " T{0}".FormatMe(m_temperatureId);
        }

        /// <summary>
        /// Two slices are equal only if their temperatures match and the base range comparison is
        /// also equal.
        /// </summary>
        public override bool Equals(object obj) {
            var slice2 = obj as DaySlice;
            if (slice2 == null) {
                return false;
            }

            if (TemperatureId != slice2.TemperatureId) {
                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode() {
            // Multiplication binds tighter than XOR, so the base hash times 397 is XORed with the
            // temperature hash.
            return base.GetHashCode() * 397 ^ m_temperatureId.GetHashCode();
        }
    }
}
