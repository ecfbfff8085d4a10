/*
 * Draws a pair of horizontal noise-threshold lines on a Chart2D, symmetric about zero, and lets
 * the user drag either one vertically. SetChart hooks the chart's mouse events. Mouse-down picks
 * the grabbed line by hit testing, mouse-move converts the pointer back into a data value, stores
 * it and refreshes the chart, and mouse-up ends the drag. On each render, Decorate builds a fresh
 * NoisyBoundedVisual from the current values and hands it to the caller's action.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;


namespace QUANOFEN
{
    /// <summary>
    /// 噪声门限值线绘制类                    
    /// </summary>
    public class NoisyBoundedDecorator : Decorator
    {
        private double boundedValue1;
        /// <summary>
        /// Setting either bound also sets the other to its negation, so the two lines stay mirrored
        /// about zero; for example, BoundedValue1 = 30 leaves BoundedValue2 at -30.
        /// </summary>
        public double BoundedValue1
        {
            get { return boundedValue1; }
            set
            {
                boundedValue1 = value;
                boundedValue2 = -value;
            }
        }
        private double boundedValue2;
        public double BoundedValue2
        {
            get { return boundedValue2; }
            set
            {
                boundedValue2 = value;
                boundedValue1 = -value;
            }
        }
        public Brush LineBrush { get; set; }
        /// <summary>
        /// Receives this decorator, the absolute threshold and a flag that is false while dragging
        /// and true when the button is released.
        /// </summary>
        public Action<Object, double, bool> BoundedValueChanged;
        /// <summary>
        /// 设置Chart
        /// </summary>
        /// <param name="chart"></param>
        public override void SetChart(Chart2D chart)
        {
            base.SetChart(chart);
            //注册拖动事件
            Chart.MouseMove += new MouseEventHandler(chart_MouseMove);
            Chart.PreviewMouseDown += new MouseButtonEventHandler(chart_PreviewMouseDown);
            Chart.PreviewMouseUp += new MouseButtonEventHandler(chart_PreviewMouseUp);
        }

        /// <summary>
        /// Set on mouse-down over a threshold line and cleared on mouse-up; a non-null value is
        /// what marks a drag in progress during mouse-move.
        /// </summary>
        NoisyBoundedVisual mouseCapturedVisual;
        private void chart_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            mouseCapturedVisual = null;
            Chart.Cursor = null;
            // Raised on every preview mouse-up over the chart, whether or not a line was dragged,
            // always reporting the magnitude of BoundedValue1.
            if (BoundedValueChanged != null)
                BoundedValueChanged(this, Math.Abs( BoundedValue1), true);
        }
        /// <summary>
        /// True when the grabbed line is the one for BoundedValue1, false when it is the one for
        /// BoundedValue2.
        /// </summary>
        bool isBoundValue1;
        
        private void chart_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //判断是否被鼠标时间
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(Chart, e.GetPosition(Chart));
            {
                if (hitTestResult.VisualHit is NoisyBoundedVisual)
                {
                    mouseCapturedVisual = hitTestResult.VisualHit as NoisyBoundedVisual;
                    // Converts BoundedValue1 to a screen Y by inverting the mouse-move mapping. If
                    // the press lies within 4 pixels of that line, that line is grabbed; otherwise
                    // the mirrored line is assumed.
                    double value1 = Chart.ChartInfo.Y2 - (BoundedValue1 - Chart.ChartInfo.YMin) / Chart.ChartInfo.YUnit;
                    if (Math.Abs( e.GetPosition(Chart).Y - value1)<4)
                    {
                        isBoundValue1 = true;
                    }
                    else                    {
                        isBoundValue1 = false;
                    }

                }
            }
        }

        private void chart_MouseMove(object sender, MouseEventArgs e)
        {
            //判断是否处于拖动
            if (e.LeftButton == MouseButtonState.Pressed && mouseCapturedVisual != null)//处于拖动                
            {
                Point pos = e.GetPosition(Chart);
                // Maps the pointer's screen Y back to a data value. For example, with Y2 = 300,
                // YUnit = 0.5 and YMin = -50, a pointer at Y = 100 gives (300 - 100) * 0.5 - 50 =
                // 50, which is then clamped to YDataMin..YDataMax.
                double v = (Chart.ChartInfo.Y2 - pos.Y) * Chart.ChartInfo.YUnit + Chart.ChartInfo.YMin;             
                if (v > Chart.ChartInfo.YDataMax)
                {
                    v = Chart.ChartInfo.YDataMax;       
                }
                else if (v <Chart.ChartInfo.YDataMin)
                {
                    v = Chart.ChartInfo.YDataMin;
                }
                // Setting one bound also moves the other, so both lines follow the drag.
                if (isBoundValue1)
                {
                    BoundedValue1 = v;
                }
                else
                {
                    BoundedValue2 = v;
                }
                if (BoundedValueChanged != null)
                    BoundedValueChanged(this,Math.Abs(  v), false);

                Chart.Refresh();   
  





                // Marking the event handled stops later handlers on the route from also reacting
                // to this move while a line is being dragged.
                e.Handled = true;
            }
            else
            {
                // When the left button is up, hovering over a threshold line shows the vertical
                // resize cursor, and any other spot restores the default cursor.
                if (e.LeftButton == MouseButtonState.Released)
                {
                //判断是否被鼠标时间
                    HitTestResult hitTestResult = VisualTreeHelper.HitTest(Chart, e.GetPosition(Chart));
                {
                    if (hitTestResult.VisualHit is NoisyBoundedVisual)
                    {
                        if (Chart.Cursor != Cursors.SizeNS)
                            Chart.Cursor = Cursors.SizeNS;
                        e.Handled = true;
                        return;

                    }
                    else
                    {
                        Chart.Cursor = null;
                    }
                }
            }
            }
        }






        /// <summary>
        /// 渲染修饰对象
        /// </summary>
        protected override void Decorate(Action<ChartVisual> action)
        {
            // A new visual is built on each call from the current bound values, so the action
            // always receives one that matches the latest drag.
            RenderDecorator();
            if (action != null)
            {
                action(boundedVisual);
            }
        }

        NoisyBoundedVisual boundedVisual;
        /// <summary>
        /// 渲染噪声框线
        /// </summary>
        private void RenderDecorator()
        {
            boundedVisual = new NoisyBoundedVisual();
            boundedVisual.LineBrush = this.LineBrush;
            boundedVisual.BoundedValue1 = BoundedValue1;
            boundedVisual.BoundedValue2 = BoundedValue2;
            boundedVisual.Chart = Chart;
            using (DrawingContext dc = boundedVisual.RenderOpen())
            {
                boundedVisual.Render(dc);
            }
        }

        /// <summary>
        /// 改变框线位置
        /// </summary>
        /// <param name="boundedValue"></param>
        public void ChangeBoundary(double boundedValue)
        {

            // Only BoundedValue1 is assigned; its setter moves BoundedValue2 to the negated value,
            // and Refresh then redraws both lines.
            BoundedValue1 = boundedValue;

            Chart.Refresh();
        }

    }
}
