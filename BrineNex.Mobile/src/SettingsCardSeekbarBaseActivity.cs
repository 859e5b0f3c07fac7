/*
 * Base for single-slider setting screens: it inflates slider_layout, looks up its views into
 * protected fields for subclasses, and shows the OK and Cancel buttons once the user starts
 * dragging. It also converts between a 0–100 slider position and a temperature in a given range.
 * Subclasses must call base.OnCreate before touching any of the fields.
 */
using System;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Droid;

namespace BrineNex.Mobile
{
	public class SettingsCardSeekbarBaseActivity : FragmentActivityBase
	{
		protected TextView txtTitle;
		protected TextView txtBody;
		protected TextView txtCardTitle;

		protected TextView txtValue;
		protected TextView txtBar1;
		protected TextView txtBar2;
		protected TextView txtBar3;
		protected TextView txtOffsetMin;
		protected TextView txtOffsetZero;
		protected TextView txtOffsetMax;

		protected LinearLayout lytButtons;
		protected Button btnOk;
		protected Button btnCancel;

		protected SeekBar slider;
		/// <summary>
		/// True between touch start and touch stop on the slider; set here for subclasses to read.
		/// </summary>
		protected bool _DraggingSeekBar;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.slider_layout);
			_SetToolbarAsActionBar(true);

			txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
			txtBody = FindViewById<TextView>(Resource.Id.txtBody);
			txtCardTitle = FindViewById<TextView>(Resource.Id.txtCardTitle);

			txtValue = FindViewById<TextView>(Resource.Id.txtValue);
			txtBar1 = FindViewById<TextView>(Resource.Id.txtBar1);
			txtBar2 = FindViewById<TextView>(Resource.Id.txtBar2);
			txtBar3 = FindViewById<TextView>(Resource.Id.txtBar3);
			txtOffsetMin = FindViewById<TextView>(Resource.Id.txtOffsetMin);
			txtOffsetZero = FindViewById<TextView>(Resource.Id.txtOffsetZero);
			txtOffsetMax = FindViewById<TextView>(Resource.Id.txtOffsetMax);

			slider = FindViewById<SeekBar>(Resource.Id.slider);

			lytButtons = FindViewById<LinearLayout>(Resource.Id.lytButtons);
			btnOk = FindViewById<Button>(Resource.Id.btnOk);
			btnCancel = FindViewById<Button>(Resource.Id.btnCancel);

			// Only drag start changes the buttons; hiding them again is left to subclasses.
			slider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
			slider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
		}

		private void _Handle_SeekBar_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
		{
			_DraggingSeekBar = false;
		}

		private void _Handle_SeekBar_StartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
		{
			//now the buttons are visible while dragging

			lytButtons.VisibleOrGone(true);
			_DraggingSeekBar = true;
		}

		//returns the temperature for the given percentage (0-100), rounded to the given step
		protected decimal FromPercentageToTemp(decimal percentage, decimal stepTemp, decimal lowerBound, decimal upperBound)
		{
			// Linear interpolation comes first, e.g. 50 in 16–24 gives 20, then the result is
			// snapped to the nearest multiple of stepTemp, with halves rounding away from zero.
			var temp = (percentage / 100) * (upperBound - lowerBound) + lowerBound;

			// A zero step would divide by zero below, so 0 is returned instead.
			if(stepTemp == 0)
				return 0;

			return Math.Round(temp / stepTemp, 0, MidpointRounding.AwayFromZero) * stepTemp;
		}

		//returns percentage value between 0-100 based on the given temperature
		protected int FromTempToPercentage(decimal temperature, decimal lowerBound, decimal upperBound)
		{
			// A zero-width range returns position 0 rather than dividing by zero.
			if((upperBound - lowerBound) == 0)
				return 0;

			// The absolute value means a temperature below the lower bound still gives a positive
			// position, e.g. 14 in 16–24 gives 25.
			return (int) Math.Round(100 * Math.Abs((temperature - lowerBound) / (upperBound - lowerBound)), 0, MidpointRounding.AwayFromZero);
		}
	}
}
