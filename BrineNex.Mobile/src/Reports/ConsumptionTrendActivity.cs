/* http://stackoverflow.com/questions/13901730/android-support-tabs-fragments-with-swipe
 * http://www.truiton.com/2015/04/android-tabs-example-fragments-viewpager/
*/

using System;
using System.Collections.Generic;
using System.Text;

using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Google.Android.Material.Snackbar;
using Android.Content.PM;

using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Entities;

using BrineNex.Mobile.Infrastructure;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

using BrineNex.Mobile.Communications;

using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;


using BrineNex.Mobile.Presentation.Heating.Consumptions;

using ViewHelper = UtilsLite.Droid.ViewHelper;
using ActivityHelper = UtilsLite.Droid.ActivityHelper;
using UIBindingList = UtilsLite.Patterns.Mvvm.UIBindingList<BrineNex.Mobile.Presentation.Heating.Consumptions.ConsumptionsViewModel>;
using Application = Android.App.Application;

namespace BrineNex.Mobile.Reports
{
    /// <summary>
    /// Drives a consumption-trend screen with energy tabs over a ViewPager, one page per entry of
    /// the view model's Energies list, plus a switch fragment that toggles between currency and kWh
    /// views. OnCreate adds that fragment by tag, binds the ConsumptionsViewModel to the title text
    /// and to the registered switch listeners, refreshes the model and builds the pager adapter.
    /// Page changes swap the solar-unit panel against the switch and resync the switch labels.
    /// Switch clicks become SwitchStackBarMode commands; currency that the model does not yet allow
    /// opens ConsumptionSettingsActivity first. OnStart and OnStop pair up the model's database
    /// listening, and model changes reach the views on the UI thread through OnPropertyChanged.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConsumptionTrendActivity : FragmentActivityBase, SwitchFragment.IEventHandler, IPropertyChangedListener, ISwitchObserver
    {
        /// <summary>
        /// Each view property runs FindViewById on every access, so these views are only reachable
        /// after SetContentView in OnCreate.
        /// </summary>
        public ViewGroup LytTrendSwitch { get { return FindViewById<ViewGroup>(Resource.Id.lytTrendSwitch); } }
        public ViewPager TrendPager { get { return FindViewById<ViewPager>(Resource.Id.TrendPager); } }
        /// <summary>
        /// Found by the tag used when the fragment is added in OnCreate, so it is null until that
        /// transaction has been applied.
        /// </summary>
        public SwitchFragment TrendSwitchFragment { get { return (SwitchFragment)SupportFragmentManager.FindFragmentByTag(k_stackedBarsSwitch); } }

        public ViewGroup LytSolarUnit { get { return FindViewById<ViewGroup>(Resource.Id.lytSolarUnit); } }

        public TabLayout TabConsumptionTrendTabLayout { get { return FindViewById<TabLayout>(Resource.Id.tabConsumptionTrend); } }

        /// <summary>
        /// Its _ member turns a gas energy unit into the label text shown on the switch in
        /// _UpdateSwitch.
        /// </summary>
        public readonly Injectable<IGasTypeTextProvider> GasTypeTextProvider = new Injectable<IGasTypeTextProvider>();

        public TextView TxtStackBarTitle { get { return FindViewById<TextView>(Resource.Id.txtStackBarTitle); } }

        /// <summary>
        /// A HashSet, so registering the same listener twice keeps one entry and that listener is
        /// notified once per change.
        /// </summary>
        readonly HashSet<ISwitchListener> m_switchListeners = new HashSet<ISwitchListener>();
        readonly HashSet<ISpinnerListener> m_spinnerListeners = new HashSet<ISpinnerListener>();


        /// <summary>
        /// One model instance feeds the bindings, the pager adapter and the switch logic for the
        /// activity's whole lifetime.
        /// </summary>
        readonly ConsumptionsViewModel m_model = new ConsumptionsViewModel();

        /// <summary>
        /// Created in OnCreate; OnStart and OnPropertyChanged assume it already exists.
        /// </summary>
        UIBindingList m_bindingList;

        /// <summary>
        /// The same tag adds the fragment, finds it again, and comes back in switch callbacks,
        /// where only this value is acted on.
        /// </summary>
        const string k_stackedBarsSwitch = "stackedBarsSwitch";

        public static void StartMe(Context context)
        {
            Intent intent = new Intent(context, typeof(ConsumptionTrendActivity));
            // ClearTop finishes any activities stacked above an existing instance of this activity
            // in the task, instead of adding another copy on top.
            intent.AddFlags(ActivityFlags.ClearTop);
            context.StartActivity(intent);
        }


        // --------------------------------------------------------------------------------------
        #region OnCreate, OnStart, OnStop
        // --------------------------------------------------------------------------------------

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // xml
            SetContentView(Resource.Layout.rptConsumptionTrendActivity);
            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(GetString(Resource.String.ConsumptionTrend_Title));


            // 3 - add (on the fly) switch fragment
            FragmentTransaction t = SupportFragmentManager.BeginTransaction();
            // Adding with the tag is what lets TrendSwitchFragment look the fragment up later.
            t.Add(LytTrendSwitch.Id, SwitchFragment.NewIstance(false), k_stackedBarsSwitch);
            t.Commit();

            // ----------------------------------------
            // bindinglist creation
            // ----------------------------------------
            m_bindingList = VwModelHelper.BindingList(m_model, this);

            // ----------------------------------------
            // stackcolumnView title
            // ----------------------------------------
            m_bindingList.Binding<string>(x => x.StackColumnCardTitle)
                .ToUIElement(x => TxtStackBarTitle.Text = StringEx.FormatMe(GetString(Resource.String.ConsumptionTrend_Header_EnergyPlaceholder), x))
                .Add();
            // A change of view mode is fanned out to every registered switch listener, not to a
            // single view.
            m_bindingList.Binding<eViewMode>(x => x.StackBarViewMode)
                .ToUIElement(x => _NotifySwitchListeners())
                .Add();
            // ----------------------------------------
            // fetch request
            // ----------------------------------------
            m_model.Refresh();

            // Adding three Fragments to ViewPager
            TrendPager.Adapter = new ConsumptionTrendFragment.PagerAdapter(SupportFragmentManager, m_model.Energies.Value);
            // PageSelected keeps the switch area and its labels in step with the energy shown.
            TrendPager.PageSelected += _Handle_TrendPager_Click;

           
            // Scrollable mode lets the tabs scroll sideways instead of being squeezed to the
            // screen width.
            TabConsumptionTrendTabLayout.TabMode = TabLayout.ModeScrollable;


            // Any exception while labelling the tabs is caught and ignored, so the content
            // descriptions are best-effort and never stop OnCreate.
            try
            {
                
                for (int i = 0; i < TabConsumptionTrendTabLayout.TabCount; i++)
                {
                    var tab = TabConsumptionTrendTabLayout.GetTabAt(i);
                    // The description is found from the tab's visible title; a title matching none
                    // of the known tab strings gets an empty description.
                    tab.SetContentDescription(eEnergyToContentDescription(tab.Text));
                }
            }
            catch (Exception)
            {

            }


            
        }

