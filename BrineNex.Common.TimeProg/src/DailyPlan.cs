/*
 * Keeps one day's schedule as a list of DaySlice intervals, each with a temperature id, that
 * together cover exactly 24 hours. Every public edit goes through Add(DaySlice). It drops the
 * slices the new one covers and trims, splits or merges the ones it overlaps. It then calls
 * _AfterChanges to sort, check the invariants and fuse touching slices that share a temperature.
 * The internal bound-moving and removal methods are built on Add: they widen a neighbour over the
 * affected slice, then re-add a reshaped slice. The private helpers keep each slice's DailyPlan
 * back-reference in step with list membership, and Add relies on it to reject slices that are
 * already owned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Common.TimeProg 
{
	/// <summary>
	/// Class to represent a daily-based plan.
	/// </summary>
	public class DailyPlan : UtilsLite.ICloneable
	{
		// Constructors
		public DailyPlan(int temperatureId = 0)
		{
            // A new plan starts as a single slice from 0h to 24h, so the invariants hold from the
            // start; no WeeklyPlan is set yet, so no temperature check applies.
            _Add(new DaySlice(TimeSpan.FromHours(0), TimeSpan.FromHours(24), temperatureId));
		}

	    /// <summary>
	    /// Deep copy used by Clone: it shares the WeeklyPlan reference but gives the copy its own
	    /// slices, because a slice can belong to only one plan.
	    /// </summary>
	    private DailyPlan(DailyPlan source)
	    {
	        WeeklyPlan = source.WeeklyPlan;
	        foreach (var s in source.Slices)
            {
                // _Add requires an unowned slice, so each clone must come back with DailyPlan
                // null; the source list is already sorted and valid, so _AfterChanges is not run
                // here.
                _Add(s.Clone());
            }
	    }

        // Members

        public WeeklyPlan WeeklyPlan { get; internal set; }

        /// <summary>
        /// Adds and optimizes a new slice.
        /// </summary>
        /// <param name="fromTime">The beginning of the slice. (must be in the range of a day)</param>
        /// <param name="toTime">The end of the slice. (must be in the range of a day)</param>
        /// <param name="temperatureId">The temperature code of the slice</param>
        /// <returns>true if the daily plan changed</returns>
        public bool Add(TimeSpan fromTime, TimeSpan toTime, int temperatureId)
		{
            var newSlice = new DaySlice(fromTime, toTime, temperatureId);
            return Add(newSlice);
        }

        public bool Add(double fromHour, double toHour, int temperatureId)
        {
            var newSlice = new DaySlice(fromHour, toHour, temperatureId);
            return Add(newSlice);
        }

        /// <summary>
        /// Adds and optimizes a new slice.
        /// </summary>
        /// <param name="fromTime">The beginning of the slice. (string format: "hh:mm")</param>
        /// <param name="toTime">The end of the slice. (string format: "hh:mm")</param>
        /// <param name="temperatureId">The temperature code of the slice</param>
        /// <returns>true if the daily plan changed</returns>
        public bool Add(string fromTime, string toTime, int temperatureId)
        {           
            Check.That<PreCondition>().WithId("710201000138").IsNotNullOrEmpty(fromTime, true);
            Check.That<PreCondition>().WithId("710201000139").IsNotNullOrEmpty(toTime, true);
            var fromtimespan = fromTime.FromShortTimeString();
            var totimespan = toTime.FromShortTimeString();
            // A "00:00" end time is read as midnight at the end of the day, so "18:00" to "00:00"
            // gives a slice from 18h to 24h rather than an empty or reversed one.
            if (totimespan == TimeSpan.Zero) totimespan = TimeSpan.FromHours(24);
            var newSlice = new DaySlice(fromtimespan, totimespan, temperatureId);
            return Add(newSlice);
        }

        /// <summary>
        /// Adds and optimizes a new slice. (contiguous slices with the same temperatureId are merged) 
        /// </summary>
        /// <param name="newSlice">The new slice to add. The DailyPlan property of the slice should be null.</param>
        /// <returns>true if the daily plan changed</returns>
        public bool Add(DaySlice newSlice)
        {            
            // The slice must not belong to any plan yet, and its temperature must be allowed
            // whenever the plan is attached to a WeeklyPlan.
            Check.That<PreCondition>().WithId("710201000140").IsNotNull(newSlice);
            Check.That<PreCondition>().WithId("710201000141").IsTrue(newSlice.DailyPlan == null);
            Check.That<PreCondition>().WithId("710201000142").IsTrue(WeeklyPlan == null || WeeklyPlan.AllowedTemperatureIds.Contains(newSlice.TemperatureId));

            bool changed = false;

            // Slices lying wholly inside the new slice are removed first, so only partial overlaps
            // remain: at most one on each side, or a single slice that encloses the new one.
            var includedSlices = m_slices.Where(newSlice.Contains).ToArray();
            if (includedSlices.Any())
            {
                _RemoveRange(includedSlices);
			}

			var overlapSlices = m_slices.Where(s => s.Overlaps(newSlice)).ToArray();
            Check.That<Assertion>().WithId("710201000143").IsTrue(overlapSlices.Count() <= 2);
		    // Case where the new slice swallowed at least one slice and touches neighbours on both
		    // sides with its own temperature. For example, [0-8 t1][8-12 t2][12-24 t1] plus a new
		    // slice 6-14 with t1 collapses into one slice from 0h to 24h. s1 and s2 are lower and
		    // upper only because the list is kept sorted.
		    if (includedSlices.Any() && overlapSlices.Count() == 2)
			{
			    var s1 = overlapSlices[0];  // lower overlapSlice
                var s2 = overlapSlices[1];  // upper overlapSlice
			    if (s1.TemperatureId == s2.TemperatureId && s1.TemperatureId == newSlice.TemperatureId)
			    {
			        _Add(new DaySlice(s1.LowerBound, s2.UpperBound + DaySlice.GapBetweenSlices, s1.TemperatureId));
			        _RemoveRange(overlapSlices);
			        _AfterChanges();
			        return true;
			    }
			}

			foreach (var os in overlapSlices)
			{
                // An enclosing slice with a different temperature is split around the new slice,
                // e.g. 0-24 t1 split by 8-12 t2 gives 0-8 t1, 8-12 t2 and 12-24 t1. With the same
                // temperature nothing changes, so the method returns false.
                if (os.Contains(newSlice))
                {
                    Check.That<Assertion>().WithId("710201000144").IsTrue(overlapSlices.Length == 1);   // if overlapSlice contains newSlice then there shouldn't be any other overlapping slices
                    if (os.TemperatureId != newSlice.TemperatureId)
                    {
                        _AddRange(os.Split(newSlice));
                        _Add(newSlice);
                        changed = true;
                    }
                    else
                    {
                        _AfterChanges();
                        return false;
                    }
                }
                else
                {
                    // A partial overlap is either widened to include the new slice (same
                    // temperature) or cut back to the part the new slice leaves free (different
                    // temperature).
                    if (os.TemperatureId == newSlice.TemperatureId)
                    {
                        _Add(os.Sum(newSlice));
                    }
                    else
                    {
                        _Add(os.Subtract(newSlice));
                    }
                    changed = true;
                }
            }

		    // The original overlapping slices go only after every replacement has been built from
		    // them. The new slice is then added only if no split or merged result already covers
		    // it, which prevents a duplicate after a split or a Sum.
		    _RemoveRange(overlapSlices);
		    if (m_slices.Count(i => i.Contains(newSlice)) == 0)
			{
                _Add(newSlice);
                // When there were overlaps, changed was already set in the loop; this covers the
                // case where the new slice only replaced contained slices.
                if (overlapSlices.Length == 0) changed = true;
            }
            _AfterChanges();
            return changed;
        }

        /// <summary>
        /// Sorted immutable collection of DaySlices
        /// </summary>
	    public ReadOnlyCollection<DaySlice> Slices
		{ 
			// A read-only wrapper over the live list, so callers see later edits. It is sorted
			// because every Add ends in _AfterChanges.
			get { return m_slices.AsReadOnly(); }
		}

	    public DailyPlan Clone()
	    {
            return new DailyPlan(this);
	    }

	    /// <summary>
	    /// Returns the DaySlice containing timeOfDay
	    /// </summary>
	    /// <param name="timeOfDay">The time of day</param>
	    /// <returns>Returns the DaySlice containing timeOfDay</returns>
	    public DaySlice SliceContaining(TimeSpan timeOfDay)
	    {
	        // First throws InvalidOperationException if no slice contains the time. Because the
	        // slices cover the whole day, that only happens for times outside the day's range.
	        return m_slices.First(s => s.Contains(timeOfDay));
	    }

	    public DaySlice SliceContaining(double hours)
	    {
	        return m_slices.First(s => s.Contains(TimeSpan.FromHours(hours)));
	    }

	    /// <summary>
	    /// Clears the daily plan then copies the contents of source.
	    /// </summary>
	    public void CopyFrom(DailyPlan source)
	    {
	        Check.That<PreCondition>().WithId("710201000145").IsNotNull(source);
            // Each source slice is re-added as a fresh slice built from its bounds, because the
            // source's own slices are owned and would fail Add's precondition. The source covers
            // 24 hours, so its slices overwrite every existing one, and their temperatures must be
            // allowed by this plan's WeeklyPlan.
            source.Slices.Each(s => Add(s.LowerBound, s.RoundedUpperBound, s.TemperatureId));
	    }

	    public void Clear()
	    {
            // Overwrites the whole day with the weekly default temperature; WeeklyPlan must be set
            // or this dereference throws.
            Add(TimeSpan.Zero, TimeSpan.FromHours(24), WeeklyPlan.DefaultTemperatureId);
	    }

        /// <summary>
        /// Changes slice's lower bound to newLower
        /// </summary>
        /// <param name="slice">A slice which belongs to the current DailyPlan</param>
        /// <param name="newLower">The new lower bound</param>
        internal void MoveLowerBound(DaySlice slice, TimeSpan newLower)
        {
            Check.That<PreCondition>().WithId("710201000146").IsNotNull(slice);
            Check.That<PreCondition>().WithId("710201000147").IsTrue(m_slices.Contains(slice));

            var index = m_slices.IndexOf(slice);
            // The previous slice is first stretched over the whole of this slice, then the slice
            // is re-added from newLower to its old upper bound. Moving 10h to 8h on [6-10][10-14]
            // gives [6-8][8-14].
            if (index > 0)
            {
                var prevSlice = m_slices[index - 1].ChangeUpperBound(slice.RoundedUpperBound);
                Add(prevSlice);
                var newSlice = slice.ChangeLowerBound(newLower);
                Add(newSlice);
            }
            else
            {
                // select a default temperature for the new slice
                int newTemperatureId;
                // The first slice has no predecessor to stretch, so a new slice from 0h to
                // newLower is added, and its temperature has to be chosen.
                if (m_slices.Count > 1)
                {
                    newTemperatureId = m_slices[1].TemperatureId;
                }
                else
                {
                    // Example: allowed {1,2,3}, slice temperature 2, default 1, giving candidates
                    // {1,3}; there is more than one and the default is among them, so 1 is picked.
                    // With default 2 the candidates lack it and the first allowed id is picked.
                    var allowedValues = WeeklyPlan.AllowedTemperatureIds.Where(x => x != slice.TemperatureId).ToArray();
                    if (allowedValues.Length == 1)
                    {
                        newTemperatureId = allowedValues.First();
                    }
                    else if (allowedValues.Contains(WeeklyPlan.DefaultTemperatureId))
                    {
                        newTemperatureId = WeeklyPlan.DefaultTemperatureId;
                    }
                    else
                    {
                        newTemperatureId = WeeklyPlan.AllowedTemperatureIds.First();
                    }
                }

                var newSlice = new DaySlice(TimeSpan.FromHours(0), newLower, newTemperatureId);
                Add(newSlice);
            }
            _AfterChanges();
        }

        /// <summary>
        /// Changes slice's upper bound to newUpper
        /// </summary>
        /// <param name="slice">A slice which belongs to the current DailyPlan</param>
        /// <param name="newUpper">The new upper bound</param>
        internal void MoveUpperBound(DaySlice slice, TimeSpan newUpper)
        {
            Check.That<PreCondition>().WithId("710201000148").IsNotNull(slice);
            Check.That<PreCondition>().WithId("710201000149").IsTrue(m_slices.Contains(slice));

            var index = m_slices.IndexOf(slice);
            // Mirror of MoveLowerBound: the next slice is stretched down over this slice, then the
            // slice is re-added from its lower bound to newUpper.
            if (index + 1 < m_slices.Count)
            {
                var nextSlice = m_slices[index + 1].ChangeLowerBound(slice.LowerBound);
                Add(nextSlice);
                var newSlice = slice.ChangeUpperBound(newUpper);
                Add(newSlice);
            }
            else
            {
                // select a default temperature for the new slice
                int newTemperatureId;
                if (m_slices.Count > 1)
                {
                    // Only reached for the last slice, so index - 1 is its predecessor; the new
                    // slice runs from newUpper to 24h.
                    newTemperatureId = m_slices[index - 1].TemperatureId;
                }
                else
                {
                    var allowedValues = WeeklyPlan.AllowedTemperatureIds.Where(x => x != slice.TemperatureId).ToArray();
                    if (allowedValues.Length == 1)
                    {
                        newTemperatureId = allowedValues.First();
                    }
                    else if (allowedValues.Contains(WeeklyPlan.DefaultTemperatureId))
                    {
                        newTemperatureId = WeeklyPlan.DefaultTemperatureId;
                    }
                    else
                    {
                        newTemperatureId = WeeklyPlan.AllowedTemperatureIds.First();
                    }
                }

                var newSlice = new DaySlice(newUpper, TimeSpan.FromHours(24), newTemperatureId);
                Add(newSlice);
            }
            _AfterChanges();
        }

        internal void Remove(DaySlice slice)
        {
            Check.That<PreCondition>().WithId("710201000150").IsNotNull(slice);
            Check.That<PreCondition>().WithId("710201000151").IsTrue(m_slices.Contains(slice));

            // A plan can never be empty, so removing the only slice resets the day to one
            // default-temperature slice.
            if (m_slices.Count == 1)
            {
                Add(new DaySlice(0, 24, WeeklyPlan.DefaultTemperatureId));
                return;
            }

            var index = m_slices.IndexOf(slice);
            // The removed slice's time goes to a neighbour: the previous slice is stretched over
            // it, or, for the first slice, the next slice is extended down to its lower bound.
            if (index > 0)
            {
                var prevSlice = m_slices[index - 1].ChangeUpperBound(slice.RoundedUpperBound);
                Add(prevSlice);
            }
            else
            {
                var nextSlice = m_slices[1].ChangeLowerBound(slice.LowerBound);
                Add(nextSlice);
            }
        }
        #region private
        private void _AddRange(IEnumerable<DaySlice> slices)
        {
            Check.That<PreCondition>().WithId("710201000152").IsNotNull(slices);
            Check.That<PreCondition>().WithId("710201000153").IsTrue(slices.All(s => s.DailyPlan == null));

            // Zero-length pieces, such as a split at the very start of an enclosing slice, are
            // dropped and never owned. Neither helper sorts or checks invariants; callers must run
            // _AfterChanges.
            var shortestFreeSlices = slices.Where(s => s.Duration > TimeSpan.Zero).ToArray();
            m_slices.AddRange(shortestFreeSlices);
            shortestFreeSlices.Each(s => s.DailyPlan = this);
        } 

        private void _Add(DaySlice slice)
        {
            Check.That<PreCondition>().WithId("710201000154").IsNotNull(slice);
            Check.That<PreCondition>().WithId("710201000155").IsTrue(slice.DailyPlan == null);
            if (slice.Duration > TimeSpan.Zero)
            {
                m_slices.Add(slice);
                slice.DailyPlan = this;
            }
        }

        private void _RemoveRange(IEnumerable<DaySlice> slices)
        {
            Check.That<PreCondition>().WithId("710201000156").IsNotNull(slices);
            Check.That<PreCondition>().WithId("710201000157").IsTrue(slices.All(s => s.DailyPlan == this));
            // Ownership is cleared after removal, so these slices can later pass the DailyPlan ==
            // null precondition of _Add.
            m_slices.RemoveAll(slices);
            slices.Each(s => s.DailyPlan = null);
        }

        private void _Remove(DaySlice slice)
        {
            Check.That<PreCondition>().WithId("710201000158").IsNotNull(slice);
            Check.That<PreCondition>().WithId("710201000159").IsTrue(slice.DailyPlan == this);

            m_slices.Remove(slice);
            slice.DailyPlan = null;
        }

        private void _AfterChanges()
        {
		    // Invariants are checked before compaction as well, so uncompacted neighbours with the
		    // same temperature must already tile the day correctly.
		    _SortIntervals();
            _CheckInvariants();

            if (_TryCompactSlices())
            {
                _CheckInvariants();
            }
         }

        private void _SortIntervals()
        {
            m_slices.Sort((x, y) => x.CompareTo(y));
        }

        private bool _TryCompactSlices()
        {
            var result = false;
            // Merges only the first matching pair of neighbours per pass, then re-sorts and
            // rescans the changed list. [0-8 t1][8-12 t1][12-16 t1] takes two passes to become
            // [0-16 t1]. The merged end is built the same way as in Add.
            while (true)
            {
                bool changed = false;
                DaySlice newSlice = null;
                List<DaySlice> obsolets = null;

                for (int i = 0; i < m_slices.Count - 1; i++)
                {
                    var s1 = m_slices[i];
                    var s2 = m_slices[i + 1];
                    if (s1.IsContiguousWith(s2) && s1.TemperatureId == s2.TemperatureId)
                    {
                        newSlice = new DaySlice(s1.LowerBound, s2.UpperBound + DaySlice.GapBetweenSlices,s1.TemperatureId);
                        obsolets = new List<DaySlice> {s1, s2};
                        changed = true;
                        result = true;
                        break;
                    }
                }

                if (!changed) break;

                _RemoveRange(obsolets);
                _Add(newSlice);
                _SortIntervals();
             }
            return result;
        }

        private void _CheckInvariants()
        {
            // Every pair is checked for overlap, not just neighbours, so the check costs quadratic
            // time in the number of slices.
            for (int i1 = 0; i1 < m_slices.Count - 1; i1++)
            {
                for (int i2 = i1 + 1; i2 < m_slices.Count; i2++)
                {
                    var x = m_slices[i1];
                    var y = m_slices[i2];
                    Check.That<Invariant>().WithId("710201000200").IsTrue(x.Overlaps(y) == false, "Intervals must not overlap");
                }
            }

            for (int i1 = 0; i1 < m_slices.Count - 1; i1++)
            {
                var y1 = m_slices[i1 + 1];
                var x1 = m_slices[i1];
                Check.That<Invariant>().WithId("710201000201").IsTrue(x1.IsContiguousWith(y1), "Intervals must be contiguous");
            }

		    // Overlap, contiguity and a 24-hour total together mean the sorted slices tile the day
		    // exactly.
		    var totalDuration = m_slices.Aggregate(TimeSpan.Zero, (current, slice) => current + slice.Duration);
            Check.That<Invariant>().WithId("710201000202").IsTrue(totalDuration == TimeSpan.FromHours(24), "The sum of intervals must give 24 hours");
            Check.That<Invariant>().WithId("710201000203").IsTrue(m_slices.All(s => s.DailyPlan == this), "All slices must reference the containing DayPlan");
        }
        #endregion

        public override bool Equals(object obj)
        {
            var objDayPlan = obj as DailyPlan;
            if (objDayPlan == null) return false;
            // Compares slices in order; both lists are sorted, so plans with the same intervals
            // and temperatures compare equal.
            return Slices.SequenceEqual(objDayPlan.Slices);
        }

        public override int GetHashCode()
        {
            int result = 17;
            unchecked
            {
                foreach (var slice in m_slices)
                {
                    // Multiplication binds tighter than XOR. The result is order-independent and
                    // agrees with Equals, since equal slice sequences give equal hashes.
                    result = result ^ slice.GetHashCode() * 397;
                }
            }
            return result;
        }

        // Data
        private readonly List<DaySlice> m_slices = new List<DaySlice>();

	    object UtilsLite.ICloneable.Clone()
	    {
	        // The explicit interface member hands out the same deep copy as the typed Clone.
	        return Clone();
	    }
    }
}
