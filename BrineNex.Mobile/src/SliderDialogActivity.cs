/*
 * Shows an Android screen that edits up to three temperature setpoints (comfort, reduced and
 * manual) with seek bars bound to a view model. The launch helpers put a programme id and a model
 * kind into the intent. OnCreate reads them back, picks the layout, title, description and view
 * model, then wires the bindings and slider events. Model changes reach the widgets through
 * OnPropertyChanged and the binding list. Slider moves write back into the model only between
 * OnStart and OnStop, through a per-programme scale factor and each range's lower bound.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Infrastructure;
using System;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SliderDialogActivity : ActivityWithDrawerBase, IPropertyChangedListener
    {
        /// <summary>
        /// Chosen in OnCreate from the intent's model kind. Every binding and handler reads it, so
        /// it must be set before _EventsAndModelBinding runs.
        /// </summary>
        SliderAdapterModelBase m_model;
        /// <summary>
        /// Built from the model in _EventsAndModelBinding. OnStart refreshes it, OnPropertyChanged
        /// feeds it changes, and the loading overlay receives it.
        /// </summary>
        UIBindingList<SliderAdapterModelBase> m_bindingList;
        /// <summary>
        /// Parsed once in OnCreate. ProgId drives the scale factor, decimals, colours, titles and
        /// description; Model drives the layout and where OK navigates.
        /// </summary>
        IntentValues m_intentValues;
        /// <summary>
        /// True only between OnStart and OnStop. While it is false, the progress handlers ignore
        /// events, so thumb moves made by the bindings themselves are not written back into the
        /// model.
        /// </summary>
        bool m_started;
        /// <summary>
        /// True while any thumb is held. Model updates then refresh only the value text and leave
        /// the thumb where the finger is, so it does not jump under the touch.
        /// </summary>
        bool m_draggingBars;

        /// <summary>
        /// Extra names written by the launch helpers below and read back by IntentValues.
        /// </summary>
        public static class IntentKeys
        {
            public const string ProgId = "ProgId";
            public const string Model = "Model";
        }

        public static class ResultIntentKey
        {
            public const string Result = "Result";
        }

        class IntentValues
        {
            /// <summary>
            /// A missing extra reads as 0 and is cast straight to the enum. A Model value outside
            /// the three handled kinds makes OnCreate throw.
            /// </summary>
            public IntentValues(Intent intent)
            {
                ProgId = (eProgId)intent.GetIntExtra(IntentKeys.ProgId, 0);
                Model = (eModel)intent.GetIntExtra(IntentKeys.Model, 0);
            }

            public eProgId ProgId { get; }
            public eModel Model { get; }
        }

        #region Views

        /// <summary>
        /// Each view property looks its view up again on every access; none of them cache the
        /// result.
        /// </summary>
        private TextView TxtTitle
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.txtTitle);
            }
        }

        private TextView TxtDescription
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.txtDescription);
            }
        }

        private ViewGroup LytComfortSlider
        {
            get
            {
                return FindViewById<ViewGroup>(Resource.Id.lytComfortSlider);
            }
        }

        private TextView TxtComfortTitle
        {
            get
            {
                // The three slider blocks reuse the ids txtTitle, txtValue and sldValue, so their
                // children are searched inside their own container rather than the whole activity.
                return LytComfortSlider.FindViewById<TextView>(Resource.Id.txtTitle);
            }
        }

        private TextView TxtComfortValue
        {
            get
            {
                return LytComfortSlider.FindViewById<TextView>(Resource.Id.txtValue);
            }
        }

        private SeekBar ComfortSlider
        {
            get
            {
                return LytComfortSlider.FindViewById<SeekBar>(Resource.Id.sldValue);
            }
        }

        private ViewGroup LytReducedSlider
        {
            get
            {
                return FindViewById<ViewGroup>(Resource.Id.lytReducedSlider);
            }
        }

        private TextView TxtReducedTitle
        {
            get
            {
                return LytReducedSlider.FindViewById<TextView>(Resource.Id.txtTitle);
            }
        }

        private TextView TxtReducedValue
        {
            get
            {
                return LytReducedSlider.FindViewById<TextView>(Resource.Id.txtValue);
            }
        }

        private SeekBar ReducedSlider
        {
            get
            {
                return LytReducedSlider.FindViewById<SeekBar>(Resource.Id.sldValue);
            }
        }

        private ViewGroup LytManualSlider
        {
            get
            {
                return FindViewById<ViewGroup>(Resource.Id.lytManualSlider);
            }
        }

        private TextView TxtManualTitle
        {
            get
            {
                return LytManualSlider.FindViewById<TextView>(Resource.Id.txtTitle);
            }
        }

        private TextView TxtManualValue
        {
            get
            {
                return LytManualSlider.FindViewById<TextView>(Resource.Id.txtValue);
            }
        }

        private SeekBar ManualSlider
        {
            get
            {
                return LytManualSlider.FindViewById<SeekBar>(Resource.Id.sldValue);
            }
        }

        private ViewGroup LytButtons
        {
            get
            {
                return FindViewById<ViewGroup>(Resource.Id.lytButtons);
            }
        }

        private Button BtnCancel
        {
            get
            {
                return FindViewById<Button>(Resource.Id.btnCancel);
            }
        }

        private Button BtnOk
        {
            get
            {
                return FindViewById<Button>(Resource.Id.btnOk);
            }
        }
        #endregion

        #region Handlers

        /// <summary>
        /// Shared by all three sliders, so touching any one of them suspends thumb updates for
        /// every one.
        /// </summary>
        private void _Handle_SeekBar_StartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
        {
            m_draggingBars = true;
        }

        /// <summary>
        /// Releasing a thumb is what first reveals OK and Cancel; they stay hidden until the user
        /// has dragged a slider.
        /// </summary>
        private void _Handle_SeekBar_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {
            m_draggingBars = false;
            LytButtons.VisibleOrGone(true);
        }

        /// <summary>
        /// Hides the buttons again and runs the model's Cancel command with an empty argument
        /// array.
        /// </summary>
        void _Handle_Cancel_Pressed(object sender, EventArgs e)
        {
            LytButtons.VisibleOrGone(false);
            m_model.Cancel.Execute(new object[0]);
        }

        /// <summary>
        /// Progress changes also fire for programmatic moves, hence the m_started guard. Example
        /// for a room programme: scale 2, progress 7, lower bound 5 gives 7 / 2 + 5 = 8.5.
        /// </summary>
        void _Handle_ManualSlider_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (!m_started)
                return;

            // Based on the value of the seekbar, calculate what the temperature someone was given, and set the model value to it
            m_model.Manual.Value = (decimal)this.ManualSlider.Progress / (decimal)_ScaleFactor + m_model.ManualRange.Value.LowerBound;
        }

        /// <summary>
        /// Same mapping as the manual slider, using the comfort range. For a DHW programme: scale
        /// 1, progress 12, lower bound 40 gives 52.
        /// </summary>
        void _Handle_Comfort_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (!m_started)
                return;

            m_model.Comfort.Value = (decimal)this.ComfortSlider.Progress / (decimal)_ScaleFactor + m_model.ComfortRange.Value.LowerBound;
        }

        /// <summary>
        /// Same mapping again, using the reduced range's lower bound.
        /// </summary>
        void _Handle_ReducedSlider_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (!m_started)
                return;

            m_model.Reduced.Value = (decimal)this.ReducedSlider.Progress / (decimal)_ScaleFactor + m_model.ReducedRange.Value.LowerBound;
        }

        /// <summary>
        /// Saves first, then sets an OK result with an empty intent before leaving, so a caller
        /// that started this screen for a result sees OK.
        /// </summary>
        void _Handle_Ok_Pressed(object sender, EventArgs e)
        {
            m_model.Save.Execute(new object[0]);

            var resultIntent = new Intent();
            SetResult(Result.Ok, resultIntent);

            // The lite DHW screen returns to the home activity. The full DHW and time-programme
            // screens go back as the Back key would. Any other kind throws.
            switch (m_intentValues.Model)
            {
                case eModel.DhwSettingsLiteViewModel:
                    HomeActivity.BackToMe(this);
                    break;

                case eModel.DhwSettingsViewModel:
                case eModel.TimeProgChangeTempViewModel:
                    OnBackPressed();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Starts from the heating colours (cold for comfort, warm for reduced). DHW programmes
        /// switch to hot and gray, and cooling programmes to the cooling variants. The manual
        /// slider is never tinted here.
        /// </summary>
        void _SetTrackbarsStyles(eProgId progId)
        {
            Color comfortColor = DroidResourcesHelper.GetColor(Resource.Color.Slider_BallMost_Cold, Theme);
            Color reducedColor = DroidResourcesHelper.GetColor(Resource.Color.Slider_BallMost_Warm, Theme);

            if (ProgIdHelper.IsDhwProg(progId))
            {
                comfortColor = DroidResourcesHelper.GetColor(Resource.Color.Slider_BallMost_Hot, Theme);
                reducedColor = DroidResourcesHelper.GetColor(Resource.Color.Gray_UI, Theme);

            }
            else if (ProgIdHelper.IsCoolingProg(progId))
            {
                comfortColor = DroidResourcesHelper.GetColor(Resource.Color.Slider_BallMost_Cold_Cooling, Theme);
                reducedColor = DroidResourcesHelper.GetColor(Resource.Color.Slider_BallMost_Warm_Cooling, Theme);
            }

            _SliderSetColor(this.ComfortSlider, comfortColor);
            _SliderSetColor(this.ReducedSlider, reducedColor);
        }

        /// <summary>
        /// SrcIn keeps only the drawable's shape (its alpha) and paints it in the given colour, so
        /// both track and thumb show a solid tint.
        /// </summary>
        private static void _SliderSetColor(SeekBar slider, Color color)
        {
            slider.ProgressTintList = ColorStateList.ValueOf(color);
            slider.ProgressTintMode = PorterDuff.Mode.SrcIn;
            slider.Thumb.SetColorFilter(color, PorterDuff.Mode.SrcIn);
        }

        #endregion

        #region Update UI from View Mode

        /// <summary>
        /// The text always follows the model. The thumb moves only when no slider is being dragged.
        /// Example: a room programme value of 21.5 with lower bound 5 gives (21.5 - 5) * 2 = 33;
        /// the int cast drops any fraction left after scaling.
        /// </summary>
        void _UpdateReducedSeekBar(decimal value)
        {
            TxtReducedValue.Text = TemperatureFormatter.FormatTemperature(value, _Decimals);

            if (m_draggingBars == false)
            {
                decimal progress = (value - m_model.ReducedRange.Value.LowerBound) * _ScaleFactor;

                ReducedSlider.SetProgressAnimated((int)progress, true);
            }
        }

        /// <summary>
        /// Same as the reduced update, using the comfort range. A DHW value of 48 with lower bound
        /// 40 gives progress 8.
        /// </summary>
        void _UpdateComfortSeekBar(decimal value)
        {
            TxtComfortValue.Text = TemperatureFormatter.FormatTemperature(value, _Decimals);

            if (m_draggingBars == false)
            {
                decimal progress = (value - m_model.ComfortRange.Value.LowerBound) * _ScaleFactor;

                ComfortSlider.SetProgressAnimated((int)progress, true);
            }
        }

        /// <summary>
        /// Same as the other two updates, for the manual range.
        /// </summary>
        void _UpdateManualSeekBar(decimal value)
        {
            TxtManualValue.Text = TemperatureFormatter.FormatTemperature(value, _Decimals);

            if (m_draggingBars == false)
            {
                decimal progress = (value - m_model.ManualRange.Value.LowerBound) * _ScaleFactor;

                ManualSlider.SetProgressAnimated((int)progress, true);
            }
        }

        /// <summary>
        /// DHW programmes append the range in whole degrees after the base text; other programmes
        /// show the base text alone.
        /// </summary>
        void _UpdateTitle(TextView textView, string baseText, Range<decimal> range)
        {
            textView.Text = ProgIdHelper.IsDhwProg(m_intentValues.ProgId) == false ? baseText :
                $"{baseText} ({TemperatureFormatter.FormatTemperature(range.LowerBound, 0)} - {TemperatureFormatter.FormatTemperature(range.UpperBound, 0)})";
        }

        /// <summary>
        /// Progress 0 stands for the range's lower bound, so only the span is stored in Max; the
        /// handlers add the lower bound back.
        /// </summary>
        void _SetSeekbarRange(ProgressBar seekbar, Range<decimal> range)
        {
            // The span is scaled before the cast, so a fractional part is kept: a room range of
            // 5.5 to 30 gives 24.5 times 2 = 49 steps, reaching the upper bound.
            seekbar.Max = (int)((range.UpperBound - range.LowerBound) * _ScaleFactor);
        }

        #endregion

        #region Infrastructure

        /// <summary>
        /// Each slider gets bindings for its range (Max and title), its value, its visibility and
        /// its enabled state, then touch and progress handlers. The OK and Cancel buttons start
        /// hidden, and colours are applied last from the programme id.
        /// </summary>
        void _EventsAndModelBinding()
        {
            m_bindingList = m_model.BindingList(this);

            #region ManualSlider

            m_bindingList.Binding(x => x.ManualRange).ToUIElement(x => _SetSeekbarRange(ManualSlider, x)).Add();
            // The manual slider's title uses the same heating set-temperature string as the
            // comfort slider.
            m_bindingList.Binding(x => x.ManualRange).ToUIElement(x => _UpdateTitle(TxtManualTitle, GetString(Resource.String.s_slider_heat_set_temp), x)).Add();
            m_bindingList.Binding(x => x.Manual).ToUIElement(_UpdateManualSeekBar).Add();
            m_bindingList.Binding(x => x.Manual.IsVisible).ToUIElement(x => LytManualSlider.VisibleOrGone(x)).Add();
            m_bindingList.Binding(x => x.Manual.IsEnabled).ToUIElement(x => ManualSlider.Enabled = x).Add();

            ManualSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
            ManualSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
            ManualSlider.ProgressChanged += _Handle_ManualSlider_ProgressChanged;

            #endregion

            #region ReducedSlider

            m_bindingList.Binding(x => x.ReducedRange).ToUIElement(x => _SetSeekbarRange(ReducedSlider, x)).Add();
            m_bindingList.Binding(x => x.ReducedRange).ToUIElement(x => _UpdateTitle(TxtReducedTitle, GetString(Resource.String.s_slider_dhw_reduced), x)).Add();
            m_bindingList.Binding(x => x.Reduced).ToUIElement(_UpdateReducedSeekBar).Add();
            // Visibility goes through _OnReducedVisible, because it also changes the description
            // text.
            m_bindingList.Binding(x => x.Reduced.IsVisible).ToUIElement(_OnReducedVisible).Add();
            m_bindingList.Binding(x => x.Reduced.IsEnabled).ToUIElement(x => ReducedSlider.Enabled = x).Add();

            ReducedSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
            ReducedSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
            ReducedSlider.ProgressChanged += _Handle_ReducedSlider_ProgressChanged;

            #endregion

            #region ComfortSlider

            m_bindingList.Binding(x => x.ComfortRange).ToUIElement(x => _SetSeekbarRange(ComfortSlider, x)).Add();
            m_bindingList.Binding(x => x.ComfortRange).ToUIElement(x => _UpdateTitle(TxtComfortTitle, GetString(Resource.String.s_slider_heat_set_temp), x)).Add();
            m_bindingList.Binding(x => x.Comfort).ToUIElement(_UpdateComfortSeekBar).Add();
            m_bindingList.Binding(x => x.Comfort.IsVisible).ToUIElement(x => LytComfortSlider.VisibleOrGone(x)).Add();
            m_bindingList.Binding(x => x.Comfort.IsEnabled).ToUIElement(x => ComfortSlider.Enabled = x).Add();
            // Shows or hides the loading overlay while the model reports loading.
            m_bindingList.Binding(x => x.IsLoading).ToUIElement(_IsLoading).Add();

            // AUTO MODE TEST: Add content description for Comfort/Manual slider
            LytComfortSlider.ContentDescription = "slider-dhw-comf-set-temp";

            ComfortSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
            ComfortSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
            ComfortSlider.ProgressChanged += _Handle_Comfort_ProgressChanged;

            #endregion

            // Hidden until the first thumb release, so an untouched dialog offers no OK or Cancel.
            LytButtons.VisibleOrGone(false);
            BtnCancel.Click += _Handle_Cancel_Pressed;
            BtnOk.Click += _Handle_Ok_Pressed;

            _SetTrackbarsStyles(m_intentValues.ProgId);
        }

        /// <summary>
        /// Bound to the reduced slider's visibility, so it runs whenever that visibility changes.
        /// </summary>
        void _OnReducedVisible(bool visible)
        {
            LytReducedSlider.VisibleOrGone(visible);

            // AUTO MODE TEST: Add text content description for Reduced (setting the temperature in DHW) slider
            LytReducedSlider.ContentDescription = "slider-dhw-reduced-set-temp";

            // The msg has to be changed dynamically (only in the ViewModel mode), since the text:
            // “For water temperatures above 53°C, there is a risk of burns” depends from
            // the visibility of the Reduced slider (the other slider is always visible in this mode)
            if (m_intentValues.Model == eModel.DhwSettingsViewModel)
                TxtDescription.Text = visible ? GetString(Resource.String.s_prg_max_dhw_set_temp_description) : GetString(Resource.String.s_max_dhw_set_temp_description);
        }

        /// <summary>
        /// Hands the binding list to the loading overlay together with the visibility flag.
        /// </summary>
        void _IsLoading(bool value)
        {
            LoadingActivity.ShowOrHide(this, value, m_bindingList);
        }

        /// <summary>
        /// Describes the weekly programme edited on this screen, among them each programme that
        /// TimeProgChangeTempViewModelFactory takes: hot water, a zone's heating or cooling
        /// programme and a buffer programme. Any other programme throws.
        /// </summary>
        string _TemperatureDescription(PlantFeatures features)
        {
            switch (m_intentValues.ProgId)
            {
                case eProgId.Mon:
                case eProgId.Tue:
                case eProgId.Wed:
                case eProgId.Thu:
                case eProgId.Fri:
                case eProgId.Sat:
                case eProgId.Dhw:
                    return GetString(Resource.String.s_weekProgDhwWithoutSilence);

                case eProgId.ChZn1:
                case eProgId.ChZn2:
                case eProgId.ChZn3:
                case eProgId.ChZn4:
                case eProgId.ChZn5:
                case eProgId.ChZn6:
                case eProgId.CoolZn1:
                case eProgId.CoolZn2:
                case eProgId.CoolZn3:
                case eProgId.CoolZn4:
                case eProgId.CoolZn5:
                case eProgId.CoolZn6:
                    return GetString(Resource.String.s_weekProgHeatCoolWithoutSilence);

                case eProgId.BufferMon:
                case eProgId.BufferTue:
                case eProgId.BufferWed:
                case eProgId.BufferThu:
                case eProgId.BufferFri:
                case eProgId.BufferSat:
                case eProgId.Extra1:
                case eProgId.Extra2:
                    // Buffer and extra programmes pick their text from the plant's features: one
                    // text when heating and cooling have distinct setpoints, the shared heat/cool
                    // text otherwise.
                    if (features.HasDistinctHeatCoolSetpoints)
                        return GetString(Resource.String.s_BufferSchedulePriorityEnabled);
                    else
                        return GetString(Resource.String.s_weekProgHeatCoolWithoutSilence);

                case eProgId.OnlyCool:
                    return GetString(Resource.String.s_prg_OnlyCooling);

                case eProgId.OnlyHeat:
                    return GetString(Resource.String.s_prg_OnlyHeating);

                case eProgId.Confort:
                    return GetString(Resource.String.s_prg_max_dhw_set_temp_description);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion

        #region Public static methods: instantiators

        /// <summary>
        /// Starts the screen with plain StartActivity, so OK closes it without anyone reading the
        /// result.
        /// </summary>
        public static void StartMeForTimeProgChangeTemp(Context context, eProgId progId)
        {
            var intent = new Intent(context, typeof(SliderDialogActivity));
            intent.PutExtra(IntentKeys.ProgId, (int)progId);
            intent.PutExtra(IntentKeys.Model, (int)eModel.TimeProgChangeTempViewModel);

            context.StartActivity(intent);
        }

        /// <summary>
        /// Returns the intent instead of starting it, so the caller chooses how to launch it. The
        /// programme id is always Confort, with the full DHW model.
        /// </summary>
        public static Intent IntentForDhwChangeTemp(Context context)
        {
            var intent = new Intent(context, typeof(SliderDialogActivity));
            intent.PutExtra(IntentKeys.ProgId, (int)eProgId.Confort);
            intent.PutExtra(IntentKeys.Model, (int)eModel.DhwSettingsViewModel);

            return intent;
        }

        /// <summary>
        /// Uses the lite DHW model; OK then returns to the home activity instead of going back.
        /// </summary>
        public static void StartMeForDhwLiteChangeTemp(Context context)
        {
            var intent = new Intent(context, typeof(SliderDialogActivity));
            intent.PutExtra(IntentKeys.ProgId, (int)eProgId.Confort);
            intent.PutExtra(IntentKeys.Model, (int)eModel.DhwSettingsLiteViewModel);

            context.StartActivity(intent);
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Order matters here. Intent values come first because everything else reads them, and the
        /// layout must be set before any view property is used. The model is chosen before
        /// _EventsAndModelBinding, which binds to it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            m_intentValues = new IntentValues(Intent);

            // TryGet may find no record for the current gateway. The lite branch treats a missing
            // record as a non-cascade system.
            var features = Database._.PlantFeatures.TryGet(AppState._.CurrentGatewayId);

            switch (m_intentValues.Model)
            {
                case eModel.DhwSettingsViewModel:
                    SetContentView(Resource.Layout.act_comfort_reduced_dialog_no_drawer);

                    _SetToolbarAsActionBar(true);
                    _SetActionBarTitle(GetString(Resource.String.s_menu_dhw));

                    TxtTitle.Text = GetString(Resource.String.s_slider_dhw_temp);
                    TxtDescription.Text = GetString(Resource.String.s_prg_max_dhw_set_temp_description);

                    m_model = DhwSettingsViewModelFactory.Create(features.IsHpCascadeSystem);
                    break;

                case eModel.DhwSettingsLiteViewModel:
                    SetContentView(Resource.Layout.act_comfort_reduced_dialog);

                    _SetToolbarWithDrawer();
                    _SetAndShowToolbarTitle(GetString(Resource.String.s_menu_dhw));

                    TxtTitle.Text = GetString(Resource.String.s_slider_dhw_temp);
                    TxtDescription.Text = GetString(Resource.String.s_max_dhw_set_temp_description);

                    m_model = DhwSettingsViewModelFactory.Create(features?.IsHpCascadeSystem == true);
                    break;

                case eModel.TimeProgChangeTempViewModel:
                    SetContentView(Resource.Layout.act_comfort_reduced_dialog_no_drawer);

                    _SetToolbarAsActionBar(true);
                    _SetActionBarTitle(GetString(Resource.String.s_menu_dhw));

                    // Buffer programmes are titled as thermoregulation; every other programme uses
                    // the DHW title.
                    if (ProgIdHelper.IsBufferProg(m_intentValues.ProgId))
                        TxtTitle.Text = GetString(Resource.String.s_Thermoregulation);
                    else
                        TxtTitle.Text = GetString(Resource.String.s_menu_dhw);

                    TxtDescription.Text = _TemperatureDescription(features);
                    m_model = TimeProgChangeTempViewModelFactory.Create(m_intentValues.ProgId);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            _EventsAndModelBinding();
        }

        /// <summary>
        /// Starts listening before refreshing, so the UI shows current values. m_started is set
        /// only after the refresh, so progress events caused by that refresh are not written back
        /// into the model.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            m_model.StartListeningDbEvents();

            // Bindings required whilst observing the db events
            m_bindingList.RefreshUI();

            m_started = true;
        }

        /// <summary>
        /// Clears the drag flag so a touch cut off by the stop cannot leave thumb updates
        /// suspended, then stops listening and turns off write-back from the sliders.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            m_draggingBars = false;
            m_model.StopListeningDbEvents();

            m_started = false;
        }

        #endregion

        /// <summary>
        /// Model callbacks may arrive off the UI thread, so propagation to the widgets is
        /// marshalled. The same change is also passed to MessageBoxHelper from the calling thread.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            this.RunOnUiThreadIfRequired(() =>
            {
                m_bindingList.PropagateModelChangesToUI(sender, propertyName);
            });

            MessageBoxHelper.EventuallyShowMessage(MessageBox._, this, sender, propertyName);
        }

        /// <summary>
        /// Slider steps per degree: 1 for DHW programmes (whole degrees) and 2 for all others (half
        /// degrees). Both directions of the mapping use it.
        /// </summary>
        int _ScaleFactor
        {
            get
            {
                if (ProgIdHelper.IsDhwProg(m_intentValues.ProgId)) // dhw
                    return 1;

                // Room temp
                return 2;
            }
        }

        /// <summary>
        /// Decimals in the value text: none for DHW, one for room temperatures, matching the
        /// half-degree steps.
        /// </summary>
        int _Decimals
        {
            get
            {
                if (ProgIdHelper.IsDhwProg(m_intentValues.ProgId)) // dhw
                    return 0;

                // Room temp
                return 1;
            }
        }

        /// <summary>
        /// Looks the swipe layout up by id on each access, like the other view properties.
        /// </summary>
        public SwipeRefreshLayout SwipeGesture => FindViewById<SwipeRefreshLayout>(Resource.Id.swipe);

        public override string ScreenName => ScreenClassName._.SliderDialog;
    }
}
