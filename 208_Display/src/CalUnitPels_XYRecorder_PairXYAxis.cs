/*
 * Computes where the axis-title labels of a paired X/Y recorder chart go, as pixel rectangles
 * stored in m_PelsPosition. Each label is the axis data name plus an optional bracketed unit. Its
 * size is measured with the coordinate font on a throwaway bitmap. The X label is placed at the
 * lower-right plot corner, and its top edge is recorded per line in m_MiddleData.m_lstXUnitPos.
 * The Y label is turned sideways and centred beside the plot's left edge.
 */
using System;
using System.Linq;

using System.Drawing;


namespace Display
{
    public class CalUnitPels_XYRecorder_PairXYAxis : CalUnitPels
    {
        protected override void CalXUnitPels()
        {
            string unitInfo = null;
            int nDefault = 0;

            // Pad the per-line list with the bottom edge as a default, so the write at
            // GetLineIndex() below does not go out of range when the index is below m_nTotalLine.
            while (m_MiddleData.m_nTotalLine > m_MiddleData.m_lstXUnitPos.Count)
            {
                m_MiddleData.m_lstXUnitPos.Add(m_LineArea.m_FrbPoint.Y);
            }

            unitInfo = m_Information.m_strXUnit;
            // A null unit stays null, and the concatenation below then yields the axis name alone.
            if (unitInfo != null && unitInfo != string.Empty)
            {
                unitInfo = " [ " + m_Information.m_strXUnit + " ] ";
            }

            ///@{ Attribute computing ///////////////////////////////////////////
            string strName = m_OriginData.m_XAxisDataCondition.m_strName;
            m_PelsPosition.m_strXInfo = strName + unitInfo;

            if (m_PelsPosition.m_vecXCoordPels.Count != 0)
            {
                Rectangle rtUnit = m_PelsPosition.m_vecXCoordPels[0];
                nDefault = rtUnit.Height;
            }

            Point p = Point.Empty;
            p.X = m_LineArea.m_SingleRect.Left + m_LineArea.m_SingleRect.Width * 7 / 10;
            p.Y = m_LineArea.GetFGraphBottom() + 4 + nDefault;

            // The bitmap only supplies a Graphics object for MeasureString, and nothing is drawn
            // on it.
            Bitmap img = new Bitmap(30, 40);
            Graphics g = Graphics.FromImage(img);
            ///@} ///////////////////////////////////////////////////////////////

            ///@{ Some Computing /////////////////////////////////////////////////
            SizeF sizeF = g.MeasureString(m_PelsPosition.m_strXInfo, m_Graph.m_lfCoordX);
            int nInv_X = (int)sizeF.Width;
            //@}  ///////////////////////////////////////////////////////////

            m_PelsPosition.m_rtXUnit = new Rectangle(0, 0, 0, 0);
            int nTop = m_LineArea.m_FrbPoint.Y;
            // When the zoom control is shown, the sideways label is raised 45 pixels so the two do
            // not overlap.
            if (m_PelsPosition.m_bShowZoomX && !m_MiddleData.m_bXUnitUnderside)
            {
                nTop -= 45;
            }

            // An empty name with no unit leaves the all-zero rectangle and skips the position
            // write.
            if (m_PelsPosition.m_strXInfo != string.Empty)
            {
                int nInd_X1, nInd_X2, nInd_Y1, nInd_Y2;
                // Underside text is horizontal, with its right edge at the corner. Otherwise it is
                // sideways, so width and height swap. For example, text 80 wide and 12 high with
                // nTop 300 gives the rectangle (X, 220, 12, 80).
                if (m_MiddleData.m_bXUnitUnderside)
                {
                    nInd_X2 = m_LineArea.m_FrbPoint.X;
                    nInd_Y1 = nTop;

                    nInd_X1 = nInd_X2 - nInv_X;
                    nInd_Y2 = nInd_Y1 + (int)sizeF.Height;
                }
                else
                {
                    nInd_X1 = m_LineArea.m_FrbPoint.X;
                    nInd_Y1 = nTop - nInv_X;

                    nInd_X2 = nInd_X1 + (int)sizeF.Height;
                    nInd_Y2 = nInd_Y1 + nInv_X;
                }

                m_PelsPosition.m_rtXUnit = new Rectangle(nInd_X1, nInd_Y1, nInd_X2 - nInd_X1, nInd_Y2 - nInd_Y1);
                // This stores the label's top edge for the current line.
                m_MiddleData.m_lstXUnitPos[m_LineArea.GetLineIndex()] = nInd_Y1;
            }

            g.Dispose();
        }

