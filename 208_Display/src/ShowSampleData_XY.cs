/*
 * Draws the sample line straight onto a window: a pen is built from the graph attribute's colour,
 * width and optional dash style, the given points are converted into the sample point buffer, and
 * that buffer is drawn as connected lines.
 */
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Display
{
    public class ShowSampleData_XY : ShowSampleData
    {
        public Condition m_Condition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShowData(nint hWnd, Point[] aLinePels)
        {
            Graphics e = Graphics.FromHwnd(hWnd);
            if (e == null)
                return;
            // DrawLines needs at least two points, so null or shorter input returns after
            // releasing the graphics.
            if (aLinePels == null || aLinePels.Length < 2)
            {
                e.Dispose();
                return;
            }
            Pen g = new Pen(m_GraphAttribute.GetLineColor(), m_GraphAttribute.m_nLineWidth);
            // A style of zero or below keeps the pen's default solid line; above zero, LineStyle
            // supplies a custom dash pattern.
            if (m_GraphAttribute.m_LineStyle > 0)
            {
                LineStyle o = new LineStyle();
                g.DashStyle = DashStyle.Custom;
                g.DashPattern = o.GetLineStyle(m_GraphAttribute.m_LineStyle);
            }
            ConvertPoints(aLinePels, ref m_SampleDataPels);
            e.DrawLines(g, m_SampleDataPels);
            g.Dispose();
            e.Dispose();
        }

        protected ShowSampleData_XY m_pClassType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowSampleData_XY()
        {
            m_pClassType = this;
        }
    }
}
