/*
 * Paints a floating channel info box over the single-line graph: a title band, one text row per
 * line in m_lstOrigin in that line's colour, and a 15×15 colour swatch beside each row.
 * DrawChInfoValue sizes the box from measured text, places it at an offset held in m_MiddleData
 * (relative to the client rectangle's top-left), then paints it and records the swatch rectangles
 * in m_lstLegend. SetChInfoRectTrackerDisMove stores a dragged position in that same offset form,
 * and SetDragChInfo stops resizes from re-anchoring the box. GetChInfoLegend hands out a copy of
 * the swatch rectangles from the last draw.
 */
using System.Collections.Generic;
using System.Drawing;
using ObdeVio;

namespace Display
{
	public partial class DrawInformation : IDrawInformation
	{
		public override void DrawChInfoValue(Graphics graph)
		{
			this.DrawUpDownRect(graph);
			// Cleared before any early return, so after a skipped draw GetChInfoLegend finds no
			// swatches and returns false.
			m_lstLegend.Clear();
			if (m_MiddleData.m_bLegend)
			{
				return;
			}
			if (m_MiddleData.m_bLineDetach)
			{
				return;
			}
			if (graph == null || m_Graph == null || m_SingleLineArea == null || m_PelsPosition == null)
			{
				return;
			}
			if (!(m_Condition.m_bActiveLine))
			{
				return;
			}

			int nCount = m_lstOrigin.Count;
			if (!m_PelsPosition.m_bShowGraph || nCount == 0)
			{
				// The earlier returns leave m_rtChInfo unchanged; only this case zeroes it.
				m_rtChInfo = new Rectangle(0, 0, 0, 0);
				return;
			}

			string strInfoTitle = ObdeVio.MultiLanguage.GetText(10700);
			SizeF szfTitle = graph.MeasureString(strInfoTitle, m_Graph.m_lfInfoTitle);
			Size szTitle = szfTitle.ToSize();
			// The title width plus 8 pixels of padding is the minimum box width; any wider row
			// replaces it below.
			int nWidth = szTitle.Width + 8;

			for (int nIndex = 0; nIndex < nCount; nIndex++)
			{
				// 27 covers the text's 26-pixel indent from the box's left edge (3 + 15 swatch +
				// 8), plus one pixel.
				int nCurrWidth = 27;
				string strDraw = "";
				if (m_MiddleData.m_bShowMeaName)
				{
					strDraw = m_lstOrigin[nIndex].m_YAxisDataCondition.m_strName;
					nCurrWidth += graph.MeasureString(strDraw, m_Graph.m_lfCursor).ToSize().Width;
				}
				// m_lstInformation and m_lstGraphAttri are indexed in step with m_lstOrigin, so
				// each needs at least nCount entries. Pieces are measured one by one, so the total
				// can differ slightly from the joined string drawn later.
				if (m_MiddleData.m_bShowUnit && !string.IsNullOrEmpty(m_lstInformation[nIndex].m_strYUnit))
				{
					strDraw = "[" + m_lstInformation[nIndex].m_strYUnit + "]";
					nCurrWidth += graph.MeasureString(strDraw, m_Graph.m_lfCursor).ToSize().Width;
				}
				if (m_MiddleData.m_bShowDetail && !string.IsNullOrEmpty(m_lstOrigin[nIndex].m_YAxisDataCondition.m_strDetail))
				{
					if (m_MiddleData.m_bShowMeaName)
					{
						strDraw = "(" + m_lstOrigin[nIndex].m_YAxisDataCondition.m_strDetail + ")";
					}
					else
					{
						strDraw = m_lstOrigin[nIndex].m_YAxisDataCondition.m_strDetail;
					}
					nCurrWidth += graph.MeasureString(strDraw, m_Graph.m_lfCursor).ToSize().Width;
				}
				if (m_MiddleData.m_bShowRunName && !string.IsNullOrEmpty(m_lstOrigin[nIndex].m_YAxisDataCondition.m_strRunName))
				{
					strDraw = " [" + m_lstOrigin[nIndex].m_YAxisDataCondition.m_strRunName + "]";
					nCurrWidth += graph.MeasureString(strDraw, m_Graph.m_lfCursor).ToSize().Width;
				}
				if (nCurrWidth > nWidth)
				{
					nWidth = nCurrWidth;
				}
			}

			// Height is the title height, plus each row's height and 4, plus 4. Example: title 16
			// and two rows of 14 give 16 + 18 + 18 + 4 = 56.
			int nHeight = graph.MeasureString(strInfoTitle, m_Graph.m_lfInfoTitle).ToSize().Height;
			Size[] szCount = new Size[nCount];
			for (int nIndex = 0; nIndex < nCount; nIndex++)
			{
				string strName = m_lstOrigin[nIndex].m_YAxisDataCondition.m_strName;
				// Rows are measured from the name alone, even when names are hidden; these sizes
				// also space the text rows and the swatches.
				szCount[nIndex] = graph.MeasureString(strName, m_Graph.m_lfCursor).ToSize();
				nHeight += szCount[nIndex].Height + 4;
			}
			nHeight += 4;

			// First placement: the box's right edge meets m_FrtPoint.X and its top meets
			// m_FrtPoint.Y. Example: client left 10, m_FrtPoint.X 500, width 120 give offset 370,
			// so the box spans 380 to 500. m_BrbPoint is saved so a later resize can be detected.
			if (m_MiddleData.m_ipChInfoDisValue.X == 0 && !m_bSetOnce)
			{
				m_MiddleData.m_ipChInfoDisValue.X = m_SingleLineArea.m_FrtPoint.X - m_SingleLineArea.m_rtClientRect.Left - nWidth;
				m_MiddleData.m_ipChInfoDisValue.Y = m_SingleLineArea.m_FrtPoint.Y - m_SingleLineArea.m_rtClientRect.Top;
				m_bSetOnce = true;
				m_MiddleData.m_nRight = m_SingleLineArea.m_BrbPoint.X;
				m_MiddleData.m_nBottom = m_SingleLineArea.m_BrbPoint.Y;
			}

			int nLeft = m_MiddleData.m_ipChInfoDisValue.X + m_SingleLineArea.m_rtClientRect.Left;
			int nTop = m_MiddleData.m_ipChInfoDisValue.Y + m_SingleLineArea.m_rtClientRect.Top;
			int nRight = nLeft + nWidth;
			int nBottom = nTop + nHeight;
			m_rtChInfo = new Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop);

