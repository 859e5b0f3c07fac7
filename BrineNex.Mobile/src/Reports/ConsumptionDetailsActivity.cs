/*
 * Shows the stacked-column trend for one energy kind, which StartMe passes as an intent extra,
 * with a period spinner, previous and next arrows and a switch between energy and currency values.
 * OnCreate fills the spinner, creates a StackedColumnsViewModel for that energy and binds its view
 * mode, chart label and command states to the views, then adds the trend and switch fragments
 * once. OnStart and OnStop start and stop the model's database listening. OnPropertyChanged hands
 * model changes to the binding list on the UI thread. Switch clicks change the chart mode and save
 * the preference, opening the settings screen when currency cannot yet be shown. Pois and
 * AwaitReady give tutorial code screen points once layout is done.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using BrineNex.Mobile.Presentation.Tutorials;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using Check = UtilsLite.Diagnostics.Check;

#endregion

namespace BrineNex.Mobile.Reports
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Landscape)]
    public class ConsumptionDetailsActivity : FragmentActivityBase<ConsumptionDetailsActivity.MyState>, ISwitchObserver, IPropertyChangedListener, SwitchFragment.IEventHandler, ITutorialSubjectEx, IStackedColumnsViewModelHolder
    {
        /// <summary>
        /// Holds the extra key that StartMe writes the energy under and _Energy reads back.
        /// </summary>
        public static class IntentKeys
        {
            public static string Energy => "Energy";
        }

        public override string ScreenName => ScreenClassName.@_.ConsumptionDetails;
        /// <summary>
        /// Period-to-label map, filled in OnCreate and turned into spinner items.
        /// </summary>
        private readonly Dictionary<eChartPeriod, string> m_chartPeriodsMap = new Dictionary<eChartPeriod, string>();
        public StackedColumnsViewModel Model { get; private set; }
        /// <summary>
        /// Listeners that child fragments add through Register and remove through Unregister.
        /// </summary>
        private readonly HashSet<ISwitchListener> m_stackBarFragments = new HashSet<ISwitchListener>();
        /// <summary>
        /// Created from the model in OnCreate; OnStart calls RefreshUI on it and OnPropertyChanged
        /// feeds it model changes.
        /// </summary>
        private UIBindingList<StackedColumnsViewModel> m_bindingList;
        public readonly Injectable<IGasTypeTextProvider> GasTypeTextProvider = new Injectable<IGasTypeTextProvider>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Cleared first, because Dictionary.Add throws on a duplicate key if the map is filled
            // a second time.
            m_chartPeriodsMap.Clear();
            m_chartPeriodsMap.Add(eChartPeriod.Day, GetString(Resource.String._7_Days));
            m_chartPeriodsMap.Add(eChartPeriod.Month, GetString(Resource.String.onemonth));
            m_chartPeriodsMap.Add(eChartPeriod.Year, GetString(Resource.String.oneyear));

            // Must come before any view property below, since each one calls FindViewById on every
            // access and finds nothing until the layout is set.
            SetContentView(Resource.Layout.ConsumptionDetails);
            var namesMap = m_chartPeriodsMap
                .Select(x => new SpinnerItem<eChartPeriod>(x.Key, x.Value));

            var dataAdapter = new SimpleArrayAdapter(this, Resource.Layout.spinner_entry_2, namesMap.ToList());

            dataAdapter.SetDropDownViewResource(Resource.Layout.spinner_entry_2);
            SpPeriods.Adapter = dataAdapter;
            // Day is preselected to match the Day period the model is created with.
            SpPeriods.SelectedValue(eChartPeriod.Day);

            _SetToolbarAsActionBar(true);

            Model = new StackedColumnsViewModel(_Energy, eChartPeriod.Day);

            m_bindingList = Model.BindingList(this);

            // A view-mode change calls _Handle_Switch, which moves the trend fragment between
            // currency and energy values.
            m_bindingList.Binding(x => x.ViewMode).ToUIElement(_Handle_Switch).Add();
            m_bindingList.Binding(x => x.ChartLabel).ToUIElement(x => TxtPeriod.Text = x).Add();
            m_bindingList.Binding(x => x.GoPrevious.Enabled).ToUIElement(x => ImgLeft.Enabled = x).Add();
            m_bindingList.Binding(x => x.GoNext.Enabled).ToUIElement(x => ImgRight.Enabled = x).Add();

            _SetActionBarTitle();

            // Runs before the visibility and Refresh steps; the fragments are only added the first
            // time, as the RunOnce flag in the state records.
            _InitializeConsumptionTrenFragment();

            // Solar shows the unit layout and hides the currency switch; every other energy does
            // the opposite.
            LytSolarUnit.VisibleOrGone(_Energy == eEnergy.ProducedSolar);
            LytTrendSwitch.VisibleOrGone(_Energy != eEnergy.ProducedSolar);

            Model.Refresh();
            // Handlers are attached last, after the model and fragments they call into have been
            // set up.
            SpPeriods.ItemSelected += _Handle_SpPeriods_ItemSelected;
            ImgLeft.Click += _Handle_ImgLeft_Click;
            ImgRight.Click += _Handle_ImgRight_Click;
        }

        /// <summary>
        /// Refreshes labels and UI, then reapplies the switch from the model's current ViewMode so
        /// the chart and switch agree on each start.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            _UpdateSwitchLabel();
            Model.StartListeningDbEvents();
            m_bindingList.RefreshUI();
            _Handle_Switch_Click(Model.ViewMode.Value == eViewMode.Currency);
        }

        /// <summary>
        /// Pairs with StartListeningDbEvents in OnStart, so listening only happens between start
        /// and stop.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            Model.StopListeningDbEvents();
        }

        protected override bool _IgnoreOperationFailed => true;

        protected override bool _CheckBlockingErrorsOnStart => false;

        /// <summary>
        /// Read from the intent on each access; a missing extra gives 0, which is cast through byte
        /// to eEnergy.
        /// </summary>
        private eEnergy _Energy => (eEnergy) (byte) Intent.GetIntExtra(IntentKeys.Energy, 0);

        /// <summary>
        /// Applies the mode to the chart and switch first, then stores it as
        /// ShowConsumptionsAsCurrency in the default preferences.
        /// </summary>
        private void _ManageSwitchAndPreference(bool editingEuro)
        {
            _Handle_Switch_Click(editingEuro);

            var pref = Database.Value.Preferences.GetDefault();
            pref.ShowConsumptionsAsCurrency = editingEuro;
            Database.Value.Preferences.AddOrUpdate(pref);
        }

        /// <summary>
        /// The currency label comes from the current gateway's settings. The energy label is
        /// kilowatts for solar and for every energy except gas; gas uses the unit set in those
        /// settings.
        /// </summary>
        private void _UpdateSwitchLabel()
        {
            var settings = Database.@_.ConsumptionSettings.GetOrDefault(AppState.Value.CurrentGatewayId);

            TrendSwitchFragment.SetCurrencyLabel(CurrencyHelper.GetCurrencySymbol(settings.Currency));

            if (_Energy == eEnergy.ProducedSolar)
                TrendSwitchFragment.SetEnergyLabel(GasTypeTextProvider.@_.GasEnergyUnit(eGasEnergyUnit.Kilowatts));
            else if (Model.Energy == eEnergy.ConsumedGas)
                TrendSwitchFragment.SetEnergyLabel(GasTypeTextProvider.@_.GasEnergyUnit(settings.GasEnergyUnit));
            else
                TrendSwitchFragment.SetEnergyLabel(GasTypeTextProvider.@_.GasEnergyUnit(eGasEnergyUnit.Kilowatts));
        }

        /// <summary>
        /// The tags given here must match the ones the TrendSwitchFragment and
        /// ComsumptionTrendFragment properties search for, or those properties return null.
        /// </summary>
        private void _InitializeConsumptionTrenFragment()
        {
            if (!_State.RunOnce)
            {
                _State.RunOnce = true;

                var tran = SupportFragmentManager.BeginTransaction();

                //Add Stacked Column
                tran.Add(LytStackBarContainer.Id, ConsumptionTrendFragment.NewIstance(_Energy, true), "ComsumptionTrendFragment");
                //Add Switch
                tran.Add(LytTrendSwitch.Id, SwitchFragment.NewIstance(false), "SwitchFragment");

                tran.Commit();
            }
        }

        /// <summary>
        /// Picks the title resource for the energy; any energy not listed throws
        /// ArgumentOutOfRangeException, which aborts OnCreate.
        /// </summary>
        private void _SetActionBarTitle()
        {
            switch (_Energy)
            {
                case eEnergy.ConsumedGas:
                    _SetActionBarTitle(GetString(Resource.String.gasconsumption));
                    break;
                case eEnergy.ConsumedElectricity:
                    _SetActionBarTitle(GetString(Resource.String.electricityconsumption));
                    break;
                case eEnergy.ProducedSolar:
                    _SetActionBarTitle(GetString(Resource.String.water_consumption));
                    break;
                case eEnergy.VmcElectricity:
                    _SetActionBarTitle(GetString(Resource.String.heatrecovery));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Moves the chart forward through the model's command; the arrow's Enabled state is bound
        /// to that command in OnCreate.
        /// </summary>
        private void _Handle_ImgRight_Click(object sender, EventArgs e)
        {
            Model.GoNext.Execute();
        }

        private void _Handle_ImgLeft_Click(object sender, EventArgs e)
        {
            Model.GoPrevious.Execute();
        }

        /// <summary>
        /// The selected period goes straight to the trend fragment rather than to the model.
        /// </summary>
        private void _Handle_SpPeriods_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            ComsumptionTrendFragment.SwitchPeriod(((SpinnerItem<eChartPeriod>) SpPeriods.SelectedItem).Value);
        }

        /// <summary>
        /// Only the Currency view mode makes the fragment show currency; any other mode shows
        /// energy.
        /// </summary>
        private void _Handle_Switch(eViewMode viewMode)
        {
            var editingEuro = viewMode == eViewMode.Currency;

            ComsumptionTrendFragment.SwitchMode(editingEuro);
        }

        /// <summary>
        /// With no stored settings for the gateway, it falls back to Euro and Joules for the label.
        /// The chart follows the editingEuro argument, while the switch's IsEditingEuro follows
        /// Model.ViewMode.
        /// </summary>
        private void _Handle_Switch_Click(bool editingEuro)
        {
            var settings = Database.@_.ConsumptionSettings.TryGet(AppState.Value.CurrentGatewayId);
            if (settings == null)
            {
                settings = new ConsumptionSettings {Currency = eCurrency.Euro, GasEnergyUnit = eGasEnergyUnit.Joules};
            }

            ComsumptionTrendFragment.SwitchMode(editingEuro);
            TrendSwitchFragment.IsEditingEuro = Model.ViewMode.Value == eViewMode.Currency;
            TrendSwitchFragment.SetCurrencyLabel(CurrencyHelper.GetCurrencySymbol(settings.Currency));
        }

        /// <summary>
        /// Applies the current view mode right away, so a fragment that registers late still shows
        /// the active mode.
        /// </summary>
        public void Register(ISwitchListener fragment)
        {
            m_stackBarFragments.Add(fragment);

            _Handle_Switch((eViewMode) Model.ViewMode);
        }

        public void Unregister(ISwitchListener fragment)
        {
            m_stackBarFragments.Remove(fragment);
        }

        /// <summary>
        /// Choosing energy always succeeds. Choosing currency switches only if the model allows it;
        /// otherwise the settings activity opens, and on return the model is refreshed and currency
        /// is applied only if it is now allowed.
        /// </summary>
        void SwitchFragment.IEventHandler.OnClick(bool isCurrency, string switchTag)
        {
            if (isCurrency == false)
            {
                _ManageSwitchAndPreference(false);
                return;
            }

            if (Model.CanSwitchToCurrencyView)
            {
                _ManageSwitchAndPreference(true);
                return;
            }

            var intent = new Intent(this, typeof(ConsumptionSettingsActivity));
            this.MyStartActivityForResult(intent, (result, intentRes, argRes) =>
            {
                Model.Refresh();
                if (Model.CanSwitchToCurrencyView)
                {
                    _ManageSwitchAndPreference(true);
                }
            });
        }

        /// <summary>
        /// These look the view up on each access; they return null before SetContentView.
        /// </summary>
        public ViewGroup LytStackBarContainer => FindViewById<ViewGroup>(Resource.Id.lyt_stackBarContainer);
        public ViewGroup LytTrendSwitch => FindViewById<ViewGroup>(Resource.Id.lyt_trend_switch);
        public Spinner SpPeriods => FindViewById<Spinner>(Resource.Id.sp_period);
        public TextView TxtPeriod => FindViewById<TextView>(Resource.Id.txtPeriod);
        public ImageView ImgRight => FindViewById<ImageView>(Resource.Id.img_right);
        public ImageView ImgLeft => FindViewById<ImageView>(Resource.Id.img_left);
        public ViewGroup LytSolarUnit => FindViewById<ViewGroup>(Resource.Id.lytSolarUnit);
        /// <summary>
        /// Looked up by tag on each access; the cast gives null when the tag is absent or the
        /// fragment has another type.
        /// </summary>
        public SwitchFragment TrendSwitchFragment => SupportFragmentManager.FindFragmentByTag("SwitchFragment") as SwitchFragment;
        public ConsumptionTrendFragment ComsumptionTrendFragment => SupportFragmentManager.FindFragmentByTag("ComsumptionTrendFragment") as ConsumptionTrendFragment;

        /// <summary>
        /// Forwarded to the model and to the trend fragment only when that fragment implements
        /// ITutorialLifeCycle.
        /// </summary>
        public void EnterTutorialMode()
        {
            this.Model.EnterTutorialMode();
            (ComsumptionTrendFragment as ITutorialLifeCycle)?.EnterTutorialMode();
        }

        public void ExitTutorialMode()
        {
            this.Model.ExitTutorialMode();
            (ComsumptionTrendFragment as ITutorialLifeCycle)?.ExitTutorialMode();
        }

        /// <summary>
        /// Builds screen points for tutorial markers from each view's on-screen origin plus its
        /// size. For example, TxtPeriod at (100, 40) with height 30 gives Dates at (100, 70), its
        /// bottom-left corner. Points from the fragment are merged in, and Add throws if a key
        /// repeats.
        /// </summary>
        public Dictionary<ePoi, Coords> Pois()
        {
            var map = new Dictionary<ePoi, Coords>();
            var location = new int[2];

            //Dates
            TxtPeriod.GetLocationOnScreen(location);
            int x = location[0];
            int y = location[1] + TxtPeriod.Height;
            map.Add(ePoi.Dates, new Coords(x, y));

            //Left arrow
            ImgLeft.GetLocationOnScreen(location);
            // The left arrow's point is its bottom-right corner, while the right arrow's point is
            // its bottom-left corner.
            x = location[0] + ImgLeft.Width;
            y = location[1] + ImgLeft.Height;
            map.Add(ePoi.ConsLeftArrow, new Coords(x, y));

            //Right arrow
            ImgRight.GetLocationOnScreen(location);
            x = location[0];
            y = location[1] + ImgRight.Height;
            map.Add(ePoi.ConsRightArrow, new Coords(x, y));

            //Currency Label
            LytTrendSwitch.GetLocationOnScreen(location);
            x = location[0];
            y = location[1] + LytTrendSwitch.Height;
            map.Add(ePoi.ConsEnergyOrCurrency, new Coords(x, y));

            //Currency switch
            x = location[0] + LytTrendSwitch.Width;
            y = location[1];
            map.Add(ePoi.ConsCurrencySwitch, new Coords(x, y));

            //Period Spinner
            SpPeriods.GetLocationOnScreen(location);
            x = location[0];
            y = location[1] + SpPeriods.Height;
            map.Add(ePoi.ConsPeriodSpinner, new Coords(x, y));

            //Period Spinner switch
            x = location[0] + SpPeriods.Width;
            y = location[1];
            map.Add(ePoi.ConsPeriodSwitch, new Coords(x, y));

            //TrendChart pois
            foreach ((ePoi poi, Coords coords) in this.ComsumptionTrendFragment?.Pois() ?? new Dictionary<ePoi, Coords>())
            {
                map.Add(poi, coords);
            }

            return map;
        }

        /// <summary>
        /// Returns at once if the switch container already has an on-screen position; otherwise it
        /// waits on layout callbacks until one reports ready, then removes the listener.
        /// </summary>
        public async Task AwaitReady()
        {
            var listener = new LayoutListener(this);

            if (listener.IsReady())
            {
                return;
            }

            Check.That<Assertion>().WithId("201019114057").IsNotNull(this.LytTrendSwitch.ViewTreeObserver);
            this.LytTrendSwitch.ViewTreeObserver.AddOnGlobalLayoutListener(listener);
            await listener.Task;
            this.LytTrendSwitch.ViewTreeObserver.RemoveOnGlobalLayoutListener(listener);
        }

        /// <summary>
        /// Model changes can arrive on any thread, so binding updates are moved to the UI thread
        /// before they touch views.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            this.RunOnUiThreadIfRequired(() =>
            {
                m_bindingList.PropagateModelChangesToUI(sender, propertyName);
            });
        }

        /// <summary>
        /// Stores the energy as an int extra, which _Energy reads back through a byte cast.
        /// </summary>
        public static void StartMe(Context context, eEnergy energy)
        {
            var intent = new Intent(context, typeof(ConsumptionDetailsActivity));
            intent.PutExtra(IntentKeys.Energy, (int) energy);

            context.StartActivity(intent);
        }

        /// <summary>
        /// Global-layout listener whose Task completes the first time the switch container has a
        /// position.
        /// </summary>
        private class LayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
        {
            private readonly ConsumptionDetailsActivity m_activity;
            private TaskCompletionSource<int> m_tcs = new TaskCompletionSource<int>();

            public LayoutListener(ConsumptionDetailsActivity activity)
            {
                m_activity = activity;
            }

            public void OnGlobalLayout()
            {
                if (this.IsReady())
                {
                    // TrySetResult ignores later layout passes once the task has completed.
                    m_tcs.TrySetResult(0);
                }
            }

            public bool IsReady()
            {
                var location = new int[2];
                m_activity.LytTrendSwitch.GetLocationOnScreen(location);
                // Ready only when both coordinates are nonzero, so a container whose left or top
                // edge sits at 0 counts as not laid out.
                return location[0] != 0 && location[1] != 0;
            }

            public Task Task => m_tcs.Task;
        }

        /// <summary>
        /// State kept by the base class as _State; RunOnce stops the fragments from being added a
        /// second time.
        /// </summary>
        public class MyState
        {
            public bool RunOnce { get; set; }
        }
    }
}
