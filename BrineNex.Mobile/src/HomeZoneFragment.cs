/*
 * Shows one zone on the home screen: a knob for the set temperature, the measured temperature in a
 * small and a medium center layout, mode buttons, and flame or fan indicators. OnViewCreated links
 * view-model properties to UI callbacks through the base class's m_bindingList. It also wires
 * click handlers that mostly forward to m_viewModel commands, often with a confirmation built by
 * _CreateChangeModeConfirmDialog. The three knob views share one _State object, which
 * OnKnobParamsEval sizes once the knob is measured; that callback also picks a center layout by
 * height and posts a delayed message through m_pauseHandler. OnCreateView creates that handler,
 * the resume and pause overrides drive it, and OnPause applies the pending visibility directly.
 */
using System;
using System.Diagnostics;
using Android;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using BrineNex.Mobile.Bridge;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Demo;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Knob;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.TimeProgramming;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    /// <summary>
    /// Acts as the callback target for the knob, the knob button's events and text, and the
    /// turn-zone-on dialog, so these views call back into this fragment rather than into the view
    /// model directly.
    /// </summary>
    public class HomeZoneFragment :
        HomeZoneFragmentBase,
        HomeKnobButton.IEventHandler,
        HomeKnob.IHomeKnob,
        HomeTurnZoneOn.IEventsHandler,
        HomeKnobButton.ITextProvider
    {
        /// <summary>
        /// Message codes sent through m_pauseHandler by OnKnobParamsEval and decoded by
        /// _OnMessageReceived; any other code is rejected there.
        /// </summary>
        const int k_isSmallScreen = 1;
        const int k_isMediumScreen = 2;

        /// <summary>
        /// Fragment-manager tags for the dialogs shown from this fragment; the turn-zone-on tag is
        /// used by both the image click and the notification button.
        /// </summary>
        const string HomeTurnZoneOnTag = "home_turn_zone_on";
        const string DerogaFragmentTag = "deroga_fragment";

        /// <summary>
        /// Created in OnCreateView, resumed and paused with the fragment, and used to deliver the
        /// center-text visibility messages to _OnMessageReceived.
        /// </summary>
        PauseHandlerDelegate m_pauseHandler;
        /// <summary>
        /// Stays null until OnKnobParamsEval first runs; OnPause uses null to tell that no layout
        /// choice has been made yet.
        /// </summary>
        bool? m_isSmallScreen;

        /// <summary>
        /// Only the zone number is stored, under the key "Id", in the arguments bundle, which
        /// Android keeps when it re-creates the fragment.
        /// </summary>
        public  static HomeZoneFragment NewIstance(IZone zone)
        {
            var homeFragment = new HomeZoneFragment
            {
                Arguments = new Bundle()
            };

            homeFragment.Arguments.PutInt("Id", zone.ZoneNumber);

            return homeFragment;
        }

        /// <summary>
        /// The pause handler is created here, before inflation, because OnResume and
        /// OnKnobParamsEval both use it and would fail on a null field.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Initialize handler
            m_pauseHandler = new PauseHandlerDelegate(_OnMessageReceived);

            // Inflating with attachToRoot false returns the layout root and leaves attaching it to
            // the container to the fragment machinery.
            return inflater.Inflate(Resource.Layout.HomeZoneFragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Underlining marks the three "until" texts as tappable; the deroga and holiday
            // layouts open edit dialogs on click.
            TxtDerogaUntil.PaintFlags |= PaintFlags.UnderlineText;
            TxtFireplaceUntil.PaintFlags |= PaintFlags.UnderlineText;
            TxtHolidayUntil.PaintFlags |= PaintFlags.UnderlineText;

            // The handler is removed before it is added, so running OnViewCreated again on the
            // same button does not attach it twice and open the activity twice per tap.
            BtnTurnOnPlant.Click -= _Handle_BtnTurnOnPlant_Click;
            BtnTurnOnPlant.Click += _Handle_BtnTurnOnPlant_Click;

            // Each entry links a view-model property to a UI callback and registers it in
            // m_bindingList, so the callback reruns whenever that property changes.
            m_bindingList
                .Binding(x => x.AnyBlockingError).ToUIElement(_OnAnyBlockingError)
                .Add();

            // A knob value change only invalidates the button; the redraw asks UpdateRequest for
            // the text, which reads KnobValue itself.
            m_bindingList
                .Binding(x => x.KnobValue).ToUIElement(decimalVal => HomeKnobButton.Invalidate())
                .Add();

            m_bindingList
                .Binding(x => x.IsZoneManual).ToUIElement(val => ImgManual.SetImageResource(val ? Resource.Drawable.ic_manual_on : Resource.Drawable.ic_manual))
                .Add();

            m_bindingList
                .Binding(x => x.IsZoneOff).ToUIElement(_OnZoneOff)
                .Add();

            m_bindingList
                .Binding(x => x.KnobEnabled).ToUIElement(_IsKnobEnabled)
                .Add();

            m_bindingList
                .Binding(x => x.KnobPercentage).ToUIElement(HomeKnobButton.UpdatePercentValue)
                .Add();

            m_bindingList
                .Binding(x => x.CanShowEcoIcon).ToUIElement(x => ViewHelper.Visible(HomeKnobIcon, x))
                .Add();

            // Two bindings, on RangeTemp and on MeasurementSystem, call _OnRangeTempChanged, so
            // the eco icon position and the upper label are recomputed when either changes.
            m_bindingList
                .Binding(x => x.RangeTemp).ToUIElement(x => _OnRangeTempChanged())
                .Add();

            m_bindingList
                .Binding(x => x.MeasurementSystem).ToUIElement(x => _OnRangeTempChanged())
                .Add();

            m_bindingList
                .Binding(x => x.MeasuredTemp).ToUIElement(_MeasuredTempChange)
                .Add();

            // ZoneDerogaUntil, ZoneDerogaTemperature, DesiredTemp and UnitLabel all rebuild the
            // same text, so a change to any one of them keeps the line consistent.
            m_bindingList
                .Binding(x => x.ZoneDerogaUntil).ToUIElement(x => _UpdateDerogaUntilText())
                .Add();

            m_bindingList
                .Binding(x => x.ZoneDerogaTemperature).ToUIElement(x => _UpdateDerogaUntilText())
                .Add();

            m_bindingList
                .Binding(x => x.DesiredTemp).ToUIElement(x => _UpdateDerogaUntilText())
                .Add();

            // A unit change must update both the deroga text and the knob's unit label.
            m_bindingList
                .Binding(x => x.UnitLabel).ToUIElement(x =>
                {
                    _UpdateDerogaUntilText();
                    HomeKnob.SetUnitLabel(x);
                })
                .Add();

            m_bindingList
                .Binding(x => x.IsEco).ToUIElement(x => HomeKnobIcon.SetIsEco(x))
                .Add();

            m_bindingList
                .Binding(x => x.HolidayUntil).ToUIElement(x => TxtHolidayUntil.Text = Resources.GetString(Resource.String.home_holiday_until_).FormatMe(x))
                .Add();

            m_bindingList
                .Binding(x => x.ShowZoneModeButtons).ToUIElement(x => LytModeButtons.Visibility = (x ? ViewStates.Visible : ViewStates.Invisible))
                .Add();

            m_bindingList
                .Binding(x => x.OperativeMode).ToUIElement(_OperativeModeChange)
                .Add();

            // The refresh spinner follows the Reload command's running state, so it stops by
            // itself when the reload ends, whatever started it.
            m_bindingList
                .Binding(x => x.Reload.Running).ToUIElement(x => SwipeGesture.Refreshing = x)
                .Add();

            m_bindingList
                .Binding(x => x.ProgramIconType).ToUIElement(_ManageProgramIcon)
                .Add();

            m_bindingList
                .Binding(x => x.HeatRequest).ToUIElement(_OnHeatingRequestChanged)
                .Add();

            m_bindingList
                .Binding(x => x.FanFlameIcon).ToUIElement(_OnFanFlameIconMode)
                .Add();

            ImgProgram.Click += _Handle_ImgProgram_Click;
            // Mode changes pass a confirmation message built from the target mode to the command,
            // so the view model can ask the user before switching.
            ImgManual.Click += (sender, args) => m_viewModel.SetZoneManual.Execute(_CreateChangeModeConfirmDialog(eZoneMode.Manual).ToConfirmMessage(FragmentManager));
            ImgOff.Click += (sender, args) => m_viewModel.SetZoneOff.Execute(_CreateChangeModeConfirmDialog(eZoneMode.Off).ToConfirmMessage(FragmentManager));
            ImgTurnZoneOn.Click += (sender, args) => _Handle_ImgTurnZoneOnClick();
            // The last dialog argument is the inverse of ZigbeeActive, matching the two branches
            // of _Handle_ImgTurnZoneOnClick that open the same dialog.
            BtnNotificationTurnOnPlant.Click += (sender, args) => HomeTurnZoneOn.NewIstance(this, true, true, !m_viewModel.ZigbeeActive).Show(FragmentManager, HomeTurnZoneOnTag);
            BtnDeleteDeroga.Click += _Handle_BtnDeleteDeroga_Click;
            BtnDeleteHoliday.Click += _Handle_BtnDeleteHoliday_Click;
            BtnEditProgram.Click += _Handle_BtnEditProgram_Click;
            BtnActivateProgram.Click += _Handele_BtnActivateProgram_Click;
            LytDerogaTexts.Click += _Handle_LytDerogaTexts_Click;
            LytChangeHoliday.Click += _Handle_LytChangeHoliday_Click;

            // HomeKnob, HomeKnobButton and HomeKnobIcon all receive the same _State object, so the
            // dimensions that OnKnobParamsEval writes into it reach all three.
            HomeKnob.EventHandler = this;
            HomeKnob.KnobParams = _State;

            HomeKnobButton.EventHandler = this;
            HomeKnobButton.TextProvider = this;
            HomeKnobButton.KnobParams = _State;

            HomeKnobIcon.KnobParams = _State;

            // The large and the small flame/fan images share one handler, so both open the same
            // info dialog.
            ImageFlameFan.Click += ImageFlameFan_Click;
            ImageFlameFanSmall.Click += ImageFlameFan_Click;

            // Pull-to-refresh runs the same Reload command whose Running flag drives the spinner
            // binding above.
            SwipeGesture.Refresh += (sender, args) => m_viewModel.Reload.Execute();

            // Runs once the bindings and views are wired, so the activation finds a complete view;
            // clearing the flag afterwards keeps later view creations from replaying it.
            if(m_delayedActivation)
                ((ITabContent)this).Activate();

            m_delayedActivation = false;

        }

        /// <summary>
        /// Shows the longer disclaimer until the user opts out, and the plain info box after that.
        /// </summary>
        void ImageFlameFan_Click(object sender, EventArgs e)
        {
            if (!Database.Value.Preferences.GetDefault().NeverShowFlameFanInfo)
            {
                // The callback passed to ShowDisclaimer reloads the default preferences, sets
                // NeverShowFlameFanInfo and saves them, so later clicks take the else branch.
                MessageBox.Value.ShowDisclaimer(Activity, Resources.GetString(Resource.String.flame_fan_info_dialog_title), Resources.GetString(Resource.String.flame_fan_info_message), Resources.GetString(Resource.String.dlg_ok_bottom), Resources.GetString(Resource.String.dlg_go_to_settings),
                    () =>
                    {
                        Preference preferences = Database.Value.Preferences.GetDefault();
                        preferences.NeverShowFlameFanInfo = true;
                        Database.Value.Preferences.AddOrUpdate(preferences);
                    });   
            }
            else
            {
                MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.flame_fan_info_message), 
                    Resources.GetString(Resource.String.flame_fan_info_dialog_title), 
                    Resources.GetString(Resource.String.dlg_ok_bottom));
            }
        }

        private void _Handle_ImgProgram_Click(object sender, EventArgs eventArgs)
        {
            m_viewModel.SetZoneProgram.Execute(_CreateChangeModeConfirmDialog(eZoneMode.Program).ToConfirmMessage(FragmentManager));
        }

        /// <summary>
        /// Switches the flame/fan images, their content descriptions and the now/heating/cooling
        /// labels in both sizes; any enum value not listed here leaves the views as they are.
        /// </summary>
        void _OnFanFlameIconMode(FanFlameIconEnum fanFlameIcon)
        {
            switch (fanFlameIcon)
            {
                // The static fan icon pairs with the cooling label, while the flame and the
                // animated fan below pair with the heating label.
                case FanFlameIconEnum.HeatingCoolingIcon:
                    ImageFlameFan.SetImageResource(Resource.Drawable.ic_fan_icon);
                    ImageFlameFanSmall.SetImageResource(Resource.Drawable.ic_fan_icon);
                    ImageFlameFan.ContentDescription = "home-fan-icon";
                    ImageFlameFanSmall.ContentDescription = "home-fan-icon";
                    ViewHelper.Visible(TxtNow, false);
                    ViewHelper.Visible(TxtNowSmall, false);
                    ViewHelper.Visible(TxtHeating, false);
                    ViewHelper.Visible(TxtHeatingSmall, false);
                    ViewHelper.Visible(TxtCooling, true);
                    ViewHelper.Visible(TxtCoolingSmall, true);
                    ViewHelper.Visible(ImageFlameFan, true);
                    ViewHelper.Visible(ImageFlameFanSmall, true);
                    ViewHelper.Visible(ViewImageFlameFan, true);
                    ViewHelper.Visible(ViewImageFlameFanSmall, true);
                    break;
                case FanFlameIconEnum.FlameIcon:
                case FanFlameIconEnum.FanIcon:
                    if (fanFlameIcon == FanFlameIconEnum.FlameIcon)
                    {
                        ImageFlameFan.SetImageResource(Resource.Drawable.ic_flame_icon);
                        ImageFlameFanSmall.SetImageResource(Resource.Drawable.ic_flame_icon);
                        ImageFlameFan.ContentDescription = "home-flame-icon";
                        ImageFlameFanSmall.ContentDescription = "home-flame-icon";
                    }
                    else
                    {
                        ImageFlameFan.SetImageResource(Resource.Drawable.ic_anim_fan);
                        ImageFlameFanSmall.SetImageResource(Resource.Drawable.ic_anim_fan);
                        ImageFlameFan.ContentDescription = "home-fan-icon";
                        ImageFlameFanSmall.ContentDescription = "home-fan-icon";
                    }
                    ViewHelper.Visible(TxtNow, false);
                    ViewHelper.Visible(TxtNowSmall, false);
                    ViewHelper.Visible(TxtCooling, false);
                    ViewHelper.Visible(TxtCoolingSmall, false);
                    ViewHelper.Visible(TxtHeating, true);
                    ViewHelper.Visible(TxtHeatingSmall, true);
                    ViewHelper.Visible(ImageFlameFan, true);
                    ViewHelper.Visible(ImageFlameFanSmall, true);
                    ViewHelper.Visible(ViewImageFlameFan, true);
                    ViewHelper.Visible(ViewImageFlameFanSmall, true);
                    break;
                // With the icon hidden, its content description is cleared and only the "now"
                // labels stay visible.
                case FanFlameIconEnum.OffButton:
                    ImageFlameFan.ContentDescription = "";
                    ImageFlameFanSmall.ContentDescription = "";
                    ViewHelper.Visible(ImageFlameFan, false);
                    ViewHelper.Visible(ImageFlameFanSmall, false);
                    ViewHelper.Visible(ViewImageFlameFan, false);
                    ViewHelper.Visible(ViewImageFlameFanSmall, false);
                    ViewHelper.Visible(TxtCooling, false);
                    ViewHelper.Visible(TxtCoolingSmall, false);
                    ViewHelper.Visible(TxtHeating, false);
                    ViewHelper.Visible(TxtHeatingSmall, false);
                    ViewHelper.Visible(TxtNow, true);
                    ViewHelper.Visible(TxtNowSmall, true);
                    break;
            }
        }

        /// <summary>
        /// The knob button animates only while a heat request is active and stops when the flag
        /// clears.
        /// </summary>
        void _OnHeatingRequestChanged(bool isHeating)
        {
            if (isHeating)
                HomeKnobButton.StartAnimation();
            else
                HomeKnobButton.StopAnimation();
        }

        /// <summary>
        /// _PostponeUntilText builds the text; a missing ZoneDerogaUntil value becomes its default
        /// through ValueOrDefault, so this is safe to call from any of the four bindings.
        /// </summary>
        void _UpdateDerogaUntilText()
        {
            TxtDerogaUntil.Text = _PostponeUntilText(m_viewModel.ZoneDerogaUntil.Value.ValueOrDefault(), m_viewModel.ZoneDerogaTemperature);
        }

        void _Handle_LytChangeHoliday_Click(object sender, EventArgs e)
        {
            // Today's date in plant-local time is both the fallback selection when no holiday is
            // set and the third dialog argument.
            var timeNow = m_viewModel.PlantLocalTime().Date;
            var currentSelection = m_viewModel.HolidayUntilAsDate.Value ?? timeNow ;
            var title = Resources.GetString(Resource.String.set_holiday);

            var fragment =  DateDialogFragment.NewIstance(title, currentSelection, timeNow);
            fragment.Show(FragmentManager, "date_fragment");
            // The dialog stores its result under "ExpiresOnResult" as a long, and the
            // DateTime(long) constructor reads it as ticks before passing it to SetHoliday.
            fragment.OkClick += delegate
            {
                var result = fragment.Arguments.GetLong("ExpiresOnResult");
                var resultData = new DateTime(result);

                m_viewModel.SetHoliday.Execute(resultData);
            };
        }

        /// <summary>
        /// With ZigbeeActive false the turn-on dialog always opens (last argument true). With it
        /// true, the dialog opens (false) only when the zone is off; otherwise the tap asks to turn
        /// the zone off.
        /// </summary>
        void _Handle_ImgTurnZoneOnClick()
        {
            if (!m_viewModel.ZigbeeActive)
            {
                HomeTurnZoneOn.NewIstance(this, true, true, true).Show(FragmentManager, HomeTurnZoneOnTag);
            }
            else if (m_viewModel.IsZoneOff)
            {
                HomeTurnZoneOn.NewIstance(this, true, true, false).Show(FragmentManager, HomeTurnZoneOnTag);
            }
            else
            {
               m_viewModel.SetZoneOff.Execute(_CreateChangeModeConfirmDialog(eZoneMode.Off).ToConfirmMessage(FragmentManager));
            }
        }

        /// <summary>
        /// Cooling uses the cooling gradient and a counterclockwise solid bar on the button; every
        /// other mode falls back to the heating gradient and a clockwise bar.
        /// </summary>
        void _OperativeModeChange(HomeViewModel.eOperMode opMode)
        {
            if (opMode == HomeViewModel.eOperMode.Cooling)
            {
                HomeKnob.SetKnobGradient(DroidResourcesHelper.GetColor(Resource.Color.cooling_color_gradient_1, Activity.Theme),
                    DroidResourcesHelper.GetColor(Resource.Color.cooling_color_gradient_2, Activity.Theme));

                HomeKnobButton.SetKnobGradient(DroidResourcesHelper.GetColor(Resource.Color.cooling_color_gradient_1, Activity.Theme),
                    DroidResourcesHelper.GetColor(Resource.Color.cooling_color_gradient_2, Activity.Theme));

                HomeKnobButton.SolidBarFill = HomeKnobButton.eSolidBarFillType.Counterclockwise;

            }
            else
            {
                HomeKnob.SetKnobGradient(DroidResourcesHelper.GetColor(Resource.Color.heating_color_gradient_1, Activity.Theme),
                    DroidResourcesHelper.GetColor(Resource.Color.heating_color_gradient_2, Activity.Theme));

                HomeKnobButton.SetKnobGradient(DroidResourcesHelper.GetColor(Resource.Color.heating_color_gradient_1, Activity.Theme),
                    DroidResourcesHelper.GetColor(Resource.Color.heating_color_gradient_2, Activity.Theme));

                HomeKnobButton.SolidBarFill = HomeKnobButton.eSolidBarFillType.Clockwise;
            }

        }

        void _Handle_LytDerogaTexts_Click(object sender, EventArgs e)
        {
            // Edit deroga only if zigbee is turned off
            if (m_viewModel.ZigbeeActive)
                return;

            // The assertion guards the .Value dereference below, which would fail if no deroga end
            // is set.
            Check.That<Assertion>().WithId("191016110838").IsNotNull(m_viewModel.ZoneDerogaUntil.Value);

            var selection = m_viewModel.ZoneDerogaUntil.Value;
            var title = Resources.GetString(Resource.String.deroga_dialog_title);
            var message = Resources.GetString(Resource.String.deroga_dialog_message);

            var fragmentDeroga = DerogaDialogFragment.NewIstance(title, message, selection.Value);
            fragmentDeroga.Show(FragmentManager, DerogaFragmentTag);
            // The dialog returns an int under "ExpiresOnResult" that is read as minutes, so 90
            // becomes a TimeSpan of 1 h 30 min before it is passed to SetDeroga.
            fragmentDeroga.OnSave += delegate
            {
                var value = fragmentDeroga.Arguments.GetInt("ExpiresOnResult");
                var resultData = TimeSpan.FromMinutes(value);

                m_viewModel.SetDeroga.Execute(resultData);

            };
        }

        /// <summary>
        /// Runs the same confirmed SetZoneProgram command as tapping the program image.
        /// </summary>
        void _Handele_BtnActivateProgram_Click(object sender, EventArgs e)
        {
            m_viewModel.SetZoneProgram.Execute(_CreateChangeModeConfirmDialog(eZoneMode.Program).ToConfirmMessage(FragmentManager));
        }

        /// <summary>
        /// The fallback zone name depends on whether the current gateway's plant has virtual zones;
        /// the zone is then looked up by gateway and zone number to get its stored name.
        /// </summary>
        void _Handle_BtnEditProgram_Click(object sender, EventArgs e)
        {
            string defaultZoneName = Database.Value.PlantFeatures.Get(AppState.Value.CurrentGatewayId).HasVirtualZones
                    ?
                    Resources.GetString(Resource.String.virtual_zone_default_name)
                    :
                    Resources.GetString(Resource.String.zone_default_name);

            var zone = Database.Value.Zones.Get(AppState.Value.CurrentGatewayId, m_viewModel.ZoneNumber);
                 
            TimeProgActivity.StartMeForZone(Activity, m_viewModel.ZoneNumber, zone.NameOrDefault(defaultZoneName));
        }

        void _Handle_BtnDeleteHoliday_Click(object sender, EventArgs e)
        {
            m_viewModel.DeleteHoliday.Execute();
        }

        void _Handle_BtnDeleteDeroga_Click(object sender, EventArgs e)
        {
            m_viewModel.DeleteDeroga.Execute();
        }

        void _Handle_BtnTurnOnPlant_Click(object sender, EventArgs e)
        {
            OperativeModeActivity.StartMe(Activity);
        }

        /// <summary>
        /// Splits the reading into an integer and a one-digit fraction by truncation, not rounding:
        /// 21.37 gives "21", then 0.37 * 10 = 3.7 truncates to 3, giving ".3". The dot is a
        /// literal, not the culture separator.
        /// </summary>
        void _MeasuredTempChange(decimal val)
        {
            var sInt = Math.Truncate(val).ToString();
            var sDec = String.Format(".{0}", Math.Truncate((val % 1) * 10));

            TxtIntegerPart.Text = sInt;
            TxtFractionalPart.Text = sDec;

            TxtIntegerPartSmall.Text = sInt;
            TxtFractionalPartSmall.Text = sDec;

            // Also marks the measured temperature on the knob button, converted to a knob
            // percentage by the view model.
            HomeKnobButton.SetOldState(m_viewModel.TemperatureToPercentage(val));
        }

        /// <summary>
        /// Without a range there is nothing to convert, so the eco icon and label keep their
        /// previous state.
        /// </summary>
        private void _OnRangeTempChanged()
        {
            if (m_viewModel.RangeTemp.Value == null)
                return ;
            
            // The recommended comfort temperature from AppSettings is turned into a knob
            // percentage, so the eco icon sits where that temperature falls on the current range.
            var defaultComfortTemperature = Convert.ToDecimal(AppSettings.Value.RecommendedComfortTemp);
            var defaultComfortTemperaturePercent = m_viewModel.TemperatureToPercentage(defaultComfortTemperature); 
            HomeKnobIcon.SetEcoIconPosition(defaultComfortTemperaturePercent);
            // The label is the range's upper bound with a degree sign, for example an upper bound
            // of 30 gives "30°".
            HomeKnob.SetTemperatureLabel(m_viewModel.RangeTemp.Value.UpperBound + "°");
        }

        /// <summary>
        /// Any blocking error hides all four mode images, so no mode change can start from this
        /// screen.
        /// </summary>
        void _OnAnyBlockingError(bool anyErr)
        {
            ViewHelper.Visible(ImgTurnZoneOn, !anyErr);
            ViewHelper.Visible(ImgOff, !anyErr);
            ViewHelper.Visible(ImgManual, !anyErr);
            ViewHelper.Visible(ImgProgram, !anyErr);
        }

        /// <summary>
        /// The flag decides the on/off layouts only while ZigbeeActive is false; while it is true
        /// the off layout is always shown, whatever the flag says.
        /// </summary>
        void _OnZoneOff(bool isZoneOff)
        {
            if (!m_viewModel.ZigbeeActive)
            {
                LytZoneIsOn.Visibility = isZoneOff ? ViewStates.Gone : ViewStates.Visible;
                LytZoneIsOff.Visibility = isZoneOff ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            {
                LytZoneIsOn.Visibility = ViewStates.Gone;
                LytZoneIsOff.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Every knob view and both center text sets are enabled or disabled together, so the small
        /// and medium layouts look the same whichever is visible.
        /// </summary>
        void _IsKnobEnabled(bool enabled)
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
        }

        /// <summary>
        /// Both deroga variants share the error icon; a value with no case here throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        void _ManageProgramIcon(HomeViewModel.eProgramIconType programIconType)
        {
            switch (programIconType)
            {
                case HomeViewModel.eProgramIconType.On:
                    ImgProgram.SetImageResource(Resource.Drawable.ic_program_on);
                    break;
                case HomeViewModel.eProgramIconType.Off:
                    ImgProgram.SetImageResource(Resource.Drawable.ic_program_nothing);
                    break;
                case HomeViewModel.eProgramIconType.Smart:
                    ImgProgram.SetImageResource(Resource.Drawable.ic_program_nothing_delta);
                    break;
                case HomeViewModel.eProgramIconType.WithDeroga:
                case HomeViewModel.eProgramIconType.SmartWithDeroga:
                    ImgProgram.SetImageResource(Resource.Drawable.ic_program_error);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programIconType", programIconType, null);
            }


        }

        /// <summary>
        /// The switch shows the center layout that matches the message code; an unknown code
        /// throws, and the catch hands it to ExceptionManager, so nothing escapes into the message
        /// loop.
        /// </summary>
        private void _OnMessageReceived(Message obj)
        {
            try
            {
                switch (obj.What)
                {
                    case k_isSmallScreen:
                        LytHomeKnobCenterTextSmall.Visibility = ViewStates.Visible;
                        break;
                    case k_isMediumScreen:
                        LytHomeKnobCenterTextMedium.Visibility = ViewStates.Visible;
                        break;

                    default:
                        throw new NotImplementedException();
                }
             }
             catch (Exception e)
             {
                 ExceptionManager.Manage(e);
             }
        }

        public override void OnResume()
        {
            base.OnResume();
            // The handler is resumed after base.OnResume, so messages held while paused are
            // handled once the fragment is active again.
            m_pauseHandler.Resume();
        }

        public override void OnPause()
        {
            // To assure that message have been handled!!!!!!!!
            if (m_isSmallScreen != null)
            {
                // m_isSmallScreen is known to be non-null here, so ValueOrDefault returns the
                // stored choice; the matching layout is shown directly, as the pending delayed
                // message would have done.
                if (m_isSmallScreen.ValueOrDefault())
                {
                    LytHomeKnobCenterTextSmall.Visibility = ViewStates.Visible;
                }
                else
                {
                    LytHomeKnobCenterTextMedium.Visibility = ViewStates.Visible;
                }
            }

            // The handler is paused before base.OnPause, so no visibility message is handled while
            // the fragment is paused.
            m_pauseHandler.Pause();
            base.OnPause();
        }

        #region IHomeKnobButton's EventHandler implementation

        /// <summary>
        /// Only the percentage is forwarded, and the view model turns it into a set temperature;
        /// the movement type plays no part here.
        /// </summary>
        void HomeKnobButton.IEventHandler.OnPercentChanged(double percent, HomeKnobButton.eHandleMovementType movementType)
        {
            m_viewModel.SetTempByPercentage.Execute(percent);
        }

        /// <summary>
        /// Pull-to-refresh is off while the knob is dragged, so a vertical drag on the knob cannot
        /// start a reload; OnEndTracking turns it back on.
        /// </summary>
        void HomeKnobButton.IEventHandler.OnStartTracking()
        {
            SwipeGesture.Enabled = false;
        }

        void HomeKnobButton.IEventHandler.OnEndTracking()
        {
            SwipeGesture.Enabled = true;
        }

        #endregion

        #region FBView's EventHandler implementation

        public void OnLockedTouch()
        {
        }

        #endregion

        #region IHomeKnob's implementation

        /// <summary>
        /// Runs once the knob knows its size: heights below 400 count as small, and that choice is
        /// stored for OnPause.
        /// </summary>
        void HomeKnob.IHomeKnob.OnKnobParamsEval(float width, float height)
        {
            var isSmallScreen = height < 400;
            m_isSmallScreen = isSmallScreen;

            // Writes the new size into the shared _State, and the offset read next comes from the
            // same object.
            HomeZoneFragmentStateHelper.SetDimension(_State, width, height);

            var offsetY = _State.CenterOffsetAxeY;
            
            // Both layouts are centered on (width / 2, height / 2 + offsetY) by subtracting half
            // their own size: width 600, height 500, offset 20 and a 200 x 100 layout give margins
            // of 200 and 220.
            LytHomeKnobCenterTextSmall.SetMargins(
                Convert.ToInt32(new PointF(width * 0.5f, height * 0.5f + offsetY).X - LytHomeKnobCenterTextSmall.Width * 0.5f),
                Convert.ToInt32(new PointF(width * 0.5f, height * 0.5f + offsetY).Y - LytHomeKnobCenterTextSmall.Height * 0.5f));

            LytHomeKnobCenterTextMedium.SetMargins(
                Convert.ToInt32(new PointF(width * 0.5f, height * 0.5f + offsetY).X - LytHomeKnobCenterTextMedium.Width * 0.5f),
                Convert.ToInt32(new PointF(width * 0.5f, height * 0.5f + offsetY).Y - LytHomeKnobCenterTextMedium.Height * 0.5f));

            // Only while neither layout is visible is a message posted, with a 100 ms delay
            // through the pause handler, so later size callbacks do not queue again once a layout
            // is shown.
            if (LytHomeKnobCenterTextSmall.Visibility != ViewStates.Visible &&
                LytHomeKnobCenterTextMedium.Visibility != ViewStates.Visible)
            {
                m_pauseHandler.SendMessageDelayed(isSmallScreen ? k_isSmallScreen : k_isMediumScreen, 100);
            }

        }

        #endregion

        #region EventsHandler implementation

        /// <summary>
        /// Unlike the image clicks, these commands run with no confirmation message, since the
        /// choice was already made in the dialog; Back does nothing.
        /// </summary>
        void HomeTurnZoneOn.IEventsHandler.OnClick(HomeTurnZoneOn.eActionType action)
        {
            switch (action)
            {
                case HomeTurnZoneOn.eActionType.Program:
                    m_viewModel.SetZoneProgram.Execute();
                    break;
                case HomeTurnZoneOn.eActionType.Manual:
                    m_viewModel.SetZoneManual.Execute();
                    break;
                case HomeTurnZoneOn.eActionType.Back:
                    break;
            }
        }
        #endregion

        #region ITextProvider implementation

        /// <summary>
        /// The percentage argument is not used; the text always comes from the view model's
        /// KnobValue, and commas become dots, so a culture with a comma separator gives "21.5°"
        /// instead of "21,5°".
        /// </summary>
        string HomeKnobButton.ITextProvider.UpdateRequest(double percentage)
        {
            return m_viewModel.KnobValue.Value.ToString("0.0°").Replace(",", ".");
        }

        #endregion

        #region Views

        /// <summary>
        /// Each view property calls FindViewById on the fragment's View on every access, with no
        /// caching, so it works only while the fragment has a view.
        /// </summary>
        public HomeKnob HomeKnob
        {
            get
            {
                return View.FindViewById<HomeKnob>(Resource.Id.HomeKnob);
            }
        }

        public HomeKnobButton HomeKnobButton
        {
            get
            {
                return View.FindViewById<HomeKnobButton>(Resource.Id.HomeKnobButton);
            }
        }

        public HomeKnobIcons HomeKnobIcon
        {
            get
            {
                return View.FindViewById<HomeKnobIcons>(Resource.Id.HomeKnobIcon);
            }
        }

        public ImageView ImageFlameFan
        {
            get
            {
                return View.FindViewById<ImageView>(Resource.Id.ImageFlameFan);
            }
        }
        
        public ImageView ImageFlameFanSmall
        {
            get
            {
                return View.FindViewById<ImageView>(Resource.Id.ImageFlameFanSmall);
            }
        }
        
        public View ViewImageFlameFan
        {
            get
            {
                return View.FindViewById<View>(Resource.Id.ViewImageFlameFan);
            }
        }

        public View ViewImageFlameFanSmall
        {
            get
            {
                return View.FindViewById<View>(Resource.Id.ViewImageFlameFanSmall);
            }
        }

        public ViewGroup LytHomeKnobCenterTextSmall
        {
            get
            {
                return View.FindViewById<ViewGroup>(Resource.Id.LytHomeKnobCenterTextSmall);
            }
        }

        public ViewGroup LytHomeKnobCenterTextMedium
        {
            get
            {
                return View.FindViewById<ViewGroup>(Resource.Id.LytHomeKnobCenterTextMedium);
            }
        }

        public ViewGroup LytZoneIsOff
        {
            get
            {
                return View.FindViewById<ViewGroup>(Resource.Id.LytZoneIsOff);
            }
        }

        public ViewGroup LytZoneIsOn
        {
            get
            {
                return View.FindViewById<ViewGroup>(Resource.Id.LytZoneIsOn);
            }
        }

        public ViewGroup LytDerogaTexts
        {
            get
            {
                return View.FindViewById<ViewGroup>(Resource.Id.LytDerogaTexts);
            }
        }

        public ViewGroup LytModeButtons
        {
            get
            {
                return View.FindViewById<ViewGroup>(Resource.Id.LytModeButtons);
            }
        }

        public ViewGroup LytChangeHoliday
        {
            get
            {
                return View.FindViewById<ViewGroup>(Resource.Id.LytChangeHoliday);
            }
        }

        public ImageView ImgOff
        {
            get
            {
                return View.FindViewById<ImageView>(Resource.Id.ImgOff);
            }
        }

        public ImageView ImgManual
        {
            get
            {
                return View.FindViewById<ImageView>(Resource.Id.ImgManual);
            }
        }

        public ImageView ImgProgram
        {
            get
            {
                return View.FindViewById<ImageView>(Resource.Id.ImgProgram);
            }
        }

        public ImageView ImgTurnZoneOn
        {
            get
            {
                return View.FindViewById<ImageView>(Resource.Id.ImgTurnZoneOn);
            }
        }

        public TextView TxtIntegerPart
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtIntegerPart);
            }
        }

        public TextView TxtGradSymbol
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtGradSymbol);
            }
        }

        public TextView TxtNow
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtNow);
            }
        }

        public TextView TxtHeating
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtHeating);
            }
        }

        public TextView TxtCooling
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtCooling);
            }
        }

        public TextView TxtFractionalPart
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtFractionalPart);
            }
        }

        public TextView TxtHolidayUntil
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtHolidayUntil);
            }
        }

        public TextView TxtDerogaUntil
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtDerogaUntil);
            }
        }

        public Button BtnTurnOnPlant
        {
            get
            {
                return View.FindViewById<Button>(Resource.Id.BtnTurnOnPlant);
            }
        }

        public Button BtnDeleteHoliday
        {
            get
            {
                return View.FindViewById<Button>(Resource.Id.BtnDeleteHoliday);
            }
        }

        public Button BtnDeleteDeroga
        {
            get
            {
                return View.FindViewById<Button>(Resource.Id.BtnDeleteDeroga);
            }
        }

        public SwipeRefreshLayout SwipeGesture
        {
            get
            {
                return View.FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeGesture);
            }
        }

        public TextView TxtIntegerPartSmall
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtIntegerPartSmall);
            }
        }

        public TextView TxtGradSymbolSmall
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtGradSymbolSmall);
            }
        }

        public TextView TxtNowSmall
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtNowSmall);
            }
        }

        public TextView TxtHeatingSmall
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtHeatingSmall);
            }
        }

        public TextView TxtCoolingSmall
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtCoolingSmall);
            }
        }

        public TextView TxtFractionalPartSmall
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtFractionalPartSmall);
            }
        }

        public TextView TxtErrorText
        {
            get
            {
                return View.FindViewById<TextView>(Resource.Id.TxtErrorText);
            }
        }

        /// <summary>
        /// These three properties use the same ids as the center text layouts above but return them
        /// typed as LinearLayout.
        /// </summary>
        public LinearLayout LineartHomeKnobCenterTextSmall
        {
            get
            {
                return View.FindViewById<LinearLayout>(Resource.Id.LytHomeKnobCenterTextSmall);
            }
        }

        public LinearLayout LineartHomeKnobCenterText
        {
            get
            {
                return View.FindViewById<LinearLayout>(Resource.Id.LytHomeKnobCenterTextMedium);
            }
        }

        public LinearLayout LineartHomeKnobCenterTextSection
        {
            get
            {
                return View.FindViewById<LinearLayout>(Resource.Id.LytHomeKnobCenterTextSection);
            }
        }
        #endregion
    }
}
