/*
 * Draws one day's time program as a horizontal bar of colored temperature slices, with time labels
 * placed above and below. Update measures the screen, stores the bar width in dp in _State, and
 * rebuilds the bar from a Timebar. Each quota becomes its own full-width row, stacked in a
 * FrameLayout. Time labels alternate between top and bottom rows and are dropped when they would
 * overlap or run past the bar. A tap on the bar, and the copy button through
 * TimeProgCopyDialogFragment, are reported to the hosting activity. OnViewCreated must run before
 * Update, because drawing uses the inflated view and the density it records.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Heating.JsModels;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using Xamarin.Essentials;

namespace BrineNex.Mobile.TimeProgramming
{
	public class TimeProgItemFragment : FragmentBase<TimeProgItemFragment.MyState>, ITutorialSubject, ITutorialLifeCycle
	{
		/// <summary>
		/// Density recorded in OnViewCreated; it is used to convert the 31 dp row height to pixels.
		/// </summary>
		private double m_screenDensity;
		/// <summary>
		/// Right edge, in dp, of the last label drawn in the top row. It is reset to -1 for each
		/// redraw, so a label at position 0 can still be placed.
		/// </summary>
		private double m_topFirstPositionAvaible;
		private double m_bottomFirstPositionAvaible;
        /// <summary>
        /// Which row the next time label should try; it only switches after a label is actually
        /// drawn.
        /// </summary>
        private eTimeLabelPosition m_timeLabelPosition;
		private enum eTimeLabelPosition
		{
			Top,
			Bottom
		}
		/// <summary>
		/// Lower-case three-letter day prefix, for example "mon" for Monday, used to build content
		/// descriptions.
		/// </summary>
		private string dayAbbrevation = string.Empty;

        private DayOfWeek _DayOfWeek()
        {
            return EnumHelper<DayOfWeek>.Parse(Arguments.GetString(ArgumentKeys.DayOfWeek, string.Empty));
        }

        public Color ComfortColor { get; set; }
        public Color ReducedColor { get; set; }

        public IEnumerable<ColorByTempItemModel> TempRangeColors { get; set; }

        /// <summary>
        /// Comfort/reduced mode is chosen whenever TempRangeColors.IsNullOrEmpty() holds; otherwise
        /// colors come from the ranges.
        /// </summary>
        public bool IsComfortOrReduced => TempRangeColors.IsNullOrEmpty();

        public bool HideComfortTemp { get; set; }
        public bool HideReducedTemp { get; set; }
        public string ComfortText { get; set; }
        public string ReducedText { get; set; }

        /// <summary>
        /// The day is stored as its enum name and parsed back by _DayOfWeek.
        /// </summary>
        public static TimeProgItemFragment NewIstance(DayOfWeek day, bool isCopyVisible)
        {
            var instance = new TimeProgItemFragment
            {
                Arguments = new Bundle()
            };
            instance.Arguments.PutBoolean(ArgumentKeys.IsCopyVisible, isCopyVisible);
            instance.Arguments.PutString(ArgumentKeys.DayOfWeek, day.ToString());
            return instance;
        }

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_time_prog_item, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

            var dayOfWeek = _DayOfWeek();

            dayAbbrevation = dayOfWeek.ToString().Substring(0, 3).ToLower();

            txtDayOfWeek.Text = dayOfWeek.Translate();

            // The argument sets the initial visibility; a value saved in _State by SetCopyVisible
            // overrides it just below.
            lytCopy.Visibility = Arguments.GetBoolean(ArgumentKeys.IsCopyVisible) ? ViewStates.Visible : ViewStates.Invisible;

            lytCopy.Click += (sender, args) => _LytCopyOnClick(dayOfWeek);

			lytCopy.ContentDescription = "prog-btn-copy-" + dayAbbrevation;
			view.ContentDescription = "prog-time-slots-" + dayAbbrevation;

            var displayInfo = DeviceDisplay.MainDisplayInfo;
            m_screenDensity = displayInfo.Density;

            if (_State.IsCopyVisible.HasValue)
            {
                lytCopy.Visibility = _State.IsCopyVisible.Value ? ViewStates.Visible : ViewStates.Invisible;
            }
		}

        public void SetCopyVisible(bool visible)
        {
            // Kept in _State so OnViewCreated can reapply it if the view is created later.
            _State.IsCopyVisible = visible;
            if (lytCopy != null) lytCopy.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
        }

        private void _LytCopyOnClick(DayOfWeek day)
        {
            var shortDayOfWeek = day.Translate();
            var initValues = new TimeProgCopyDialogFragment.Init
            {
                Title = Resources.GetString(Resource.String.resources_string_copy_prog_day_title).FormatMe(shortDayOfWeek),
                Day = day
            };


            var frag1 = TimeProgCopyDialogFragment.NewIstance(initValues);
            var transaction = FragmentManager.BeginTransaction();
            frag1.Show(transaction, "dialog_fragment");
        }

        private void _Handle_CenterLayout_Touch(object sender, View.TouchEventArgs e)
        {
            // Highlights the bar while a finger is down and restores white on any other action.
            var backgroundColor = e.Event.Action == MotionEventActions.Down
                ? DroidResourcesHelper.GetColor(Resource.Color.prog_time_slot_touched, Activity.Theme)
                : DroidResourcesHelper.GetColor(Resource.Color.white, Activity.Theme);

            View.FindViewById<ViewGroup>(Resource.Id.lytTimeProgBar).SetBackgroundColor(backgroundColor);

            // Lifting the finger raises Click, which reaches _Handle_CenterLayout_Click and tells
            // the activity which day was tapped.
            if (e.Event.Action == MotionEventActions.Up)
            {
                ((View)sender).PerformClick();
            }
        }
        private void _Handle_CenterLayout_Click(object sender, EventArgs e)
        {
            (Activity as IEventsHandler)?.OnTimebarClick(_DayOfWeek());
        }

        private void _DrawDayProg(WeeklyProgViewModel.Timebar timebar)
        {
            if (timebar == null) return;

            // Clears the previous drawing so repeated Update calls do not stack bars.
            if (lytTimeProgBar.ChildCount > 0) lytTimeProgBar.RemoveAllViews();

            var topTextLayout = new FrameLayout(Context);
            lytTimeProgBar.AddView(topTextLayout, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
            var dataLayout = new FrameLayout(Context);
            lytTimeProgBar.AddView(dataLayout, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
            dataLayout.Click += _Handle_CenterLayout_Click;
            // The touch highlight is attached only when the copy button argument was true.
            if (Arguments.GetBoolean(ArgumentKeys.IsCopyVisible)) dataLayout.Touch += _Handle_CenterLayout_Touch;

            var botTextLayout = new FrameLayout(Context);
            lytTimeProgBar.AddView(botTextLayout, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));

            var sum = 0f;
            m_topFirstPositionAvaible = -1;
            m_bottomFirstPositionAvaible = -1;
		    // The first label always tries the bottom row.
		    m_timeLabelPosition = eTimeLabelPosition.Bottom;

            // Each quota gets a label attempt and a bar row. Example: two quotas of 0.25 then 0.75
            // give labels at positions 0 and 0.25. The first is drawn at the bottom, which
            // switches the next attempt to the top row.
            foreach (var item in timebar)
            {
                if (m_timeLabelPosition == eTimeLabelPosition.Top)
                {
                    _DrawTopText(item, sum).Do(view =>
                    {
                        topTextLayout.AddView(view, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
						m_timeLabelPosition = eTimeLabelPosition.Bottom;
                    });
                }
                else
                {
                    _DrawBottomText(item, sum).Do(view =>
                    {
                        botTextLayout.AddView(view, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
						m_timeLabelPosition = eTimeLabelPosition.Top;
                    });
                }

                // Rows are stacked in a FrameLayout, so each later quota's row is drawn above the
                // earlier ones.
                dataLayout.AddView(_GetCenterLayout(item, sum), new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, Convert.ToInt32(31 * m_screenDensity)));

                // Percentage is treated as a fraction of the whole bar; the running sum is the
                // next quota's start position.
                sum += (float)item.Percentage;
            }
        }

        private View _GetCenterLayout(WeeklyProgViewModel.Quota item, float absolutePosition)
        {
            var textView = new TextView(Context);

            // The slice's share of the bar in dp. Example: Percentage 0.25 with Barsize 312 gives
            // 78.
            var quotaSize = (double)item.Percentage * _State.Barsize;

            var txt = item.Temperature.FormatTemperatureCompact();
            if (IsComfortOrReduced)
            {
                if (item.IsComfort)
                {
                    if (HideComfortTemp) txt = "";
                    else
                        if (!ComfortText.IsNullOrBlank()) txt = ComfortText;
                }
                else
                {
                    // For comfort and reduced quotas, the label can be hidden or replaced by
                    // custom text.
                    if (HideReducedTemp) txt = "";
                    else
                        if (!ReducedText.IsNullOrBlank()) txt = ReducedText;
                }
            }


			//abiamo spazio per scrivere la temperatura
			if (_TextLength(textView, txt) + 10 > quotaSize) txt = "";

            // The label is cleared when its measured width plus 10 dp does not fit the slice.
            textView.Text = txt;
            textView.Gravity = GravityFlags.CenterVertical;
            textView.SetPadding(20, 0, 0, 0);
            textView.SetTextColor(Color.White);

            var prevTimedBarSliceInvisible = new LinearLayout(Context);
            prevTimedBarSliceInvisible.SetBackgroundColor(DroidResourcesHelper.GetColor(Resource.Color.transparent, Activity.Theme));

            var nextTimedBarSliceInvisible = new LinearLayout(Context);
            var timedBarSliceVisible = new LinearLayout(Context);
            timedBarSliceVisible.AddView(textView, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent));
            timedBarSliceVisible.SetBackgroundColor(_GetColor(item));
            //imposta il content description del pulsante comfort e reduced

            try
            {
                if (item.IsComfort)
                {
                    timedBarSliceVisible.ContentDescription = "prog-comf-temp-" + dayAbbrevation;
                }
                else
                {
                    timedBarSliceVisible.ContentDescription = "prog-red-temp-" + dayAbbrevation;
                }
            }
            catch { }


            var barQuotaLayout = new LinearLayout(Context);
            barQuotaLayout.Orientation = Orientation.Horizontal;

            //simuliamo il rect start
            const float smallWeight = 0.01f;
            // Example for position 0.25: the leading spacer takes 0.24, the 0.01 gap follows, and
            // the colored slice takes 0.76. The slice therefore runs from its start to the bar's
            // end, and the next quota's row is drawn over it.
            var rightWeight = absolutePosition - smallWeight;

            barQuotaLayout.AddView(nextTimedBarSliceInvisible, new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, rightWeight));
            //lasciamo buco bianco tra una fetta e l'altra
            if (absolutePosition > 0)
            {
                barQuotaLayout.AddView(prevTimedBarSliceInvisible, new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, smallWeight));
            }
            barQuotaLayout.AddView(timedBarSliceVisible, new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1 - rightWeight));

            return barQuotaLayout;
        }

        /// <summary>
        /// Comfort/reduced mode returns one of the two fixed colors. Otherwise it uses the first
        /// range containing the temperature, and Violet when no range matches.
        /// </summary>
        private Color _GetColor(WeeklyProgViewModel.Quota item)
        {
            //lascio per ora per retro compatibilità, finché i dispositivi non sono connessi in cloud
	        if (IsComfortOrReduced)
	        {
		        if (item.IsComfort == false)
			        return ReducedColor;
		        else
			        return ComfortColor;
	        }
	        else
	        {
		        var target = TempRangeColors.EmptyIfNull()
					.FirstOrDefault(x => x.IsContained(item.Temperature));

		        if (target != null)
			        return ColorHelper.FromHexString(target.HexColor);
	        }

	        return Color.Violet;
        }

        /// <summary>
        /// A top label is shown only when the top row is the current side, it starts past the
        /// previous top label's end, and it ends before the bar's end. Example: Barsize 312,
        /// position 0.5 and text width 30 give a start of 156 and an end of 186. With a previous
        /// end of 170 the label is hidden, and the side stays on top.
        /// </summary>
        private Option<View> _DrawTopText(WeeklyProgViewModel.Quota item, float absolutePosition)
        {
            var txtView = _DrawText(absolutePosition, out var textView);

            // The time is formatted with the "it" culture, whatever the device culture is.
            var txt = item.TimeOfDay.ToShortTimeString(new CultureInfo("it"));

            var barSize = absolutePosition*_State.Barsize;
            var textLen = barSize + _TextLength(textView, txt);
            textView.Visibility = barSize > m_topFirstPositionAvaible && textLen < _State.Barsize && m_timeLabelPosition == eTimeLabelPosition.Top ? ViewStates.Visible : ViewStates.Invisible;
            textView.Text = txt;

            if (textView.Visibility != ViewStates.Visible) return Option<View>.None;

            // Records this label's right edge so the next top label cannot overlap it.
            m_topFirstPositionAvaible = textLen;

            return Option<View>.Some(txtView);
        }

        /// <summary>
        /// Mirrors _DrawTopText, using the bottom row's last edge and the Bottom side.
        /// </summary>
        private Option<View> _DrawBottomText(WeeklyProgViewModel.Quota item, float absolutePosition)
        {
            var txtView = _DrawText(absolutePosition, out var textView);

            var txt = item.TimeOfDay.ToShortTimeString(new CultureInfo("it"));

            var barSize = absolutePosition * _State.Barsize;
            var textLen = barSize + _TextLength(textView, txt);
            textView.Visibility = barSize > m_bottomFirstPositionAvaible && textLen < _State.Barsize && m_timeLabelPosition == eTimeLabelPosition.Bottom ? ViewStates.Visible : ViewStates.Invisible;
            textView.Text = txt;

            if (textView.Visibility != ViewStates.Visible) return Option<View>.None;

            m_bottomFirstPositionAvaible = textLen;

            return Option<View>.Some(txtView);
        }

        private double _TextLength(TextView textView, string text)
        {
            var paint = new Paint();
            paint.TextSize = textView.TextSize;
            paint.SetTypeface(textView.Typeface);
            var bounds = new Rect();
            paint.GetTextBounds(text, 0, text.Length, bounds);
            // Divides the pixel width by density, giving dp, so it can be compared with Barsize.
            return (bounds.Width() / _State.ScreenDensity);
        }

        /// <summary>
        /// Positions a single-line gray label. A spacer weighted by absolutePosition is followed by
        /// a container weighted by the rest, so the text starts at that fraction of the width.
        /// </summary>
        private View _DrawText(float absolutePosition, out TextView textView)
        {
            textView = new TextView(Context)
            {
                Gravity = GravityFlags.CenterVertical,
                Tag = "text_view_"
            };

            textView.SetTextColor(Color.Gray);
            textView.SetMaxLines(1);
            textView.SetLines(1);
            textView.SetSingleLine();
            textView.Ellipsize = Android.Text.TextUtils.TruncateAt.End;

            var prevTimedBarSliceInvisible = new LinearLayout(Context);
            var nextTimedBarSliceInvisible = new LinearLayout(Context);

            nextTimedBarSliceInvisible.AddView(textView, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent));

            var barQuotaLayout = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
            barQuotaLayout.AddView(prevTimedBarSliceInvisible, new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, absolutePosition));
            barQuotaLayout.AddView(nextTimedBarSliceInvisible, new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1 - absolutePosition));

            return barQuotaLayout;
        }

        public void Update(WeeklyProgViewModel.Timebar timebar)
        {
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            _State.ScreenDensity = displayInfo.Density;
            // Example: a 1080 px wide display at density 3 is 360 dp wide, giving a Barsize of
            // 312.
            var width = displayInfo.Width / displayInfo.Density;

            _State.Barsize = Convert.ToInt32(width) - 48;

            _DrawDayProg(timebar);
        }

        private static class ArgumentKeys
        {
            public const string DayOfWeek = "DayOfWeek";
            public const string IsCopyVisible = "IsCopyVisible";
        }

        public interface IEventsHandler
        {
            void OnTimebarClick(DayOfWeek day);
        }


        /// <summary>
        /// Bar width in dp, the density used for text measurement, and the optional copy button
        /// override.
        /// </summary>
        public class MyState
        {
            public int Barsize { get; set; }
            public double ScreenDensity { get; set; }
            public bool? IsCopyVisible { get; set; }
        }


        public void EnterTutorialMode()
        {
        }

        public void ExitTutorialMode()
        {
        }

        /// <summary>
        /// Gives the tutorial the screen coordinates of the ImgCheck view under the CTR key.
        /// </summary>
        public Dictionary<ePoi, Coords> Pois()
        {
            var pois = new Dictionary<ePoi, Coords>();

            var lytCheck = View.FindViewById<ImageView>(Resource.Id.ImgCheck);
            int[] location = new int[2];
            lytCheck.GetLocationOnScreen(location);
            pois.Add(ePoi.CTR, new Coords(location[0], location[1]));

            return pois;
        }
        /// <summary>
        /// Each of these properties searches the fragment's view again on every access.
        /// </summary>
        public LinearLayout lytTimeProgBar => View.FindViewById<LinearLayout>(Resource.Id.lytTimeProgBar);
        public LinearLayout lytCopy => View.FindViewById<LinearLayout>(Resource.Id.lytCopy);
        public TextView txtDayOfWeek => View.FindViewById<TextView>(Resource.Id.txtDayOfWeek);
    }
}
