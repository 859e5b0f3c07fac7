/*
 * Drives the home screen for one heating/cooling zone as an Android fragment. It builds a
 * BsbHomeViewModel for the zone number in its arguments, binds each model property to a view
 * update through a UIBindingList, and routes clicks, knob drags and swipe refreshes back to model
 * commands. Model change notifications reach OnPropertyChanged and run on the UI thread before the
 * binding list pushes them to views. OnKnobParamsEval measures the knob, records the screen size
 * in the shared state and posts a delayed message, so that _OnMessageReceived can choose the small
 * or medium centre layout. A knob drag runs OnStartTracking, then OnPercentChanged, then
 * OnEndTracking, which saves the value, refuses it, or bounces it back into the allowed range. DB
 * listening follows OnStart and OnStop, and a tab activation that arrives before the model exists
 * is held until OnViewCreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Knob;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.DroidViewStates;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using ArrayEx = System.Array;
using String = System.String;

namespace BrineNex.Mobile
{
    /// <summary>
    /// The generic state object (_State) is handed as KnobParams to the knob, knob button and icon
    /// views, so sizes and offsets computed here are what those views draw with. The fragment also
    /// implements the knob callbacks and the text provider, so the knob views call back into this
    /// instance.
    /// </summary>
    public class BsbHomeZoneFragment :
        FragmentBase<BsbHomeZoneFragmentState>,
        IPropertyChangedListener,
        ITabContent,
        ITutorialSubject,
        ITutorialLifeCycle,
        HomeKnobButton.IEventHandler,
        HomeKnob.IHomeKnob,
        BsbHomeTurnZoneOn.IEventsHandler,
        HomeKnobButton.ITextProvider
      , UtilsLite.Diagnostics.IDiagnosableObject
    {
        /// <summary>
        /// Holds the last marker passed to __line__. _OnEndTrackingImpl updates it step by step, so
        /// its value after an exception shows how far that method got.
        /// </summary>
        public int LineNo { [System.Diagnostics.DebuggerStepThrough] get; private set; }
        [System.Diagnostics.DebuggerStepThrough]
        private void __line__(int n) { LineNo = n; }

        #region Fields

            /// <summary>
            /// Created in OnViewCreated from the zone number in Arguments and null before then;
            /// ITabContent.Activate and Deactivate test for null to decide whether to defer.
            /// </summary>
            private BsbHomeViewModel m_model;
            /// <summary>
            /// Built from the model with this fragment as listener. OnStart refreshes every binding
            /// through it, and OnPropertyChanged routes single property changes through it.
            /// </summary>
            private UIBindingList<BsbHomeViewModel> m_bindingList;
            /// <summary>
            /// Created in OnCreateView. The messages it delivers carry k_isSmallScreen or
            /// k_isMediumScreen and are handled by _OnMessageReceived.
            /// </summary>
            private PauseHandlerDelegate m_pauseHandler;
            /// <summary>
            /// Set when the tab is activated before the model exists; OnViewCreated replays the
            /// activation and then clears the flag.
            /// </summary>
            private bool m_delayedActivation;
            /// <summary>
            /// Message codes posted through m_pauseHandler. _OnMessageReceived switches on them,
            /// and any other code raises an exception there.
            /// </summary>
            private const int k_isSmallScreen = 1;
            private const int k_isMediumScreen = 2;

            /// <summary>
            /// The five notification panels. _ManageNotification hides all of them before showing
            /// the one for the current type. The list is filled in OnViewCreated from the view
            /// properties, so it holds the view instances of the current layout.
            /// </summary>
            private List<View> m_notificationViews;
            /// <summary>
            /// Keeps knob drags from stacking info boxes. It is set before the change-program
            /// message is shown and cleared by the dismiss callbacks of the messages.
            /// </summary>
            private bool m_isShowingMessage = false;

        #endregion

        #region Inherited infrastructure methods

            /// <summary>
            /// Inflates the layout without attaching it, because the returned view is attached by
            /// the fragment machinery. The pause handler is created here so it exists before any
            /// knob measurement posts messages.
            /// </summary>
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                View view = inflater.Inflate(Resource.Layout.bsb_home_zone_fragment_layout, container, false);
                m_pauseHandler = new PauseHandlerDelegate(_OnMessageReceived);
                return view;
            }

            /// <summary>
            /// Does all the wiring once the view exists; the view properties look up children of
            /// View, so none of this can run earlier. The order is: notification list, model and
            /// bindings, click handlers, knob wiring, then any deferred tab activation.
            /// </summary>
            public override void OnViewCreated(View view, Bundle savedInstanceState)
            {
                base.OnViewCreated(view, savedInstanceState);

                m_notificationViews = new List<View>()
                {
                    this.LytTurnOnNotifications, 
                    this.LytProgramNotifications, 
                    this.LytHolidayNotifications,
                    this.LytTurnOnProgramNotifications,
                    this.LytErrorNotifications
                };

                // Reads the zone number stored by NewIstance and falls back to 0 when the key is
                // absent.
                m_model = new BsbHomeViewModel(Arguments.GetInt(IntentKeys.Id, 0));
                m_bindingList = m_model.BindingList(this);

                // Center elements
                m_bindingList.Binding(x => x.KnobValue).ToUIElement(_ => HomeKnobButton.Invalidate()).Add();
                // Each binding calls its UI handler when the named model property changes. Several
                // handlers also read other model values directly, so what they show follows the
                // model state at that moment and not only their argument.
                m_bindingList.Binding(x => x.IsKnobEnabled).ToUIElement(_IsKnobEnabled).Add();
                m_bindingList.Binding(x => x.KnobPercentage).ToUIElement(HomeKnobButton.UpdatePercentValue).Add();
                m_bindingList.Binding(x => x.NotificationType).ToUIElement(_ManageNotification).Add();
                m_bindingList.Binding(x => x.IsZoneProgram).ToUIElement(_IsZoneProgram).Add();
                m_bindingList.Binding(x => x.IsZoneComfort).ToUIElement(_IsZoneComfort).Add();
                m_bindingList.Binding(x => x.IsZoneReduced).ToUIElement(_IsZoneReduced).Add();
                m_bindingList.Binding(x => x.IsZoneOff).ToUIElement(_IsZoneOff).Add();
                m_bindingList.Binding(x => x.IsCoolingActive).ToUIElement(_IsCoolingActive).Add();
                m_bindingList.Binding(x => x.OutsideTemperature).ToUIElement(_OutsideTemperature).Add();
                m_bindingList.Binding(x => x.IsOutsideTemperatureVisible).ToUIElement(_OutsideTemperatureVisible).Add();
                m_bindingList.Binding(x => x.AllowedZoneModes).ToUIElement(_ShowAllowedModesButtons).Add();
                m_bindingList.Binding(x => x.ShowZoneModeButtons).ToUIElement(x => LytModeButtons.Visibility = (x) ? ViewStates.Visible : ViewStates.Invisible).Add();
                // The slice end time and the slice temperature both feed the same text, so a
                // change to either one rebuilds it.
                m_bindingList.Binding(x => x.CurrentTimeProgSliceUntil).ToUIElement(_ => _UpdateProgramTexts()).Add();
                m_bindingList.Binding(x => x.CurrentTimeProgSliceTemperature).ToUIElement(_ => _UpdateProgramTexts()).Add();
                m_bindingList.Binding(x => x.MeasuredTemp).ToUIElement(_MeasuredTempChange).Add();
                // Whether the measured temperature is visible decides between the centre text
                // layouts and the image layout. The actual switch happens later, in
                // _OnMessageReceived.
                m_bindingList.Binding(x => x.MeasuredTemp.IsVisible).ToUIElement(_OnMeasuredTempVisibilityChanged).Add();
                m_bindingList.Binding(x => x.RangeTemp).ToUIElement(x => _OnRangeTempChanged()).Add();
                m_bindingList.Binding(x => x.IsEco).ToUIElement((x) => HomeKnobIcon.SetIsEco(x)).Add();
                m_bindingList.Binding(x => x.CanShowEcoIcon).ToUIElement(x => HomeKnobIcon.Visible(x)).Add();
                m_bindingList.Binding(x => x.UnitLabel).ToUIElement((x) => HomeKnob.SetUnitLabel(x)).Add();
                m_bindingList.Binding(x => x.HolidayUntil).ToUIElement((x) => TxtHolidayUntil.Text = Resources.GetString(Resource.String.BsbHomeZoneFragment_Pause_until_X).FormatMe(x)).Add();
                m_bindingList.Binding(x => x.HeatRequest).ToUIElement(_OnHeatingRequestChanged).Add();
                m_bindingList.Binding(x => x.IsLoading).ToUIElement(_IsLoading).Add();
                // Keeps the pull-to-refresh spinner in step with the Reload command while it runs.
                m_bindingList.Binding(x => x.Reload.Running).ToUIElement(x => SwipeGesture.Refreshing = x).Add();
                m_bindingList.Binding(x=> x.FanFlameIcon).ToUIElement(_OnFanFlameIconMode).Add();

                // Button zone modes
                ImgAuto.Click += _Handle_AutoMode_Click;
                // Each mode button builds a confirm dialog for its own mode, turns it into a
                // confirm message for FragmentManager, and passes it to the matching save command.
                ImgComfort.Click += (sender, args) => m_model.SaveZoneComfortMode.Execute(_CreateChangeModeConfirmDialog(eBsbZoneMode.Comfort).ToConfirmMessage(FragmentManager));
                ImgReduced.Click += (sender, args) => m_model.SaveZoneReducedMode.Execute(_CreateChangeModeConfirmDialog(eBsbZoneMode.Reduced).ToConfirmMessage(FragmentManager));
                // Turning the zone off goes through the same confirm path as the other modes.
                ImgOff.Click += (sender, args) => m_model.SaveZoneOff.Execute(_CreateChangeModeConfirmDialog(eBsbZoneMode.Off).ToConfirmMessage(FragmentManager));

                // Notification buttons
                BtnTurnBsbZone.Click += _Handle_BtnNotificationTurnOnPlant_Click;
                // The activate-program notification button shares the auto-mode handler, so both
                // ask for confirmation before switching to Program.
                BtnActivateProgram.Click += _Handle_AutoMode_Click;
                BtnDeleteHoliday.Click += _Handle_BtnDeleteHoliday_Click;
                BtnEditProgram.Click += _Handle_BtnEditProgram_Click;
                BtnErrorDetails.Click += _Handle_BtnErrorDetails_Click;

                // Knobs initialization
                HomeKnob.EventHandler = this;
                // The three knob views share this fragment's state object as their parameters, so
                // the values that HomeZoneFragmentStateHelper.SetDimension writes in
                // OnKnobParamsEval are seen by all of them.
                HomeKnob.KnobParams = _State;
                HomeKnobButton.EventHandler = this;
                HomeKnobButton.TextProvider = this;
                HomeKnobButton.KnobParams = _State;
                HomeKnobIcon.KnobParams = _State;

                // Central image button 
                ImgCentralImage.Click += _Handle_CentralImage_Click;

                // Fan/Flame icons events initialization 
                ImageFlameFan.Click += ImageFlameFan_Click;
                ImageFlameFanSmall.Click += ImageFlameFan_Click;
                ImageFlameFanCenter.Click += ImageFlameFan_Click;

                // Runtime events handling
                SwipeGesture.Refresh += (s, e) => m_model.Reload.Execute();

                // Do we still have to activate control?
                if (m_delayedActivation) {
                    ((ITabContent)this).Activate();
                }
                // Cleared after the replay, so a later OnViewCreated does not activate again
                // unless Activate is called before it.
                m_delayedActivation = false;
            }

            /// <summary>
            /// Shared by the three flame/fan icons. Until the user picks "do not display again", a
            /// disclaimer offering that choice is shown, and its callback stores
            /// NeverShowFlameFanInfo in the default preferences. After that the same text appears
            /// as a plain info box with only a confirm button.
            /// </summary>
            private void ImageFlameFan_Click(object sender, EventArgs e)
            {
                if(!Database.Value.Preferences.GetDefault().NeverShowFlameFanInfo) {           
                    MessageBox.@_.ShowDisclaimer(Activity, GetString(Resource.String.home_fan_flame_info), GetString(Resource.String.home_fan_flame_info_title),
                                                 GetString(Resource.String.global_confirm), GetString(Resource.String.Global_do_not_display_again), () => {
                        // Reads the preferences again inside the callback instead of reusing the
                        // earlier read, then writes them back with the flag set.
                        var aPref = Database.Value.Preferences.GetDefault();
                        aPref.NeverShowFlameFanInfo = true;
                        Database.Value.Preferences.AddOrUpdate(aPref);
                    });
                }
                else
                {
                    // Title and message are passed in the opposite order to the disclaimer call,
                    // matching ShowInfo's parameter order.
                    MessageBox.@_.ShowInfo(Activity, GetString(Resource.String.home_fan_flame_info_title), GetString(Resource.String.home_fan_flame_info),GetString(Resource.String.global_confirm));
                }
            }

            /// <summary>
            /// DB listening starts here and stops in OnStop, so updates reach the model only while
            /// the fragment is started.
            /// </summary>
            public override void OnStart()
            {
                base.OnStart();
                m_model.StartListeningDbEvents();
                // Pushes every current model value to the views, covering changes made while the
                // fragment was stopped.
                m_bindingList.RefreshUI();

            }

            public override void OnStop()
            {
                base.OnStop();
                m_model.StopListeningDbEvents();
            }

            /// <summary>
            /// Uses Gone rather than Invisible, so the hidden caption and value take up no space.
            /// </summary>
            private void _OutsideTemperatureVisible(bool val)
            {
                TxtOutsideTemperature.Visibility = val ? ViewStates.Visible : ViewStates.Gone;
                TxtOutsideTemperatureCaption.Visibility = val ? ViewStates.Visible : ViewStates.Gone;
            }


            /// <summary>
            /// Refresh the central layout: images, texts,... etc
            /// </summary>
            private void _IsZoneOff(bool obj)
            {
                // Rebuilds the whole centre from the model's current values, not only from the
                // flag passed in.
                _SetCenterElements();
            }

            /// <summary>
            /// Controls the icon manager when fan/ flame case is shown
            /// </summary>
            private void _OnFanFlameIconMode(FanFlameIconEnum fanFlameIcon)
            {
                // In each case the three image views (normal, small, centre) get the same drawable
                // and content description, and their background views are shown or hidden with
                // them. While an icon is shown, the heating texts replace the "now" texts; Hidden
                // reverses that.
                switch (fanFlameIcon)
                {
                    case FanFlameIconEnum.FanHeating:
                        //shows the fan animation
                        ImageFlameFan.SetImageResource(Resource.Drawable.home_fan);
                        ImageFlameFanSmall.SetImageResource(Resource.Drawable.home_fan);
                        ImageFlameFanCenter.SetImageResource(Resource.Drawable.home_fan);


                            ImageFlameFan.ContentDescription = UiAutomationResources.Home_fan_icon;
                            ImageFlameFanSmall.ContentDescription = UiAutomationResources.Home_fan_icon;
                            ImageFlameFanCenter.ContentDescription = UiAutomationResources.Home_fan_icon;

                        //hides the central texts of "heating/ cooling/ now"
                        UtilsLite.Droid.ViewHelper.Visible(TxtNow, false);
                        UtilsLite.Droid.ViewHelper.Visible(TxtNowSmall, false);
                        UtilsLite.Droid.ViewHelper.Visible(TxtCentralTitle, false);
                        //shows the fan/ flame mode heating/cooling
                        UtilsLite.Droid.ViewHelper.Visible(TxtHeating, true);
                        UtilsLite.Droid.ViewHelper.Visible(TxtHeatingSmall, true);
                        UtilsLite.Droid.ViewHelper.Visible(TxtCentralHeatingTitle, true);
                        UtilsLite.Droid.ViewHelper.Visible(TxtCooling, false);
                        UtilsLite.Droid.ViewHelper.Visible(TxtCoolingSmall, false);
                        UtilsLite.Droid.ViewHelper.Visible(TxtCentralCoolingTitle, false);
                        //shows the fan the flame and the background states
                        UtilsLite.Droid.ViewHelper.Visible(ImageFlameFan, true);
                        UtilsLite.Droid.ViewHelper.Visible(ImageFlameFanSmall, true);
                        UtilsLite.Droid.ViewHelper.Visible(ImageFlameFanCenter, true);
                        UtilsLite.Droid.ViewHelper.Visible(ViewImageFlameFan, true);
                        UtilsLite.Droid.ViewHelper.Visible(ViewImageFlameFanSmall, true);
                        UtilsLite.Droid.ViewHelper.Visible(ViewImageFlameFanCenter, true);
                        break;
                    case FanFlameIconEnum.FlameHeating:
                    case FanFlameIconEnum.Cooling:
                        // FlameHeating and Cooling share the visibility changes below and differ
                        // only in drawable and content description.
                        if (fanFlameIcon == FanFlameIconEnum.FlameHeating)
                        {
                            //shows the flame animation
                            ImageFlameFan.SetImageResource(Resource.Drawable.home_flame);
                            ImageFlameFanSmall.SetImageResource(Resource.Drawable.home_flame);
                            ImageFlameFanCenter.SetImageResource(Resource.Drawable.home_flame);

                                ImageFlameFan.ContentDescription = UiAutomationResources.Home_flame_icon;
                                ImageFlameFanSmall.ContentDescription = UiAutomationResources.Home_flame_icon;
                                ImageFlameFanCenter.ContentDescription = UiAutomationResources.Home_flame_icon;
                        }
                        else//shows cooling icon
                        {
                            //shows the cooling animation
                            ImageFlameFan.SetImageResource(Resource.Drawable.home_fan_cooling);
                            ImageFlameFanSmall.SetImageResource(Resource.Drawable.home_fan_cooling);
                            ImageFlameFanCenter.SetImageResource(Resource.Drawable.home_fan_cooling);

                                ImageFlameFan.ContentDescription = UiAutomationResources.Home_fan_icon;
                                ImageFlameFanSmall.ContentDescription = UiAutomationResources.Home_fan_icon;
                                ImageFlameFanCenter.ContentDescription = UiAutomationResources.Home_fan_icon;
                        }
                        //hides the central texts of "heating/ cooling/ now"
                        UtilsLite.Droid.ViewHelper.Visible(TxtNow, false);
                        UtilsLite.Droid.ViewHelper.Visible(TxtNowSmall, false);
                        UtilsLite.Droid.ViewHelper.Visible(TxtCentralTitle, false);
                        //hides the cooling texts
                        UtilsLite.Droid.ViewHelper.Visible(TxtCooling, false);
                        UtilsLite.Droid.ViewHelper.Visible(TxtCoolingSmall, false);
                        UtilsLite.Droid.ViewHelper.Visible(TxtCentralCoolingTitle, false);
                        //shows the fan/ flame mode
                        UtilsLite.Droid.ViewHelper.Visible(TxtHeating, true);
                        UtilsLite.Droid.ViewHelper.Visible(TxtHeatingSmall, true);
                        UtilsLite.Droid.ViewHelper.Visible(TxtCentralHeatingTitle, true);
                        //shows the fan the flame and the background states
                        UtilsLite.Droid.ViewHelper.Visible(ImageFlameFan, true);
                        UtilsLite.Droid.ViewHelper.Visible(ImageFlameFanSmall, true);
                        UtilsLite.Droid.ViewHelper.Visible(ImageFlameFanCenter, true);
                        UtilsLite.Droid.ViewHelper.Visible(ViewImageFlameFan, true);
                        UtilsLite.Droid.ViewHelper.Visible(ViewImageFlameFanSmall, true);
                        UtilsLite.Droid.ViewHelper.Visible(ViewImageFlameFanCenter, true);
                        break;
                    case FanFlameIconEnum.Hidden:
                        {
                            //Hide the fan/ flame icon
                            ImageFlameFan.ContentDescription = "";
                            ImageFlameFanSmall.ContentDescription = "";
                            ImageFlameFanCenter.ContentDescription = "";
                            UtilsLite.Droid.ViewHelper.Visible(ImageFlameFan, false);
                            UtilsLite.Droid.ViewHelper.Visible(ImageFlameFanSmall, false);
                            UtilsLite.Droid.ViewHelper.Visible(ImageFlameFanCenter, false);
                            UtilsLite.Droid.ViewHelper.Visible(ViewImageFlameFan, false);
                            UtilsLite.Droid.ViewHelper.Visible(ViewImageFlameFanSmall, false);
                            UtilsLite.Droid.ViewHelper.Visible(ViewImageFlameFanCenter, false);

                            //hides the cooling texts
                            UtilsLite.Droid.ViewHelper.Visible(TxtCooling, false);
                            UtilsLite.Droid.ViewHelper.Visible(TxtCoolingSmall, false);
                            UtilsLite.Droid.ViewHelper.Visible(TxtCentralCoolingTitle, false);
                            //hides the fan/ flame mode
                            UtilsLite.Droid.ViewHelper.Visible(TxtHeating, false);
                            UtilsLite.Droid.ViewHelper.Visible(TxtHeatingSmall, false);
                            UtilsLite.Droid.ViewHelper.Visible(TxtCentralHeatingTitle, false);
                            //shows the central texts of "heating/ cooling/ now"
                            UtilsLite.Droid.ViewHelper.Visible(TxtNow, true);
                            UtilsLite.Droid.ViewHelper.Visible(TxtNowSmall, true);
                            UtilsLite.Droid.ViewHelper.Visible(TxtCentralTitle, true);                       
                            break;
                        }
                }
            }

            /// <summary>
            /// Walks every value of eBsbZoneMode and shows or hides that mode's button and its
            /// spacer, depending on whether allowedModes contains it; Program has no spacer. A mode
            /// value with no case here throws ArgumentOutOfRangeException, so a new enum member
            /// needs a case. Example: allowed {Program, Comfort} leaves Auto and Comfort visible
            /// and makes Reduced and Off gone.
            /// </summary>
            private void _ShowAllowedModesButtons(IEnumerable<eBsbZoneMode> allowedModes)
            {
                foreach(var aZoneMode in EnumHelper<eBsbZoneMode>.Values.EmptyIfNull()) {
                    bool isVisible = allowedModes.EmptyIfNull().Contains(aZoneMode);
                    switch(aZoneMode) {
                        case eBsbZoneMode.Off:
                            LytOffSpacer.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
                            LytOff.Visibility       = isVisible ? ViewStates.Visible : ViewStates.Gone;
                            break;
                        case eBsbZoneMode.Program:
                            LytAuto.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
                            break;
                        case eBsbZoneMode.Reduced:
                            LytReducedSpacer.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
                            LytReduced.Visibility       = isVisible ? ViewStates.Visible : ViewStates.Gone;
                            break;
                        case eBsbZoneMode.Comfort:
                            LytComfortSpacer.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
                            LytComfort.Visibility       = isVisible ? ViewStates.Visible : ViewStates.Gone;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }// switch
                }// for each
             }

            /// <summary>
            /// IsSmallScreen stays null until OnKnobParamsEval has measured the knob, and until
            /// then nothing is posted. After that, a message for the recorded screen size is posted
            /// with a delay of 100, and _OnMessageReceived swaps the centre layouts.
            /// </summary>
            private void _OnMeasuredTempVisibilityChanged(bool obj)
            {
                if (_State.IsSmallScreen == null) { return; }
                m_pauseHandler.SendMessageDelayed(_State.IsSmallScreen.Value ? k_isSmallScreen : k_isMediumScreen, 100);
            }

            /// <summary>
            /// Cooling paints the knob from blue to white and fills the solid bar counterclockwise;
            /// heating paints from white to red and fills clockwise. Both knob views get the same
            /// gradient. The centre image and title are then rebuilt, because they also depend on
            /// IsCooling.
            /// </summary>
            private void _IsCoolingActive(bool val)
            {
                if (val)
                {
                    HomeKnob.SetKnobGradient(DroidResourcesHelper.GetColor(Resource.Color.Blu, Activity.Theme), DroidResourcesHelper.GetColor(Resource.Color.White, Activity.Theme));
                    HomeKnobButton.SetKnobGradient(DroidResourcesHelper.GetColor(Resource.Color.Blu, Activity.Theme), DroidResourcesHelper.GetColor(Resource.Color.White, Activity.Theme));
                    HomeKnobButton.SolidBarFill = HomeKnobButton.eSolidBarFillType.Counterclockwise;
                }
                else
                {
                    HomeKnob.SetKnobGradient(DroidResourcesHelper.GetColor(Resource.Color.White, Activity.Theme), DroidResourcesHelper.GetColor(Resource.Color.Red, Activity.Theme));
                    HomeKnobButton.SetKnobGradient(DroidResourcesHelper.GetColor(Resource.Color.White, Activity.Theme), DroidResourcesHelper.GetColor(Resource.Color.Red, Activity.Theme));
                    HomeKnobButton.SolidBarFill = HomeKnobButton.eSolidBarFillType.Clockwise;
                }
                _SetCenterElements();
            }

            /// <summary>
            /// Picks the question text and the follow-up text for the chosen mode. The dialog's two
            /// buttons use the global confirm label and the "OK, not now" label. Any mode outside
            /// the four listed throws.
            /// </summary>
            private ConfirmDialogFragment _CreateChangeModeConfirmDialog(eBsbZoneMode mode)
            {
                string msg;
                string msg2;
                
                switch (mode)
                {
                    case eBsbZoneMode.Off:
                        msg = Resources.GetString(Resource.String.BsbHomeZoneFragment_Choose_Off_2);
                        msg2 = Resources.GetString(Resource.String.BsbHomeZoneFragment_Zone_Mode_Changed_To_Off);
                        break;
                    case eBsbZoneMode.Reduced:
                        msg = Resources.GetString(Resource.String.BsbHomeZoneFragment_Choose_Reduced_2);
                        msg2 = Resources.GetString(Resource.String.BsbHomeZoneFragment_Zone_Mode_Changed_To_Reduced);
                        break;
                    case eBsbZoneMode.Comfort:
                        msg = Resources.GetString(Resource.String.BsbHomeZoneFragment_Choose_Comfort_2);
                        msg2 = Resources.GetString(Resource.String.BsbHomeZoneFragment_Zone_Mode_Changed_To_Comfort);
                        break;
                    case eBsbZoneMode.Program:
                        msg = Resources.GetString(Resource.String.BsbHomeZoneFragment_Choose_Program_2);
                        msg2 = Resources.GetString(Resource.String.BsbHomeZoneFragment_Zone_Mode_Changed_To_Program);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
                }

                return ConfirmDialogFragment.NewIstance(msg, msg2, Resources.GetString(Resource.String.Global_Confirm_UC), Resources.GetString(Resource.String.BsbHomeZoneFragment_OK_Not_Now));

            }

            /// <summary>
            /// Reads the model directly, so either slice binding can call it whatever its argument.
            /// The until text is shown only when the current slice has an end time.
            /// TxtActiveProgram is set only in program mode and otherwise keeps its previous text.
            /// </summary>
            private void _UpdateProgramTexts()
            {
                var programExpire = m_model.CurrentTimeProgSliceUntil.Value;
                if (programExpire != null)
                {
                    TxtActiveProgramUntil.Text = _PostponeUntilText(programExpire.Value, m_model.CurrentTimeProgSliceTemperature.Value);
                    TxtActiveProgramUntil.Visibility = ViewStates.Visible;
                }
                else
                {
                    TxtActiveProgramUntil.Visibility = ViewStates.Gone;
                }

                if (m_model.IsZoneProgram)
                {
                    TxtActiveProgram.Text = Resources.GetText(Resource.String.BsbHomeZoneFragment_Time_Program_Set);
                }
            }

            /// <summary>
            /// Builds "&lt;temperature&gt; &lt;until text&gt;" for the current program slice.
            /// Temperatures 0 and 1 are shown as the reduced and comfort labels instead of numbers;
            /// any other value is formatted with one decimal and the model's unit label.
            /// </summary>
            private string _PostponeUntilText(DateTime expiresOn, decimal temperature)
            {
                string tempValue;
                if (temperature == 0 || temperature == 1)
                {
                    tempValue = temperature == 1 ? Resources.GetText(Resource.String.BsbHomeZoneFragment_Comfort_radiator) : Resources.GetText(Resource.String.BsbHomeZoneFragment_Reduced_radiator);
                }
                else
                {
                    // normal temperature shown
                    tempValue = TemperatureFormatter.FormatTemperature(temperature, 1, m_model.UnitLabel.Value);
                }
                
                
                // Removes the year only when the pattern contains "/yyyy": "dd/MM/yyyy" becomes
                // "dd/MM", while a pattern such as "yyyy-MM-dd" keeps its year.
                string tmpDatePattern = SystemCulture.Current.DateTimeFormat.ShortDatePattern.Replace("/yyyy", ""); //removing year from date pattern
                // Full weekday name in the current culture. It fills the until string's
                // placeholders together with the short date and the time.
                string tmpDayName = expiresOn.Date.ToString("dddd", SystemCulture.Current);
                string tmpDate = expiresOn.Date.ToString(tmpDatePattern);
                var tmpTime = expiresOn.TimeOfDay.ToShortTimeString();

                return tempValue + " " + Resources.GetString(Resource.String.BsbHomeZoneFragment_Until_X_Y_Z).FormatMe(tmpDayName, tmpDate, tmpTime);
            }

            /// <summary>
            /// Hands the loading overlay to LoadingActivity, passing the binding list along.
            /// </summary>
            private void _IsLoading(bool value)
            {
                LoadingActivity.ShowOrHide(Activity, value, m_bindingList);
            }

            /// <summary>
            /// Enables or disables the knob views and every centre text together. The central image
            /// is one of four drawables: cooling or heating when enabled, or their _off variants
            /// when disabled.
            /// </summary>
            private void _IsKnobEnabled(bool enabled)
            {
                HomeKnob.Enabled = enabled;
                HomeKnobButton.Enabled = enabled;
                HomeKnobIcon.Enabled = enabled;

                LytHomeKnobCenterTextSmall.Enabled = enabled;
                LytHomeKnobCenterTextMedium.Enabled = enabled;
                TxtNowSmall.Enabled = enabled;
                TxtNow.Enabled = enabled;
                TxtIntegerPart.Enabled = enabled;
                TxtIntegerPartSmall.Enabled = enabled;
                TxtFractionalPart.Enabled = enabled;
                TxtFractionalPartSmall.Enabled = enabled;
                TxtGradSymbol.Enabled = enabled;
                TxtGradSymbolSmall.Enabled = enabled;
                TxtCentralTitle.Enabled = enabled;

                var res = enabled ?
                    (m_model.IsCooling ? Resource.Drawable.home_cooling_button : Resource.Drawable.home_heating_button) :
                    (m_model.IsCooling ? Resource.Drawable.home_cooling_button_off : Resource.Drawable.home_heating_button_off);

                ImgCentralImage.SetImageResource(res);
            }

            /// <summary>
            /// Does nothing until a range is known. The recommended comfort temperature from
            /// AppSettings is converted to a knob percentage to place the eco icon. The knob label
            /// shows the wide range's upper bound with a degree sign, so 30 becomes "30°".
            /// </summary>
            private void _OnRangeTempChanged()
            {
                if (m_model.RangeTemp.Value == null) { return; }

                var aRecommendedTempConfiguration = Convert.ToDecimal(AppSettings.Value.RecommendedComfortTemp);
                decimal ecoTemp = m_model.TemperatureToPercentage(aRecommendedTempConfiguration);
                HomeKnobIcon.SetEcoIconPosition(ecoTemp);
                HomeKnob.SetTemperatureLabel(m_model.WideRange.Value.UpperBound + "°");
            }

            /// <summary>
            /// Splits the measured temperature into an integer text and a one-digit fraction text
            /// for both layouts. The fraction is truncated, not rounded: 21.37 gives "21" and ".3".
            /// The same value, converted to a knob percentage, marks the previous position on the
            /// knob button.
            /// </summary>
            private void _MeasuredTempChange(decimal val)
            {
                var intPart = Math.Truncate(val).ToString();
                var fractPart = String.Format(".{0}", Math.Truncate(val % 1 * 10));

                TxtIntegerPart.Text = intPart;
                TxtFractionalPart.Text = fractPart;

                TxtIntegerPartSmall.Text = intPart;
                TxtFractionalPartSmall.Text = fractPart;

                var valAsDecimal = System.Convert.ToDecimal(val);
                HomeKnobButton.SetOldState(m_model.TemperatureToPercentage(valAsDecimal));
            }

            /// <summary>
            /// The knob button animates while the zone requests heat and stops when the request
            /// ends.
            /// </summary>
            private void _OnHeatingRequestChanged(bool isHeating)
            {
                if (isHeating) { HomeKnobButton.StartAnimation(); }
                else { HomeKnobButton.StopAnimation(); }
            }            

            /// <summary>
            /// Runs the delayed layout switch posted by _OnMeasuredTempVisibilityChanged or
            /// OnKnobParamsEval. When the measured temperature is visible, the centre text layout
            /// for the screen size replaces the image layout; otherwise the image layout comes
            /// back. Exceptions, including the one for an unknown message code, go to
            /// ExceptionManager instead of leaving the handler.
            /// </summary>
            private void _OnMessageReceived(Message obj)
            {
                try
                {
                    switch (obj.What)
                    {
                        case k_isSmallScreen:
                            if (m_model.MeasuredTemp.IsVisible)
                            {
                                LytHomeKnobCenterTextSmall.Visibility = ViewStates.Visible;
                                CenterLayoutWithImage.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                LytHomeKnobCenterTextSmall.Visibility = ViewStates.Gone;
                                CenterLayoutWithImage.Visibility = ViewStates.Visible;
                            }
                            break;

                        case k_isMediumScreen:
                            if (m_model.MeasuredTemp.IsVisible)
                            {
                                LytHomeKnobCenterTextMedium.Visibility = ViewStates.Visible;
                                CenterLayoutWithImage.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                CenterLayoutWithImage.Visibility = ViewStates.Visible;
                                LytHomeKnobCenterTextMedium.Visibility = ViewStates.Gone;
                            }
                            break;

                        default:
                            throw new Java.Lang.IndexOutOfBoundsException();
                    }
                }
                catch (Exception err)
                {
                    ExceptionManager.Manage(err);
                }
            }

            /// <summary>
            /// Hides every notification panel, shows the one for the type, then jumps to the None
            /// case. That case makes the container visible only if some panel ended up visible, and
            /// Invisible otherwise. So None on its own, or Error with no error holder, leaves the
            /// container invisible. Unknown types throw.
            /// </summary>
            private void _ManageNotification(BsbHomeViewModel.eNotificationType notificationType)
            {
                m_notificationViews.ForEach(x => x.Visibility = ViewStates.Gone);

                switch (notificationType)
                {
                    case BsbHomeViewModel.eNotificationType.None:
                        {
                            LytNotificationsConteiner.Visibility = ViewStates.Invisible;

                            // Also runs after a case-specific panel was shown, since every other
                            // case ends with a goto to here.
                            m_notificationViews.ForEach(x =>
                            {
                                if (x.Visibility == ViewStates.Visible) { LytNotificationsConteiner.Visibility = ViewStates.Visible; }
                            });
                            break;
                        } // case BsbHomeViewModel.eNotificationType.None

                    case BsbHomeViewModel.eNotificationType.TurnOnAuto:
                        {
                            ViewHelper.Visible(LytTurnOnProgramNotifications, true);
                            goto case BsbHomeViewModel.eNotificationType.None;
                        } // case BsbHomeViewModel.eNotificationType.TurnOnAuto

                    case BsbHomeViewModel.eNotificationType.Auto:
                        {
                            ViewHelper.Visible(LytProgramNotifications, true);
                            goto case BsbHomeViewModel.eNotificationType.None;
                        } // case BsbHomeViewModel.eNotificationType.Auto

                    case BsbHomeViewModel.eNotificationType.Holiday:
                        {
                            LytHolidayNotifications.Visibility = ViewStates.Visible;
                            goto case BsbHomeViewModel.eNotificationType.None;
                        } // case BsbHomeViewModel.eNotificationType.Holiday

                    case BsbHomeViewModel.eNotificationType.Error:
                        {
                            var aErrorHolder = m_model.NotBlockingError.Value;
                            if (aErrorHolder == null) { goto case BsbHomeViewModel.eNotificationType.None; }

                            // Shows "<fault code> - <description>" with any leading "digits:"
                            // prefix removed from the description. Example: fault code 12 with
                            // description "12:Sensor" gives "12 - Sensor".
                            var decoratedErr = "{0} - {1}".FormatMe(aErrorHolder.FaultCode, _CleanUpBsbErrorDescription(aErrorHolder.ErrorDescription));
                            TxtErrorDescription.Text = decoratedErr;
                            LytErrorNotifications.Visibility = ViewStates.Visible;
                            goto case BsbHomeViewModel.eNotificationType.None;
                        } // case BsbHomeViewModel.eNotificationType.Error

                    case BsbHomeViewModel.eNotificationType.ZoneOff:
                        {
                            LytTurnOnNotifications.Visibility = ViewStates.Visible;
                            goto case BsbHomeViewModel.eNotificationType.None;
                        } // case BsbHomeViewModel.eNotificationType.ZoneOff

                    default:
                        throw new ArgumentOutOfRangeException(nameof(notificationType), notificationType, null);
                } // switch
            }

            /// <summary>
            /// Formats the value with zero decimals and adds the model's unit label. The leading
            /// space separates it from the caption.
            /// </summary>
            private void _OutsideTemperature(double value)
            {
                TxtOutsideTemperatureCaption.Text = Resources.GetString(Resource.String.BsbHomeZoneFragment_Outside_temperature); 
                TxtOutsideTemperature.Text = " " + "{0} {1}".FormatMe(TemperatureFormatter.FormatTemperature(value, 0), m_model.UnitLabel.Value);
            }

            /// <summary>
            /// Program mode shows the manual image on the auto button and other modes show the auto
            /// image. The program texts are refreshed first.
            /// </summary>
            private void _IsZoneProgram(bool val)
            {
                _UpdateProgramTexts();
                ImgAuto.SetImageResource(val ? Resource.Drawable.home_manual_option_selector : Resource.Drawable.home_auto_option_selector);
            }

            /// <summary>
            /// A selected mode uses the normal selector drawable, otherwise the _down variant;
            /// _IsZoneReduced follows the same rule.
            /// </summary>
            private void _IsZoneComfort(bool val)
            {
                ImgComfort.SetImageResource(val ? Resource.Drawable.home_comfort_selector : Resource.Drawable.home_comfort_selector_down);
            }

            private void _IsZoneReduced(bool val)
            {
                ImgReduced.SetImageResource(val ? Resource.Drawable.home_reduced_option_selector : Resource.Drawable.home_reduced_option_selector_down);
            }
            
            /// <summary>
            /// Rebuilds the centre. The title and image follow IsCooling, and the image switches to
            /// its _off variant when the zone is off or on holiday. The content description used
            /// for UI automation depends on whether the current gateway's plant has virtual zones
            /// (snowflake/radiator icon ids) or not (cooling/heating text ids).
            /// </summary>
            private void _SetCenterElements()
            {

                var heatingRes = m_model.IsCooling ?  Resource.Drawable.home_cooling_button : Resource.Drawable.home_heating_button;

                //set knobs label text
                TxtCentralTitle.Text = m_model.IsCooling ? Resources.GetString(Resource.String.bsb_fragment_cooling) : Resources.GetString(Resource.String.Bsb_home_zone_knob_heading_txt);

                //modify the central image
                if (m_model.IsZoneOff || m_model.IsHoliday.Value)
                {
                    ImgCentralImage.SetImageResource(m_model.IsCooling ? Resource.Drawable.home_cooling_button_off : Resource.Drawable.home_heating_button_off);
                }
                else
                {
                    ImgCentralImage.SetImageResource(heatingRes);
                }

                //set the correct Automation ID of the center image
                string centralImageId;
                // Read from the database for the current gateway on every call.
                var plantFeatures = Database.@_.PlantFeatures.Get(AppState.@_.CurrentGatewayId);

                if (plantFeatures.HasVirtualZones)
                {
                    centralImageId = m_model.IsCooling ? UiAutomationResources.Home_knob_snowflakes_icon : UiAutomationResources.Home_knob_radiator_icon;
                }
                else
                {
                    centralImageId = m_model.IsCooling ? UiAutomationResources.Home_knob_cooling_text : UiAutomationResources.Home_knob_heating_text;
                }

                ImgCentralImage.ContentDescription = centralImageId;

            }

            /// <summary>
            /// Moves a rejected knob value to one end of the allowed range by side: above the upper
            /// bound goes to the upper bound, anything else to the lower bound. With range 15–25,
            /// an attempt of 27 gives 25 and an attempt of 12 gives 15. SetTempByPercentage then
            /// runs with the current KnobPercentage.
            /// </summary>
            private void _BounceToNearestValue()
            {
                m_model.SetPercentageByTemp.Execute((m_model.KnobValueAttempted > m_model.RangeTemp.Value.UpperBound)
                    ? m_model.RangeTemp.Value.UpperBound
                    : m_model.RangeTemp.Value.LowerBound);
                m_model.SetTempByPercentage.Execute((decimal) m_model.KnobPercentage);
            }

            /// <summary>
            /// Strips a leading run of digits followed by a colon: "42:Low pressure" becomes "Low
            /// pressure". Text without such a prefix comes back unchanged.
            /// </summary>
            private string _CleanUpBsbErrorDescription(string err)
            {
                return Regex.Replace(err, @"^\d+(:)", "");
            }

            /// <summary>
            /// Opens time programming for this zone. It uses the zone's stored name or, if there is
            /// none, a default name that depends on whether the zone shows a measured temperature.
            /// </summary>
            private void _Handle_BtnEditProgram_Click(object sender, EventArgs e)
            {
                string defaultName = m_model.MeasuredTemp.IsVisible ? Resources.GetString(Resource.String.Zone_With_Roofvanish_Default_Name) : Resources.GetString(Resource.String.Zone_No_Roofvanish_Default_Name);

                var zone = Database.@_.Zones.Get(AppState.@_.CurrentGatewayId, m_model.ZoneNumber);

                TimeProgramming.TimeProgActivity.StartMeForZone(Activity, m_model.ZoneNumber, zone.NameOrDefault(defaultName));
            }

            /// <summary>
            /// Removes the holiday through the model's command; the notification updates through
            /// the NotificationType binding.
            /// </summary>
            private void _Handle_BtnDeleteHoliday_Click(object sender, EventArgs e)
            {
                m_model.DeleteHoliday.Execute();
            }

            /// <summary>
            /// Only sets m_isShowingMessage. While it is set, knob drags in program mode skip the
            /// change-program message.
            /// </summary>
            private void _Handle_CentralImage_Click(object sender, EventArgs e)
            {
                if (!m_isShowingMessage) {
                    m_isShowingMessage = true;
                }
            }

            /// <summary>
            /// Shared by the auto mode button and the activate-program notification button.
            /// </summary>
            private void _Handle_AutoMode_Click(object sender, EventArgs eventArgs)
            {
                m_model.SaveZoneAutoMode.Execute(_CreateChangeModeConfirmDialog(eBsbZoneMode.Program).ToConfirmMessage(FragmentManager));
            }

            /// <summary>
            /// Opens a dialog listing the allowed modes, with this fragment as handler, so the
            /// user's choice comes back through OnClick.
            /// </summary>
            private void _Handle_BtnNotificationTurnOnPlant_Click(Object o, EventArgs eventArgs)
            {
                BsbHomeTurnZoneOn.NewIstance(this, m_model.AllowedZoneModes.Value).Show(FragmentManager,"home_turn_zone_on");
            }

            private void _Handle_BtnErrorDetails_Click(object sender, EventArgs e)
            {
                var aError = m_model.NotBlockingError.Value;
                if (aError != null) {
                    ErrorActivity.StartMe(Activity, AppState.@_.CurrentGatewayId, ErrorActivity.eErrorType.NonBlocking, aError.FaultCode, aError.ErrorDescription);
                }
            }

        #endregion

        #region Implementation of HomeKnobButton.IEventHandler

            /// <summary>
            /// Stores the dragged position as the model's knob percentage; the movement type is not
            /// consulted.
            /// </summary>
            public void OnPercentChanged(double percent, HomeKnobButton.eHandleMovementType movementType)
            {
                m_model.KnobPercentage.Value = (decimal) percent;
            }

            /// <summary>
            /// Disabling pull-to-refresh keeps a vertical drag from starting a refresh. The
            /// disabled state also tells _OnEndTrackingImpl that a drag is in progress.
            /// </summary>
            public void OnStartTracking()
            {
                SwipeGesture.Enabled = false;
            }

            /// <summary>
            /// Any exception while ending the drag is reported to the application as unhandled
            /// instead of propagating into the knob view.
            /// </summary>
            public void OnEndTracking() {
                try {
                    _OnEndTrackingImpl();
                } catch(Exception err) {
                    MyApplication.SignalUnhandledException(new UtilsLite.UnhandledException(this, err));
                }
            }

            /// <summary>
            /// Saves or rejects a finished drag, and does nothing unless tracking disabled the
            /// swipe. In program mode the user is told to change the program instead (once until
            /// dismissed) and the knob snaps back to KnobValue. Otherwise an attempted value inside
            /// RangeTemp is saved; outside it, a limit message may be shown and the knob bounces to
            /// a bound. Swipe refresh is re-enabled on every path.
            /// </summary>
            private void _OnEndTrackingImpl() {
                __line__(579);
                if (!SwipeGesture.Enabled) {
                    if (m_model.IsZoneProgram) {
                        if (!m_isShowingMessage) {
                            m_isShowingMessage = true;
                            __line__(586);
                            // The callback clears the flag when the box is dismissed, so a later
                            // drag can show it again.
                            MessageBox.@_.ShowInfo(Activity, Resources.GetString(Resource.String.BsbHomeZoneFragment_Change_Program_UC), " ", Resources.GetString(Resource.String.BsbHomeZoneFragment_OK), () => { m_isShowingMessage = false; });                                
                            __line__(587);
                        }
                        // Puts the knob back on the current set value, because program mode does
                        // not take manual changes here.
                        m_model.SetPercentageByTemp.Execute(m_model.KnobValue);
                        __line__(590);
                        SwipeGesture.Enabled = true;
                        __line__(591);
                        return;
                    }

                    // RangeTemp is the band allowed for the current mode; which side counts as a
                    // limit differs between heating and cooling.
                    var rangeTemp = m_model.RangeTemp.Value;
                    __line__(595);
                    var atemptedKnobValue = m_model.KnobValueAttempted;
                    __line__(596);
                    // Inside the range, the knob percentage is converted to a temperature and
                    // saved.
                    if (rangeTemp.Contains(atemptedKnobValue)) {
                        m_model.SetTempByPercentage.Execute((decimal)m_model.KnobPercentage);
                        __line__(600);
                    } else {
                        // In cooling, comfort above the upper bound or reduced below the lower
                        // bound gets a message; in heating the sides swap. Example: heating in
                        // comfort with range 18–24 and an attempt of 16 shows the
                        // comfort-below-reduced message and bounces to 18. Other out-of-range
                        // attempts bounce without a message.
                        if (m_model.IsCoolingActive)
                        {
                            var aComfortOutsideReducedForCooling = m_model.IsZoneComfort && atemptedKnobValue > rangeTemp.UpperBound;
                            var aReducedOutsideComfortForCooling = m_model.IsZoneReduced && atemptedKnobValue < rangeTemp.LowerBound;

                            if (aComfortOutsideReducedForCooling) {
                                MessageBox.@_.ShowInfo(Activity, Resources.GetString(Resource.String.BsbHomeZoneFragment_Comfort_cooling_upper_limit), " ", Resources.GetString(Resource.String.BsbHomeZoneFragment_OK), () => { m_isShowingMessage = false; });
                            }
                            __line__(610);
                            if (aReducedOutsideComfortForCooling) {
                                MessageBox.@_.ShowInfo(Activity, Resources.GetString(Resource.String.BsbHomeZoneFragment_Reduced_cooling_lower_limit), " ", Resources.GetString(Resource.String.BsbHomeZoneFragment_OK), () => { m_isShowingMessage = false; });
                            }
                            __line__(612);
                        }
                        else
                        {
                            var aComfortOutsideReducedForHeating = m_model.IsZoneComfort && atemptedKnobValue < rangeTemp.LowerBound;
                            var aReducedOutsideComfortForHeating = m_model.IsZoneReduced && atemptedKnobValue > rangeTemp.UpperBound;

                            if (aReducedOutsideComfortForHeating) {
                                MessageBox.@_.ShowInfo(Activity, Resources.GetString(Resource.String.BsbHomeZoneFragment_Heating_Limit_Reduced_Above_Comfort), " ", Resources.GetString(Resource.String.BsbHomeZoneFragment_OK), () => { m_isShowingMessage = false; });
                            }
                            __line__(620);
                            if (aComfortOutsideReducedForHeating) {
                                MessageBox.@_.ShowInfo(Activity, Resources.GetString(Resource.String.BsbHomeZoneFragment_Heating_Limit_Comfort_Below_Reduced), " ", Resources.GetString(Resource.String.BsbHomeZoneFragment_OK), () => { m_isShowingMessage = false; });
                            }
                            __line__(622);
                        }
                        _BounceToNearestValue();
                        __line__(625);
                    } // if
                }
                SwipeGesture.Enabled = true;
                __line__(629);
            }
            public void OnLockedTouch()
            {
            }

            /// <summary>
            /// Places the centre views once the knob's size is known, and counts heights under 400
            /// as small. Each centre layout's middle sits at the knob centre moved down by
            /// CenterOffsetAxeY. Example: width 600, height 500, offset 20 and a 200×100 layout
            /// give centre (300, 270) and margins (200, 220).
            /// </summary>
            public void OnKnobParamsEval(float width, float height) {
                var isSmall = height < 400;

                HomeZoneFragmentStateHelper.SetDimension(_State, width, height);

                float spaceBetweenKnobAndImage = _State.CenterOffsetAxeY;
                var centralImagePoint = new PointF(width * 0.5f, (height * 0.5f) + (spaceBetweenKnobAndImage));
                CenterLayoutWithImage.SetMargins(Convert.ToInt32(centralImagePoint.X - CenterLayoutWithImage.Width * 0.5f), Convert.ToInt32(centralImagePoint.Y - CenterLayoutWithImage.Height * 0.5f));

                // The small and medium text layouts use the same centre point as the image layout,
                // so whichever is shown lands in the same place.
                var centralTextPointSmall = new PointF(width * 0.5f, (height * 0.5f) + (spaceBetweenKnobAndImage));
                LytHomeKnobCenterTextSmall.SetMargins(Convert.ToInt32(centralTextPointSmall.X - LytHomeKnobCenterTextSmall.Width * 0.5f), Convert.ToInt32(centralTextPointSmall.Y - LytHomeKnobCenterTextSmall.Height * 0.5f));

                var centralTextPointMedium = new PointF(width * 0.5f, (height * 0.5f) + (spaceBetweenKnobAndImage));
                LytHomeKnobCenterTextMedium.SetMargins(Convert.ToInt32(centralTextPointMedium.X - LytHomeKnobCenterTextMedium.Width * 0.5f), Convert.ToInt32(centralTextPointMedium.Y - LytHomeKnobCenterTextMedium.Height * 0.5f));


                // Only while none of the three centre layouts is visible, that is before the first
                // switch, is the screen size recorded and the first layout switch posted; later
                // calls only reposition.
                if (LytHomeKnobCenterTextSmall.Visibility != ViewStates.Visible && LytHomeKnobCenterTextMedium.Visibility != ViewStates.Visible && CenterLayoutWithImage.Visibility != ViewStates.Visible)
                {
                    _State.IsSmallScreen = isSmall;
                    m_pauseHandler.SendMessageDelayed(isSmall ? k_isSmallScreen : k_isMediumScreen, 100);
                }
            }

        #endregion

        #region Implementation of HomeKnobButton.ITextProvider

            /// <summary>
            /// Label on the knob button while dragging: the attempted value with one decimal and a
            /// degree sign, with a comma separator replaced by a point, so "21,5°" becomes "21.5°".
            /// </summary>
            public string UpdateRequest(double percentage)
            {
                return m_model.KnobValueAttempted.Value.ToString("0.0°").Replace(",", ".");
            }

        #endregion

        #region Implementation of ITutorialAware

            /// <summary>
            /// Screen points for the tutorial overlay. Second has x 0 and y at the off button, 75%
            /// down its height from its top on screen. Third has y 0 and x at half the view width
            /// minus the knob's maximum radius. Example: top 1200 and height 80 give y 1260; width
            /// 1080 and radius 400 give x 140.
            /// </summary>
            public Dictionary<ePoi, Coords> Pois()
            {
                var toRet = new Dictionary<ePoi, Coords>();

                // Zone on/off image
                var zoneImageId = Resource.Id.img_off;
                View zoneImage = View.FindViewById<ImageView>(zoneImageId);
                var zoneImageCoords = new int[2];

                zoneImage.GetLocationOnScreen(zoneImageCoords);
                var zoneImageHeight = zoneImage.Height;
                toRet.Add(ePoi.Second, new Coords(0, zoneImageCoords[1] + (int)(zoneImageHeight * 0.75)));

                // fan flame icon
                double xp = View.Width / 2d - _State.MaxRadAvaible;
                toRet.Add(ePoi.Third, new Coords((int)xp, 0));

                return toRet;
            }

            /// <summary>
            /// Tutorial mode is handled entirely by the model, and ExitTutorialMode reverses it
            /// there.
            /// </summary>
            public void EnterTutorialMode()
            {
                m_model.EnterTutorialMode();
            }

            public void ExitTutorialMode()
            {
                m_model.ExitTutorialMode();
            }

        #endregion

        #region Parameterized C'tor    
            
            /// <summary>
            /// Stores only the zone number, under IntentKeys.Id, which OnViewCreated reads back, so
            /// the fragment can be recreated from its arguments.
            /// </summary>
            public static BsbHomeZoneFragment NewIstance(IZone zone)
            {
                var aRet = new BsbHomeZoneFragment { Arguments = new Bundle() };
                aRet.Arguments.PutInt(IntentKeys.Id, zone.ZoneNumber);

                return aRet;
            }
            
        #endregion

        #region BsbHomeTurnZoneOn.IEventsHandler

            /// <summary>
            /// Receives the choice made in the turn-on dialog. These actions run the save commands
            /// without a confirm dialog, unlike the mode buttons; BsbBack saves Off. Unknown
            /// actions throw.
            /// </summary>
            public void OnClick(BsbHomeTurnZoneOn.eActionType action)
            {
                switch (action)
                {
                    case BsbHomeTurnZoneOn.eActionType.BsbAuto:
                        m_model.SaveZoneAutoMode.Execute();
                        break;
                    case BsbHomeTurnZoneOn.eActionType.BsbComfort:
                        m_model.SaveZoneComfortMode.Execute();
                        break;
                    case BsbHomeTurnZoneOn.eActionType.BsbReduced:
                        m_model.SaveZoneReducedMode.Execute();
                        break;
                    case BsbHomeTurnZoneOn.eActionType.BsbBack:
                        m_model.SaveZoneOff.Execute();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(action), action, null);
                }
            }

        #endregion

        #region IPropertyChangedListener Members

            /// <summary>
            /// Runs propagation on the UI thread, since model changes may arrive from another
            /// thread. If the fragment has no Activity, the change is not applied.
            /// </summary>
            public void OnPropertyChanged(VwModel sender, String propertyName) {
                this.Activity?.RunOnUiThreadIfRequired(
                    () => m_bindingList.PropagateModelChangesToUI(sender, propertyName)
                        );
            }
            
        #endregion
        
        #region ITabContent Members

            /// <summary>
            /// Called before OnViewCreated, it remembers the request for replay there; otherwise it
            /// marks the model active.
            /// </summary>
            void ITabContent.Activate()
            {
                if (m_model == null)
                {
                    m_delayedActivation = true;
                    return;
                }

                m_model.IsActive.Value = true;
            }

            /// <summary>
            /// Before the model exists, this only cancels a pending activation.
            /// </summary>
            public void Deactivate()
            {
                if (m_model == null)
                {
                    m_delayedActivation = false;
                    return;
                }

                m_model.IsActive.Value = false;
            }

        #endregion

        #region Properties
            /// <summary>
            /// Each property looks its view up from View again on every access. None can be used
            /// before OnCreateView has returned, and reading one repeatedly in a method repeats the
            /// lookup.
            /// </summary>
            public HomeKnob HomeKnob => View.FindViewById<HomeKnob>(Resource.Id.board_knob);
            public HomeKnobButton HomeKnobButton => View.FindViewById<HomeKnobButton>(Resource.Id.knob_button);

            public HomeKnobIcons HomeKnobIcon => View.FindViewById<HomeKnobIcons>(Resource.Id.knob_icons);
            public ViewGroup LytHomeKnobCenterTextSmall => View.FindViewById<ViewGroup>(Resource.Id.lyt_home_knob_center_text_small);
            public ViewGroup LytHomeKnobCenterTextMedium => View.FindViewById<ViewGroup>(Resource.Id.lyt_home_knob_center_text_medium);

            public TextView TxtIntegerPart => View.FindViewById<TextView>(Resource.Id.txt_integer_part);
            public TextView TxtGradSymbol => View.FindViewById<TextView>(Resource.Id.txt_grad_symbol);

            public TextView TxtNow => View.FindViewById<TextView>(Resource.Id.txtNow);

            public TextView TxtFractionalPart => View.FindViewById<TextView>(Resource.Id.txt_fractional_part);

            public TextView TxtNowSmall => View.FindViewById<TextView>(Resource.Id.txtNowSmall);

            public TextView TxtFractionalPartSmall => View.FindViewById<TextView>(Resource.Id.txt_fractional_part_small);

            public TextView TxtIntegerPartSmall => View.FindViewById<TextView>(Resource.Id.txt_integer_part_small);

            public TextView TxtGradSymbolSmall => View.FindViewById<TextView>(Resource.Id.txt_grad_symbol_small);


            public ImageView ImageFlameFan => View.FindViewById<ImageView>(Resource.Id.images_flame_fan);

            public ImageView ImageFlameFanSmall => View.FindViewById<ImageView>(Resource.Id.images_flame_fan_small);

            public ImageView ImageFlameFanCenter => View.FindViewById<ImageView>(Resource.Id.images_flame_fan_center);

            public View ViewImageFlameFan => View.FindViewById<View>(Resource.Id.view_image_flame_fan);

            public View ViewImageFlameFanSmall => View.FindViewById<View>(Resource.Id.view_image_flame_fan_small);

            public View ViewImageFlameFanCenter => View.FindViewById<View>(Resource.Id.view_image_flame_fan_center);

            public ViewGroup HomeCentralTextWrapper => View.FindViewById<ViewGroup>(Resource.Id.home_central_text_wrapper);
            /// <summary>
            /// The image layout is the one with id lyt_home_knob_center_text; _OnMessageReceived
            /// swaps it against the small and medium text layouts.
            /// </summary>
            public ViewGroup CenterLayoutWithImage => View.FindViewById<ViewGroup>(Resource.Id.lyt_home_knob_center_text);

            public ImageView ImgCentralImage => View.FindViewById<ImageView>(Resource.Id.img_central_image);

            public TextView TxtCentralTitle => View.FindViewById<TextView>(Resource.Id.txt_central_title);

            public ImageView ImgAuto => View.FindViewById<ImageView>(Resource.Id.imgAuto);

            public ImageView ImgComfort => View.FindViewById<ImageView>(Resource.Id.imgComfort);

            public ImageView ImgReduced => View.FindViewById<ImageView>(Resource.Id.imgReduced);

            public ImageView ImgOff => View.FindViewById<ImageView>(Resource.Id.img_off);

            public ViewGroup LytModeButtons => View.FindViewById<ViewGroup>(Resource.Id.lyt_modes_button);

            public ViewGroup LytZoneIsOn => View.FindViewById<ViewGroup>(Resource.Id.lyt_zone_is_on);

            public ViewGroup LytAuto => View.FindViewById<ViewGroup>(Resource.Id.lyt_auto);

            public ViewGroup LytComfortSpacer => View.FindViewById<ViewGroup>(Resource.Id.lyt_comfort_spacer);

            public ViewGroup LytComfort => View.FindViewById<ViewGroup>(Resource.Id.lyt_comfort);

            public ViewGroup LytReducedSpacer => View.FindViewById<ViewGroup>(Resource.Id.lyt_reduced_spacer);

            public ViewGroup LytReduced => View.FindViewById<ViewGroup>(Resource.Id.lyt_reduced);

            public ViewGroup LytOffSpacer => View.FindViewById<ViewGroup>(Resource.Id.lyt_off_spacer);

            public ViewGroup LytOff => View.FindViewById<ViewGroup>(Resource.Id.lyt_off);

            public ViewGroup LytNotificationsConteiner => View.FindViewById<ViewGroup>(Resource.Id.lyt_notifications_conteiner);
            public ViewGroup LytProgramNotifications => View.FindViewById<ViewGroup>(Resource.Id.lyt_program_notifications);
            public ViewGroup LytHolidayNotifications => View.FindViewById<ViewGroup>(Resource.Id.lyt_holiday_notifications);
            public ViewGroup LytTurnOnProgramNotifications => View.FindViewById<ViewGroup>(Resource.Id.lyt_turn_on_program_notifications);
            public ViewGroup LytErrorNotifications => View.FindViewById<ViewGroup>(Resource.Id.lyt_error_notifications);

            public TextView TxtActiveProgram => View.FindViewById<TextView>(Resource.Id.txt_active_program);
            public TextView TxtActiveProgramUntil => View.FindViewById<TextView>(Resource.Id.txt_active_program_until);


            public TextView TxtHolidayUntil => View.FindViewById<TextView>(Resource.Id.txt_holiday_until);

            public TextView TxtErrorDescription => View.FindViewById<TextView>(Resource.Id.txt_error_description);


            public Button BtnEditProgram => View.FindViewById<Button>(Resource.Id.btn_edit_program);

            public Button BtnDeleteHoliday => View.FindViewById<Button>(Resource.Id.btn_delete_holiday);

            public Button BtnActivateProgram => View.FindViewById<Button>(Resource.Id.btn_active_program);

            public Button BtnErrorDetails => View.FindViewById<Button>(Resource.Id.btn_error_details);

            public TextView TxtOutsideTemperature => View.FindViewById<TextView>(Resource.Id.txt_outside_temperature);
            public TextView TxtOutsideTemperatureCaption => View.FindViewById<TextView>(Resource.Id.txt_outside_temperature_caption);

            /// <summary>
            /// Used both for pull-to-refresh and, through its Enabled flag, as the drag-in-progress
            /// marker for knob tracking.
            /// </summary>
            public SwipeRefreshLayout SwipeGesture => View.FindViewById<SwipeRefreshLayout>(Resource.Id.home_swipe_container);

            public ViewGroup LytTurnOnNotifications => View.FindViewById<ViewGroup>(Resource.Id.lyt_turn_on_plant_notifications);

            public Button BtnTurnBsbZone => View.FindViewById<Button>(Resource.Id.btn_turn_bsb_zone);

            public TextView TxtTurnOnBsbZoneTitle => View.FindViewById<TextView>(Resource.Id.txtTurnOnBsbZoneTitle);

            public TextView TxtTurnOnPlantTitle => View.FindViewById<TextView>(Resource.Id.txt_turn_on_plant_title);

            public TextView TxtHeating => View.FindViewById<TextView>(Resource.Id.txt_heating);

            public TextView TxtCooling => View.FindViewById<TextView>(Resource.Id.txt_cooling);

            public TextView TxtHeatingSmall => View.FindViewById<TextView>(Resource.Id.txt_heating_small);

            public TextView TxtCoolingSmall => View.FindViewById<TextView>(Resource.Id.txt_cooling_small);

            public TextView TxtCentralHeatingTitle => View.FindViewById<TextView>(Resource.Id.txt_central_heating_title);

            public TextView TxtCentralCoolingTitle => View.FindViewById<TextView>(Resource.Id.txt_central_cooling_title);
        #endregion

        #region Sub classes

            /// <summary>
            /// Argument keys shared by NewIstance and OnViewCreated; the key string is "Id".
            /// </summary>
            private static class IntentKeys
            {
                public const string Id = nameof(Id);
            }

        #endregion
    }
}
