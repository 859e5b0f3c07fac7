/*
 * Shows one integer setting on a portrait slider screen and returns the chosen value to the
 * calling activity. A caller builds the launch intent with IntentFor from a SeekbarIntentParams,
 * and IntentValues reads it back in OnCreate. Min and max are multiplied by the step, so the
 * slider has StepValue ticks per displayed unit, and every handler divides by the step to convert
 * progress back. The value label follows each move, and OK and Cancel appear once a drag ends on a
 * value other than the start. OK returns the value under ResultIntentKey.Result, and Cancel moves
 * the slider back to the start value.
 */
namespace BrineNex.Mobile
{
    using System;

    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using BrineNex.Mobile.Infrastructure;
    using BrineNex.Mobile.Presentation.Infrastructure;
    using UtilsLite.Droid;

    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingsSeekbarActivity : FragmentActivityBase
    {
        /// <summary>
        /// Set once in OnCreate; every handler and helper reads limits, step and formatting from
        /// it.
        /// </summary>
        private IntentValues m_intentValues = null;

        private TextView TxtTitle => this.FindViewById<TextView>(Resource.Id.TxtTitle);

        private TextView TxtDescription => this.FindViewById<TextView>(Resource.Id.TxtDescription);

        private ViewGroup LytSlider => this.FindViewById<ViewGroup>(Resource.Id.LytSlider);

        private TextView TxtSliderTitle => this.LytSlider.FindViewById<TextView>(Resource.Id.TxtTitle);

        private TextView TxtSliderValue => this.LytSlider.FindViewById<TextView>(Resource.Id.TxtValue);

        private SeekBar Slider => this.LytSlider.FindViewById<SeekBar>(Resource.Id.Slider);

        private ViewGroup LytButtons => this.FindViewById<ViewGroup>(Resource.Id.LytButtons);

        private Button BtnCancel => this.FindViewById<Button>(Resource.Id.BtnCancel);

        private Button BtnOk => this.FindViewById<Button>(Resource.Id.BtnOk);

        public override string ScreenName => this.ScreenClassName.Value.SettingsSeekbar;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.SettingsSeekbar);

            this.m_intentValues = new IntentValues(this.Intent);

            this._SetToolbarAsActionBar(true);
            this._SetActionBarTitle(this.m_intentValues.PageTitle);

            this.TxtTitle.Text = this.m_intentValues.Title;
            this.TxtDescription.Text = this.m_intentValues.Description;
            this.TxtSliderTitle.Text = this.m_intentValues.SliderTitle;

            // With min 5, max 15 and step 2, the scaled limits are 10 and 30, so the slider runs
            // from 0 to 20.
            this.Slider.Max = this.m_intentValues.MaxValue - this.m_intentValues.MinValue;
            // StartValue is not pre-multiplied, so it is scaled here. With start 8, scaled min 10
            // and step 2, 8 * 2 - 10 = 6; SeekBar progress is normally kept within 0 to Max.
            this.Slider.Progress = (this.m_intentValues.StartValue * this.m_intentValues.StepValue) - this.m_intentValues.MinValue;

            // ProgressChanged keeps the value label current on every move, and StopTrackingTouch
            // decides button visibility only when a drag ends.
            this.Slider.ProgressChanged += this._Handle_SeekBar_ProgressChanged;
            this.Slider.StopTrackingTouch += this._Handle_Seekbar_StopTrackingTouch;
            this.BtnOk.Click += this._Handle_Ok_Click;
            this.BtnCancel.Click += this._Handle_Cancel_Click;

