/*
 * Draws one day's programme as eight three-hour segments, each a horizontal LinearLayout filled
 * with coloured blocks whose layout weights count quarter-hour slots, so a full segment adds up to
 * 12. Redraw turns a DailyPlan into per-segment lists of SegmentItem, compares them with the lists
 * drawn last time and rebuilds only the segments that changed. OnCreateView must run first: it
 * binds the eight layouts and resets the stored lists, and Redraw does nothing while no view
 * exists. Touches go through a GestureDetector to a SwipeGestureListener, whose taps, long presses
 * and swipes are raised again as this fragment's own events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BrineNex.Common.TimeProg;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.TimeProgramming
{
    public class TimebarFragment
        : Infrastructure.FragmentBase, View.IOnTouchListener, GestureDetector.IOnGestureListener
    {
        private View m_viewMain;
        private readonly Infrastructure.SwipeGestureListener m_gestureListener = new Infrastructure.SwipeGestureListener(40, 40);
        private readonly List<Tuple<TimeSpan, LinearLayout>> m_segments = new List<Tuple<TimeSpan, LinearLayout>>();
        private GestureDetector m_gestureDetector;
        /// <summary>
        /// Index i holds the blocks currently drawn in segment i; Redraw compares against it.
        /// </summary>
        private List<List<SegmentItem>> m_dataSource = new List<List<SegmentItem>>();

        public TimebarFragment()
        {
            m_gestureListener.SingleTapUp += _Handle_GestureListener_SingleTapUp;
            m_gestureListener.LongPress += _Handle_GestureListener_LongPress;

            m_gestureListener.SwipeRight += _Handle_GestureListener_SwipeRight;
            m_gestureListener.SwipeLeft += _Handle_GestureListener_SwipeLeft;

            // These placeholder lists, one per segment, each hold a single full-length economy
            // block; OnCreateView replaces them before any Redraw can read them.
            for (int i = 0; i < 8; i++)
            {
                m_dataSource.Add(new List<SegmentItem> {
                    new SegmentItem(12, false),
                });
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_viewMain = inflater.Inflate(Resource.Layout.Timebar, container, attachToRoot: false);
            m_gestureDetector = new GestureDetector(Activity, this);
            m_viewMain.SetOnTouchListener(this);

            // Cleared so that a recreated view does not add eight more entries after the old ones.
            m_segments.Clear();
            // Each entry pairs a segment's start time with its layout, and list order is the
            // segment index that m_dataSource follows.
            m_segments.Add(Tuple.Create(TimeSpan.FromHours( 0), m_viewMain.FindViewById<LinearLayout>(Resource.Id.timebar_part_1)));
            m_segments.Add(Tuple.Create(TimeSpan.FromHours( 3), m_viewMain.FindViewById<LinearLayout>(Resource.Id.timebar_part_2)));
            m_segments.Add(Tuple.Create(TimeSpan.FromHours( 6), m_viewMain.FindViewById<LinearLayout>(Resource.Id.timebar_part_3)));
            m_segments.Add(Tuple.Create(TimeSpan.FromHours( 9), m_viewMain.FindViewById<LinearLayout>(Resource.Id.timebar_part_4)));
            m_segments.Add(Tuple.Create(TimeSpan.FromHours(12), m_viewMain.FindViewById<LinearLayout>(Resource.Id.timebar_part_5)));
            m_segments.Add(Tuple.Create(TimeSpan.FromHours(15), m_viewMain.FindViewById<LinearLayout>(Resource.Id.timebar_part_6)));
            m_segments.Add(Tuple.Create(TimeSpan.FromHours(18), m_viewMain.FindViewById<LinearLayout>(Resource.Id.timebar_part_7)));
            m_segments.Add(Tuple.Create(TimeSpan.FromHours(21), m_viewMain.FindViewById<LinearLayout>(Resource.Id.timebar_part_8)));
            // Fresh layouts hold no items yet, so the next Redraw paints every non-empty segment.
            m_dataSource = m_segments.Select(s => new List<SegmentItem>()).ToList();

            return m_viewMain;
        }

        private View _CreateView(int weight, bool comfort)
        {
            var view = new View(Activity);
            // A width of 0 with a weight makes the layout share its width by weight. In a segment
            // whose weights total 12, weight 4 spans a third, which is one hour.
            view.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, weight);
            var comfortColor = Resources.GetColor(Resource.Color.comfort_segment);
            var economyColor = Resources.GetColor(Resource.Color.economy_segment);
            view.SetBackgroundColor(comfort ? comfortColor : economyColor);
            return view;
        }

        private List<List<SegmentItem>> _BuildDataSource(DailyPlan dailyPlan)
        {
            // Each segment has 12 slots of 15 minutes, which is why a full segment gets weight 12.
            const int slotDurationMinutes = 15;

            var dataSource = new List<List<SegmentItem>>();

            foreach (var segment in m_segments)
            {
                var segmentDataList = new List<SegmentItem>();
                dataSource.Add(segmentDataList);

                var segmentStart = segment.Item1;
                // The upper bound stops 1 ms before the next segment's start, so the boundary
                // instant, such as 03:00, lies only in the next segment's range.
                var segmentRange = new Range<TimeSpan>(segmentStart, segmentStart.Add(TimeSpan.FromHours(3) - TimeSpan.FromMilliseconds(1)));
                var slices = dailyPlan.Slices
                    .Where(s => s.Overlaps(segmentRange))
                    .ToArray();

                foreach (var slice in slices)
                {
                    // The first branch gives the whole segment weight 12, the second weighs the
                    // slice by its own duration, and the last by the part inside the segment;
                    // TemperatureId 1 is drawn as comfort.
                    if (slice.Contains(segmentRange))
                    {
                        segmentDataList.Add(new SegmentItem(12, slice.TemperatureId == 1));
                    }

                    else if (slice.IsContainedBy(segmentRange))
                    {
                        // A 45-minute slice gives 45 / 15 = 3 slots, and integer division drops
                        // any partial slot; the result must fall in 1–12 to pass SegmentItem's
                        // check.
                        int num = (int)slice.Duration.TotalMinutes / slotDurationMinutes;
                        segmentDataList.Add(new SegmentItem(num, slice.TemperatureId == 1));
                    }

                    else
                    {
                        var paintRange = segmentRange.Intersect(slice);
                        TimeSpan intersectDuration = paintRange.UpperBound - paintRange.LowerBound;
                        // The overlap ends 1 ms short of the segment end, so its minutes are
                        // rounded up before dividing. A slice from 07:00 to 10:00 in the 06:00
                        // segment overlaps about 119.99998 minutes, which becomes 120 and gives 8
                        // slots.
                        var num = (int)MathEx.Ceiling(intersectDuration.TotalMinutes, 0) / slotDurationMinutes;
                        segmentDataList.Add(new SegmentItem(num, slice.TemperatureId == 1));
                    }
                }
            }

            return dataSource;
        }

        public void Redraw(DailyPlan dailyPlan)
        {
            Check.That<PreCondition>().WithId("710201000421").IsNotNull(dailyPlan);

            // Before OnCreateView there are no layouts to paint, so the plan is dropped and a
            // later call has to supply it again.
            if (m_viewMain == null)
                return;

            // The old lists are captured before m_dataSource is replaced, and index i in both
            // matches m_segments[i].
            var old_dataSource = m_dataSource.ToArray();
            var new_dataSource = _BuildDataSource(dailyPlan);
            m_dataSource = new_dataSource;

            for (int i = 0; i < m_segments.Count; i++)
            {
                var oldSegmentDataList = old_dataSource[i];
                var newSegmentDataSource = new_dataSource[i];
                // SequenceEqual uses SegmentItem.Equals, so a segment is repainted only when its
                // block count, or some block's weight or colour, differs.
                if (!oldSegmentDataList.SequenceEqual(newSegmentDataSource))
                {
                    var segment = m_segments[i];
                    var layout = segment.Item2;
                    layout.RemoveAllViews();
                    foreach (var s1 in newSegmentDataSource)
                    {
                        layout.AddView(_CreateView(s1.Weight, s1.IsComfort));
                    }
                }
            }
        }

        /// <summary>
        /// Raised with the fragment as sender and empty arguments; the motion event from the
        /// listener is not passed on.
        /// </summary>
        public event EventHandler Click;
        public event EventHandler LongClick;
        public event EventHandler SwipeBack;
        public event EventHandler SwipeForward;

        /// <summary>
        /// The detector's result decides whether this view keeps receiving the rest of the gesture.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            return m_gestureDetector.OnTouchEvent(e);
        }

        private void _Handle_GestureListener_LongPress(object sender, EventArgs<MotionEvent> e)
        {
            var temp = LongClick; if (temp != null) temp(this, EventArgs.Empty);
        }

        private void _Handle_GestureListener_SingleTapUp(object sender, EventArgs<MotionEvent> e)
        {
            var temp = Click; if (temp != null) temp(this, EventArgs.Empty);
        }

        private void _Handle_GestureListener_SwipeRight(object sender, EventArgs e)
        {
            var temp = SwipeBack; if (temp != null) temp(this, EventArgs.Empty);
        }

        private void _Handle_GestureListener_SwipeLeft(object sender, EventArgs e)
        {
            var temp = SwipeForward; if (temp != null) temp(this, EventArgs.Empty);
        }

        /// <summary>
        /// On a down event, this result reaches OnTouch through the detector; if it is false, the
        /// view stops getting the gesture's later events.
        /// </summary>
        public bool OnDown(MotionEvent e)
        {
            return m_gestureListener.OnDown(e);
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return m_gestureListener.OnFling(e1, e2, velocityX, velocityY);
        }

        public void OnLongPress(MotionEvent e)
        {
            m_gestureListener.OnLongPress(e);
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return m_gestureListener.OnScroll(e1, e2, distanceX, distanceY);
        }

        public void OnShowPress(MotionEvent e)
        {
            m_gestureListener.OnShowPress(e);
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return m_gestureListener.OnSingleTapUp(e);
        }

        /// <summary>
        /// A value object for one coloured block: a weight of 1–12 quarter-hours and a comfort
        /// flag. Equality by value lets Redraw compare lists of them.
        /// </summary>
        public class SegmentItem
        {
            private readonly int m_weight;
            private readonly bool m_isComfort;

            public SegmentItem(int weight, bool isComfort)
            {
                Check.That<PreCondition>().WithId("160718123626").IsTrue(weight >= 1 && weight <= 12);
                m_weight = weight;
                m_isComfort = isComfort;
            }

            public int Weight
            {
                get { return m_weight; }
            }

            public bool IsComfort
            {
                get { return m_isComfort; }
            }

            public override bool Equals(object obj)
            {
                var other = obj as SegmentItem;
                if (other == null)
                    return false;
                return Equals(other);
            }

            public bool Equals(SegmentItem other)
            {
                return m_weight == other.m_weight && m_isComfort == other.m_isComfort;
            }

            public override int GetHashCode()
            {
                unchecked // Overflow is fine, just wrap
                {
                    return (m_weight*397) ^ m_isComfort.GetHashCode();
                }
            }
        }
    }
}
