using System;
using System.Drawing;
using System.Windows.Forms;

namespace ThreeDGraph
{
    /// <summary>
    /// 瀑布图的垂直切片图：把所选X处各条线的值画成一条折线，横轴为幅值(可取对数)，纵轴为线序号或阶次
    /// </summary>
    public class SliceControl : UserControl
    {
        private const int MarginLeft = 50;
        private const int MarginRight = 10;
        private const int MarginTop = 20;
        private const int MarginBottom = 30;
        private const int Divisions = 4;

        private GraphPane m_Pane = new GraphPane();
        private PointPairList m_Points;

        public SliceControl()
        {
            DoubleBuffered = true;
            GetBackColor = Color.Black;
            GetLabelColor = Color.White;
            GetGridColor = Color.DimGray;
            GetSignalColor = Color.Lime;
        }

        public Color GetSignalColor { get; set; }

        public Color GetBackColor { get; set; }

        public Color GetLabelColor { get; set; }

        public Color GetGridColor { get; set; }

        /// <summary>
        /// 当前显示信号的类型码
        /// </summary>
        public int CurrentSignalType { get; set; }

        public GraphPane GetGraphPane()
        {
            return m_Pane;
        }

        /// <summary>
        /// 画切片线，null清除
        /// </summary>
        public void DrawLine(PointPairList points)
        {
            m_Points = points;
            Invalidate();
        }

        /// <summary>
        /// 横轴取值换算(对数轴取log10，非正值不可画)
        /// </summary>
        private double ToAxisX(double x)
        {
            if (m_Pane.XAxis.Type == AxisType.Log)
                return x > 0 ? Math.Log10(x) : double.NaN;
            return x;
        }

        private void GetXRange(out double min, out double max)
        {
            AxisScale scale = m_Pane.XAxis.Scale;
            if (scale.IsAuto && m_Points != null && m_Points.Count > 0)
            {
                min = double.MaxValue;
                max = double.MinValue;
                foreach (PointPair p in m_Points)
                {
                    min = Math.Min(min, p.X);
                    max = Math.Max(max, p.X);
                }
                if (min == max)
                {
                    min -= 0.5;
                    max += 0.5;
                }
                scale.SetAuto(min, max);
            }
            min = ToAxisX(scale.Min);
            max = ToAxisX(scale.Max);
            if (double.IsNaN(min) || double.IsNaN(max) || min >= max)
            {
                min = 0;
                max = 1;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(GetBackColor);
            Rectangle plot = new Rectangle(MarginLeft, MarginTop, Width - MarginLeft - MarginRight, Height - MarginTop - MarginBottom);
            if (plot.Width <= 0 || plot.Height <= 0)
                return;

            double xMin, xMax;
            GetXRange(out xMin, out xMax);
            double yMin = m_Pane.YAxis.Scale.Min;
            double yMax = m_Pane.YAxis.Scale.Max;
            if (yMax <= yMin)
                yMax = yMin + 1;

            using (Pen gridPen = new Pen(GetGridColor))
            using (Brush xBrush = new SolidBrush(m_Pane.XAxis.Scale.FontSpec.FontColor))
            using (Brush yBrush = new SolidBrush(m_Pane.YAxis.Scale.FontSpec.FontColor))
            {
                for (int i = 0; i <= Divisions; i++)
                {
                    int x = plot.Left + plot.Width * i / Divisions;
                    int y = plot.Bottom - plot.Height * i / Divisions;
                    g.DrawLine(gridPen, x, plot.Top, x, plot.Bottom);
                    g.DrawLine(gridPen, plot.Left, y, plot.Right, y);
                    double xv = xMin + (xMax - xMin) * i / Divisions;
                    if (m_Pane.XAxis.Type == AxisType.Log)
                        xv = Math.Pow(10, xv);
                    double yv = yMin + (yMax - yMin) * i / Divisions;
                    g.DrawString(xv.ToString("f" + m_Pane.XAxisDigital), Font, xBrush, x - 15, plot.Bottom + 2);
                    g.DrawString(yv.ToString("f" + m_Pane.YAxisDigital), Font, yBrush, 2, y - 6);
                }
            }
            using (Brush xTitle = new SolidBrush(m_Pane.XAxis.Title.FontSpec.FontColor))
            using (Brush yTitle = new SolidBrush(m_Pane.YAxis.Title.FontSpec.FontColor))
            {
                g.DrawString(m_Pane.XAxis.Title.Unit ?? "", Font, xTitle, plot.Right - 40, plot.Bottom + 14);
                g.DrawString(m_Pane.YAxis.Title.Unit ?? "", Font, yTitle, 2, 2);
            }
            using (Pen labelPen = new Pen(GetLabelColor))
            {
                g.DrawRectangle(labelPen, plot);
            }

            if (m_Points == null || m_Points.Count == 0)
                return;
            using (Pen linePen = new Pen(GetSignalColor))
            {
                PointF? last = null;
                foreach (PointPair p in m_Points)
                {
                    double ax = ToAxisX(p.X);
                    if (double.IsNaN(ax))
                    {
                        last = null;
                        continue;
                    }
                    PointF pt = new PointF((float)(plot.Left + (ax - xMin) / (xMax - xMin) * plot.Width),
                                           (float)(plot.Bottom - (p.Y - yMin) / (yMax - yMin) * plot.Height));
                    if (last.HasValue)
                        g.DrawLine(linePen, last.Value, pt);
                    last = pt;
                }
            }
        }
    }
}