            // StartValue is already in displayed units, so it is formatted without conversion.
            this._SetTextValue(Convert.ToDecimal(this.m_intentValues.StartValue));
            this._SetTextMinWidth();
            this._LayoutVisibilities();
        }

        private void _Handle_Seekbar_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {
            // Integer division maps StepValue ticks to one value: with step 2 and scaled min 10,
            // progress 6 and 7 both give 3 + 5 = 8. StepValue must be nonzero, as each conversion
            // divides by it.
            var value = (this.Slider.Progress / this.m_intentValues.StepValue) + (this.m_intentValues.MinValue / this.m_intentValues.StepValue);

            // The buttons stay hidden when a drag ends back on the starting value.
            this.LytButtons.VisibleOrGone(value != this.m_intentValues.StartValue);
        }

        private void _Handle_Ok_Click(object sender, EventArgs e)
        {
            var intent = new Intent();

            // The result is the same whole value shown in the label, stored as an int extra.
            intent.PutExtra(ResultIntentKey.Result, (Slider.Progress / m_intentValues.StepValue) + (m_intentValues.MinValue / m_intentValues.StepValue));

            this.SetResult(Result.Ok, intent);

            // Leaves the activity after the result is set, so the caller receives Ok together with
            // the value.
            this.OnBackPressed();
        }

        private void _Handle_Cancel_Click(object sender, EventArgs e)
        {
            // Same start-to-progress scaling as OnCreate; the progress change also brings the
            // label back to the start value through ProgressChanged.
            this.Slider.Progress = (this.m_intentValues.StartValue * this.m_intentValues.StepValue) - this.m_intentValues.MinValue;
            this.LytButtons.Visibility = ViewStates.Gone;
        }

        private void _Handle_SeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // The sum is a whole number before conversion, so the label never shows a fractional
            // part, whatever Decimals is.
            var value = Convert.ToDecimal((((SeekBar)sender).Progress / m_intentValues.StepValue) + (m_intentValues.MinValue / m_intentValues.StepValue));

            this._SetTextValue(value);
        }

        private void _SetTextValue(decimal value)
        {
            TxtSliderValue.Text = TemperatureFormatter.FormatWithDecimals(value, m_intentValues.Decimals, m_intentValues.Unit);
        }

        private void _SetTextMinWidth()
        {
            // Measures the label text for the scaled MaxValue (max times step) and adds 10
            // percent, then sets that as the label's minimum width.
            var maxValueTextWidth = (int)(DrawingHelper.MeasureTextWidthAsPx(TemperatureFormatter.FormatWithDecimals(m_intentValues.MaxValue, m_intentValues.Decimals, m_intentValues.Unit), this.TxtSliderValue.Typeface, this.TxtSliderValue.TextSize) * 1.1);
            this.TxtSliderValue.SetMinWidth(maxValueTextWidth);
        }

        private void _LayoutVisibilities()
        {
            // The buttons start hidden and appear only after the value is changed.
            LytButtons.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Filled in by the caller: Start, Min and Max are in displayed units, StepValue is the
        /// number of slider ticks per unit, and Unit and Decimals go to the temperature formatter.
        /// </summary>
        public class SeekbarIntentParams
        {
            public string PageTitle { get; set; }

            public string Title { get; set; }

            public string Description { get; set; }

            public string SliderTitle { get; set; }

            public int StartValue { get; set; }

            public int MinValue { get; set; }

            public int MaxValue { get; set; }

            public int StepValue { get; set; }

            public string Unit { get; set; }

            public int Decimals { get; set; }
        }

        /// <summary>
        /// Each key is written in IntentFor and read in IntentValues, so renaming one side breaks
        /// the lookup.
        /// </summary>
        public static class IntentKeys
        {
            public static string PageTitle => "PageTitle";

            public static string Title => "Title";

            public static string Description => "Description";

            public static string SliderTitle => "SliderTitle";

            public static string StartValue => "StartValue";

            public static string MinValue => "MinValue";

            public static string MaxValue => "MaxValue";

            public static string StepValue => "StepValue";

            public static string Unit => "Unit";

            public static string Decimals => "Decimals";
        }

        /// <summary>
        /// The caller reads the chosen int value under this key from the Ok result intent.
        /// </summary>
        public static class ResultIntentKey
        {
            public static string Result => "Result";
        }

        /// <summary>
        /// Copies every parameter into extras without scaling; all scaling happens when
        /// IntentValues reads them back.
        /// </summary>
        public static Intent IntentFor(Context context, SeekbarIntentParams intentParams)
        {
            var intent = new Intent(context, typeof(SettingsSeekbarActivity));

            intent.PutExtra(IntentKeys.PageTitle, intentParams.PageTitle);
            intent.PutExtra(IntentKeys.Title, intentParams.Title);
            intent.PutExtra(IntentKeys.Description, intentParams.Description);
            intent.PutExtra(IntentKeys.SliderTitle, intentParams.SliderTitle);
            intent.PutExtra(IntentKeys.StartValue, intentParams.StartValue);
            intent.PutExtra(IntentKeys.MaxValue, intentParams.MaxValue);
            intent.PutExtra(IntentKeys.MinValue, intentParams.MinValue);
            intent.PutExtra(IntentKeys.StepValue, intentParams.StepValue);
            intent.PutExtra(IntentKeys.Decimals, intentParams.Decimals);
            intent.PutExtra(IntentKeys.Unit, intentParams.Unit);

            return intent;
        }

        private class IntentValues
        {
            public IntentValues(Intent intent)
            {
                this.PageTitle = intent.GetStringExtra(IntentKeys.PageTitle);
                this.Title = intent.GetStringExtra(IntentKeys.Title);
                this.Description = intent.GetStringExtra(IntentKeys.Description);
                this.SliderTitle = intent.GetStringExtra(IntentKeys.SliderTitle);

                // Read first because min and max are scaled by it; a missing extra gives 0, and so
                // do the other missing ints.
                this.StepValue = intent.GetIntExtra(IntentKeys.StepValue, 0);

                this.MinValue = intent.GetIntExtra(IntentKeys.MinValue, 0) * this.StepValue;
                this.MaxValue = intent.GetIntExtra(IntentKeys.MaxValue, 0) * this.StepValue;

                // Left unscaled; OnCreate and Cancel multiply it by the step themselves.
                this.StartValue = intent.GetIntExtra(IntentKeys.StartValue, 0);

                this.Unit = intent.GetStringExtra(IntentKeys.Unit);
                this.Decimals = intent.GetIntExtra(IntentKeys.Decimals, 0);
            }

            public string PageTitle { get; }

            public string Title { get; }

            public string Description { get; }

            public string SliderTitle { get; }

            public int StartValue { get; }

            public int MinValue { get; }

            public int MaxValue { get; }

            public int StepValue { get; }

            public string Unit { get; }

            public int Decimals { get; }
        }
    }
}