			// When the box lies wholly outside the client area, the stored offset is reset to the
			// default corner, so the next draw uses that spot.
			if (!m_SingleLineArea.m_rtClientRect.IntersectsWith(m_rtChInfo))
			{
				m_MiddleData.m_ipChInfoDisValue.X = m_SingleLineArea.m_FrtPoint.X - m_SingleLineArea.m_rtClientRect.Left - nWidth;
				m_MiddleData.m_ipChInfoDisValue.Y = m_SingleLineArea.m_FrtPoint.Y - m_SingleLineArea.m_rtClientRect.Top;
				nLeft = m_MiddleData.m_ipChInfoDisValue.X + m_SingleLineArea.m_rtClientRect.Left - nWidth;
				nTop = m_MiddleData.m_ipChInfoDisValue.Y + m_SingleLineArea.m_rtClientRect.Top - nHeight;
				nRight = nLeft + nWidth;
				nBottom = nTop + nHeight;
				m_rtChInfo = new Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop);
			}

			// The area's bottom-right corner moved since the last placement, for example after a
			// resize. Unless the user has dragged the box, it is re-anchored and the new corner is
			// recorded.
			if ((m_MiddleData.m_nRight != m_SingleLineArea.m_BrbPoint.X || m_MiddleData.m_nBottom != m_SingleLineArea.m_BrbPoint.Y) && !m_MiddleData.m_bDragChInfo)
			{
				m_MiddleData.m_ipChInfoDisValue.X = m_SingleLineArea.m_FrtPoint.X - m_SingleLineArea.m_rtClientRect.Left - nWidth;
				m_MiddleData.m_ipChInfoDisValue.Y = m_SingleLineArea.m_FrtPoint.Y - m_SingleLineArea.m_rtClientRect.Top;
				m_bSetOnce = true;
				m_MiddleData.m_nRight = m_SingleLineArea.m_BrbPoint.X;
				m_MiddleData.m_nBottom = m_SingleLineArea.m_BrbPoint.Y;
				nLeft = m_MiddleData.m_ipChInfoDisValue.X + m_SingleLineArea.m_rtClientRect.Left;
				nTop = m_MiddleData.m_ipChInfoDisValue.Y + m_SingleLineArea.m_rtClientRect.Top;
				nRight = nLeft + nWidth;
				nBottom = nTop + nHeight;
				m_rtChInfo = new Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop);
			}

			SizeF szfTitleDraw = graph.MeasureString(strInfoTitle, m_Graph.m_lfInfoTitle);
			Rectangle rtTitlePos = new Rectangle(m_rtChInfo.Left, m_rtChInfo.Top, m_rtChInfo.Width, szfTitleDraw.ToSize().Height);
			// The title band is as tall as the title text, and the body fills the rest of
			// m_rtChInfo.
			graph.FillRectangle(new SolidBrush(m_Graph.m_clrInfoTitleBack), rtTitlePos);
			Rectangle rtBody = new Rectangle(m_rtChInfo.Left, m_rtChInfo.Top + rtTitlePos.Height, m_rtChInfo.Width, m_rtChInfo.Height - rtTitlePos.Height);
			graph.FillRectangle(new SolidBrush(m_Graph.m_clrInfoBack), rtBody);

			int nDrawLeft = m_rtChInfo.Left + 3;
			int nDrawTop = m_rtChInfo.Top;
			// Brush 0 draws the title, and brush i + 1 draws line i in its own colour.
			List<SolidBrush> solidCrush = new List<SolidBrush>();
			solidCrush.Add(new SolidBrush(m_Graph.m_clrInfoTitle));
			for (int nIndex = 0; nIndex < nCount; nIndex++)
			{
				solidCrush.Add(new SolidBrush(m_lstGraphAttri[nIndex].GetLineColor()));
			}

			graph.DrawString(strInfoTitle, m_Graph.m_lfInfoTitle, solidCrush[0], nDrawLeft + 4, nDrawTop);
			nDrawTop += rtTitlePos.Height + 4;

			for (int nIndex = 0; nIndex < nCount; nIndex++)
			{
				string strDraw = "";
				// Rows read name(detail)[unit] [run]. When the name is hidden, the detail appears
				// without parentheses.
				if (m_MiddleData.m_bShowMeaName)
				{
					strDraw = m_lstOrigin[nIndex].m_YAxisDataCondition.m_strName;
					if (m_MiddleData.m_bShowDetail && !string.IsNullOrEmpty(m_lstOrigin[nIndex].m_YAxisDataCondition.m_strDetail))
					{
						strDraw = strDraw + "(" + m_lstOrigin[nIndex].m_YAxisDataCondition.m_strDetail + ")";
					}
				}
				else if (m_MiddleData.m_bShowDetail && !string.IsNullOrEmpty(m_lstOrigin[nIndex].m_YAxisDataCondition.m_strDetail))
				{
					strDraw = m_lstOrigin[nIndex].m_YAxisDataCondition.m_strDetail;
				}
				if (m_MiddleData.m_bShowUnit && !string.IsNullOrEmpty(m_lstInformation[nIndex].m_strYUnit))
				{
					strDraw = strDraw + "[" + m_lstInformation[nIndex].m_strYUnit + "]";
				}
				if (m_MiddleData.m_bShowRunName && !string.IsNullOrEmpty(m_lstOrigin[nIndex].m_YAxisDataCondition.m_strRunName))
				{
					strDraw = strDraw + " [" + m_lstOrigin[nIndex].m_YAxisDataCondition.m_strRunName + "]";
				}
				graph.DrawString(strDraw, m_Graph.m_lfCursor, solidCrush[nIndex + 1], nDrawLeft + 15 + 8, nDrawTop);
				nDrawTop += szCount[nIndex].Height + 4;
			}

			// The local nLeft and nTop match m_rtChInfo's corner in every placement branch above.
			int nLegendLeft = nLeft + 4;
			int nLegendTop = nTop;
			if (nCount > 0)
			{
				// Swatches are 15 pixels tall, so a taller row centres them. Example: a row height
				// of 19 gives an offset of 4, which shifts the swatches down by 2.
				int nOffset = szCount[0].Height - 15;
				if (nOffset > 0)
				{
					nLegendTop += nOffset / 2;
				}
			}

			for (int nIndex = 0; nIndex < nCount; nIndex++)
			{
				Pen penIndexLine = new Pen(Color.FromArgb(0, 0, 0), 1f);
				penIndexLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				Brush brush = new SolidBrush(m_lstGraphAttri[nIndex].GetLineColor());
				Color clrLine = m_lstGraphAttri[nIndex].GetLineColor();
				Brush brushInner = new SolidBrush(Color.FromArgb(clrLine.R / 2, clrLine.G / 2, clrLine.B / 2));

				// This follows the text layout: the first swatch sits below the title, and each
				// later one moves down by the previous row's height plus 4.
				if (nIndex == 0)
				{
					nLegendTop += rtTitlePos.Height + 4;
				}
				else
				{
					nLegendTop += szCount[nIndex - 1].Height + 4;
				}

				Rectangle rtPaint = new Rectangle(nLegendLeft, nLegendTop, 15, 15);
				m_lstLegend.Add(rtPaint);
				graph.FillRectangle(brush, rtPaint);
				// The selected line's swatch gets an m_Graph-coloured frame around a 2-pixel-inset
				// core at half the line's brightness. Example: (200,100,50) gives (100,50,25).
				if (nIndex == m_SingleLineArea.GetLineIndex())
				{
					SolidBrush sb = new SolidBrush(m_Graph.GetLineColor());
					graph.FillRectangle(sb, rtPaint);
					graph.FillRectangle(brushInner, rtPaint.X + 2, rtPaint.Y + 2, rtPaint.Width - 4, rtPaint.Height - 4);
				}
			}
		}

		public override void SetDragChInfo()
		{
			// Once set, DrawChInfoValue keeps the dragged offset across resizes.
			m_MiddleData.m_bDragChInfo = true;
		}

		public override void SetChInfoRectTrackerDisMove(Point ipDisValue)
		{
			if (m_PelsPosition == null)
			{
				return;
			}
			if (m_SingleLineArea == null)
			{
				return;
			}
			// The point is stored relative to the client rectangle's top-left, and DrawChInfoValue
			// adds that corner back. Example: point (400,80) with client corner (10,20) stores
			// (390,60).
			int nLeft = m_SingleLineArea.m_rtClientRect.Left;
			int nTop = m_SingleLineArea.m_rtClientRect.Top;
			m_MiddleData.m_ipChInfoDisValue.X = ipDisValue.X - nLeft;
			m_MiddleData.m_ipChInfoDisValue.Y = ipDisValue.Y - nTop;
		}

		public override bool GetChInfoLegend(out List<Rectangle> listrect)
		{
			// Returns false under the same states that make DrawChInfoValue skip drawing, or when
			// no swatches were recorded. On success the caller gets a copy, so changes to the
			// returned list do not reach m_lstLegend.
			listrect = new List<Rectangle>();
			if (m_MiddleData.m_bLegend)
			{
				return false;
			}
			if (m_MiddleData.m_bLineDetach)
			{
				return false;
			}
			if (m_PelsPosition == null)
			{
				return false;
			}
			if (m_SingleLineArea == null)
			{
				return false;
			}
			if (!m_Condition.m_bActiveLine)
			{
				return false;
			}
			if (m_lstLegend == null || m_lstLegend.Count == 0)
			{
				return false;
			}
			listrect = new List<Rectangle>(m_lstLegend);
			return true;
		}
	}
}
