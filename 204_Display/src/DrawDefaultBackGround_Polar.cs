/*
 * Draws the empty polar-chart background: the panel is cleared, the title is drawn, and a square
 * centred inside a fixed margin gets solid axis lines on the left and bottom and dashed grid lines
 * on the top and right. The square also gets dashed lines crossing at its centre and five dashed
 * concentric ellipses. GetMaxSquare turns the margin rectangle into the largest centred square.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Display
{
    public class DrawDefaultBackGround_Polar : DrawDefaultBackGround
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawNoLineBackGround(Graphics g)
        {
            if (m_ColorStyle == null)
                return;

            // The margins are 33 px on each side and 21 px at the top and bottom of the parent
            // control.
            Rectangle rect = new Rectangle(33, 21, m_Chat.m_Parent.Size.Width - 66, m_Chat.m_Parent.Height - 42);
            GetMaxSquare(rect.Left, rect.Top, rect.Right, rect.Bottom, out rect);

            Pen PenLine = new Pen(m_ColorStyle.ClrAxis);
            Pen PenLine1 = new Pen(m_ColorStyle.ClrGrid);
            PenLine1.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;

            PenLine1.DashPattern = new float[] { 15, 5 };

            g.Clear(m_ColorStyle.ClrChartPanel);
            DrawTitle(g);

            //画边框
            g.DrawLine(PenLine, new Point(rect.Left, rect.Top), new Point(rect.Left, rect.Bottom));
            g.DrawLine(PenLine, new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom));
            g.DrawLine(PenLine1, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top));
            g.DrawLine(PenLine1, new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom));

            //写坐标标轴
            PointF PolePoint = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            g.DrawLine(PenLine1, new PointF(rect.Left, PolePoint.Y), new PointF(rect.Right, PolePoint.Y));
            g.DrawLine(PenLine1, new PointF(PolePoint.X, rect.Top), new PointF(PolePoint.X, rect.Bottom));

            // This is integer division, so a side of 203 gives a ring spacing of 40.
            float dbXInterval = rect.Width / 5, dbYInterval = rect.Height / 5;
            int nTemp = 5;
            for (int j = 1; j <= nTemp; j++)
            {
                // Ring j has size interval*j and is offset by (5-j)*interval/2; with an interval
                // of 40, ring 1 starts 81 px in and is 40 wide, and ring 5 starts 1 px in and is
                // 200 wide.
                g.DrawEllipse(
                     PenLine1, rect.Left + 1 + (nTemp - j) * dbXInterval / 2, rect.Top + 1 + (nTemp - j) * dbYInterval / 2, dbXInterval * j, dbYInterval * j);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool GetMaxSquare(int nLeft, int nTop, int nRight, int nBottom, out Rectangle rect)
        {
            int nWidth = nRight - nLeft;
            int nHeight = nBottom - nTop;
            if (nHeight == nWidth)
            {
            }
            else if (nHeight > nWidth)
            {
                // The longer side is trimmed by half the difference on each end; for example, 300
                // wide by 200 high moves the left edge 50 px right.
                int nTemp = nHeight - nWidth;
                int nTemp1 = nTemp / 2;
                nTop += nTemp1;
                nBottom -= nTemp1;
            }
            else
            {
                int nTemp = nWidth - nHeight;
                int nTemp1 = nTemp / 2;
                nLeft += nTemp1;
                nRight -= nTemp1;
            }
            rect = new Rectangle();
            rect.X = nLeft;
            rect.Y = nTop;
            // The side becomes the smaller of width and height, so the result is always square and
            // returns true.
            rect.Width = rect.Height = nWidth;
            if (nHeight < nWidth)
                rect.Width = rect.Height = nHeight;
            return true;
        }

    }
}
