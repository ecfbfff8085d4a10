/*
 * Attaches its Decorate handler to a Chart2D's VisualAddEvent so subclasses can add drawing when
 * the chart raises that event. SetChart must run before RemoveChat or RecoverChart, which detach
 * the handler or attach it again.
 */
using System;

namespace QUANOFEN
{
    public class Decorator
    {
        public Chart2D Chart { get; set; }

        public virtual void SetChart(Chart2D chart)
        {
            this.Chart = chart;
            this.Chart.VisualAddEvent += this.Decorate;
        }

        public virtual void RemoveChat()
        {
            this.Chart.VisualAddEvent -= this.Decorate;
        }

        /// <summary>
        /// 仅仅用作重绘曲线，当曲线被重新渲染时（如放大缩小）；
        /// </summary>
        public virtual void RecoverChart()
        {
            // Removing first means the handler is never attached twice, even if it was still
            // subscribed.
            this.Chart.VisualAddEvent -= this.Decorate;
            this.Chart.VisualAddEvent += this.Decorate;
        }

        protected virtual void Decorate(Action<ChartVisual> action)
        {

        }
    }
}
