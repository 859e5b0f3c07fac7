/*
 * Shows one energy type's consumption as a donut chart with labelled values around it, and
 * configures the host ConsumptionActivity's period spinner, title and boiler electricity line.
 * NewIstance stores the energy in the fragment arguments, and OnCreateView reads it back to build
 * the DonutViewModel. OnViewCreated then sets up colours, the spinner adapter and bindings that
 * push model properties to the UI. When ChartData changes, _UpdateChart feeds quotas to the chart
 * and values to the labels, using default dictionaries while no data is available. OnStart and
 * OnStop pair database listening with observer registration on the host activity, and PagerAdapter
 * creates one fragment per energy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Reports
{
    /// <summary>
    /// The host activity registers this fragment as a switch and spinner listener in OnStart and
    /// removes it in OnStop. The activity must implement ISwitchObserver and ISpinnerObserver, or
    /// those casts throw.
    /// </summary>
    public class ConsumptionDonutFragment : FragmentBase, IPropertyChangedListener, ISwitchListener, ISpinnerListener
    {

        /// <summary>
        /// Bundle key under which NewIstance stores the energy and OnCreateView reads it back; both
        /// sides must use the same key.
        /// </summary>
        private static class IntentKeys
        {
            public const string Energy = "Energy";
        }

        /// <summary>
        /// Per-series colour and optional drawable resource id, used both for the chart segments
        /// and for the label text colour.
        /// </summary>
        private class DonutChartSettings
        {
            public Color Color { get; private set; }
            public int? Image { get; private set; }

            public DonutChartSettings(Color color, int? image = null)
            {
                Color = color;
                Image = image;
            }
        }

        /// <summary>
        /// Each of these properties looks the view up again on every access, so they only work once
        /// the fragment's view exists.
        /// </summary>
        public TextView TxtTopLeftVal { get { return View.FindViewById<TextView>(Resource.Id.TxtTopLeftVal); } }
        public TextView TxtTopLeftLabel { get { return View.FindViewById<TextView>(Resource.Id.TxtTopLeftLabel); } }
        public TextView TxtTopLeftUnit { get { return View.FindViewById<TextView>(Resource.Id.TxtTopLeftUnit); } }
        public TextView TxtTopRightVal { get { return View.FindViewById<TextView>(Resource.Id.TxtTopRightVal); } }
        public TextView TxtTopRightLabel { get { return View.FindViewById<TextView>(Resource.Id.TxtTopRightLabel); } }
        public TextView TxtTopRightUnit { get { return View.FindViewById<TextView>(Resource.Id.TxtTopRightUnit); } }
        public TextView TxtBottomRightVal { get { return View.FindViewById<TextView>(Resource.Id.TxtBottomRightVal); } }
        public TextView TxtBottomRightLabel { get { return View.FindViewById<TextView>(Resource.Id.TxtBottomRightLabel); } }
        public TextView TtBottomRightUnit { get { return View.FindViewById<TextView>(Resource.Id.TtBottomRightUnit); } }
        public TextView TxtCenterVal { get { return View.FindViewById<TextView>(Resource.Id.TxtCenterVal); } }
        public TextView txtCenterUnit { get { return View.FindViewById<TextView>(Resource.Id.txtCenterUnit); } }

        public ViewGroup LytTopLeft { get { return View.FindViewById<ViewGroup>(Resource.Id.LytTopLeft); } }
        public ViewGroup LytTopRight { get { return View.FindViewById<ViewGroup>(Resource.Id.LytTopRight); } }
        public ViewGroup LytBottomRight { get { return View.FindViewById<ViewGroup>(Resource.Id.LytBottomRight); } }



        private DonutChart _DonutChart { get { return View.FindViewById<DonutChart>(Resource.Id.ConsumptionDonutChart); } }

        /// <summary>
        /// Built in OnViewCreated with all three series. _SetDataset and _SetLabels index it
        /// directly, so a series missing here would throw KeyNotFoundException.
        /// </summary>
        private Dictionary<eChartSeries, DonutChartSettings> m_resources;
        private DonutViewModel m_model;
        private UIBindingList<DonutViewModel> m_bindingList;
        /// <summary>
        /// Holds the model's IsDataAvaible flag, which _UpdateChart checks to choose between real
        /// and default data.
        /// </summary>
        private bool m_isDataAvaible;

        /// <summary>
        /// Exposes the fragment's own Tag through the switch listener interface.
        /// </summary>
        string ISwitchListener.Tag { get { return base.Tag; } }

        /// <summary>
        /// Builds the view model from the energy stored in the arguments. Arguments must already be
        /// set, as NewIstance does, and m_model must exist before OnViewCreated binds to it.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            eEnergy energy = (eEnergy)Arguments.GetInt(IntentKeys.Energy);
            m_model = new DonutViewModel(energy);
            var view = inflater.Inflate(Resource.Layout.ConsumptionDonutFragment, container, false);
            return view;
        }

        public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The cast throws unless the host is a ConsumptionActivity.
            Reports.ConsumptionActivity activity = (ConsumptionActivity)Activity;


            // This map must be filled before the bindings below are added, because the ChartData
            // binding draws its segments with these settings.
            m_resources = new Dictionary<eChartSeries, DonutChartSettings>
            {
                { eChartSeries.OutdoorElectricity, new DonutChartSettings(DroidResourcesHelper.GetColor(Resource.Color.chart_spent_out_electricity, Activity.Theme), Resource.Drawable.donut_spent_out_electricity) },
                { eChartSeries.OutdoorGas, new DonutChartSettings(DroidResourcesHelper.GetColor(Resource.Color.chart_spent_out_gas, Activity.Theme), Resource.Drawable.donut_spent_out_gas) },
                { eChartSeries.Produced, new DonutChartSettings(DroidResourcesHelper.GetColor(Resource.Color.chart_generated, Activity.Theme), Resource.Drawable.donut_generated) }
            };

            // configure activity's PERIOD SELECTION (i.e. Available periods' spinner, when more than one period is available)
            bool hasMultiplePeriods = m_model.PeriodOptions().Count() > 1;
            activity.SpPeriods.VisibleOrGone(hasMultiplePeriods);
            activity.LytSpacer.VisibleOrGone(hasMultiplePeriods);
            activity.TxtDonutTitle.VisibleOrGone(!hasMultiplePeriods);
            // With a single period the spinner is hidden, and that period's text is shown as a
            // plain title instead.
            if (!hasMultiplePeriods)
            {
                activity.TxtDonutTitle.Text = m_model.PeriodOptions().FirstOrDefault().Value;
            }

            // Each period option becomes a spinner item holding the period key and its display
            // text.
            var adapterItems = m_model.PeriodOptions().Select(x => new SpinnerItem<eEnergyAccountPeriod>(x.Key, x.Value));
            var periodAdapter = new SimpleArrayAdapter(base.Activity, Resource.Layout.simple_spinner_item, adapterItems.ToList());
            periodAdapter.SetDropDownViewResource(Resource.Layout.simple_spinner_item);
            activity.SpPeriods.Adapter = periodAdapter;

            // bind ViewModel
            m_bindingList = m_model.BindingList(this);
            // Stores the flag that _UpdateChart reads; this binding is added before the ChartData
            // binding.
            m_bindingList
                .Binding(x=>x.IsDataAvaible)
                .ToUIElement(x=>
                {
                    m_isDataAvaible = x;
                })
                .Add();


            m_bindingList
                .Binding(x => x.ChartData)
                .ToUIElement(_UpdateChart)
                .Add();

            m_bindingList
                .Binding(x => x.Period)
                .ToUIElement(val =>
                {
                    // GetPosition returns -1 when no item matches, and whether the probe matches
                    // depends on how SpinnerItem compares items, since the probe carries
                    // placeholder text. The clamp then falls back to the first item.
                    int itemPosition = ((ArrayAdapter)activity.SpPeriods.Adapter).GetPosition(new SpinnerItem<eEnergyAccountPeriod>(val, "_"));
                    itemPosition = Math.Max(itemPosition, 0);
                    activity.SpPeriods.SetSelection(itemPosition);
                })
                .Add();

            m_bindingList
                .Binding(x=>x.BoilerElectricity)
                .ToUIElement(x=>
                {
                    // Formats the boiler electricity with the same helper as the chart and appends
                    // the kWh unit unless the view mode is Currency.
                    activity.TxtBoilerElectricity
                        .Text = base.Resources.GetString(Resource.String.heating_devices_meteringStatistics_boilerWidget_totalElectricityConsumption).FormatMe((FormatByViewMode(m_model.ViewMode.Value, x) + (m_model.ViewMode.Value == eViewMode.Currency ? "" : base.Resources.GetString(Resource.String.meter_kwh))));
                })
                .Add();

            m_bindingList
                .Binding(x=>x.BoilerElectricity.IsVisible)
                .ToUIElement(x=>
                {
                    LinearLayout.LayoutParams newLp;
                    activity.TxtBoilerElectricity.VisibleOrGone(x);
                    newLp = new LinearLayout.LayoutParams(activity.CardDonut.LayoutParameters);
                    double density = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
                    // Heights and margins are in dp and are scaled to pixels. With density 2.0 the
                    // card becomes 1080 px tall when the boiler line is shown and 1000 px
                    // otherwise, with 32 px side margins.
                    newLp.Height = (int)(x ? 540 * density : 500 * density);
                    newLp.SetMargins((int)(16 * density), 0, (int)(16 * density), 0);
                    activity.CardDonut.LayoutParameters = newLp;
                })
                .Add();
        }

        /// <summary>
        /// Sets the period on the model and then refreshes it, so the reload uses the new period.
        /// </summary>
        public void SetEnergyPeriod(eEnergyAccountPeriod energyAccountPeriod)
        {
            m_model.Period.Value = energyAccountPeriod;
            m_model.Refresh();
        }

        private void _UpdateChart(DonutData donutData)
        {
            // While no data is available, both dictionaries come from the defaults and donutData
            // is not read.
            var quotas = !m_isDataAvaible ? _GetDefaultQuotas() : donutData.Quotas;
            var values = !m_isDataAvaible ? _GetDefaultValues() : donutData.Values;
            
            _SetDataset(quotas);

            _SetLabels(values, m_model.Unit);
        }

        /// <summary>
        /// Gives zero for each series shown: Produced and OutdoorElectricity always, and OutdoorGas
        /// unless the energy is ConsumedElectricity. The centre total therefore reads zero.
        /// </summary>
        private Dictionary<eChartSeries, decimal> _GetDefaultValues()
        {
            var res = new Dictionary<eChartSeries, decimal> {
                { eChartSeries.Produced, decimal.Zero },
                { eChartSeries.OutdoorElectricity, decimal.Zero }
            };
            if (m_model.Energy != eEnergy.ConsumedElectricity)
                res.Add(eChartSeries.OutdoorGas, decimal.Zero);
            return res;
        }

        /// <summary>
        /// Gives Produced the whole ring (quota 1) and every other series zero, so an empty chart
        /// still draws one full segment in the Produced colour. The keys match _GetDefaultValues,
        /// so the labels and segments agree.
        /// </summary>
        private Dictionary<eChartSeries, decimal> _GetDefaultQuotas()
        {
            var res = new Dictionary<eChartSeries, decimal> {
                { eChartSeries.Produced, decimal.One },
                { eChartSeries.OutdoorElectricity, decimal.Zero }
            };
            if (m_model.Energy != eEnergy.ConsumedElectricity)
                res.Add(eChartSeries.OutdoorGas, decimal.Zero);
            return res;
        }

        /// <summary>
        /// Places labels according to which series are present. With Produced, OutdoorElectricity
        /// and OutdoorGas, Produced goes top-left, electricity top-right and gas bottom-right.
        /// Without Produced, electricity moves to top-left and the top-right group is hidden.
        /// </summary>
        private void _SetLabels(IDictionary<eChartSeries,decimal> donutDataValues, string unitLabel)
        {
            Func<decimal, string> formatMe = m_model.ViewMode.Value == eViewMode.AsPrice ? (Func<decimal, string>)(x => x.ToCurrencyRoundedString()) : x => x.ToKwhRoundedString();
            
            bool isGenerated = donutDataValues.ContainsKey(eChartSeries.Produced);



            
            // The electricity label takes the top-right slot only when Produced occupies the
            // top-left one.
            TextView txtTopLabel = isGenerated ? TxtTopRightLabel : TxtTopLeftLabel;
            TextView txtTopValue = isGenerated ? TxtTopRightVal : TxtTopLeftVal;
            TextView txtTopUnit = isGenerated ? TxtTopRightUnit : TxtTopLeftUnit;

            bool hasOutElectricity = donutDataValues.ContainsKey(eChartSeries.OutdoorElectricity);
            LytTopRight.Visible(hasOutElectricity && isGenerated);
            LytBottomRight.Visible(donutDataValues.ContainsKey(eChartSeries.OutdoorGas));

            // The centre shows the sum of all values; for example, 120, 30 and 50 give a total of
            // 200 in the current unit.
            var total = donutDataValues.Values.Sum();
            TxtCenterVal.Text = formatMe(total);
            txtCenterUnit.Text = unitLabel;
            if (isGenerated)
            {
                TxtTopLeftLabel.Text = base.Resources.GetString(Resource.String.heating_devices_meteringStatistics_generated);
                TxtTopLeftUnit.Text = unitLabel ?? "";
                TxtTopLeftVal.Text = formatMe(donutDataValues[eChartSeries.Produced]) ?? "";
                TxtTopLeftVal.SetTextColor(m_resources[eChartSeries.Produced].Color);
            }

            if (donutDataValues.ContainsKey(eChartSeries.OutdoorElectricity))
            {
                txtTopLabel.Text = base.Resources.GetString(Resource.String.heating_devices_meteringStatistics_electricity);
                txtTopUnit.Text = unitLabel ?? "";
                txtTopValue.Text = formatMe(donutDataValues[eChartSeries.OutdoorElectricity]) ?? "";
                txtTopValue.SetTextColor(m_resources[eChartSeries.OutdoorElectricity].Color);
            }

            if (donutDataValues.ContainsKey(eChartSeries.OutdoorGas))
            {
                TxtBottomRightLabel.Text = base.Resources.GetString(Resource.String.heating_devices_meteringStatistics_cookingWidget_gasConsumptionWidget_title);
                TtBottomRightUnit.Text = unitLabel ?? "";
                TxtBottomRightVal.Text = formatMe(donutDataValues[eChartSeries.OutdoorGas]) ?? "";
                TxtBottomRightVal.SetTextColor(m_resources[eChartSeries.OutdoorGas].Color);
            }
        }

        /// <summary>
        /// Builds a fresh dataset in the fixed order Produced, OutdoorElectricity, OutdoorGas,
        /// whatever the input's order, then replaces the chart's whole dataset.
        /// </summary>
        private void _SetDataset(IDictionary<eChartSeries, decimal> datas)
        {
            DonutDataset donutChartDataset = new DonutDataset();
            var datasAsDict = datas.ToDictionary(x => x.Key, x => x.Value);

            _ChartSeriesOrdered().Each(x =>
            {
                var resources = m_resources[x];
                decimal value;
                // When the series is absent, TryGetValue leaves value at zero.
                datasAsDict.TryGetValue(x, out value);
                donutChartDataset.StrokeWidth = 100.0f;
                if (!value.IsNullReference())
                {
                    // The quota is cast to float and passed as the segment's percent, with its
                    // colour and icon taken from m_resources.
                    donutChartDataset.Items.Add(new DonutDataItem(
                        percent: (float) value,
                        color: resources.Color,
                        icon: resources.Image));
                }
            });
            _DonutChart.Dataset = donutChartDataset;
        }

        private IEnumerable<eChartSeries> _ChartSeriesOrdered()
        {
            yield return eChartSeries.Produced;
            yield return eChartSeries.OutdoorElectricity;
            yield return eChartSeries.OutdoorGas;
        }

        /// <summary>
        /// Shared with the boiler electricity line, which appends a kWh unit outside currency mode.
        /// </summary>
        internal static string FormatByViewMode(eViewMode mode, decimal value)
        {
            if (mode == eViewMode.AsPrice)
                return value.ToCurrencyRoundedString();
            return value.ToKwhRoundedString();
        }

        /// <summary>
        /// Pager source with one donut fragment per energy. The sequence is copied to an array so
        /// that each position keeps its energy.
        /// </summary>
        public class PagerAdapter : AndroidX.Fragment.App.FragmentStatePagerAdapter
        {
            private readonly IList<eEnergy> m_energies;
            public PagerAdapter(FragmentManager supportFragmentManager, IEnumerable<eEnergy> energies) : base(supportFragmentManager)
            {
                m_energies = energies.ToArray();
            }

            public override AndroidX.Fragment.App.Fragment GetItem(int position)
            {
                // A new fragment is created for each requested position, and the energy travels in
                // its arguments.
                return NewIstance(m_energies[position]);
            }

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                eEnergy energy = m_energies[position];
                string title;
                // Only Ch, Dhw, All and Water have titles; any other energy throws
                // ArgumentOutOfRangeException.
                switch (energy)
                {
                        case eEnergy.Ch:
                            title = Android.App.Application.Context.Resources.GetString(Resource.String.consumptions_donut_label_ch);
                            break;
                        case eEnergy.Dhw:
                            title = Android.App.Application.Context.Resources.GetString(Resource.String.consumptions_donut_label_dhw);
                            break;
                        case eEnergy.All:
                            title = Android.App.Application.Context.Resources.GetString(Resource.String.consumptions_donut_label_all);
                            break;
                        case eEnergy.Water:
                            title = Android.App.Application.Context.Resources.GetString(Resource.String.consumptions_donut_label_water);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                }
                return new Java.Lang.String(title);
            }

            public override int Count { get{ return m_energies.Count; } }
        }

        /// <summary>
        /// Factory used by PagerAdapter. The energy is stored as an int and cast back in
        /// OnCreateView.
        /// </summary>
        private static AndroidX.Fragment.App.Fragment NewIstance(eEnergy energy)
        {
            var fragment = new ConsumptionDonutFragment();
            fragment.Arguments = new Android.OS.Bundle();
            fragment.Arguments.PutInt(IntentKeys.Energy, (int)energy);
            return fragment;
        }

        #region FragmentBase overrides
        public override void OnStart()
        {
            base.OnStart();
            // Database listening runs only between OnStart and OnStop. RefreshUI then pushes the
            // current model values, so the view reflects changes made while the fragment was
            // stopped.
            m_model.StartListeningDbEvents();
            m_bindingList.RefreshUI();

            ((ISwitchObserver)this.Activity).Register(this);

            ((ISpinnerObserver)this.Activity).Register(this);
        }

        /// <summary>
        /// Undoes each registration made in OnStart, so a stopped fragment gets no database events
        /// or activity callbacks.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            m_model.StopListeningDbEvents();

            ((ISwitchObserver)this.Activity).Unregister(this);

            ((ISpinnerObserver)this.Activity).Unregister(this);
        }

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // Model notifications may arrive off the UI thread, so their propagation to the bound
            // views is marshalled onto it.
            Activity.RunOnUiThreadIfRequired(() => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
        }
        #endregion

        /// <summary>
        /// Sets the view mode and refreshes the model. The mode decides both the formatter in
        /// _SetLabels and whether the boiler line gets a unit.
        /// </summary>
        public void SetViewMode(eViewMode viewMode)
        {
            m_model.ViewMode.Value = viewMode;
            m_model.Refresh();
        }
    }
}
