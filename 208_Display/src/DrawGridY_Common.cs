/*
 * Draws the horizontal Y grid for one line area and its top border. DrawY reverses the grid points
 * and, when there are at least ten, scans the first spacings for uneven gaps. If it finds them,
 * every ninth line from a chosen start index uses the grid pen and the rest a lighter pen;
 * otherwise all lines share one pen. DrawTopBottomLine draws only the top edge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Display
{
    public class DrawGridY_Common:DrawGridY
    {

        //在显示域显示网格
        public override void DrawY(Graphics graph)
        {
            int nX0, nX1 = nX0 = 0;
            Pen pen = null;
            LineStyle lineStyle = new LineStyle();
            bool bDrawDash = false;

            nX1 = m_SingleLineArea.GetFGraphRight();
            nX0 = m_SingleLineArea.GetFGraphLeft();
            pen = new Pen(m_Graph.m_clrGrid, m_Graph.m_BoldGrid);
            if (m_Graph.m_LineStyleGrid > 0)
            {
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = lineStyle.GetLineStyle(m_Graph.m_LineStyleGrid);
            }

            // With no grid points nothing is drawn.
            if (m_PelsPosition.m_aYGridPels.Count <= 0)
                return;

            Point[] pts = new Point[m_PelsPosition.m_aYGridPels.Count];
            for (int i = 0; i < m_PelsPosition.m_aYGridPels.Count; i++)
            {
                // pts[0] is the last entry of m_aYGridPels, so the scan and the index n below
                // count from that end.
                pts[i] = m_PelsPosition.m_aYGridPels[m_PelsPosition.m_aYGridPels.Count - 1 - i];
            }

            int nMinPix = 9;
            int nDetalY = 0;
            int nDetalPre = 0;
            int n = 0;
            int nWideGrid = 0;
            int nWidePre = 0;

            // Ten points are required because index 9 is read when i is 0. With all spacings
            // equal, say 20 pixels, neither branch fires and the else branch draws every line
            // alike.
            if (m_PelsPosition.m_aYGridPels.Count >= 10)
            {
                nDetalY = Math.Abs(pts[1].Y - pts[0].Y);
                nDetalPre = Math.Abs(pts[1].Y - pts[0].Y);
                for (int i = 0; i < m_PelsPosition.m_aYGridPels.Count - 1 && i < nMinPix; i++)
                {
                    nWideGrid = Math.Abs(pts[i].Y - pts[i + 1].Y);
                    if (i == 0)
                    {
                        nWidePre = Math.Abs(pts[9].Y - pts[8].Y);
                    }
                    else
                    {
                        nWidePre = Math.Abs(pts[i].Y - pts[i - 1].Y);
                    }

                    // A gap wider than the reference by more than one pixel enables two-pen
                    // drawing without moving n; a one-pixel excess is ignored.
                    if (nWideGrid > nDetalY)
                    {
                        if (nWideGrid > nDetalY + 1)
                            bDrawDash = true;
                    }
                    else if (nWidePre > nDetalPre || (nWideGrid < nDetalY && nWidePre == nDetalPre))
                    {
                        nDetalY = nWideGrid;
                        nDetalPre = nWidePre;
                        //Y轴坐标刻度间隔
                        n = i;
                        bDrawDash = true;
                    }
                }
            }

            Pen[] penSolid = new Pen[2];
            for (int j = 0; j < 2; j++)
            {
                if (j == 0)
                    penSolid[j] = new Pen(m_Graph.m_clrGrid, m_Graph.m_BoldGrid);
                else
                {
                    // The minor pen moves the view background a third of the way towards (181,
                    // 185, 188) with integer division: white gives (231, 232, 233), black gives
                    // (60, 61, 62).
                    penSolid[j] = new Pen(Color.FromArgb(m_Graph.m_clrViewBack.R + (181 - m_Graph.m_clrViewBack.R) / 3,
                        m_Graph.m_clrViewBack.G + (185 - m_Graph.m_clrViewBack.G) / 3,
    m_Graph.m_clrViewBack.B + (188 - m_Graph.m_clrViewBack.B) / 3),
                        m_Graph.m_BoldGrid);
                }

                if (m_Graph.m_LineStyleGrid > 0)
                {
                    penSolid[j].DashStyle = DashStyle.Custom;
                    penSolid[j].DashPattern = lineStyle.GetLineStyle(m_Graph.m_LineStyleGrid);
                }
            }

            if (bDrawDash)
            {
                for (int j = 0; j < m_PelsPosition.m_aYGridPels.Count; j++)
                {
                    // Indices whose offset from n is not a multiple of nMinPix get the lighter
                    // pen.
                    if ((j - n) % nMinPix != 0)
                        graph.DrawLine(penSolid[1], nX0, pts[j].Y, nX1, pts[j].Y);
                }
                // n is below nMinPix, so this draws indices n, n + 9, n + 18 and so on with the
                // grid pen.
                for (int j = n % nMinPix; j < m_PelsPosition.m_aYGridPels.Count; j += nMinPix)
                {
                    graph.DrawLine(penSolid[0], nX0, pts[j].Y, nX1, pts[j].Y);
                }
            }
            else
            {
                for (int i = 0; i < m_PelsPosition.m_aYGridPels.Count; i++)
                {
                    Point pt = m_PelsPosition.m_aYGridPels[i];
                    graph.DrawLine(pen, nX0, pt.Y, nX1, pt.Y);
                }
            }
        }

        //仅画最上边的线
        public override void DrawTopBottomLine(Graphics g)
        {
            int top = m_SingleLineArea.GetFGraphTop();
            int bottom = m_SingleLineArea.GetFGraphBottom();
            int left = m_SingleLineArea.GetFGraphLeft();
            int right = m_SingleLineArea.GetFGraphRight();

            //横向，平行于X坐标
            Pen pen = new Pen(m_Graph.m_clrGrid);
            g.DrawLine(pen, left, top, right, top);
        }
    }
}
