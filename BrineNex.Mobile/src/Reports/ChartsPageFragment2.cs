/*
 * Shows one of several kinds of energy chart as stacked bars in an Android fragment, with one plot
 * view per period (24 hours, 7 days, 30 days, 12 months) and only the current period's view
 * visible at a time. The injected ChartViewModel holds the active chart kind, the current period
 * and the labels and values to draw. _DoCreateView finds the views, fills the period and title
 * maps, builds the chart-kind popup menu and sets which view is visible. No bars are drawn there:
 * they are drawn when the page is reached by a swipe, when a plot is tapped, or when a chart kind
 * is picked from the menu. Each of those paths calls _SetPlotModel, _SetChartVisible and
 * _SetMaxValue in that order, so the command has run and the view model is refreshed before
 * visibility and the max label read CurrentPeriod.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using Android.OS;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Reports;
using BrineNex.Mobile.TimeProgramming;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.XamarinAndroid;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Reports {
    public class ChartsPageFragment2 : PageFragmentBase {
        const string k_energyUnit = " kWh";
        /// <summary>
        /// Progress bullet image for each period. It is refilled in _DoCreateView, and
        /// _SetChartVisible looks up every eSequencePeriod value here, so a period missing from
        /// this map throws KeyNotFoundException.
        /// </summary>
        readonly Dictionary<eSequencePeriod, ImageView> m_bulletMap = new Dictionary<eSequencePeriod, ImageView>(4);
        readonly Dictionary<eSequencePeriod, LinearLayout> m_chartMap = new Dictionary<eSequencePeriod, LinearLayout>(4);
        PlotView m_plotView24h;
        PlotView m_plotViewWeek;
        PlotView m_plotViewMonth;
        PlotView m_plotViewYear;
        TextView m_plotViewYearMaxValueLabel;
        TextView m_plotViewMonthMaxValueLabel;
        TextView m_plotViewWeekMaxValueLabel;
        TextView m_plotView24hMaxValueLabel;
        /// <summary>
        /// When set, the next tap on any plot view is consumed and the flag cleared, so that tap
        /// neither rotates the chart nor redraws it.
        /// </summary>
        bool m_swipingInProgress;
        /// <summary>
        /// Menu title for each chart kind. _CreatePopUpMenu indexes it for every supported kind, so
        /// it must be filled before the menu is built.
        /// </summary>
        readonly Dictionary<eChartKind, string> m_chartTitleMap = new Dictionary<eChartKind, string>(4);
        /// <summary>
        /// Bar colour for each sequence kind, shared by all instances. _SetPlotModel looks up every
        /// key of YValues here, so an unmapped kind throws. Heating kinds share one red, hot-water
        /// kinds share one blue, and Cool and Solar are both white.
        /// </summary>
        static readonly Dictionary<eSequenceKind, OxyColor> ms_seriesColorMap = new Dictionary<eSequenceKind, OxyColor>();
        /// <summary>
        /// Runs once per type, before the colour map is first used.
        /// </summary>
        static ChartsPageFragment2() {
            ms_seriesColorMap.Add(eSequenceKind.Ch, OxyColor.FromRgb(0xA0, 0x28, 0x2D));
            ms_seriesColorMap.Add(eSequenceKind.Dhw, OxyColor.FromRgb(0x40, 0x82, 0x99));
            ms_seriesColorMap.Add(eSequenceKind.Cool, OxyColor.FromRgb(0xff, 0xff, 0xff));
            ms_seriesColorMap.Add(eSequenceKind.Solar, OxyColor.FromRgb(0xff, 0xff, 0xff));
            ms_seriesColorMap.Add(eSequenceKind.ChHeatingPumpElec, OxyColor.FromRgb(0xA0, 0x28, 0x2D));
            ms_seriesColorMap.Add(eSequenceKind.ChBoilerGas, OxyColor.FromRgb(0xA0, 0x28, 0x2D));
            ms_seriesColorMap.Add(eSequenceKind.DhwHeatingPumpElec, OxyColor.FromRgb(0x40, 0x82, 0x99));
            ms_seriesColorMap.Add(eSequenceKind.DhwBoilerGas, OxyColor.FromRgb(0x40, 0x82, 0x99));
        }
        /// <summary>
        /// Source of every chart value. It must be injected before the view is created, because
        /// _DoCreateView already reads SupportedChartKinds.
        /// </summary>
        [Inject]
        public IChartViewModel ChartViewModel { get; set; }

        [Inject]
        public IDatabase Database {
            get; set;
        }

        [Inject]
        public IClock Clock { get; set; }

        TextView m_textView;
        PopupMenu m_menu;
        bool m_coolingSupported;
        Button m_switchModeButton;
        TextView m_modeLabel;

        /// <summary>
        /// Clearing the three maps first lets the view be created more than once, since
        /// Dictionary.Add throws on a key that is already present.
        /// </summary>
        protected override View _DoCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            m_bulletMap.Clear();
            m_chartMap.Clear();
            m_chartTitleMap.Clear();
            m_chartTitleMap.Add(eChartKind.Metering, Resources.GetText(Resource.String.charts_mode_repartition));
            m_chartTitleMap.Add(eChartKind.Solar, Resources.GetText(Resource.String.charts_mode_vsDifference));
            m_chartTitleMap.Add(eChartKind.HybridElectric, Resources.GetText(Resource.String.charts_mode_scaldabile));
            m_chartTitleMap.Add(eChartKind.HybridGas, Resources.GetText(Resource.String.charts_mode_thermal_cycles));

            RootView = inflater.Inflate(Resource.Layout.ChartsFragmentLayout2, container, false);

            _FixAndroidBugs();

            m_switchModeButton = FindViewById<Button>(Resource.Id.charts_mode_selectCombo_spinner);
            m_switchModeButton.Click += _Handle_SwitchModeButton_Click;
            // Every view creation resets the active chart to the first supported kind. First()
            // throws InvalidOperationException if no kind is supported.
            ChartViewModel.ActiveChart = ChartViewModel.SupportedChartKinds.First();
            m_modeLabel = FindViewById<TextView>(Resource.Id.charts_mode_label);
            m_switchModeButton.Text = _GetLabelForCurrentTab();
            m_modeLabel.Text = _GetLabelForCurrentTab();

            // With two or more kinds, the button that opens the menu is shown. With a single kind,
            // only the plain label is shown. Invisible keeps the hidden control's space in the
            // layout.
            if (ChartViewModel.SupportedChartKinds.Count() > 1) {
                m_switchModeButton.Visibility = ViewStates.Visible;
                m_modeLabel.Visibility = ViewStates.Invisible;
            } else {
                m_switchModeButton.Visibility = ViewStates.Invisible;
                m_modeLabel.Visibility = ViewStates.Visible;
            }

            m_textView = FindViewById<TextView>(Resource.Id.charts_mode_textView);

            m_plotView24h = FindViewById<PlotView>(Resource.Id.plotview_24h);
            m_plotView24h.Click += _Handle_PlotView_Click;
            m_plotViewWeek = FindViewById<PlotView>(Resource.Id.plotview_week);
            m_plotViewWeek.Click += _Handle_PlotView_Click;
            m_plotViewMonth = FindViewById<PlotView>(Resource.Id.plotview_month);
            m_plotViewMonth.Click += _Handle_PlotView_Click;
            m_plotViewYear = FindViewById<PlotView>(Resource.Id.plotview_year);
            m_plotViewYear.Click += _Handle_PlotView_Click;

            // These keys must cover every eSequencePeriod value, because _SetChartVisible iterates
            // all of them.
            m_chartMap.Add(eSequencePeriod.Last12Months, FindViewById<LinearLayout>(Resource.Id.chart_plotview_year_scrollview));
            m_chartMap.Add(eSequencePeriod.Last30Days, FindViewById<LinearLayout>(Resource.Id.chart_plotview_month_scrollview));
            m_chartMap.Add(eSequencePeriod.Last7Days, FindViewById<LinearLayout>(Resource.Id.chart_plotview_week_scrollview));
            m_chartMap.Add(eSequencePeriod.Last24Hours, FindViewById<LinearLayout>(Resource.Id.chart_plotview_24_scrollview));

            m_bulletMap.Add(eSequencePeriod.Last12Months, FindViewById<ImageView>(Resource.Id.chart_progress_bullet0));
            m_bulletMap.Add(eSequencePeriod.Last30Days, FindViewById<ImageView>(Resource.Id.chart_progress_bullet1));
            m_bulletMap.Add(eSequencePeriod.Last7Days, FindViewById<ImageView>(Resource.Id.chart_progress_bullet2));
            m_bulletMap.Add(eSequencePeriod.Last24Hours, FindViewById<ImageView>(Resource.Id.chart_progress_bullet3));

            FindViewById<ImageView>(Resource.Id.charts_info_imageView).Click += _Handle_ButtonInfo_Click;
            m_plotViewYearMaxValueLabel = FindViewById<TextView>(Resource.Id.plotviewYear_maxValue_label);
            m_plotViewMonthMaxValueLabel = FindViewById<TextView>(Resource.Id.plotviewMonth_maxValue_label);
            m_plotViewWeekMaxValueLabel = FindViewById<TextView>(Resource.Id.plotviewWeek_maxValue_label);
            m_plotView24hMaxValueLabel = FindViewById<TextView>(Resource.Id.plotview24h_maxValue_label);

            // The cooling legend and its separator appear only if the plant mode of the current
            // gateway supports cooling. Gone also removes their space.
            m_coolingSupported = PlantModeHelper.IsCoolingSupported(Database.PlantData.Get(AppState.Value.CurrentGatewayId).PlantMode);
            if (m_coolingSupported) {
                FindViewById<View>(Resource.Id.charts_layout_separatorLine).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.charts_legend_cooling).Visibility = ViewStates.Visible;
            } else {
                FindViewById<View>(Resource.Id.charts_layout_separatorLine).Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.charts_legend_cooling).Visibility = ViewStates.Gone;
            }
            FindViewById<Button>(Resource.Id.charts_details_button).Click += delegate {
                Activity.StartActivity(typeof(EnergyConsumpionActivity));
            };

            // The menu is anchored to m_textView and takes its titles from m_chartTitleMap, so
            // both must be set before this call.
            _CreatePopUpMenu();

            FontManager.Current.SetTypefaceRecursive(RootView);
            // Shows only the layout of the view model's current period. Its plot has no model yet.
            _SetChartVisible();

            return RootView;
        }

        /// <summary>
        /// Returns the same texts as m_chartTitleMap, and throws for a kind that has no case here.
        /// </summary>
        string _GetLabelForCurrentTab() {
            switch (ChartViewModel.ActiveChart) {
                case eChartKind.Metering:
                    return Resources.GetText(Resource.String.charts_mode_repartition);
                case eChartKind.Solar:
                    return Resources.GetText(Resource.String.charts_mode_vsDifference);
                case eChartKind.HybridElectric:
                    return Resources.GetText(Resource.String.charts_mode_scaldabile);
                case eChartKind.HybridGas:
                    return Resources.GetText(Resource.String.charts_mode_thermal_cycles);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Does work only when the page is reached by a swipe. Unless the disclaimer was turned
        /// off, it shows a confirm box whose OK action saves NeverShowMeteringDisclaimer. It then
        /// waits 500 ms and draws the current period without rotating.
        /// </summary>
        protected override async void _DoStartFragment(Bundle bundle, bool swipeOccurred) {
            if (swipeOccurred) {
                Action performAfterConfirmOK = null;
                var preference = Database.Preferences.GetDefault();
                if (!preference.NeverShowMeteringDisclaimer) {
                    // The preference object is captured, so OK updates and stores the same
                    // instance that was read.
                    performAfterConfirmOK =
                        delegate {
                            preference.NeverShowMeteringDisclaimer = true;
                            Database.Preferences.AddOrUpdate(preference);
                        };
                    var message = Resources.GetString(Resource.String.message_bullet_info);
                    MessageBox.Value.ShowConfirm(Activity, message, performAfterConfirmOK, null,
                        Resources.GetString(Resource.String.goto_setup_caption_confirm),
                        Resources.GetString(Resource.String.message_leave), Resources.GetString(Resource.String.message_stay),
                        true);
                }
                await Task.Delay(500);

                _SetPlotModel(false);
                _SetChartVisible();
                _SetMaxValue();
            }
        }

        protected override void _DoStopFragment() {}

        /// <summary>
        /// Loops over every period. The current one gets its layout Visible and the enabled bullet;
        /// all others get Gone and the disabled bullet.
        /// </summary>
        void _SetChartVisible() {
            foreach (eSequencePeriod period in EnumHelper<eSequencePeriod>.Values) {
                LinearLayout layout = m_chartMap[period];
                ImageView bullet = m_bulletMap[period];

                bool visible = period == ChartViewModel.CurrentPeriod;

                layout.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;

                if (visible) {
                    bullet.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.charts_progress_bullet_enabled));
                } else {
                    bullet.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.charts_progress_bullet_disabled));
                }
            }
        }

        /// <summary>
        /// Only on SDK levels up to Honeycomb does this swap the backgrounds of two radio buttons
        /// to drawables found by name. Later levels return at once.
        /// </summary>
        void _FixAndroidBugs() {
            if (Build.VERSION.SdkInt > BuildVersionCodes.Honeycomb) {
                return;
            }
            FindViewById<RadioButton>(Resource.Id.charts_maintenance_radioButton).SetBackgroundResource(Resources.GetIdentifier
                    ("rb_graph_left_bugfixed", "drawable", Activity.PackageName));
            FindViewById<RadioButton>(Resource.Id.charts_efficiency_radioButton).SetBackgroundResource(Resources.GetIdentifier
                    ("rb_graph_right_bugfixed", "drawable", Activity.PackageName));
        }

        /// <summary>
        /// Builds a new plot model for the period. chartTapped true runs RotateChart, and false
        /// runs SetCurrentPeriod with the period already current. After Refresh, the X labels,
        /// left/right labels and bars are filled from the view model.
        /// </summary>
        void _SetPlotModel(bool chartTapped) {
            // Colours with alpha 0x01 are almost transparent, and alpha 0 is fully transparent, so
            // only the bars are seen on the page's own background.
            var model = new PlotModel {
                IsLegendVisible = false,
                Background = OxyColor.FromArgb(0x01, 0x00, 0x00, 0x00),
				PlotAreaBorderColor = OxyColor.FromArgb(0x00, 0x00, 0x00, 0x00),
                PlotType = PlotType.XY,
                TextColor = OxyColor.FromRgb(0xff, 0xff, 0xff),
                PlotMargins = new OxyThickness(0.0, 0.0, 0.0, 0.0),
                Padding = new OxyThickness(0.0, 0.0, 0.0, 0.0),
                PlotAreaBackground = OxyColor.FromArgb(0x01, 0x00, 0x00, 0x00),
                TitleColor = OxyColor.FromArgb(0x01, 0x00, 0x00, 0x00)
            };
            // The category axis is hidden; the X labels are written into separate TextViews below
            // instead.
            var categoryAxisX = new CategoryAxis {
                IsAxisVisible = false,
                IsZoomEnabled = false,
                IsPanEnabled = false
            };
            model.Axes.Add(categoryAxisX);
            // AbsoluteMinimum 0 keeps vertical panning from going below zero. Zoom stays off.
            var linearAxisY = new LinearAxis {
                IsAxisVisible = false,
                AbsoluteMinimum = 0,
                MinimumPadding = 0,
                IsZoomEnabled = false,
                IsPanEnabled = true,
                TextColor = OxyColor.FromRgb(0, 0xff, 0),
                MajorGridlineColor = OxyColor.FromArgb(0x01, 0x00, 0x00, 0x00)
            };
            model.Axes.Add(linearAxisY);

            var viewModel = ChartViewModel;
            // The command must run before Refresh, and both before XLabels, YValues or
            // CurrentPeriod are read, so the data matches the period being drawn.
            if (chartTapped) {
                viewModel.Commands[eChartCmdId.RotateChart].Execute(CancellationToken.None);
            } else {
                viewModel.Commands[eChartCmdId.SetCurrentPeriod].Execute(CancellationToken.None, viewModel.CurrentPeriod);
            }
            viewModel.Refresh();

            int i = 0;
            // Label i goes to the TextView whose id ResourceHelper.ChartLabelViewId gives for
            // index i and the current period, e.g. the third label uses index 2.
            foreach (string label in viewModel.XLabels) {
                FindViewById<TextView>(ResourceHelper.ChartLabelViewId(i, viewModel.CurrentPeriod)).Text = label;
                ++i;
            }

            // Only the current period's plot view gets the new model. The week view has no left
            // and right labels to set.
            switch (viewModel.CurrentPeriod) {
                case eSequencePeriod.Last24Hours:
                    m_plotView24h.Model = model;
                    FindViewById<TextView>(Resource.Id.plotview24h_leftLabel).Text = viewModel.LeftLabel;
                    FindViewById<TextView>(Resource.Id.plotview24h_rightLabel).Text = viewModel.RightLabel;
                    break;
                case eSequencePeriod.Last7Days:
                    m_plotViewWeek.Model = model;
                    break;
                case eSequencePeriod.Last30Days:
                    m_plotViewMonth.Model = model;
                    FindViewById<TextView>(Resource.Id.plotviewMonth_leftLabel).Text = viewModel.LeftLabel;
                    FindViewById<TextView>(Resource.Id.plotviewMonth_rightLabel).Text = viewModel.RightLabel;
                    break;
                case eSequencePeriod.Last12Months:
                    m_plotViewYear.Model = model;
                    FindViewById<TextView>(Resource.Id.plotviewYear_leftLabel).Text = viewModel.LeftLabel;
                    FindViewById<TextView>(Resource.Id.plotviewYear_rightLabel).Text = viewModel.RightLabel;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // With no Y values, the plot keeps only its axes and the gap width stays at its
            // default. Returning here also avoids First() on an empty key set.
            if (viewModel.YValues.Count == 0) {
                return;
            }

            // Keys are added in descending order, and IsStacked piles the series for the same
            // category into one bar, so this order sets the order of the stack.
            foreach (var entry in viewModel.YValues.OrderByDescending(x => x.Key)) {
                OxyColor color = ms_seriesColorMap[entry.Key];
                var series = new BarSeries {
                    Title = entry.Key.ToString(),
                    FillColor = color,
                    StrokeColor = color,
                    Background = OxyColor.FromArgb(0x01, 0x00, 0x00, 0x00),
                    IsStacked = true
                };
                foreach (decimal value in entry.Value) {
                    // Each decimal becomes one bar item, in the order of the values, which puts it
                    // at the matching category index.
                    series.Items.Add(new BarItem((double)value));
                }
                model.Series.Add(series);
            }

            // The gap width comes from the first series' length: 7 bars give 12, 12 bars give 7.5
            // and 15 bars give 6. Any other count leaves the axis default.
            int count = viewModel.YValues[viewModel.YValues.Keys.First()].Count;
            switch (count) {
                case 7:
                    categoryAxisX.GapWidth = 12;
                    break;
                case 12:
                    categoryAxisX.GapWidth = 7.5;
                    break;
                case 15:
                    categoryAxisX.GapWidth = 6;
                    break;
            }
        }

        /// <summary>
        /// Refreshes the view model again, then writes YMax plus " kWh" into the label of the
        /// current period, e.g. a YMax of 42 shows "42 kWh".
        /// </summary>
        void _SetMaxValue() {
            ChartViewModel.Refresh();
            var yMaxValue = ChartViewModel.YMax + k_energyUnit;
            switch (ChartViewModel.CurrentPeriod) {
                case eSequencePeriod.Last24Hours:
                    m_plotView24hMaxValueLabel.Text = yMaxValue;
                    break;
                case eSequencePeriod.Last7Days:
                    m_plotViewWeekMaxValueLabel.Text = yMaxValue;
                    break;
                case eSequencePeriod.Last30Days:
                    m_plotViewMonthMaxValueLabel.Text = yMaxValue;
                    break;
                case eSequencePeriod.Last12Months:
                    m_plotViewYearMaxValueLabel.Text = yMaxValue;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        void _Handle_ButtonInfo_Click(object sender, EventArgs e) {
            string message = Resources.GetString(Resource.String.message_bullet_info);
            MessageBox.Value.ShowInfo(Activity, message);
        }

        /// <summary>
        /// A tap on any of the four plot views rotates the chart through the view model, then
        /// redraws, updates visibility and updates the max label.
        /// </summary>
        void _Handle_PlotView_Click(object sender, EventArgs e) {
            if (m_swipingInProgress) {
                m_swipingInProgress = false;
                return;
            }
            _SetPlotModel(true);
            _SetChartVisible();
            _SetMaxValue();
        }

        /// <summary>
        /// Menu item ids are the integer values of the chart kinds, so the active kind's item is
        /// found by id and checked before the menu opens.
        /// </summary>
        void _Handle_SwitchModeButton_Click(object sender, EventArgs e) {
            var item = m_menu.Menu.FindItem((int)ChartViewModel.ActiveChart);
            item.SetChecked(true);
            m_menu.Show();
        }

        /// <summary>
        /// The menu is inflated and then cleared, so it holds only one item per supported kind, in
        /// group 0, with the kind's integer value as the id. SetGroupCheckable with exclusive true
        /// lets only one item be checked at a time.
        /// </summary>
        void _CreatePopUpMenu() {
            m_menu = new PopupMenu(Context, m_textView);
            m_menu.Inflate(Resource.Menu.charts_mode_menu);
            m_menu.Menu.Clear();
            foreach (var supportedPeriod in ChartViewModel.SupportedChartKinds) {
                m_menu.Menu.Add(0, (int)supportedPeriod, 0, m_chartTitleMap[supportedPeriod]);
            }
            m_menu.Menu.SetGroupCheckable(0, true, true);
            // Turns the item id back into the chart kind, copies the item's title to both the
            // button and the label, then redraws.
            m_menu.MenuItemClick += (s1, arg1) => {
                ChartViewModel.ActiveChart = (eChartKind)arg1.Item.ItemId;
                m_switchModeButton.Text = (arg1.Item.TitleFormatted).ToString();
                m_modeLabel.Text = (arg1.Item.TitleFormatted).ToString();
                _UpdateChart();
            };
        }

        /// <summary>
        /// Solar shows the second plot container, hides the legend and makes the bullets Invisible,
        /// keeping their space. The other three kinds do the reverse. Any other kind throws before
        /// anything is redrawn.
        /// </summary>
        void _UpdateChart() {
            switch (ChartViewModel.ActiveChart) {
                case eChartKind.Metering:
                case eChartKind.HybridElectric:
                case eChartKind.HybridGas:
                    FindViewById<LinearLayout>(Resource.Id.charts_plotViewContainer_2_layout).Visibility = ViewStates.Gone;
                    FindViewById<LinearLayout>(Resource.Id.charts_legend).Visibility = ViewStates.Visible;
                    FindViewById<LinearLayout>(Resource.Id.charts_progress_bullets_layout).Visibility = ViewStates.Visible;
                    break;
                case eChartKind.Solar:
                    FindViewById<LinearLayout>(Resource.Id.charts_plotViewContainer_2_layout).Visibility = ViewStates.Visible;
                    FindViewById<LinearLayout>(Resource.Id.charts_legend).Visibility = ViewStates.Gone;
                    FindViewById<LinearLayout>(Resource.Id.charts_progress_bullets_layout).Visibility = ViewStates.Invisible;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Redraws the current period without rotating, so switching chart kind keeps the
            // period on screen.
            _SetPlotModel(false);
            _SetChartVisible();
            _SetMaxValue();
        }
    }
}
