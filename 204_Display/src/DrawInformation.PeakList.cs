/*
 * Draws the peak overlay of a single-curve chart: numbered marks at each peak pixel, a filled box
 * listing peak values, and a curve name label at the right edge. It also stores drag offsets for
 * the peak and statistics boxes. The drag handlers store offsets relative to the curve rectangle's
 * top-left corner, and DrawPeakListTagAndValue adds that corner back when placing the box.
 * DrawPeakListTagAndValue draws the marks before the box, so the box paints over any marks beneath
 * it. The box position is kept in m_rtPeakList between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Display
{
    /// <summary>
    /// 统计功能
    /// 1、显示曲线，峰值，最优速度点等信息。
    /// 2、数据统计，最大点，最小点，
    /// </summary>
    public partial class DrawInformation : IDrawInformation
    {
        /// <summary>
        /// 移动统计信息的命中矩形 
        /// </summary>
        /// <param name="ipDisValue">矩形移动偏移量</param>
        public override void SetStatRectTrackerDisMove(Point ipDisValue)
        {
            // Turns an absolute point into an offset from the curve rectangle's top-left corner;
            // for example, a point at (250,120) with the area at (50,20) stores (200,100).
            int X0 = 0, Y0 = 0;
            if (m_SingleLineArea == null || m_PelsPosition == null) return;
            X0 = m_SingleLineArea.m_SingleRect.Left;
            Y0 = m_SingleLineArea.m_SingleRect.Top;
            m_PelsPosition.m_ipStatDisValue.X = ipDisValue.X - X0;
            m_PelsPosition.m_ipStatDisValue.Y = ipDisValue.Y - Y0;
        }
        /// <summary>
        /// 在曲线区域右侧绘制曲线名称，并设置统计信息的偏移量
        /// </summary>
        /// <param name="graph">画布工具</param>
        private void DrawSignalName(Graphics graph)
        {
            /*绘制曲线名称信息*/
            int xEnd = 0, yInfo = m_SingleLineArea.GetFGraphTop();
            string info = m_PelsPosition.m_strYInfo;

            // The text width from this measurement sets the right alignment, but the string is
            // drawn with m_lfInfoTitle, not the measured m_lfCursor font.
            SizeF sz = graph.MeasureString(info, m_Graph.m_lfCursor);
            var size = sz.ToSize();

            // Right-aligns the label 3 px inside the area: with Left 50, Width 600 and text width
            // 80, xEnd = 600 + 50 - 80 - 3 = 567.
            xEnd = m_SingleLineArea.m_SingleRect.Width + m_SingleLineArea.m_SingleRect.Left - size.Width - 3;
            m_rtChInfo = new Rectangle(xEnd, yInfo, size.Width, size.Height);

            // Despite its name, this value comes from the rectangle's Left; with the +4 at the
            // draw call, the text starts 1 px right of m_rtChInfo.Left.
            int yTitle = m_rtChInfo.Left - 3;
            Brush brushFore = new SolidBrush(m_Graph.m_clrInfoTitle);

            int y = m_rtChInfo.Top;
            graph.DrawString(info, m_Graph.m_lfInfoTitle, brushFore, yTitle + 4, y);

            // Places the statistics box so its right edge meets m_FrtPoint.X. The offset is stored
            // relative to the area, in the same form SetStatRectTrackerDisMove writes.
            m_PelsPosition.m_ipStatDisValue.X = m_SingleLineArea.m_FrtPoint.X - m_SingleLineArea.m_SingleRect.Left - m_PelsPosition.m_nStatWidth;
            m_PelsPosition.m_ipStatDisValue.Y = m_SingleLineArea.m_FrtPoint.Y - m_SingleLineArea.m_SingleRect.Top;
        }
        /// <summary>
        /// 画峰值数据标志和矩形备注信息
        /// </summary>
        /// <param name="graph">图形句柄</param>
        public override void DrawPeakListTagAndValue(Graphics graph)
        {
            int xStart = 0, yStart = 0, xEnd = 0, yEnd = 0;

            if (graph == null) return;
            if (m_PelsPosition == null || m_Graph == null) return;
            if (!m_bDrawPeak) return;
            // When the graph is hidden, the stored rectangle is emptied so it no longer holds an
            // earlier box position, and nothing is drawn.
            if (!m_PelsPosition.m_bShowGraph)
            {
                m_rtPeakList = new Rectangle(0, 0, 0, 0);
                return;
            }

            /*峰值标签*/
            DrawPeakListMark(graph, m_PelsPosition);

            /*峰值数值信息*/
            if (MiddleData.m_bFixedPeak)
            {
                // Fixed mode pins the box to the area's top-right corner with the MiddleData size
                // and ignores any drag offset.
                xStart = m_SingleLineArea.m_SingleRect.Right - m_MiddleData.m_nPeakWidth;
                yStart = m_SingleLineArea.m_SingleRect.Top;
                xEnd = xStart + m_MiddleData.m_nPeakWidth;
                yEnd = yStart + m_MiddleData.m_nPeakHeight;
            }
            else
            {
                // Floating mode places the box at the area's corner plus the dragged offset, sized
                // from PelsPosition.
                xStart = m_SingleLineArea.m_SingleRect.Left + m_PelsPosition.m_ipPeakDisValue.X;
                yStart = m_SingleLineArea.m_SingleRect.Top + m_PelsPosition.m_ipPeakDisValue.Y;
                xEnd = xStart + m_PelsPosition.m_nPeakWidth;
                yEnd = yStart + m_PelsPosition.m_nPeakHeigth;
            }
            m_rtPeakList = new Rectangle(xStart, yStart, xEnd - xStart, yEnd - yStart);

            //峰值信息移出曲线区域时，恢复到默认位置
            if (!m_SingleLineArea.m_SingleRect.IntersectsWith(m_rtPeakList) && !MiddleData.m_bFixedPeak)
            {
                m_PelsPosition.m_ipPeakDisValue.X = 0;
                m_PelsPosition.m_ipPeakDisValue.Y = 0;
                xStart = m_SingleLineArea.m_SingleRect.Left + m_PelsPosition.m_ipPeakDisValue.X;
                yStart = m_SingleLineArea.m_SingleRect.Top + m_PelsPosition.m_ipPeakDisValue.Y;
                xEnd = xStart + m_PelsPosition.m_nPeakWidth;
                yEnd = yStart + m_PelsPosition.m_nPeakHeigth * m_PelsPosition.m_vecPeakValue.Count;
                m_rtPeakList = new Rectangle(xStart, yStart, xEnd - xStart, yEnd - yStart);
            }

            SolidBrush brush = new SolidBrush(m_Graph.m_clrInfoBack);
            Rectangle rtPeak = new Rectangle(m_rtPeakList.Left, m_rtPeakList.Top, m_rtPeakList.Width, m_rtPeakList.Height);
            // The background is filled before the empty check, so an empty list still shows a
            // blank box.
            graph.FillRectangle(brush, rtPeak);

            if (m_PelsPosition.m_vecPeakValue.Count == 0) return;

            // The title band is as tall as the first entry measured in the title font, and spans
            // the full box width.
            graph.FillRectangle(new SolidBrush(m_Graph.m_clrInfoTitleBack), rtPeak.Left, rtPeak.Top, rtPeak.Width, graph.MeasureString(m_PelsPosition.m_vecPeakValue[0], m_Graph.m_lfInfoTitle).ToSize().Height);
            SolidBrush brushFore1 = new SolidBrush(m_Graph.GetLineColor());
            SolidBrush brushFore = new SolidBrush(m_Graph.m_clrInfoTitle);
            string info = "";
            int x = rtPeak.Left, y = rtPeak.Top;

            // Entry 0 is drawn as a title with the title font and color. Later entries use the
            // stat font in the curve's line color. y advances by each string's own measured
            // height, so lines stack without gaps or overlap.
            for (int i = 0; i < m_PelsPosition.m_vecPeakValue.Count; i++)
            {
                info = String.Format("{0:s}", m_PelsPosition.m_vecPeakValue[i]);
                if (i == 0)
                {
                    graph.DrawString(info, m_Graph.m_lfInfoTitle, brushFore, x, y);
                    y += graph.MeasureString(info, m_Graph.m_lfInfoTitle).ToSize().Height;
                }
                else
                {
                    graph.DrawString(info, m_Graph.m_lfStat, brushFore1, x, y);
                    y += graph.MeasureString(info, m_Graph.m_lfStat).ToSize().Height;
                }
            }

            brushFore1.Dispose();
            brushFore.Dispose();
        }

        /// <summary>
        /// 根据统计值和矩形位置画出矩形，默认画在左边或者上边,峰值数据有指针,由于峰值数据与速度无关，是测量峰值参数绘制，所以修改的接口类
        /// </summary>
        /// <param name="graph">画布工具</param>
        /// <param name="pPelsPosition">峰值数据</param>
        public void DrawPeakListMark(Graphics graph, PelsPosition pPelsPosition)
        {
            // Returns early only on a null parameter; the visibility checks below read the
            // m_PelsPosition field, not pPelsPosition.
            if (pPelsPosition == null) return;

            int tag_x = 0, tag_y = 0, nMarkWidth = 5, nMarkHeigth = 5, i = 0;
            Pen penMark = new Pen(Color.Black, 1);
            penMark.DashStyle = DashStyle.Solid;
            SolidBrush peakbrush = new SolidBrush(Color.FromArgb(128, 0, 128));

            //峰值标签
            if (!m_bDrawPeak) return;       //返回为0，不显示峰值标签。
            // No marks are drawn when m_bDirection is set.
            if (m_PelsPosition.m_bDirection) return;

            // Each peak gets two diagonal lines forming a 10×10 X centered on the point, with its
            // 1-based index centered above it. The label's bottom sits 5 px above the point, so
            // the third peak is labeled "3".
            foreach (Point pt in pPelsPosition.m_aPeakPelsValue)
            {
                tag_x = pt.X;
                tag_y = pt.Y;
                graph.DrawLine(penMark, tag_x - nMarkWidth, tag_y - nMarkHeigth, tag_x + nMarkWidth, tag_y + nMarkHeigth);
                graph.DrawLine(penMark, tag_x + nMarkWidth, tag_y - nMarkHeigth, tag_x - nMarkWidth, tag_y + nMarkHeigth);

                String info = String.Format("{0:d}", i + 1);
                SizeF sz = graph.MeasureString(info, new Font("微软雅黑", 8));
                var size = sz.ToSize();
                graph.DrawString(info, new Font("微软雅黑", 8), peakbrush, tag_x - size.Width / 2, tag_y - size.Height - nMarkHeigth);

                i++;
            }
        }

        /// <summary>
        /// 移动峰值数据的命中矩形
        /// </summary>
        /// <param name="ipDisValue">矩形移动偏移量</param>
        public override void SetPeakRectTrackerDisMove(Point ipDisValue)
        {
            // Uses the same conversion as SetStatRectTrackerDisMove; the floating branch of
            // DrawPeakListTagAndValue adds the area's corner back.
            int X0 = 0, Y0 = 0;
            if (m_SingleLineArea == null || m_PelsPosition == null) return;
            X0 = m_SingleLineArea.m_SingleRect.Left;
            Y0 = m_SingleLineArea.m_SingleRect.Top;
            m_PelsPosition.m_ipPeakDisValue.X = ipDisValue.X - X0;
            m_PelsPosition.m_ipPeakDisValue.Y = ipDisValue.Y - Y0;
        }


        /// <summary>
        /// 滞后点数绘制图形,由于该数值和速度没关系，是测量峰值参数，所以修改的接口类
        /// </summary>
        /// <param name="graph">图形句柄</param>
        /// <param name="pPelsPosition">画图位置</param>
        public void DrawFzListMark(Graphics graph, PelsPosition pPelsPosition)
        {
            if (pPelsPosition == null) return;

            int tag_x = 0, tag_y = 0, nMarkWidth = 5, nMarkHeigth = 5, i = 0;
            Pen penMark = new Pen(Color.Black, 1);
            penMark.DashStyle = DashStyle.Solid;
            SolidBrush peakbrush = new SolidBrush(Color.FromArgb(128, 0, 128));

            //峰值标签
            if (!m_bDrawFz) return;       //返回为0，不显示峰值标签。
            // Like the peak marks, these are hidden when m_bDirection is set; they are gated by
            // m_bDrawFz rather than m_bDrawPeak.
            if (m_PelsPosition.m_bDirection) return;

            // Draws a plus-shaped 10×10 cross at each point of m_aFzPelsValue, numbered from 1 and
            // placed like the peak labels.
            foreach (Point pt in pPelsPosition.m_aFzPelsValue)
            {
                tag_x = pt.X;
                tag_y = pt.Y;
                graph.DrawLine(penMark, tag_x, tag_y - nMarkHeigth, tag_x, tag_y + nMarkHeigth);
                graph.DrawLine(penMark, tag_x - nMarkWidth, tag_y, tag_x + nMarkWidth, tag_y);//X

                String info = String.Format("{0:d}", i + 1);
                SizeF sz = graph.MeasureString(info, new Font("微软雅黑", 8));
                var size = sz.ToSize();
                graph.DrawString(info, new Font("微软雅黑", 8), peakbrush, tag_x - size.Width / 2, tag_y - size.Height - nMarkHeigth);

                i++;
            }
        }
    }
}
