/*
 * Places one line in a grid with nVertical cells per row, where all lines share their axes, and
 * then fits the plot area inside that cell. CalSingleLineAllArea_SameX writes m_SingleRect and the
 * axis-visibility flags. CalGraphArea_SameX reads those, so it must run second.
 */
using System.Drawing;

namespace Display
{
	/// <summary>
	///  <quote 计算区域 /> 从上到下，每条线显示一列 A，横坐标都相同。显示多行，纵坐标也相同
	/// </summary>
	public class CalLineArea_SameX : CalLineArea
	{
		public override void CalArea()
		{
			CalSingleLineAllArea_SameX(m_MiddleData.m_nTotalLine, m_MiddleData.m_nVertical, m_LineArea.GetLineIndex());
			CalGraphArea_SameX();
		}
		private void CalSingleLineAllArea_SameX(int nTotalLine, int nVertical, int nLineIndex)
		{
			//  单行高度
			int nLineWidth;
			int nLinheHeight;
			nLineWidth = m_LineArea.m_rtClientRect.Width;

			nLinheHeight = m_LineArea.m_rtClientRect.Height;
			// There are nVertical cells per grid row, or fewer when there are fewer lines, and the
			// row count rounds up. For example, 5 lines with nVertical 2 give 2 cells across and
			// 5/2+1 = 3 rows.
			int nCalWidth = nVertical;
			int nCalHeight = 1;
			//
			if (nTotalLine >= nVertical)
			{
				nCalWidth = nVertical;
			}
			else
			{
				nCalWidth = nTotalLine;
			}
			//
			nCalHeight = nTotalLine / nCalWidth;
			//
			if (nTotalLine % nVertical != 0 && nTotalLine >= nVertical)
			{
				nCalHeight += 1;
			}
			//
			double fSingleLineWidth = nLineWidth / (double)(nCalWidth);
			double fSingleLineHeight = nLinheHeight / (double)(nCalHeight);
			if (m_MiddleData.m_bCustomElec)
			{
				// This cuts 120 pixels from both each cell's width and the horizontal step between
				// cells.
				fSingleLineWidth -= 120;
			}
			//
			Rectangle rtSingleLineArea = new Rectangle();
			// nColumn is the grid row (vertical position) and nRow is the slot within that row.
			// Index 3 with nVertical 2 gives nColumn 1 and nRow 1.
			int nColumn = nLineIndex / nVertical;               // 第几列
			int nRow = nLineIndex % nVertical; // 第几行
			rtSingleLineArea.X = m_LineArea.m_rtClientRect.X + (int)(nRow * fSingleLineWidth);
			rtSingleLineArea.Y = m_LineArea.m_rtClientRect.Y + (int)(nColumn * fSingleLineHeight);
			rtSingleLineArea.Width = (int)(fSingleLineWidth);
			rtSingleLineArea.Height = (int)fSingleLineHeight;
			rtSingleLineArea.X -= 1;
			rtSingleLineArea.Height += 1;
			m_LineArea.m_SingleRect = rtSingleLineArea;
			CalLT_RBLegth();
			CheckShowStatus();
			//
			if (!m_PelsPosition.m_bShowCalType && !m_PelsPosition.m_bShowXUnit && !m_PelsPosition.m_bShowXCoord)
			{
				// When no X-axis parts are shown, the equal split is final.
				return;
			}
			//
			int nHeigthBottom = base.GetGraphBottomHeight_SameX();
			int nHeigthTop = base.GetGraphTopHeight_SameX();
			// The top and bottom strips are taken out of the height only once. The first grid row
			// gets the top strip back, and the lowest cell in each slot gets the bottom strip.
			fSingleLineHeight = (nLinheHeight - nHeigthBottom - nHeigthTop) / (double)(nCalHeight);
			rtSingleLineArea.X = m_LineArea.m_rtClientRect.X + (int)(nRow * fSingleLineWidth);
			rtSingleLineArea.Y = m_LineArea.m_rtClientRect.Y + (int)(nColumn * fSingleLineHeight) + nHeigthTop;
			rtSingleLineArea.Width = (int)(fSingleLineWidth);
			// 在底部
			int nBottom = m_LineArea.m_rtClientRect.Top + (int)(((nColumn + 1) * fSingleLineHeight) + nHeigthTop);
			rtSingleLineArea.Height = nBottom - rtSingleLineArea.Y;
			if (0 == nColumn)
			{
				rtSingleLineArea.Y -= nHeigthTop;
				rtSingleLineArea.Height += nHeigthTop;
			}
			m_PelsPosition.m_bShowCalType = false;
			// 
			m_LineArea.m_showTop = nColumn == 0;
			//
			if ((nColumn + 1) * nVertical + nRow >= nTotalLine)
			{
				// No cell lies below this one in its slot. With 5 lines and nVertical 2, index 3
				// gives 2*2+1 = 5 ≥ 5 and draws the bottom axis, while index 2 gives 4 < 5 and
				// hides the X coordinates.
				rtSingleLineArea.Height += nHeigthBottom;
				m_LineArea.m_showBottom = true;
			}
			else
			{
				m_PelsPosition.m_bShowXCoord = false;
				m_LineArea.m_showBottom = false;
			}
			//
			int nZoomXIndex;
			// X zoom stays on the last line if rows are full or there is only one row. Otherwise
			// it goes to the end of the last full row, which is index 3 for 5 lines with nVertical
			// 2.
			if (m_MiddleData.m_nTotalLine % m_MiddleData.m_nVertical == 0 || m_MiddleData.m_nTotalLine < m_MiddleData.m_nVertical)
			{
				nZoomXIndex = m_MiddleData.m_nTotalLine - 1;
			}
			else
			{
				nZoomXIndex = m_MiddleData.m_nTotalLine / m_MiddleData.m_nVertical * m_MiddleData.m_nVertical - 1;
			}
			if (m_LineArea.GetLineIndex() != nZoomXIndex)
			{
				m_PelsPosition.m_bShowZoomX = false;
			}
			if (0 < nColumn || 0 < nRow)
			{
				// Y zoom is kept only on the first cell.
				m_PelsPosition.m_bShowZoomY = false;
			}
			//
			rtSingleLineArea.Y -= 1;
			rtSingleLineArea.Height += 1;
			m_LineArea.m_SingleRect = rtSingleLineArea;
		}
		private void CalGraphArea_SameX()
		{
			CalLT_RBLegth();
			//波形区域
			int nLeftUp = m_LineArea.m_SingleRect.X + GetGraphLeftWidth();
			int nTopUp = m_LineArea.m_SingleRect.Y + GetGraphTopHeight();
			int nRight = 0;
			int nBottom = 0;
			if (!MiddleData.m_bFixedPeak)
			{
				nRight = m_LineArea.m_SingleRect.Right - GetGraphRightWidth();
			}
			else
			{
				// A fixed peak also reserves m_nPeakWidth on the right.
				nRight = m_LineArea.m_SingleRect.Right - (GetGraphRightWidth() + m_MiddleData.m_nPeakWidth);
			}
			
			nBottom = m_LineArea.m_SingleRect.Bottom - GetGraphBottomHeight();
			//
			if (nRight < nLeftUp)
			{
				// When the margins exceed the cell, the plot is kept at least one pixel wide and
				// high.
				nRight = nLeftUp + 1;
			}
			if (nBottom < nTopUp)
			{
				nBottom = nTopUp + 1;
			}
			//
			base.SetPoint(nLeftUp, nTopUp, nRight, nBottom);
		}
	}
}
