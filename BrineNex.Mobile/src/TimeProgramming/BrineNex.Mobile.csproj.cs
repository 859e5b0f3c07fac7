/*
 * Android screen that shows and edits a weekly heating or cooling time program for a zone,
 * domestic hot water (Dhw) or a buffer. The static StartMe methods pack the target into Intent
 * extras, and IntentValues reads them back in OnCreate. OnCreate then picks an eProgId, builds a
 * WeeklyProgViewModel and binds its properties to views and to one TimeProgItemFragment per day,
 * each tagged with the day name. Tapping a day bar opens EditDayActivity with JSON extras, and the
 * result comes back through _OnEditDayCompleted into the view model. The view model is saved on
 * back, before leaving through the drawer and before opening scenarios.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Heating.JsModels;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using BrineNex.Common.TimeProg;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using JsonGen;
using Newtonsoft.Json;
using Xamarin.Essentials;

#region Weekly planning

namespace BrineNex.Mobile.TimeProgramming
{
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = ScreenOrientation.Portrait /* disable orientation changed to restore data in viewmodel on screen rotation*/)]
    public class TimeProgActivity : ActivityWithDrawerBase<TimeProgActivity.MyState>, IPropertyChangedListener, TimeProgCopyDialogFragment.IEventsHandler, TimeProgItemFragment.IEventsHandler, TimeProgSaveAsScenarioDialog.IEventsHandler, IActivityWithDrawerLifeCycle, ITutorialSubjectEx
    {
        /// <summary>
        /// The view model is created in OnCreate and used by every handler afterwards, so none of
        /// the members below may run before OnCreate.
        /// </summary>
        private WeeklyProgViewModel m_viewModel;
        /// <summary>
        /// These values are the item ids offered in the heating/cooling radio list and read back
        /// from its result.
        /// </summary>
        private enum eHeatingOrCooling { Heating = 1, Cooling = 2 }
        /// <summary>
        /// Maps view-model property changes to UI actions; OnPropertyChanged feeds it and RefreshUI
        /// replays all bindings.
        /// </summary>
        private UIBindingList<WeeklyProgViewModel> m_bindingList;

        /// <summary>
        /// Extra names shared by the StartMe methods, which write them, and IntentValues, which
        /// reads them.
        /// </summary>
        internal static class IntentKeys
        {
            public const string WithDrawer = "WithDrawer";
            public const string ProgType = "ProgType";
            public const string ZoneNumber = "ZoneNumber";
            public const string ZoneName = "ZoneName";
            public const string GatewayId = "GatewayId";
            public const string BannerTimestamp = "BannerTimestamp";
        }

        private class IntentValues
        {
            /// <summary>
            /// Missing extras fall back to defaults: ZoneNumber -1, WithDrawer false, ProgType read
            /// from 0.
            /// </summary>
            public IntentValues(Intent intent)
            {
                ZoneNumber = intent.GetIntExtra(IntentKeys.ZoneNumber, -1);
                ZoneName = intent.GetStringExtra(IntentKeys.ZoneName);
                WithDrawer = intent.GetBooleanExtra(IntentKeys.WithDrawer, false);

                // A missing ProgType extra reads as 0; if the parsed value is none of the three
                // eProgType members, _GetProgId reaches its default branch and throws.
                var progAsInt = intent.GetIntExtra(IntentKeys.ProgType, 0);
                ProgType = EnumHelper<eProgType>.ParseOrInvalid(progAsInt);

                // A non-blank banner timestamp is stored under the gateway id from the extras plus
                // a fixed suffix; OnCreate later reads the same suffix to decide whether to show
                // the banner.
                var bannerTimestamp = intent.GetStringExtra(IntentKeys.BannerTimestamp);
                if (!string.IsNullOrWhiteSpace(bannerTimestamp))
                    SecureStorage.SetAsync(
                        intent.GetStringExtra(IntentKeys.GatewayId) + "show_smart_scheduling_banner",
                        bannerTimestamp);
            }

            public int ZoneNumber { get; }
            public string ZoneName { get; }
            public bool WithDrawer { get; }
            public eProgType ProgType { get; }

            public bool DhwProg => ProgType == eProgType.Dhw;
            public bool BufferProg => ProgType == eProgType.Buffer;
            /// <summary>
            /// Only zone numbers 1 to 6 count as zones; the Dhw and Buffer starters pass 0 and the
            /// default is -1, so both give false.
            /// </summary>
            public bool IsZone => ZoneNumber > 0 && ZoneNumber <= 6;
        }

        /// <summary>
        /// State kept for the activity across recreation: the view model's serializable state,
        /// whether the day fragments were already added, and the tag of the fragment used for
        /// tutorial points.
        /// </summary>
        public class MyState
        {
            public MyState()
            {
                Value = new WeeklyProgViewModel.SerializableState();
            }
            /// <summary>
            /// Set once the day fragments are added, so OnCreate does not add a second set on a
            /// later run with the same state.
            /// </summary>
            public bool RunOnce { get; set; }
            public WeeklyProgViewModel.SerializableState Value { get; set; }

            /// <summary>
            /// Tag of the day fragment whose points of interest Pois merges in; it is set in
            /// OnCreate to the second day of DayOfWeekHelper.OrderedDaysOfWeeks().
            /// </summary>
            public string TimeProgFramentTag { get; set; }
        }

        public enum eProgType { Zone = 1, Dhw = 2, Buffer = 3 }

        public override string ScreenName => ScreenClassName._.TimeProg;

        /// <summary>
        /// Call me, please, with the drawer
        /// </summary>
        /// <param name="context"></param>
        /// <param name="zoneNumber"></param>
        /// <param name="zoneName"></param>
        public static void StartMeWithDrawer(Activity context, int zoneNumber, string zoneName, eProgType progType)
        {
            // ClearTop together with SingleTop makes Android reuse an instance that is already at
            // the top of the task instead of stacking a new screen.
            var intent = new Intent(context, typeof(TimeProgActivity));

            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            intent.PutExtra(IntentKeys.ZoneNumber, zoneNumber);
            intent.PutExtra(IntentKeys.WithDrawer, true);
            intent.PutExtra(IntentKeys.ZoneName, zoneName);
            intent.PutExtra(IntentKeys.ProgType, (int)progType);

            context.StartActivity(intent);
        }

        /// <summary>
        /// Call me, please, for zone
        /// </summary>
        /// <param name="context"></param>
        /// <param name="zoneNumber"></param>
        /// <param name="zoneName"></param>
        public static void StartMeForZone(Activity context, int zoneNumber, string zoneName)
        {
            // Opens a zone program without the drawer; the activity gets the no-menu layout and an
            // action bar with a back arrow.
            var intent = new Intent(context, typeof(TimeProgActivity));

            intent.PutExtra(IntentKeys.ZoneNumber, zoneNumber);
            intent.PutExtra(IntentKeys.WithDrawer, false);
            intent.PutExtra(IntentKeys.ZoneName, zoneName);
            intent.PutExtra(IntentKeys.ProgType, (int)eProgType.Zone);

            context.StartActivity(intent);
        }

        /// <summary>
        /// Call me, please, for Dhw
        /// </summary>
        /// <param name="context"></param>
        /// <param name="zoneName"></param>
        public static void StartMeForDhw(Activity context, string zoneName)
        {
            var intent = new Intent(context, typeof(TimeProgActivity));

            // Zone number 0 keeps IsZone false; Dhw programs are chosen by type alone in
            // _GetProgId.
            intent.PutExtra(IntentKeys.ZoneNumber, 0);
            intent.PutExtra(IntentKeys.WithDrawer, false);
            intent.PutExtra(IntentKeys.ZoneName, zoneName);
            intent.PutExtra(IntentKeys.ProgType, (int)eProgType.Dhw);

            context.StartActivity(intent);
        }

        /// <summary>
        /// Call me, please, for Buffer
        /// </summary>
        /// <param name="context"></param>
        /// <param name="zoneName"></param>
        public static void StartMeForBuffer(Activity context, string zoneName)
        {
            var intent = new Intent(context, typeof(TimeProgActivity));

            // As for Dhw, zone 0 marks a non-zone program; the buffer may still switch to its
            // cooling program depending on plant mode.
            intent.PutExtra(IntentKeys.ZoneNumber, 0);
            intent.PutExtra(IntentKeys.WithDrawer, false);
            intent.PutExtra(IntentKeys.ZoneName, zoneName);
            intent.PutExtra(IntentKeys.ProgType, (int)eProgType.Buffer);

            context.StartActivity(intent);
        }

        /// <summary>
        /// Set at the start of OnCreate; ReallyHasDrawer checks it for null because the base class
        /// may ask before then.
        /// </summary>
        private IntentValues m_intentValues;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Intent values must be parsed before _GetProgId, which reads the program type and
            // zone number from them.
            m_intentValues = new IntentValues(Intent);
            var progId = _GetProgId();

            // The drawer layout and the no-menu layout must both contain every view the properties
            // below look up by id.
            if (m_intentValues.WithDrawer)
            {
                SetContentView(Resource.Layout.TimeProgActivity);
                _SetToolbarWithDrawer();
                _SetAndShowToolbarTitle(m_intentValues.ZoneName);
            }
            else
            {
                SetContentView(Resource.Layout.TimeProgActivityNoMenu);
                _SetToolbarAsActionBar(true);
                _SetActionBarTitle(m_intentValues.ZoneName);
            }

            m_viewModel = WeeklyProgViewModelFactory.Create(progId);
            // Restores view-model state from _State, so edits survive recreation before the
            // bindings first render them.
            m_viewModel.LoadState(_State.Value);
            m_bindingList = m_viewModel.BindingList(this);

            // Each binding runs its UI action when the named view-model property changes; the
            // seven day bindings redraw that day's fragment through _RefreshBar.
            m_bindingList
                .Binding(x => x.CanSwitchTimeProg)
                .ToUIElement(x => ImgSettings.VisibleOrGone(x))
                .Add();
            m_bindingList
                .Binding(x => x.Monday)
                .ToUIElement(x => _RefreshBar(DayOfWeek.Monday, x))
                .Add();
            m_bindingList
                .Binding(x => x.Tuesday)
                .ToUIElement(x => _RefreshBar(DayOfWeek.Tuesday, x))
                .Add();
            m_bindingList
                .Binding(x => x.Wednesday)
                .ToUIElement(x => _RefreshBar(DayOfWeek.Wednesday, x))
                .Add();
            m_bindingList
                .Binding(x => x.Thursday)
                .ToUIElement(x => _RefreshBar(DayOfWeek.Thursday, x))
                .Add();
            m_bindingList
                .Binding(x => x.Friday)
                .ToUIElement(x => _RefreshBar(DayOfWeek.Friday, x))
                .Add();
            m_bindingList
                .Binding(x => x.Saturday)
                .ToUIElement(x => _RefreshBar(DayOfWeek.Saturday, x))
                .Add();
            m_bindingList
                .Binding(x => x.Sunday)
                .ToUIElement(x => _RefreshBar(DayOfWeek.Sunday, x))
                .Add();
            m_bindingList
                .Binding(x => x.CanChangeTemperatures)
                .ToUIElement(_CanChangeTemperatures)
                .Add();
            m_bindingList
                .Binding(x => x.ScenarioName)
                .ToUIElement(name => TxtNameScenario.Text = name)
                .Add();
            m_bindingList
                .Binding(x => x.CanSaveScenario)
                .ToUIElement(_ShowOrHideSaveScenarioButton)
                .Add();
            // Ties the pull-to-refresh spinner to the running state of the Reload command, so the
            // spinner stops when the reload ends.
            m_bindingList
                .Binding(x => x.Reload.Running)
                .ToUIElement(x => { SwipeGesture.Refreshing = x; })
                .Add();
            m_bindingList
                .Binding(x => x.IsLoading)
                .ToUIElement(_IsLoading)
                .Add();
            m_bindingList
                .Binding(x => x.IsReadOnly)
                .ToUIElement(_OnReadOnlyChanged)
                .Add();

            // On the first run the day fragments are added in one transaction into linearList,
            // each tagged with its DayOfWeek name; _RefreshBar, _OnReadOnlyChanged and Pois find
            // them by that same tag.
            if (!_State.RunOnce)
            {
                var linearList = FindViewById<LinearLayout>(Resource.Id.linearList);
                var transaction = SupportFragmentManager.BeginTransaction();

                m_viewModel.TimeBars()
                    .Each(x =>
                          {
                              const int day = 1;
                              // Only the second day in the helper's order is remembered as the
                              // tutorial fragment; for example, with an order starting Monday, the
                              // tag becomes "Tuesday".
                              if (x.Key == DayOfWeekHelper.OrderedDaysOfWeeks().ElementAt(day))
                              {
                                  _State.TimeProgFramentTag = x.Key.ToString();
                              }

                              // The second argument is passed as true to every day fragment;
                              // TimeProgItemFragment defines its meaning.
                              var fragment = TimeProgItemFragment.NewIstance(x.Key, true);
                              transaction.Add(linearList.Id, fragment, x.Key.ToString());
                          });

                transaction.Commit();
                _State.RunOnce = true;
            }

            // The banner flag is read for the current gateway; a blank or missing value keeps the
            // banner hidden.
            var timestamp = await SecureStorage.GetAsync(AppState._.CurrentGatewayId
                                                         + "show_smart_scheduling_banner");

            // The banner shows only when a timestamp is stored and zone 0 of the gateway is not in
            // flow-offset temperature mode.
            if (!string.IsNullOrWhiteSpace(timestamp)
                && !VirtualZonesHelper._.IsOpModeFlowOffsetTemp(
                    AppState._.CurrentGatewayId, 0))
            {
                CardSmartSchedulingBanner.Visibility = ViewStates.Visible;
            }
            else
            {
                CardSmartSchedulingBanner.Visibility = ViewStates.Gone;
            }

            ImgSettings.Click += _Handle_ImgSettings_Click;
            BtnChangeTemp.Click += _Handle_BtnChangeTemp_Click;
            BtnScenario.Click += _Handle_BtnScenario_Click;
            BtnSaveAsScenario.Click += _Handle_BtnSaveAsScenario_Click;
            BtnHideSmartSchedulingBanner.Click += _Handle_Hide_Smar_Scheduling_Banner;

            // The button text doubles as the toggle state: "+" means the info panel is hidden, "-"
            // means it is shown.
            BtnShowHideProgrammingInfo.Text = "+";
            BtnShowHideProgrammingInfo.Click += (s, e) =>
            {
                if (BtnShowHideProgrammingInfo.Text == "+")
                {
                    BtnShowHideProgrammingInfo.Text = "-";
                    LytProgrammingInfo.Visibility = ViewStates.Visible;
                }
                else
                {
                    BtnShowHideProgrammingInfo.Text = "+";
                    LytProgrammingInfo.Visibility = ViewStates.Gone;
                }
                // Animates the layout change of the info panel inside LytMain.
                TransitionManager.BeginDelayedTransition(LytMain, new AutoTransition());
            };

            // A pull gesture only starts Reload; the spinner is driven by the Reload.Running
            // binding above.
            SwipeGesture.Refresh += (sender, args) =>
            {
                m_viewModel.Reload.Execute();
            };
        }

        /// <summary>
        /// Maps the screen's program type to the eProgId the view model works on, picking the
        /// cooling variant when the plant or zone is cooling.
        /// </summary>
        private eProgId _GetProgId()
        {
            var plant = Database.Value.Plants.Get(AppState._.CurrentGatewayId);
            eProgId progId;

            switch (m_intentValues.ProgType)
            {
                case eProgType.Zone:
                    // Zone programs use the zone number as the program id, so zone 2 starts as
                    // (eProgId)2 before any cooling switch.
                    progId = (eProgId)m_intentValues.ZoneNumber;

                    // Non-BSB plants decide cooling from the plant-wide mode, while BSB plants
                    // decide it per zone from BsbZoneData.
                    if (!plant.IsBsb)
                    {
                        if (PlantModeHelper.IsCooling(Database.Value.PlantData.Get(AppState._.CurrentGatewayId).PlantMode))
                        {
                            progId = progId.ToCoolingProg();
                        }
                    }
                    else
                    {
                        var bsbZoneDataEntity = Database.Value.BsbZoneData.TryGet(AppState._.CurrentGatewayId,
                                                                            m_intentValues.ZoneNumber);

                        // With no BSB zone row stored, the zone stays on its heating program.
                        if (bsbZoneDataEntity != null && bsbZoneDataEntity.IsCoolingActive)
                        {
                            progId = progId.ToCoolingProg();
                        }
                    }
                    break;
                case eProgType.Dhw:
                    progId = eProgId.Dhw;
                    break;
                case eProgType.Buffer:
                    progId = eProgId.Buffer;

                    if (PlantModeHelper.IsCooling(Database.Value.PlantData.Get(AppState._.CurrentGatewayId).PlantMode))
                    {
                        progId = progId.ToCoolingProg();
                    }
                    break;
                // Any program type other than Zone, Dhw or Buffer stops OnCreate with this
                // exception.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return progId;
        }

        /// <summary>
        /// Only the change to read-only has an effect: copy buttons on each day fragment and both
        /// scenario buttons are hidden. Changing back to editable does not show them again.
        /// </summary>
        private void _OnReadOnlyChanged(bool isReadOnly)
        {
            if (!isReadOnly)
            {
                return;
            }

            foreach (var day in DayOfWeekHelper.OrderedDaysOfWeeks())
            {
                var tag = day.ToString();

                (SupportFragmentManager.FindFragmentByTag(tag) as TimeProgItemFragment)?.SetCopyVisible(false);

                BtnScenario.Visibility = ViewStates.Invisible;
                BtnSaveAsScenario.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Refresh TimeProg item
        /// </summary>
        /// <param name="day"></param>
        /// <param name="timebar"></param>
        private void _RefreshBar(DayOfWeek day, WeeklyProgViewModel.Timebar timebar)
        {
            // The fragment is looked up by its day-name tag; if it has not been added yet, the bar
            // is not drawn and the call returns.
            var timeProgFragment = (TimeProgItemFragment)SupportFragmentManager.FindFragmentByTag(day.ToString());
            if (timeProgFragment == null)
                return;

            var canChangeTemperatures = m_viewModel.CanChangeTemperatures.Value;

            // In comfort/reduced mode, fixed temperatures get the short comfort and reduced
            // labels, while editable ones clear the labels and hide the reduced temperature when
            // the view model has none.
            if (m_viewModel.IsComfortOrReducedMode.Value)
            {
                if (!canChangeTemperatures)
                {
                    timeProgFragment.ComfortText = Resources.GetString(Resource.String.string_comfort_label_short);
                    timeProgFragment.ReducedText = Resources.GetString(Resource.String.string_reduced_label_short);
                    timeProgFragment.HideComfortTemp = false;
                    timeProgFragment.HideReducedTemp = false;
                }
                else
                {
                    timeProgFragment.ComfortText = null;
                    timeProgFragment.ReducedText = null;
                    timeProgFragment.HideComfortTemp = false;
                    timeProgFragment.HideReducedTemp = !m_viewModel.HasReducedTemp;
                }
            }
            else
            {
                timeProgFragment.ComfortText = null;
                timeProgFragment.ReducedText = null;
                timeProgFragment.HideComfortTemp = false;
                timeProgFragment.HideReducedTemp = false;
            }

            // Colours are chosen in priority order: Dhw uses fixed colours, comfort/reduced mode
            // uses cooling or heating pairs, and any other mode uses temperature-range colours by
            // measurement system.
            if (m_viewModel.ProgId == eProgId.Dhw)
            {
                timeProgFragment.ComfortColor = DroidResourcesHelper.GetColor(Resource.Color.colorPrimary,
                                                                              Theme);
                timeProgFragment.ReducedColor = DroidResourcesHelper.GetColor(Resource.Color.blue_dark_2,
                                                                              Theme);
            }
            else if (m_viewModel.IsComfortOrReducedMode)
            {
                // Heating colours switch to the flow-offset variants when the zone runs in
                // flow-offset temperature mode; for non-zone programs the zone number passed is 0.
                var isOpModeFlowTemp = VirtualZonesHelper._.IsOpModeFlowOffsetTemp(
                    AppState._.CurrentGatewayId,
                    m_intentValues.ZoneNumber);

                timeProgFragment.ComfortColor = m_viewModel.IsCooling
                                                    ? DroidResourcesHelper.GetColor(
                                                        Resource.Color.bsb_cooling_color, Theme)
                                                    : DroidResourcesHelper.GetColor(
                                                        isOpModeFlowTemp ? Resource.Color.bsb_flow_offset_temp_calc
                                                                               : Resource.Color.colorPrimary2,
                                                        Theme);

                timeProgFragment.ReducedColor = m_viewModel.IsCooling
                                                    ? DroidResourcesHelper.GetColor(
                                                        Resource.Color.bsb_cooling_color_reduced, Theme)
                                                    : DroidResourcesHelper.GetColor(
                                                        isOpModeFlowTemp
                                                            ? Resource.Color.bsb_dhw_flow_offset_temp_calc_reduced
                                                            : Resource.Color.colorReduced,
                                                        Theme);
            }
            else
            {
                var measurementSystem = m_viewModel.MeasurementSystem();

                if (m_viewModel.IsCooling)
                {
                    timeProgFragment.TempRangeColors =
                        DailyPlanOptionsJsModel.CoolingColors(measurementSystem);
                }
                else
                {
                    timeProgFragment.TempRangeColors =
                        DailyPlanOptionsJsModel.HeatingColors(measurementSystem);
                }
            }

            // Update must come last so the fragment draws with the labels and colours set above.
            timeProgFragment.Update(timebar);
        }

        /// <summary>
        /// Shows or hides the loading overlay as IsLoading changes, passing the binding list along.
        /// </summary>
        private void _IsLoading(bool value)
        {
            LoadingActivity.ShowOrHide(this, value, m_bindingList);
        }

        /// <summary>
        /// The change-temperature button and the expander are mutually exclusive: exactly one is
        /// visible.
        /// </summary>
        private void _CanChangeTemperatures(bool value)
        {
            BtnChangeTemp.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            LytExpander.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// The save-scenario row and the scenario-name row are mutually exclusive, so a scenario
        /// name shows only when saving is not offered.
        /// </summary>
        private void _ShowOrHideSaveScenarioButton(bool show)
        {
            LytSaveScenario.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            LytNameScenario.Visibility = !show ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Static result callback for EditDayActivity; the activity arrives as receiver and is cast
        /// back to reach its view model. Cancelled or failed results leave the plan unchanged.
        /// </summary>
        private static void _OnEditDayCompleted(Result result, Intent output, Activity receiver)
        {
            if (result != Result.Ok) return;

            // The day comes back as its enum name and the slices as JSON under "OutJson".
            var day = EnumHelper<DayOfWeek>.Parse(output.GetStringExtra("OutDay"));
            var jsonSerializer = JsonParserRegistry.Parser;
            var dailySlicesJson = output.GetStringExtra("OutJson");
            // Uses the registered JSON parser when it supports the slice list type and otherwise
            // falls back to Newtonsoft.
            var dailySlices = jsonSerializer.CanParse<List<DailySliceJsModel>>() ?
                jsonSerializer.Parse<List<DailySliceJsModel>>(dailySlicesJson) :
                JsonConvert.DeserializeObject<List<DailySliceJsModel>>(dailySlicesJson);

            // The plan id is the DayOfWeek value, so Wednesday gives Id 3 because System.DayOfWeek
            // counts from Sunday as 0.
            var dailyPlan = new DailyPlanJsModel
            {
                Id = (int)day,
                Name = day.ToString(),
                Slices = dailySlices
            };

            var activity = (TimeProgActivity)receiver;

            // Applies with the "it" culture, the same one OnTimebarClick uses to build the day
            // JSON, so both sides read values with one format.
            activity.m_viewModel.Apply(dailyPlan, CultureInfo.GetCultureInfo("it"));
        }

        /// <summary>
        /// Runs when the user leaves through the drawer: the program is saved, then the shared
        /// current view model is cleared; OnStart sets it again.
        /// </summary>
        void IActivityWithDrawerLifeCycle.BeforeLeaving()
        {
            m_viewModel.Save.Execute();
            WeeklyProgViewModel.Current = null;
        }

        #region TimeProgItemFragment.IEventsHandler Members

        void TimeProgItemFragment.IEventsHandler.OnTimebarClick(DayOfWeek dayOfWeek)
        {
            // In read-only mode a tap only shows an info message and no editor opens.
            if (m_viewModel.IsReadOnly)
            {
                MessageBox._.ShowInfo(this, GetString(Resource.String.string_readOnly_title), null);
                return;
            }

            var timeProg = m_viewModel.TimeProg();
            var json = m_viewModel.JsHelper.DailyPlanJsModel(timeProg, dayOfWeek, CultureInfo.GetCultureInfo("it"));
            var localTime = m_viewModel.PlantLocalTime();

            // The editor receives the whole week in packed form next to the single day being
            // edited.
            var packedPlan = PackedWeeklyPlan.FromWeeklyPlan(timeProg.WeeklyPlan);
            var intent = new Intent(this, typeof(EditDayActivity));

            // Construct options
            var options = m_viewModel.JsHelper.DailyPlanOptionsJsModel();
            var measurementSystem = m_viewModel.MeasurementSystem();

            if (m_viewModel.IsCooling)
            {
                options.SetCoolingColors(measurementSystem);
            }
            else
            {
                options.SetHeatingColors(measurementSystem);
            }

            // When temperatures cannot be changed, the editor shows the short comfort and reduced
            // labels, as the bars here do.
            if (!m_viewModel.CanChangeTemperatures)
            {
                options.ComfortText = GetString(Resource.String.string_comfort_label_short);
                options.ReducedText = GetString(Resource.String.string_reduced_label_short);
            }

            intent.PutExtra("DayOfWeek", dayOfWeek.ToString());
            var jsonSerializer = JsonSerializerRegistry.Serializer;
            // Each payload uses the registered serializer when it supports the type and otherwise
            // Newtonsoft, so options, the packed week and the day plan may use different
            // serializers.
            var optionsAsJson = jsonSerializer.CanSerialize(options.GetType()) ?
                                    jsonSerializer.Serialize(options) :
                                    JsonConvert.SerializeObject(options, Newtonsoft.Json.Formatting.None);
            var packedPlanAsJson = jsonSerializer.CanSerialize(packedPlan.GetType()) ?
                                    jsonSerializer.Serialize(packedPlan) :
                                    JsonConvert.SerializeObject(packedPlan);
            var jsPlanJson = jsonSerializer.CanSerialize(json.GetType()) ?
                                jsonSerializer.Serialize(json) :
                                JsonConvert.SerializeObject(json);
            var isBsb = Database.Value.Plants.Get(AppState._.CurrentGatewayId).IsBsb;
            var maxActiveSlices = AppSettings._.MaxDailyPlanSlices;

            intent.PutExtra("OptionsAsJson", optionsAsJson);
            intent.PutExtra("MaxSlices", maxActiveSlices);
            // The plant's local time crosses the intent as DateTime ticks.
            intent.PutExtra("LocalTime", localTime.Ticks);
            intent.PutExtra("WeeklyPlanAsJson", packedPlanAsJson);
            intent.PutExtra("DailyPlanAsJson", jsPlanJson);
            intent.SetFlags(ActivityFlags.ClearTop);
            // The edit result is routed to the static _OnEditDayCompleted with this activity as
            // receiver.
            UtilsLite.Droid.ActivityHelper.MyStartActivityForResult(this, intent, _OnEditDayCompleted);
        }

        #endregion

        #region TimeProgCopyDialogFragment.IEventsHandler Members

        /// <summary>
        /// Copies a day's schedule by assigning the source Timebar value to each target day; with
        /// no targets nothing changes.
        /// </summary>
        void TimeProgCopyDialogFragment.IEventsHandler.OnCopyRequested(DayOfWeek source, IEnumerable<DayOfWeek> targets)
        {
            var sourceTimebar = m_viewModel.GetTimeBar(source).Value;

            foreach (var target in targets)
            {
                m_viewModel.GetTimeBar(target).Value = sourceTimebar;
            }
        }

        #endregion

        protected override void OnStart()
        {
            base.OnStart();

            // Database listening is paired with OnStop, so it runs only while the screen is
            // visible.
            m_viewModel.StartListeningDbEvents();
            // Replays every binding so the UI picks up values that changed while the screen was
            // stopped.
            m_bindingList.RefreshUI();
            m_viewModel.SetCurrent();
        }

        protected override void OnStop()
        {
            base.OnStop();

            m_viewModel.StopListeningDbEvents();
        }

        /// <summary>
        /// False until OnCreate has read the intent, then follows the WithDrawer extra.
        /// </summary>
        public override bool ReallyHasDrawer => m_intentValues == null ? false : m_intentValues.WithDrawer;

        public override void OnBackPressed()
        {
            // Saves before base handling closes the screen, so edits made here are kept on back.
            m_viewModel.Save.Execute();
            base.OnBackPressed();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Must run before the base call so _State.Value holds the current view-model state
            // when the base method runs.
            m_viewModel.SaveState(_State.Value);

            base.OnSaveInstanceState(outState);
        }

        #region IPropertyChangedListener Members

        /// <summary>
        /// Property changes may arrive off the UI thread, so they are moved onto it before being
        /// pushed to the bindings.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(this, () =>
            {
                m_bindingList.PropagateModelChangesToUI(sender, propertyName);
            });
        }

        #endregion

        #region Handle events

        /// <summary>
        /// Each view property calls FindViewById on every access instead of caching the view, so it
        /// reflects the current content view.
        /// </summary>
        public LinearLayout LytMain => FindViewById<LinearLayout>(Resource.Id.lytMain);
        public CardView CardSmartSchedulingBanner => FindViewById<CardView>(Resource.Id.cardSmartSchedulingBanner);
        public ViewGroup LytNameScenario => FindViewById<ViewGroup>(Resource.Id.lytNameScenario);
        public ViewGroup LytSaveScenario => FindViewById<ViewGroup>(Resource.Id.lytSaveScenario);
        public ImageView ImgSettings => FindViewById<ImageView>(Resource.Id.imgSettings);
        public Button BtnScenario => FindViewById<Button>(Resource.Id.btnScenario);
        public Button BtnSaveAsScenario => FindViewById<Button>(Resource.Id.btnSaveAsScenario);
        public Button BtnChangeTemp => FindViewById<Button>(Resource.Id.btnChangeTemp);
        public TextView TxtNameScenario => FindViewById<TextView>(Resource.Id.txtNameScenario);
        public ImageButton BtnHideSmartSchedulingBanner =>
            FindViewById<ImageButton>(Resource.Id.btnHideSmartSchedulingBanner);
        public SwipeRefreshLayout SwipeGesture => FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_gesture);
        public ViewGroup LinearList => FindViewById<ViewGroup>(Resource.Id.linearList);
        public ScrollView ScrollView => FindViewById<ScrollView>(Resource.Id.scrollView);

        public Button BtnShowHideProgrammingInfo => FindViewById<Button>(Resource.Id.btnShowHideProgrammingInfo);
        public LinearLayout LytProgrammingInfo => FindViewById<LinearLayout>(Resource.Id.lytProgrammingInfo);

        public LinearLayout LytExpander => FindViewById<LinearLayout>(Resource.Id.lytExpander);

        public Injectable<GooglePlayServicesHelper> GooglePlayServicesHelper
            = new Injectable<GooglePlayServicesHelper>();

        /// <summary>
        /// Injected helper used to check whether a zone runs in flow-offset temperature mode, for
        /// the banner and bar colours.
        /// </summary>
        public readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper
            = new Injectable<IVirtualZonesHelper>();

        /// <summary>
        /// Hides the banner now and stores an empty string under the gateway's banner key, so later
        /// launches read a blank value and keep it hidden.
        /// </summary>
        private void _Handle_Hide_Smar_Scheduling_Banner(object sender, EventArgs e)
        {
            CardSmartSchedulingBanner.Visibility = ViewStates.Gone;

            SecureStorage.SetAsync(AppState._.CurrentGatewayId + "show_smart_scheduling_banner",
                                   string.Empty);
        }

        /// <summary>
        /// Offers heating or cooling regulation in a radio list with the current mode preselected,
        /// then runs the matching view-model command.
        /// </summary>
        private void _Handle_ImgSettings_Click(object sender, EventArgs e)
        {
            var items = new List<RadioButtonActivity.Item>
                        {
                            new RadioButtonActivity.Item(
                                (int)eHeatingOrCooling.Heating,
                                GetString(Resource.String.string_heating_regulation_title),
                                GetString(Resource.String.string_heating_regulation_message)),
                            new RadioButtonActivity.Item(
                                (int)eHeatingOrCooling.Cooling,
                                GetString(Resource.String.string_cooling_regulation_title),
                                GetString(Resource.String.string_cooling_regulation_message))
                        };

            var intent = RadioButtonActivity.BuildIntent(
                this,
                GetString(Resource.String.string_heatACS_regulation_title),
                GetString(Resource.String.string_heatACS_regulation_message),
                items,
                m_viewModel.IsCooling.Value ? (int)eHeatingOrCooling.Cooling : (int)eHeatingOrCooling.Heating);

            UtilsLite.Droid.ActivityHelper.MyStartActivityForResult(this, intent, (result, resIntent, arg) =>
            {
                if (result != Result.Ok) return;

                // A result with no chosen item reads as -1, matches neither case and throws.
                switch ((eHeatingOrCooling)resIntent.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1))
                {
                    case eHeatingOrCooling.Heating:
                        m_viewModel.SwitchToHeating.Execute();
                        break;
                    case eHeatingOrCooling.Cooling:
                        m_viewModel.SwitchToCooling.Execute();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
        }

        /// <summary>
        /// The dialog reports back through OnSaved on this activity, which it receives as its
        /// events handler.
        /// </summary>
        private void _Handle_BtnSaveAsScenario_Click(object sender, EventArgs e)
        {
            TimeProgSaveAsScenarioDialog.NewIstance(this).Show(SupportFragmentManager,
                                                               nameof(TimeProgSaveAsScenarioDialog));
        }

        private void _Handle_BtnScenario_Click(object sender, EventArgs e)
        {
            // Saves first so the scenario list starts from the program as currently edited.
            m_viewModel.Save.Execute();

            ScenarioListActivity.StarMe(this, m_viewModel.ProgId);
        }

        /// <summary>
        /// Picks the temperature editor in priority order: SLP slider, then BSB editor, then the
        /// generic slider dialog.
        /// </summary>
        private void _Handle_BtnChangeTemp_Click(object o, EventArgs eventArgs)
        {
            var isBsb = Database.Value.Plants.Get(AppState._.CurrentGatewayId).IsBsb;

            if (m_viewModel.IsSlp)
            {
                SlpSliderActivity.StartMeForTemperatures(this, true);
            }
            else if (isBsb)
            {
                BsbTimeProgChangeTempActivity.StartMe(this, m_viewModel.ProgId);
            }
            else
            {
                SliderDialogActivity.StartMeForTimeProgChangeTemp(this, m_viewModel.ProgId);
            }
        }

        /// <summary>
        /// Called by the save-as-scenario dialog with the name the user entered.
        /// </summary>
        public void OnSaved(string scenarioName)
        {
            m_viewModel.SaveAsScenario.Execute(scenarioName);
        }

        #endregion

        /// <summary>
        /// Collects the screen points the tutorial points at, keyed by ePoi, including the points
        /// of the remembered day fragment.
        /// </summary>
        public Dictionary<ePoi, Coords> Pois()
        {
            var poi = new Dictionary<ePoi, Coords>();

            // POI 0: zone number
            poi.Add(ePoi.CHO, new Coords(m_intentValues.ZoneNumber, m_intentValues.ZoneNumber));

            // POI 5: instant programming
            var xY = new int[2];
            BtnScenario.GetLocationOnScreen(xY);
            var x = xY[0];
            // The x value is the button's left edge and the y value its vertical middle; for
            // example, a button at (40, 900) with height 120 gives (40, 960).
            var y = xY[1] + BtnScenario.Height / 2;

            poi.Add(ePoi.PROG, new Coords(x, y));

            // POI 6: change temperatures --> only if can change temperatures
            if (m_viewModel.CanChangeTemperatures)
            {
                BtnChangeTemp.GetLocationOnScreen(xY);

                x = xY[0] + BtnChangeTemp.Width / 2;
                y = xY[1] + BtnChangeTemp.Height / 2;

                poi.Add(ePoi.TEMP, new Coords(x, y));
            }

            // Uses the fragment tag saved in OnCreate; adding its points with Dictionary.Add
            // throws if a key is already present.
            var frag = (TimeProgItemFragment)SupportFragmentManager.FindFragmentByTag(_State.TimeProgFramentTag);
            var fragPois = frag.Pois();

            foreach (var fragPoi in fragPois)
            {
                poi.Add(fragPoi.Key, fragPoi.Value);
            }

            return poi;
        }

        /// <summary>
        /// Finishes once BtnScenario has a non-zero screen position and the scroll view is at the
        /// top, waiting for layout or scroll callbacks if not already so.
        /// </summary>
        public async Task AwaitReady()
        {
            var listener = new LayoutListener(this);
            if (listener.IsReady)
                return;

            // Both observers must exist before listeners can be added; the check stops here
            // otherwise.
            Check.That<Assertion>().WithId("201019114057")
                .IsNotNull(BtnScenario.ViewTreeObserver)
                .IsNotNull(ScrollView.ViewTreeObserver);

            BtnScenario.ViewTreeObserver.AddOnGlobalLayoutListener(listener);
            ScrollView.ViewTreeObserver.AddOnScrollChangedListener(listener);
            // The listeners are removed only after the task completes.
            await listener.Task;
            BtnScenario.ViewTreeObserver.RemoveOnGlobalLayoutListener(listener);
            ScrollView.ViewTreeObserver.RemoveOnScrollChangedListener(listener);
        }

        /// <summary>
        /// Completes its task the first time a layout or scroll callback finds the screen ready;
        /// TrySetResult makes later callbacks harmless.
        /// </summary>
        private class LayoutListener :
            Java.Lang.Object,
            ViewTreeObserver.IOnGlobalLayoutListener,
            ViewTreeObserver.IOnScrollChangedListener
        {
            private readonly TimeProgActivity m_activity;

            private readonly TaskCompletionSource<int> m_tcs =
                new TaskCompletionSource<int>();

            public LayoutListener(TimeProgActivity activity)
            {
                m_activity = activity;
            }

            private bool _LayoutReady
            {
                get
                {
                    var xY = new int[2];
                    m_activity.BtnScenario.GetLocationOnScreen(xY);
                    // A zero on either axis counts as not laid out yet.
                    return xY[0] != 0 && xY[1] != 0;
                }
            }

            /// <summary>
            /// Ready only when scrolled fully to the top, which EnterTutorialMode brings about.
            /// </summary>
            private bool _ScrollViewReady => m_activity.ScrollView.ScrollY == 0;

            public bool IsReady => _LayoutReady && _ScrollViewReady;

            public void OnGlobalLayout()
            {
                if (IsReady) m_tcs.TrySetResult(0);
            }

            public void OnScrollChanged()
            {
                if (IsReady) m_tcs.TrySetResult(0);
            }

            public Task Task => m_tcs.Task;
        }

        /// <summary>
        /// Scrolls to the top so the tutorial's points are measured from an unscrolled layout.
        /// </summary>
        public void EnterTutorialMode()
        {
            ScrollView.FullScroll(FocusSearchDirection.Up);
        }

        /// <summary>
        /// Leaving tutorial mode needs no undo; the scroll position is left as it is.
        /// </summary>
        public void ExitTutorialMode()
        { }
    }
}
#endregion
