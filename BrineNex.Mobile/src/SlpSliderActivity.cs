/*
 * Shows one of three temperature slider screens, picked by the integer "SliderCaller" extra: a
 * comfort and reduced pair, a single maximum, or a single minimum. View model properties are bound
 * to the slider layouts so that ranges and values reach the SeekBars and their labels. Each bar's
 * progress is measured from the active range's lower bound. While a bar is being dragged, updates
 * from the model no longer move it. On release an out-of-range comfort or reduced value jumps back
 * to the nearest bound, and Save/Cancel appear once the value differs. Saving runs a view model
 * command, and the model's Done flag closes the activity with Result.Ok.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SlpSliderActivity : FragmentActivityBase, UtilsLite.Patterns.Mvvm.IPropertyChangedListener
    {
        /// <summary>
        /// The view model holds the ranges, current values and save/cancel commands. Its binding
        /// list is created once in OnCreate and refreshed in every OnStart.
        /// </summary>
        readonly SlpDhwSettingsViewModel m_model = new SlpDhwSettingsViewModel();
        UtilsLite.Patterns.Mvvm.UIBindingList<SlpDhwSettingsViewModel> m_bindingList;

        /// <summary>
        /// Set once in OnCreate from the intent and read by every switch below. Any value outside
        /// the enum's three members makes those switches throw ArgumentOutOfRangeException.
        /// </summary>
        eSliderCaller m_caller;
        /// <summary>
        /// True between OnStart and OnStop. The progress-changed handlers check it before they
        /// rewrite value labels.
        /// </summary>
        bool m_started;
        /// <summary>
        /// True from the start to the end of a touch on any of the four bars. While it is set,
        /// _UpdateSeekbarPosition does nothing, so model updates do not pull the thumb away from
        /// the user's finger.
        /// </summary>
        bool m_draggingBars;
        /// <summary>
        /// Only changes the description text, and only in Temperatures mode.
        /// </summary>
        bool m_multipleSlider;

        private enum eSliderCaller
        {
            Temperatures = 1,
            MaxTemperature = 2,
            MinTemperature = 3
        }

        public override string ScreenName => ScreenClassName._.SlpSlider;

        /// <summary>
        /// Each of these three title and description getters maps the caller mode to a string
        /// resource and throws for an unknown mode.
        /// </summary>
        string _PageTitle
        {
            get
            {
                switch (m_caller)
                {
                    case eSliderCaller.Temperatures:
                        return GetString(Resource.String.slp_setTemperature);
                    case eSliderCaller.MaxTemperature:
                        return GetString(Resource.String.slp_setMaxTemperature);
                    case eSliderCaller.MinTemperature:
                        return GetString(Resource.String.slp_setMinTemperature);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        string _ContentTitle
        {
            get
            {
                switch (m_caller)
                {
                    case eSliderCaller.Temperatures:
                        return GetString(Resource.String.slp_setTemperatureSubtitle);
                    case eSliderCaller.MaxTemperature:
                        return GetString(Resource.String.slp_setMaxTemperatureSubtitle);
                    case eSliderCaller.MinTemperature:
                        return GetString(Resource.String.slp_setMinTemperatureSubtitle);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        string _ContentDescription
        {
            get
            {
                switch (m_caller)
                {
                    case eSliderCaller.Temperatures:
                        // With multiple sliders the general temperature text is used; otherwise
                        // the reduced-title string is shown as the description.
                        return GetString(m_multipleSlider ? Resource.String.slp_setTemperatureText : Resource.String.slp_txtReducedTitle);
                    case eSliderCaller.MaxTemperature:
                        return GetString(Resource.String.slp_setMaxTemperatureText);
                    case eSliderCaller.MinTemperature:
                        return GetString(Resource.String.slp_setMinTemperatureText);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.slp_slider);

            // A missing extra gives 0, which is no enum member, so the _PageTitle read a few lines
            // below throws.
            m_caller = (eSliderCaller)Intent.GetIntExtra("SliderCaller", 0);
            // Defaults to true when the extra is absent; the max and min intent builders always
            // pass false.
            m_multipleSlider = Intent.GetBooleanExtra(IntentKeys.MultipleSliders, true);

            _SetToolbarAsActionBar(true);

            _SetActionBarTitle(_PageTitle);

            // UI BINDINGS
            m_bindingList = m_model.BindingList(this);

            // Bindings must exist before the labels and visibility are set. The model-driven
            // values only reach the widgets later, when OnStart calls RefreshUI.
            _EventsAndModelBindings();
            _TranslateLabels();
            _LayoutVisibilities();
            _SetTrackbarsStyles();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // The flag is set before RefreshUI so that programmatic progress changes made during
            // the refresh also update the value labels.
            m_started = true;

            m_model.StartListeningDbEvents();

            m_bindingList.RefreshUI();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Stops database listening while the screen is hidden; the next OnStart re-listens and
            // refreshes, so changes missed in between are picked up.
            m_model.StopListeningDbEvents();
            m_started = false;
        }

        /// <summary>
        /// Registers model-to-UI bindings and widget event handlers for all four bars in every
        /// mode. The hidden bars are filtered out later by _SeekbarIsVisible and _CanBeVisible.
        /// </summary>
        void _EventsAndModelBindings()
        {
            // UI BINDINGS
            m_bindingList.Binding(x => x.WideInclusiveRange)
                         .ToUIElement(x => _SetTrackbarRange(ComfortSlider, TxtComfortValue, m_model.ComfortTemp, x))
                         .Add();

            // Only the title text shows this range. The bar's length comes from
            // WideInclusiveRange, and the narrower actual range is enforced on release.
            m_bindingList.Binding(x => x.ComfortTempRange)
                         .ToUIElement(_UpdateComfortText)
                         .Add();

            m_bindingList.Binding(x => x.ComfortTemp)
                         .ToUIElement(x => _UpdateSeekbarPosition(ComfortSlider, TxtComfortValue, x))
                         .Add();

            // A layout is shown only when both the caller mode allows it and the model marks the
            // value visible; otherwise it is Gone and takes no space.
            m_bindingList.Binding(x => x.ComfortTemp.IsVisible)
                         .ToUIElement(x => LytComfortSlider.VisibleOrGone(_CanBeVisible(LytComfortSlider) && x))
                         .Add();

            m_bindingList.Binding(x => x.ComfortTemp.IsEnabled)
                         .ToUIElement(x => ComfortSlider.Enabled = x)
                         .Add();

            // Comfort and reduced bars share the same wide range, so their progress values have a
            // common origin.
            m_bindingList.Binding(x => x.WideInclusiveRange)
                         .ToUIElement(x => _SetTrackbarRange(ReducedSlider, TxtReducedValue, m_model.ReducedTemp, x))
                         .Add();

            m_bindingList.Binding(x => x.ReducedTempRange)
                         .ToUIElement(_UpdateReducedText)
                         .Add();

            m_bindingList.Binding(x => x.ReducedTemp)
                         .ToUIElement(x => _UpdateSeekbarPosition(ReducedSlider, TxtReducedValue, x))
                         .Add();

            m_bindingList.Binding(x => x.ReducedTemp.IsVisible)
                         .ToUIElement(x => LytReducedSlider.VisibleOrGone(_CanBeVisible(LytReducedSlider) && x))
                         .Add();

            m_bindingList.Binding(x => x.ReducedTemp.IsEnabled)
                         .ToUIElement(x => ReducedSlider.Enabled = x)
                         .Add();

            m_bindingList.Binding(x => x.Done)
                         .ToUIElement(_OnDone)
                         .Add();

            // UI EVENTS
            ComfortSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
            ComfortSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
            ComfortSlider.ProgressChanged += _Handle_Comfort_ValueChanged;

            ReducedSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
            ReducedSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
            ReducedSlider.ProgressChanged += _Handle_Reduced_ValueChanged;

            BtnOk.Click += _Handle_BtnOk_Click;
            BtnCancel.Click += _Handle_BtnCancel_Click;

            // Max and min bars use their own ranges rather than the wide range, both for length
            // and for progress offset.
            m_bindingList.Binding(x => x.MaxTempRange)
                         .ToUIElement(x => _SetTrackbarRange(MaxTempSlider, TxtMaxTempValue, m_model.MaxTemp, x))
                         .Add();

            m_bindingList.Binding(x => x.MaxTemp)
                         .ToUIElement(x => _UpdateSeekbarPosition(MaxTempSlider, TxtMaxTempValue, x))
                         .Add();

            m_bindingList.Binding(x => x.MaxTemp.IsEnabled)
                         .ToUIElement(x => MaxTempSlider.Enabled = x)
                         .Add();

            m_bindingList.Binding(x => x.MinTempRange)
                         .ToUIElement(x => _SetTrackbarRange(MinTempSlider, TxtMinTempValue, m_model.MinTemp, x))
                         .Add();

            m_bindingList.Binding(x => x.MinTemp)
                         .ToUIElement(x => _UpdateSeekbarPosition(MinTempSlider, TxtMinTempValue, x))
                         .Add();

            m_bindingList.Binding(x => x.MinTemp.IsEnabled)
                         .ToUIElement(x => MinTempSlider.Enabled = x)
                         .Add();

            MaxTempSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
            MaxTempSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
            MaxTempSlider.ProgressChanged += _Handle_Max_ValueChanged;

            MinTempSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
            MinTempSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
            MinTempSlider.ProgressChanged += _Handle_Min_ValueChanged;
        }

        /// <summary>
        /// Comfort and reduced layouts belong to Temperatures mode, and the max and min layouts to
        /// their own modes. Any other view group yields false.
        /// </summary>
        private bool _CanBeVisible(ViewGroup lytSlider)
        {
            if (lytSlider == LytComfortSlider || lytSlider == LytReducedSlider)
            {
                return m_caller == eSliderCaller.Temperatures;
            }

            if (lytSlider == LytMaxTempSlider)
            {
                return m_caller == eSliderCaller.MaxTemperature;
            }

            return lytSlider == LytMinTempSlider && m_caller == eSliderCaller.MinTemperature;
        }

        void _TranslateLabels()
        {
            // Title and description come from the caller mode; the max and min slider titles are
            // fixed strings.
            TxtTitle.Text = _ContentTitle;
            TxtDescription.Text = _ContentDescription;
            TxtMaxTempTitle.Text = GetString(Resource.String.slp_txtMaxTempTitle);
            TxtMinTempTitle.Text = GetString(Resource.String.slp_txtMinTempTitle);
        }

        void _LayoutVisibilities()
        {
            LytMaxTempSlider.VisibleOrGone(_CanBeVisible(LytMaxTempSlider));
            LytMinTempSlider.VisibleOrGone(_CanBeVisible(LytMinTempSlider));
            // Save/Cancel start hidden and only appear after a drag ends on a changed value.
            LytButtons.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The bar spans the range width in whole degrees, cast by truncation. For example, 35 to
        /// 60 gives Max 25, and 35.5 to 60 gives 24.5, which becomes 24.
        /// </summary>
        void _SetTrackbarRange(SeekBar seekbar, TextView textview, UtilsLite.Patterns.Mvvm.ObservableProperty<decimal> modelTemp, UtilsLite.Range<decimal> range)
        {
            seekbar.Max = (int)(range.UpperBound - range.LowerBound);

            // Re-places the thumb because the new Max changes where the existing value sits.
            _UpdateSeekbarPosition(seekbar, textview, modelTemp.Value);
        }

        /// <summary>
        /// Turns a model temperature into a bar position and label. Progress is the model value
        /// minus the active range's lower bound. For example, lower bound 35 and temperature 48
        /// give progress 13.
        /// </summary>
        void _UpdateSeekbarPosition(SeekBar seekbar, TextView textview, decimal value)
        {
            if (m_draggingBars)
            {
                return;
            }

            // This check applies in every mode, so max and min bars also stay unpositioned until
            // the wide range has a value.
            if (m_model.WideInclusiveRange.IsNull())
            {
                return;
            }

            // Bars that are not shown for the current mode are skipped, so their bindings are
            // harmless.
            if (!_SeekbarIsVisible(seekbar))
            {
                return;
            }

            try
            {
                decimal loweBound, progress;

                // Progress is taken from the model property of the bar itself, not from the value
                // argument. The argument only feeds the label.
                switch (m_caller)
                {
                    case eSliderCaller.Temperatures:
                        loweBound = m_model.WideInclusiveRange.Value.LowerBound;

                        progress = seekbar == ComfortSlider ? m_model.ComfortTemp.Value - loweBound : m_model.ReducedTemp.Value - loweBound;
                        break;
                    case eSliderCaller.MaxTemperature:
                        loweBound = m_model.MaxTempRange.Value.LowerBound;

                        progress = m_model.MaxTemp.Value - loweBound;
                        break;
                    case eSliderCaller.MinTemperature:
                        loweBound = m_model.MinTempRange.Value.LowerBound;

                        progress = m_model.MinTemp.Value - loweBound;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // The cast truncates, so a 48.7 value with lower bound 35 lands on progress 13.
                seekbar.SetProgressAnimated((int)progress, true);

                textview.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Decides which bars belong to the current mode, in the same way as _CanBeVisible but
        /// keyed by the SeekBar.
        /// </summary>
        bool _SeekbarIsVisible(SeekBar seekbar)
        {
            switch (m_caller)
            {
                case eSliderCaller.Temperatures:
                    return seekbar == ComfortSlider || seekbar == ReducedSlider;
                case eSliderCaller.MaxTemperature:
                    return seekbar == MaxTempSlider;
                case eSliderCaller.MinTemperature:
                    return seekbar == MinTempSlider;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Both range titles append the formatted lower and upper bounds in parentheses after the
        /// localized name.
        /// </summary>
        void _UpdateComfortText(UtilsLite.Range<decimal> range)
        {
            TxtComfortTitle.Text = GetString(Resource.String.dhwSettings_titleComfortTemperature) + " (" + Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(range.LowerBound) + " - " + Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(range.UpperBound) + ")";
        }

        void _UpdateReducedText(UtilsLite.Range<decimal> range)
        {
            TxtReducedTitle.Text = GetString(Resource.String.dhwSettings_titleEconomyTemperature) + " (" + Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(range.LowerBound) + " - " + Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(range.UpperBound) + ")";
        }

        /// <summary>
        /// Moves a comfort or reduced bar to the nearest end of the allowed range. A temperature
        /// below the lower bound goes to the lower bound, and any other temperature goes to the
        /// upper bound. With wide lower 30 and allowed range 40–55, progress 5 (35) becomes 40,
        /// giving progress 10. Progress 30 (60) becomes 55, giving progress 25.
        /// </summary>
        void _BounceToNearestValue(SeekBar seekbar, UtilsLite.Range<decimal> range)
        {
            decimal progress = seekbar.Progress + m_model.WideInclusiveRange.Value.LowerBound;
            // The caller only invokes this for values outside the range, so "not below" means
            // above.
            progress = progress < range.LowerBound ? range.LowerBound : range.UpperBound;

            // Only the comfort and reduced bars are handled; any other bar is left unchanged.
            if (seekbar == ComfortSlider)
            {
                decimal currentMinTemperature = m_model.WideInclusiveRange.Value.LowerBound;
                decimal newProgress = progress - currentMinTemperature;
                ComfortSlider.SetProgressAnimated((int)newProgress, true);
                TxtComfortValue.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(progress);
            }
            else if (seekbar == ReducedSlider)
            {
                decimal currentMinTemperature = m_model.WideInclusiveRange.Value.LowerBound;
                decimal newProgress = progress - currentMinTemperature;
                ReducedSlider.SetProgressAnimated((int)newProgress, true);
                TxtReducedValue.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(progress);
            }
        }

        /// <summary>
        /// Bound to the model's Done flag. A false value does nothing, and true returns Result.Ok
        /// with an empty intent and closes the screen.
        /// </summary>
        void _OnDone(bool done)
        {
            if (done)
            {
                SetResult(Result.Ok, new Intent());

                Finish();
            }
        }

        /// <summary>
        /// Comfort uses the highlight colour and reduced the secondary colour, for both track and
        /// thumb. Max and min bars keep their default look.
        /// </summary>
        void _SetTrackbarsStyles()
        {
            var accentColor = DroidResourcesHelper.GetColor(Resource.Color.highlightExtraS2, Theme);
            var secondaryColor = DroidResourcesHelper.GetColor(Resource.Color.normalExtraS2, Theme);

            ComfortSlider.ProgressTintList = ColorStateList.ValueOf(accentColor);
            ComfortSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;
            ComfortSlider.Thumb.SetColorFilter(accentColor, PorterDuff.Mode.SrcIn);

            ReducedSlider.ProgressTintList = ColorStateList.ValueOf(secondaryColor);
            ReducedSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;
            ReducedSlider.Thumb.SetColorFilter(secondaryColor, PorterDuff.Mode.SrcIn);
        }

        void _Handle_SeekBar_StartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
        {
            m_draggingBars = true;
        }

        /// <summary>
        /// Clears the drag flag before anything else so later model updates can move bars again. It
        /// then decides whether a bounce is needed and whether to show Save/Cancel.
        /// </summary>
        void _Handle_SeekBar_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {
            m_draggingBars = false;

            var seekBar = (SeekBar)sender;

            decimal progress;

            switch (m_caller)
            {
                case eSliderCaller.Temperatures:
                    // Turns bar position back into a temperature using the shared wide lower
                    // bound.
                    progress = seekBar.Progress + m_model.WideInclusiveRange.Value.LowerBound;

                    if (seekBar == ComfortSlider)
                    {
                        if (!m_model.ActualComfortTempRange.Value.Contains(progress))
                        {
                            _BounceToNearestValue(seekBar, m_model.ActualComfortTempRange.Value);
                        }

                        // Re-read after a possible bounce so the comparison uses the clamped
                        // position instead of where the finger stopped.
                        progress = seekBar.Progress + m_model.WideInclusiveRange.Value.LowerBound;

                        // Compared as truncated integers, so a change within the same whole degree
                        // does not show the buttons.
                        if ((int)progress != (int)m_model.ComfortTemp.Value)
                        {
                            LytButtons.Visibility = ViewStates.Visible;
                        }

                        return;
                    }

                    if (seekBar == ReducedSlider)
                    {
                        if (!m_model.ActualReducedTempRange.Value.Contains(progress))
                        {
                            _BounceToNearestValue(seekBar, m_model.ActualReducedTempRange.Value);
                        }

                        // Unlike comfort, the reduced bar shows the buttons on every release, even
                        // if the value is unchanged.
                        LytButtons.Visibility = ViewStates.Visible;
                    }

                    return;
                case eSliderCaller.MaxTemperature:
                    // Max and min modes never bounce; they only compare the truncated released
                    // value with the model value.
                    var maxProgress = (int)(seekBar.Progress + m_model.MaxTempRange.Value.LowerBound);
                    if (maxProgress != (int)m_model.MaxTemp.Value)
                    {
                        LytButtons.Visibility = ViewStates.Visible;
                    }
                    return;
                case eSliderCaller.MinTemperature:
                    var minProgress = (int)(seekBar.Progress + m_model.MinTempRange.Value.LowerBound);
                    if (minProgress != (int)m_model.MinTemp.Value)
                    {
                        LytButtons.Visibility = ViewStates.Visible;
                    }
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Each of these four handlers rewrites only its own value label while the user drags or
        /// code sets progress. They do nothing outside the started window.
        /// </summary>
        void _Handle_Comfort_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (!m_started)
            {
                return;
            }

            TxtComfortValue.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(ComfortSlider.Progress + m_model.WideInclusiveRange.Value.LowerBound);
        }

        void _Handle_Reduced_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (!m_started)
            {
                return;
            }

            TxtReducedValue.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(ReducedSlider.Progress + m_model.WideInclusiveRange.Value.LowerBound);
        }

        void _Handle_Max_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (!m_started)
            {
                return;
            }

            TxtMaxTempValue.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(MaxTempSlider.Progress + m_model.MaxTempRange.Value.LowerBound);
        }

        void _Handle_Min_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (!m_started)
            {
                return;
            }

            TxtMinTempValue.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(MinTempSlider.Progress + m_model.MinTempRange.Value.LowerBound);
        }

        /// <summary>
        /// Writes slider positions back as temperatures and runs the matching save command. The
        /// screen closes only when the model later reports Done.
        /// </summary>
        void _Handle_BtnOk_Click(object sender, EventArgs e)
        {
            switch (m_caller)
            {
                case eSliderCaller.Temperatures:
                    // Both comfort and reduced values are written before SaveTemp runs, so the
                    // command sees the pair together.
                    m_model.ComfortTemp.Value = ComfortSlider.Progress + m_model.WideInclusiveRange.Value.LowerBound;
                    m_model.ReducedTemp.Value = ReducedSlider.Progress + m_model.WideInclusiveRange.Value.LowerBound;

                    m_model.SaveTemp.Execute();
                    break;
                case eSliderCaller.MaxTemperature:
                    // Max and min values go to their commands as arguments rather than through
                    // model properties.
                    var progressValue = MaxTempSlider.Progress + m_model.MaxTempRange.Value.LowerBound;
                    m_model.SaveMaxTemp.Execute(progressValue);
                    break;
                case eSliderCaller.MinTemperature:
                    var minTempValue = MinTempSlider.Progress + m_model.MinTempRange.Value.LowerBound;
                    m_model.SaveMinTemp.Execute(minTempValue);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// Runs the mode's cancel command, then hides the buttons. Bar positions are restored only
        /// through whatever model updates that command triggers.
        /// </summary>
        void _Handle_BtnCancel_Click(object sender, EventArgs e)
        {
            switch (m_caller)
            {
                case eSliderCaller.Temperatures:
                    m_model.CancelTempChange.Execute();
                    break;
                case eSliderCaller.MaxTemperature:
                    m_model.CancelMaxTempChange.Execute();
                    break;
                case eSliderCaller.MinTemperature:
                    m_model.CancelMinTempChange.Execute();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            LytButtons.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Each of the three StartMe helpers builds the matching intent and starts it from the
        /// given activity.
        /// </summary>
        public static void StartMeForTemperatures(Activity context, bool multipleSliders)
        {
            var intent = IntentForTemperatures(context, multipleSliders);

            context.StartActivity(intent);
        }

        /// <summary>
        /// The caller-mode and multiple-sliders extras written here are the ones OnCreate reads
        /// back.
        /// </summary>
        public static Intent IntentForTemperatures(Activity context, bool multipleSliders)
        {
            Check.That<PreCondition>().WithId("191010103229").IsNotNull(context);

            var result = new Intent(context, typeof(SlpSliderActivity));

            result.PutExtra("SliderCaller", (int)eSliderCaller.Temperatures);
            result.PutExtra(IntentKeys.MultipleSliders, multipleSliders);

            return result;
        }

        public static void StartMeForMaxTemperature(Activity context)
        {
            var intent = IntentForMaxTemperature(context);

            context.StartActivity(intent);
        }

        public static Intent IntentForMaxTemperature(Activity context)
        {
            Check.That<PreCondition>().WithId("191010103229").IsNotNull(context);

            var result = new Intent(context, typeof(SlpSliderActivity));

            result.PutExtra("SliderCaller", (int)eSliderCaller.MaxTemperature);
            // The multiple-sliders flag is always false here; it has no effect outside
            // Temperatures mode.
            result.PutExtra(IntentKeys.MultipleSliders, false);

            return result;
        }

        public static void StartMeForMinTemperature(Activity context)
        {
            var intent = IntentForMinTemperature(context);

            context.StartActivity(intent);
        }

        public static Intent IntentForMinTemperature(Activity context)
        {
            Check.That<PreCondition>().WithId("191010103229").IsNotNull(context);

            var result = new Intent(context, typeof(SlpSliderActivity));

            result.PutExtra("SliderCaller", (int)eSliderCaller.MinTemperature);
            result.PutExtra(IntentKeys.MultipleSliders, false);

            return result;
        }

        /// <summary>
        /// Model notifications may arrive off the UI thread. They are handed to the UI thread
        /// before bindings update widgets and any model message is shown.
        /// </summary>
        public void OnPropertyChanged(UtilsLite.Patterns.Mvvm.VwModel sender, string propertyName)
        {
            this.RunOnUiThreadIfRequired(() =>
            {
                m_bindingList.PropagateModelChangesToUI(sender, propertyName);
                MessageBoxHelper.EventuallyShowMessage(MessageBox._, this, sender, propertyName);
            });
        }

        /// <summary>
        /// Every view property below runs FindViewById on each access, so nothing is cached between
        /// reads.
        /// </summary>
        TextView TxtTitle => FindViewById<TextView>(Resource.Id.sliderValue_text_title);
        TextView TxtDescription => FindViewById<TextView>(Resource.Id.slp_slider_text_description);

        ViewGroup LytComfortSlider => FindViewById<ViewGroup>(Resource.Id.slp_slider_comfortSlider);
        ViewGroup LytReducedSlider => FindViewById<ViewGroup>(Resource.Id.slp_slider_reducedSlider);
        ViewGroup LytMaxTempSlider => FindViewById<ViewGroup>(Resource.Id.slp_slider_maxTempSlider);
        ViewGroup LytMinTempSlider => FindViewById<ViewGroup>(Resource.Id.slp_slider_minTempSlider);

        /// <summary>
        /// Each slider layout reuses the same child ids, so the lookup is scoped to its layout to
        /// reach the right title, value text or bar.
        /// </summary>
        TextView TxtComfortTitle => LytComfortSlider.FindViewById<TextView>(Resource.Id.sliderValue_text_title);
        TextView TxtReducedTitle => LytReducedSlider.FindViewById<TextView>(Resource.Id.sliderValue_text_title);
        TextView TxtMaxTempTitle => LytMaxTempSlider.FindViewById<TextView>(Resource.Id.sliderValue_text_title);
        TextView TxtMinTempTitle => LytMinTempSlider.FindViewById<TextView>(Resource.Id.sliderValue_text_title);

        TextView TxtComfortValue => LytComfortSlider.FindViewById<TextView>(Resource.Id.sliderValue_text_value);
        TextView TxtReducedValue => LytReducedSlider.FindViewById<TextView>(Resource.Id.sliderValue_text_value);
        TextView TxtMaxTempValue => LytMaxTempSlider.FindViewById<TextView>(Resource.Id.sliderValue_text_value);
        TextView TxtMinTempValue => LytMinTempSlider.FindViewById<TextView>(Resource.Id.sliderValue_text_value);

        SeekBar ComfortSlider => LytComfortSlider.FindViewById<SeekBar>(Resource.Id.sliderValue_slider);
        SeekBar ReducedSlider => LytReducedSlider.FindViewById<SeekBar>(Resource.Id.sliderValue_slider);
        SeekBar MaxTempSlider => LytMaxTempSlider.FindViewById<SeekBar>(Resource.Id.sliderValue_slider);
        SeekBar MinTempSlider => LytMinTempSlider.FindViewById<SeekBar>(Resource.Id.sliderValue_slider);

        ViewGroup LytButtons => FindViewById<ViewGroup>(Resource.Id.slp_slider_buttons);
        Button BtnCancel => FindViewById<Button>(Resource.Id.slp_slider_cancel);
        Button BtnOk => FindViewById<Button>(Resource.Id.slp_slider_save);

        /// <summary>
        /// Holds the intent extra names shared by the intent builders and OnCreate.
        /// </summary>
        private static class IntentKeys
        {
            public const string SliderCaller = "SliderCaller";
            public static string MultipleSliders = "MultipleSliders";
        }
    }
}
