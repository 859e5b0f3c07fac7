/*
 * Copies one day's plan from a weekly plan onto other days, driven by gestures on seven timebar
 * fragments. Initialize binds each day to its label and wires the timebar handlers. A long click
 * picks the source day and raises CopyStarted. Clicks on other days then toggle them as targets
 * and preview the source plan on them. Apply writes the source plan into the weekly plan for each
 * target. Reset redraws every timebar from the weekly plan, clears the selection and raises
 * CopyEnded. Initialize must run once before any gesture, Reset or Apply; WeeklyPlan can be set
 * before or after it.
 */
using System;
using BrineNex.Common.TimeProg;
using UtilsLite;
using System.Collections.Generic;
using UtilsLite.Diagnostics;
using System.Linq;
using UtilsLite.Extensions;
using BrineNex.Mobile.Infrastructure;
using Android.Widget;

namespace BrineNex.Mobile.TimeProgramming
{
    public class CopyManager
    {
        #region Nested Types

        /// <summary>
        /// Source and Target share the selected background, UnselectedTarget marks a day that can
        /// still be chosen, and None restores the plain label.
        /// </summary>
        enum eCopyState : byte
        {
            None = 0,
            Source = 1,
            UnselectedTarget = 2,
            Target = 3
        }

        #endregion

        #region Fields

        readonly object m_locker = new object();
        readonly IWeekProgPageFragment m_weekProgPageFragment;
        /// <summary>
        /// Filled by Initialize, which binds the labels in display order.
        /// </summary>
        readonly Dictionary<DayOfWeek, TextView> m_labelMap = new Dictionary<DayOfWeek, TextView>(7);
        /// <summary>
        /// Holds the days chosen while copying. Changes here only affect the display until Apply
        /// writes them into the weekly plan.
        /// </summary>
        readonly HashSet<DayOfWeek> m_targets = new HashSet<DayOfWeek>();
        IDictionary<DayOfWeek, TimebarFragment> m_timeBars;
        WeeklyPlan m_weeklyPlan = new WeeklyPlan();
        bool m_initialized;
        /// <summary>
        /// Null when no copy is in progress; Copying reads this field.
        /// </summary>
        DayOfWeek? m_source;

        #endregion

        #region Constructors

        public CopyManager(IWeekProgPageFragment weekProgPageFragment)
        {
            Check.That<PreCondition>().WithId("710201000357").IsNotNull(weekProgPageFragment);
            m_weekProgPageFragment = weekProgPageFragment;
        }

        #endregion

        #region Methods

        void _DrawCopyState(DayOfWeek dayOfWeek, eCopyState copyState)
        {
            Check.That<PreCondition>().WithId("710201000358").IsTrue(EnumHelper<DayOfWeek>.Contains(dayOfWeek));
            Check.That<PreCondition>().WithId("710201000359").IsTrue(EnumHelper<eCopyState>.Contains(copyState));

            // The indexer throws if Initialize has not yet bound this day's label.
            var textView = m_labelMap[dayOfWeek];

            switch (copyState)
            {
                case eCopyState.Source:
                case eCopyState.Target:
                    textView.SetBackgroundDrawable(m_weekProgPageFragment.Resources.GetDrawable(Resource.Drawable.WeekProgramBarLabelSelectedState));
                    break;
                case eCopyState.UnselectedTarget:
                    textView.SetBackgroundDrawable(m_weekProgPageFragment.Resources.GetDrawable(Resource.Drawable.WeekProgramBarLabelCopyState));
                    break;
                case eCopyState.None:
                    textView.SetBackgroundDrawable(m_weekProgPageFragment.Resources.GetDrawable(Resource.Drawable.WeekProgramBarLabelState));
                    break;
            }
        }


        #endregion

        #region API

        /// <summary>
        /// Replaces the plan used for previews, Apply and Reset, and returns this instance so the
        /// call can be chained with Initialize. Until it is called, an empty WeeklyPlan is used.
        /// </summary>
        public CopyManager WeeklyPlan(WeeklyPlan weeklyPlan)
        {
            Check.That<PreCondition>().WithId("710201000400").IsNotNull(weeklyPlan);
            m_weeklyPlan = weeklyPlan;
            return this;
        }

