/*
 * Chart decorator that shows a vertical cursor line and a movable info box on a Chart2D. SetChart
 * wires the keyboard and mouse handlers: dragging the line turns the mouse X into a data X value,
 * arrow keys step the line, and dragging the info box shifts its origin. Each Decorate call
 * re-renders both visuals from the decorator's settings and passes both to the given action. The
 * line is rendered first, and its DataSeriesInfoList then goes to the info box.
 */
using System;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows;

namespace QUANOFEN
{
    public class SingleCursorDecorator : Decorator
    {
        private bool isMouseCaptured;//表示鼠标是否按下且未抬起
        private SingleCursorVisual singleCursorVisual = new SingleCursorVisual();

        private SingleCursorInfoVisual singleCursorInfoVisual = new SingleCursorInfoVisual();//椭圆坐标信息
        private bool isMouseCaptureInfo;//鼠标按下
        private Point pInfoStart;//坐标起始位置

        /// <summary>
        /// Cursor position in data units; NaN means unset, and the next render puts it at the
        /// middle of the x range.
        /// </summary>
        public double CurrentXValue { get; set; }

        public string FontFamily { get; set; }
        public string TitleFontFamily { get; set; }
        public double FontSize { get; set; }
        public double TitleFontSize { get; set; }

        public Color CursorColor { get; set; }
        public DashStyle LineStyleCursor1 { get; set; }
        public string Title { get; set; }

        public SingleCursorDecorator()
        {
            FontFamily = "Microsoft YaHei";
            TitleFontFamily = "Microsoft YaHei";
            FontSize = 12;
            TitleFontSize = 12;
            LineStyleCursor1 = DashStyles.Solid;
            CursorColor = Colors.Blue;
        }

        public override void SetChart(Chart2D chart)
        {
            base.SetChart(chart);
            // Reset to NaN on each SetChart so the cursor is re-centred for the new chart.
            CurrentXValue = Double.NaN;
            Chart.PreviewKeyDown += new KeyEventHandler(Chart_PreviewKeyDown);
            Chart.MouseMove += new MouseEventHandler(chart_MouseMove);
            Chart.PreviewMouseDown += new MouseButtonEventHandler(chart_PreviewMouseDown);
            Chart.PreviewMouseUp += new MouseButtonEventHandler(chart_PreviewMouseUp);
            singleCursorVisual.Decorator = this;
        }
        /// <summary>
        /// Every key triggers a refresh and is marked handled, not only Left and Right, so later
        /// handlers of this key event see it as handled.
        /// </summary>
        void Chart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (singleCursorVisual != null)
            {
                if (e.Key == Key.Left)
                    singleCursorVisual.Move(false);
                else if (e.Key == Key.Right)
                    singleCursorVisual.Move(true);

            }


            Chart.Refresh();
            e.Handled = true;
        }
        void chart_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends both drag modes, whichever visual the press was on, and restores the default
            // mouse pointer.
            isMouseCaptured = false;
            isMouseCaptureInfo = false;//、鼠标抬起，关闭可移动
            singleCursorVisual.IsMouseMove = false;
            Chart.Cursor = null;
        }
        void chart_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the chart at the press point; only a press on one of the two visuals
            // starts a drag, and anything else leaves both flags false.
            HitTestResult result = VisualTreeHelper.HitTest(Chart, e.GetPosition(Chart));
            if (result.VisualHit is SingleCursorVisual)
            {
                isMouseCaptured = true;
                singleCursorVisual.IsMouseMove = true;
            }
            else if (result.VisualHit is SingleCursorInfoVisual)
            {
                isMouseCaptureInfo = true;
                pInfoStart = e.GetPosition(Chart);
            }
        }
        void chart_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && isMouseCaptured)
            {
                Point p = e.GetPosition(Chart);
                double x = p.X;
                // Clamping to ChartInfo.X1..X2 keeps the cursor inside the plot when the mouse
                // leaves it.
                if (x < Chart.ChartInfo.X1)
                    x = Chart.ChartInfo.X1;
                if (x > Chart.ChartInfo.X2)
                    x = Chart.ChartInfo.X2;
                // Pixel to data value: with X1 50, XUnit 0.1 and XMin 0, a mouse x of 150 gives
                // 10.
                CurrentXValue = (x - Chart.ChartInfo.X1) * Chart.ChartInfo.XUnit + Chart.ChartInfo.XMin;

                singleCursorVisual.CurrentXValue = CurrentXValue;
                Chart.Refresh();
                e.Handled = true;
            }
            else if (e.LeftButton == MouseButtonState.Pressed && isMouseCaptureInfo)
            {
                if (singleCursorInfoVisual != null)
                {
                    Point pEnd = e.GetPosition(Chart);
                    // Moves the box by the change since the last event and then resets the start
                    // point, so the deltas do not add up twice.
                    Vector vec = pEnd - this.pInfoStart;
                    Point start = singleCursorInfoVisual.POrigin + vec;
                    singleCursorInfoVisual.POrigin = start;
                    pInfoStart = pEnd;
                    Chart.Refresh();
                }
            }
            else if (e.LeftButton == MouseButtonState.Released)
            {
                // With no button down only the pointer shape changes: a horizontal-resize pointer
                // over the cursor line, the default elsewhere.
                HitTestResult result = VisualTreeHelper.HitTest(Chart, e.GetPosition(Chart));
                if (result.VisualHit is SingleCursorVisual)
                {
                    if (Chart.Cursor != System.Windows.Input.Cursors.SizeWE)
                        Chart.Cursor = System.Windows.Input.Cursors.SizeWE;
                    e.Handled = true;
                }
                else if (result.VisualHit is SingleCursorInfoVisual)
                {
                    e.Handled = true;
                }
                else
                    Chart.Cursor = null;
            }
        }

        protected override void Decorate(Action<ChartVisual> action)
        {
            RenderDecorator();
            if (action != null)
            {
                action(singleCursorVisual);
                action(singleCursorInfoVisual); //坐标信息模块
            }
        }

        private void RenderDecorator()
        {
            singleCursorVisual.Chart = Chart;
            singleCursorVisual.FontFamily = FontFamily;
            singleCursorVisual.FontSize = FontSize;
            singleCursorVisual.CursorColor = CursorColor;
            singleCursorVisual.LineStyleCursor1 = LineStyleCursor1;

            singleCursorInfoVisual.Chart = Chart;
            singleCursorInfoVisual.FontFamily = TitleFontFamily;
            singleCursorInfoVisual.FontSize = TitleFontSize;
            singleCursorInfoVisual.Title = Title;

            // Without ChartInfo the NaN is kept and passed on as is.
            if (Chart.ChartInfo != null)
            {
                // Double.Equals treats NaN as equal to NaN, unlike ==, which is why this check
                // detects the unset state.
                if (CurrentXValue.Equals(Double.NaN))
                    CurrentXValue = (Chart.ChartInfo.XMax + Chart.ChartInfo.XMin) / 2;
            }
            // The info visual takes the cursor visual's DataSeriesInfoList only after the cursor
            // visual has rendered at this CurrentXValue.
            singleCursorVisual.CurrentXValue = CurrentXValue;
            using (DrawingContext dc = singleCursorVisual.RenderOpen())
            {
                singleCursorVisual.Render(dc);
            }
            //下面信息变成椭圆内信息，输出是list
            singleCursorInfoVisual.DataSeriesInfoList = singleCursorVisual.DataSeriesInfoList;//椭圆信息
            using (DrawingContext dc = singleCursorInfoVisual.RenderOpen())
            {
                singleCursorInfoVisual.Render(dc);
            }

        }
    }
}
