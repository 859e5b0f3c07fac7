/*
 * Holds a week of heating schedules as one DailyPlan per DayOfWeek, where each slice stores an
 * integer temperature id rather than a temperature. If TempTick is zero the plan is in
 * ComfortOrReduced mode and ids are used as they are; otherwise id n means BaseTemp + n*TempTick
 * and a TempConverter translates between the two. Each DailyPlan stored in the plan is a clone
 * that points back to this plan. ConvertTemperatures, ShrinkTempRange and InflateTempRange build a
 * new plan on a different temperature grid, then re-map every slice through temperatures into the
 * new plan's ids. NextSlicesFromNowOn and TimedSlices lay the weekly pattern onto real dates from
 * a given moment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Reflection;

namespace BrineNex.Common.TimeProg {
    /// <summary>
    /// Mode is derived from TempTick, so whether ids are raw values or grid positions depends only
    /// on the constructor used.
    /// </summary>
    [SuppressMessage( "ReSharper", "PossibleInvalidOperationException" )]
    public class WeeklyPlan {
        #region Ctors

        /// <summary>
        /// Two-way mapping between temperature ids and temperatures, chosen once per plan by its
        /// Mode.
        /// </summary>
        public interface ITempConverter {
            decimal FromId( int id );

            int ToId( decimal temperature );
        }

        /// <summary>
        /// Maps ids on the plan's grid. With base 18 and tick 0.5, id 3 gives 18 + 3*0.5 = 19.5.
        /// </summary>
        public class TempConverter : ITempConverter {
            private readonly WeeklyPlan m_plan;

            public TempConverter( WeeklyPlan plan ) {
                // Only plans with a non-zero tick may own this converter, because FromId
                // multiplies by the tick.
                Check.That<PreCondition>().WithId( "170826164752" ).IsNotNull( plan ).WithId( "170826165430" ).IsTrue( plan.Mode==eTimeProgMode.TempRange );
                m_plan = plan;
            }

            public decimal FromId( int id ) {
                Check.That<PreCondition>().WithId( "170826155115" ).IsTrue( m_plan.AllowedTemperatureIds.Contains( id ) );
                return m_plan.BaseTemp+id*m_plan.TempTick;
            }

            public int ToId( decimal temperature ) {
                // Uses the position of the temperature in AllowedTemperatures() as its id. That
                // equals the id only while the allowed ids are 0..n-1 in order, which the range
                // constructor guarantees. A temperature that is off the grid fails the
                // postcondition.
                int result = m_plan.AllowedTemperatures().IndexOf( temperature );
                Check.That<PostCondition>().WithId( "170826165821" ).IsTrue( m_plan.m_allowedTemperatureIds.Contains( result ) );
                return result;
            }
        }
        /// <summary>
        /// Identity mapping for ComfortOrReduced plans. ToId truncates any fractional part.
        /// </summary>
        public class NullConverter : ITempConverter {
            public decimal FromId( int id ) {
                return id;
            }

            public int ToId( decimal temperature ) {
                return (int) temperature;
            }
        }

        /// <summary>
        /// One shared stateless instance serves every plan that has no temperature grid.
        /// </summary>
        private static readonly NullConverter ms_nullConverter = new NullConverter();

        private readonly IEnumerable<int> m_allowedTemperatureIds;
        private readonly int m_defaultTemperatureId;
        private readonly Dictionary<DayOfWeek, DailyPlan> m_dayMap = new Dictionary< DayOfWeek, DailyPlan >(7);
        private readonly decimal m_baseTemp;
        private readonly decimal m_tempTick;
        private readonly ITempConverter m_tempConverter = ms_nullConverter;
        private PilotExtras m_pilotExtras;

        /// <summary>
        /// Returns a new plan whose bounds, default and slice temperatures have all been passed
        /// through converter, with the same tick. Each converted slice temperature must land
        /// exactly on the new grid, or the ToId postcondition fails. For example, range 20..22 with
        /// tick 0.5 and converter x+1 gives 21..23. ComfortOrReduced plans are returned unchanged.
        /// </summary>
        public WeeklyPlan ConvertTemperatures( Func<decimal, decimal> converter ) {
            Check.That<PreCondition>().WithId("180914084512").IsNotNull( converter );
            if (Mode==eTimeProgMode.ComfortOrReduced) {
                return this;
            }
            Range< decimal > tempRange = TempRange();
            var newLowerBound = converter( tempRange.LowerBound );
            var newUpperBound = converter( tempRange.UpperBound );
            var newDefaultTemp = converter( DefaultTemperature() );
            // The range constructor also requires the converted span to be a whole multiple of the
            // tick and the converted default to lie inside it.
            var newPlan = new WeeklyPlan( newLowerBound, newUpperBound, m_tempTick, newDefaultTemp ) {IsExtended = IsExtended, PilotExtras = PilotExtras, MaxDailySwitches = MaxDailySwitches};
            foreach (KeyValuePair< DayOfWeek, DailyPlan > dayPlanKV in m_dayMap) {
                DayOfWeek dayOfWeek = dayPlanKV.Key;
                foreach (DaySlice slice in dayPlanKV.Value.Slices) {
                    decimal slicetemp = Convert.FromId( slice.TemperatureId );
                    decimal newTemp = converter( slicetemp );
                    int newIndex = newPlan.Convert.ToId( newTemp );
                    // The indexer getter returns the stored DailyPlan instance, so Add fills
                    // newPlan directly.
                    newPlan[dayOfWeek].Add( slice.LowerBound, slice.RoundedUpperBound, newIndex );
                }
            }
            return newPlan;
        }

        /// <summary>
        /// Copy constructor behind Clone. Daily plans and PilotExtras are cloned, and the cloned
        /// days are re-pointed at this copy.
        /// </summary>
        private WeeklyPlan( WeeklyPlan source ) {
            m_baseTemp = source.m_baseTemp;
            m_tempTick = source.m_tempTick;
            m_defaultTemperatureId = source.DefaultTemperatureId;
            m_allowedTemperatureIds = source.AllowedTemperatureIds.ToArray();
            m_tempConverter = source.m_tempConverter;
            MaxDailySwitches = source.MaxDailySwitches;
            IsExtended = source.IsExtended;
            if (source.PilotExtras!=null) {
                PilotExtras = source.PilotExtras.Clone();
            }
            foreach (KeyValuePair< DayOfWeek, DailyPlan > kvpair in source.m_dayMap) {
                var plan = kvpair.Value.Clone();
                m_dayMap.Add( kvpair.Key, plan );
                plan.WeeklyPlan = this;
            }
        }

        /// <summary>
        /// Builds a plan from explicit ids. Without arguments, ids {0,1} with default 0 and a zero
        /// tick give a ComfortOrReduced plan. The ids must be distinct, more than one, and include
        /// the default.
        /// </summary>
        public WeeklyPlan( IEnumerable<int> allowedTemperatureIds = null, int defaultTemperatureId = 0, decimal baseTemp = 0m, decimal tempTick = 0m ) {
            m_baseTemp = baseTemp;
            m_tempTick = tempTick;
            allowedTemperatureIds = allowedTemperatureIds ?? new[] {0,1};
            Check.That<PreCondition>().WithId("710201000239").IsTrue(allowedTemperatureIds.NotContainsDuplicates());
            Check.That<PreCondition>().WithId("710201000240").IsTrue(allowedTemperatureIds.Count()>1);
            Check.That<PreCondition>().WithId("710201000241").IsTrue(allowedTemperatureIds.Contains(defaultTemperatureId));
            // The ids must be stored before the indexer is used below, because the setter
            // validates each day's ids against them.
            m_allowedTemperatureIds = allowedTemperatureIds.ToArray();
            m_defaultTemperatureId = defaultTemperatureId;
            foreach (DayOfWeek dayOfWeek in EnumHelper<DayOfWeek>.Values) {
                this[dayOfWeek] = new DailyPlan( defaultTemperatureId );
            }
            // The converter is chosen last. Until then, calls through Convert use the identity
            // converter.
            if (Mode==eTimeProgMode.TempRange) {
                m_tempConverter = new TempConverter( this );
            }
        }

        /// <summary>
        /// Builds a TempRange plan covering fromTemp..toTemp in steps of tempTick. For example,
        /// 18..22 with tick 0.5 gives ids 0..8, and default 20 becomes id 4. Without a default, the
        /// default id stays 0, which is the lowest temperature.
        /// </summary>
        public WeeklyPlan( decimal fromTemp, decimal toTemp, decimal tempTick, decimal? defaultTemp = null) {
            Check.That< PreCondition >().WithId("170725071715").IsTrue( fromTemp >= decimal.Zero ).WithId("170725071739").IsTrue( toTemp >= decimal.Zero ).WithId("170725071638").IsTrue( tempTick > decimal.Zero );
            Range< decimal > range = new Range< decimal >( fromTemp, toTemp );
            if (defaultTemp.HasValue) {
                Check.That< PreCondition >().WithId("170826153941").IsTrue( range.Contains( defaultTemp.Value ) );
            }
            m_baseTemp = range.LowerBound;
            m_tempTick = tempTick;
            decimal delta = range.UpperBound - range.LowerBound;
            // The span must be a whole number of ticks, so the loop below ends exactly on the
            // upper bound.
            Check.That< PreCondition >().WithId("170518194955").IsTrue( delta % tempTick==0 );
            int index = 0;
            var allowedTemps = new List<int>();
            for (decimal t = range.LowerBound;t<=range.UpperBound;t+=tempTick) {
                // Exact decimal comparison: a default that falls between grid points leaves the
                // default id at 0.
                if (defaultTemp.HasValue && t == defaultTemp.Value) {
                    m_defaultTemperatureId = allowedTemps.Count;
                }
                allowedTemps.Add(index);
                index += 1;
            }
            m_allowedTemperatureIds = allowedTemps;

            foreach (DayOfWeek dayOfWeek in EnumHelper< DayOfWeek >.Values) {
                this[dayOfWeek] = new DailyPlan( m_defaultTemperatureId );
            }
            if (Mode == eTimeProgMode.TempRange) {
                m_tempConverter = new TempConverter( this );
            }
        }

        #endregion

        public PilotExtras PilotExtras {
            get {
                return m_pilotExtras;
            }
            set {
                m_pilotExtras = value;
            }
        }

        public bool IsExtended {
            get; set;
        }

        /// <summary>
        /// Orders the seven days so that firstDayOfWeek comes first, for example Sunday..Saturday
        /// when Sunday is passed.
        /// </summary>
        public IEnumerable< KeyValuePair< DayOfWeek, DailyPlan > > DailyPlans( DayOfWeek firstDayOfWeek = DayOfWeek.Monday ) {
            Check.That< PreCondition >().WithId("710201000242").IsTrue( EnumHelper<DayOfWeek>.Contains( firstDayOfWeek ) );
            var mapper = new DayOfWeekMapper( firstDayOfWeek );
            return m_dayMap.OrderBy( pair => mapper.MappedValue( pair.Key ) );
        }

        /// <summary>
        /// The getter returns the live DailyPlan, so changes made through it change this plan. The
        /// setter stores a clone and re-points it at this plan.
        /// </summary>
        public DailyPlan this[DayOfWeek dayOfWeek] {
            get { return m_dayMap[dayOfWeek]; }
            set {
                IEnumerable< int > distinctTemperatures = value.Slices.Select( s => s.TemperatureId ).Distinct();
                // Every distinct id in the incoming day must be allowed, and the message lists
                // both sets when one is not.
                Check.That<PreCondition>().WithId("710201000244"   ).IsTrue( distinctTemperatures.All( x => m_allowedTemperatureIds.Contains( x ) ), () => "Some of " + distinctTemperatures.ToCommaSeparatedString() + " are not in " + m_allowedTemperatureIds.ToCommaSeparatedString() );
                DailyPlan slices = value.Clone();
                slices.WeeklyPlan = this;
                m_dayMap[dayOfWeek] = slices;
            }
        }

        public WeeklyPlan Clone() {
            return new WeeklyPlan( this );
        }

        public int DefaultTemperatureId {
            get {
                return m_defaultTemperatureId;
            }
        }

        public IEnumerable< int > AllowedTemperatureIds {
            get {
                return m_allowedTemperatureIds;
            }
        }

        /// <summary>
        /// Truncates toward zero. With base 18 and tick 0.5, 19.3 gives 1.3/0.5 = 2.6, so id 2.
        /// With a zero tick the decimal division throws DivideByZeroException.
        /// </summary>
        public int GetTemperatureId( decimal temperature ) {
            return (int) ( ( temperature - m_baseTemp ) / m_tempTick );
        }

        /// <summary>
        /// XORs the hashes of the seven day plans, so the result does not depend on the order of
        /// the days and ignores the plan-level fields.
        /// </summary>
        public int ShallowHashCode() {
            int result = 17;
            foreach (DayOfWeek currentDayOfWeek in EnumHelper<DayOfWeek>.Values) {
                DailyPlan on = this[currentDayOfWeek];
                result ^= on.GetHashCode() * 397;
            }
            return result;
        }

        /// <summary>
        /// Compares only the day plans, day by day. Tick, base, switches and the extended flag are
        /// ignored, unlike Equals.
        /// </summary>
        public bool ShallowEquals( WeeklyPlan other ) {
            if (other == null ) {
                return false;
            }
            foreach (DayOfWeek dayOfWeek in m_dayMap.Keys) {
                DailyPlan other1 = other[dayOfWeek];
                DailyPlan dayPlan1 = this[dayOfWeek];
                if (!other1.Equals(dayPlan1)) {
                    return false;
                }
            }
            return true;
        }

        [SkipDump]
        public decimal BaseTemp {
            get {
                return m_baseTemp;
            }
        }

        [SkipDump]
        public decimal TempTick {
            get {
                return m_tempTick;
            }
        }

        /// <summary>
        /// Finds the slice of now's weekday whose time window contains now's time of day.
        /// </summary>
        public int CurrentTemperatureId( DateTime now ) {
            DayOfWeek dayOfWeek = now.DayOfWeek;
            TimeSpan time = now.TimeOfDay;
            return this[dayOfWeek].SliceContaining( time ).TemperatureId;
        }

        /// <summary>
        /// True when every slice of every day uses the default id, that is, when nothing deviates
        /// from the default temperature.
        /// </summary>
        public bool IsEmpty() {
            foreach (DailyPlan dayPlan in m_dayMap.Values) {
                if (dayPlan.Slices.Any( x => x.TemperatureId != DefaultTemperatureId )) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks that every slice bound falls on the minute grid. 06:45 passes for 15 but fails
        /// for 10. Only the Minutes component is tested, so seconds are ignored.
        /// </summary>
        public bool HasValidResolution( int resolutionAsMinutes ) {
            Check.That<PreCondition>().WithId("161011105051").IsTrue( resolutionAsMinutes==10 || resolutionAsMinutes==15 );
            foreach (DailyPlan dayPlan in m_dayMap.Values) {
                foreach (DaySlice daySlice in dayPlan.Slices) {
                    if (daySlice.LowerBound.Minutes%resolutionAsMinutes!=0) {
                        return false;
                    }
                    if (daySlice.RoundedUpperBound.Minutes%resolutionAsMinutes!=0) {
                        return false;
                    }
                }
            }
            return true;
        }

        public eTimeProgMode Mode {
            get {
                if (TempTick == decimal.Zero) {
                    return eTimeProgMode.ComfortOrReduced;
                }
                return eTimeProgMode.TempRange;
            }
        }

        public decimal DefaultTemperature() {
            return Convert.FromId( DefaultTemperatureId );
        }

        public IEnumerable<decimal> AllowedTemperatures() {
            return m_allowedTemperatureIds.Select(id=>Convert.FromId(id));
        }
        /// <summary>
        /// Lowest and highest allowed temperature, or Range.Empty when there is no temperature
        /// grid.
        /// </summary>
        public Range<decimal> TempRange() {
            if (Mode==eTimeProgMode.ComfortOrReduced) {
                return Range<decimal>.Empty;
            }
            var minTemp = AllowedTemperatures().Min();
            var maxTemp = AllowedTemperatures().Max();
            return new Range<decimal>( minTemp, maxTemp);
        }

        /// <summary>
        /// Narrows the grid to the lowest and highest temperatures actually used by any slice,
        /// keeping the tick. The new plan's default id is 0, its lowest temperature.
        /// </summary>
        public WeeklyPlan ShrinkTempRange() {
            if (Mode==eTimeProgMode.ComfortOrReduced) {
                return this;
            }
            DaySlice[] allDaySlices = DailyPlans().SelectMany(x=>x.Value.Slices).ToArray();
            var minId = allDaySlices.Select(x=>x.TemperatureId).Min();
            var maxId = allDaySlices.Select( x => x.TemperatureId ).Max();
            decimal newMinTemp = Convert.FromId(minId);
            decimal newMaxTemp = Convert.FromId(maxId);
            // A single used temperature would give a one-id grid. Raising the top by one degree
            // gives a span, which still has to be a whole number of ticks. For example, all slices
            // at 20 with tick 0.5 gives 20..21, ids 0..2.
            if (newMinTemp==newMaxTemp) {
                newMaxTemp++;
            }
            var result = new WeeklyPlan( newMinTemp, newMaxTemp, TempTick) {MaxDailySwitches = MaxDailySwitches, IsExtended = IsExtended};
            result.PilotExtras = PilotExtras?.Clone();
            foreach (KeyValuePair< DayOfWeek, DailyPlan > kvpair in DailyPlans()) {
                // This day was pre-filled by the constructor with the default id, and the copied
                // slices are added onto it.
                DailyPlan targetDayPlan = result[kvpair.Key];
                foreach (DaySlice slice in kvpair.Value.Slices) {
                    decimal temp = Convert.FromId( slice.TemperatureId );
                    // The base may have moved, so ids are re-derived through the temperature. With
                    // the old base 18 and new base 19.5, old id 3 (19.5) becomes new id 0.
                    int newid = result.Convert.ToId( temp );
                    targetDayPlan.Add( slice.LowerBound, slice.RoundedUpperBound, newid);
                }
            }
            return result;
        }
        /// <summary>
        /// Widens the grid to the union of the used temperatures and minValue..maxValue. For
        /// example, used 19..21 with target 18..22 gives 18..22. Because the used range, not the
        /// current TempRange, is merged, allowed temperatures outside both are dropped.
        /// </summary>
        public WeeklyPlan InflateTempRange( decimal minValue, decimal maxValue ) {
            if (Mode==eTimeProgMode.ComfortOrReduced) {
                return this;
            }
            var targetTempRange = new Range< decimal >( minValue, maxValue );
            // No rebuild is needed when the current grid already matches the target exactly.
            if (TempRange().Equals(targetTempRange)) {
                return this;
            }
            DaySlice[] allDaySlices = DailyPlans().SelectMany(x=>x.Value.Slices).ToArray();
            var minId = allDaySlices.Select(x=>x.TemperatureId).Min();
            var maxId = allDaySlices.Select( x => x.TemperatureId ).Max();
            decimal newMin = Math.Min(Convert.FromId( minId ), targetTempRange.LowerBound );
            decimal newMax = Math.Max(Convert.FromId( maxId ), targetTempRange.UpperBound );
            targetTempRange = new Range< decimal >( newMin, newMax);
            // As in ShrinkTempRange, PilotExtras is copied to the result.
            var result = new WeeklyPlan( targetTempRange.LowerBound, targetTempRange.UpperBound, TempTick ) {MaxDailySwitches = MaxDailySwitches, IsExtended = IsExtended};
            result.PilotExtras = PilotExtras?.Clone();
            foreach (KeyValuePair< DayOfWeek, DailyPlan > kvpair in DailyPlans()) {
                DailyPlan targetDayPlan = result[kvpair.Key];
                foreach (DaySlice slice in kvpair.Value.Slices) {
                    decimal temp = Convert.FromId( slice.TemperatureId );
                    int newid = result.Convert.ToId( temp );
                    targetDayPlan.Add( slice.LowerBound, slice.RoundedUpperBound, newid );
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up the slice that is active at now and turns its id into a temperature through the
        /// plan's converter.
        /// </summary>
        public decimal CurrentTemperature( DateTime now ) {
            int id = CurrentTemperatureId( now );
            return Convert.FromId( id );
        }

        public ITempConverter Convert => m_tempConverter;

        public int MaxDailySwitches { get; set; }

        /// <summary>
        /// Lists every slice of eight consecutive calendar days, starting with the whole of now's
        /// date including slices already past. Each range ends one second before the next slice
        /// starts, so ranges do not overlap. Each slice is numbered from 0 in order.
        /// </summary>
        public IEnumerable< Tuple < Range< DateTime >, DaySlice, int > > TimedSlices( DateTime now ) {
            int id = -1;
            for (int dayOffset = 0; dayOffset < 8; dayOffset++ ) {
                DateTime d = now.AddDays( dayOffset );
                DailyPlan dayPlan = this[d.DayOfWeek];
                foreach (DaySlice slice in dayPlan.Slices.OrderBy(x=>x.LowerBound)) {
                    DateTime from = d.Date.Add(slice.LowerBound);
                    DateTime to = from.Add( slice.Duration.Subtract( TimeSpan.FromSeconds( 1 ) ) );
                    yield return Tuple.Create(UtilsLite.Range.Create(from, to), slice, ++id );
                }
            }
        }

        /// <summary>
        /// Next 7 days from now (inclusive)
        /// </summary>
        public IEnumerable< Tuple< DateTime, TimeSpan, int > > NextSlicesFromNowOn( DateTime now ) {
            // Each entry is a run of adjacent slices that share one temperature id, together with
            // the date and time at which the run starts.
            var slices = new List<MutableTuple<DateTime, List<DaySlice>>>();
            for (int dayOffset = 0; dayOffset < 8; dayOffset++ ) {
                DateTime d = now.AddDays( dayOffset );
                DailyPlan dayPlan = this[d.DayOfWeek];
                foreach (DaySlice slice in dayPlan.Slices.OrderBy(x=>x.LowerBound)) {
                    // Slices of today that start before now are skipped, including the slice
                    // running at now, so the first run begins at the next slice start.
                    if (dayOffset == 0 && slice.LowerBound < d.TimeOfDay) {
                        continue;
                    }
                    DateTime tempStart = d.Date.Add(slice.LowerBound);
                    if (slices.IsEmpty()) {
                        slices.Add( new MutableTuple< DateTime, List< DaySlice > > { Item1 = tempStart, Item2 = new List< DaySlice > { slice } } );
                    } else {
                        MutableTuple< DateTime, List< DaySlice > > last = slices.Last();
                        // Only the last run is checked, so a slice extends the current run when
                        // its temperature matches. Midnight does not split a run.
                        if (last.Item2.Last().TemperatureId == slice.TemperatureId)
                        {
                            last.Item2.Add(slice);
                        }
                        else
                        {
                            slices.Add( new MutableTuple< DateTime, List< DaySlice > > { Item1 = tempStart, Item2 = new List< DaySlice > { slice } } );
                        }
                    }
                }
            }
            // Turns each run into its start, its total duration and its temperature id.
            var slicex = slices.Select( x => Tuple.Create( x.Item1, TimeSpan.FromSeconds(x.Item2.Sum(s=>s.Duration.TotalSeconds)), x.Item2.First().TemperatureId ) ).ToArray();
            TimeSpan duration = TimeSpan.FromSeconds(slicex.Sum(x=>x.Item2.TotalSeconds));
            // With the partial first day skipped, up to eight days of slices must still add up to
            // at least seven days.
            Check.That< Assertion >().WithId("181031140925").IsTrue( duration >= TimeSpan.FromDays( 7 ) );
            var result = new List< Tuple< DateTime, TimeSpan, int > >( slicex.Length );
            double totalSeconds = 0;
            double sevenDaysInSeconds = TimeSpan.FromDays( 7 ).TotalSeconds;
            foreach (Tuple< DateTime, TimeSpan, int > tuple in slicex) {
                totalSeconds += tuple.Item2.TotalSeconds;
                // Whole runs are kept while the running total stays within seven days. With runs
                // of 3, 3.5 and 1 days, the third run would reach 7.5, so only the first two are
                // returned.
                if (totalSeconds > sevenDaysInSeconds) {
                    break;
                }
                result.Add(tuple);
            }
            return result;
        }

        #region object overrides

        /// <summary>
        /// Equality covers tick, base, MaxDailySwitches, IsExtended and each day plan. PilotExtras,
        /// the allowed ids and the default id are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as WeeklyPlan;
            if (other == null) return false;
            if (TempTick != other.TempTick) return false;
            if (BaseTemp != other.BaseTemp) return false;
            if (MaxDailySwitches != other.MaxDailySwitches) return false;
            if (IsExtended != other.IsExtended) return false;
            foreach (DayOfWeek dayOfWeek in m_dayMap.Keys) {
                DailyPlan other1 = other[dayOfWeek];
                DailyPlan dayPlan1 = this[dayOfWeek];
                if (!other1.Equals( dayPlan1 )) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Hashes the same fields that Equals compares. Day hashes are XORed in, so the order of
        /// the days does not matter.
        /// </summary>
        public override int GetHashCode() {
            int result = 17;
            result ^= BaseTemp.GetHashCode() * 397;
            result ^= TempTick.GetHashCode() * 397;
            result ^= MaxDailySwitches.GetHashCode() * 397;
            result ^= IsExtended.GetHashCode() * 397;
            foreach (DailyPlan on in m_dayMap.Values) {
                result ^= on.GetHashCode() * 397;
            }
            return result;
        }
        #endregion
    }
}
