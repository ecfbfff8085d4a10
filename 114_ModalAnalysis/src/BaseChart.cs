/*
 * Provides a Canvas base for charts: each render pass first fills the whole control with a
 * transparent rectangle, then calls the overridable DrawContent, and derived charts place their
 * data inside a plot area inset from the edges by chartMargin.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace ModalAnalysis
{
    class BaseChart : Canvas
    {
        protected void Render()
        {
            this.InvalidateVisual();
        }

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            base.OnRender(dc);

            DrawBackgroud(dc);
            DrawContent(dc);
        }

        protected void DrawBackgroud(System.Windows.Media.DrawingContext dc)
        {
            // A transparent brush still takes part in WPF hit testing, so this fill lets the whole
            // surface of the control receive mouse input, not only the shapes drawn on it.
            dc.DrawRectangle(Brushes.Transparent, transparentPen, new System.Windows.Rect(
                0, 0, this.ActualWidth, this.ActualHeight));
        }

        protected virtual void DrawContent(System.Windows.Media.DrawingContext dc)
        {
            
        } 

        protected Pen transparentPen = new Pen(Brushes.Transparent, 1);

        protected System.Windows.Thickness chartMargin = new System.Windows.Thickness(30, 20, 30, 20);

        /// <summary>
        /// 绘图区的宽度
        /// </summary>
        public double ChartWidth
        {
            get
            {
                return this.ActualWidth - chartMargin.Left - chartMargin.Right;
            }
        }

        /// <summary>
        /// 绘图区的高度
        /// </summary>
        public double ChartHeight
        {
            get
            {
                return this.ActualHeight - chartMargin.Top - chartMargin.Bottom;
            }
        }

        /// <summary>
        /// 绘图区的原点坐标
        /// </summary>
        public System.Windows.Point Origin
        {
            get
            {
                // Example: a 400 x 300 control gives ChartWidth 340, ChartHeight 260 and Origin
                // (30, 280); the origin is the lower-left corner of the plot area because WPF y
                // grows downward.
                return new System.Windows.Point(chartMargin.Left, this.ActualHeight - chartMargin.Bottom);
            }
        }
    }
}