        /// <summary>
        /// CurrentItem indexes the same Energies list given to the adapter, so page k is energy k.
        /// The solar page shows the solar-unit panel and hides the switch; every other page does
        /// the reverse. The switch labels are then resynced, keeping the current view mode.
        /// </summary>
        void _Handle_TrendPager_Click(object sender, EventArgs e)
        {
            ViewHelper.VisibleOrGone(LytSolarUnit, m_model.Energies.Value[TrendPager.CurrentItem] == eEnergy.ProducedSolar);
            ViewHelper.VisibleOrGone(LytTrendSwitch, m_model.Energies.Value[TrendPager.CurrentItem] != eEnergy.ProducedSolar);

            _UpdateSwitch(m_model.StackBarViewMode.Value == eViewMode.Currency, k_stackedBarsSwitch);
        }

        void _Handle_Switch_Inhibite(Boolean value)
        {
            // only if view is visible
            if (TrendSwitchFragment == null)
            {
                return;
            }

            // The flag is inverted, so passing true un-inhibits the switch.
            TrendSwitchFragment.IsInhibited = !value;
        }

        /// <summary>
        /// Pushes the currency symbol, the energy-unit label for the current page and the currency
        /// state into the switch fragment, then writes the matching view mode to the model.
        /// </summary>
        void _UpdateSwitch(Boolean isCurrency, string switchTag)
        {
            // Only the stacked-bars tag is accepted; any other tag fails the precondition.
            Check.That<PreCondition>()
                .WithId("200324110459").IsNotNullOrEmpty(switchTag)
                .WithId("200324110518").IsTrue(switchTag == k_stackedBarsSwitch);

            // Settings are looked up for the current gateway. With none stored, Euro and Smc are
            // used so the labels still have values.
            ConsumptionSettings settings = Database._.ConsumptionSettings.TryGet(AppState.Value.CurrentGatewayId);
            if (settings == null)
            {
                settings = new ConsumptionSettings { Currency = eCurrency.Euro, GasEnergyUnit = eGasEnergyUnit.Smc };
            }
            
            

            eViewMode newVimeMode = isCurrency ? eViewMode.Currency : eViewMode.KWh;

            // stack bars
            if (TrendSwitchFragment.Tag == switchTag)
            {
                TrendSwitchFragment.IsEditingEuro = isCurrency;
                TrendSwitchFragment.SetCurrencyLabel(CurrencyHelper.GetCurrencySymbol(settings.Currency));
                // Only the gas page uses the configured gas unit; solar and every other energy
                // always show kWh.
                if (m_model.Energies.Value[TrendPager.CurrentItem] == eEnergy.ProducedSolar)
                {
                    TrendSwitchFragment.SetEnergyLabel(GasTypeTextProvider._.GasEnergyUnit(eGasEnergyUnit.kWh));
                }
                else if (m_model.Energies.Value[TrendPager.CurrentItem] == eEnergy.ConsumedGas)
                {
                    TrendSwitchFragment.SetEnergyLabel(GasTypeTextProvider._.GasEnergyUnit(settings.GasEnergyUnit));
                }
                else
                {
                    TrendSwitchFragment.SetEnergyLabel(GasTypeTextProvider._.GasEnergyUnit(eGasEnergyUnit.kWh));
                }

                // The mode is written to the model rather than to the fragment, so the
                // StackBarViewMode binding from OnCreate drives the listener update when the model
                // reports the change.
                m_model.StackBarViewMode.Value = newVimeMode;
            }
        }
         #region switch listener

