/*
 * Lays out Chart2D plots inside the gridCharts grid for source-data, curve and cube analysis
 * results, with a bold legend label in column 0 and one or two charts per row. Each build method
 * clears the grid and the sDecorators cursor list, registers SingleCursorDecorator instances as it
 * creates charts, gives every chart the widest Y-axis width found, reapplies the stored
 * StyleParamter if one was set, then shows or hides cursors according to CursorType.
 * Double-clicking a chart toggles between showing that chart alone and restoring the saved layout,
 * with isZoomIn recording the current state. Boundary values leave through BoundaryChanged and
 * return through ChangeBoundary, matched by chart index in nDecorators.
 */
#pragma warning disable 1591

namespace ViewControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using System.Windows.Media;

    using QUANOFEN;
    using Display;
    using System.Windows.Shapes;
    using FenbeVel;
    using System.Windows.Input;


    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Starts with no cursors shown; CursorType is read by SetSingleCursors at the end of every
        /// build method.
        /// </summary>
        public MainPanel()
        {
            // Creates gridCharts from the XAML, so this must run before any method that touches
            // the grid.
            this.InitializeComponent();

            // A null background draws nothing, and WPF leaves the empty areas of the panel out of
            // hit testing until ResetStyle assigns a brush.
            this.Background = null;
            CursorType = CURSOR_TYPE.CURSOR_TYPE_NONE;
        }

        /// <summary>
        /// Handles parameter notifications by switching on the operation type; every case except ZF
        /// reads parms[0] without a length check, so an empty array throws IndexOutOfRangeException
        /// there.
        /// </summary>
        public void RespondParameterEvent(OperateType type, params object[] parms)
        {
            string msg = string.Empty;
            switch (type)
            {
                case OperateType.PointCount:
                    msg = string.Format("[{0}] {1}", type, parms[0]);
                    break;
                case OperateType.WaveletType:
                    // The direct cast throws InvalidCastException when parms[0] is not a string; a
                    // null passes through and is stored as null.
                    waveletType = (System.String)parms[0];
                    break;
                case OperateType.ParaType:
                    paraType = (System.String)parms[0];
                    break;
                case OperateType.AnalysisLevel:
                    // Unboxing needs a boxed Int32 exactly; a boxed long, a short or a null throws
                    // instead of converting.
                    analysisLevel = (Int32)parms[0];
                    break;
                case OperateType.DoAnalysis:
                    msg = string.Format("[{0}] {1}", type, parms[0]);
                    break;
                case OperateType.NoiseFall:
                    // The as-cast yields null for any other type, so a wrong argument is skipped
                    // silently rather than throwing.
                    NoiseFallInfo noiseInfo = parms[0] as NoiseFallInfo;
                    if (noiseInfo != null)
                    {
                        // Each value is rendered with two decimals, in order Value6 down to
                        // Value1; for example 1.5 becomes 1.50.
                        msg = string.Format("[{0}] {1}: {2:0.00}-{3:0.00}-{4:0.00}-{5:0.00}-{6:0.00}-{7:0.00}", type,
                        noiseInfo.HasFrequency, noiseInfo.Value6, noiseInfo.Value5, noiseInfo.Value4, noiseInfo.Value3,
                        noiseInfo.Value2, noiseInfo.Value1);
                    }
                    break;
                case OperateType.ZF:
                    // This case alone checks the length and type first, so an empty array or a
                    // non-ZFInfo argument reaches the message box instead of throwing.
                    if (parms.Length > 0 && parms[0] is ZFInfo)
                    {
                        ZFInfo info = parms[0] as ZFInfo;
                        msg = string.Format("[{0}]  {1}-{2}-{3}-{4}", type, info.SignalType, info.StatLevel, info.OperateType, info.ShowCount);
                    }
                    else 
                    {
                        MessageBox.Show("Do SaveData!");
                    }
                    break;
                case OperateType.CurveAnalysis:
                    break;
            }
        }

        /// <summary>
        /// 原始数据解析方法。
        /// <param name="data">解析对象</param>
        /// </summary>
        public void SourceDataAnalysis(DataSeries data)
        {
            // Removes the previous layout and its cursor decorators so old charts are not restyled
            // or toggled later.
            ClearGridSettings();
            sDecorators.Clear();

            // Resetting the flag keeps the next double-click from restoring a snapshot taken from
            // the old layout.
            isZoomIn = false;

            // No row or column definitions are added, so this single chart fills the whole grid.
            Chart2D chart = new Chart2D();
            chart.DataSerials.Add(data);
            chart.ShowXLines = false;
            chart.ShowYLines = false;
            SetChartDecoratorsAndStyles(chart);
            gridCharts.Children.Add(chart);
            // White is set after SetChartStyles, so it stays only when no style is stored;
            // otherwise ResetStyle below repaints the axis through the logical-tree walk.
            chart.AxisForegound = Brushes.White;
            chart.Margin = new System.Windows.Thickness(0, 20, 20, 10);
            if (this.styleParameter != null)
            {
                ResetStyle(this.styleParameter);
            }
            SetSingleCursors();
        }

        /// <summary>
        /// Builds one row per entry of data1: a label, a chart of data1[i] and, when isCurveFre is
        /// true, a second chart of data2[i] in a third column.
        /// </summary>
        public void CurveAnalysis(List<DataSeries[]> data1, List<DataSeries[]> data2, bool isCurveFre)
        {
            ClearGridSettings();
            sDecorators.Clear();
            // Tracks the largest Y-axis width among all charts created, so the plot areas can be
            // aligned once every row exists.
            double yAxisWidth = 0;

            isZoomIn = false;
            if (isCurveFre)
            {
                // The two-column layout indexes both lists, so both must be present; either null
                // leaves the grid empty.
                if (data1 == null || data2 == null)
                {
                    return;
                }
				// Column 0 sizes to the widest label, and the two star columns split the remaining
				// width equally.
				gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                // Row count comes from data1 alone, and data2 is indexed with the same i, so data2
                // needs at least as many entries as data1.
                for (int i = 0; i < data1.Count; i++)
                {
                    gridCharts.RowDefinitions.Add(new RowDefinition());
                    System.Windows.Controls.TextBlock txt = new TextBlock();
                    // data1[i] must be non-null and hold at least one series here, because its
                    // first series supplies the row label before the null check further down.
                    txt.Text = data1[i][0].Legend;
                    txt.FontSize = 15;
                    txt.Foreground = Brushes.White;
                    txt.FontWeight = FontWeights.Bold;
                    txt.Margin = new System.Windows.Thickness(10, 0, 10, 0);
                    txt.VerticalAlignment = VerticalAlignment.Center;
                    gridCharts.Children.Add(txt);
                    txt.SetValue(Grid.ColumnProperty, 0);
                    txt.SetValue(Grid.RowProperty, i);
                    SetTextBlock(txt);                  

                    Chart2D chart = new Chart2D();
                    gridCharts.Children.Add(chart);
                    chart.SetValue(Grid.ColumnProperty, 1);
                    chart.SetValue(Grid.RowProperty, i);

                    chart.ShowYLines = false;
                    chart.ShowXLines = false;
                    SetChartDecoratorsAndStyles(chart);                    

                    if (data1[i] != null)
                    {
                        foreach (var item in data1[i])
                        {
                            chart.DataSerials.Add(item);
                        }
                    }

                    // Each chart gets the zoom toggle, so any chart can be enlarged to fill the
                    // grid.
                    chart.MouseDoubleClick += new MouseButtonEventHandler(chart_MouseDoubleClick);
                    chart.Margin = new System.Windows.Thickness(0, 10, 20, 5);
                    double yaw = chart.YAxisWidth;
                    // Keeps the maximum so far; for example widths 40 and 55 leave 55.
                    yAxisWidth = yAxisWidth < yaw ? yaw : yAxisWidth;

                    Chart2D chart2 = new Chart2D();
                    gridCharts.Children.Add(chart2);
                    chart2.SetValue(Grid.ColumnProperty, 2);
                    chart2.SetValue(Grid.RowProperty, i);
                    chart2.ShowYLines = false;
                    chart2.ShowXLines = false;
                    
                    SetChartDecoratorsAndStyles(chart2);
                    if (data2[i] != null)
                    {
                        foreach (var item in data2[i])
                        {
                            chart2.DataSerials.Add(item);
                        }
                    }
                    chart2.MouseDoubleClick += new MouseButtonEventHandler(chart_MouseDoubleClick);
                    chart2.Margin = new System.Windows.Thickness(20, 10, 20, 5);
                    double yaw2 = chart2.YAxisWidth;
                    yAxisWidth = yAxisWidth < yaw2 ? yaw2 : yAxisWidth;
                }
            }
            else
            {
                if (data1 == null )
                {
                    return;
                }
				gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                for (int i = 0; i < data1.Count; i++)
                {
                    gridCharts.RowDefinitions.Add(new RowDefinition());
                    System.Windows.Controls.TextBlock txt = new TextBlock();
                    txt.Text = data1[i][0].Legend;
                    txt.FontSize = 15;
                    txt.Foreground = Brushes.White;
                    txt.FontWeight = FontWeights.Bold;
                    txt.Margin = new System.Windows.Thickness(10, 0, 10, 0);
                    txt.VerticalAlignment = VerticalAlignment.Center;
                    gridCharts.Children.Add(txt);
                    txt.SetValue(Grid.ColumnProperty, 0);
                    txt.SetValue(Grid.RowProperty, i);
                    SetTextBlock(txt);
                    Chart2D chart = new Chart2D();
                    gridCharts.Children.Add(chart);
                    chart.SetValue(Grid.ColumnProperty, 1);
                    chart.SetValue(Grid.RowProperty, i);

                    chart.ShowYLines = false;
                    chart.ShowXLines = false;
                    SetChartDecoratorsAndStyles(chart);

                    if (data1[i] != null)
                    {
                        foreach (var item in data1[i])
                        {
                           chart.DataSerials.Add(item);
                        }
                    }
                    chart.MouseDoubleClick += new MouseButtonEventHandler(chart_MouseDoubleClick);
                    chart.Margin = new System.Windows.Thickness(0, 10, 20, 5);
                    double yaw = chart.YAxisWidth;
                    yAxisWidth = yAxisWidth < yaw ? yaw : yAxisWidth;
                }
            }
            // After all rows exist, every chart gets the same Y-axis width so their plot areas
            // line up vertically; with widths 40, 55 and 48 all become 55.
            foreach (UIElement item in gridCharts.Children)
            {
                Chart2D chart = item as Chart2D;
                if (chart != null)
                {
                    chart.YAxisWidth = yAxisWidth;
                }
            }
            // Reapplies the stored style so the new charts and labels pick up its colors.
            if (this.styleParameter != null)
            {
                ResetStyle(this.styleParameter);
            }
            SetSingleCursors();
        }

        /// <summary>
        /// Same layout as CurveAnalysis, but the second column is chosen by data2 being non-null,
        /// and each row can fix its X range from the array's Max and Min.
        /// </summary>
        public void CubeAnalysis(List<CubeDataSeriesArray> data1, List<CubeDataSeriesArray> data2)
        {
            ClearGridSettings();
            sDecorators.Clear();
            isZoomIn = false;
            double yAxisWidth = 0;
            if (data2 != null)
            {                
                // Inside this branch data2 is known to be non-null, so only a null data1 can cause
                // the early return.
                if (data1 == null || data2 == null)
                {
                    return;
                }
                gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                for (int i = 0; i < data1.Count; i++)
                {
                    gridCharts.RowDefinitions.Add(new RowDefinition());
                    System.Windows.Controls.TextBlock txt = new TextBlock();
                    txt.Text = data1[i][0].Legend;
                    txt.FontSize = 15;
                    txt.Foreground = Brushes.White;
                    txt.FontWeight = FontWeights.Bold;
                    txt.Margin = new System.Windows.Thickness(10, 0, 10, 0);
                    txt.VerticalAlignment = VerticalAlignment.Center;
                    gridCharts.Children.Add(txt);
                    txt.SetValue(Grid.ColumnProperty, 0);
                    txt.SetValue(Grid.RowProperty, i);
                    SetTextBlock(txt);
                    Chart2D chart = new Chart2D();
                    gridCharts.Children.Add(chart);
                    chart.SetValue(Grid.ColumnProperty, 1);
                    chart.SetValue(Grid.RowProperty, i);

                    chart.ShowYLines = false;
                    chart.ShowXLines = false;
                    SetChartDecoratorsAndStyles(chart);

                    if (data1[i] != null)
                    {
                        foreach (var item in data1[i])
                        {
                            // BigDataLine series get colors only; any other series calls
                            // SetChartDecoratorsAndStyles, which adds one more
                            // SingleCursorDecorator for this chart to sDecorators.
                            if (item.RenderType == RenderType.BigDataLine)
                            {
                                SetChartStyles(chart);
                            }
                            else
                            {
                                SetChartDecoratorsAndStyles(chart);
                            }
                            chart.DataSerials.Add(item);
                        }
                        // A non-empty range fixes the X axis; Max 100 and Min 0 pin it to 0..100,
                        // while equal values such as both 0 leave auto-fit on.
                        if (data1[i].Max != data1[i].Min)
                        {
                            chart.MaxXCoordinate = data1[i].Max;
                            chart.MinXCoordinate = data1[i].Min;
                            chart.AutoXFit = false;
                        }
                    }
                    chart.MouseDoubleClick += new MouseButtonEventHandler(chart_MouseDoubleClick);
                    chart.Margin = new System.Windows.Thickness(0, 10, 20, 5);
                    double yaw = chart.YAxisWidth;
                    yAxisWidth = yAxisWidth < yaw ? yaw : yAxisWidth;

                    Chart2D chart2 = new Chart2D();
                    gridCharts.Children.Add(chart2);
                    chart2.SetValue(Grid.ColumnProperty, 2);
                    chart2.SetValue(Grid.RowProperty, i);
                    chart2.ShowYLines = false;
                    chart2.ShowXLines = false;
                    SetChartDecoratorsAndStyles(chart2);
                    if (data2[i] != null)
                    {
                        foreach (var item in data2[i])
                        {
                            if (item.RenderType == RenderType.BigDataLine)
                            {
                                SetChartStyles(chart2);
                            }
                            else
                            {
                                SetChartDecoratorsAndStyles(chart2);
                            }
                            chart2.DataSerials.Add(item);
                        }
                        if (data2[i].Max != data2[i].Min)
                        {
                            chart2.MaxXCoordinate = data2[i].Max;
                            chart2.MinXCoordinate = data2[i].Min;
                            chart2.AutoXFit = false;
                        }
                    }
                    chart2.MouseDoubleClick += new MouseButtonEventHandler(chart_MouseDoubleClick);
                    chart2.Margin = new System.Windows.Thickness(20, 10, 20, 5);
                    double yaw2 = chart2.YAxisWidth;
                    yAxisWidth = yAxisWidth < yaw2 ? yaw2 : yAxisWidth;
                }
            }
            else
            {
                if (data1 == null)
                {
                    return;
                }
                gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                gridCharts.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                for (int i = 0; i < data1.Count; i++)
                {
                    gridCharts.RowDefinitions.Add(new RowDefinition());
                    System.Windows.Controls.TextBlock txt = new TextBlock();
                    txt.Text = data1[i][0].Legend;
                    txt.FontSize = 15;
                    txt.Foreground = Brushes.White;
                    txt.FontWeight = FontWeights.Bold;
                    txt.Margin = new System.Windows.Thickness(10, 0, 10, 0);
                    txt.VerticalAlignment = VerticalAlignment.Center;
                    gridCharts.Children.Add(txt);
                    txt.SetValue(Grid.ColumnProperty, 0);
                    txt.SetValue(Grid.RowProperty, i);
                    SetTextBlock(txt);
                    Chart2D chart = new Chart2D();
                    gridCharts.Children.Add(chart);
                    chart.SetValue(Grid.ColumnProperty, 1);
                    chart.SetValue(Grid.RowProperty, i);

                    // Unlike the two-column branch, no decorator is added before the loop, so a
                    // chart whose series are all BigDataLine gets no cursor decorator.
                    chart.ShowYLines = false;
                    chart.ShowXLines = false;

                    if (data1[i] != null)
                    {
                        foreach (var item in data1[i])
                        {
                            if (item.RenderType == RenderType.BigDataLine)
                            {
								SetChartStyles(chart);
                            }
                            else 
                            {
								SetChartDecoratorsAndStyles(chart);
                            }
							chart.DataSerials.Add(item);
                        }
                        if(data1[i].Max != data1[i].Min)
                        {
                            chart.MaxXCoordinate = data1[i].Max;
                            chart.MinXCoordinate = data1[i].Min;
                            chart.AutoXFit = false;
                        }
                    }
                    chart.MouseDoubleClick += new MouseButtonEventHandler(chart_MouseDoubleClick);
                    chart.Margin = new System.Windows.Thickness(0, 10, 20, 5);
                    double yaw = chart.YAxisWidth;
                    yAxisWidth = yAxisWidth < yaw ? yaw : yAxisWidth;
                }
            }
            foreach (UIElement item in gridCharts.Children)
            {
                Chart2D chart = item as Chart2D;
                if (chart != null)
                {
                    chart.YAxisWidth = yAxisWidth;
                }
            }
            if (this.styleParameter != null)
            {
                ResetStyle(this.styleParameter);
            }
            SetSingleCursors();
        }

        /// <summary>
        /// Replaces the series on chartSrc and redraws it; nothing happens while chartSrc is null,
        /// and a null array leaves the chart empty.
        /// </summary>
        public void RefreshSource(DataSeries[] data)
        {
            Chart2D chart = chartSrc;
            if (chart != null)
            {
                chart.DataSerials.Clear();
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        chart.DataSerials.Add(item);
                    }
                }
                chart.Refresh();
            }
        }

        /// <summary>
        /// Turns a decorator's boundary change into a BoundaryChangeData carrying the chart index,
        /// and raises it only when a handler is attached.
        /// </summary>
        private void BoundedValueChanged(object sender, double boundedValue, bool isSure)
        {
            if (BoundaryChanged != null)
            {
                var decorator = sender as NoisyBoundedDecorator;               
                if (nDecorators != null)
                {
                    // Reverse lookup of the sender by value; the event is raised only when exactly
                    // one entry holds that decorator, so a decorator registered under no key or
                    // under two keys is ignored.
                    var index = nDecorators.Where(F => F.Value == decorator);
                    if (index.Count() == 1)
                    {
                        var chartIndex = index.ElementAt(0).Key;
                        // The bounded value becomes MaxValue; isSure is passed through unchanged
                        // to the handler.
                        var bcData = new BoundaryChangeData { ChartIndex = chartIndex, MaxValue = boundedValue };
                        this.BoundaryChanged(bcData, isSure);                        
                    }
                }
            }
        }

        /// <summary>
        /// Subscribers receive the chart index with the new maximum, plus the isSure flag from the
        /// decorator.
        /// </summary>
        public Action<BoundaryChangeData, bool> BoundaryChanged;

        /// <summary>
        /// Applies an external boundary to the decorator stored under that chart index; a null
        /// argument or an unknown index is ignored.
        /// </summary>
        public void ChangeBoundary(BoundaryChangeData bcData)
        {
            if (bcData == null)
            {
                return;
            }
            if (nDecorators != null && nDecorators.ContainsKey(bcData.ChartIndex))
            {
                nDecorators[bcData.ChartIndex].ChangeBoundary(bcData.MaxValue);
            }
        }

        /// <summary>
        /// Detaches every element and definition from the grid; sDecorators is not touched here, so
        /// build methods clear it themselves.
        /// </summary>
        public void ClearGridSettings()
        {
            gridCharts.RowDefinitions.Clear();
            gridCharts.ColumnDefinitions.Clear();
            gridCharts.Children.Clear();            
        }

        /// <summary>
        /// Toggles zoom: the first double-click shows the clicked chart alone, the next restores
        /// the saved layout.
        /// </summary>
        void chart_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!isZoomIn)
            {
                // The children and definitions are copied into lists before clearing, because
                // ClearGridSettings empties the live collections and the elements must be detached
                // before they can be added again.
                zoomUICollection = new List<UIElement>();
                foreach (var item in gridCharts.Children)
                {
                    zoomUICollection.Add(item as UIElement);
                }
                zoomRowDefinitions = new List<RowDefinition>();
                foreach (var item in gridCharts.RowDefinitions)
                {
                    zoomRowDefinitions.Add(item);
                }
                zoomColumnDefinitions = new List<ColumnDefinition>();
                foreach (var item in gridCharts.ColumnDefinitions)
                {
                    zoomColumnDefinitions.Add(item);
                }
                Chart2D chart = sender as Chart2D;
                // Clearing detaches the clicked chart too, which lets it be re-added as the only
                // child; with no definitions it fills the grid.
                ClearGridSettings();
                gridCharts.Children.Add(chart);
                isZoomIn = true;
            }
            else
            {
                // While zoomed only one chart is visible, so this branch runs on a double-click of
                // that chart.
                ClearGridSettings();
                if (zoomUICollection != null)
                {
                    foreach (var item in zoomUICollection)
                    {
                        // The same element objects are re-added in their original order; their
                        // Grid.Row and Grid.Column values stay attached to them, so each returns
                        // to its earlier cell.
                        gridCharts.Children.Add(item);
                    }
                }
                if (zoomRowDefinitions != null)
                {
                    foreach (var item in zoomRowDefinitions)
                    {
                        gridCharts.RowDefinitions.Add(item);
                    }
                }
                if (zoomColumnDefinitions != null)
                {
                    foreach (var item in zoomColumnDefinitions)
                    {
                        gridCharts.ColumnDefinitions.Add(item);
                    }
                    
                }
                isZoomIn = false;
            }
        }

        /// <summary>
        /// Snapshot of the grid taken when zooming in and replayed when zooming out.
        /// </summary>
        private List<UIElement> zoomUICollection;
        private List<RowDefinition> zoomRowDefinitions;
        private List<ColumnDefinition> zoomColumnDefinitions;
        /// <summary>
        /// True while a single chart is enlarged; build methods reset it so a new layout never
        /// replays an old snapshot.
        /// </summary>
        private bool isZoomIn;

        /// <summary>
        /// Read by SetSingleCursors: NONE hides the cursors, SINGLE shows them, and any other value
        /// leaves them as they are.
        /// </summary>
        public CURSOR_TYPE CursorType { get; set; }

        /// <summary>
        /// Stores the style first, because the helpers called below and the build methods read
        /// styleParameter.
        /// </summary>
        public void ResetStyle(StyleParamter param)
        {
            this.styleParameter = param;
            this.Background = ElriTix.GetColorBrush(this.styleParameter.ClrChartPanel);
            if (nDecorators != null)
            {
                foreach (var item in nDecorators)
                {
                    SetNoisyBoundedDecoratorStyles(item.Value);
                }
            }
            if (sDecorators != null)
            {
                // Turns the stored cursor line style into a dash array, widened to double for
                // DashStyle with offset 0.
                LineStyle lineStyle = new LineStyle();
                foreach (var item in sDecorators)
                {
                    // The cursor color is passed to GetColorBrush as an ARGB integer via ToArgb.
                    item.CursorColor = ElriTix.GetColorBrush(param.ClrCursor1.ToArgb()).Color;
                    item.TitleFontFamily = param.FontInfoTitle.Name;
                    item.TitleFontSize = param.FontInfoTitle.Size;
                    item.LineStyleCursor1 = new DashStyle(lineStyle.GetLineStyle(param.LineStyleCursor1).Select(F => (double)F), 0);
                    item.FontFamily = param.FontInfo.Name;
                    item.FontSize = param.FontInfo.Size;
                }
            }
            // Walks the logical tree from this panel so every chart and label already in the grid
            // is recolored.
            this.SetLogicalTreeStyles(this);
        }

        /// <summary>
        /// Recursively styles the logical tree: each Chart2D gets axis colors, a TextBlock gets the
        /// label color and is not descended into, and any other FrameworkElement is searched
        /// further.
        /// </summary>
        private void SetLogicalTreeStyles(FrameworkElement current)
        {
            var logicalChildren = LogicalTreeHelper.GetChildren(current);
            if (logicalChildren != null)
            {
                foreach (var child in logicalChildren)
                {
                    // A Chart2D is styled here and, if it is also a FrameworkElement, descended
                    // into by the else branch below.
                    if (child is Chart2D)
                    {
                        SetChartStyles(child as Chart2D);
                    }
                    if (child is TextBlock)
                    {
                        SetTextBlock(child as TextBlock);
                    }
                    else if (child is FrameworkElement)
                    {
                        // Children that are not FrameworkElements, such as plain content objects,
                        // are skipped.
                        this.SetLogicalTreeStyles(child as FrameworkElement);
                    }
                }
            }
        }

        /// <summary>
        /// Labels take the X-axis color; with no style stored they keep the white set when they
        /// were created.
        /// </summary>
        private void SetTextBlock( TextBlock tb)
        {
            if (this.styleParameter != null)
            {
                var clrXTick = ElriTix.GetColorBrush(this.styleParameter.ClrXAxis);
                tb.Foreground = clrXTick;
            }
        }

        /// <summary>
        /// Creates a cursor decorator with a localized title, binds it to the chart and registers
        /// it in sDecorators, so ResetStyle and the cursor show and hide methods reach it.
        /// </summary>
        private void SetChartDecoratorsAndStyles(Chart2D chart)
        {
            var sDecorator = new SingleCursorDecorator();
            sDecorator.Title = ObdeVio.MultiLanguage.GetText((int)(TextID.ClrCursor1));
            sDecorator.SetChart(chart);
            this.sDecorators.Add(sDecorator);
            SetChartStyles(chart);
        }

        /// <summary>
        /// Gives grid lines and axis text the same X-axis color and redraws; does nothing until a
        /// style is stored.
        /// </summary>
        private void SetChartStyles(Chart2D chart)
        {            
            if (styleParameter != null)
            {
                var clrXAxis = ElriTix.GetColorBrush(this.styleParameter.ClrXAxis);
                if (clrXAxis.CanFreeze)
                {
                    // Freezing makes the brush immutable, so it can be shared by both properties
                    // without further change notifications.
                    clrXAxis.Freeze();
                }
                chart.GridLineBrush = clrXAxis;
                chart.AxisForegound = clrXAxis;
                chart.Refresh();
            }
        }

        /// <summary>
        /// Boundary lines use the Y-axis color; nothing changes while no style is stored.
        /// </summary>
        private void SetNoisyBoundedDecoratorStyles(NoisyBoundedDecorator noisyDecorator)
        {
            if (this.styleParameter != null)
            {
                noisyDecorator.LineBrush = ElriTix.GetColorBrush(this.styleParameter.ClrYAxis);
            }
        }

        /// <summary>
        /// Applies CursorType to every registered decorator; call it after sDecorators is filled,
        /// as the build methods do at their end.
        /// </summary>
        public void SetSingleCursors() 
        {
            if (CursorType == CURSOR_TYPE.CURSOR_TYPE_NONE)
            {
                RemoveSingleCursors();
            }
            else if (CursorType == CURSOR_TYPE.CURSOR_TYPE_SINGLE)
            {
                AddSingleCursors();
            }
        }

        /// <summary>
        /// Detaches each decorator from its chart and redraws that chart so the cursor disappears
        /// at once.
        /// </summary>
        public void RemoveSingleCursors()
        {
            if (sDecorators != null)
            {
                foreach (var item in sDecorators)
                {
                    item.RemoveChat();
                    // Relies on SetChart having bound the decorator to a chart when it was
                    // created.
                    item.Chart.Refresh();
                }
            }
        }

        /// <summary>
        /// Reattaches each decorator to the chart it was bound to and redraws so the cursor
        /// reappears.
        /// </summary>
        public void AddSingleCursors()
        {
            if (sDecorators != null)
            {
                foreach (var item in sDecorators)
                {
                    item.RecoverChart();
                    item.Chart.Refresh();
                }
            }
        }

        /// <summary>
        /// Set by RespondParameterEvent from the WaveletType notification.
        /// </summary>
        private String waveletType;

        /// <summary>
        /// Set by RespondParameterEvent from the ParaType notification.
        /// </summary>
        private String paraType;

        /// <summary>
        /// Set by RespondParameterEvent from the AnalysisLevel notification.
        /// </summary>
        private int analysisLevel;   
        /// <summary>
        /// Read by RefreshSource, which does nothing while this is null.
        /// </summary>
        private Chart2D chartSrc;

        /// <summary>
        /// Noisy-bound decorators keyed by chart index; BoundedValueChanged looks keys up by value,
        /// ChangeBoundary by key.
        /// </summary>
        private Dictionary<int, NoisyBoundedDecorator> nDecorators = new Dictionary<int, NoisyBoundedDecorator>();
        /// <summary>
        /// Cursor decorators for the current layout; cleared by each build method and filled by
        /// SetChartDecoratorsAndStyles.
        /// </summary>
        private List<SingleCursorDecorator> sDecorators = new List<SingleCursorDecorator>();
        /// <summary>
        /// Null until ResetStyle runs; build methods reapply it only when it is set.
        /// </summary>
        private StyleParamter styleParameter;
    }
    /// <summary>
    /// A list of series with an X range; CubeAnalysis fixes a chart's X axis to Min..Max only when
    /// the two values differ.
    /// </summary>
    public class CubeDataSeriesArray : List<DataSeries>
    {
        public double Max { get; set; }
        public double Min { get; set; }
    }
}
