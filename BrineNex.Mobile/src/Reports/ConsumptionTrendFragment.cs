/*
 * Shows one energy type's consumption as a stacked bar chart in a fragment, with an optional
 * dashed temperature line, driven by a StackedColumnsViewModel. NewIstance puts the energy and a
 * hide-read-more flag into the arguments bundle. OnCreateView takes the model from the host
 * activity or creates one, and OnViewCreated binds the model's ChartData and ViewMode to
 * _ChartDataBind. _ChartDataBind rebuilds bars, line, legend and axes from the colour, label and
 * gradient maps that _ChartInit fills, so _ChartInit must run before any binding fires. OnStart
 * and OnStop pair the model's database listening with registration on the activity's switch
 * observer. Tapping a bar shows a custom toast tooltip, and m_toastIsShown blocks further tooltips
 * for about a second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using AndroidX.Fragment.App;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using Java.Util;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;
using MikePhil.Charting.Highlight;
using MikePhil.Charting.Interfaces.Datasets;
using MikePhil.Charting.Listener;
using MikePhil.Charting.Model;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using Color = Android.Graphics.Color;

namespace BrineNex.Mobile.Reports
{
    public class ConsumptionTrendFragment: FragmentBase,
                                           IPropertyChangedListener,
                                           ISwitchListener,
                                           IOnChartValueSelectedListenerSupport,
                                           ITutorialSubject
    {
        /// <summary>
        /// Keys of the arguments bundle: NewIstance writes both values and the Energy and
        /// HideReadMore properties read them back.
        /// </summary>
        private static class BoundleKeys
        {
            public const string Energy = "Energy";
            public static string HideReadMore = "HideReadMore";
        }
        /// <summary>
        /// Formats the X axis from Labels by index. Negative indexes and indexes past the end
        /// produce an empty label. On a YAxis the value is shown as a temperature, as it is: the
        /// right axis bounds and the line are already converted for plants that use the US
        /// measurement system.
        /// </summary>
        private class MyXLabelFormatter: ValueFormatter
        {
            /// <summary>
            /// Example on the X axis: with 12 labels, value 2 gives Labels[2], and 1.7 truncates to
            /// Labels[1]. The -0.45 padding that _ChartDataBind adds at the left edge falls in the
            /// negative branch and gets no label.
            /// </summary>
            public override string GetAxisLabel( float value , AxisBase axis )
            {
                if( value < 0 )
                {
                    return string.Empty;
                }
                if(axis is XAxis)
                {
                    if( value >= Labels.Count )
                    {
                        return string.Empty;
                    }
                    return Labels[ (int) value ];
                }
                if( axis is YAxis )
                {
                    double temperature = value;
                    return TemperatureFormatter.FormatTemperature( temperature , 1 , "°" );
                }
                return value.ToString();
            }
            /// <summary>
            /// Holds only a default capacity; _ChartDataBind always replaces it with the current
            /// data's XLabels.
            /// </summary>
            public IList<string> Labels { get; set; } = new List< string >( 12 );
        }

        /// <summary>
        /// Supplies one ConsumptionTrendFragment per energy in the given order, each created with
        /// the read-more button visible.
        /// </summary>
        public class PagerAdapter : FragmentStatePagerAdapter
        {
            private readonly IList< eEnergy > m_energies;

            public PagerAdapter( FragmentManager supportFragmentManager , IEnumerable< eEnergy > energies ) 
               : base( supportFragmentManager )
            {
                // Copied to an array so Count and the position lookups keep working on one fixed
                // sequence.
                m_energies = energies.ToArray();
            }
            public override int Count => m_energies.Count;

            public override AndroidX.Fragment.App.Fragment GetItem( int position )
            {
                return NewIstance( m_energies[ position ] , false );
            }
            public override Java.Lang.ICharSequence GetPageTitleFormatted( int position )
            {
                var  energy = m_energies[ position ];
                string title;
                switch( energy )
                {
                    case eEnergy.ConsumedElectricity :
                        title = Android.App.Application.Context.Resources.GetString( Resource.String.ElectricityConsumption );
                        break;
                    case eEnergy.ConsumedGas :
                        title = Android.App.Application.Context.Resources.GetString( Resource.String.GasConsumption  );
                        break;
                    case eEnergy.Oil :
                        title = Android.App.Application.Context.Resources.GetString( Resource.String.OilConsumption  );
                        break;
                    case eEnergy.Pellet :
                        title = Android.App.Application.Context.Resources.GetString( Resource.String.PelletConsumption  );
                        break;
                    default:
                        // Only the four energies listed have a title; any other value in the list
                        // makes the pager throw when it asks for this page's title.
                        throw new ArgumentOutOfRangeException( );
                }
                return new Java.Lang.String( title );
            }
        }


        #region Properties

        /// <summary>
        /// Reads the int that NewIstance stored and falls back to 0 when the key is absent; the
        /// value is narrowed to a byte before it is cast to the enum.
        /// </summary>
        public eEnergy Energy => (eEnergy)(Byte)Arguments.GetInt( BoundleKeys.Energy , 0 );

        public readonly Injectable<IGasTypeTextProvider> GasTypeTextProvider = new Injectable<IGasTypeTextProvider>();

        /// <summary>
        /// A missing key reads as false, so the read-more button is shown by default.
        /// </summary>
        public bool HideReadMore => Arguments.GetBoolean( BoundleKeys.HideReadMore );

        /// <summary>
        /// Rebuilt by each _CreateBarData call; _ChartDataBind and _ShowLineChart hand it to the
        /// legend as custom entries.
        /// </summary>
        private List< LegendEntry > m_legendEntryList = new List< LegendEntry >();

        /// <summary>
        /// These view properties search View on every access, so they work only between
        /// OnViewCreated and the destruction of the view.
        /// </summary>
        public CombinedChart Chart     => View.FindViewById< CombinedChart >( Resource.Id.lineBarChart1 );

        public Button BtnReadMore => View.FindViewById< Button > ( Resource.Id.btnReadMore );

        public TextView TxtTotal => View.FindViewById< TextView >( Resource.Id.txt_total );

        /// <summary>
        /// Gives the switch observer the fragment's own tag as its identifier.
        /// </summary>
        string ISwitchListener.Tag => base.Tag;

        #endregion

        /// <summary>
        /// When the host activity implements IStackedColumnsViewModelHolder, the fragments share
        /// its model. Otherwise each fragment builds its own model for its Energy with a yearly
        /// period. The inflater is cloned with myStyle so the layout uses that theme whatever the
        /// activity's theme is.
        /// </summary>
        public override View OnCreateView( LayoutInflater inflater , ViewGroup container , Android.OS.Bundle savedInstanceState )
        {
            base.OnCreateView( inflater , container , savedInstanceState );
            if(Activity is IStackedColumnsViewModelHolder factory )
            {
                m_model = factory.Model;
            }
            else
            {
                m_model = new StackedColumnsViewModel( Energy, eChartPeriod.Year);
            }
            var withExplicitTheme = new ContextThemeWrapper( Activity , Resource.Style.myStyle );
            View view = inflater.CloneInContext( withExplicitTheme )?.Inflate( Resource.Layout.fragment_stacked_column_chart , container , false );
            return view;
        }


        public override void OnViewCreated(View view , Android.OS.Bundle savedInstanceState )
        {
            base.OnViewCreated( view , savedInstanceState );

            // The binding list must exist before RefreshUI in OnStart and before OnPropertyChanged
            // can propagate changes.
            m_bindingList = m_model.BindingList( listener: this );

            // Must run before the bindings below are added, because _ChartDataBind reads the maps
            // this call fills.
            _ChartInit();

            // In the compact mode the chart drops its right and top margins and the total text
            // takes the place of the read-more button.
            if( HideReadMore )
            {
                Chart.SetMargins( right : 0 , top : 0 );
            }
            
            BtnReadMore.VisibleOrGone( ! HideReadMore );
            TxtTotal.VisibleOrGone( HideReadMore );
            
            // Both data and view mode changes rebuild the whole chart, because the value units in
            // the tooltip and the total depend on ViewMode.
            m_bindingList.Binding(x => x.ChartData )
                         .ToUIElement(_ => _ChartDataBind() )
                         .Add();

            m_bindingList.Binding(x => x.ViewMode )
                         .ToUIElement(_ => _ChartDataBind() )
                         .Add();

            // Handle connected events:
            BtnReadMore.Click += _Handel_BtnReadMore_Click;
        }
        /// <summary>
        /// Starts database listening, then RefreshUI pushes the model's current values into the
        /// chart. The activity must implement ISwitchObserver, or the cast throws.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart( );
            m_model.StartListeningDbEvents();

            m_bindingList.RefreshUI();

            ((ISwitchObserver)Activity).Register( this );
        }
        /// <summary>
        /// Undoes both steps of OnStart so the model and the activity stop calling into a stopped
        /// fragment.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop( );
            m_model.StopListeningDbEvents();
            ((ISwitchObserver)Activity).Unregister( this );
        }
        /// <summary>
        /// Sets the mode and then asks the model to refresh, which the bindings turn into a chart
        /// rebuild.
        /// </summary>
        public void SetViewMode( eViewMode viewMode )
        {
            m_model.ViewMode.Value = viewMode;
            m_model.Refresh();
        }
        public void OnNothingSelected()
        {
            // nothing needed
        }
        /// <summary>
        /// Shows a tooltip for a tapped bar segment unless one is already on screen or the value is
        /// about zero (absolute value under 1e-5).
        /// </summary>
        public void OnValueSelected(Entry e , Highlight h )
        {
            if( m_toastIsShown )
            {
                // toast is currently shown, so exit.
                return;
            }
            if( Math.Abs(e.GetY()) < 1e-05 )
            {
                // value is 0, so exit.
                return;
            }
            m_toastIsShown = true;

            float offsetY = h.YPx;
            // Moves up from the tap in 50 px steps and keeps the last point where the highlighter
            // still finds a highlight. Example: a tap at YPx 400 checks 350, 300 and so on, and
            // the last hit marks the top of the column, where the tooltip is placed.
            while( true )
            {
                offsetY -= 50f;
                var highlight = Chart.Highlighter.GetHighlight( h.XPx , offsetY );
                if( highlight == null )
                {
                    break;
                }
                h = highlight;
            }

            float density  = Resources.DisplayMetrics.Density;
            var   valueY = (decimal)e.GetY();
            // Ratio of the tapped value to the tallest stack that _CreateBarData recorded in
            // m_barDataMax.
            var valueAbove = (double)(valueY / m_barDataMax );
            // The cast applies to density before the multiplication: a density of 2.75 gives 2 *
            // 20 = 40 px.
            int offsetAdj = (int) density*20;
            // A segment under 10% of the tallest stack gets no upward adjustment; for example 5
            // against a max of 100 gives 0.05, so offsetAdj becomes 0.
            if( valueAbove < 0.1 )
            {
                offsetAdj = 0;
            }
            string textValue = _GetValueWithUnit( valueY );

            var positions    = new int[ 2 ];
            Chart.GetLocationInWindow(positions);
            // Window coordinates of the highlight, raised by 85 dp in total and shifted down by
            // offsetAdj. Example at density 2: YPx 300 + window y 200 - 50 - 120 + 40 = 370.
            var y            = (int)h.YPx + positions[1] - ( 25 * density ) - ( 60 * density ) + offsetAdj;
            // Inflates the tooltip layout and uses it as the toast view below.
            var inflatedView = LayoutInflater.From(Activity)?.Inflate(Resource.Layout.tooltip,View.FindViewById<ViewGroup>( Resource.Id.rel_toast_layout ));
            // The toast text is only the raw number; the custom view set below shows the formatted
            // value with its unit.
            var toast        = Toast.MakeText(Activity, e.GetY().ToString(), ToastLength.Short);
            if( toast != null )
            {
                // The x position is the highlight's x in window coordinates, moved 42 dp to the
                // left.
                toast.SetGravity(GravityFlags.Left | GravityFlags.Top, (int)(h.XPx + positions[0] - ( 42 * Resources.DisplayMetrics.Density ) ), (int)y );
                toast.View = inflatedView;
                var txtValue = toast.View?.FindViewById< TextView >( Resource.Id.txt_value );
                if( txtValue != null )
                {
                    txtValue.Text = textValue;
                }
                toast.Show();
            }

            // The continuation runs off the UI thread; _OnToastCompleted switches back to the UI
            // thread before it touches the chart or the flag.
            Task.Delay( 1000 )
                .ContinueWith( ( t ) => _OnToastCompleted() );
        }
        /// <summary>
        /// Maps the switch state to a mode: true selects cost, false selects energy.
        /// </summary>
        public void SwitchMode(bool editingEuro)
        {
            m_model.SwitchMode.Execute( editingEuro ? eViewMode.Cost : eViewMode.Energy );
        }
        public void SwitchPeriod( eChartPeriod chartPeriod )
        {
            m_model.SwitchPeriod.Execute( chartPeriod );
        }

        /// <summary>
        /// Rebuilds the whole chart from the model's current ChartData; null data leaves the chart
        /// as it is.
        /// </summary>
        private void _ChartDataBind()
        {
            StackedColumnsData x = m_model.ChartData.Value;
            if( x == null )
            {
                return;
            }

            var myformatter = new MyXLabelFormatter { Labels = x.XLabels};

            // One formatter serves the X axis labels and the right axis temperature labels. The
            // right axis stays disabled unless _ShowLineChart turns it on.
            Chart.XAxis.ValueFormatter = myformatter;
            Chart.XAxis.LabelCount = x.XLabels.Count;
            Chart.AxisRight.ValueFormatter = myformatter;
            Chart.AxisRight.Enabled = false;

            var data = new CombinedData();

            // _CreateBarData must run before the legend is set, because it rebuilds
            // m_legendEntryList.
            data.SetData( _CreateBarData( x ) );

            LineData lineBarData = _TryCreateLineData( x );
            // The temperature line appears only inside ConsumptionDetailsActivity and only when
            // the data holds a line series; in every other case the legend lists just the bar
            // series.
            if( Activity is ConsumptionDetailsActivity && lineBarData != null )
            {
                _ShowLineChart( x , data , lineBarData , Chart.Legend );
            }
            else
            {
                Chart.Legend.SetCustom( m_legendEntryList.ToArray() );
            }

            Chart.SetData( data );

            // Half-slot padding keeps the first and last bars (width 0.37) inside the axis.
            // Example: 12 bars give XMax 11, so the axis spans -0.45 to 11.45.
            var extraSPace = 0.45;
            Chart.XAxis.AxisMinimum = (float)-extraSPace;
            Chart.XAxis.AxisMaximum = ( (float)( data.XMax ) + (float)extraSPace );
            // In compact mode the total of the data is shown with the same unit rules as the
            // tooltip.
            if( HideReadMore )
            {
                TxtTotal.Text = Resources.GetText( Resource.String.TotalConsumptionMontly ).FormatMe(_GetValueWithUnit( x.YTotal() ));
            }
            Chart.Invalidate();
        }
        /// <summary>
        /// Adds the line data, sets the right axis to the data's second range converted like the
        /// line points, and adds a dashed legend entry in the room temperature colour after the bar
        /// entries.
        /// </summary>
        private void _ShowLineChart( StackedColumnsData x , CombinedData data , LineData lineBarData , Legend legend )
        {
            data.SetData( lineBarData);
            Chart.AxisRight.Enabled = true;
            YAxis axis = Chart.AxisRight;
            axis.AxisMinimum = (float)_ConvertTemperatureIfNeeded( (double)x.YRange2.LowerBound );
            axis.AxisMaximum = (float)_ConvertTemperatureIfNeeded( (double)x.YRange2.UpperBound );
            var additionalEntry = new LegendEntry(
                m_labelsMap[ eChartSeries.RoomTemp ],
                Legend.LegendForm.Line,
                10,
                2 ,
                new Android.Graphics.DashPathEffect(new float[] { 5, 5 }, 0 ) ,
                (int)m_legendColorsMap[ eChartSeries.RoomTemp ]  );
            var allLegendEntries = m_legendEntryList.Concat( additionalEntry.Enumerate() )
                                                    .ToArray();
            legend.SetCustom(allLegendEntries );
        }


        #region Event Handlers

        private void _Handel_BtnReadMore_Click( object sender , EventArgs e )
        {
            ConsumptionDetailsActivity.StartMe( Activity , Energy );
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Converts to US customary units only when a gateway is selected and its plant uses that
        /// system; in any other case the value is returned unchanged. The plant is looked up again
        /// on every call, including once for each line point.
        /// </summary>
        private double _ConvertTemperatureIfNeeded( double value )
        {
            if( AppState._.HasCurrentGateway )
            {
                string gatewayId   = AppState._.CurrentGatewayId;
                var    measurementsSystem = Database._.Plants.Get( gatewayId ).MeasurementSystem;

                if( measurementsSystem == BrineNex.Mobile.Entities.eMeasurementSystem.UsCustomary )
                {
                    return TemperatureValueConverter.ToUsCustomary( value , true , 0.5 );
                }
            }
            return value;
        }

        /// <summary>
        /// Sets the fixed look of the chart and builds the three series maps that _CreateBarData
        /// and _ShowLineChart index into. It must run before any data is bound.
        /// </summary>
        private void _ChartInit()
        {
            var tfLight = ResourcesCompat.GetFont( Activity , Resource.Font.lato_light );
            var tfRegular   = ResourcesCompat.GetFont( Activity , Resource.Font.lato_regular );

            // Bars are drawn first so the temperature line stays on top of them.
            Chart.SetDrawOrder( new [] {CombinedChart.DrawOrder.Bar, CombinedChart.DrawOrder.Line} );
            
            Chart.SetScaleEnabled( false );
            Chart.SetDrawBarShadow( false );
            Chart.SetDrawValueAboveBar(true);
            Chart.SetDrawGridBackground(false);
            Chart.Description.Enabled=false;
            Chart.SetMaxVisibleValueCount(60);
            Chart.SetPinchZoom(false);
            Chart.AxisRight.Enabled=false;
            // The bottom offset is 20 in compact mode and 40 otherwise.
            Chart.SetExtraOffsets(0f,0f,0f,HideReadMore?20f:40f);
            
            var xAxis = Chart.XAxis;
            xAxis.Position = XAxis.XAxisPosition.Bottom;
            xAxis.SetDrawGridLines( false );
            xAxis.Granularity = 1f;
            xAxis.TextSize = 10f;
            xAxis.Typeface = tfLight;
            xAxis.TextColor = DroidResourcesHelper.GetColor( Resource.Color.rc_chart_axis_text_color , Activity.Theme )
                                                  .ToArgb();

            YAxis leftAxis = Chart.AxisLeft;
            leftAxis.SetLabelCount( 5, true );
            leftAxis.SetPosition( YAxis.YAxisLabelPosition.OutsideChart );
            leftAxis.SpaceTop = 0f;
            leftAxis.AxisMinimum = 0f;
            leftAxis.SetDrawAxisLine( false );
            leftAxis.Typeface = tfLight;
            leftAxis.TextSize = 9.1f;
            leftAxis.TextColor = DroidResourcesHelper.GetColor( Resource.Color.rc_chart_axis_text_color , Activity.Theme )
                                                     .ToArgb();

            YAxis rightAxis = Chart.AxisRight;
            rightAxis.SetLabelCount( 3, true );
            rightAxis.SetPosition( YAxis.YAxisLabelPosition.OutsideChart );
            rightAxis.SpaceTop = 0f;
            rightAxis.AxisMinimum = 0f;
            // A default right axis range of 0 to 30 degrees, converted when needed; _ShowLineChart
            // replaces it with the data's own range.
            rightAxis.AxisMaximum = (float)_ConvertTemperatureIfNeeded( 30d );
            rightAxis.SetDrawAxisLine( false );
            rightAxis.Typeface = tfLight;
            rightAxis.TextSize = 9.1f;
            rightAxis.TextColor = DroidResourcesHelper.GetColor( Resource.Color.rc_chart_axis_text_color , Activity.Theme )
                                                      .ToArgb();

            Legend l = Chart.Legend;
            {
                l.VerticalAlignment = Legend.LegendVerticalAlignment.Bottom;
                l.HorizontalAlignment = Legend.LegendHorizontalAlignment.Left;
                l.Orientation = Legend.LegendOrientation.Horizontal;
                l.SetDrawInside( false );
                l.Form = Legend.LegendForm.Circle;
                l.FormSize= 12f;
                l.TextSize= 11.1f;
                l.XEntrySpace = 10f;
                l.YOffset= 10f;
                l.Typeface= tfRegular;
                l.TextColor = DroidResourcesHelper.GetColor(Resource.Color.rc_chart_legend_text_color, Activity.Theme)
                                                  .ToArgb();
                l.WordWrapEnabled = true;
            }

            // RoomTemp has a colour and a label but no gradient, so it can only be used for the
            // line and the legend, never as a bar series.
            m_legendColorsMap = new Dictionary< eChartSeries , Java.Lang.Integer >( 5 )
            {
                [eChartSeries.Dhw       ] = (Java.Lang.Integer)DroidResourcesHelper.GetColor( Resource.Color.rc_gas_trend_dhw         , Activity.Theme ).ToArgb() ,
                [eChartSeries.Ch        ] = (Java.Lang.Integer)DroidResourcesHelper.GetColor( Resource.Color.rc_stacked_column_ch_1  , Activity.Theme ).ToArgb() ,
                [eChartSeries.CH2       ] = (Java.Lang.Integer)DroidResourcesHelper.GetColor( Resource.Color.rc_stacked_column_ch_2  , Activity.Theme ).ToArgb() ,
                [eChartSeries.Appliances] = (Java.Lang.Integer)DroidResourcesHelper.GetColor( Resource.Color.rc_gas_trend_gas_appl_ch, Activity.Theme ).ToArgb() ,
                [eChartSeries.Solar     ] = (Java.Lang.Integer)DroidResourcesHelper.GetColor( Resource.Color.orange_yellow           , Activity.Theme ).ToArgb() ,
                [eChartSeries.RoomTemp  ] = (Java.Lang.Integer)DroidResourcesHelper.GetColor( Resource.Color.rc_gas_trend_temperature, Activity.Theme ).ToArgb()
            };

            m_labelsMap = new Dictionary< eChartSeries , string >( 5 )
            {
                [ eChartSeries.Dhw        ] = Resources.GetString( Resource.String.StackedColumnsLegend_HotWater  ) ,
                [ eChartSeries.Ch         ] = Resources.GetString( Resource.String.StackedColumnsLegend_Heating   ) ,
                [ eChartSeries.CH2        ] = Resources.GetString( Resource.String.StackedColumnsLegend_Heating2  ) ,
                [ eChartSeries.Appliances ] = Resources.GetString( Resource.String.StackedColumnsLegend_Appliances) ,
                [ eChartSeries.Solar      ] = Resources.GetString( Resource.String.meter_solar_title) ,
                [ eChartSeries.RoomTemp   ] = Resources.GetString( Resource.String.StackedColumnsLegend_Temperature),
            };

            m_gradientsColorsMap = new Dictionary<eChartSeries , GradientColor >( 4 )
            {
                [ eChartSeries.Dhw        ] = new GradientColor( DroidResourcesHelper.GetColor( Resource.Color.rc_gas_trend_gas_appl_ch, Activity.Theme ).ToArgb(), DroidResourcesHelper.GetColor( Resource.Color.rc_gas_trend_dhw         , Activity.Theme ).ToArgb()) ,
                [ eChartSeries.Ch         ] = new GradientColor( DroidResourcesHelper.GetColor( Resource.Color.rc_stacked_column_ch_2  , Activity.Theme ).ToArgb(), DroidResourcesHelper.GetColor( Resource.Color.rc_stacked_column_ch_1  , Activity.Theme ).ToArgb()) ,
                [ eChartSeries.CH2        ] = new GradientColor( DroidResourcesHelper.GetColor( Resource.Color.rc_stacked_column_ch_1  , Activity.Theme ).ToArgb(), DroidResourcesHelper.GetColor( Resource.Color.rc_stacked_column_ch_2  , Activity.Theme ).ToArgb()) ,
                [ eChartSeries.Appliances ] = new GradientColor( DroidResourcesHelper.GetColor( Resource.Color.rc_gas_trend_gas_appl_ch, Activity.Theme ).ToArgb(), DroidResourcesHelper.GetColor( Resource.Color.rc_gas_trend_gas_appl_ch, Activity.Theme ).ToArgb()) ,
                [ eChartSeries.Solar      ] = new GradientColor( DroidResourcesHelper.GetColor( Resource.Color.orange_yellow           , Activity.Theme ).ToArgb(), DroidResourcesHelper.GetColor( Resource.Color.orange_yellow           , Activity.Theme ).ToArgb()) ,
            };

            Chart.SetOnChartValueSelectedListener( this );
        }
        /// <summary>
        /// Turns the non-temperature series into one stacked data set with one entry per x index.
        /// The series count is the length of the longest series.
        /// </summary>
        private BarData _CreateBarData( StackedColumnsData stackedColumnsData )
        {
            var yValues = new List< BarEntry >();

            int xCount = 0;
            foreach( KeyValuePair<eChartSeries , IList< decimal > > kvp in stackedColumnsData.YValues )
            {
                xCount = Math.Max( xCount , kvp.Value.Count );
            }

            // Ids start at 1 and follow a fixed order: CH2, Ch, Dhw, Appliances, Solar. So the
            // first series present forms the bottom of each stack whatever order the data uses.
            // Example: keys Ch, Dhw and RoomTemp give {1: Ch, 2: Dhw} and a seriesCount of 2.
            var seriesMap = new Dictionary<int, eChartSeries>(3);
            int seriesCount = stackedColumnsData.YValues.Keys.Count( x => x != eChartSeries.RoomTemp );

            var nextId = 0;
            if(stackedColumnsData.YValues.ContainsKey(eChartSeries.CH2))
            {
                nextId++;
                seriesMap.Add( nextId, eChartSeries.CH2  );
            }
            if(stackedColumnsData.YValues.ContainsKey(eChartSeries.Ch))
            {
                nextId++;
                seriesMap.Add( nextId, eChartSeries.Ch  );
            }
            if(stackedColumnsData.YValues.ContainsKey(eChartSeries.Dhw))
            {
                nextId++;
                seriesMap.Add( nextId, eChartSeries.Dhw  );
            }
            if(stackedColumnsData.YValues.ContainsKey(eChartSeries.Appliances))
            {
                nextId++;
                seriesMap.Add( nextId, eChartSeries.Appliances  );
            }
            if(stackedColumnsData.YValues.ContainsKey(eChartSeries.Solar))
            {
                nextId++;
                seriesMap.Add( nextId, eChartSeries.Solar  );
            }

            // Each entry stacks the values of seriesMap[1..seriesCount] at index i; the branches
            // cover one, two and three series, and other counts add no entries.
            for( var i = 0 ; i < xCount ; i++ )
            {
                if( seriesCount == 1 )
                {
                    IList< decimal > ys1 = stackedColumnsData.YValues[ seriesMap[1] ];
                    yValues.Add( new BarEntry( i , new [] { (float)ys1[ i ] } ) );
                }
                if( seriesCount == 2 )
                {
                    IList< decimal > ys1 = stackedColumnsData.YValues[ seriesMap[1] ];
                    IList< decimal > ys2 = stackedColumnsData.YValues[ seriesMap[2] ];
                    yValues.Add( new BarEntry( i , new [] { (float)ys1[ i ] , (float)ys2[ i ] } ) );
                }
                if( seriesCount == 3 )
                {
                    IList< decimal > ys1 = stackedColumnsData.YValues[ seriesMap[1] ];
                    IList< decimal > ys2 = stackedColumnsData.YValues[ seriesMap[2] ];
                    IList< decimal > ys3 = stackedColumnsData.YValues[ seriesMap[3] ];
                    yValues.Add( new BarEntry( i , new [] { (float)ys1[ i ] , (float)ys2[ i ] , (float)ys3[ i ] } ) );
                }
            }

            var values = new List< string >();
            var colors = new List< Java.Lang.Integer >();
            var gradientColors = new List< GradientColor >();

            // Colours, gradients and labels are gathered in the same order as seriesMap.
            foreach( var (id, series) in seriesMap )
            {
                colors.Add( m_legendColorsMap[        series ] );
                gradientColors.Add( m_gradientsColorsMap[       series ] );
                values.Add( m_labelsMap[        series ] );
            }
            // Labels and colours are reversed together, so each legend entry built below keeps its
            // own colour.
            values.Reverse();
            colors.Reverse();

            // Only a single series uses its name as the data set label; stacked sets rely on the
            // stack labels.
            var set1 = new BarDataSet( yValues , seriesCount == 1 ? values[0] : "" );
            set1.SetStackLabels( values.ToArray() );
            set1.SetDrawValues( false ); // don't forget to hide the value
            // With a highlight alpha of 0 a tapped bar does not change colour; taps still reach
            // OnValueSelected because highlighting stays enabled.
            set1.HighLightAlpha = 0;
            set1.Colors = colors;
            set1.GradientColors = gradientColors;
            set1.HighlightEnabled = true;

            var dataSets = new List< IBarDataSet >() { set1 };

            BarData data = new BarData( dataSets );
            data.SetValueTextSize( 10f );
            data.BarWidth = 0.37f;

            m_legendEntryList = new List<LegendEntry>(3);
            for(var i = 0 ; i < values.Count ; i++ )
            {
                var entry = new LegendEntry( values[i] , Legend.LegendForm.Circle , 10 , 2 , null , (int)colors[i]);
                m_legendEntryList.Add( entry );
            }

            float maxY = data.YMax;
            // Negative maxima are clamped to 0; OnValueSelected divides by this value to place the
            // tooltip.
            m_barDataMax = maxY < 0 ? 0 : (decimal)maxY;

            return data;
        }
        /// <summary>
        /// Returns null when no series is marked for a line chart; otherwise only the first marked
        /// series is drawn.
        /// </summary>
        private LineData _TryCreateLineData( StackedColumnsData stackedColumnsData )
        {
            var series = stackedColumnsData.YValues.Where(x => stackedColumnsData.UseLineChart( x.Key )).ToArray();
            if( series.IsEmpty() )
            {
                return null;
            }
            var kvp      = series.First();
            var ys1      = kvp.Value;
            var yValues1 = new List< Entry >();
            for( var index = 0 ; index < ys1.Count ; index++ )
            {
                // Only positive values become points, and each keeps its index as x, so missing
                // readings leave gaps that the curve bridges without dropping to zero.
                if( ys1[ index ] > 0 )
                {
                    double value = Convert.ToDouble( ys1[ index ] );
                    value = _ConvertTemperatureIfNeeded( value );
                    yValues1.Add( new Entry( index , (float)value ) );
                }
            }
            var set1 = new LineDataSet( yValues1 , m_labelsMap[ eChartSeries.RoomTemp ] );
            var color   = DroidResourcesHelper.GetColor(Resource.Color.rc_chart_ch2_line, Activity.Theme);
            var legendColor = color.ToArgb();
            set1.SetColor( legendColor, 255 );
            var dataSets = new List< ILineDataSet > { set1 };
            var lineBarData = new LineData( dataSets );
            set1.SetDrawValues( false ); // don't forget to hide the value
            set1.EnableDashedLine( dashLenght : 5 , spaceLenght : 5 , phase : 0 );
            set1.SetDrawCircles(false);
            // Tied to the right axis, whose bounds _ShowLineChart sets in the same converted
            // units.
            set1.AxisDependency = YAxis.AxisDependency.Right;
            set1.LineWidth = 3;


            set1.SetMode( LineDataSet.Mode.CubicBezier );
            
            // The line cannot be highlighted, so taps select only bars.
            set1.HighlightEnabled = false;
            return lineBarData;
        }
        /// <summary>
        /// Formats a value and appends a unit suffix for the current view mode; the number itself
        /// is never converted. Without stored settings for the gateway, it uses Euro and Kcal.
        /// </summary>
        private string _GetValueWithUnit( decimal value )
        {
            var key = AppState._.CurrentGatewayId;
            var stats = (Database._.ConsumptionSettings.TryGet( key ) );
            if( stats == null )
            {
                stats = new ConsumptionSettings();
                stats.Currency = eCurrency.Euro;
                stats.GasEnergyUnit = eGasEnergyUnit.Kcal;
            }

            string formattedValue;

            ConsumptionSettings obj = stats;
            switch( m_model.ViewMode.Value )
            {
                case eViewMode.Energy:
                    formattedValue = value.ToKwhRoundedString();
                    // Every energy except gas is labelled in kWh; gas uses the unit from the
                    // consumption settings.
                    if( Energy != eEnergy.ConsumedGas)
                    {
                        formattedValue += " " + GasTypeTextProvider._.GasEnergyUnit(eGasEnergyUnit.kWh);
                    }
                    else
                    {
                        formattedValue += " " + GasTypeTextProvider._.GasEnergyUnit(obj.GasEnergyUnit);
                    }
                    break;
                case eViewMode.Cost :
                    formattedValue = value.ToCurrencyRoundedString();
                    formattedValue += " " + CurrencyHelper.GetCurrencySymbol(obj.Currency);
                    break;
                // Any mode other than energy or cost throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return formattedValue;
        }
        /// <summary>
        /// Called from the delayed task: it clears the chart highlight and allows the next tooltip,
        /// both on the UI thread.
        /// </summary>
        private void _OnToastCompleted()
        {
            UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired( Activity ,
                                                    () =>
                                                    {
                                                        Chart.HighlightValues( null );
                                                        m_toastIsShown = false;
                                                    });
        }
        #endregion


        #region ITutorialSubject

        /// <summary>
        /// Gives the tutorial a single point, the centre of the chart in screen coordinates.
        /// </summary>
        public Dictionary<ePoi, Coords> Pois()
        {
            var dictionary = new Dictionary< ePoi , Coords >();
            var positions    = new int[ 2 ];
            Chart.GetLocationOnScreen(positions);
            positions[0] += Chart.Width/2;
            positions[1] += Chart.Height/2;
            dictionary.Add(ePoi.CostsScreenChart,new Coords(positions[0], positions[1]));
            return dictionary;
        }

        public void EnterTutorialMode()
        {
        }

        public void ExitTutorialMode()
        {
        }
        #endregion


        /// <summary>
        /// Model notifications may arrive off the UI thread, so the binding update is sent to the
        /// UI thread.
        /// </summary>
        public void OnPropertyChanged( VwModel sender , string propertyName )
        {
            UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired( Activity , 
                                                    () => { m_bindingList.PropagateModelChangesToUI(sender , propertyName );});
        }

        /// <summary>
        /// Set in OnCreateView and used from OnViewCreated through OnStop.
        /// </summary>
        private StackedColumnsViewModel             m_model;
        private UIBindingList< StackedColumnsViewModel > m_bindingList;

        /// <summary>
        /// Built by _ChartInit; every key that _CreateBarData or _ShowLineChart looks up must be
        /// present here.
        /// </summary>
        private Dictionary< eChartSeries, Java.Lang.Integer>    m_legendColorsMap;
        private Dictionary< eChartSeries, string>    m_labelsMap;
        private Dictionary< eChartSeries , GradientColor >   m_gradientsColorsMap;
        /// <summary>
        /// True from the moment a tooltip is shown until _OnToastCompleted runs; while it is true,
        /// taps are ignored.
        /// </summary>
        private bool                                 m_toastIsShown = false;
        /// <summary>
        /// Largest stacked bar value from the latest _CreateBarData call, never negative.
        /// </summary>
        private decimal                              m_barDataMax;

        /// <summary>
        /// Stores the energy as an int and the compact-mode flag in a new arguments bundle, the
        /// only source the Energy and HideReadMore properties read.
        /// </summary>
        public static ConsumptionTrendFragment NewIstance( eEnergy energy , bool hideReadMore = false)
        {
            var fragment = new ConsumptionTrendFragment
            {
                Arguments = new Android.OS.Bundle()
            };
            fragment.Arguments.PutInt( BoundleKeys.Energy , (int) energy );
            fragment.Arguments.PutBoolean( BoundleKeys.HideReadMore , hideReadMore );
            return fragment;
        }
    }
}
