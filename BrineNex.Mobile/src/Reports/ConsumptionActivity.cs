/*
 * Shows the energy-consumption summary screen for the current gateway, in one of two layouts
 * chosen once in OnCreate. When metering is supported, the full layout adds an energy/currency
 * switch fragment, a pager of donut pages with tabs, a settings icon, a metering disclaimer and a
 * period spinner. Otherwise a reduced layout hides the donut and trend cards and keeps only the
 * tips and recommendations links. ConsumptionsViewModel holds the data, and m_bindingList pushes
 * its property changes to views and child fragments. Fragments register as switch or spinner
 * listeners and are given the current view mode or period at once and again on every change.
 * OnStart fetches data and starts listening to database events; OnStop stops listening.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using Google.Android.Material.Tabs;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using AndroidX.Fragment.App;
using Android.Content;
using SQLite.Repos;
using ActivityFlags = Android.Content.ActivityFlags;
using ViewStates = Android.Views.ViewStates;
using Bundle = Android.OS.Bundle;
using ViewPager = AndroidX.ViewPager.Widget.ViewPager;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using Android.Content.Res;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Reports
{
	/// <summary>
	/// MyState is the state type handed to the drawer base class and read back here as _State.
	/// </summary>
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConsumptionActivity : ActivityWithDrawerBase<ConsumptionActivity.MyState>, SwitchFragment.IEventHandler, UtilsLite.Patterns.Mvvm.IPropertyChangedListener, ISwitchObserver, ISpinnerObserver
    {
	    private readonly ConsumptionsViewModel m_model = new ConsumptionsViewModel();
	    /// <summary>
	    /// Being a set, a fragment registered twice is held only once and is notified once per
	    /// change.
	    /// </summary>
	    private readonly HashSet<ISwitchListener> m_switchListeners = new HashSet<ISwitchListener>();
	    private readonly HashSet<ISpinnerListener> m_spinnerListeners = new HashSet<ISpinnerListener>();
	    /// <summary>
	    /// Assigned in both init paths; OnStart and OnPropertyChanged use it, so they depend on
	    /// OnCreate having run first.
	    /// </summary>
	    private UIBindingList<ConsumptionsViewModel> m_bindingList;

	    /// <summary>
	    /// Supplies the unit text shown on the switch's energy label.
	    /// </summary>
	    public readonly Injectable<IGasTypeTextProvider> GasTypeTextProvider = new Injectable<IGasTypeTextProvider>();

	    /// <summary>
	    /// This and the view properties below call FindViewById on every access rather than caching
	    /// the view.
	    /// </summary>
	    public ViewGroup LytOverviewSwitch
        {
            get { return FindViewById<ViewGroup>(Resource.Id.lyt_overview_switch); }
        }

	    public ViewPager OverviewPager
        {
            get { return FindViewById<ViewPager>(Resource.Id.overview_pager); }
        }

	    public SwitchFragment OverSwitchFragment
	    {
		    // The fragment exists only after _StandardInit adds it under k_donutSwitch, so this is
		    // null in the reduced layout.
		    get { return (SwitchFragment) SupportFragmentManager.FindFragmentByTag(k_donutSwitch); }
        }
		
		public TextView TxtDonutTitle
        {
            get { return FindViewById<TextView>(Resource.Id.txt_donut_title); }
        }

	    public Button BtnReadMore
        {
            get { return FindViewById<Button>(Resource.Id.btn_read_more); }
        }

		public Spinner SpPeriods
        {
            get { return FindViewById<Spinner>(Resource.Id.sp_periods); }
        }

		public TextView TxtBoilerElectricity
        {
            get { return FindViewById<TextView>(Resource.Id.txt_boiler_electricity); }
        }

	    public ViewGroup LytSpacer
        {
            get { return FindViewById<ViewGroup>(Resource.Id.lyt_spacer); }
        }

	    public AndroidX.CardView.Widget.CardView CardDonut
        {
            get { return FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.card_donut); }
        }

	    public TabLayout TabDonutLayout
        {
            get { return FindViewById<TabLayout>(Resource.Id.tab_donut_layout); }
        }

        public override string ScreenName
        {
            get { return ScreenClassName.@_.Consumption; }
        }

        /// <summary>
        /// Tells the base class not to check blocking errors when this screen starts.
        /// </summary>
        protected override bool _CheckBlockingErrorsOnStart
        {
            get { return false; }
        }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.a_consumption);

            _SetToolbarWithDrawer();
            _SetAndShowToolbarTitle(GetString(Resource.String.con_trend_consumption_title));

            // Only a true result selects the full layout; any other result falls through to the
            // reduced one.
            if (PlantService.@_.IsMeteringSupported(AppState.@_.CurrentGatewayId) == true)
            {
			    _StandardInit();
    		}
            else
            {
                _ReducedInit();
            }
		}

	    private void _ReducedInit()
        {
            // Hiding the donut card also makes OnStart skip _UpdateSwitch, which would otherwise
            // use a switch fragment that was never added.
            CardDonut.Visibility = ViewStates.Gone;
            _IcoSettings.Visibility = ViewStates.Gone;
            FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.card_trend).VisibleOrGone(false);

            FindViewById<LinearLayout>(Resource.Id.lyt_tips).Click += (s, e) =>
            {
                ConsumptionTipsActivity.StartMe(this);
            };

            FindViewById<LinearLayout>(Resource.Id.lyt_recommendations).Click += (s, e) =>
            {
                ConsumptionProactiveSavingActivity.StartMe(this);
            };

            // Built with no bindings, but still needed because OnStart refreshes it and
            // OnPropertyChanged forwards changes through it.
            m_bindingList = m_model.BindingList(this);
            m_model.Refresh();
        }

	    private void _StandardInit()
        {
            // RunOnce guards the fragment add, so a recreated activity whose kept state has it set
            // does not add a second switch.
            if (_State.RunOnce == false)
            {
                FragmentTransaction f = SupportFragmentManager.BeginTransaction();

                // The tag lets OverSwitchFragment find the fragment later; Commit runs
                // asynchronously, so the lookup can still return null right after this.
                f.Add(LytOverviewSwitch.Id, SwitchFragment.NewIstance(false), k_donutSwitch);
                f.Commit();

                _State.RunOnce = true;
            }

            FindViewById<LinearLayout>(Resource.Id.lyt_trend).Click += (s, e) =>
            {
                ConsumptionTrendActivity.StartMe(this);
            };

            FindViewById<LinearLayout>(Resource.Id.lyt_tips).Click += (s, e) =>
            {
                ConsumptionTipsActivity.StartMe(this);
            };

            FindViewById<LinearLayout>(Resource.Id.lyt_recommendations).Click += (s, e) =>
            {
                ConsumptionProactiveSavingActivity.StartMe(this);
            };
			
			m_bindingList = m_model.BindingList(this);
			// Any DonutViewMode change re-pushes view modes to every registered switch listener.
			m_bindingList.Binding(x => x.DonutViewMode).ToUIElement(x => _NotifySwitchListeners()).Add();

			// The switch is inhibited exactly when the currency view is not allowed.
			m_bindingList.Binding(x => x.CanSwitchToCurrencyView).ToUIElement(_Handle_Switch_Inhibite).Add();

			// Captured by the closure below, so a repeated true value while the dialog is open
			// does not stack a second dialog; it is cleared once the dialog is closed and the
			// model told.
			bool ShowingExpCustomLog = false;
			m_bindingList.Binding(x => x.ShowExpCustomLog).ToUIElement((v) =>
			{
				if (!v || ShowingExpCustomLog)
					return;
				ShowingExpCustomLog = true;
				MessageBox.@_.ShowInfo(this, GetString(Resource.String.disclaimer_custom_message_title), GetString(Resource.String.disclaimer_custom_message_body), GetString(Resource.String.ok_dialog), () =>
				{
					m_model.CustomLogExpirationClosed.Execute();
					ShowingExpCustomLog = false;
				});
			}).Add();

			// Must run before the adapter is built, because the pages come from Energies.Value.
			m_model.Refresh();

            // Solar production gets no donut page; every other energy in the model's list does.
            OverviewPager.Adapter = new ConsumptionDonutFragment.PagerAdapter(SupportFragmentManager, m_model.Energies.Value.Where(x => x != eEnergy.ProducedSolar));

            // Each page change re-applies the switch labels for the newly shown energy.
            OverviewPager.PageSelected += _Handle_DonutPager_Click;

            TabDonutLayout.TabMode = TabLayout.ModeScrollable;

            _IcoSettings.Visibility = ViewStates.Visible;
            _IcoSettings.Click += (object sender, EventArgs args) =>
            {
                ConsumptionSettingsActivity.StartMe(this);
            };

            // Gives each tab a fixed content description from its title; any exception here is
            // ignored so the rest of the setup still runs.
            try
            {
                for (int i = 0; i < TabDonutLayout.TabCount; i++)
                {
                    var tabAt = TabDonutLayout.GetTabAt(i);

                    tabAt.SetContentDescription(eEnergyToContentDescription(tabAt.Text));
                }
            }
            catch (Exception)
            {
            }

            // Shown on every start of this layout until the user picks the do-not-show-again
            // button, whose callback reloads the default preference, sets the flag and saves it.
            if (Database.Value.Preferences.GetDefault().NeverShowMeteringDisclaimer == false)
            {
                MessageBox.@_.ShowDisclaimer(this, GetString(Resource.String.con_technical_disclaimer), GetString(Resource.String.con_meteringSensorOffDisclaimer2), GetString(Resource.String.ok_button), GetString(Resource.String.do_not_show_again_button), () =>
                    {
                        Preference x = Database.Value.Preferences.GetDefault();

                        x.NeverShowMeteringDisclaimer = true;

                        Database.Value.Preferences.AddOrUpdate(x);
                    });
            }

            // Removing before adding keeps exactly one subscription even if this path runs again
            // on the same spinner.
            SpPeriods.ItemSelected -= _Handle_SpPeriods_ItemSelected;
			SpPeriods.ItemSelected += _Handle_SpPeriods_ItemSelected;
		}

	    /// <summary>
	    /// Matches the tab text against localized titles read through the application context and
	    /// hands off to the enum overload; e.g. text equal to meter_energy_title yields "tab-gas",
	    /// and unmatched text yields an empty string.
	    /// </summary>
	    private string eEnergyToContentDescription(string title)
        {
            if (title == Android.App.Application.Context.Resources.GetString(Resource.String.meter_energy_title))
                return eEnergyToContentDescription(eEnergy.ConsumedGas);
            if (title == Android.App.Application.Context.Resources.GetString(Resource.String.meter_water_title))
                return eEnergyToContentDescription(eEnergy.ConsumedElectricity);
            if (title == Android.App.Application.Context.Resources.GetString(Resource.String.meter_solar_title))
                return eEnergyToContentDescription(eEnergy.ProducedSolar);
            if (title == Android.App.Application.Context.Resources.GetString(Resource.String.consumption_vmc_title))
                return eEnergyToContentDescription(eEnergy.VmcElectricity);
            return String.Empty;
        }

        /// <summary>
        /// Fixed identifier per energy; any other value yields an empty string.
        /// </summary>
        private string eEnergyToContentDescription(eEnergy eEnergy)
        {
            switch (eEnergy)
            {
                case eEnergy.ConsumedElectricity:
                    return "tab-elec";
                case eEnergy.ConsumedGas:
                    return "tab-gas";
                case eEnergy.ProducedSolar:
                    return "tab-solar";
                case eEnergy.VmcElectricity:
                    return "tab-vmc";
                default:
                    return String.Empty;
            }
        }

        private void _Handle_DonutPager_Click(object sender, ViewPager.PageSelectedEventArgs pageSelectedEventArgs)
        {
            // Keeps the current view mode but refreshes the labels, since the energy unit depends
            // on the page now shown.
            _UpdateSwitch(m_model.DonutViewMode.Value == eViewMode.Currency, k_donutSwitch);
        }

		/// <summary>
		/// The trend fragment gets the stacked-bar mode, while every other listener gets the donut
		/// mode.
		/// </summary>
		private void _NotifySwitchListeners()
		{
			foreach (var listener in m_switchListeners)
			{
				if (listener is ConsumptionTrendFragment)
					listener.SetViewMode(m_model.StackBarViewMode);
				else
					listener.SetViewMode(m_model.DonutViewMode.Value);
			}
		}

		/// <summary>
		/// Does nothing until the switch fragment exists.
		/// </summary>
		private void _Handle_Switch_Inhibite(bool value)
		{
			if (OverSwitchFragment == null) return;
			OverSwitchFragment.IsInhibited = !value;
		}

		private void _Handle_SpPeriods_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			_NotifySpinnerListeners();
		}

		/// <summary>
		/// The only switch tag handled; _UpdateSwitch and OnClick act only on this tag.
		/// </summary>
		private const string k_donutSwitch = "donutSwitch";

	    /// <summary>
	    /// Syncs the switch with a mode and writes it back to DonutViewMode, which through the
	    /// binding notifies switch listeners; settings fall back to Euro and liters when none are
	    /// stored for the gateway.
	    /// </summary>
	    private void _UpdateSwitch(bool isCurrency, string switchTag)
	    {
            // Both preconditions reduce to requiring switchTag to be exactly k_donutSwitch.
            Check.That<PreCondition>().WithId("200324110459").IsNotNullOrEmpty(switchTag)
                            .WithId("200324110518").IsTrue(switchTag == k_donutSwitch);

			var settings = Database.@_.ConsumptionSettings.TryGet(AppState.Value.CurrentGatewayId) ?? new ConsumptionSettings{Currency = eCurrency.Euro, GasEnergyUnit = eGasEnergyUnit.LITERS};

			var mode = isCurrency ? eViewMode.Currency : eViewMode.Energy;

			if (OverSwitchFragment.Tag == switchTag)
            {
                OverSwitchFragment.IsEditingEuro = isCurrency;
                OverSwitchFragment.SetCurrencyLabel(CurrencyHelper.GetCurrencySymbol(settings.Currency));

                // Solar and any non-gas energy are labelled in kWh; only gas uses the unit from
                // the saved settings, e.g. LITERS with no stored settings.
                if (m_model.Energies.Value[OverviewPager.CurrentItem] == eEnergy.ProducedSolar)
                    OverSwitchFragment.SetEnergyLabel(GasTypeTextProvider.@_.GasEnergyUnit(eGasEnergyUnit.kWh));
                else
                    if (m_model.Energies.Value[OverviewPager.CurrentItem] == eEnergy.ConsumedGas)
                    {
                    OverSwitchFragment.SetEnergyLabel(GasTypeTextProvider.@_.GasEnergyUnit( settings.GasEnergyUnit) );
                }
                else
                    OverSwitchFragment.SetEnergyLabel(GasTypeTextProvider.@_.GasEnergyUnit(eGasEnergyUnit.kWh));

                m_model.DonutViewMode.Value = mode;
            }
		}

        /// <summary>
        /// Asking for currency while it is not allowed opens the settings screen instead; on return
        /// the model is refreshed and currency is selected only if it has become allowed.
        /// </summary>
        void SwitchFragment.IEventHandler.OnClick(bool isCurrency, string switchTag)
        {
            if (isCurrency && m_model.CanSwitchToCurrencyView.Value == false)
            {
                Intent intent = new Intent(this, typeof(ConsumptionSettingsActivity));

                UtilsLite.Droid.ActivityHelper.MyStartActivityForResult(this, intent, (result, intentRes, argRes) =>
                    {
                            m_model.Refresh();

                            if (m_model.CanSwitchToCurrencyView.Value && switchTag == k_donutSwitch)
                                m_model.SwitchDonutMode.Execute(eViewMode.Currency);
                    });

                // Returns without changing the mode, so the switch stays as it was until the
                // settings result arrives.
                return;
            }

            eViewMode mode = isCurrency ? eViewMode.Currency : eViewMode.Energy;

			if (switchTag == k_donutSwitch)
                m_model.SwitchDonutMode.Execute(mode);
		}

		/// <summary>
		/// SingleTop with ClearTop reuses an existing instance of this screen and removes any
		/// activities above it.
		/// </summary>
		public static void StartMe(Context context)
		{
			var settingsScreen = new Intent(context, typeof(ConsumptionActivity));

			settingsScreen.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);

			context.StartActivity(settingsScreen);
		}

		/// <summary>
		/// Data fetch and database listening start before the UI refresh, and the switch is synced
		/// only when the donut card is visible, i.e. in the full layout.
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();

            m_model.FetchDataAsync();
			m_model.StartListeningDbEvents();
			m_bindingList.RefreshUI();

            if (CardDonut.Visibility == ViewStates.Visible)
                _UpdateSwitch(m_model.DonutViewMode.Value == eViewMode.Currency, k_donutSwitch);
		}

		protected override void OnStop()
		{
			base.OnStop();
			// Paired with StartListeningDbEvents in OnStart, so events are only handled while the
			// screen is started.
			m_model.StopListeningDbEvents();
		}

		public class MyState
		{
			/// <summary>
			/// Set once the switch fragment has been added, so _StandardInit adds it only once.
			/// </summary>
			public bool RunOnce { get; set; }
		}

		/// <summary>
		/// Changes may be raised off the UI thread, so propagation is moved onto it when needed.
		/// </summary>
		public void OnPropertyChanged(VwModel sender, string propertyName)
		{
			UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(this, () => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
		}

		/// <summary>
		/// The new listener is brought in line with the current mode right away, and the others are
		/// re-notified as well.
		/// </summary>
		public void Register(ISwitchListener fragment)
		{
			m_switchListeners.Add(fragment);
			_NotifySwitchListeners();
		}

		public void Unregister(ISwitchListener fragment)
		{
			m_switchListeners.Remove(fragment);
		}

		public void Register(ISpinnerListener fragment)
		{
			// A newly registered fragment receives the currently selected period immediately.
			m_spinnerListeners.Add(fragment);
			_NotifySpinnerListeners();
		}
		private void _NotifySpinnerListeners()
		{
			// Requires the spinner's adapter to hold SpinnerItem<eEnergyAccountPeriod> items and
			// to have a selection; the same period is sent to every listener.
			var eEnergyAccountPeriod = ((SpinnerItem<eEnergyAccountPeriod>)SpPeriods.SelectedItem).Value;
			foreach (var listener in m_spinnerListeners)
			{
				listener.SetEnergyPeriod(eEnergyAccountPeriod);
			}
		}

		public void Unregister(ISpinnerListener fragment)
		{
			// Removing a fragment that was never registered has no effect.
			m_spinnerListeners.Remove(fragment);
		}
    }
}