        /// <summary>
        /// When the model does not allow currency yet, the user is sent to the settings screen.
        /// Once it returns, whatever its result, the model is refreshed and currency mode is
        /// applied only if it is now allowed; otherwise the view mode stays as it was. The early
        /// return keeps currency from being applied before settings exist.
        /// </summary>
        void SwitchFragment.IEventHandler.OnClick(Boolean isCurrency, string switchTag)
        { 
            eViewMode newVimeMode = isCurrency ? eViewMode.Currency : eViewMode.KWh;

            if (isCurrency && !m_model.CanSwitchToCurrencyView)
            {
                Intent intent = new Intent(this, typeof(ConsumptionSettingsActivity));
                ActivityHelper.MyStartActivityForResult(this, intent, (result, intentRes, argRes) =>
                {
                    m_model.Refresh();

                    if (m_model.CanSwitchToCurrencyView && switchTag == k_stackedBarsSwitch)
                    {
                        // stackBars
                        m_model.SwitchStackBarMode.Execute(eViewMode.Currency);
                    }

                });
                return;
            }
            

            // Clicks from any other switch tag are ignored.
            if (switchTag == k_stackedBarsSwitch)
            {
                // stackBars
                m_model.SwitchStackBarMode.Execute(newVimeMode);
            }
        }

        #endregion

        protected override void OnStart()
        {
            base.OnStart();
            // The fetch is not awaited; its results arrive later through OnPropertyChanged.
            m_model.FetchDataAsync();
            // Paired with StopListeningDbEvents in OnStop, so database events are only followed
            // while the activity is visible.
            m_model.StartListeningDbEvents();
            // Pushes the model's current values to every bound view, covering changes made while
            // the activity was stopped.
            m_bindingList.RefreshUI();

            _UpdateSwitch(m_model.StackBarViewMode.Value == eViewMode.Currency, k_stackedBarsSwitch);
        }

        protected override void OnStop()
        {
            base.OnStop();
            m_model.StopListeningDbEvents();
        }

        /// <summary>
        /// ConsumptionTrendFragment listeners get the stacked-bar mode and every other listener
        /// type gets the donut mode. So with stacked bars in Currency and the donut in KWh, a trend
        /// fragment switches to currency while any other listener stays on kWh.
        /// </summary>
        void _NotifySwitchListeners()
        {
            foreach (ISwitchListener list in m_switchListeners)
            {
                if (list is ConsumptionTrendFragment)
                {
                    list.SetViewMode(m_model.StackBarViewMode.Value);
                }
                else 
                {
                    list.SetViewMode(m_model.DonutViewMode.Value);
                }
            }
        }

        #endregion OnCreate, OnStart, OnStop

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // Model changes may be raised off the UI thread, so propagation to the views is
            // marshalled onto it when needed.
            ActivityHelper.RunOnUiThreadIfRequired(this, () => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
        }

        /// <summary>
        /// After adding, all registered listeners, the new one included, are told the current
        /// modes, so a late listener starts in the right state.
        /// </summary>
        public void Register(ISwitchListener fragment)
        {
            m_switchListeners.Add(fragment);
            _NotifySwitchListeners();
        }

        public void Unregister(ISwitchListener fragment)
        {
            // Removing a listener that was never registered does nothing; no notification is sent.
            m_switchListeners.Remove(fragment);
        }

        /// <summary>
        /// Maps a localized tab title back to its energy by comparing it with the tab resource
        /// strings, so it only works while the tab text equals those strings exactly.
        /// </summary>
        string eEnergyToContentDescription(string title)
        {
            if (title == global::Android.App.Application.Context.Resources.GetString(Resource.String.ConsumptionTrend_ElectricityTab_Content))
            {
                return eEnergyToContentDescription(eEnergy.ConsumedElectricity);
            }

            if (title == global::Android.App.Application.Context.Resources.GetString(Resource.String.ConsumptionTrend_GasTab_Content))
            {
                return eEnergyToContentDescription(eEnergy.ConsumedGas);
            }
            if (title == global::Android.App.Application.Context.Resources.GetString(Resource.String.ConsumptionTrend_SolarTab_Content))
            {
                return eEnergyToContentDescription(eEnergy.ProducedSolar);
            }
            if (title == global::Android.App.Application.Context.Resources.GetString(Resource.String.ConsumptionTrend_VMCTab_Content))
            {
                return eEnergyToContentDescription(eEnergy.VmcElectricity);
            }
            return String.Empty;
        }

        /// <summary>
        /// Gives fixed, non-localized descriptions per energy; any other value gets an empty
        /// string.
        /// </summary>
        string eEnergyToContentDescription(eEnergy eEnergy)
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
                    return string.Empty;
                   
            }
        }
    }
}
