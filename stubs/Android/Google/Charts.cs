// Stand-in for MPAndroidChart (MikePhil.Charting, not served here) and OxyPlot's Android view
// (not served here): the chart keeps its data and settings; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace MikePhil.Charting.Charts
{
    using MikePhil.Charting.Components;
    using MikePhil.Charting.Data;

    public class CombinedChart : Android.Views.View
    {
        public CombinedChart(Context context) : base(context) { }
        public CombinedChart(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CombinedChart(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public enum DrawOrder { Bar, Bubble, Line, Candle, Scatter }

        public virtual XAxis XAxis { get; } = new XAxis();
        public virtual YAxis AxisLeft { get; } = new YAxis();
        public virtual YAxis AxisRight { get; } = new YAxis();
        public virtual Legend Legend { get; } = new Legend();
        public virtual Description Description { get; } = new Description();
        public virtual MikePhil.Charting.Highlight.IHighlighter Highlighter { get; } = new MikePhil.Charting.Highlight.ChartHighlighter();
        public virtual CombinedData Data { get; private set; }
        public virtual void SetData(CombinedData data) => Data = data;
        public virtual void SetDrawOrder(DrawOrder[] order) { }
        public virtual void SetScaleEnabled(bool enabled) { }
        public virtual void SetDrawBarShadow(bool enabled) { }
        public virtual void SetDrawValueAboveBar(bool enabled) { }
        public virtual void SetDrawGridBackground(bool enabled) { }
        public virtual void SetMaxVisibleValueCount(int count) { }
        public virtual void SetPinchZoom(bool enabled) { }
        public virtual void SetExtraOffsets(float left, float top, float right, float bottom) { }
        public virtual void SetTouchEnabled(bool enabled) { }
        public virtual void SetDoubleTapToZoomEnabled(bool enabled) { }
        public virtual void SetHighlightPerTapEnabled(bool enabled) { }
        public virtual void SetNoDataText(string text) { }
        public virtual void SetOnChartValueSelectedListener(MikePhil.Charting.Listener.IOnChartValueSelectedListener l) { }
        public virtual void HighlightValues(MikePhil.Charting.Highlight.Highlight[] highs) { }
        public virtual void HighlightValue(MikePhil.Charting.Highlight.Highlight high) { }
        public virtual void AnimateY(int durationMillis) { }
        public virtual void AnimateX(int durationMillis) { }
        public virtual void NotifyDataSetChanged() { }
        public virtual void FitScreen() { }
        public virtual void Clear() => Data = null;
    }
}

namespace MikePhil.Charting.Components
{
    public abstract class ComponentBase : Java.Lang.Object
    {
        public virtual bool Enabled { get; set; } = true;
        public virtual float TextSize { get; set; }
        public virtual int TextColor { get; set; }
        public virtual Typeface Typeface { get; set; }
        public virtual float XOffset { get; set; }
        public virtual float YOffset { get; set; }
    }

    public class Description : ComponentBase
    {
        public virtual string Text { get; set; }
    }

    public abstract class AxisBase : ComponentBase
    {
        public virtual MikePhil.Charting.Formatter.ValueFormatter ValueFormatter { get; set; }
        public virtual int LabelCount { get; set; }
        /// <summary>
        /// Only a value set here is read back, 0 by default; MPAndroidChart reports the range
        /// computed from the data unless one was set.
        /// </summary>
        public virtual float AxisMinimum { get; set; }
        public virtual float AxisMaximum { get; set; }
        public virtual float Granularity { get; set; }
        public virtual bool GranularityEnabled { get; set; }
        public virtual int GridColor { get; set; }
        public virtual int AxisLineColor { get; set; }
        public virtual float AxisLineWidth { get; set; }
        /// <summary>
        /// force is ignored and count is stored as given; MPAndroidChart limits it to 2 through 25.
        /// </summary>
        public virtual void SetLabelCount(int count, bool force) => LabelCount = count;
        public virtual void SetDrawGridLines(bool enabled) { }
        public virtual void SetDrawAxisLine(bool enabled) { }
        public virtual void SetDrawLabels(bool enabled) { }
        public virtual void SetCenterAxisLabels(bool enabled) { }
        /// <summary>
        /// Both resets do nothing here, while MPAndroidChart returns the axis to the range computed
        /// from the data.
        /// </summary>
        public virtual void ResetAxisMinimum() { }
        public virtual void ResetAxisMaximum() { }
    }

    public class XAxis : AxisBase
    {
        public enum XAxisPosition { Top, Bottom, BothSided, TopInside, BottomInside }
        public virtual XAxisPosition Position { get; set; }
        public virtual float LabelRotationAngle { get; set; }
        public virtual void SetAvoidFirstLastClipping(bool enabled) { }
    }

    public class YAxis : AxisBase
    {
        public enum YAxisLabelPosition { OutsideChart, InsideChart }
        public enum AxisDependency { Left, Right }
        public virtual float SpaceTop { get; set; }
        public virtual float SpaceBottom { get; set; }
        public virtual void SetPosition(YAxisLabelPosition pos) { }
        public virtual void SetDrawZeroLine(bool enabled) { }
    }

    public class Legend : ComponentBase
    {
        public enum LegendForm { None, Empty, Default, Square, Circle, Line }
        public enum LegendVerticalAlignment { Top, Center, Bottom }
        public enum LegendHorizontalAlignment { Left, Center, Right }
        public enum LegendOrientation { Horizontal, Vertical }
        public virtual LegendVerticalAlignment VerticalAlignment { get; set; }
        public virtual LegendHorizontalAlignment HorizontalAlignment { get; set; }
        public virtual LegendOrientation Orientation { get; set; }
        public virtual LegendForm Form { get; set; }
        public virtual float FormSize { get; set; }
        public virtual float XEntrySpace { get; set; }
        public virtual float YEntrySpace { get; set; }
        public virtual bool WordWrapEnabled { get; set; }
        /// <summary>
        /// Only custom entries are held here, so this stays empty unless SetCustom was called;
        /// MPAndroidChart also fills entries from the data sets.
        /// </summary>
        public virtual LegendEntry[] Entries { get; private set; } = new LegendEntry[0];
        public virtual void SetCustom(LegendEntry[] entries) => Entries = entries;
        public virtual void SetCustom(IList<LegendEntry> entries) => Entries = entries.ToArray();
        public virtual void ResetCustom() => Entries = new LegendEntry[0];
        public virtual void SetDrawInside(bool value) { }
    }

    public class LegendEntry : Java.Lang.Object
    {
        public LegendEntry() { }
        /// <summary>
        /// formLineDashEffect is dropped here, while MPAndroidChart keeps it on the entry.
        /// </summary>
        public LegendEntry(string label, Legend.LegendForm form, float formSize, float formLineWidth, DashPathEffect formLineDashEffect, int formColor)
        { Label = label; Form = form; FormSize = formSize; FormLineWidth = formLineWidth; FormColor = formColor; }
        public string Label { get; set; }
        public Legend.LegendForm Form { get; set; }
        public float FormSize { get; set; }
        public float FormLineWidth { get; set; }
        public int FormColor { get; set; }
    }
}

namespace Android.Graphics
{
    public class DashPathEffect : Java.Lang.Object { public DashPathEffect(float[] intervals, float phase) { } }
}

namespace MikePhil.Charting.Data
{
    using MikePhil.Charting.Components;
    using MikePhil.Charting.Interfaces.Datasets;

    public class Entry : Java.Lang.Object
    {
        public Entry() { }
        public Entry(float x, float y) { X = x; Y = y; }
        public Entry(float x, float y, Java.Lang.Object data) { X = x; Y = y; Data = data; }
        public virtual float X { get; set; }
        public virtual float Y { get; set; }
        public virtual Java.Lang.Object Data { get; set; }
        public float GetY() => Y;
        public float GetX() => X;
    }

    public class BarEntry : Entry
    {
        public BarEntry(float x, float y) : base(x, y) { }
        public BarEntry(float x, float[] vals) : base(x, vals.Sum()) { YVals = vals; }
        public virtual float[] YVals { get; }
    }

    public abstract class DataSet : Java.Lang.Object, IDataSet
    {
        protected DataSet(IList<Entry> values, string label) { Values = values ?? new List<Entry>(); Label = label; }
        public IList<Entry> Values { get; }
        public virtual string Label { get; set; }
        public virtual int EntryCount => Values.Count;
        public virtual IList<Java.Lang.Integer> Colors { get; set; } = new List<Java.Lang.Integer>();
        public virtual bool HighlightEnabled { get; set; } = true;
        public virtual YAxis.AxisDependency AxisDependency { get; set; }
        public virtual void SetDrawValues(bool enabled) { }
        public virtual void SetColor(int color) => Colors = new List<Java.Lang.Integer> { new Java.Lang.Integer(color) };
        /// <summary>
        /// alpha is ignored here, while MPAndroidChart applies it to the color.
        /// </summary>
        public virtual void SetColor(int color, int alpha) => SetColor(color);
        public virtual void SetColors(int[] colors) => Colors = colors.Select(c => new Java.Lang.Integer(c)).ToList();
        public virtual void SetValueTextColor(int color) { }
        public virtual void SetValueTextSize(float size) { }
        public virtual Entry GetEntryForIndex(int index) => Values[index];
        public float XMax => Values.Count == 0 ? 0 : Values.Max(e => e.X);
    }

    public class BarDataSet : DataSet, IBarDataSet
    {
        public BarDataSet(IList<BarEntry> values, string label) : base(values?.Cast<Entry>().ToList(), label) { }
        public virtual int HighLightAlpha { get; set; }
        public virtual IList<MikePhil.Charting.Model.GradientColor> GradientColors { get; set; }
        public virtual string[] StackLabels { get; private set; }
        public virtual void SetStackLabels(string[] labels) => StackLabels = labels;
        public virtual void SetGradientColor(int startColor, int endColor) { }
    }

    public class LineDataSet : DataSet, ILineDataSet
    {
        public LineDataSet(IList<Entry> values, string label) : base(values, label) { }
        public enum Mode { Linear, Stepped, CubicBezier, HorizontalBezier }
        public virtual float LineWidth { get; set; }
        public virtual float CircleRadius { get; set; }
        public virtual void SetMode(Mode mode) { }
        public virtual void SetDrawCircles(bool enabled) { }
        public virtual void SetDrawCircleHole(bool enabled) { }
        public virtual void SetCircleColor(int color) { }
        public virtual void EnableDashedLine(float dashLenght, float spaceLenght, float phase) { }
        public virtual void SetDrawFilled(bool filled) { }
    }

    public abstract class ChartData : Java.Lang.Object
    {
        protected ChartData(IEnumerable<IDataSet> dataSets) { DataSets = dataSets?.ToList() ?? new List<IDataSet>(); }
        public IList<IDataSet> DataSets { get; }
        public virtual float XMax => DataSets.OfType<DataSet>().Select(d => d.XMax).DefaultIfEmpty(0).Max();
        public virtual int DataSetCount => DataSets.Count;
        public virtual float YMax => DataSets.OfType<DataSet>().SelectMany(d => d.Values).Select(e => e.Y).DefaultIfEmpty(0).Max();
        public virtual void SetDrawValues(bool enabled) { }
        public virtual void SetValueTextColor(int color) { }
        public virtual void SetValueTextSize(float size) { }
        public virtual void NotifyDataChanged() { }
    }

    public class BarData : ChartData
    {
        public BarData() : base(null) { }
        public BarData(IList<IBarDataSet> dataSets) : base(dataSets) { }
        public BarData(params IBarDataSet[] dataSets) : base(dataSets) { }
        public virtual float BarWidth { get; set; } = 0.85f;
        /// <summary>
        /// Does nothing here, while MPAndroidChart moves the entries' x values to lay the bars out
        /// in groups.
        /// </summary>
        public virtual void GroupBars(float fromX, float groupSpace, float barSpace) { }
    }

    public class LineData : ChartData
    {
        public LineData() : base(null) { }
        public LineData(IList<ILineDataSet> dataSets) : base(dataSets) { }
        public LineData(params ILineDataSet[] dataSets) : base(dataSets) { }
    }

    public class CombinedData : ChartData
    {
        public CombinedData() : base(null) { }
        public virtual BarData BarData { get; private set; }
        public virtual LineData LineData { get; private set; }
        /// <summary>
        /// Neither setter fills DataSets here, so DataSetCount and YMax stay 0 for combined data;
        /// MPAndroidChart gathers the data sets of both kinds.
        /// </summary>
        public virtual void SetData(BarData data) => BarData = data;
        public virtual void SetData(LineData data) => LineData = data;
        public override float XMax => Math.Max(BarData?.XMax ?? 0, LineData?.XMax ?? 0);
    }
}

namespace MikePhil.Charting.Interfaces.Datasets
{
    public interface IDataSet : IJavaObject { }
    public interface IBarDataSet : IDataSet { }
    public interface ILineDataSet : IDataSet { }
}

namespace MikePhil.Charting.Formatter
{
    public abstract class ValueFormatter : Java.Lang.Object
    {
        /// <summary>
        /// C# formatting gives "1" for 1f, while the Java formatter gives "1.0", so labels can
        /// differ from the library's.
        /// </summary>
        public virtual string GetFormattedValue(float value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public virtual string GetAxisLabel(float value, MikePhil.Charting.Components.AxisBase axis) => GetFormattedValue(value);
    }
}

namespace MikePhil.Charting.Highlight
{
    public class Highlight : Java.Lang.Object
    {
        public Highlight(float x, float y, int dataSetIndex) { X = x; Y = y; DataSetIndex = dataSetIndex; }
        public virtual float X { get; }
        public virtual float Y { get; }
        public virtual float XPx { get; set; }
        public virtual float YPx { get; set; }
        public virtual int DataSetIndex { get; }
        public virtual int StackIndex { get; set; } = -1;
        public virtual int DataIndex { get; set; }
    }

    public interface IHighlighter : IJavaObject { Highlight GetHighlight(float x, float y); }

    sealed class ChartHighlighter : Java.Lang.Object, IHighlighter
    {
        /// <summary>
        /// Always null here, so no point is ever found; MPAndroidChart returns the highlight
        /// nearest the touched point.
        /// </summary>
        public Highlight GetHighlight(float x, float y) => null;
    }
}

namespace MikePhil.Charting.Listener
{
    public interface IOnChartValueSelectedListener : IJavaObject
    {
        void OnValueSelected(MikePhil.Charting.Data.Entry e, MikePhil.Charting.Highlight.Highlight h);
        void OnNothingSelected();
    }

    public interface IOnChartValueSelectedListenerSupport : IOnChartValueSelectedListener { }
}

namespace MikePhil.Charting.Model
{
    public class GradientColor : Java.Lang.Object
    {
        public GradientColor(int startColor, int endColor) { StartColor = startColor; EndColor = endColor; }
        public int StartColor { get; set; }
        public int EndColor { get; set; }
    }
}

namespace OxyPlot.XamarinAndroid
{
    /// <summary>Keeps its plot model; nothing is drawn.</summary>
    public class PlotView : Android.Views.View
    {
        public PlotView(Context context) : base(context) { }
        public PlotView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual OxyPlot.PlotModel Model { get; set; }
        public virtual OxyPlot.IPlotController Controller { get; set; }
        public virtual void InvalidatePlot(bool updateData = true) => ((OxyPlot.IPlotModel)Model)?.Update(updateData);
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : Android.Views.ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
