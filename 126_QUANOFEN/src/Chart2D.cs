/*
 * Draws a two-dimensional chart as a WPF Canvas whose visual children come from a private list:
 * one background grid kept for the control's whole life, plus one visual per data series that is
 * rebuilt on every render. Each OnRender pass first clears the series visuals. It then finds the x
 * and y ranges, either from the data points or from the fixed coordinate properties, and widens
 * them by the axis scale factors into a ChartInfo that the grid and every series visual share.
 * Finally it renders the grid and adds a freshly drawn visual for each series. The YAxisWidth
 * getter repeats the same range work so the grid can report its y-axis width. Class-level mouse
 * handlers turn a second click into PreviewMouseDoubleClick and MouseDoubleClick routed events,
 * and any mouse press gives the chart focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace QUANOFEN
{
    /// <summary>
    /// a 2Dchart
    /// </summary>
    public class Chart2D : Canvas
    {
        /// <summary>
        /// dataSerials property
        /// </summary>
        public static readonly DependencyProperty DataSerialsProperty = DependencyProperty.Register("DataSerials", typeof(HashSet<DataSeries>), typeof(Chart2D));
        /// <summary>
        /// axis font size property
        /// </summary>
        public static readonly DependencyProperty AxisFontSizeProperty = DependencyProperty.Register("AxisFontSize", typeof(double), typeof(Chart2D), new PropertyMetadata(12.0));
        /// <summary>
        /// x axis scale
        /// </summary>
        public static readonly DependencyProperty XAxisScaleProperty = DependencyProperty.Register("XAxisScale", typeof(double), typeof(Chart2D), new PropertyMetadata(1.0));
        /// <summary>
        /// y axis scale
        /// </summary>
        public static readonly DependencyProperty YAxisScaleProperty = DependencyProperty.Register("YAxisScale", typeof(double), typeof(Chart2D), new PropertyMetadata(1.0));
        /// <summary>
        /// axis fint family
        /// </summary>
        public static readonly DependencyProperty AxisFontFamilyProperty = DependencyProperty.Register("AxisFontFamily", typeof(string), typeof(Chart2D), new PropertyMetadata("Microsoft YaHei"));
        /// <summary>
        /// axis foreground
        /// </summary>
        public static readonly DependencyProperty AxisForegoundProperty = DependencyProperty.Register("AxisForegound", typeof(Brush), typeof(Chart2D), new PropertyMetadata(Brushes.Black));
        /// <summary>
        /// chart title
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Chart2D));
        /// <summary>
        /// title font size
        /// </summary>
        public static readonly DependencyProperty TitleFontSizeProperty = DependencyProperty.Register("TitleFontSize", typeof(double), typeof(Chart2D), new PropertyMetadata(15.0));
        /// <summary>
        /// title font family
        /// </summary>
        public static readonly DependencyProperty TitleFontFamilyProperty = DependencyProperty.Register("TitleFontFamily", typeof(string), typeof(Chart2D), new PropertyMetadata("Microsoft YaHei"));
        /// <summary>
        /// title foreground
        /// </summary>
        public static readonly DependencyProperty TitleForegoundProperty = DependencyProperty.Register("TitleForegound", typeof(Brush), typeof(Chart2D), new PropertyMetadata(Brushes.Black));
        /// <summary>
        /// title font weight
        /// </summary>
        public static readonly DependencyProperty TitleFontWeightProperty = DependencyProperty.Register("TitleFontWeight", typeof(FontWeight), typeof(Chart2D), new PropertyMetadata(FontWeights.Normal));
        /// <summary>
        /// light background
        /// </summary>
        public static readonly DependencyProperty LightBackgroundProperty = DependencyProperty.Register("LightBackground", typeof(Brush), typeof(Chart2D), new PropertyMetadata(Brushes.White));
        /// <summary>
        /// dark background
        /// </summary>
        public static readonly DependencyProperty DarkBackgroundProperty = DependencyProperty.Register("DarkBackground", typeof(Brush), typeof(Chart2D), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(238, 238, 238))));
        /// <summary>
        /// enable x auto fit property
        /// </summary>
        public static readonly DependencyProperty AutoXFitProperty = DependencyProperty.Register("AutoXFit", typeof(bool), typeof(Chart2D), new PropertyMetadata(true));
        /// <summary>
        /// enable y auto fit property
        /// </summary>
        public static readonly DependencyProperty AutoYFitProperty = DependencyProperty.Register("AutoYFit", typeof(bool), typeof(Chart2D), new PropertyMetadata(true));
        /// <summary>
        /// max x coordinate
        /// </summary>
        public static readonly DependencyProperty MaxXCoordinateProperty = DependencyProperty.Register("MaxXCoordinate", typeof(double), typeof(Chart2D), new PropertyMetadata(double.NaN));
        /// <summary>
        /// min x coordinate
        /// </summary>
        public static readonly DependencyProperty MinXCoordinateProperty = DependencyProperty.Register("MinXCoordinate", typeof(double), typeof(Chart2D), new PropertyMetadata(double.NaN));
        /// <summary>
        /// max y coordinate
        /// </summary>
        public static readonly DependencyProperty MaxYCoordinateProperty = DependencyProperty.Register("MaxYCoordinate", typeof(double), typeof(Chart2D), new PropertyMetadata(double.NaN));
        /// <summary>
        /// min y coordinate
        /// </summary>
        public static readonly DependencyProperty MinYCoordinateProperty = DependencyProperty.Register("MinYCoordinate", typeof(double), typeof(Chart2D), new PropertyMetadata(double.NaN));
        /// <summary>
        /// grid line brush
        /// </summary>
        public static readonly DependencyProperty GridLineBrushProperty = DependencyProperty.Register("GridLineBrush", typeof(Brush), typeof(Chart2D), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(211, 211, 211))));
        /// <summary>
        /// foreground brush property
        /// </summary>
        public static readonly DependencyProperty ForegroundBrushProperty = DependencyProperty.Register("ForegroundBrush", typeof(Brush), typeof(Chart2D), new PropertyMetadata(Brushes.Black));
        /// <summary>
        /// show x axis
        /// </summary>
        public static readonly DependencyProperty ShowXAxisProperty = DependencyProperty.Register("ShowXAxis", typeof(bool), typeof(Chart2D), new PropertyMetadata(true));
        /// <summary>
        /// show y axis
        /// </summary>
        public static readonly DependencyProperty ShowYAxisProperty = DependencyProperty.Register("ShowYAxis", typeof(bool), typeof(Chart2D), new PropertyMetadata(true));
        /// <summary>
        /// show x lines
        /// </summary>
        public static readonly DependencyProperty ShowXLinesProperty = DependencyProperty.Register("ShowXLines", typeof(bool), typeof(Chart2D), new PropertyMetadata(true));
        /// <summary>
        /// show y lines
        /// </summary>
        public static readonly DependencyProperty ShowYLinesProperty = DependencyProperty.Register("ShowYLines", typeof(bool), typeof(Chart2D), new PropertyMetadata(true));
        /// <summary>
        /// is chart data changed
        /// </summary>
        public static readonly DependencyProperty IsDataChangedProperty = DependencyProperty.Register("IsDataChanged", typeof(bool), typeof(Chart2D), new PropertyMetadata(false));
        /// <summary>
        /// visual children count
        /// </summary>
        protected override int VisualChildrenCount
        {
            // Overriding this count, together with GetVisualChild, makes WPF enumerate and draw
            // only the entries of the visuals list as this element's visual children, rather than
            // the Canvas's own Children collection.
            get
            {
                return visuals.Count;
            }
        }
        /// <summary>
        /// visual contains
        /// </summary>
        private List<Visual> visuals = new List<Visual>();
        /// <summary>
        /// get visual child
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override Visual GetVisualChild(int index)
        {
            // WPF draws visual children in index order. The grid is added first in the constructor
            // and is never removed, so it stays at index 0 and every series visual is drawn above
            // it.
            return visuals[index];
        }
        /// <summary>
        /// 添加可视化元素
        /// </summary>
        /// <param name="visual">添加的可视化元素</param>
        public void AddVisual(Visual visual)
        {
            // The list entry and the visual-tree registration must stay in step, since
            // VisualChildrenCount and GetVisualChild read only the list. Registering the visual as
            // a logical child as well lets it take part in logical-tree lookups.
            visuals.Add(visual);
            AddVisualChild(visual);
            AddLogicalChild(visual);
        }
        /// <summary>
        /// remove visual
        /// </summary>
        /// <param name="visual"></param>
        public void RemoveVisual(Visual visual)
        {
            // Undoes each of AddVisual's three steps, so a removed visual is no longer counted,
            // drawn or reachable from the logical tree.
            visuals.Remove(visual);
            RemoveVisualChild(visual);
            RemoveLogicalChild(visual);
        }
        /// <summary>
        /// clear visuals 
        /// </summary>
        public void ClearVisualsExcept(params Visual[] vs)
        {
            // Called with an empty argument list, this removes every visual, because the Contains
            // check is then false for every entry.
            if (visuals.Count > 0)
            {
                // The loop walks backwards so that removing entry i only shifts entries that have
                // already been visited, and no visual is skipped.
                for (int i = visuals.Count - 1; i >= 0; i--)
                {
                    if (!vs.Contains(visuals[i]))
                    {
                        // RemoveVisual also calls List.Remove, which removes the first matching
                        // entry. That is the same entry here unless a visual was added twice.
                        RemoveVisual(visuals[i]);
                    }
                }
            }
        }
        /// <summary>
        /// data serials
        /// </summary>
        public HashSet<DataSeries> DataSerials
        {
            // The "as" cast yields null if the value is not a HashSet of DataSeries. The
            // constructor gives each chart its own empty set, so by default this is not null.
            get { return GetValue(DataSerialsProperty) as HashSet<DataSeries>; }
            set { SetValue(DataSerialsProperty, value); }
        }
        /// <summary>
        /// axis foint size
        /// </summary>
        public double AxisFontSize
        {
            get { return (double)GetValue(AxisFontSizeProperty); }
            set { SetValue(AxisFontSizeProperty, value); }
        }
        /// <summary>
        /// axis fint family
        /// </summary>
        public string AxisFontFamily
        {
            get { return (string)GetValue(AxisFontFamilyProperty); }
            set { SetValue(AxisFontFamilyProperty, value); }
        }
        /// <summary>
        /// axis foreground
        /// </summary>
        public Brush AxisForegound
        {
            get { return (Brush)GetValue(AxisForegoundProperty); }
            set { SetValue(AxisForegoundProperty, value); }
        }
        /// <summary>
        /// get or set light background
        /// </summary>
        public Brush LightBackground
        {
            get { return (Brush)GetValue(LightBackgroundProperty); }
            set { SetValue(LightBackgroundProperty, value); }
        }
        /// <summary>
        /// get or set dark background
        /// </summary>
        public Brush DarkBackground
        {
            get { return (Brush)GetValue(DarkBackgroundProperty); }
            set { SetValue(DarkBackgroundProperty, value); }
        }
        /// <summary>
        /// title font size
        /// </summary>
        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }
        /// <summary>
        /// title
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// title font family
        /// </summary>
        public string TitleFontFamily
        {
            get { return (string)GetValue(TitleFontFamilyProperty); }
            set { SetValue(TitleFontFamilyProperty, value); }
        }
        /// <summary>
        /// title foregound 
        /// </summary>
        public Brush TitleForegound
        {
            get { return (Brush)GetValue(TitleForegoundProperty); }
            set { SetValue(TitleForegoundProperty, value); }
        }
        /// <summary>
        /// title font weight
        /// </summary>
        public FontWeight TitleFontWeight
        {
            get { return (FontWeight)GetValue(TitleFontWeightProperty); }
            set { SetValue(TitleFontWeightProperty, value); }
        }
        /// <summary>
        /// get or set enable x auto fit
        /// </summary>
        public bool AutoXFit
        {
            get { return (bool)GetValue(AutoXFitProperty); }
            set { SetValue(AutoXFitProperty, value); }
        }
        /// <summary>
        /// get or set enable y auto fit
        /// </summary>
        public bool AutoYFit
        {
            get { return (bool)GetValue(AutoYFitProperty); }
            set { SetValue(AutoYFitProperty, value); }
        }
        /// <summary>
        /// is one of data serials changed
        /// </summary>
        public bool IsDataChanged
        {
            // OnRender copies this flag into ChartInfo.IsChartDataChanged for one pass only and
            // then clears the ChartInfo copy. This property itself keeps its value until it is set
            // again.
            get { return (bool)GetValue(IsDataChangedProperty); }
            set { SetValue(IsDataChangedProperty, value); }
        }
        /// <summary>
        /// get or set max x coordinate
        /// </summary>
        public double MaxXCoordinate
        {
            // The default is NaN. It is read only when AutoXFit is false; in that case it becomes
            // the upper x data bound before the XAxisScale padding is added.
            get { return (double)GetValue(MaxXCoordinateProperty); }
            set { SetValue(MaxXCoordinateProperty, value); }
        }
        /// <summary>
        /// get or set min x coordinate
        /// </summary>
        public double MinXCoordinate
        {
            get { return (double)GetValue(MinXCoordinateProperty); }
            set { SetValue(MinXCoordinateProperty, value); }
        }
        /// <summary>
        /// get or set max y coordinate
        /// </summary>
        public double MaxYCoordinate
        {
            get { return (double)GetValue(MaxYCoordinateProperty); }
            set { SetValue(MaxYCoordinateProperty, value); }
        }
        /// <summary>
        /// get or set min y coordinate
        /// </summary>
        public double MinYCoordinate
        {
            // Like the other fixed coordinates, this is used only when AutoYFit is false, and it
            // then becomes the y data minimum before the YAxisScale padding is applied.
            get { return (double)GetValue(MinYCoordinateProperty); }
            set { SetValue(MinYCoordinateProperty, value); }
        }
        /// <summary>
        /// grid line brush
        /// </summary>
        public Brush GridLineBrush
        {
            get { return (Brush)GetValue(GridLineBrushProperty); }
            set { SetValue(GridLineBrushProperty, value); }
        }
        /// <summary>
        /// foreground brush
        /// </summary>
        public Brush ForegroundBrush
        {
            get { return (Brush)GetValue(ForegroundBrushProperty); }
            set { SetValue(ForegroundBrushProperty, value); }
        }
        /// <summary>
        /// chart info
        /// </summary>
        public ChartInfo ChartInfo
        {
            // Returns the one ChartInfo instance that the grid and every series visual receive.
            // Its range fields hold whatever the last OnRender or YAxisWidth read wrote into them.
            get { return chartInfo; }
        }
        /// <summary>
        /// show x axis
        /// </summary>
        public bool ShowXAxis
        {
            get { return (bool)GetValue(ShowXAxisProperty); }
            set { SetValue(ShowXAxisProperty, value); }
        }
        /// <summary>
        /// show y axis
        /// </summary>
        public bool ShowYAxis
        {
            get { return (bool)GetValue(ShowYAxisProperty); }
            set { SetValue(ShowYAxisProperty, value); }
        }
        /// <summary>
        /// show x lines
        /// </summary>
        public bool ShowXLines
        {
            get { return (bool)GetValue(ShowXLinesProperty); }
            set { SetValue(ShowXLinesProperty, value); }
        }
        /// <summary>
        /// show y lines
        /// </summary>
        public bool ShowYLines
        {
            get { return (bool)GetValue(ShowYLinesProperty); }
            set { SetValue(ShowYLinesProperty, value); }
        }
        /// <summary>
        /// The background grid visual. It is created once per chart, added in the constructor, and
        /// excluded from every clear in OnRender, so it persists across renders while series
        /// visuals are replaced.
        /// </summary>
        ChartBackgrid cg = new ChartBackgrid();
        /// <summary>
        /// Shared by reference with cg and with each series visual created in OnRender. Filling its
        /// fields before any of them render is what keeps the grid and the series on the same
        /// scale.
        /// </summary>
        ChartInfo chartInfo = new ChartInfo();
        /// <summary>
        /// construct
        /// </summary>
        public Chart2D()
        {
            // Each chart gets its own set here. DataSerialsProperty registers no default value, so
            // without this line DataSerials would start out null.
            DataSerials = new HashSet<DataSeries>();

            // The grid receives the shared ChartInfo before it is added, so its first render reads
            // the same object that OnRender fills.
            cg.ChartInfo = chartInfo;
            AddVisual(cg);

            // Together with the PreviewMouseDown handler, this lets a click anywhere on the chart
            // give it keyboard focus. Setting FocusVisualStyle to null hides the dashed focus
            // rectangle that WPF would otherwise draw.
            this.Focusable = true;
            this.FocusVisualStyle = null;
            this.PreviewMouseDown += Chart2D_PreviewMouseDown;
        }
        /// <summary>
        /// x axis scale
        /// </summary>
        public double XAxisScale
        {
            get { return (double)GetValue(XAxisScaleProperty); }
            // This is a padding factor applied to each x bound by the magnitude of the bound
            // itself. At the default of 1.0 no padding is added. At 1.2, data from 10 to 50 gives
            // an axis from 8 to 60.
            set { SetValue(XAxisScaleProperty, value); }
        }

        /// <summary>
        /// y axis scale
        /// </summary>
        public double YAxisScale
        {
            // Y counterpart of XAxisScale. With a scale of 1.1 and y data from -20 to 50, the axis
            // runs from -22 to 55.
            get { return (double)GetValue(YAxisScaleProperty); }
            set { SetValue(YAxisScaleProperty, value); }
        }
        /// <summary>
        /// y axis width
        /// </summary>
        public double YAxisWidth
        {
            // Reading this property changes state: it resizes the grid, copies the visibility
            // flags, rewrites the shared ChartInfo ranges and calls DesireRender. It does not copy
            // GridLineBrush or the data-changed flag as OnRender does.
            get
            {
                cg.Width = this.ActualWidth;
                cg.Height = this.ActualHeight;
                cg.ForegroundBrush = AxisForegound;
                cg.ShowXAxis = this.ShowXAxis;
                cg.ShowYAxis = this.ShowYAxis;
                cg.ShowXLines = this.ShowXLines;
                cg.ShowYLines = this.ShowYLines;

                double maxXValue;
                double minXValue;
                // The x range comes from the data when auto-fit is on, and otherwise from
                // MaxXCoordinate and MinXCoordinate.
                if (AutoXFit == true)
                {
                    GetMaxMinXValue(out maxXValue, out minXValue);
                }
                else
                {
                    if (this.MaxXCoordinate == double.NaN || this.MinXCoordinate == double.NaN)
                        throw new ArgumentException("MaxXCoordinate or MinXCoordinate must be a right value");
                    maxXValue = this.MaxXCoordinate;
                    minXValue = this.MinXCoordinate;

                }

                double maxYValue;
                double minYValue;
                if (AutoYFit == true)
                {
                    GetMaxMinYValue(out maxYValue, out minYValue);
                }
                else
                {
                    if (this.MaxYCoordinate == double.NaN || this.MinYCoordinate == double.NaN)
                        throw new ArgumentException("MaxYCoordinate or MinYCoordinate must be a right value");

                    maxYValue = this.MaxYCoordinate;
                    minYValue = this.MinYCoordinate;
                }

                // These steps mirror OnRender so that the width reported here is based on the same
                // ranges the next render will use.
                chartInfo.DataSeries = this.DataSerials;
                chartInfo.XDataMin = minXValue;
                chartInfo.XDataMax = maxXValue;
                chartInfo.YDataMin = minYValue;
                chartInfo.YDataMax = maxYValue;
                chartInfo.XMax = maxXValue + Math.Abs((this.XAxisScale - 1) * maxXValue);
                chartInfo.XMin = minXValue - Math.Abs((this.XAxisScale - 1) * minXValue);
                chartInfo.YMax = maxYValue + Math.Abs((this.YAxisScale - 1) * maxYValue);
                chartInfo.YMin = minYValue - Math.Abs(Math.Abs(((this.YAxisScale - 1) * minYValue)));
                // The width is read only after DesireRender has run on the freshly filled
                // ChartInfo.
                cg.DesireRender();
                return cg.YMaxAxisWidth;
            }
            set
            {
                // The value goes straight into the grid without invalidating the chart, so it
                // takes effect on the next render of the grid.
                cg.YMaxAxisWidth = value;
            }
        }

        /// <summary>
        /// Chart2D_PreviewMouseDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chart2D_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Runs on every mouse button press, before child handlers, and moves keyboard focus to
            // the chart.
            this.Focus();
        }
        /// <summary>
        /// on render
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Removes every series visual and every extra visual from the previous pass, leaving
            // only the grid. Each render therefore rebuilds the series visuals from scratch
            // instead of piling them up.
            ClearVisualsExcept(cg);
            // The grid is sized to the chart's current actual size and takes the current brushes
            // and visibility flags, so changes to these properties show up on the next render.
            cg.Width = this.ActualWidth;
            cg.Height = this.ActualHeight;
            cg.LineBrush = GridLineBrush;
            cg.ForegroundBrush = AxisForegound;
            cg.ShowXAxis = this.ShowXAxis;
            cg.ShowYAxis = this.ShowYAxis;
            cg.ShowXLines = this.ShowXLines;
            cg.ShowYLines = this.ShowYLines;

            double maxXValue;
            double minXValue;
            // When auto-fit is on, the bounds are scanned from all data points. With no points at
            // all, both bounds stay NaN.
            if (AutoXFit == true)
            {
                GetMaxMinXValue(out maxXValue, out minXValue);
            }
            else
            {
                if (this.MaxXCoordinate == double.NaN || this.MinXCoordinate == double.NaN)
                    throw new ArgumentException("MaxXCoordinate or MinXCoordinate must be a right value");
                maxXValue = this.MaxXCoordinate;
                minXValue = this.MinXCoordinate;

            }

            double maxYValue;
            double minYValue;
            if (AutoYFit == true)
            {
                GetMaxMinYValue(out maxYValue, out minYValue);
            }
            else
            {
                if (this.MaxYCoordinate == double.NaN || this.MinYCoordinate == double.NaN)
                    throw new ArgumentException("MaxYCoordinate or MinYCoordinate must be a right value");

                maxYValue = this.MaxYCoordinate;
                minYValue = this.MinYCoordinate;
            }

            // All ChartInfo fields are filled before the grid and any series visual render, since
            // each of them reads its ranges from this shared object.
            chartInfo.DataSeries = this.DataSerials;
            chartInfo.XDataMin = minXValue;
            chartInfo.XDataMax = maxXValue;
            chartInfo.YDataMin = minYValue;
            chartInfo.YDataMax = maxYValue;
            // The data-changed flag is passed to the visuals for this pass only; it is reset to
            // false at the end of OnRender.
            chartInfo.IsChartDataChanged = IsDataChanged;
            chartInfo.XMax = maxXValue + Math.Abs((this.XAxisScale - 1) * maxXValue);
            // The lower x bound moves down by the magnitude of itself times (scale - 1). For a
            // minimum of -20 and a scale of 1.2, this gives -20 - 4 = -24.
            chartInfo.XMin = minXValue - Math.Abs((this.XAxisScale - 1) * minXValue);
            // The upper y bound also widens outward, so for a positive maximum of 50 and a
            // scale of 1.1 it becomes 55.
            chartInfo.YMax = maxYValue + Math.Abs((this.YAxisScale - 1) * maxYValue);
            // The lower y bound is widened in the same outward way as XMin.
            chartInfo.YMin = minYValue - Math.Abs(Math.Abs(((this.YAxisScale - 1) * minYValue)));

            DrawingContext dc = drawingContext;
            // The grid is drawn through its own RenderOpen context, not the DrawingContext passed
            // to OnRender. Disposing that context at the end of the using block commits the grid's
            // drawing.
            using (dc = cg.RenderOpen())
            {
                cg.Render(dc);
            }

            if (DataSerials != null)
            {
                // Each series gets a new visual of the kind its RenderType picks: BigDataLine or
                // Column.
                foreach (DataSeries r in DataSerials)
                {
                    ChartVisual cv = null;
                    if (r.RenderType == RenderType.BigDataLine)
                    {
                        cv = new BigDataLineVisual();
                    }
                    else if (r.RenderType == RenderType.Column)
                    {
                        cv = new ColumnVisual();
                    }

                    // The visual needs its series and the shared ChartInfo before Render is
                    // called, because Render draws from both.
                    cv.DataSerial = r;
                    cv.ChartInfo = chartInfo;

                    using (dc = cv.RenderOpen())
                    {
                        cv.Render(dc);
                    }
                    // Series visuals are added after the grid and in set enumeration order; later
                    // ones draw above earlier ones.
                    AddVisual(cv);
                }
            }

            // Subscribers get a callback that adds a ChartVisual to this chart after the series
            // visuals. Visuals added this way are removed again by the ClearVisualsExcept call at
            // the start of the next render.
            if (VisualAddEvent != null)
            {
                VisualAddEvent(F => AddVisual(F));
            }

            // Clears only the ChartInfo copy, so visuals built in later passes see false unless
            // IsDataChanged is true again at that time.
            chartInfo.IsChartDataChanged = false;
        }
        /// <summary>
        /// visual add event
        /// </summary>
        public Action<Action<ChartVisual>> VisualAddEvent;

        /// <summary>
        /// get max min value in x axis
        /// </summary>
        /// <param name="max">max value</param>
        /// <param name="min">min value</param>
        private void GetMaxMinXValue(out double max, out double min)
        {
            // NaN marks "no value seen yet". If no series has points, both bounds are returned as
            // NaN, and the equality check below is false for NaN, so MaxMinValueCal is not called.
            max = double.NaN;
            min = double.NaN;
            if (DataSerials != null && DataSerials.Count > 0)
            {
                foreach (DataSeries ds in DataSerials)
                {
                    // Series with null or empty DataPoints are skipped. The first series that has
                    // points seeds both bounds from its first point.
                    if (ds.DataPoints != null && ds.DataPoints.Count > 0)
                    {
                        // double.Equals treats NaN as equal to NaN, unlike ==, so this check can
                        // detect the unset state.
                        if (max.Equals(double.NaN))
                        {
                            max = ds.DataPoints[0].X;
                        }
                        if (min.Equals(double.NaN))
                        {
                            min = ds.DataPoints[0].X;
                        }
                        // For series with X values {3, 7} and {-1, 5}, this scan ends with max 7
                        // and min -1.
                        foreach (XY2 xy in ds.DataPoints)
                        {
                            if (max < xy.X)
                            {
                                max = xy.X;
                            }
                            if (min > xy.X)
                            {
                                min = xy.X;
                            }
                        }
                    }
                }
            }

            // On the x axis only an exact match counts as a zero-width range; a single point or
            // identical X values are spread apart by MaxMinValueCal.
            if (max == min)
            {
                MaxMinValueCal(ref max, ref min);
            }
        }
        /// <summary>
        /// get max mini value in y axis
        /// </summary>
        /// <param name="max">max value</param> 
        /// <param name="min">min value</param>
        private void GetMaxMinYValue(out double max, out double min)
        {
            max = double.NaN;
            min = double.NaN;
            if (DataSerials != null && DataSerials.Count > 0)
            {
                foreach (DataSeries ds in DataSerials)
                {
                    if (ds.DataPoints != null && ds.DataPoints.Count > 0)
                    {
                        // Same seeding as the x scan, but on Y values.
                        if (max.Equals(double.NaN))
                        {
                            max = ds.DataPoints[0].Y;
                        }
                        if (min.Equals(double.NaN))
                        {
                            min = ds.DataPoints[0].Y;
                        }
                        foreach (XY2 xy in ds.DataPoints)
                        {
                            if (max < xy.Y)
                            {
                                max = xy.Y;
                            }
                            if (min > xy.Y)
                            {
                                min = xy.Y;
                            }
                        }
                    }
                }
            }
            // On the y axis, a range narrower than 0.001 is also treated as flat and widened. For
            // example, values 2.0 and 2.0005 become 1.5 and 2.5.
            if (Math.Abs(max - min) < 0.001)
            {
                MaxMinValueCal(ref max, ref min);
            }
        }
        /// <summary>
        /// max min value cal
        /// </summary>
        /// <param name="max">max values</param>
        /// <param name="min">min value</param>
        private void MaxMinValueCal(ref double max, ref double min)
        {
            // value becomes 10 raised to the number of times max can be divided by 10 while
            // staying above 10. For max = min = 250: 25 > 1 gives 10, 2.5 > 1 gives 100, then 0.25
            // stops the loop. The range becomes 200 to 300.
            double value = 1.0;
            // For a max of 10 or less, including negatives, the loop does not run. value stays 1
            // and the bounds move out by 0.5 each, so 5 becomes 4.5 to 5.5.
            for (double temp = max; temp / 10 > 1; temp /= 10)
            {
                value *= 10;
            }

            max = max + value / 2;
            min = min - value / 2;
        }

        /// <summary>
        /// refresh
        /// </summary>
        public void Refresh()
        {
            // Schedules OnRender again. That pass rebuilds every series visual from the current
            // DataSerials and properties.
            this.InvalidateVisual();
        }

        /// <summary>
        /// handle double click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void HandleDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            // Only a press whose ClickCount is exactly 2 raises a double-click event; a third
            // click in a row reports 3 and is ignored.
            if (e.ClickCount == 2)
            {
                Chart2D control = (Chart2D)sender;
                // New arguments are built so that the double-click event can carry its own
                // RoutedEvent while keeping the original device, timestamp and button.
                MouseButtonEventArgs args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton, e.StylusDevice);

                // Raise either the PreviewDoubleClick or DoubleClick event  
                // based on the event we handled.  
                if ((e.RoutedEvent == Control.PreviewMouseLeftButtonDownEvent) || (e.RoutedEvent == Control.PreviewMouseRightButtonDownEvent))
                {
                    args.RoutedEvent = PreviewMouseDoubleClickEvent;
                    args.Source = e.OriginalSource;
                    control.OnPreviewMouseDoubleClick(args);
                }
                else
                {
                    args.RoutedEvent = MouseDoubleClickEvent;
                    args.Source = e.OriginalSource;
                    control.OnMouseDoubleClick(args);
                }

                // A handler that marks the double-click handled also marks the underlying press as
                // handled.
                if (args.Handled)
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// mouse double click event
        /// </summary>
        public event MouseButtonEventHandler MouseDoubleClick
        {
            // Handlers are stored through the routed-event system, so they run only when
            // RaiseEvent fires MouseDoubleClickEvent on this chart.
            add { AddHandler(MouseDoubleClickEvent, value); }
            remove { RemoveHandler(MouseDoubleClickEvent, value); }
        }
        /// <summary>
        /// preview mouse double click
        /// </summary>
        public event MouseButtonEventHandler PreviewMouseDoubleClick
        {
            add { AddHandler(PreviewMouseDoubleClickEvent, value); }
            remove { RemoveHandler(PreviewMouseDoubleClickEvent, value); }
        }
        /// <summary>
        /// The preview double-click is raised as a Direct routed event, so it reaches handlers on
        /// this chart only.
        /// </summary>
        protected virtual void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            RaiseEvent(e);
        }
        protected virtual void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            RaiseEvent(e);
        }

        // Register class handlers.  
        static Chart2D() 
        {
            // Passing true registers the handler for handled events too, so it runs even after
            // another handler has marked the press handled. C# runs the static field initializers,
            // including the two routed-event registrations below, before this static constructor
            // body.
            EventManager.RegisterClassHandler(typeof(Chart2D), Control.PreviewMouseLeftButtonDownEvent,
                new MouseButtonEventHandler(Chart2D.HandleDoubleClick), true);
            EventManager.RegisterClassHandler(typeof(Chart2D), Control.MouseLeftButtonDownEvent,
                new MouseButtonEventHandler(Chart2D.HandleDoubleClick), true);
            // Right-button presses are registered as well, so a right-button double-click raises
            // the same two events, with ChangedButton telling the buttons apart.
            EventManager.RegisterClassHandler(typeof(Chart2D), Control.PreviewMouseRightButtonDownEvent,
                new MouseButtonEventHandler(Chart2D.HandleDoubleClick), true);
            EventManager.RegisterClassHandler(typeof(Chart2D), Control.MouseRightButtonDownEvent,
                new MouseButtonEventHandler(Chart2D.HandleDoubleClick), true);
        }

        /// <summary>
        /// register routing direct event preview mouse double click
        /// </summary>
        public static readonly RoutedEvent PreviewMouseDoubleClickEvent = EventManager.RegisterRoutedEvent(
            "PreviewMouseDoubleClick", RoutingStrategy.Direct,
            typeof(MouseButtonEventHandler), typeof(Chart2D));
        /// <summary>
        /// register routing directing event mouse double click
        /// </summary>
        public static readonly RoutedEvent MouseDoubleClickEvent = EventManager.RegisterRoutedEvent(
            "MouseDoubleClick", RoutingStrategy.Direct,
            typeof(MouseButtonEventHandler), typeof(Chart2D));
    }
}