        protected override void CalYUnitPels()
        {
            //////////////////////////////////////////////////// Attribute computing
            string strY = m_Information.m_strYUnit;
            if (strY != null && strY != string.Empty)
            {
                strY = " [ " + m_Information.m_strYUnit + " ] ";
            }

            int nMaxHeight = 0;
            for (int i = 0; i < m_PelsPosition.m_vecYCoordPels.Count; i++)
            {
                if (nMaxHeight < m_PelsPosition.m_vecYCoordPels[i].Height)
                {
                    nMaxHeight = m_PelsPosition.m_vecYCoordPels[i].Height;
                }
            }

            System.Drawing.Point p = Point.Empty;
            p.X = m_LineArea.m_SingleRect.Left + nMaxHeight + 3;
            p.Y = m_LineArea.GetFGraphTop() + m_LineArea.GetGraphHeight() / 2;

            string strDescName = m_OriginData.m_YAxisDataCondition.m_strName;
            
            string strInfo = strDescName + " " + strY;

            //////////////////////////////////////////////////// Some Drawing object
            Bitmap img = new Bitmap(30, 40);
            Graphics g = Graphics.FromImage(img);

            ///@{ Height computing
            SizeF sizeF;
            sizeF = g.MeasureString(strInfo, m_Graph.m_lfCoordY); ///< It is coord font
            Size size = sizeF.ToSize();

            int nInd_Y1, nInv_Y ;
            int nInd_X1, nInv_X;
            int nDefault;

            nInv_X = size.Width;
            nInv_Y = size.Height;
            nDefault = 4;

            ///@{ width computing
            nInd_Y1 = m_LineArea.m_FltPoint.Y + (m_LineArea.m_FlbPoint.Y - m_LineArea.m_FltPoint.Y) / 2 - nInv_X / 2;

            if (m_MiddleData.m_bLineDetach)
            {
                // The rectangle is text-height wide, so the label sits left of the plot edge, past
                // the Y value column.
                nInd_X1 = m_LineArea.m_FltPoint.X - nInv_Y - m_PelsPosition.m_nYCoordValueWidth;
            }
            else
            {
                if (m_MiddleData.m_bSameYCoord)
                {
                    nInd_X1 = m_LineArea.m_FltPoint.X - nInv_Y - m_PelsPosition.m_nYCoordValueWidth;
                }
                else
                {
                    // With separate Y coordinates per line, each line index moves the label one
                    // further maximum-value-width to the left.
                    nInd_X1 = m_LineArea.m_FltPoint.X - (m_LineArea.GetLineIndex() + 1) * m_PelsPosition.m_nYCoordValueUnitMaxWidth;
                }
            }
            // Leave a 4-pixel gap from the value column.
            nInd_X1 -= nDefault;
            
            //@}

            if (CheckYValid(ref nInd_X1, ref nInd_Y1, ref nInv_Y, ref nInv_X))
            {
                // CheckYValid may adjust the position and size through its ref arguments. A
                // rejected label is stored as empty text with an all-zero rectangle.
                m_PelsPosition.m_strYInfo = strInfo;
                m_PelsPosition.m_rtYUnit = new Rectangle(nInd_X1, nInd_Y1, nInv_Y, nInv_X);
            }
            else
            {
                m_PelsPosition.m_strYInfo = "";
                m_PelsPosition.m_rtYUnit = new Rectangle(0, 0, 0, 0);
            }
            g.Dispose();
        }
    }
}
