/*
 * Shows and edits the weekly time program of the current gateway and zone as seven day timebars,
 * with the comfort and economy temperatures above them. _DoCreateView loads the program and zone
 * temperatures from the local Database, builds one TimebarFragment per weekday in the culture's
 * week order, and wires the CopyManager to those timebars. Day, temperature and save-as edits run
 * in child activities: objects travel through TempDataRegistry tokens, and static callbacks find
 * this page again as the pager's current page. Edits set the dirty flags in m_state, and those
 * flags keep database and zone-change events from overwriting unsaved values until the bar's Save
 * or Cancel command clears them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.TimeProgramming
{
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WeekProgPageFragment2 : PageFragmentBase, IBarCommandHandler, IWeekProgPageFragment
    {
        /// <summary>
        /// Keys read from the bundle passed to _DoStartFragment.
        /// </summary>
        public class BundleKeys
        {
            public const string ShowEnergyTips = "showEnergyTips";
        }

        #region Instance variables

        /// <summary>
        /// Holds one timebar per DayOfWeek. _DoCreateView fills it with all seven days before any
        /// fragment is added, so _RefreshTimebars and the CopyManager can look up any day without a
        /// missing key.
        /// </summary>
        private readonly Dictionary<DayOfWeek, TimebarFragment> m_timebarMap = new Dictionary<DayOfWeek, TimebarFragment>(7);

        /// <summary>
        /// Per-page state kept across recreation: Load runs first in _DoCreateView and Save runs in
        /// OnSaveInstanceState.
        /// </summary>
        private readonly RestorableState<MyState> m_state = new RestorableState<MyState>("160517125958");
        /// <summary>
        /// Created anew on every _DoCreateView and bound to the timebars in m_timebarMap; while it
        /// reports Copying, day taps and database updates are ignored.
        /// </summary>
        private CopyManager m_copyManager;
        /// <summary>
        /// Program being shown and edited. Day edits write into its WeeklyPlan in place, and
        /// _RefreshUI, Cancel and matching database changes replace the whole object.
        /// </summary>
        private TimeProg m_timeProg;

        private TextView m_economyTextView;
        private TextView m_comfortTextView;
        private LinearLayout m_energyTips;
        private Button m_scenariosBtn;

        private Button m_switchModeButton;
        private TextView m_modeLabel;

        private Button m_saveAsMyBtn;

        #endregion

        #region Injected properties (DI)

        [Inject]
        public IDatabase Database
        {
            get;

            set;
        }

        [Inject]
        public Core.Services.ITimeProgService TimeProgService
        {
            get;

            set;
        }

        /// <summary>
        /// Receives the reload and set operations; this page only enqueues them and never waits for
        /// their results.
        /// </summary>
        [Inject]
        public IAsyncOperationQueue OperationQueue
        {
            get;

            set;
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Should be called when a timebar is touched, a new temperature has been set, a
        /// new time profile is loaded, or a time profile is copied.
        /// The scenario name is computed from the active time profile. If the active time
        /// profile is not a well known one, the matching scenario name is shown if one was
        /// found, or the 'saveAs' button is displayed if none was matching.
        /// </summary>
        private void _ShowMatchingScenarioNameOrSaveAsButton()
        {
            // The scenario lookup runs on the calling thread and only the view updates are posted
            // to the UI thread; if several scenarios match, only the first is used.
            var matchingScenario = Database.Scenarios.Matching(m_timeProg.WeeklyPlan, m_timeProg.MeasurementSystem).FirstOrDefault();

            Activity.RunOnUiThread(() =>
            {
                if (matchingScenario == null)
                {
                    // An empty name sends the helper down its save-as branch.
                    _ShowScenarioNameOrSaveAsButton(String.Empty);
                } else {
                    var scenarioName = matchingScenario.Name;
                    // Built-in scenarios are stored under these marker names and are shown with
                    // their localized text; any other name, such as a user-defined one, is shown
                    // exactly as stored.
                    switch(scenarioName)
                    {
                        case                    "__AlwaysOn__":
                        scenarioName = Resources.GetText( Resource.String.scenarioAlwaysOn);
                        break;
                
                        case                    "__Family__":
                        scenarioName = Resources.GetText( Resource.String.scenarioFamily);
                        break;
                
                        case                    "__Midday__":
                        scenarioName = Resources.GetText( Resource.String.scenarioMidDay);
                        break;
                
                        case                    "__NoLunch__":
                        scenarioName = Resources.GetText( Resource.String.scenarioNoLunch);
                        break;
                
                    }
_ShowScenarioNameOrSaveAsButton(scenarioName);
                }
            });
        }

        /// <summary>
        /// Shows either the scenario label or the save-as button, never both: a blank name shows
        /// the button, unless the weekly plan is empty, in which case both stay hidden.
        /// </summary>
        private void _ShowScenarioNameOrSaveAsButton(string scenarioName)
        {
            var saveAsMyBtn = FindViewById<Button>( Resource.Id.btnSaveAs);
            var scenarioNameTv = FindViewById<TextView>( Resource.Id.txtSchedule);

            if (scenarioName.IsNullOrBlank())
            {
                saveAsMyBtn.Visibility = m_timeProg.WeeklyPlan.IsEmpty() ? ViewStates.Gone : ViewStates.Visible;
                scenarioNameTv.Visibility = ViewStates.Gone; 
            } else
            {
                saveAsMyBtn.Visibility = ViewStates.Gone;
                scenarioNameTv.Visibility = ViewStates.Visible; 
            }

            // The text is set even when the label is hidden, so a blank name also clears the
            // previous scenario name.
            scenarioNameTv.Text = scenarioName;
        }

        private void _ShowOrHideEnergyTips(bool visible)
        {
            m_energyTips.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Redraws each day from the current m_timeProg; the plans are visited from the culture's
        /// first day, but each one goes to the timebar of its own day through the map.
        /// </summary>
        private void _RefreshTimebars()
        {
            foreach(var dayPlanAndDay in m_timeProg.WeeklyPlan.DailyPlans(SystemCulture.Current.DateTimeFormat.FirstDayOfWeek))
            {
                var dayOfWeek = dayPlanAndDay.Key;
                var timebarFragment = m_timebarMap[dayOfWeek];

                var dayPlan = dayPlanAndDay.Value;

                timebarFragment.Redraw(dayPlan);
            }
        }

        /// <summary>
        /// Truncates toward zero; with a density of 3.0, 162 pixels give 54 dp.
        /// </summary>
        private int _ConvertPixelsToDp(float pixelValue)
        {
            var dp = (int)((pixelValue) / Resources.DisplayMetrics.Density);
            return dp;
        }

        /// <summary>
        /// Truncates toward zero; with a density of 3.0, 22 dp give 66 pixels.
        /// </summary>
        private int _ConvertDpToPixel(float dpValue)
        {
            var px = (int)(dpValue * Resources.DisplayMetrics.Density);
            return px;
        }

        #endregion

        #region Overridden _DoCreateView

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "")]
        protected override View _DoCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Restores the dirty flags before anything reads them; the temperatures restored here
            // are replaced further down with the values from zone data.
            m_state.Load(savedInstanceState);

            // The view can be created more than once for the same fragment instance, and
            // Dictionary.Add below would throw on keys left over from an earlier pass.
            m_timebarMap.Clear();

            // It is the responsibility of the caller to remove the view from its parent if needed
            RootView = inflater.Inflate(Resource.Layout.TimebarContainer, container, false);

            // Handlers are attached before Initialize, so the first copy events already reach this
            // page.
            m_copyManager = new CopyManager(this);
            m_copyManager.CopyStarted += _Handle_CopyManager_CopyStarted;
            m_copyManager.CopyEnded += _Handle_CopyManager_CopyEnded;

            // The program id comes from _ProgId, so a program kind the user picked earlier wins
            // over the plant's active one.
            m_timeProg = Database.TimeProgs.GetOrDefault(AppState.Value.CurrentGatewayId, _ProgId());

            // Add the 7 timebar fragments (we need to initialize m_timebarMap BEFORE creating the fragments)
            foreach(var dayOfWeek in EnumHelper<DayOfWeek>.Values)
            {
                // Fresh fragments each time; the ones from an earlier view are not reused.
                m_timebarMap.Add( dayOfWeek, new TimebarFragment() );
            }

            var transaction = SupportFragmentManager.BeginTransaction();

            // i is the on-screen slot from 0 to 6 and picks the container, row and label view ids;
            // days are sorted by the value DayOfWeekMapper maps them to for the culture's first
            // day.
            int i = 0;

            foreach(var dayOfWeek in EnumHelper<DayOfWeek>.Values.OrderBy( new DayOfWeekMapper(SystemCulture.Current.DateTimeFormat.FirstDayOfWeek).MappedValue ) )
            {
                // The click handler below captures this copy of the day, so each row opens its own
                // day.
                var dow = dayOfWeek;
                var viewId = ResourceHelper.TimebarContainerViewId(i);

                // Tags look like "timebar_Monday", one per day, so the tags stay unique within the
                // fragment manager.
                _SafeAddFragment(m_timebarMap[dayOfWeek], "timebar_{0}".FormatMe(dayOfWeek), transaction, viewId, null);

                var linLayout = FindViewById<LinearLayout>( ResourceHelper.DayProgContainerViewId(i) );
                // Touches anywhere on the day row are passed to that day's timebar fragment.
                linLayout.SetOnTouchListener( m_timebarMap[dayOfWeek] );

                m_timebarMap[dayOfWeek].Click += (sender, args) => _EditDay(dow);

                linLayout.Tag = dayOfWeek.ToString();

                var textView = FindViewById<TextView>( ResourceHelper.DayLabelViewId(i) );
                // For Chinese the label is the third character of the full day name, not the
                // first; for every other language it is the first letter after capitalizing. Both
                // take a substring, so a day name shorter than that would throw.
                if (SystemCulture.Current.TwoLetterISOLanguageName.ToUpper()=="ZH")
                {
                    textView.Text = SystemCulture.Current.DateTimeFormat.DayNames[(int)dayOfWeek].Substring(2, 1);
                } else
                {
                    textView.Text = SystemCulture.Current.DateTimeFormat.DayNames[(int)dayOfWeek].Capitalize().Substring(0, 1);
                }
                

                ++i;
            }

            // One commit adds all seven timebars together.
            transaction.Commit();

            // Must run after the loop, once the map holds every day's fragment.
            m_copyManager.Initialize(m_timebarMap);

            var zoneData = Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);
            
            m_state.Value.ComfortTemp = (decimal) zoneData.ComfortTemp.Value;
            m_state.Value.EconomyTemp = (decimal) zoneData.EconomyTemp.Value;

            // Economy is capped at comfort; for example, comfort 20 and economy 22 are shown as 20
            // and 20.
            if (m_state.Value.EconomyTemp > m_state.Value.ComfortTemp)
            {
                m_state.Value.EconomyTemp = m_state.Value.ComfortTemp;
            }

            m_comfortTextView = FindViewById<TextView>( Resource.Id.temperature);
            m_economyTextView = FindViewById<TextView>( Resource.Id.eco_temperature);

            m_comfortTextView.Text = UIHelper.FormatTemperature(m_state.Value.ComfortTemp);
            m_economyTextView.Text = UIHelper.FormatTemperature(m_state.Value.EconomyTemp);

            m_comfortTextView.Click += _Handle_Temperature_Click;
            m_economyTextView.Click += _Handle_Temperature_Click;

            var displayMetrics = Resources.DisplayMetrics;
            // Margin is 48/320 of the screen width, converted to dp, less 32 dp, then converted
            // back to pixels. For 1080 pixels at density 3.0 this gives 162 pixels, which is 54
            // dp, then 22 dp and 66 pixels.
            var temperaturesMargin = _ConvertPixelsToDp(displayMetrics.WidthPixels*48/320) - 32;
            var marginPixels = _ConvertDpToPixel(temperaturesMargin);

            // Copies the inflated layout params so only the margin and the alignment rule change:
            // comfort goes to the right edge and economy to the left.
            var layoutParams1 = new RelativeLayout.LayoutParams(m_comfortTextView.LayoutParameters)
            {
                RightMargin = marginPixels
            };
            layoutParams1.AddRule(LayoutRules.AlignParentRight);
            m_comfortTextView.LayoutParameters = layoutParams1;

            var layoutParams = new RelativeLayout.LayoutParams(m_economyTextView.LayoutParameters)
            {
                LeftMargin = marginPixels
            };
            layoutParams.AddRule(LayoutRules.AlignParentLeft);
            m_economyTextView.LayoutParameters = layoutParams;

            m_scenariosBtn = FindViewById<Button>( Resource.Id.btnScenariosSettings);
            m_scenariosBtn.Click += _Handle_Scenarios_Click;

            m_switchModeButton = FindViewById<Button>( Resource.Id.btnHeatingCooling);
            m_switchModeButton.Click += _Handle_SwitchMode_Click;
            m_modeLabel = FindViewById<TextView>( Resource.Id.txtHeatingCooling);

            m_energyTips = FindViewById<LinearLayout>( Resource.Id.energyTips);

            m_saveAsMyBtn = FindViewById<Button>( Resource.Id.btnSaveAs);
            m_saveAsMyBtn.Text = Resources.GetText(Resource.String.btnSaveMyProg);
            // Tapping the tips panel anywhere dismisses it.
            m_energyTips.Click += (sender, args) => _ShowOrHideEnergyTips(false);

            var content = FindViewById<View>( Resource.Id.content);
            // Applies the app's fonts to every view under the content root.
            FontManager.Current.SetTypefaceRecursive(content);

            m_saveAsMyBtn.Click += _Handle_SaveAs_Click;

            _ShowMatchingScenarioNameOrSaveAsButton();

            // Both header controls start hidden; _RefreshTimeProgHeader just below makes exactly
            // one of them visible.
            m_modeLabel.Visibility = ViewStates.Invisible;
            m_switchModeButton.Visibility = ViewStates.Invisible;

            var plantData = Database.PlantData.Get(AppState.Value.CurrentGatewayId);
            _RefreshTimeProgHeader(plantData);

            return RootView;
        }

        #endregion

        #region _Handle_ editDay event handlers

        /// <summary>
        /// Opens the day editor on a copy of that day's plan. Nothing happens while the CopyManager
        /// is in copy mode, because taps on the timebars then belong to the copy operation.
        /// </summary>
        private void _EditDay(DayOfWeek dayOfWeek)
        {
            // don't touch schedules when copying
            if ( m_copyManager.Copying ) return;

            var outputIntent = new Intent(Activity, typeof(DayProgActivity));

            // The editor works on a clone, so cancelling the editor leaves m_timeProg untouched.
            var dailyPlan = m_timeProg.WeeklyPlan[dayOfWeek].Clone();

            // The intent carries only the registry token string; the plan object itself stays in
            // TempDataRegistry.
            var dayPlanTokenForInput = TempDataRegistry.Register(dailyPlan);

            outputIntent.PutExtra("dayPlan", (string)dayPlanTokenForInput);
            outputIntent.PutExtra("dayOfWeek", dayOfWeek.ToString());

            _StartActivityForResult(outputIntent, _OnEditDayCompleted);
        }

        /// <summary>
        /// Static because the fragment instance that started the editor may no longer exist when
        /// the result arrives; the page is found again through the pager's current page. The using
        /// block disposes the handle on every path, including when the page is gone or the result
        /// is not Ok.
        /// </summary>
        private static void _OnEditDayCompleted(Result result, Intent outIntent, Activity activity)
        {
            using (var dayPlanTokenForOutput = (TempDataRegistry.Handle<DailyPlan>)outIntent.GetStringExtra("dayPlan"))
            {
                var pager = (IPagerActivity) activity;
                var self  = pager.CurrentPage() as WeekProgPageFragment2;

                if (self == null) return;

                if (result == Result.Ok)
                {
                    // Marks the program dirty before the plan is swapped, so zone-change and
                    // database events that arrive afterwards leave the edit alone.
                    self.m_state.Value.ProgDirty = true;

                    var dayOfWeekToken = outIntent.GetStringExtra("dayOfWeek");
                    var dayOfWeek      = EnumHelper<DayOfWeek>.Parse(dayOfWeekToken);

                    self._OnEditDayCompleted( dayOfWeek, dayPlanTokenForOutput.GetObject() );
                }
            }
        }

        /// <summary>
        /// Puts the edited plan into the week, then redraws and checks the scenario match; the Save
        /// bar stays up until Save or Cancel.
        /// </summary>
        private void _OnEditDayCompleted(DayOfWeek dayOfWeek, DailyPlan dailyPlan)
        {
            _ShowSaveCancelBar( Resources.GetString(Resource.String.save) );

            m_timeProg.WeeklyPlan[dayOfWeek] = dailyPlan;

            _RefreshTimebars();
            _ShowMatchingScenarioNameOrSaveAsButton();
        }

        #endregion

        #region _Handle_temperature event handlers

        /// <summary>
        /// The sender tells which label was tapped: a reference to the economy view means economy,
        /// anything else means comfort. Both current values go to the tuning page, while the zone's
        /// variable for the tapped one goes through a token.
        /// </summary>
        private void _Handle_Temperature_Click(object sender, EventArgs e)
        {
            var zoneData = Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);

            var isEconomyTempClicked = ReferenceEquals(sender, m_economyTextView);

            var numericVariable = (isEconomyTempClicked) ? zoneData.EconomyTemp : zoneData.ComfortTemp;

            var outputIntent = new Intent(Activity, typeof(ProgTempTuningActivity));

            outputIntent.PutExtra("economyTemp", (double)m_state.Value.EconomyTemp);
            outputIntent.PutExtra("comfortTemp", (double)m_state.Value.ComfortTemp);

            var numericVariableToken = TempDataRegistry.Register(numericVariable);

            outputIntent.PutExtra("numericVariable", (string)numericVariableToken);

            outputIntent.PutExtra("isEconomyTemp", isEconomyTempClicked);
            outputIntent.PutExtra("isCooling", _IsCoolingProg());

            _StartActivityForResult(outputIntent, _OnEditTemperatureCompleted);
        }

        private bool _IsCoolingProg()
        {
            var progId = _ProgId();
            var result = progId.IsCoolingProg();

            return result;
        }

        /// <summary>
        /// The timebars and scenario label are refreshed on every result, even a cancel or a
        /// missing value.
        /// </summary>
        private static void _OnEditTemperatureCompleted(Result result, Intent data, Activity activity)
        {
            using (var numericVariableHandle = (TempDataRegistry.Handle<NumericVariable>)data.GetStringExtra("numericVariable"))
            {
                var pager = (IPagerActivity)activity;
                var self  = pager.CurrentPage() as WeekProgPageFragment2;
                if (self == null) return;

                self._RefreshTimebars();
                self._ShowMatchingScenarioNameOrSaveAsButton();

                var isEconomyTemp = data.GetBooleanExtra("isEconomyTemp", false);

                // if has been changed from progtemptuning page
                var temperature = (decimal)data.GetDoubleExtra("result", -1);

                // -1 is the default when the intent has no "result" extra, and the callback then
                // stops without changing anything.
                if (temperature == (decimal)(-1)) return;

                if (result == Result.Ok)
                {
                    // Temperature edits set only TempDirty, which keeps zone changes from
                    // refreshing the page but does not stop program updates coming from the
                    // database.
                    self.m_state.Value.TempDirty = true;
                    self._OnEditTemperatureCompleted(temperature, isEconomyTemp);
                }
            }
        }

        /// <summary>
        /// Changes only the page state and the label of the chosen temperature; the zone data in
        /// the database is not written here.
        /// </summary>
        private void _OnEditTemperatureCompleted(decimal temperature, bool isEconomyTemp)
        {
            _ShowSaveCancelBar( Resources.GetString(Resource.String.save) );

            if (isEconomyTemp)
            {
                m_state.Value.EconomyTemp = temperature;
                m_economyTextView.Text = UIHelper.FormatTemperature(temperature);
            } else
            {
                m_state.Value.ComfortTemp = temperature;
                m_comfortTextView.Text = UIHelper.FormatTemperature(temperature);
            }
        }

        #endregion

        #region _Handle_ scenarios event handlers

        /// <summary>
        /// Opens the scenarios popup just under the button, using the button's window y-coordinate
        /// and height.
        /// </summary>
        private void _Handle_Scenarios_Click(object sender, EventArgs e)
        {
            var locationOnScreen = new int[2];
            var scenariosBtn = FindViewById<Button>( Resource.Id.btnScenariosSettings);
            scenariosBtn.GetLocationInWindow(locationOnScreen);

            var height = scenariosBtn.Height;

            var context = new ContextThemeWrapper(Activity, Resource.Style.CustomPopup);
            var dlg = ScenariosDialog.Create(Activity, context, locationOnScreen[1], height, m_timeProg.WeeklyPlan);

            // Nothing is read back from the dialog: the redraw uses m_timeProg.WeeklyPlan, the
            // same object handed to Create. The dialog is disposed on every dismissal, whether or
            // not OK was pressed.
            EventHandler dlgDismissListener = (o, args) =>
            {
                if (dlg.OkPressed)
                {
                    m_state.Value.ProgDirty = true;

                    _RefreshTimebars();
                    _ShowSaveCancelBar( Resources.GetString(Resource.String.save) );
                    _ShowMatchingScenarioNameOrSaveAsButton();
                }

                dlg.Dispose();
            };

            dlg.DismissEvent += dlgDismissListener;
            dlg.Show();
        }
        #endregion

        #region _Handle_SaveAs event handler

        /// <summary>
        /// Passes the live m_timeProg (not a copy) to the save-scenario page through a registry
        /// token.
        /// </summary>
        private void _Handle_SaveAs_Click(object sender, EventArgs e)
        {
            var outputIntent = new Intent(Activity, typeof(SaveScenarioActivity));
            var timeProgTokenForInput = TempDataRegistry.Register(m_timeProg);

            outputIntent.PutExtra("timeProg", (string)timeProgTokenForInput);

            _StartActivityForResult(outputIntent, _OnSaveAsCompleted);
        }

        /// <summary>
        /// On Ok, stores a user-defined scenario with the returned program's weekly plan under the
        /// returned name. The refresh runs on every result, so after a save the matching name
        /// usually replaces the save-as button.
        /// </summary>
        private static void _OnSaveAsCompleted(Result result, Intent intent, Activity activity)
        {
            using (var timeProgTokenForOutput = (TempDataRegistry.Handle<TimeProg>)intent.GetStringExtra("timeProg"))
            {
                var pager = (IPagerActivity)activity;
                var self  = pager.CurrentPage() as WeekProgPageFragment2;
                if (self == null) return;

                if (result == Result.Ok)
                {
                    var scenarioName = intent.GetStringExtra("ScenarioName");

                    var timeProg = timeProgTokenForOutput.GetObject();
                    self.Database.Scenarios.AddOrUpdate(new Scenario { Name = scenarioName, WeeklyPlan = timeProg.WeeklyPlan, UserDefined = true});
                }

                self._RefreshTimebars();
                self._ShowMatchingScenarioNameOrSaveAsButton();
            }
        }

        #endregion

        #region AppState event handlers

        private void _Handle_AppState_CurrentZoneChanged(object sender, EventArgs e)
        {
            // Unsaved edits of either kind keep the page from reloading for the new zone.
            if (m_state.Value.ProgDirty || m_state.Value.TempDirty)
            {
                return;
            }

            Activity.RunOnUiThread(_RefreshUI);
        }

        #endregion

        #region OverriddenDoStart

        /// <summary>
        /// Runs on each start. It shows the energy tips only when the bundle asks for them and the
        /// program is not a cooling one, then subscribes to the database and zone-change events
        /// before the delay. A swipe onto the page drops copy mode and any unsaved edits; only a
        /// clean page enqueues a reload and refreshes from the database.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "")]
        protected override async void _DoStartFragment(Bundle bundle, bool swipeOccurred)
        {
            var isCoolingProg = _IsCoolingProg();

            var showEnergyTips = bundle.GetBoolean(BundleKeys.ShowEnergyTips, false);
            // The tips are never shown for a cooling program, whatever the bundle says.
            _ShowOrHideEnergyTips( (!isCoolingProg) && showEnergyTips );

            Database.EntityChanged += _Handle_Database_EntityAddedOrChanged;
            Database.EntityAdded += _Handle_Database_EntityAddedOrChanged;
            Database.EntityRemoved += _Handle_Database_EntityRemoved;

            AppState.Value.CurrentZoneChanged += _Handle_AppState_CurrentZoneChanged;

            // Hack to mitigate calls to GetView before the view hierarchy is setup
            await Task.Delay(500);

            // We're called from the PageFragment OnResume event. Even if the current page does not
            // contain dirty data, we still want to refresh the data because it may have been
            // dirtied from the current gateway events page
            if (swipeOccurred)
            {
                // Leaving and returning by swipe drops any copy in progress and any unsaved edits.
                m_copyManager.Reset(false);

                m_state.Value.ProgDirty = false;
                m_state.Value.TempDirty = false;

                var barManager = Activity as IBarManager;
                if (barManager != null)
                {
                    barManager.ShowDefaultBar();
                }
            }

            if (!m_state.Value.ProgDirty && !m_state.Value.TempDirty)
            {
                // Do we need to reload the time program from the field ?
                OperationQueue.Enqueue(new ReloadTimeProgAsyncOperation(AppState.Value.TakeSnapshot(), _ProgId(), CacheExpirationPolicy.Default, false));

                // Shows the cached database values at once, without waiting for the queued reload.
                _RefreshUI();
            }
        }

        /// <summary>
        /// Removes the same handlers _DoStartFragment added, so a stopped page no longer reacts to
        /// database or zone events.
        /// </summary>
        protected override void _DoStopFragment()
        {
            Database.EntityChanged -= _Handle_Database_EntityAddedOrChanged;
            Database.EntityAdded -= _Handle_Database_EntityAddedOrChanged;
            Database.EntityRemoved -= _Handle_Database_EntityRemoved;

            AppState.Value.CurrentZoneChanged -= _Handle_AppState_CurrentZoneChanged;
        }

        /// <summary>
        /// Tells the host that this page handles the ReloadPageData command in OnCommand.
        /// </summary>
        public override bool SupportsReloadData
        {
            get { return true; }
        }
        #endregion

        #region UI management

        /// <summary>
        /// If the host activity has no bar manager, no bar is shown and the call does nothing.
        /// </summary>
        private void _ShowSaveCancelBar(string saveText)
        {
            var barManager = Activity as IBarManager;
            if (barManager != null)
            {
                barManager.ShowSaveCancelBar(saveText);
            }
        }

        /// <summary>
        /// "Hiding" means switching the host back to its default bar.
        /// </summary>
        private void _HideSaveCancelBar()
        {
            var barManager = Activity as IBarManager;
            if (barManager != null)
            {
                barManager.ShowDefaultBar();
            }
        }

        #endregion

        #region OverridenSaveInstanceState

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // The dirty flags and temperatures are saved after the base state and are read back by
            // Load in _DoCreateView.
            m_state.Save(outState);
        }

        #endregion

        /// <summary>
        /// Rereads the program, the temperatures and the header from the database and redraws
        /// everything. The dirty flags are not checked here, so callers decide whether unsaved
        /// edits may be lost.
        /// </summary>
        private void _RefreshUI()
        {
            var plantData = Database.PlantData.Get(AppState.Value.CurrentGatewayId);
            var isCoolingProg = _IsCoolingProg();

            // Invisible rather than Gone, so the comfort label keeps its place in the layout.
            m_economyTextView.Visibility = isCoolingProg ? ViewStates.Invisible : ViewStates.Visible;

            m_timeProg = Database.TimeProgs.GetOrDefault(AppState.Value.CurrentGatewayId, _ProgId());
            // The CopyManager gets the new plan too, so later copies act on the program that is
            // now shown.
            m_copyManager.WeeklyPlan(m_timeProg.WeeklyPlan);

            var zoneData = Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);
            m_state.Value.ComfortTemp = (decimal)zoneData.ComfortTemp.Value;
            m_state.Value.EconomyTemp = (decimal)zoneData.EconomyTemp.Value;

            m_comfortTextView.Text = UIHelper.FormatTemperature(m_state.Value.ComfortTemp);
            m_economyTextView.Text = UIHelper.FormatTemperature(m_state.Value.EconomyTemp);

            _RefreshTimeProgHeader(plantData);
            _RefreshTimebars();
            _ShowMatchingScenarioNameOrSaveAsButton();
        }

        /// <summary>
        /// Works out which program to show. A valid LastUsedTimeProg saved on the plant wins and is
        /// mapped to the current zone; otherwise the plant mode's active program for that zone is
        /// used. A single snapshot keeps the gateway and zone consistent with each other.
        /// </summary>
        private eProgId _ProgId()
        {
            var appState  = AppState.Value.TakeSnapshot();
            var plant     = Database.Plants.Get(appState.CurrentGatewayId);

            if (plant.LastUsedTimeProg != EnumHelper<eTimeProgKind>.Invalid)
            {
                var progId = plant.LastUsedTimeProg.ToProgId(appState.CurrentZoneNumber);
                return progId;
            }

            var plantData = Database.PlantData.Get(appState.CurrentGatewayId);
            var progId2 = plantData.PlantMode.ActiveTimeProgForZone(appState.CurrentZoneNumber);

            return progId2;
        }

        /// <summary>
        /// In copy mode Save only applies the copy to the week and leaves the page dirty with the
        /// Save bar shown; a later Save sends it. Otherwise the program is sent to the gateway only
        /// when it has no blocking errors, it is reachable or demo mode is on, and the user has
        /// write access.
        /// </summary>
        private void _OnSaveCommand()
        {
            if ( m_copyManager.Copying )
            {
                m_state.Value.ProgDirty = true;

                _ShowSaveCancelBar( Resources.GetString(Resource.String.save) );

                m_copyManager.Apply();

                return;
            }

            // Any blocking error on the gateway makes the program read-only; the edits and dirty
            // flags are kept.
            var blockingError = Database.BlockingErrors.Where(AppState.Value.CurrentGatewayId).Any();
            if (blockingError)
            {
                MessageBox.Value.ShowWarning(Activity, Resources.GetString(Resource.String.dlgTimeProgReadOnly));
                return;
            }

            var hasInternetAccess = ConnectivityChecker.IsInternetReachable();
            if (!hasInternetAccess && !AppState.Value.DemoMode)
            {
                // operations that require a gateway roundtrip are pending, the gateway isn't reachable
                // and demo mode hasn't been activated
                MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.gatewayNotReachable));

                return;
            }
            else if (!AppState.Value.WriteAccess)
            {
                // operations that require a gateway roundtrip are pending, gateway is online, but
                // the user has no write access to it.
                MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.noInternetTimeProgFieldUpdate));
                return;
            }
            else
            {
                // write access/internet access confirmed...

                var res = AppState.Value.TakeSnapshot();
                // Only m_timeProg is sent; the edited temperatures are not part of this operation.
                var op = new SetTimeProgAsyncOperation(res, m_timeProg);
                OperationQueue.Enqueue(op);

            }

            // The flags are cleared only on the path that enqueued the operation; every early
            // return keeps them.
            m_state.Value.ProgDirty = false;
            m_state.Value.TempDirty = false;

            _HideSaveCancelBar();
        }

        /// <summary>
        /// Cancel first leaves copy mode if it is active. Otherwise, if there are unsaved edits, it
        /// asks for confirmation before reverting; with no edits it only restores the default bar.
        /// </summary>
        private void _OnCancelCommand()
        {
            if (m_copyManager.Copying)
            {
                m_copyManager.Reset(true);
            }
            else if (m_state.Value.ProgDirty || m_state.Value.TempDirty)
            {
                var title = Resources.GetString(Resource.String.dlgExitUnsavedTitle);
                var text = Resources.GetString(Resource.String.dlgExitTimeProgUnsaved);
                var actionText = Resources.GetString(Resource.String.dlgExitUnsavedActionOK);

                Action action = () =>
                {
                    m_state.Value.ProgDirty = false;
                    m_state.Value.TempDirty = false;

                    // Reverts to the stored program; if none is stored, it uses a new empty weekly
                    // plan for the current gateway and program id.
                    m_timeProg = Database.TimeProgs.TryGet(AppState.Value.CurrentGatewayId, _ProgId()) ?? new TimeProg{ GatewayId = AppState.Value.CurrentGatewayId, ProgId = _ProgId(), WeeklyPlan = new WeeklyPlan() };
                    m_copyManager.WeeklyPlan(m_timeProg.WeeklyPlan);
                    _RefreshTimebars();
                    _ShowMatchingScenarioNameOrSaveAsButton();

                    var zoneData = Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);

                    m_state.Value.EconomyTemp = (decimal) zoneData.EconomyTemp.Value;
                    m_state.Value.ComfortTemp = (decimal) zoneData.ComfortTemp.Value;

                    m_economyTextView.Text = UIHelper.FormatTemperature(m_state.Value.EconomyTemp);
                    m_comfortTextView.Text = UIHelper.FormatTemperature(m_state.Value.ComfortTemp);

                    _HideSaveCancelBar();
                };

                // The revert runs only if the user confirms; no action is passed for declining, so
                // the edits stay.
                MessageBox.Value.ShowConfirm(Activity, Resources.GetString(Resource.String.dlgConfirmActionTitle), action, null, title, text, actionText, false);

            }
            else
            {
               _HideSaveCancelBar();
            }
        }

        /// <summary>
        /// Returns true for the commands this page handles, so the host stops looking for another
        /// handler; other commands return false.
        /// </summary>
        bool IBarCommandHandler.OnCommand(eBarCommand command)
        {
            switch (command)
            {
                case eBarCommand.Save:
                    _OnSaveCommand();
                    return true;

                case eBarCommand.Cancel:
                    _OnCancelCommand();
                    return true;

                case eBarCommand.ReloadPageData:
                    // A reload is skipped if one is already queued, so repeated reload commands
                    // don't pile up operations.
                    var pendingReloadOps = OperationQueue.AnyPendingOperations(op => op.Id == eOperationId.ReloadTimeProg);

                    if (!pendingReloadOps)
                    {
                        // AlwaysExpired forces a new read, unlike the Default policy used when the
                        // page starts.
                        OperationQueue.Enqueue( new ReloadTimeProgAsyncOperation(AppState.Value.TakeSnapshot(), _ProgId(), CacheExpirationPolicy.AlwaysExpired, true) );
                    }

                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// When cooling is supported the mode appears as a switch button, otherwise as a plain
        /// label. Any program that is not a heating program is labeled as cooling.
        /// </summary>
        private void _RefreshTimeProgHeader(PlantData plantData)
        {
            var progId = _ProgId();

            if (plantData.PlantMode.IsCoolingSupported())
            {
                m_modeLabel.Visibility = ViewStates.Invisible;
                m_switchModeButton.Visibility = ViewStates.Visible;
            } else
            {
                m_modeLabel.Visibility = ViewStates.Visible;
                m_switchModeButton.Visibility = ViewStates.Invisible;
            }

            if (progId.IsHeatingProg())
            {
                m_modeLabel.Text = Resources.GetString(Resource.String.tabHeatingProg);

                m_switchModeButton.Text = Resources.GetString(Resource.String.tabHeatingProg);
            } else
            {
                m_modeLabel.Text = Resources.GetString(Resource.String.tabCoolingProg);

                m_switchModeButton.Text = Resources.GetString(Resource.String.tabCoolingProg);
            }
        }

        private void _Handle_SwitchMode_Click(object sender, EventArgs e)
        {
            // The dialog gets its own snapshot of the app state; the chosen kind comes back
            // through TimeProgSelected.
            var dialog = SelectTimeProgFragment.NewInstance( AppState.Value.TakeSnapshot() );
            dialog.TimeProgSelected += _Handle_SelectTimeProgFragment_TimeProgSelected;
            dialog.Show(SupportFragmentManager, "selectTimeProg");
        }

        /// <summary>
        /// Stores the chosen program kind on the plant, so _ProgId returns it from now on.
        /// _RefreshUI then replaces m_timeProg and the temperatures with database values whatever
        /// the dirty flags hold, and a reload for the new program id is queued.
        /// </summary>
        private void _Handle_SelectTimeProgFragment_TimeProgSelected(object sender, EventArgs<eTimeProgKind> eventArgs)
        {
            var plant = Database.Plants.Get(AppState.Value.CurrentGatewayId);

            plant.LastUsedTimeProg = eventArgs.Value;

            Database.Plants.AddOrUpdate(plant);

            _RefreshUI();

            var progId = plant.LastUsedTimeProg.ToProgId(AppState.Value.CurrentZoneNumber);

            OperationQueue.Enqueue( new ReloadTimeProgAsyncOperation(AppState.Value.TakeSnapshot(), progId, CacheExpirationPolicy.Default, false) );
        }

        /// <summary>
        /// On leaving copy mode the Save bar is shown, because the copy may have changed the week.
        /// </summary>
        private void _Handle_CopyManager_CopyEnded(object sender, EventArgs e)
        {
            _ShowSaveCancelBar( Resources.GetString(Resource.String.save) );

            m_scenariosBtn.Visibility = ViewStates.Visible;

            _ShowMatchingScenarioNameOrSaveAsButton();
        }

        /// <summary>
        /// During copy mode the scenarios button and the scenario name or save-as button are
        /// hidden, and the bar's save action is relabeled with the cancel text.
        /// </summary>
        private void _Handle_CopyManager_CopyStarted(object sender, EventArgs e)
        {
            MessageBox.Value.ShowToast(Activity, Resources.GetString(Resource.String.cpyModeTitle), true);

            m_scenariosBtn.Visibility = ViewStates.Invisible;

            _ShowSaveCancelBar( Resources.GetString(Resource.String.cancel) );

            FindViewById<Button>( Resource.Id.btnSaveAs).Visibility = ViewStates.Gone;
            FindViewById<TextView>( Resource.Id.txtSchedule).Visibility = ViewStates.Gone; 
        }

        /// <summary>
        /// Takes over a stored TimeProg only when it belongs to the current gateway and program id
        /// and the page has no unsaved program edit and no copy in progress. TempDirty does not
        /// block it, because temperatures are not part of the program.
        /// </summary>
        private void _Handle_Database_EntityAddedOrChanged(object sender, EventArgs<SQLite.Repos.IEntity> e)
        {
            var timeProgEntity = e.Value as TimeProg;
            if (timeProgEntity == null) return;

            if (m_state.Value.ProgDirty || m_copyManager.Copying)
            {
                // told not to override our values
                return;
            }

            var progId = _ProgId();

            if (timeProgEntity.GatewayId != AppState.Value.CurrentGatewayId) return;
            if (timeProgEntity.ProgId != progId) return;

            // The CopyManager is updated before m_timeProg, and both point at the stored entity's
            // plan from here on.
            m_copyManager.WeeklyPlan(timeProgEntity.WeeklyPlan);
            m_timeProg = timeProgEntity;

            Activity.RunOnUiThread(() =>
            {
                _RefreshTimebars();
                _ShowMatchingScenarioNameOrSaveAsButton();
            });
        }

        /// <summary>
        /// Any removal, such as a deleted scenario, can change which scenario matches, so the label
        /// is checked again.
        /// </summary>
        private void _Handle_Database_EntityRemoved(object sender, EventArgs<SQLite.Repos.IEntity> e)
        {
            _ShowMatchingScenarioNameOrSaveAsButton();
        }

        /// <summary>
        /// Explicit interface implementation that exposes the fragment's own Resources.
        /// </summary>
        Resources IWeekProgPageFragment.Resources => Resources;

        #region MyState

        // ReSharper disable once ClassNeverInstantiated.Local
        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "")]
        public class MyState
        {
            /// <summary>
            /// Set by day, scenario, copy and time-program edits; cleared by Save, a confirmed
            /// Cancel or a swipe back onto the page.
            /// </summary>
            public bool ProgDirty { get; set; }
            /// <summary>
            /// Set only by temperature edits; it blocks zone-change refreshes but not database
            /// program updates.
            /// </summary>
            public bool TempDirty { get; set; }

            /// <summary>
            /// Values currently shown in the labels, which may differ from the zone data while
            /// TempDirty is set.
            /// </summary>
            public decimal ComfortTemp { get; set; }
            public decimal EconomyTemp { get; set; }
        }
        #endregion
    }
}
