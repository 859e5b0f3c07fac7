/*
 * Shows and edits a zone's desired virtual temperature using a seekbar with OK and Cancel buttons.
 * OnCreate builds a view model for the current gateway and for the zone number passed in the
 * intent, then binds its zone, operative mode, range and temperature to UI update methods.
 * Dragging the slider only previews a temperature in the text. OK converts the slider position to
 * a temperature, asks the view model to apply it and closes the screen, while Cancel redraws the
 * last value the view model delivered. The view model listens for database events only between
 * OnStart and OnStop, and its property changes reach the UI through OnPropertyChanged.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class DesiredVirtualTemperatureActivity : SettingsCardSeekbarBaseActivity, IPropertyChangedListener
    {
        /// <summary>
        /// Intent extra keys shared by StartMe, which writes them, and OnCreate, which reads them.
        /// </summary>
        class IntentKey
        {
            public const string ZoneNumber = "ZoneNumber";
        }

        int _ZoneNumber;

        /// <summary>
        /// Last temperature drawn by _UpdateTemperature; Cancel redraws it.
        /// </summary>
        decimal _OriginalValue;

        DesiredVirtualTemperatureViewModel _ViewModel;

        UIBindingList<DesiredVirtualTemperatureViewModel> _BindingList;

        public override string ScreenName => ScreenClassName._.DesiredVirtualTemperature;

        /// <summary>
        /// Launch helper that stores the zone number under the same key OnCreate reads.
        /// </summary>
        public static void StartMe(Android.Content.Context context, int zoneNumber)
        {
            var intent = new Android.Content.Intent(context, typeof(DesiredVirtualTemperatureActivity));
            intent.PutExtra(IntentKey.ZoneNumber, zoneNumber);
            context.StartActivity(intent);
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // If the extra is missing, GetIntExtra returns the default 0, so the view model is
            // built for zone 0.
            _ZoneNumber = Intent.GetIntExtra(IntentKey.ZoneNumber, 0);

            _ViewModel = new DesiredVirtualTemperatureViewModel(AppState._.CurrentGatewayId, _ZoneNumber);

            // Passing the activity as listener routes view model change notifications to
            // OnPropertyChanged.
            _BindingList = VwModelHelper.BindingList(_ViewModel, this);

            _BindingList.Binding(x => x.Zone)
                        .ToUIElement(z => _SetActionBarTitle(z.NameOrDefault(GetString(Resource.String.zone_default_name))))
                        .Add();
            _BindingList.Binding(x => x.VirtualOperativeMode)
                        .ToUIElement(_UpdateOperativeMode)
                        .Add();
            _BindingList.Binding(x => x.RangeTemp)
                        .ToUIElement(_UpdateRange)
                        .Add();
            _BindingList.Binding(x => x.Temperature)
                        .ToUIElement(_UpdateTemperature)
                        .Add();

            // Slider movement only updates the displayed text; nothing is sent to the view model
            // until OK.
            slider.ProgressChanged += _Handle_SeekBar_ValueChanged;

            btnCancel.Click += BtnCancel_Click;
            btnOk.Click += BtnOk_Click;
        }



        void BtnOk_Click(object sender, EventArgs e)
        {
            lytButtons.VisibleOrGone(false);

            var percentage = slider.Progress;
            // The value sent is recomputed from the slider position, step and range rather than
            // read back from txtValue.
            var tempToInvoke = FromPercentageToTemp(percentage, _ViewModel.StepTemp.Value, _ViewModel.RangeTemp.Value.LowerBound, _ViewModel.RangeTemp.Value.UpperBound);
            // The returned task is not awaited, so Finish runs as soon as the request starts and
            // its outcome is not handled on this screen.
            _ViewModel.ChangeTemperatureAsync(tempToInvoke);
            Finish();
        }

        void BtnCancel_Click(object sender, EventArgs e)
        {
            lytButtons.VisibleOrGone(false);
            // Redrawing the stored value also animates the slider back to the matching position.
            _UpdateTemperature(_OriginalValue);
        }

        protected override void OnStart()
        {
            base.OnStart();

            _ViewModel.StartListeningDbEvents();
            // Pushes the current view model values into the UI each time the screen becomes
            // visible, because changes made while stopped were not delivered.
            _BindingList.RefreshUI();
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Pairs with OnStart so database events are only observed while the screen is visible.
            _ViewModel.StopListeningDbEvents();
        }

        void _UpdateOperativeMode(eVirtOperativeMode virtOperativeMode)
        {
            // Only these two modes change the texts, and any other value leaves the screen as it
            // is. Offset mode makes the bar and min/zero/max labels visible, and nothing in this
            // method hides them again.
            switch (virtOperativeMode)
            {
                case eVirtOperativeMode.BusinessHours:
                    txtTitle.Text = GetString(Resource.String.desired_virtual_temperature_business_hours_title);
                    txtBody.Text = GetString(Resource.String.desired_virtual_temperature_body);
                    txtCardTitle.Text = GetString(Resource.String.desired_virtual_temperature_first_title);
                    break;

                case eVirtOperativeMode.TemperatureOffset:
                    txtTitle.Text = GetString(Resource.String.desired_virtual_temperature_arround_title);
                    txtBody.Text = GetString(Resource.String.desired_virtual_temperature_axe_title);
                    txtCardTitle.Text = GetString(Resource.String.desired_virtual_temperature_changed_title);

                    txtBar1.Visibility = Android.Views.ViewStates.Visible;
                    txtBar2.Visibility = Android.Views.ViewStates.Visible;
                    txtBar3.Visibility = Android.Views.ViewStates.Visible;

                    txtOffsetMin.Visibility = Android.Views.ViewStates.Visible;
                    txtOffsetZero.Visibility = Android.Views.ViewStates.Visible;
                    txtOffsetMax.Visibility = Android.Views.ViewStates.Visible;
                    break;
            }
        }

        void _UpdateRange(Range<decimal> range)
        {
            txtOffsetMin.Text = TemperatureFormatter.FormatTemperature(range.LowerBound, 1, "°", true);
            // The middle label shows the arithmetic midpoint of the range: a range of -3 to 3
            // gives 0, and 18 to 22 gives 20.
            txtOffsetZero.Text = TemperatureFormatter.FormatTemperature((range.LowerBound + range.UpperBound) / 2, 1, "°", true);
            txtOffsetMax.Text = TemperatureFormatter.FormatTemperature(range.UpperBound, 1, "°", true);
        }

        void _UpdateTemperature(decimal obj)
        {
            // Every drawn value becomes the Cancel target, including values that arrive from
            // database events.
            _OriginalValue = obj;

            // The last formatting argument is true only in TemperatureOffset mode.
            txtValue.Text = TemperatureFormatter.FormatTemperature(obj, 1, "°", _ViewModel.VirtualOperativeMode.Value == eVirtOperativeMode.TemperatureOffset);

            var percentage = FromTempToPercentage(obj, _ViewModel.RangeTemp.Value.LowerBound, _ViewModel.RangeTemp.Value.UpperBound);

            slider.SetProgressAnimated(percentage, true);      
        }

        void _Handle_SeekBar_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // Reads the slider directly rather than the event arguments, matching the way
            // BtnOk_Click derives its value.
            var percentage = slider.Progress;

            var temp = FromPercentageToTemp(percentage, _ViewModel.StepTemp.Value, _ViewModel.RangeTemp.Value.LowerBound, _ViewModel.RangeTemp.Value.UpperBound);

            txtValue.Text = TemperatureFormatter.FormatTemperature(temp, 1, "°", _ViewModel.VirtualOperativeMode.Value == eVirtOperativeMode.TemperatureOffset);
        }

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // Change notifications may arrive off the UI thread, so the binding update is
            // marshalled onto it before touching views.
            this.RunOnUiThreadIfRequired(() =>
            _BindingList.PropagateModelChangesToUI(sender, propertyName));
        }
    }
}
