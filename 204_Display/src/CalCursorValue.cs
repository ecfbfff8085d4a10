/*
 * Measures the text block that lists cursor readings. Values are fetched from m_GetCursorValue
 * into the shared PelsPosition and measured against the parent window's Graphics. The resulting
 * size, and optionally the cursor offset, are written back to PelsPosition.
 */
using System;
using System.Drawing;

namespace Display
{
	public class CalCursorValue
	{
		public GetCursorValue m_GetCursorValue;
		public PelsPosition m_PelsPosition;
		public SingleLineArea m_LineArea;
		public GraphAttribute m_Graph;
		protected IntPtr m_ParentWnd;

		public void SetParentWnd(IntPtr hwnd)
		{
			m_ParentWnd = hwnd;
		}

		public void SetPelsPosition(PelsPosition PelsPosition)
		{
			m_PelsPosition = PelsPosition;
		}

		public void SetGraphAttribute(GraphAttribute Graph)
		{
			m_Graph = Graph;
		}

		public void GetValue()
		{
			Graphics graph;
			int nWidth, nHeight;
			int i;

			// Results are reset first, so a missing source or an empty list leaves zero size and
			// no values.
			m_PelsPosition.m_vecCursorValue.Clear();
			m_PelsPosition.m_nTextWidth = 0;
			m_PelsPosition.m_nTextHeight = 0;

			if (m_GetCursorValue == null)
			{
				return;
			}

			m_GetCursorValue.GetValue(ref m_PelsPosition.m_vecCursorValue);

			if (m_PelsPosition.m_vecCursorValue.Count == 0)
			{
				return;
			}

			graph = Graphics.FromHwnd(m_ParentWnd);

			if (graph == null)
			{
				return;
			}

			int nCnt = m_PelsPosition.m_vecCursorValue.Count;

			nWidth = 0;
			nHeight = 0;

			// Entry 0 is a title measured with the title font; the remaining entries use the
			// cursor font.
			SizeF size = graph.MeasureString(m_PelsPosition.m_vecCursorValue[0], m_Graph.m_lfInfoTitle);
			Size szCursor = size.ToSize();
			int nTextWidth = szCursor.Width;
			int nTextHeight = szCursor.Height;

			for (i = 1; i < nCnt; i++)
			{
				string str = m_PelsPosition.m_vecCursorValue[i];

				SizeF sz = graph.MeasureString(str, m_Graph.m_lfCursor);
				Size szText = sz.ToSize();

				if (szText.Width > nWidth)
				{
					nWidth = szText.Width;
				}

				if (szText.Height > nHeight)
				{
					nHeight = szText.Height;
				}
			}

			// Width is the wider of the title and the widest line, plus 5. Height is the title
			// height plus one max-height row per remaining entry: with a title 20 high and three
			// entries in all whose tallest non-title line is 14, height is 20 + 14*2 = 48.
			m_PelsPosition.m_nTextWidth = Math.Max(nTextWidth, nWidth) + 5;
			m_PelsPosition.m_nTextHeight = nTextHeight + nHeight * (nCnt - 1);

			// Only when flagged, stores the offset of the line area's point from the top-left of
			// its rectangle.
			if (m_PelsPosition.m_bNeedCalCursorInfoPos)
			{
				m_PelsPosition.m_ipCursorDisValue.X = m_LineArea.m_FltPoint.X - m_LineArea.m_SingleRect.Left;
				m_PelsPosition.m_ipCursorDisValue.Y = m_LineArea.m_FltPoint.Y - m_LineArea.m_SingleRect.Top;
			}

			graph.Dispose();
		}
	}
}
