/*
 * Runs the home screen for one zone as an Android fragment: a round knob with a step button, plus
 * and minus buttons, mode icons (program, manual, off), holiday and deroga texts and a central
 * status area. OnCreateView inflates the layout and creates the pause handler, and OnViewCreated
 * then gives the knob and step button the shared _State object before binding view-model
 * properties to UI callbacks and hooking up clicks. User input goes from knob events and clicks
 * into view-model commands. View-model changes come back through the bindings. When the knob
 * reports its size, OnKnobParamsEval positions the central container and the plus and minus
 * buttons around the knob centre, then posts a delayed message that shows the central container.
 * Every view is found by id on each access, so none of it works before the view exists.
 */
namespace BrineNex.Mobile
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Threading;

    using Android.Graphics;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using AndroidX.Fragment.App;
    using AndroidX.SwipeRefreshLayout.Widget;

    using BrineNex.Mobile.Entities;
    using BrineNex.Mobile.Infrastructure;
    using BrineNex.Mobile.Knob;
    using BrineNex.Mobile.Presentation.Heating;

    using Newtonsoft.Json.Linq;
    using global::UtilsLite.Diagnostics;
    using global::UtilsLite.Droid;
    using global::UtilsLite.Extensions;
    using global::UtilsLite.Patterns.Mvvm;

    using PointF = System.Drawing.PointF;

    /// <summary>
    /// Implements the step button's events and text, the knob's layout callback and the
    /// turn-zone-on dialog's callback. Each of these interface members is implemented explicitly
    /// further down, so callers reach them only through the interface.
    /// </summary>
    public class HomeZoneNoRoomSensorFragment : HomeZoneFragmentBase,
                                                HomeKnobStepButton.IEventHandler,
                                                HomeKnob.IHomeKnob,
                                                HomeTurnZoneOn.IEventsHandler,
                                                HomeKnobStepButton.ITextProvider
    {
        #region Constants and Fields

        /// <summary>
        /// Created in OnCreateView with _OnMessageReceived as its callback, paused in OnPause and
        /// resumed in OnResume. OnKnobParamsEval posts to it once the knob has measured itself.
        /// </summary>
        private PauseHandlerDelegate m_pauseHandler;

        /// <summary>
        /// Both turn-on entry points, the ImgTurnZoneOn icon and the notification button, show the
        /// dialog under this one tag.
        /// </summary>
        private const string k_homeTurnZoneOnTag = "home_turn_zone_on";

        #endregion

        /// <summary>
        /// Inits a new instance of this fragment.
        /// </summary>
        /// <param name="zone">Specifies the zone.</param>
        /// <returns></returns>
        public static HomeZoneNoRoomSensorFragment NewIstance(Entities.IZone zone)
        {
            // Only the zone number goes into the arguments bundle, under key "Id", and the zone
            // object is not kept. A null zone fails at zone.ZoneNumber with a
            // NullReferenceException.
            HomeZoneNoRoomSensorFragment fragment = new HomeZoneNoRoomSensorFragment { Arguments = new Bundle() };
            fragment.Arguments
                    .PutInt("Id", zone.ZoneNumber);

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Created here so that it exists before the first OnResume and OnPause, which both
            // call it without a null check.
            m_pauseHandler = new PauseHandlerDelegate(_OnMessageReceived);

            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.fragment_homezone_no_room_sensor, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Underlining marks the until texts as tappable; the layouts around the deroga and
            // holiday texts get click handlers in _EventsAndModelBindings.
            this.TxtDerogaUntil.PaintFlags |= PaintFlags.UnderlineText;
            this.TxtHolidayUntil.PaintFlags |= PaintFlags.UnderlineText;
            this.TxtFireplaceUntil.PaintFlags |= PaintFlags.UnderlineText;

            // The knob and the step button get the same _State instance, so the size that
            // OnKnobParamsEval stores in it is seen by both.
            this.HomeKnob.EventHandler = this;
            this.HomeKnob.KnobParams = _State;

            this.HomeKnobStepButton.EventHandler = this;
            this.HomeKnobStepButton.TextProvider = this;
            this.HomeKnobStepButton.KnobParams = _State;

            // Bindings are set up after the knob wiring because several binding callbacks use
            // HomeKnob and HomeKnobStepButton straight away.
            _EventsAndModelBindings();

            // When m_delayedActivation is set, the tab activation runs now that the views exist.
            // The flag is then cleared on every path so a later recreation of the view does not
            // replay it.
            if (m_delayedActivation)
            {
                ((ITabContent)this).Activate();
            }
            m_delayedActivation = false;
        }

        public override void OnResume()
        {
            base.OnResume();

            m_pauseHandler.Resume();

            // Refreshes the knob's left text and the central title, icon and descriptions, since
            // the view-model may have changed while the fragment was paused.
            m_viewModel.UpdateLeftTextOnHomeKnobHandler();
            _SetCenterElements();
        }

        public override void OnPause()
        {
            m_pauseHandler.Pause();
            // Forces the central container visible before pausing, the same state that
            // _OnMessageReceived leaves it in.
            LytCentralContainer.Visibility = ViewStates.Visible;

            base.OnPause();
        }

        private void _OnMessageReceived(Message obj)
        {
            LytCentralContainer.Visibility = ViewStates.Visible;

            // Reads _State.RunOnce only for what its getter does; the value itself is thrown away.
            _ = _State.RunOnce;
        }

        private void _EventsAndModelBindings()
        {
#region Knob
            // A new knob value only triggers a redraw of the step button; the redraw pulls its
            // text from ITextProvider.UpdateRequest.
            m_bindingList.Binding(x => x.KnobValue)
                         .ToUIElement(_ => this.HomeKnobStepButton.Invalidate())
                         .Add();

            // A percentage change moves the step button and then rebuilds the central title and
            // icon through _UpdateKnob.
            m_bindingList.Binding(x => x.KnobPercentage)
                         .ToUIElement(_UpdateKnob)
                         .Add();

            m_bindingList.Binding(x => x.KnobEnabled)
                         .ToUIElement(_OnKnobEnabled)
                         .Add();

            m_bindingList.Binding(x => x.KnobHandlerEnabled)
                         .ToUIElement(_OnKnobHandlerEnabled)
                         .Add();

            m_bindingList.Binding(x => x.OperativeMode)
                         .ToUIElement(_OperativeModeChange)
                         .Add();

            // HomeKnobHandlerState feeds four bindings here. Center gives the knob a centre
            // cursor. Squared hides the cursor, marks the knob as no room sensor and hides the
            // step button. Any other state clears all three.
            m_bindingList.Binding(x => x.HomeKnobHandlerState)
                         .ToUIElement(x => this.HomeKnob.SetHasCenterCursor(x == KnobHandlerState.Center))
                         .Add();

            m_bindingList.Binding(x => x.HomeKnobHandlerState)
                         .ToUIElement(x => this.HomeKnob.SetHideCursor(x == KnobHandlerState.Squared))
                         .Add();

            m_bindingList.Binding(x => x.HomeKnobHandlerState)
                         .ToUIElement(x => this.HomeKnob.SetIsNoRoomSensor(x == KnobHandlerState.Squared))
                         .Add();

            m_bindingList.Binding(x => x.HomeKnobHandlerState)
                         .ToUIElement(x => this.HomeKnobStepButton.HideKnobStepButton(x == KnobHandlerState.Squared))
                         .Add();

            m_bindingList.Binding(x => x.UnitLabelComputed)
                         .ToUIElement(x => this.HomeKnob.SetUnitLabel(x))
                         .Add();

            m_bindingList.Binding(x => x.RangeTempLabelComputed)
                         .ToUIElement(x => this.HomeKnob.SetTemperatureLabel(x))
                         .Add();

            m_bindingList.Binding(x => x.HeatRequest)
                         .ToUIElement(_OnHeatRequest)
                         .Add();

            // The same state also reaches the step button's own KnobHandlerState and, next, its
            // tooltip visibility.
            m_bindingList.Binding(x => x.HomeKnobHandlerState)
                         .ToUIElement(_HandlerWithText)
                         .Add();

            m_bindingList.Binding(x => x.HomeKnobHandlerState)
                         .ToUIElement(_ToolTipVisible)
                         .Add();

            m_bindingList.Binding(x => x.StepButtonsVisible)
                         .ToUIElement(_StepButtonsVisible)
                         .Add();

            m_bindingList.Binding(x => x.ShowZoneModeButtons)
                         .ToUIElement(x => this.LytModeButtons.Visible(x))
                         .Add();

            // The manual icon switches to its active drawable when the zone is manual and back
            // otherwise.
            m_bindingList.Binding(x => x.IsZoneManual)
                         .ToUIElement(val => ImgManual.SetImageResource(val ? Resource.Drawable.ic_manual_active : Resource.Drawable.ic_manual))
                         .Add();

            m_bindingList.Binding(x => x.IsZoneOff)
                         .ToUIElement(_OnZoneOff)
                         .Add();

            m_bindingList.Binding(x => x.ProgramIconType)
                         .ToUIElement(_ManageProgramIcon)
                         .Add();
#endregion
#region time
            // A holiday change also rebuilds the central elements; see _Handle_HolidayUntil.
            m_bindingList.Binding(x => x.HolidayUntil)
                         .ToUIElement(_Handle_HolidayUntil)
                         .Add();

            // The deroga text depends on temperature, unit and end time, so a change to any of the
            // three re-renders the whole text.
            m_bindingList.Binding(x => x.ZoneDerogaTemperature)
                         .ToUIElement(_ => _UpdateDerogaUntilText())
                         .Add();

            m_bindingList.Binding(x => x.UnitLabel)
                         .ToUIElement(_ => _UpdateDerogaUntilText())
                         .Add();

            m_bindingList.Binding(x => x.ZoneDerogaUntil)
                         .ToUIElement(_ => _UpdateDerogaUntilText())
                         .Add();

#endregion
            m_bindingList.Binding(x => x.AnyBlockingError)
                         .ToUIElement(_OnAnyBlockingError)
                         .Add();

            // The refresh spinner follows Reload.Running, so it stops when the Reload command
            // finishes, not when the Refresh handler below returns.
            m_bindingList.Binding(x => x.Reload.Running)
                         .ToUIElement(x => SwipeGesture.Refreshing = x)
                         .Add();

            m_bindingList.Binding(x => x.FanFlameIcon)
                         .ToUIElement(_OnFanFlameIconMode)
                         .Add();

            // Each mode icon builds a confirm dialog for its target mode and hands its confirm
            // message to the matching view-model command, so the change goes through that dialog.
            ImgProgram.Click += (sender,
                                 args) =>
                                {
                                    m_viewModel.SetZoneProgram.Execute(_CreateChangeModeConfirmDialog(Entities.eZoneMode.Program).ToConfirmMessage(FragmentManager));
                                };

            ImgManual.Click += (sender,
                                args) =>
                               {
                                   m_viewModel.SetZoneManual.Execute(_CreateChangeModeConfirmDialog(Entities.eZoneMode.Manual).ToConfirmMessage(FragmentManager));
                               };

            ImgOff.Click += (sender,
                             args) =>
                            {
                                m_viewModel.SetZoneOff.Execute(_CreateChangeModeConfirmDialog(Entities.eZoneMode.Off).ToConfirmMessage(FragmentManager));
                            };

            // The turn-on dialog reports the chosen action back through
            // HomeTurnZoneOn.IEventsHandler.OnClick on this fragment.
            ImgTurnZoneOn.Click += (sender,
                                    args) =>
                                   {
                                       HomeTurnZoneOn.NewIstance(this, true, true, true).Show(FragmentManager, k_homeTurnZoneOnTag);
                                   };

            BtnNotificationTurnOnPlant.Click += (sender,
                                                 args) =>
                                                {
                                                    HomeTurnZoneOn.NewIstance(this, true, true, true).Show(FragmentManager, k_homeTurnZoneOnTag);
                                                };

            // Removing each named handler before adding it leaves a single subscription even if
            // this method runs more than once for the same button. The lambdas above cannot be
            // removed this way.
            BtnTurnOnPlant.Click -= _Handle_BtnTurnOnPlant_Click;
            BtnTurnOnPlant.Click += _Handle_BtnTurnOnPlant_Click;

            BtnDeleteDeroga.Click -= _Handle_BtnDeleteDeroga_Click;
            BtnDeleteDeroga.Click += _Handle_BtnDeleteDeroga_Click;

            BtnDeleteHoliday.Click -= _Handle_BtnDeleteHoliday_Click;
            BtnDeleteHoliday.Click += _Handle_BtnDeleteHoliday_Click;

            BtnEditProgram.Click -= _Handle_BtnEditProgram_Click;
            BtnEditProgram.Click += _Handle_BtnEditProgram_Click;

            BtnActivateProgram.Click -= _Handele_BtnActivateProgram_Click;
            BtnActivateProgram.Click += _Handele_BtnActivateProgram_Click;

            BtnReducedControlCapability.Click -= _ShowReducedControlDisclaimer;
            BtnReducedControlCapability.Click += _ShowReducedControlDisclaimer;

            LytDerogaTexts.Click += _Handle_LytDerogaTexts_Click;

            LytChangeHoliday.Click += _Handle_LytChangeHoliday_Click;

            // The plant's features choose what a tap on the central area does: the no room sensor
            // disclaimer without virtual zones, _ShowVirtZoneBottomSheet with them.
            if (!Database.Value.PlantFeatures.Get(AppState.Value.CurrentGatewayId).HasVirtualZones)
            {
                LytCentralContainer.Click += _ShowNoRoomSensorDisclaimer;
            }
            else
            {
                LytCentralContainer.Click += _ShowVirtZoneBottomSheet;
            }

            // Plus and minus step the setpoint by one step through the view-model's NextStep and
            // PrevStep commands.
            LytAdd.Click += (sender,
                             args) =>
            {
                m_viewModel.NextStep.Execute();
            };

            LytSub.Click += (sender,
                             args) =>
            {
                m_viewModel.PrevStep.Execute();
            };

            // there is no implementations of refresh action, so simple
            // create a refresh callback (this callback seems required)
            // and execute data update (simulate a swipe refresh activity)
            SwipeGesture.Refresh += (sender,
                                     args) =>
            {
                // The hidden-zone query gets a token that cancels after 30 seconds; Reload is then
                // executed on the view-model.
                new UtilsLite.Patterns.Injectable<Core.Services.IZoneService>().Value.GetIsHidden(AppState.Value.AuthToken,
                    AppState.Value.CurrentGatewayId,
                    new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token);
                m_viewModel.Reload.Execute();
            };

            BtnShowNoRoomSensorDisclaimer.Click += _ShowNoRoomSensorDisclaimer;

            ImageFlameFanNrs.Click += ImageFlameFan_Click;
            // The accessibility descriptions for plus and minus are set only on plants with
            // virtual zones.
            if (Database.Value.PlantFeatures.Get(AppState.Value.CurrentGatewayId).HasVirtualZones)
            {
                this.LytAdd.ContentDescription = "home-btn-plus";
                this.LytSub.ContentDescription = "home-btn-minus";
            }
        }

        private void ImageFlameFan_Click(object sender,
                                         EventArgs e)
        {
            // While NeverShowFlameFanInfo is false, a tap shows the disclaimer with a "do not show
            // again" choice. Once that choice has been saved, later taps show the plain info box
            // instead.
            if (!Database.Value.Preferences.GetDefault().NeverShowFlameFanInfo)
            {
                MessageBox.Value.ShowDisclaimer(
                    Activity,
                    GetString(Resource.String.home_flame_fan_disclaimer),
                    GetString(Resource.String.home_flame_fan_info_text),
                    GetString(Resource.String.str_ok),
                    GetString(Resource.String.str_do_not_show_again),
                    () =>
                    {
                        // Preferences are read again inside the callback, so the saved record
                        // holds current values rather than a copy taken before the dialog opened.
                        var neverShowFlameFanInfoAgain = Database.Value.Preferences.GetDefault();
                        neverShowFlameFanInfoAgain.NeverShowFlameFanInfo = true;
                        Database.Value.Preferences.AddOrUpdate(neverShowFlameFanInfoAgain);
                    });
                // Returning here keeps the info box from opening on top of the disclaimer.
                return;
            }
            MessageBox.Value.ShowInfo(
                Activity,
                GetString(Resource.String.home_flame_fan_info_text),
                GetString(Resource.String.home_flame_fan_disclaimer),
                GetString(Resource.String.str_ok));
        }

        /// <summary>
        /// Switches the central area between the status icon with its heating or cooling title and
        /// the plain title and body texts. Hot water and Fan show the cooling title and Flame the
        /// heating title, as the code stands. Unknown values leave the views as they are.
        /// </summary>
        private void _OnFanFlameIconMode(FanFlameIconEnum fanFlameIcon)
        {
            switch (fanFlameIcon)
            {
                case FanFlameIconEnum.HotWater:
                    this.ImageFlameFanNrs.SetImageResource(Resource.Drawable.ic_hot);
                    this.ImageFlameFanNrs.ContentDescription = "home-fan-icon";

                    this.TxtCentralTitle.Visible(false);
                    this.TxtCentralBody.Visible(false);
                    this.TxtCentralHeatingTitle.Visible(false);
                    this.TxtCentralCoolingTitle.Visible(true);
                    this.ImageFlameFanNrs.Visible(true);
                    this.ViewImageFlameFanNrs.Visible(true);

                    break;
                case FanFlameIconEnum.Flame:
                case FanFlameIconEnum.Fan:
                    // Flame and Fan share one layout; only the drawable, its description and which
                    // of the heating or cooling title is shown differ.
                    if (fanFlameIcon == FanFlameIconEnum.Flame)
                    {
                        this.ImageFlameFanNrs.SetImageResource(Resource.Drawable.ic_flame);
                        this.ImageFlameFanNrs.ContentDescription = "home-flame-icon";
                    }
                    else
                    {
                        this.ImageFlameFanNrs.SetImageResource(Resource.Drawable.ic_snow);
                        this.ImageFlameFanNrs.ContentDescription = "home-fan-icon";
                    }

                    this.TxtCentralTitle.Visible(false);
                    this.TxtCentralBody.Visible(false);
                    this.TxtCentralCoolingTitle.Visible(fanFlameIcon == FanFlameIconEnum.Fan);
                    this.TxtCentralHeatingTitle.Visible(fanFlameIcon == FanFlameIconEnum.Flame);
                    this.ImageFlameFanNrs.Visible(true);
                    this.ViewImageFlameFanNrs.Visible(true);
                    break;
                case FanFlameIconEnum.None:
                    // None goes back to the plain central title and body and hides the icon, its
                    // container and both mode titles.
                    this.ImageFlameFanNrs.ContentDescription = "";
                    this.TxtCentralCoolingTitle.Visible(false);
                    this.TxtCentralHeatingTitle.Visible(false);
                    this.ImageFlameFanNrs.Visible(false);
                    this.ViewImageFlameFanNrs.Visible(false);
                    this.TxtCentralTitle.Visible(true);
                    this.TxtCentralBody.Visible(true);
                    break;
                default:
                    return;
            }
        }

        private void _ToolTipVisible(KnobHandlerState handlerState)
        {
            // The tooltip is shown for every handler state except Disabled and Squared.
            HomeKnobStepButton.ToolTipVisible = handlerState != KnobHandlerState.Disabled && handlerState != KnobHandlerState.Squared;
        }

        private void _ShowReducedControlDisclaimer(object sender,
                                                   EventArgs eventArgs)
        {
            // The message text is formatted with the configured brand name.
            MessageBox.Value.ShowInfo(
                Context,
                GetString(Resource.String.str_no_room_sensor_home_message).FormatMe(AppSettings.Value.Brand),
                GetString(Resource.String.str_no_room_sensor_home_disclaimer),
                Resources.GetString(Resource.String.str_ok));
        }

        private void _OnKnobHandlerEnabled(bool enabled)
        {
            // The step button follows the handler's enabled state.
            HomeKnobStepButton.Enabled = enabled;

            if (enabled)
            {
                // Re-applying the icon mode restores the central views that _StepButtonsVisible
                // may have hidden. The cast turns the view-model's FanFlameIcon into the enum that
                // the method takes.
                _OnFanFlameIconMode((FanFlameIconEnum)m_viewModel.FanFlameIcon);
            }
        }

        private void _StepButtonsVisible(bool visible)
        {
            this.LytAdd.Visible(visible);
            this.LytSub.Visible(visible);

            if (visible)
            {
                _OnFanFlameIconMode((FanFlameIconEnum)m_viewModel.FanFlameIcon);
            }
            else
            {
                // Hiding the step buttons also hides the central body. Showing them again lets
                // _OnFanFlameIconMode decide, and it shows the body only for None.
                this.TxtCentralBody.Visible(false);
            }
        }

        private void _HandlerWithText(KnobHandlerState val)
        {
            HomeKnobStepButton.KnobHandlerState = val;
        }

        void _ShowNoRoomSensorDisclaimer(object sender,
                                         EventArgs eventArgs)
        {
            // The disclaimer appears only while BmsActive is true; otherwise the tap does nothing.
            if (m_viewModel.BmsActive)
            {
                _ShowReducedControlDisclaimer(sender, eventArgs);
                return;
            }
        }

        private void _ShowVirtZoneBottomSheet(object sender,
                                              EventArgs e)
        {
            Entities.Plant plant = Database.Value.Plants.Get(AppState.Value.CurrentGatewayId);
            // Plants located in France, under either French country entry, leave this handler
            // without touching preferences.
            if (plant.Location.CountryCode == Entities.CountryHelper.TwoLettersCode(Entities.eCountry.France) ||
                plant.Location.CountryCode == Entities.CountryHelper.TwoLettersCode(Entities.eCountry.France2))
            {
                return;
            }

            // For all other plants, NeverShowVirtZonesDisclaimer is reset to false and saved.
            Entities.Preference newPreferences = Database.Value.Preferences.GetDefault();
            newPreferences.NeverShowVirtZonesDisclaimer = false;

            Database.Value.Preferences.AddOrUpdate(newPreferences);
        }

        private void _UpdateDerogaUntilText()
        {
            // Reads the view-model directly rather than the binding argument, so each of the three
            // deroga bindings produces the same text. The temperature is cast to decimal for
            // _PostponeUntilText.
            TxtDerogaUntil.Text = _PostponeUntilText(m_viewModel.ZoneDerogaUntil.Value.ValueOrDefault(), (decimal)m_viewModel.ZoneDerogaTemperature);
        }

        private void _OperativeModeChange(HomeViewModel.eOperMode opMode)
        {
            // Cooling gives the knob a cyan to light blue gradient; every other mode gets deep
            // orange to orange yellow.
            if (opMode == HomeViewModel.eOperMode.Cooling)
            {
                HomeKnob.SetKnobGradient(
                    DroidResourcesHelper.GetColor(Resource.Color.cyan, Activity.Theme),
                    DroidResourcesHelper.GetColor(Resource.Color.light_blue, Activity.Theme));
            }
            else
            {
                HomeKnob.SetKnobGradient(
                    DroidResourcesHelper.GetColor(Resource.Color.deep_orange, Activity.Theme),
                    DroidResourcesHelper.GetColor(Resource.Color.orange_yellow, Activity.Theme));
            }
        }

        private void _Handele_BtnActivateProgram_Click(object sender,
                                                       EventArgs e)
        {
            m_viewModel.SetZoneProgram.Execute(_CreateChangeModeConfirmDialog(Entities.eZoneMode.Program).ToConfirmMessage(FragmentManager));
        }

        private void _Handle_BtnEditProgram_Click(object sender,
                                                  EventArgs e)
        {
            // The fallback name depends on whether the plant has virtual zones and is used when
            // the zone has no name of its own.
            var defName = Database.Value.PlantFeatures.Get(AppState.Value.CurrentGatewayId).HasVirtualZones
                ? Resources.GetString(Resource.String.def_virtzone_name)
                : Resources.GetString(Resource.String.def_zone_name);

            // First throws when the stored zones for the current gateway hold no zone with the
            // view-model's number.
            var zone = Database.Value.Zones.Where(AppState.Value.CurrentGatewayId).First(x => x.ZoneNumber == m_viewModel.ZoneNumber);

            TimeProgramming.TimeProgActivity.StartMeForZone(Activity, m_viewModel.ZoneNumber, zone.NameOrDefault(defName));
        }

        private void _Handle_BtnDeleteHoliday_Click(object sender,
                                                    EventArgs e)
        {
            m_viewModel.DeleteHoliday.Execute();
        }

        private void _Handle_BtnDeleteDeroga_Click(object sender,
                                                   EventArgs e)
        {
            m_viewModel.DeleteDeroga.Execute();
        }

        private void _Handle_BtnTurnOnPlant_Click(object sender,
                                                  EventArgs e)
        {
            OperativeModeActivity.StartMe(Activity);
        }

        private void _Handle_HolidayUntil(string holiday)
        {
            // The central elements are rebuilt before the holiday text is formatted into the
            // vacation warning.
            _SetCenterElements();

            TxtHolidayUntil.Text = Resources.GetString(Resource.String.home_warning_vacation).FormatMe(holiday);
        }

        private void _Handle_LytDerogaTexts_Click(object sender,
                                                  EventArgs e)
        {
            // Asserts that a deroga end time exists before the dialog opens. The next line reads
            // .Value.Value and would throw on null.
            Check.That<Assertion>().WithId("191016110838").IsNotNull(m_viewModel.ZoneDerogaUntil.Value);

            DateTime currDate = m_viewModel.ZoneDerogaUntil.Value.Value;

            string derogaDialogTitle = Resources.GetString(Resource.String.derogaDialogTitle);
            string derogaDialogBody = Resources.GetString(Resource.String.derogaDialogBody);
            DerogaDialogFragment fragment = DerogaDialogFragment.NewIstance(derogaDialogTitle, derogaDialogBody, currDate);
            // OnSave is subscribed after Show; that works because the event fires only when the
            // user saves later.
            fragment.Show(FragmentManager, "deroga_fragment");
            fragment.OnSave += (o,
                                args) =>
                               {
                                   // The dialog returns the chosen duration in minutes under
                                   // "ExpiresOnResult"; for example, 90 becomes a TimeSpan of 1
                                   // hour 30 minutes passed to SetDeroga.
                                   TimeSpan derogaDuration = TimeSpan.FromMinutes(fragment.Arguments.GetInt("ExpiresOnResult"));
                                   m_viewModel.SetDeroga.Execute(derogaDuration);
                               };
        }

        private void _Handle_LytChangeHoliday_Click(object sender,
                                                    EventArgs e)
        {
            // t0 is midnight of the plant's local date. It is the dialog's lower bound and the
            // starting value when no holiday end is set.
            DateTime t0 = m_viewModel.PlantLocalTime().Date;
            DateTime currValue = m_viewModel.HolidayUntilAsDate.Value ?? t0;

            // only today and future dates are required
            string title = Resources.GetString(Resource.String.appt_changeHolidayUntilDate);
            DateDialogFragment fragment = DateDialogFragment.NewIstance(title, currValue, t0);
            fragment.Show(FragmentManager, "date_fragment");
            fragment.OkClick += (o,
                                 args) =>
                                {
                                    // The result is read as DateTime ticks, so the long is passed
                                    // straight to the DateTime(long ticks) constructor.
                                    long nDate = fragment.Arguments.GetLong("ExpiresOnResult");
                                    DateTime newDt = new DateTime(nDate);
                                    m_viewModel.SetHoliday.Execute(newDt);
                                };
        }

        private void _OnHeatRequest(bool isHeating)
        {
            if (isHeating)
            {
                // The step button animates only while HeatRequest is true.
                HomeKnobStepButton.StartAnimation();
            }
            else
            {
                HomeKnobStepButton.StopAnimation();
            }
        }

        private void _OnAnyBlockingError(bool anyErr)
        {
            // Any blocking error hides all four mode icons together, and they return together when
            // it clears.
            ImgTurnZoneOn.Visible(!anyErr);
            ImgOff.Visible(!anyErr);
            ImgManual.Visible(!anyErr);
            ImgProgram.Visible(!anyErr);
        }

        private void _OnZoneOff(bool isZoneOff)
        {
            // The on and off layouts are always opposite: exactly one is visible.
            LytZoneIsOn.Visibility = isZoneOff ? ViewStates.Gone : ViewStates.Visible;
            LytZoneIsOff.Visibility = isZoneOff ? ViewStates.Visible : ViewStates.Gone;
        }

        private void _OnKnobEnabled(bool enabled)
        {
            HomeKnob.Enabled = enabled;
            TxtCentralTitle.Enabled = enabled;
            TxtCentralBody.Enabled = enabled;

            // The knob's enabled state also decides the central title and icon, so they are
            // rebuilt here.
            _SetCenterElements();
        }

        private void _ManageProgramIcon(HomeViewModel.eProgramIconType programIconType)
        {
            // Smart and SmartWithDeroga share one drawable. A value outside the listed cases
            // throws ArgumentOutOfRangeException from inside the binding callback.
            switch (programIconType)
            {
                case HomeViewModel.eProgramIconType.On:
                    ImgProgram.SetImageResource(Resource.Drawable.ic_program_all);
                    break;
                case HomeViewModel.eProgramIconType.WithDeroga:
                    ImgProgram.SetImageResource(Resource.Drawable.ic_program_all_disabled);
                    break;
                case HomeViewModel.eProgramIconType.Off:
                    ImgProgram.SetImageResource(Resource.Drawable.ic_program_empty);
                    break;
                case HomeViewModel.eProgramIconType.Smart:
                case HomeViewModel.eProgramIconType.SmartWithDeroga:
                    ImgProgram.SetImageResource(Resource.Drawable.ic_program_one);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(programIconType), programIconType, null);
            }
        }

        private void _UpdateKnob(decimal percent)
        {
            // The step button moves first, then the centre texts are refreshed from the
            // view-model.
            HomeKnobStepButton.UpdatePercentValue(percent);

            _SetCenterElements();
        }

        private void _SetCenterElements()
        {
            // The body text is cleared on every rebuild; only the title and icon get new content.
            TxtCentralBody.Text = string.Empty;
            this.TxtCentralBody.ContentDescription = m_viewModel.IsCooling ? "home-knob-cooling-level" : "home-knob-heating-level";
            // KnobEnabled false counts as out of window. The two checks below are exact opposites,
            // so exactly one branch runs. Inside the window the title reads heating or cooling
            // with the matching icon; outside it the title reads the upper-cased "switched to off"
            // text with the disabled icon.
            Boolean IsOutOfWindow = !m_viewModel.KnobEnabled;
            if (!IsOutOfWindow)
            {
                TxtCentralTitle.Text = m_viewModel.IsCooling ? Resources.GetString(Resource.String.str_cooling_lowcase) : Resources.GetString(Resource.String.str_heating_lowcase);
                this.ImgCentralImage.SetImageResource(m_viewModel.IsCooling ? Resource.Drawable.ic_freeze : Resource.Drawable.ic_temp_level);
            }
            if (IsOutOfWindow)
            {
                TxtCentralTitle.Text = GetString(Resource.String.b_switched_to_off).ToUpper();
                this.ImgCentralImage.SetImageResource(m_viewModel.IsCooling ? Resource.Drawable.ic_freeze_disabled : Resource.Drawable.ic_temp_level_disabled);
            }
            string imageDescription;
            // The icon's accessibility description depends on the plant's virtual zone feature as
            // well as on IsCooling.
            if (Database.Value.PlantFeatures.Get(AppState.Value.CurrentGatewayId).HasVirtualZones)
            {
                imageDescription = m_viewModel.IsCooling ? "home-knob-snowflakes-icon" : "home-knob-radiator-icon";
            }
            else
            {
                imageDescription = m_viewModel.IsCooling ? "home-knob-cooling-text" : "home-knob-heating-text";
            }
            this.ImgCentralImage.ContentDescription = imageDescription;
        }

        void HomeKnobStepButton.IEventHandler.OnPercentChanged(double percent)
        {
            // Each percentage the step button reports goes straight to SetTempByPercentage.
            m_viewModel.SetTempByPercentage.Execute(percent);
        }

        void HomeKnobStepButton.IEventHandler.OnStartTracking()
        {
            // Swipe refresh is disabled while the step button is tracking, so a vertical drag on
            // the knob does not start a reload.
            this.SwipeGesture.Enabled = false;
        }

        void HomeKnobStepButton.IEventHandler.OnEndTracking()
        {
            this.SwipeGesture.Enabled = true;
            // On release, swipe refresh is enabled again and the setpoint is moved to the nearest
            // step.
            m_viewModel.SetPointToNearestStep();
        }

        string HomeKnobStepButton.ITextProvider.UpdateRequest(double percentage)
        {
            // Ignores the percentage argument and formats the current KnobValue with one decimal
            // and a degree sign, replacing a comma with a dot. For example, 21.5 under a culture
            // with a decimal comma becomes "21,5°", then "21.5°".
            return m_viewModel.KnobValue.Value.ToString("0.0\u00b0").Replace(",", ".");
        }

        void HomeKnob.IHomeKnob.OnKnobParamsEval(float width,
                                                 float height)
        {
            // The size is stored in _State first because the centre offset and the outer bar
            // radius used below are read from it.
            _State.SetDimension(width, height);

            // center point computed starting from the current state configuration
            float centerOffsetYCm = _State.CenterOffsetAxeY;
            // The knob centre is the view centre moved down by CenterOffsetAxeY. For example, 600
            // by 600 with an offset of 20 gives (300, 320), and a 200 by 100 central container
            // then gets margins (200, 270).
            PointF homeKnobCenterPt = new PointF(width * 0.5f, (height * 0.5f) + centerOffsetYCm);

            LytCentralContainer.SetMargins(Convert.ToInt32(homeKnobCenterPt.X - (LytCentralContainer.Width * 0.5f)),
                Convert.ToInt32(homeKnobCenterPt.Y - (LytCentralContainer.Height * 0.5f)));

            // Plus is placed at angle 50 on the outer bar radius, measured from
            // _State.ViewCenter(). Its right edge sits on that point and it is centred vertically
            // on it.
            PointF right = PolarPoint.Create(50, _State.OuterBarRad()).ToCartesianRelativeTo(_State.ViewCenter());
            LytAdd.SetMargins(Convert.ToInt32(right.X - LytAdd.Width),
                              Convert.ToInt32(right.Y - (LytAdd.Height * 0.5)));

            // Minus is placed at angle -230 on the same radius, measured from the offset knob
            // centre. Its left edge sits on the point and it is centred vertically on it.
            PointF left = PolarPoint.Create(-230, _State.OuterBarRad()).ToCartesianRelativeTo(homeKnobCenterPt);
                LytSub.SetMargins(
                                  Convert.ToInt32(left.X),
                                  Convert.ToInt32(left.Y - (LytSub.Height * 0.5)));

            // Posts a message to the pause handler with a delay of 100; it arrives in
            // _OnMessageReceived, which shows the central container.
            m_pauseHandler.SendMessageDelayed(0, 100);
        }

        void HomeTurnZoneOn.IEventsHandler.OnClick(HomeTurnZoneOn.eActionType action)
        {
            // Only Program and Manual are handled, and they run their commands without the confirm
            // message that the mode icons pass. Any other action does nothing.
            switch (action)
            {
                case HomeTurnZoneOn.eActionType.Program:
                    m_viewModel.SetZoneProgram.Execute();
                    break;
                case HomeTurnZoneOn.eActionType.Manual:
                    m_viewModel.SetZoneManual.Execute();
                    break;
            }
        }

