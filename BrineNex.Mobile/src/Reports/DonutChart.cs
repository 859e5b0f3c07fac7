/*
 * Draws a ring chart in a custom Android view. A DonutDataset holds slices, each with a fraction
 * of the full circle, a color and an optional drawable icon. Assigning Dataset replaces the data
 * and invalidates the view. OnDraw then sizes the ring from the canvas, turns it so the first
 * slice is centred on a direction taken from the canvas aspect ratio, and draws slices in order,
 * each starting where the last ended. An icon is placed at a slice's midpoint only if the slice is
 * wide enough.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Graphics;


namespace BrineNex.Mobile.Reports
{
    using Android.Runtime;
    using Android.Util;
    using System.IO;
    using Android.Views;

    /// <summary>
    /// Percent is a fraction of a full turn, because OnDraw multiplies it by 360 (0.25 gives 90°).
    /// Icon is a drawable resource id decoded at draw time; null means no icon.
    /// </summary>
    public class DonutDataItem
    {
        public DonutDataItem(float percent, Android.Graphics.Color color, int? icon)
        {
            Percent = percent;
            Color = color;
            Icon = icon;
        }


        public float Percent { get; set; }

        public Android.Graphics.Color Color { get; set; }

        public int? Icon { get; set; }

    }

    public class DonutDataset
    {
        // http://stackoverflow.com/questions/3616519/what-is-the-actual-difference-between-ondraw-onlayout-onmeasure-and-a-path-objec?answertab=oldest#tab-top

        public string Name;
        /// <summary>
        /// OnDraw draws nothing when this is true.
        /// </summary>
        public bool IsEmpty { get { return Items.Count == 0; } }
        public List<DonutDataItem> Items = new List<DonutDataItem>();


        public float StrokeWidth { get; set; }
    }


    //http://www.android4devs.com/2014/12/how-to-draw-bitmap-in-center-of-canvas.html
    //https://developer.android.com/training/graphics/transformations/rotation.html


    //https://developer.android.com/guide/topics/resources/more-resources.html


    public class DonutChart : Android.Views.View
    {
        // Fields
        private DonutDataset m_dataset = null;
        /// <summary>
        /// Computed once, from the first icon drawn, and reused for every later slice and every
        /// later draw.
        /// </summary>
        private double? m_minAcceptedAngle;

        // Construction & Initilisation
        protected DonutChart(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Every public constructor calls _Init, so a view built through them starts with an empty
        /// dataset instead of null.
        /// </summary>
        public DonutChart(Android.Content.Context context) : base(context)
        {
            _Init(context);
        }

        public DonutChart(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _Init(context);
        }

        public DonutChart(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _Init(context);
        }

        public DonutChart(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            _Init(context);
        }

        private void _Init(Context context)
        {
            // http://stackoverflow.com/questions/13085111/android-create-an-empty-view
            m_dataset = new DonutDataset();
        }

        public DonutDataset Dataset
        {
            get { return m_dataset; }
            // Only the setter invalidates; changing the Items of the current dataset does not by
            // itself trigger a redraw.
            set { _Dataset(value);  }
        }


        private void _Dataset(DonutDataset dataset)
        {
            m_dataset = dataset;
            Invalidate();
        }
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            if (m_dataset.IsEmpty)
            {
                return;
            }

            System.Drawing.PointF donutDrawingCenter = new System.Drawing.PointF(canvas.Width * 0.5F, canvas.Height * 0.5F);
            // Example: a 400x300 canvas gives centre (200,150), radius 120 and stroke 28.8; the
            // arc radius below becomes 105.6 so the stroke stays inside the radius.
            float donutRadius = Math.Min(canvas.Width, canvas.Height) * 0.4F;
            float strokeWidth = donutRadius * 0.24F;




            Paint paint = new Paint() { StrokeWidth = strokeWidth, Flags = PaintFlags.AntiAlias };

            // The start angle is based on the first item even when its Percent is 0.
            float startAngle = _firstItemPosition(m_dataset.Items[0], canvas);
            foreach (var datasetItem in m_dataset.Items)
            {
                // Zero slices draw no arc and no icon and leave the start angle unchanged.
                if (datasetItem.Percent == 0)
                {
                    continue;
                }

                float sweepAngle = 360 * datasetItem.Percent;
                float arcRadius = donutRadius - paint.StrokeWidth * 0.5F;
                // Each arc is widened by half a degree on each side, so neighbouring slices
                // overlap slightly instead of leaving gaps.
                float arcStartAngle = startAngle - 0.5F;
                float arcEndAngle = startAngle + sweepAngle + 0.5F;

                paint.Color = datasetItem.Color;
                paint.SetStyle(Paint.Style.Stroke);

                // 2 - draw arc
                BrineNex.Mobile.Infrastructure.CanvasHelper.DrawArc(canvas, donutDrawingCenter, arcRadius, arcStartAngle, arcEndAngle, paint);

                // 3 - draw icon
                if (datasetItem.Icon.HasValue)
                {
                    // The bitmap is decoded on each draw and disposed by the using block.
                    using (Android.Graphics.Bitmap img = Android.Graphics.BitmapFactory.DecodeResource(Context.Resources, datasetItem.Icon.Value))
                    {
                        double midAngle = startAngle + sweepAngle * 0.5;
                        if (!m_minAcceptedAngle.HasValue)
                        {
                            // This is the angle the icon spans on the arc: twice atan(height /
                            // (2·radius − width)). A 48x48 icon at radius 105.6 gives 48/163.2 ≈
                            // 0.294, atan ≈ 16.4°, so slices must exceed about 32.8° to show an
                            // icon.
                            m_minAcceptedAngle = BrineNex.Mobile.Infrastructure.DrawingService.RadToDeg(Math.Atan(img.Height / (2 * arcRadius - img.Width))) * 2;
                        }

                        if (sweepAngle > m_minAcceptedAngle)
                        {
                            BrineNex.Mobile.Infrastructure.CanvasHelper.DrawBitmapCenteredAt(
                                canvas,
                                img,
                                BrineNex.Mobile.Infrastructure.PolarPoint.Create(midAngle, arcRadius).ToCartesianRelativeTo(donutDrawingCenter),
                                null
                                );
                        }
                    }
                }

                // The next slice starts where this one ended.
                startAngle = startAngle + sweepAngle;
            }

        }

        // https://discuss.xamarin.com/t/when-do-derived-ilvalueformatter-objects-get-constructed/21109/2
        // http://stackoverflow.com/questions/18806921/android-pyramid-chart-value-axis-measure
        private static float _firstItemPosition(DonutDataItem datasetItem, Canvas canvas)
        {
            // The rotation follows the canvas diagonal: atan(H/W) in degrees, plus 180, minus half
            // the first sweep, so the first slice is centred on that direction. On a square canvas
            // with a first slice of 0.5 this gives 45 + 180 − 90 = 135.
            double rotationAngle = Math.Atan((double)canvas.Height / (double)canvas.Width) * 180 / Math.PI;

            double adjustmentAngle = 180 + rotationAngle;
            float halfSweepAngle = 360 * datasetItem.Percent * 0.5F;

            return (float)adjustmentAngle - halfSweepAngle;
        }
    }
}
