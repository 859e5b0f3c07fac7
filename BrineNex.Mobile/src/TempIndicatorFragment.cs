/*
 * Displays a room temperature as an integer part plus one decimal digit, with an optional rotating
 * arrow. A click anywhere on the indicator panel is forwarded as this fragment's Click event. The
 * panel starts invisible, and callers reveal it with ShowOrHide after the view exists.
 * SetTemperature and ShowOrHide use the inflated views without null checks, so they must run after
 * OnCreateView. Animate only remembers its flag if called earlier.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    public class TempIndicatorFragment : FragmentBase
    {
        private TextView m_integerRoomTemperature;
        private RelativeLayout m_tempIndicatorComplete;
        private TextView m_gradeRoomTemperature;
        private TextView m_decimalRoomTemperature;
        private ImageView m_arrowCircleTemperature;
        /// <summary>
        /// Last value passed to Animate.
        /// </summary>
        private bool m_animate;

        [Inject]
        public IAppSettings Settings { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TempIndicator, container, false);
            m_integerRoomTemperature = view.FindViewById<TextView>(Resource.Id.TxtIntegerTemperature);
            m_gradeRoomTemperature = view.FindViewById<TextView>(Resource.Id.TxtGradeTemperature);
            m_decimalRoomTemperature = view.FindViewById<TextView>(Resource.Id.TxtDecimalTemperature);
            Check.That<Assertion>()
                 .WithId("710201000309")
                 .IsNotNull(m_integerRoomTemperature);
            m_tempIndicatorComplete = view.FindViewById<RelativeLayout>(Resource.Id.TempIndicatorComplete);
            // Hidden until ShowOrHide(true) is called.
            m_tempIndicatorComplete.Visibility = ViewStates.Invisible;
            m_tempIndicatorComplete.Click += _Handle_TxtTemperature_Click;
            m_arrowCircleTemperature = view.FindViewById<ImageView>(Resource.Id.ArrowCircleTemperature);
            // Both branches stop the arrow, so a freshly created view always starts without
            // animation whatever m_animate holds. A later Animate(true) is needed to start it.
            if (m_animate)
            {
                _StopArrowAnimation();
            }
            else
            {
                _StopArrowAnimation();
            }
            return view;
        }

        private void _Handle_TxtTemperature_Click(object sender, EventArgs e)
        {
            // Copying the delegate to a local before the null test avoids racing with a handler
            // being removed.
            var handler = Click;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void _StartArrowAnimation()
        {
            // The null check lets Animate be called before the view exists without failing.
            if (m_arrowCircleTemperature == null) { return; }
            m_arrowCircleTemperature.Visibility = ViewStates.Visible;
            var rotate = AnimationUtils.LoadAnimation(Activity, Resource.Animation.anim_rotation);
            m_arrowCircleTemperature.StartAnimation(rotate);
        }

        private void _StopArrowAnimation()
        {
            if (m_arrowCircleTemperature == null) { return; }
            // Gone removes the arrow from layout entirely, unlike the Invisible state used for the
            // whole panel.
            m_arrowCircleTemperature.Visibility = ViewStates.Gone;
            m_arrowCircleTemperature.ClearAnimation();
        }

        private static void _ShowTemperatureWithSmallDecimals(decimal temperature, TextView integerLabel, TextView decimalsLabel)
        {
            // Both casts truncate toward zero, so only one decimal digit is shown and nothing is
            // rounded. For example, 21.37 shows "21" and ".3", while 21.0 shows "21" and an empty
            // decimal label.
            var integerTemperature = (int)temperature;
            var decimals = (int)((temperature - integerTemperature) * 10);
            integerLabel.Text = integerTemperature.ToString();
            decimalsLabel.Text = decimals == 0 ? "" : "." + (decimals).ToString();
        }

        #region Public methods

        public void ShowOrHide(bool show)
        {
            m_tempIndicatorComplete.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
        }

        public event EventHandler Click;

        public void SetTemperature(double value)
        {
            FontManager.Current.SetTypeface(m_integerRoomTemperature);
            FontManager.Current.SetTypeface(m_gradeRoomTemperature);
            // Makes the degree and decimal labels visible every time a temperature is set.
            m_gradeRoomTemperature.Visibility = ViewStates.Visible;
            m_decimalRoomTemperature.Visibility = ViewStates.Visible;
            FontManager.Current.SetTypeface(m_decimalRoomTemperature);
            _ShowTemperatureWithSmallDecimals((decimal)value, m_integerRoomTemperature, m_decimalRoomTemperature);
        }

        /// <summary>
        /// Stores the flag and starts or stops the arrow immediately. It returns this so calls can
        /// be chained.
        /// </summary>
        public TempIndicatorFragment Animate(bool animate)
        {
            m_animate = animate;
            if (m_animate)
            {
                _StartArrowAnimation();
            }
            else
            {
                _StopArrowAnimation();
            }
            return this;
        }
        #endregion
    }
}