#region Helper Methods

        /// <summary>
        /// Each property calls FindViewById on every read, so it works only while View is set and
        /// always returns the child of the current view.
        /// </summary>
        public HomeKnobButton HomeKnobButton => View.FindViewById<HomeKnobButton>(Resource.Id.HomeKnobButton);

        public HomeKnob HomeKnob => View.FindViewById<HomeKnob>(Resource.Id.home_knob);

        public HomeKnobStepButton HomeKnobStepButton => View.FindViewById<HomeKnobStepButton>(Resource.Id.home_knob_step_button);

        public ImageView ImageFlameFanNrs => View.FindViewById<ImageView>(Resource.Id.imageFlameFanNrs);

        public View ViewImageFlameFanNrs => View.FindViewById<View>(Resource.Id.ViewFanFlameNrs);

        public ViewGroup LytCentralContainer => View.FindViewById<ViewGroup>(Resource.Id.LytCentralContainer);

        public ViewGroup LytZoneIsOff => View.FindViewById<ViewGroup>(Resource.Id.zone_is_off);

        public ViewGroup LytZoneIsOn => View.FindViewById<ViewGroup>(Resource.Id.zone_is_on);

        public ViewGroup LytDerogaTexts => View.FindViewById<ViewGroup>(Resource.Id.LytDerogaTexts);

        public ViewGroup LytModeButtons => View.FindViewById<ViewGroup>(Resource.Id.LytModeButtons);

        public ViewGroup LytChangeHoliday => View.FindViewById<ViewGroup>(Resource.Id.LytChangeHoliday);

        public ImageView ImgOff => View.FindViewById<ImageView>(Resource.Id.ImgOff);

        public ImageView ImgManual => View.FindViewById<ImageView>(Resource.Id.ImgManual);

        public ImageView ImgProgram => View.FindViewById<ImageView>(Resource.Id.ImgProgram);

        public ImageView ImgTurnZoneOn => View.FindViewById<ImageView>(Resource.Id.ImgTurnZoneOn);

        public TextView TxtHolidayUntil => View.FindViewById<TextView>(Resource.Id.TxtHolidayUntil);

        public TextView TxtDerogaUntil => View.FindViewById<TextView>(Resource.Id.TxtDerogaUntil);

        public Button BtnTurnOnPlant => View.FindViewById<Button>(Resource.Id.BtnTurnOnPlant);

        public Button BtnDeleteHoliday => View.FindViewById<Button>(Resource.Id.BtnDeleteHoliday);

        public Button BtnDeleteDeroga => View.FindViewById<Button>(Resource.Id.BtnDeleteDeroga);

        public SwipeRefreshLayout SwipeGesture => View.FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayout);

        public ImageView ImgCentralImage => View.FindViewById<ImageView>(Resource.Id.ImgCentralImage);

        public TextView TxtCentralBody => View.FindViewById<TextView>(Resource.Id.TxtCentralBody);

        public TextView TxtCentralTitle => View.FindViewById<TextView>(Resource.Id.TxtCentralTitle);

        public ViewGroup LytAdd => View.FindViewById<ViewGroup>(Resource.Id.LytAdd);

        public ViewGroup LytSub => View.FindViewById<ViewGroup>(Resource.Id.LytSub);

        public TextView TxtCentralHeatingTitle => View.FindViewById<TextView>(Resource.Id.TxtCentralHeatingTitle);

        public TextView TxtCentralCoolingTitle => View.FindViewById<TextView>(Resource.Id.TxtCentralCoolingTitle);

#endregion

    }
}