        public CopyManager Initialize(IDictionary<DayOfWeek, TimebarFragment> timeBars)
        {
            Check.That<PreCondition>().WithId("710201000401").IsNotNull(timeBars);
            Check.That<PreCondition>().WithId("710201000402").IsTrue(timeBars.Count == 7);
            Check.That<PreCondition>().WithId("710201000403").IsTrue(timeBars.Values.All(x => x != null));

            lock (m_locker)
            {
                // The lock together with this flag allows only one initialization, so handlers are
                // never attached twice.
                Check.That<PreCondition>().WithId("710201000404").IsTrue(!m_initialized);
                m_initialized = true;

                m_timeBars = timeBars;

                int index = 0;
                var dayOfWeekMapper = new DayOfWeekMapper(SystemCulture.Current.DateTimeFormat.FirstDayOfWeek, 1);
                // Days are ordered by the mapper built from the culture's first day of week, so
                // label index n is bound to the nth day in that order.
                foreach (var day in EnumHelper<DayOfWeek>.Values.OrderBy(dayOfWeekMapper.MappedValue))
                {
                    var textView = m_weekProgPageFragment.FindViewById<TextView>(ResourceHelper.DayLabelViewId(index));
                    m_labelMap.Add(day, textView);

                    // ReSharper disable once AccessToModifiedClosure
                    var timebarFragment = m_timeBars[day];

                    // Each handler captures its own day, because C# gives a foreach variable a new
                    // binding on every iteration. Clicks do nothing unless a copy is in progress,
                    // and clicking the source day does nothing either.
                    timebarFragment.Click += (sender, args) =>
                    {
                        if (!m_source.HasValue)
                        {
                            return;
                        }

                        if (m_source.Value == day)
                        {
                            return;
                        }

                        // Deselecting a target redraws the day's own plan. Selecting a target
                        // previews the source plan on it.
                        if (m_targets.Contains(day))
                        {
                            m_targets.Remove(day);
                            m_timeBars[day].Redraw(m_weeklyPlan[day]);
                            _DrawCopyState(day, eCopyState.UnselectedTarget);
                        }
                        else
                        {
                            m_targets.Add(day);
                            m_timeBars[day].Redraw(m_weeklyPlan[m_source.Value]);
                            _DrawCopyState(day, eCopyState.Target);
                        }
                    };

                    timebarFragment.LongClick += (sender, args) =>
                    {
                        // A source can be chosen only when no copy is in progress, so long clicks
                        // during a copy are ignored until Reset clears the source.
                        if (Copying)
                        {
                            return;
                        }

                        var to = !Copying;

                        m_source = day;
                        _DrawCopyState(day, eCopyState.Source);

                        if (to)
                        {
                            foreach (var otherDayOfWeek in EnumHelper<DayOfWeek>.Values.Where(x => x != m_source.Value))
                            {
                                _DrawCopyState(otherDayOfWeek, eCopyState.UnselectedTarget);
                            }

                            var handler = CopyStarted;
                            if (handler != null)
                            {
                                handler(this, EventArgs.Empty);
                            }
                        }
                    };

                    ++index;
                }
            }

            return this;
        }

        public void Reset(bool raiseEvents = true)
        {
            // Every timebar is redrawn from the weekly plan, which throws away the previews drawn
            // on unapplied targets.
            foreach (var source in m_weeklyPlan.DailyPlans())
            {
                var dayOfWeek = source.Key;
                var dailyPlan = source.Value;
                m_timeBars[dayOfWeek].Redraw(dailyPlan);
            }

            foreach (var day in EnumHelper<DayOfWeek>.Values)
            {
                _DrawCopyState(day, eCopyState.None);
            }

            m_source = null;
            m_targets.Clear();

            // Passing false clears the copy state without raising CopyEnded.
            if (raiseEvents)
            {
                var handler = CopyEnded;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public void Apply()
        {
            // A source is required, so Apply is valid only while Copying is true.
            Check.That<PreCondition>().WithId("710201000405").IsNotNull(m_source);

            var sourceDailyPlan = m_weeklyPlan[m_source.Value];
            // Each target gets its own result of Clone. For example, with source Monday and
            // targets Tuesday and Wednesday, the two days receive separate Clone results rather
            // than Monday's instance. With no targets, only the reset happens.
            foreach (var target in m_targets)
            {
                m_weeklyPlan[target] = sourceDailyPlan.Clone();
            }

            Reset();
        }

        #endregion

        #region Properties

        public bool Copying
        {
            get { return m_source.HasValue; }
        }

        #endregion

        #region Events

        public event EventHandler CopyStarted;
        public event EventHandler CopyEnded;

        #endregion
    }
}
