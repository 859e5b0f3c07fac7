/*
 * Lets the user pick the desired temperature of one heating zone on the slider screen set up by
 * the base class. OnCreate reads the zone number from the intent, builds a view model for the
 * current gateway and that zone, and binds zone name, operating mode, temperature range and
 * current temperature to the views. Dragging the slider only previews the snapped temperature in
 * the value text. OK sends that temperature to the view model and closes the screen, while Cancel
 * puts the slider back to the last temperature the view model delivered. Database events are
 * listened to only between OnStart and OnStop.
 */
using System;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using DroidScreenNames = BrineNex.Mobile.Core.Analitics;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Presentation.Infrastructure;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class DesiredAutoThermoTempActivity : SettingsCardSeekbarBaseActivity, IPropertyChangedListener
	{
		private int _ZoneNumber;
		/// <summary>
		/// Last temperature pushed from the view model, kept so Cancel can restore it after the
		/// user has dragged the slider away.
		/// </summary>
		private decimal _OriginalValue;
		private DesiredAutoThermoTempViewModel _ViewModel;
		private UIBindingList<DesiredAutoThermoTempViewModel> _BindingList;

		public override string ScreenName => ScreenClassName.Value.DesiredAutoThermoTemp;

		/// <summary>
		/// The zone number travels in the intent under IntentKey.ZoneNumber, which OnCreate reads
		/// back.
		/// </summary>
		public static void StartMe(Context context, int zoneNumber)
		{
			var intent = new Intent(context, typeof(DesiredAutoThermoTempActivity));
			intent.PutExtra(IntentKey.ZoneNumber, zoneNumber);
			context.StartActivity(intent);
		}

		protected override void OnCreate(Bundle bundle)
		{
            base.OnCreate(bundle);
            
            // A missing extra yields zone 0.
            _ZoneNumber = Intent.GetIntExtra(IntentKey.ZoneNumber, 0);

			_ViewModel = new DesiredAutoThermoTempViewModel(AppState.Value.CurrentGatewayId, _ZoneNumber);

			// Passing this registers the activity as the listener whose OnPropertyChanged feeds
			// model changes into the bindings added below.
			_BindingList = _ViewModel.BindingList(this);

			// The action bar shows the zone name, falling back to the zone_1 string when
			// ZoneHelper finds no name.
			_BindingList.Binding(x => x.Zone)
						.ToUIElement(z => _SetActionBarTitle(ZoneHelper.NameOrDefault(z, GetString(Resource.String.zone_1))))
						.Add();

			_BindingList.Binding(x => x.IsAutomaticThermoregulation)
						.ToUIElement(_UpdateOperativeMode)
						.Add();

			_BindingList.Binding(x => x.RangeTemp)
						.ToUIElement(_UpdateRange)
						.Add();

			_BindingList.Binding(x => x.Temperature)
						.ToUIElement(_UpdateTemperature)
						.Add();

			// Slider moves only update the shown value; nothing reaches the view model until OK is
			// pressed.
			slider.ProgressChanged += _Handle_SeekBar_ValueChanged;
			btnCancel.Click += BtnCancel_Click;
			btnOk.Click += BtnOk_Click;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            //switching back from desired temp collection mode to display mode

            lytButtons.VisibleOrGone(false);

            // Converts the slider position back to a temperature snapped to the view model's step,
            // e.g. position 33 in 16–24 with step 0.5 gives 18.64, snapped to 18.5.
            var temp = FromPercentageToTemp(slider.Progress, _ViewModel.StepTemp.Value, _ViewModel.RangeTemp.Value.LowerBound,
                                            _ViewModel.RangeTemp.Value.UpperBound);

            // Starts the change and closes the screen without waiting for it.
            _ViewModel.ChangeTemperatureAsync(temp);

            Finish();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            //switching back from desired temp collection mode to display mode

            lytButtons.VisibleOrGone(false);

            // Reapplies the stored value, which moves the slider back and rewrites the value text.
            _UpdateTemperature(_OriginalValue);
        }

        protected override void OnStart()
		{
			base.OnStart();

			// Pairs with StopListeningDbEvents in OnStop, so database updates reach the screen
			// only while it is visible.
			_ViewModel.StartListeningDbEvents();
			// Pushes the current view model values into the views, covering changes made while the
			// screen was stopped.
			_BindingList.RefreshUI();
		}

		protected override void OnStop()
		{
			base.OnStop();

			_ViewModel.StopListeningDbEvents();
		}

		private void _UpdateOperativeMode(bool IsAutomaticThermoregulation)
		{
			// Only the automatic branch makes the bar and offset labels visible; the other branch
			// sets texts only and leaves their visibility as it was.
			if (IsAutomaticThermoregulation)
			{
				txtTitle.Text = GetString(Resource.String.TempChange_SetOperativeMode_Straightforward_title);
				txtBody.Text = GetString(Resource.String.TempChange_SetOperativeMode_Straightforward_body);
				txtCardTitle.Text = GetString(Resource.String.TempChange_SetOperativeMode_Straightforward_carddesc);

				txtBar1.Visibility = ViewStates.Visible;
				txtBar2.Visibility = ViewStates.Visible;
				txtBar3.Visibility = ViewStates.Visible;
				txtOffsetMin.Visibility = ViewStates.Visible;
				txtOffsetZero.Visibility = ViewStates.Visible;
				txtOffsetMax.Visibility = ViewStates.Visible;
			}
			else
			{
				txtTitle.Text = GetString(Resource.String.TempChange_SetOperativeMode_Advanced_title);
				txtBody.Text = GetString(Resource.String.TempChange_SetOperativeMode_Advanced_body);
				txtCardTitle.Text = GetString(Resource.String.TempChange_SetOperativeMode_Advanced_cardtitle);
			}
		}

		private void _UpdateRange(Range<decimal> range)
		{
			// A null range leaves the labels unchanged.
			if (range == null)
				return;

			txtOffsetMin.Text = TemperatureFormatter.FormatTemperature(range.LowerBound, 1, "°", true);
			// The middle label shows the midpoint, e.g. bounds 16 and 24 give 20.
			txtOffsetZero.Text = TemperatureFormatter.FormatTemperature((range.LowerBound + range.UpperBound) / 2, 1, "°", true);
			txtOffsetMax.Text = TemperatureFormatter.FormatTemperature(range.UpperBound, 1, "°", true);
		}

		private void _UpdateTemperature(decimal obj)
		{
            // Stored before the range check, so Cancel can restore the value even if it arrived
            // before the range did.
            _OriginalValue = obj;

			if (_ViewModel.RangeTemp.Value == null)
				return;

			txtValue.Text = TemperatureFormatter.FormatTemperature(obj, 1, "°", _ViewModel.IsAutomaticThermoregulation);

			// Maps the temperature to a 0–100 position, e.g. 18.5 in 16–24 gives 31.
			var progress = FromTempToPercentage(obj, _ViewModel.RangeTemp.Value.LowerBound, _ViewModel.RangeTemp.Value.UpperBound);

			slider.SetProgressAnimated(progress, true);
		}

		private void _Handle_SeekBar_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
		{
			// Without a range there is no mapping from slider position to temperature, so the text
			// is left alone.
			if (_ViewModel.RangeTemp.Value == null)
				return;

			var temp = FromPercentageToTemp(slider.Progress, _ViewModel.StepTemp.Value, _ViewModel.RangeTemp.Value.LowerBound,
											_ViewModel.RangeTemp.Value.UpperBound);

			txtValue.Text = TemperatureFormatter.FormatTemperature(temp, 1, "°", _ViewModel.IsAutomaticThermoregulation);
		}

		public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // Model changes are applied to the views on the UI thread, running inline when already
            // there.
            this.RunOnUiThreadIfRequired(() => _BindingList.PropagateModelChangesToUI(sender, propertyName));
        }

		/// <summary>
		/// Single key shared by StartMe and OnCreate so both use the same extra name.
		/// </summary>
		private class IntentKey
		{
			public const string ZoneNumber = "ZoneNumber";
		}
	}
}
