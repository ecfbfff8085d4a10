/*
 * Computes a polar chart's plot region. It first picks a slot: one line's slot from the detached
 * layout, or the whole client rectangle. It then carves the largest square it can from that slot.
 * The square step refreshes lengths and show flags, forces all axis and zoom labels off, and
 * subtracts the blank margins from each side, plus a border one label-height deep. It passes the
 * square it finds to SetPoint. The border depth comes from measuring a sample angle label in the X
 * coordinate font on the window's graphics.
 */
using System.Drawing;

namespace Display
{
    public class CalLineArea_Polar : CalLineArea
    {
        public override void CalArea()
        {
            if (m_MiddleData.m_bLineDetach)
            {
                m_LineArea.m_SingleRect = CalSingleLineAllArea(m_MiddleData.m_nTotalLine, m_MiddleData.m_nVertical, m_LineArea.GetLineIndex());

                CalSquareArea_Polar();
            }

            else
            {
                m_LineArea.m_SingleRect = m_LineArea.m_rtClientRect;

                CalSquareArea_Polar();

            }
        }

        protected  void CalSquareArea_Polar()
        {
            int ndX1 = 0, ndY1 = 0, ndX2 = 0, ndY2 = 0, nTopBlank = 0, nLeftBlank = 0, nRightBlank = 0,ndGraph,nVerticalHeight;
            Rectangle sGraph = new Rectangle();

            CalLT_RBLegth();
            CheckShowStatus();
            m_PelsPosition.m_bShowXCoord = false;
            m_PelsPosition.m_bShowYCoord = false;
            m_PelsPosition.m_bShowZoomX = false;
            m_PelsPosition.m_bShowZoomY = false;

            nVerticalHeight = GetGraphBottomHeight();
            nTopBlank = GetGraphTopHeight();    //计算图上空白区域
            nLeftBlank = GetGraphLeftWidth();   //计算图左空白区域
            nRightBlank = GetGraphRightWidth(); //计算图右空白区域
 
            SizeF sSize = CalCoord();//计算一个坐标值的长度，为了调整坐标文字标签，使它完全包括在坐标方框内
            ndGraph = (int)(sSize.Height + 1);
            ndX1 = m_LineArea.m_SingleRect.Left + nLeftBlank + ndGraph;
            ndX2 = m_LineArea.m_SingleRect.Right - nRightBlank - ndGraph;
            ndY1 = m_LineArea.m_SingleRect.Top + nTopBlank + ndGraph;
            ndY2 = m_LineArea.m_SingleRect.Bottom - nVerticalHeight - ndGraph;
            // When the margins exceed the slot, this keeps the box at least one pixel wide and
            // tall, so the square search still gets an ordered range.
            if (ndX2 < ndX1)
                ndX2 = ndX1 + 1;
            if (ndY2 < ndY1)
                ndY2 = ndY1 + 1;
            // If no square is found, SetPoint is skipped for this layout pass.
            if (GetMaxSquare(ndX1,ndY1,ndX2,ndY2,out sGraph))
            {
                SetPoint(sGraph.Left, sGraph.Top, sGraph.Right, sGraph.Bottom);
            }    
        }

        protected SizeF CalCoord()
        {
            Graphics gh;
            gh = Graphics.FromHwnd(m_hWnd);
            //计算坐标文字占用的长度
            SizeF sSizeF = gh.MeasureString("270", m_GraphAttribute.m_lfCoordX);
            gh.Dispose();
            return sSizeF;
        }
    }
}
