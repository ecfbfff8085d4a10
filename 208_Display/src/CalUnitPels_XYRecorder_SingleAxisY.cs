/*
 * Places the X and Y axis unit captions for a recorder chart with a single Y axis. The X caption
 * joins the X axis name with the bracketed X unit and is measured in the X coordinate font. It is
 * anchored at the graph's bottom-right corner, either as a horizontal strip ending at that corner
 * or as a vertical strip rising beside it. Its top is stored per line. The Y caption is measured,
 * then treated as rotated. It is centred on the graph's left edge and shifted left past the value
 * labels. It is kept only if CheckYValid accepts it.
 */
using System;
using System.Linq;
using System.Drawing;

namespace Display
{
    public class CalUnitPels_XYRecorder_SingleAxisY : CalUnitPels
    {

        protected override void CalXUnitPels()
        {
            string strAxisDesc = "", strTemp = "";
            int nHeight;
            Point pPoint = new Point();
            Graphics gh;
            SizeF sSizeF;
            int nWidth, nRight, nLeft, nTop, nBottom, nFarTop;
            Rectangle RectValue;

            // Pads the per-line X unit position list so this line's index can be written below.
            // New slots default to the bottom-right corner's Y.
            while (m_MiddleData.m_nTotalLine > m_MiddleData.m_lstXUnitPos.Count)
                m_MiddleData.m_lstXUnitPos.Add(m_LineArea.m_FrbPoint.Y);

            strTemp = m_Information.m_strXUnit;
            if (m_Information.m_strXUnit != null && m_Information.m_strXUnit != "")
            {
                strTemp = " [ " + m_Information.m_strXUnit + " ] ";
            }
            strAxisDesc = m_OriginData.m_XAxisDataCondition.m_strName;
            m_PelsPosition.m_strXInfo = strAxisDesc + strTemp;

            nHeight = 0;
            if (m_PelsPosition.m_vecXCoordPels.Count != 0)
            {
                RectValue = m_PelsPosition.m_vecXCoordPels[0];
                nHeight = RectValue.Height;
            }
            pPoint.X = m_LineArea.m_SingleRect.Left + m_LineArea.m_SingleRect.Width * 7 / 10;
            pPoint.Y = m_LineArea.GetFGraphBottom() + 4 + nHeight;

            // The small bitmap only supplies a Graphics object for text measurement.
            Bitmap image = new Bitmap(30, 40);
            gh = Graphics.FromImage(image);

            sSizeF = gh.MeasureString(m_PelsPosition.m_strXInfo, m_Graph.m_lfCoordX);
            nWidth = (int)sSizeF.Width;
            m_PelsPosition.m_rtXUnit = new Rectangle(0, 0, 0, 0);

            nFarTop = m_LineArea.m_FrbPoint.Y;
            // Zoom controls take 45 pixels above the corner, so the caption is raised when they
            // show and the caption is not placed underneath.
            if (m_PelsPosition.m_bShowZoomX && !m_MiddleData.m_bXUnitUnderside)
                nFarTop -= 45;

            if (m_PelsPosition.m_strXInfo != "")
            {
                // The horizontal caption ends at the corner X and hangs down from nFarTop. For
                // example, a text width of 120 at corner X 600 gives a left edge of 480.
                if (m_MiddleData.m_bXUnitUnderside)
                {
                    nRight = m_LineArea.m_FrbPoint.X;
                    nTop = nFarTop;
                    nLeft = nRight - nWidth;
                    nBottom = nTop + (int)sSizeF.Height;
                }
                else
                {
                    // The vertical caption swaps width and height. It occupies a strip one
                    // text-height wide, right of the corner X, and ends at nFarTop. For example, a
                    // width of 120 with nFarTop at 300 gives a top of 180.
                    nLeft = m_LineArea.m_FrbPoint.X;
                    nTop = nFarTop - nWidth;
                    nRight = nLeft + (int)sSizeF.Height;
                    nBottom = nTop + nWidth;
                }

                m_PelsPosition.m_rtXUnit = new Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop);

                // Relies on the padding above to cover this line's index.
                m_MiddleData.m_lstXUnitPos[m_LineArea.GetLineIndex()] = nTop;
            }
            gh.Dispose();
        }

        protected override void CalYUnitPels()
        {
            string strUnit,strTitleUnit;
            int nLeft,nTop,nHeight,nWidth,nIndex,nMaxHeight,nSpace;
            Bitmap image;
            Graphics gh;
            Size sz;
            Point pPoint = new Point();
            SizeF sSizeF;

            if (!string.IsNullOrEmpty(m_Information.m_strYUnit))
                strTitleUnit = " [ " + m_Information.m_strYUnit + " ] ";
            else
                strTitleUnit = "";

            nMaxHeight = 0;
            for (nIndex = 0; nIndex < m_PelsPosition.m_vecYCoordPels.Count; nIndex++)
            {
                if (nMaxHeight < m_PelsPosition.m_vecYCoordPels[nIndex].Height)
                    nMaxHeight = m_PelsPosition.m_vecYCoordPels[nIndex].Height;
            }

            pPoint.X = m_LineArea.m_SingleRect.Left + nMaxHeight + 3;
            pPoint.Y = m_LineArea.GetFGraphTop() + m_LineArea.GetGraphHeight() / 2;

            strUnit = m_OriginData.m_YAxisDataCondition.m_strName + " " + strTitleUnit;

            image = new Bitmap(30, 40);
            gh = Graphics.FromImage(image);

            sSizeF = gh.MeasureString(strUnit, m_Graph.m_lfCoordY);
            // The caption is drawn rotated, so the measured text width becomes the box height and
            // the text height becomes the box width.
            sz = sSizeF.ToSize();
            nHeight = sz.Width;
            nWidth = sz.Height;
            nSpace = 4;

            // Centres the caption between the graph's left-top and left-bottom corners. For
            // example, top 100, bottom 300 and caption height 80 give 160.
            nTop = m_LineArea.m_FltPoint.Y + (m_LineArea.m_FlbPoint.Y - m_LineArea.m_FltPoint.Y)/2 - nHeight/2;
            if (m_MiddleData.m_bLineDetach == true)
            {
                nLeft = m_LineArea.m_FltPoint.X - nWidth - m_PelsPosition.m_nYCoordValueWidth;
            }
            else if(m_MiddleData.m_bSameYCoord == true)
            {
                nLeft = m_LineArea.m_FltPoint.X - nWidth - m_PelsPosition.m_nYCoordValueWidth;
            }
            else//Y方向不分离，显示所有的单位
            {
                // Each line gets its own column, one maximum unit width wide, left of the graph.
                // For example, line index 1 sits two columns left.
                nLeft = m_LineArea.m_FltPoint.X - (m_LineArea.GetLineIndex() + 1) * m_PelsPosition.m_nYCoordValueUnitMaxWidth;
            }
            // Leaves a 4-pixel gap between the caption and the graph or labels.
            nLeft -= nSpace;

            // CheckYValid may adjust the box through its ref arguments. If it rejects the box, the
            // caption text and rectangle are cleared.
            if (CheckYValid(ref nLeft, ref nTop, ref nWidth, ref nHeight))
            {
                m_PelsPosition.m_strYInfo = strUnit;
                m_PelsPosition.m_rtYUnit = new Rectangle(nLeft, nTop, nWidth, nHeight);
            }
            else
            {
                m_PelsPosition.m_strYInfo = "";
                m_PelsPosition.m_rtYUnit = new Rectangle(0, 0, 0, 0);
            }

            gh.Dispose();
        }
    }
}
