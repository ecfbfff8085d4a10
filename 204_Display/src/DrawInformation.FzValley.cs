/*
 * Draws the draggable frequency and valley information boxes on the analysis chart, the numbered
 * cross markers at valley points, and the zoom markers. Each box sits at the single-line area's
 * top-left corner plus a drag offset kept in m_PelsPosition. The Set...TrackerDisMove methods turn
 * an absolute drag point into that offset, and the draw methods add it back. They store the
 * resulting rectangle in m_rtFzList or m_rtValleyList and reset the offset to zero when the box no
 * longer overlaps the area. A box is a filled background, a title band sized to the first string,
 * and then all strings stacked by their measured heights.
 */
using System;
using System.Linq;
using System.Drawing;

namespace Display
{
    #region 分析图显示调节用户控件类
    /// <summary>
    /// 分析图显示调节用户控件类
    /// </summary>
    public partial class DrawInformation : IDrawInformation
    {
        #region 操作
        #region 绘制频率标注及数值

        /// <summary>
        /// 绘制频率标注及数值
        /// </summary>
        /// <param name="graph">图形对象</param>
        public override void DrawFzListTagAndValue(Graphics graph)
        {
            // With no Graphics object nothing is drawn, and m_rtFzList keeps whatever rectangle
            // the last draw stored.
            if (graph == null)
            {
                return;
            }
            // m_Graph supplies the colours and fonts and m_PelsPosition supplies the geometry and
            // text, so both are needed for every step below.
            if (m_Graph == null || m_PelsPosition == null)
            {
                return;
            }
            if (!m_bDrawFz)
            {
                return;
            }
            // A hidden chart clears the stored rectangle to zero size, so clicks stop matching a
            // box that is no longer drawn.
            if (!m_PelsPosition.m_bShowGraph)
            {
                m_rtFzList = new Rectangle(0, 0, 0, 0);
                return;
            }
            // The frequency marks are drawn before the box, so the box and its text paint over any
            // mark it covers.
            DrawFzListMark(graph, m_PelsPosition);
            int nLineLeft = 0;
            int nLineRight = 0;
            int nLineTop = 0;
            int nLineBottom = 0;
            //把绘制范围附值给全局变量，以便鼠标点击事件来进行判断
            nLineLeft = m_SingleLineArea.m_SingleRect.Left + m_PelsPosition.m_ipFzDisValue.X;
            // Example: area at Left 100, Top 50, offset (20, 10), width 120 and height 80 give the
            // rectangle (120, 60, 120, 80).
            nLineTop = m_SingleLineArea.m_SingleRect.Top + m_PelsPosition.m_ipFzDisValue.Y;
            nLineRight = nLineLeft + m_PelsPosition.m_nFzWidth;
            nLineBottom = nLineTop + m_PelsPosition.m_nFzHeigth;
            m_rtFzList = new Rectangle(nLineLeft, nLineTop, nLineRight - nLineLeft, nLineBottom - nLineTop);
            // A box dragged completely outside the area is put back at the area's top-left corner
            // by zeroing the stored offset, so later draws also start from there.
            if (!m_SingleLineArea.m_SingleRect.IntersectsWith(m_rtFzList))
            {
                //超出显示区域时复位偏移
                m_PelsPosition.m_ipFzDisValue.X = 0;
                m_PelsPosition.m_ipFzDisValue.Y = 0;
                nLineLeft = m_SingleLineArea.m_SingleRect.Left + m_PelsPosition.m_ipFzDisValue.X;
                nLineTop = m_SingleLineArea.m_SingleRect.Top + m_PelsPosition.m_ipFzDisValue.Y;
                nLineRight = nLineLeft + m_PelsPosition.m_nFzWidth;
                // In this reset branch the height is the per-row height multiplied by the number
                // of strings, not the single height used above.
                nLineBottom = nLineTop + m_PelsPosition.m_nFzHeigth * m_PelsPosition.m_vecFzValue.Count;
                m_rtFzList = new Rectangle(nLineLeft, nLineTop, nLineRight - nLineLeft, nLineBottom - nLineTop);
            }
            // The background is filled even when there are no strings, so an empty list still
            // shows an empty box.
            SolidBrush solid = new SolidBrush(m_Graph.m_clrInfoBack);
            Rectangle rectTemp = new Rectangle(m_rtFzList.Left, m_rtFzList.Top, m_rtFzList.Width, m_rtFzList.Height);
            graph.FillRectangle(solid, rectTemp);
            // With no strings there is no title to measure, so the method stops before index 0 is
            // read.
            if (m_PelsPosition.m_vecFzValue.Count == 0)
            {
                return;
            }
            //进行标题背景绘制
            graph.FillRectangle(
                new SolidBrush(m_Graph.m_clrInfoTitleBack),
                rectTemp.Left, rectTemp.Top, rectTemp.Width,
                graph.MeasureString(m_PelsPosition.m_vecFzValue[0], m_Graph.m_lfInfoTitle).ToSize().Height
                );
            // Data rows use the chart's line colour and the title uses the info-title colour, with
            // separate brushes that are disposed after the loop.
            SolidBrush Brush_LineTitle = new SolidBrush(m_Graph.GetLineColor());
            SolidBrush brush_Title = new SolidBrush(m_Graph.m_clrInfoTitle);
            string strCoord = "";
            int nFzLeft = rectTemp.Left;
            int nFzTop = rectTemp.Top;
            for (int i = 0; i < m_PelsPosition.m_vecFzValue.Count; i++)
            {
                // String does not implement IFormattable, so the "s" specifier has no effect and
                // each entry is drawn as stored.
                strCoord = string.Format("{0:s}", m_PelsPosition.m_vecFzValue[i]);
                if (i == 0)
                {
                    //标题
                    graph.DrawString(strCoord,
                        m_Graph.m_lfInfoTitle, brush_Title,
                        nFzLeft, nFzTop);
                    // Each row moves the next row down by its own measured height in its own font,
                    // so the title and data rows can differ in height.
                    nFzTop += graph.MeasureString(strCoord, m_Graph.m_lfInfoTitle).ToSize().Height;
                }
                else
                {
                    //该行数据
                    graph.DrawString(strCoord,
                        m_Graph.m_lfStat, Brush_LineTitle,
                        nFzLeft, nFzTop);
                    nFzTop += graph.MeasureString(strCoord, m_Graph.m_lfStat).ToSize().Height;
                }
            }
            Brush_LineTitle.Dispose();
            brush_Title.Dispose();
        }
        #endregion
        #region 设置频率区域接受的DisValue偏移数字
        /// <summary>
        /// ip控件鼠标拖动坐标值
        /// </summary>
        /// <param name="ipDisValue">拖动坐标的位置</param>
        public override void SetFzRectTrackerDisMove(Point ipDisValue)
        {
            // Without the area or the geometry there is no origin to measure the offset from, so
            // the drag is ignored.
            if (m_SingleLineArea == null || m_PelsPosition == null)
            {
                return;
            }
            int nLineLeft = m_SingleLineArea.m_SingleRect.Left;
            int nLineTop = m_SingleLineArea.m_SingleRect.Top;
            // The drag point is stored relative to the area's top-left corner, which the draw
            // method adds back. Example: a drag to (150, 90) with the area at (100, 50) stores
            // (50, 40), and the next draw puts the box at (150, 90).
            m_PelsPosition.m_ipFzDisValue.X = ipDisValue.X - nLineLeft;
            m_PelsPosition.m_ipFzDisValue.Y = ipDisValue.Y - nLineTop;
            return;
        }
        #endregion
        #region 绘制谷值标注及数值
        /// <summary>
        /// 绘制谷值标注及数值
        /// </summary>
        /// <param name="graph">图形对象</param>
        /// <param name="pPelsPosition">分析图几何</param>
        public void DrawValleyListMark(Graphics graph, PelsPosition pPelsPosition)
        {
            if (pPelsPosition == null)
            {
                return;
            }
            if (!m_bDrawValley)
            {
                return;
            }
            // When m_PelsPosition.m_bDirection is set, no valley marks are drawn.
            if (m_PelsPosition.m_bDirection)
            {
                return;
            }
            //创建画笔
            Pen pen = new Pen(Color.Red, 1f);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            SolidBrush brush = new SolidBrush(Color.FromArgb(128, 0, 128));

            // The mark's arms reach 5 pixels from the point. Two of the diagonal ends stop at 3
            // pixels, so the diagonals are not symmetric.
            int GoldTagSize = 5;
            int GoldCenterFrequyRad = 3;
            int nIndex = 0;
            int nLineLeft;
            int nLineTop;
            // Marks are numbered from 1 in the order of m_aValleyPelsValue, which gives each one a
            // number to match against the list box.
            foreach (Point ipCurrent in pPelsPosition.m_aValleyPelsValue)
            {
                nLineLeft = ipCurrent.X;
                nLineTop = ipCurrent.Y;
                //绘制谷值交叉符号
                graph.DrawLine(pen, nLineLeft - GoldTagSize, nLineTop - GoldTagSize,
                                    nLineLeft + GoldCenterFrequyRad, nLineTop + GoldCenterFrequyRad);
                // This is the vertical arm, centred on the point and 10 pixels long.
                graph.DrawLine(pen, nLineLeft, nLineTop - GoldTagSize,
                                    nLineLeft, nLineTop + GoldTagSize);
                graph.DrawLine(pen, nLineLeft + GoldCenterFrequyRad, nLineTop - GoldCenterFrequyRad,
                                    nLineLeft - GoldTagSize, nLineTop + GoldTagSize);
                // This is the horizontal arm, from 5 pixels right of the point to 5 pixels left.
                graph.DrawLine(pen, nLineLeft + GoldTagSize, nLineTop, nLineLeft - GoldTagSize, nLineTop);

                //绘制谷值序号
                string strCoord = string.Format("{0:d}", nIndex + 1);
                SizeF sizeProvice = graph.MeasureString(strCoord, new Font("微软雅黑", (float)8.0));
                Size size = sizeProvice.ToSize();
                // The number is centred above the mark, with its bottom edge 5 pixels above the
                // point. Example: a label 7 by 15 at point (200, 300) is drawn at (197, 280),
                // since 7 / 2 is 3 in integer division.
                graph.DrawString(strCoord, new Font("微软雅黑", (float)8.0), brush, nLineLeft - size.Width / 2, nLineTop - size.Height - GoldTagSize);
                ++nIndex;
            }
            pen.Dispose();
            brush.Dispose();
        }
        #endregion
        #region 绘制谷值标签及数值
        /// <summary>
        /// 绘制谷值标签及数值
        /// </summary>
        /// <param name="graph">图形对象</param>
        public override void DrawValleyListTagAndValue(Graphics graph)
        {
            if (graph == null)
            {
                return;
            }
            if (m_Graph == null || m_PelsPosition == null)
            {
                return;
            }
            if (!m_bDrawValley)
            {
                return;
            }
            if (!m_PelsPosition.m_bShowGraph)
            {
                m_rtValleyList = new System.Drawing.Rectangle(0, 0, 0, 0);
                return;
            }
            // Without valley coordinates the method returns before drawing marks or the box, and
            // m_rtValleyList keeps its previous rectangle.
            if (m_PelsPosition.m_aValleyCoordValue.Count < 1)
            {
                return;
            }
            // The valley marks are drawn first, so the box paints over any mark it covers.
            DrawValleyListMark(graph, m_PelsPosition);
            int nLineLeft = 0;
            int nLineRight = 0;
            int nLineTop = 0;
            int nLineBottom = 0;
            //绘制范围
            nLineLeft = m_SingleLineArea.m_SingleRect.Left + m_PelsPosition.m_ipValleyDisValue.X;
            // The box is placed as in the frequency box: area top-left plus the stored valley
            // offset, sized by m_nValleyWidth and m_nValleyHeigth.
            nLineTop = m_SingleLineArea.m_SingleRect.Top + m_PelsPosition.m_ipValleyDisValue.Y;
            nLineRight = nLineLeft + m_PelsPosition.m_nValleyWidth;
            nLineBottom = nLineTop + m_PelsPosition.m_nValleyHeigth;
            m_rtValleyList = new Rectangle(nLineLeft, nLineTop,
                nLineRight - nLineLeft, nLineBottom - nLineTop);
            if (!m_SingleLineArea.m_SingleRect.IntersectsWith(m_rtValleyList))
            {
                //超出显示区域时复位偏移
                m_PelsPosition.m_ipValleyDisValue.X = 0;
                // The offset is zeroed so the box starts again at the area's top-left corner. The
                // height becomes the per-row height multiplied by the number of valley strings.
                m_PelsPosition.m_ipValleyDisValue.Y = 0;
                nLineLeft = m_SingleLineArea.m_SingleRect.Left + m_PelsPosition.m_ipValleyDisValue.X;
                nLineTop = m_SingleLineArea.m_SingleRect.Top + m_PelsPosition.m_ipValleyDisValue.Y;
                nLineRight = nLineLeft + m_PelsPosition.m_nValleyWidth;
                nLineBottom = nLineTop + m_PelsPosition.m_nValleyHeigth * m_PelsPosition.m_vecValleyValue.Count;
                m_rtValleyList = new Rectangle(nLineLeft, nLineTop,
                    nLineRight - nLineLeft, nLineBottom - nLineTop);
            }
            SolidBrush solid = new SolidBrush(m_Graph.m_clrInfoBack);
            Rectangle rt = new Rectangle(m_rtValleyList.Left, m_rtValleyList.Top,
                m_rtValleyList.Width, m_rtValleyList.Height);
            graph.FillRectangle(solid, rt);
            if (m_PelsPosition.m_vecValleyValue.Count == 0)
            {
                return;
            }
            // The title band spans the box width and is as tall as the first string measured in
            // the title font.
            graph.FillRectangle(
                new SolidBrush(m_Graph.m_clrInfoTitleBack),
                rt.Left, rt.Top, rt.Width,
                graph.MeasureString(m_PelsPosition.m_vecValleyValue[0], m_Graph.m_lfInfoTitle).ToSize().Height
                );
            SolidBrush Brush_LineTitle = new SolidBrush(m_Graph.GetLineColor());
            SolidBrush Brush_Title = new SolidBrush(m_Graph.m_clrInfoTitle);
            string strCoord = "";
            int nLeft = rt.Left;
            int nTop = rt.Top;
            // Row 0 is the title in the title font. The other rows use the stat font, and each row
            // moves the next one down by its own measured height.
            for (int i = 0; i < m_PelsPosition.m_vecValleyValue.Count; i++)
            {
                strCoord = string.Format("{0:s}", m_PelsPosition.m_vecValleyValue[i]);
                if (i == 0)
                {
                    //标题
                    graph.DrawString(strCoord,
                        m_Graph.m_lfInfoTitle,
                        Brush_Title,
                        nLeft, nTop);
                    nTop += graph.MeasureString(strCoord, m_Graph.m_lfInfoTitle).ToSize().Height;
                }
                else
                {
                    //该行数据
                    graph.DrawString(strCoord, m_Graph.m_lfStat, Brush_LineTitle, nLeft, nTop);
                    nTop += graph.MeasureString(strCoord, m_Graph.m_lfStat).ToSize().Height;
                }
            }
            Brush_LineTitle.Dispose();
            Brush_Title.Dispose();
        }
        #endregion
        #region 设置谷值区域接受的DisValue偏移数字
        /// <summary>
        /// ip控件鼠标拖动坐标值
        /// </summary>
        /// <param name="ipDisValue">拖动坐标的位置</param>
        public override void SetValleyRectTrackerDisMove(Point ipDisValue)
        {
            if (m_SingleLineArea == null || m_PelsPosition == null)
            {
                return;
            }
            int nLineLeft = m_SingleLineArea.m_SingleRect.Left;
            int nLineTop = m_SingleLineArea.m_SingleRect.Top;
            // The stored offset is relative to the area's top-left corner. This mirrors
            // SetFzRectTrackerDisMove, but for the valley box.
            m_PelsPosition.m_ipValleyDisValue.X = ipDisValue.X - nLineLeft;
            m_PelsPosition.m_ipValleyDisValue.Y = ipDisValue.Y - nLineTop;
            return;
        }
        #endregion
        #region 绘制缩放标签及数值
        /// <summary>
        /// 绘制缩放标签及数值
        /// </summary>
        /// <param name="graph">图形对象</param>
        public override void DrawZoomIn(Graphics graph)
        {
            if (m_SingleLineArea == null)
            {
                return;
            }
            if (m_PelsPosition == null)
            {
                return;
            }
            if (m_Graph != null)
            {
                //缩放框颜色
                Color color = new Color();
                // ZoomGrid is used for the rounded frame and ZoomViewBack for the plus sign inside
                // it.
                color = m_Graph.ZoomGrid;
                //缩放符号颜色
                Color color1 = new Color();
                color1 = m_Graph.ZoomViewBack;
                int x1 = 0;
                int y1 = 0;
                int wid = 0;
                int y2 = 0;
                //符号半长
                int arroow = 5;
                //绘制x轴缩放标记
                if (m_PelsPosition.m_bShowZoomX)
                {
                    // The X and Y markers share one size but have separate positions, and either
                    // flag can be off independently.
                    x1 = m_PelsPosition.m_ipXZoomInValue.X;
                    y1 = m_PelsPosition.m_ipXZoomInValue.Y;
                    wid = m_PelsPosition.m_nZoomInOutWidth;
                    y2 = m_PelsPosition.m_nZoomInOutHeight;
                    // The frame is drawn first so the plus sign is painted on top of it.
                    DrawRoundRectangle(x1, y1, wid, y2, arroow, graph, color);
                    // This is the vertical bar of the plus sign: 3 wide and 13 long (2 × 5 + 3),
                    // centred on the marker. Example: a marker at (10, 20) sized 16 by 16 has its
                    // centre at (18, 28), which gives the bar rectangle (16.5, 21.5, 3, 13).
                    graph.FillRectangle(new SolidBrush(color1), new RectangleF(x1 + wid / 2f - 1.5F, y1 + y2 / 2f - 1.5F - arroow, 3, arroow * 2 + 3));
                    // This is the horizontal bar, built the same way with width and height
                    // swapped, so both bars cross at the marker centre.
                    graph.FillRectangle(new SolidBrush(color1), new RectangleF(x1 + wid / 2f - 1.5F - arroow, y1 + y2 / 2f - 1.5F, arroow * 2 + 3, 3));
                }
                //绘制y轴缩放标记
                if (m_PelsPosition.m_bShowZoomY)
                {
                    x1 = m_PelsPosition.m_ipYZoomInValue.X;
                    y1 = m_PelsPosition.m_ipYZoomInValue.Y;
                    wid = m_PelsPosition.m_nZoomInOutWidth;
                    y2 = m_PelsPosition.m_nZoomInOutHeight;
                    DrawRoundRectangle(x1, y1, wid, y2, arroow, graph, color);
                    graph.FillRectangle(new SolidBrush(color1), new RectangleF(x1 + wid / 2f - 1.5F, y1 + y2 / 2f - 1.5F - arroow, 3, arroow * 2 + 3));
                    graph.FillRectangle(new SolidBrush(color1), new RectangleF(x1 + wid / 2f - 1.5F - arroow, y1 + y2 / 2f - 1.5F, arroow * 2 + 3, 3));
                }
            }
            else
            {
                // Without m_Graph there are no colours for the markers, so nothing is drawn.
                return;
            }
            return;
        }
        #endregion

        #endregion
    }
    #endregion
}
