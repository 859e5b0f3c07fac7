/*
 * Lets the user set comfort and reduced temperatures with two seek bars, then save or cancel the
 * change through SlpDhwSettingsViewModel. Seek bar progress is an offset from the lower bound of
 * the model's WideInclusiveRange, so every conversion adds or subtracts that bound. Model changes
 * reach the views through a binding list, fed on the UI thread by OnPropertyChanged. A drag goes
 * back to the model only when the touch ends, and a value outside the allowed range is first
 * bounced to a bound. Database events are listened to only between OnStart and OnStop, and a swipe
 * runs Reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Droid;
using Android.Views;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Infrastructure;
using Android.Graphics;
using Android.Content;
using UtilsLite;
using Activity = Android.App.Activity;

namespace BrineNex.Mobile.TimeProgramming
{
	[Activity(Label = "SlpTimeProgChangeTempActivity")]
	public class SlpTimeProgChangeTempActivity : FragmentActivityBase, IPropertyChangedListener
	{
		SlpDhwSettingsViewModel m_model;
		UIBindingList<SlpDhwSettingsViewModel> m_bindingList;
		readonly HashSet<SeekBar> m_comfortBars = new HashSet<SeekBar>();
		/// <summary>
		/// Bars currently under the user's finger; _BounceToNearestValue leaves any bar in this set
		/// alone.
		/// </summary>
		readonly HashSet<SeekBar> m_draggingBars = new HashSet<SeekBar>();
		/// <summary>
		/// Every SeekBar under the content view, collected once in OnCreate; each gets the touch
		/// and progress handlers below.
		/// </summary>
		readonly List<SeekBar> m_allSeekBars = new List<SeekBar>();
		/// <summary>
		/// Set by the first OnStart and not reset afterwards; until then, progress changes do not
		/// rewrite the value labels.
		/// </summary>
		bool m_started;

		/// <summary>
		/// These properties call FindViewById on every access rather than caching the views.
		/// </summary>
		public SeekBar SeekBarReduced => FindViewById<SeekBar>(Resource.Id.SeekBarReduced);
		public SeekBar SeekBarComfort => FindViewById<SeekBar>(Resource.Id.SeekBarComfort);
		public TextView TxtValueComfort => FindViewById<TextView>(Resource.Id.TxtValueComfort);
		public TextView TxtTitleComfort => FindViewById<TextView>(Resource.Id.TxtTitleComfort);
		public TextView TxtValueReduced => FindViewById<TextView>(Resource.Id.TxtValueReduced);
		public TextView TxtTitleReduced => FindViewById<TextView>(Resource.Id.TxtTitleReduced);
		public AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout SwipeGesture => FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.SwipeGesture);
		public Button BtnOk => FindViewById<Button>(Resource.Id.btnOk);
		public Button BtnCancel => FindViewById<Button>(Resource.Id.btnCancel);

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.ScheduleTemp);
			_SetToolbarAsActionBar(true);

			_SetActionBarTitle(Resources.GetString(Resource.String.changeTemperatures));

			m_allSeekBars.AddRange(FindViewById<ViewGroup>(Android.Resource.Id.Content).Descendants().OfType<SeekBar>());
			m_comfortBars.Add(SeekBarComfort);

			// pulizia intestazione iniziale
			FindViewById<TextView>(Resource.Id.TxtUnitMeasure).Text = Resources.GetString(Resource.String.tempMeasureUnitC);

			m_model = new SlpDhwSettingsViewModel();

			// binding
			m_bindingList = m_model.BindingList(this);

			// Both bars get the same Max, the width of the wide range, whenever that range
			// changes.
			m_bindingList.Binding(x => x.WideInclusiveRange).ToUIElement(x => _SetSeekbarRange(SeekBarReduced)).Add();
			m_bindingList.Binding(x => x.WideInclusiveRange).ToUIElement(x => _SetSeekbarRange(SeekBarComfort)).Add();

			m_bindingList.Binding(x => x.ComfortTemp).ToUIElement(_UpdateComfortSeekBar).Add();
			m_bindingList.Binding(x => x.ComfortTempRange).ToUIElement(_UpdateComfortTitle).Add();
			m_bindingList.Binding(x => x.ReducedTemp).ToUIElement(_UpdateReducedSeekBar).Add();
			m_bindingList.Binding(x => x.ReducedTempRange).ToUIElement(_UpdateReducedTitle).Add();

			m_bindingList.Binding(x => x.IsLoading).ToUIElement(_IsLoading).Add();
			// The refresh spinner follows Reload.Running, so it stops when the reload command
			// finishes rather than when the swipe ends.
			m_bindingList.Binding(x => x.Reload.Running).ToUIElement(x => SwipeGesture.Refreshing = x).Add();

			foreach (var bar in m_allSeekBars)
			{
				bar.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
				bar.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
				bar.ProgressChanged += _Handle_SeekBar_ValueChanged;
			}

			// reload
			SwipeGesture.Refresh += (sender, args) =>
			{
				m_model.Reload.Execute();
			};

			BtnCancel.Click += _Handle_BtnCancel_Click;
			BtnOk.Click += _Handle_BtnOk_Click;

			_SetTrackbarsStyles();
		}



		protected override void OnStart()
		{
			base.OnStart();

			m_model.StartListeningDbEvents();
			// Pushes the model's current values to the views once listening has started.
			m_bindingList.RefreshUI();

			m_started = true;
		}

		protected override void OnStop()
		{
			base.OnStop();

			// A bar left in the set after an interrupted drag would never bounce back into range.
			m_draggingBars.Clear();	//	Otherwise it happens that it remains inside to long

			m_model.StopListeningDbEvents();
		}

		void _IsLoading(bool value)
		{
			LoadingActivity.ShowOrHide(this, value, m_bindingList);
		}


		/// <summary>
		/// The choice of bound assumes the value is already known to be outside the range. Example
		/// with wide lower bound 5 and range 10–20: progress 3 means 8, so the bar goes to 10
		/// (progress 5). Progress 20 means 25, so the bar goes to 20 (progress 15).
		/// </summary>
		void _BounceToNearestValue(SeekBar seekbar, Range<decimal> range)
		{
			var actualValue = (decimal)seekbar.Progress + m_model.WideInclusiveRange.Value.LowerBound;

			var x = actualValue < range.LowerBound ? range.LowerBound : range.UpperBound;

			if (!m_draggingBars.Contains(seekbar))
			{
				if (seekbar == SeekBarComfort)
				{
					var MIN = m_model.WideInclusiveRange.Value.LowerBound;
					var valueWithDiff = x - MIN;

					SeekBarHelper.SetProgressAnimated(SeekBarComfort, (int)valueWithDiff, true);
					TxtValueComfort.Text = TemperatureFormatter.FormatTemperature(x);
				}
				else if (seekbar == SeekBarReduced)
				{
					var MIN = m_model.WideInclusiveRange.Value.LowerBound;
					var valueWithDiff = x - MIN;

					SeekBarHelper.SetProgressAnimated(SeekBarReduced, (int)valueWithDiff, true);
					TxtValueReduced.Text = TemperatureFormatter.FormatTemperature(x);
				}
			}
		}

		void _UpdateReducedSeekBar(decimal value)
		{
			// The progress offset needs the wide range's lower bound, so nothing is drawn until
			// that range is known.
			if (m_model.WideInclusiveRange.IsNull()) return;

			// Both values are truncated to int separately: 21.5 with lower bound 5 gives progress
			// 16, while the label still shows the exact 21.5.
			SeekBarReduced.Progress = (int)m_model.ReducedTemp.Value - (int)m_model.WideInclusiveRange.Value.LowerBound;
			TxtValueReduced.Text = TemperatureFormatter.FormatTemperature(value);
		}

		void _UpdateComfortSeekBar(decimal value)
		{
			if (m_model.WideInclusiveRange.IsNull()) return;

			SeekBarComfort.Progress = (int)m_model.ComfortTemp.Value - (int)m_model.WideInclusiveRange.Value.LowerBound;
			TxtValueComfort.Text = TemperatureFormatter.FormatTemperature(value);
		}

		void _SetSeekbarRange(SeekBar seekBar)
		{
			var x = m_model.WideInclusiveRange.Value;
			// One progress step per degree: a range of 5 to 65 gives Max 60.
			var rounded = (x.UpperBound - x.LowerBound);

			seekBar.Max = (int)rounded;
		}

		void _SetTrackbarsStyles()
		{
			// Comfort is drawn in red and reduced in blue-grey, on both the track and the thumb.
			var colorComfort = DroidResourcesHelper.GetColor(Resource.Color.red, Theme);
			var colorReduced = DroidResourcesHelper.GetColor(Resource.Color.bluegrey, Theme);

			SeekBarComfort.ProgressTintList = ColorStateList.ValueOf(colorComfort);
			SeekBarComfort.ProgressTintMode = PorterDuff.Mode.SrcIn;
			SeekBarComfort.Thumb.SetColorFilter(colorComfort, PorterDuff.Mode.SrcIn);

			SeekBarReduced.ProgressTintList = ColorStateList.ValueOf(colorReduced);
			SeekBarReduced.ProgressTintMode = PorterDuff.Mode.SrcIn;
			SeekBarReduced.Thumb.SetColorFilter(colorReduced, PorterDuff.Mode.SrcIn);
		}

		void _UpdateComfortTitle(Range<decimal> range)
		{
			// Shows the label followed by the allowed range, as "label (min - max)".
			TxtTitleComfort.Text = Resources.GetString(Resource.String.confortTemperature) + " (" + TemperatureFormatter.FormatTemperature(range.LowerBound) + " - " + TemperatureFormatter.FormatTemperature(range.UpperBound) + ")";
		}

		void _UpdateReducedTitle(Range<decimal> range)
		{
			TxtTitleReduced.Text = Resources.GetString(Resource.String.reducedTemperature) + " (" + TemperatureFormatter.FormatTemperature(range.LowerBound) + " - " + TemperatureFormatter.FormatTemperature(range.UpperBound) + ")";
		}


		void _Handle_BtnOk_Click(object o, EventArgs eventArgs)
		{
			m_model.SaveTemp.Execute();

			// The screen closes after saving only when the model's IsGreen is false; otherwise it
			// stays open.
			if (!m_model.IsGreen)
			{
				Finish();
			}
		}

		void _Handle_SeekBar_StartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
		{
			var seekBar = (SeekBar)sender;
			m_draggingBars.Add(seekBar);
			// Swipe-to-refresh is off during a drag so that vertical finger movement on the bar
			// does not start a reload.
			SwipeGesture.Enabled = false;
		}

		void _Handle_SeekBar_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
		{
			var seekbar = (SeekBar)sender;

			// The bar must leave the dragging set before the bounce, or _BounceToNearestValue
			// would skip it.
			m_draggingBars.Remove(seekbar);
			SwipeGesture.Enabled = true;

			//	Calculate new value
			var MIN = m_model.WideInclusiveRange.Value.LowerBound;
			var actualValue = seekbar.Progress + MIN;

			//	Check if the values is in range
			if (seekbar.Id == SeekBarComfort.Id)
			{
				if (!m_model.ActualComfortTempRange.Value.Contains(actualValue))
				{
					_BounceToNearestValue(seekbar, m_model.ActualComfortTempRange.Value);
				}
				// The model value is taken from the progress after any bounce, not from the value
				// the user released on.
				m_model.ComfortTemp.Value = seekbar.Progress + m_model.WideInclusiveRange.Value.LowerBound;
			}
			else if (seekbar.Id == SeekBarReduced.Id)
			{
				if (!m_model.ActualReducedTempRange.Value.Contains(actualValue))
				{
					_BounceToNearestValue(seekbar, m_model.ActualReducedTempRange.Value);
				}
				m_model.ReducedTemp.Value = seekbar.Progress + m_model.WideInclusiveRange.Value.LowerBound;
			}
		}

		void _Handle_BtnCancel_Click(object sender, EventArgs e)
		{
			// Cancelling is left entirely to the model's command; the activity does not close
			// itself here.
			m_model.CancelTempChange.Execute();
		}

		void _Handle_SeekBar_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
		{
			// Ignores progress changes made while bindings are set up in OnCreate; the bound
			// update methods write the labels themselves.
			if (!m_started) return;

			var seekbar = (SeekBar)sender;

			var MIN = m_model.WideInclusiveRange.Value.LowerBound;
			var actualValue = seekbar.Progress + MIN;

			if (seekbar == SeekBarComfort)
			{
				TxtValueComfort.Text = TemperatureFormatter.FormatTemperature(actualValue);
			}

			if (seekbar == SeekBarReduced)
			{
				TxtValueReduced.Text = TemperatureFormatter.FormatTemperature(actualValue);
			}
		}

		/// <summary>
		/// Starts the screen with no extras; all data comes from the view model.
		/// </summary>
		public static void StartMe(Context context)
		{
			var intent = new Intent(context, typeof(SlpTimeProgChangeTempActivity));
			context.StartActivity(intent);
		}

		public void OnPropertyChanged(VwModel sender, string propertyName)
		{
			// Model notifications can arrive off the UI thread, so view updates are marshalled
			// onto it first.
			UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(this, () =>
			{
				m_bindingList.PropagateModelChangesToUI(sender, propertyName);

				// After the views are updated, the same property change is passed on so a message
				// box can be shown for it.
				MessageBoxHelper.EventuallyShowMessage(MessageBox._, this, sender, propertyName);
			});
		}
	}
}
