/*
 * Answers cursor queries for a single line area by delegating index lookups to m_Cursor. Returns
 * -1 when a needed cursor or area is not set.
 */
using System;
using System.Drawing;

namespace Display
{
	public class DrawCursorBase : IDrawCursor
	{
		public GraphAttribute m_Graph;
		public SingleLineArea m_SingleLineArea;
		public CURSOR m_Cursor;
		public MiddleData m_MiddleData;

		public DrawCursorBase()
		{
			m_Graph = null;
			m_SingleLineArea = null;
			m_MiddleData = null;
		}

		public override int GetNearestCursor(int nPelsX)
		{
			if (m_Cursor == null)
			{
				return -1;
			}

			return m_Cursor.GetNearestCursorIndex(nPelsX);
		}

		public override int GetCursorPairIndex(Point pt)
		{
			int nIndex;

			if (m_SingleLineArea == null)
			{
				return -1;
			}

			if (m_Cursor == null)
			{
				return -1;
			}

			// The hit rectangle runs from the F graph's left and bottom edges to the B graph's top
			// and right edges. Points outside it give -1.
			Rectangle rec = new Rectangle(m_SingleLineArea.GetFGraphLeft(), m_SingleLineArea.GetBGraphTop(), m_SingleLineArea.GetBGraphRight() - m_SingleLineArea.GetFGraphLeft(), m_SingleLineArea.GetFGraphBottom() - m_SingleLineArea.GetBGraphTop());

			nIndex = -1;

			if (rec.Contains(pt))
			{
				nIndex = m_Cursor.GetCursorPairIndex(pt.X);
			}

			return nIndex;
		}
	}
}
