/*
 * Shows two temperatures, each split into an integer label and a one-decimal label. Taps anywhere
 * on the root layout are relayed through Click. A rotating arrow image can be shown or hidden. All
 * labels and the root are found in OnCreateView, so SetDesiredTemperature, SetMeasuredTemperature
 * and ShowOrHide need the view to exist first. Animate checks for a missing image and only records
 * the request. The indicator starts invisible until ShowOrHide(true) is called.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Infrastructure;
using Android.Widget;

namespace BrineNex.Mobile
{
	public class DoubleTempIndicatorFragment : FragmentBase
	{
		TextView m_integerConfortTemperature;
		TextView m_integerDesiredTemperature;
		RelativeLayout m_tempIndicatorComplete;
		TextView m_gradeConfortTemperature;
		TextView m_decimalConfortTemperature;
		TextView m_gradeDesideredTemperature;
		TextView m_decimalDesideredTemperature;
		ImageView m_arrowCircleDoubleTemperature;
		/// <summary>
		/// Holds the value last passed to Animate.
		/// </summary>
		bool m_animate;

		public event EventHandler Click;

		[Inject]
		public IAppSettings Settings { get; set; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.DoubleTempIndicatorFragment, container, false);
			m_integerConfortTemperature = view.FindViewById<TextView>(Resource.Id.DoubleTempIndicator_ConfortTemperatureIntPart);
			m_integerDesiredTemperature = view.FindViewById<TextView>(Resource.Id.DoubleTempIndicator_DesideredTemperatureIntPart);
			m_gradeConfortTemperature = view.FindViewById<TextView>(Resource.Id.DoubleTempIndicator_ConfortTemperatureGrade);
			m_decimalConfortTemperature = view.FindViewById<TextView>(Resource.Id.DoubleTempIndicator_ConfortTemperatureDecimalPart);
			m_gradeDesideredTemperature = view.FindViewById<TextView>(Resource.Id.DoubleTempIndicator_DesideredTemperatureGrade);
			m_decimalDesideredTemperature = view.FindViewById<TextView>(Resource.Id.DoubleTempIndicator_DesideredTemperatureDecimalPart);
			Check.That<Assertion>()
				.WithId("710201000258")
				.IsNotNull(m_integerConfortTemperature);
			m_tempIndicatorComplete = view.FindViewById<RelativeLayout>(Resource.Id.DoubleTempIndicator_Root);
			// Invisible rather than Gone keeps the indicator's space in the layout while it is
			// hidden.
			m_tempIndicatorComplete.Visibility = ViewStates.Invisible;
			// Any tap on the root layout ends up in the public Click event.
			m_tempIndicatorComplete.Click += _Handle_TxtTemperature_Click;
			m_arrowCircleDoubleTemperature = view.FindViewById<ImageView>(Resource.Id.DoubleTempIndicator_Animation);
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

		void _Handle_TxtTemperature_Click(object sender, EventArgs e)
		{
			if (Click != null)
			{
				// The original sender is replaced by this fragment, so subscribers always receive
				// the fragment as sender.
				Click(this, e);
			}
		}

		private void _StartArrowAnimation()
		{
			// Animate may run before OnCreateView has found the image. In that case nothing
			// happens to the view, but m_animate still records the request.
			if (m_arrowCircleDoubleTemperature == null)
			{
				return;
			}

			m_arrowCircleDoubleTemperature.Visibility = ViewStates.Visible;
			// The rotation animation is loaded from resources on each start and needs the fragment
			// to be attached to an Activity.
			var anim = AnimationUtils.LoadAnimation(Activity, Resource.Animation.animation_rotate_360);
			m_arrowCircleDoubleTemperature.StartAnimation(anim);
		}

		private void _StopArrowAnimation()
		{
			if (m_arrowCircleDoubleTemperature == null)
			{
				return;
			}

			// Gone removes the arrow from the layout, and ClearAnimation stops any rotation that
			// is running.
			m_arrowCircleDoubleTemperature.Visibility = ViewStates.Gone;
			m_arrowCircleDoubleTemperature.ClearAnimation();
		}

		private static void _ShowTemperatureWithSmallDecimals(decimal temperature, TextView integerLabel, TextView decimalsLabel)
		{
			// Both casts truncate toward zero, so only the first decimal digit is kept and it is
			// not rounded. For example, 21.57 gives "21" and ".5". A whole value such as 21.0
			// leaves the decimal label empty.
			int intValue = (int)temperature;
			int decimalValue = (int)((temperature - intValue) * 10);

			integerLabel.Text = intValue.ToString();
			decimalsLabel.Text = decimalValue == 0 ? "" : "." + decimalValue;
		}

		public void ShowOrHide(bool show)
		{
			// Hiding uses Invisible, matching the initial state set in OnCreateView, so the layout
			// does not shift.
			m_tempIndicatorComplete.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
		}
		/// <summary>
		/// Returns this fragment so calls can be chained.
		/// </summary>
		public DoubleTempIndicatorFragment Animate(bool animate)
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

		public void SetDesiredTemperature(double value)
		{
			// Despite its name, this method fills the three Confort labels. The typeface is
			// applied again on every call.
			FontManager.Current.SetTypeface(m_integerConfortTemperature);
			FontManager.Current.SetTypeface(m_gradeConfortTemperature);
			FontManager.Current.SetTypeface(m_decimalConfortTemperature);

			// Converting a double to decimal throws OverflowException for NaN, infinity or values
			// outside decimal's range.
			_ShowTemperatureWithSmallDecimals((decimal)value, m_integerConfortTemperature, m_decimalConfortTemperature);
		}

		public void SetMeasuredTemperature(double value)
		{
			// This method fills the three Desidered labels.
			FontManager.Current.SetTypeface(m_integerDesiredTemperature);
			FontManager.Current.SetTypeface(m_gradeDesideredTemperature);
			FontManager.Current.SetTypeface(m_decimalDesideredTemperature);

			_ShowTemperatureWithSmallDecimals((decimal)value, m_integerDesiredTemperature, m_decimalDesideredTemperature);
		}
	}
}
