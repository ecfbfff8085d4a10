/*
 * Builds the text lines of a cursor readout, with a matching color added to
 * m_graphAttribute.m_lstClrCursorValue after each value line. The readout starts with the cursor
 * names and title color, then the main cursor's X and each line's Y. After that come the marked
 * cursors, each giving its X, every line's Y and the X distance from the main cursor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Algorithm;

namespace Display
{
	public class GetCursorValue_Mark_Single : GetCursorValue_MoreLine
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void GetValue(ref List<string> vecCursorValue)
		{
			// Both lists are cleared first, so repeated calls replace the readout instead of
			// appending to it.
			vecCursorValue.Clear();
			m_graphAttribute.m_lstClrCursorValue.Clear();
			base.GetCursorName(vecCursorValue);
			m_graphAttribute.m_lstClrCursorValue.Add(
				m_graphAttribute.m_clrInfoTitle);

			// Without both formatters only the names and the title color are produced.
			if (m_GetStringX == null)
				return;
			if (m_GetStringY == null)
				return;

			// One X is read from the shared condition's cursor, while each line's Y comes from
			// that line's own cursor.
			double dCursorX = m_Condition.m_Cursor.GetCoordValue(0).x;
			string strValue = "X: ";
			strValue = strValue + m_GetStringX.GetValue(dCursorX,
				m_Condition.m_nDigitsX, 0L);
			vecCursorValue.Add(strValue);
			m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

			int nLineCount = m_lstCondition.Count;
			for (int nLine = 0; nLine < nLineCount; nLine++)
			{
				double dCursorY = m_lstCondition[nLine].m_Cursor
					.GetCoordValue(0).y;
				// Every line's Y uses the shared condition's digit count, not a per-line one.
				strValue = "Y:" + m_GetStringY.GetValue(dCursorY,
					m_Condition.m_nDigitsY, 0L);
				vecCursorValue.Add(strValue);
				m_graphAttribute.m_lstClrCursorValue.Add(
					m_lstGraphAttribute[nLine].GetLineColor());
			}

			// Marks are counted and located on the first line's cursor, so with no lines there is
			// nothing to read.
			if (nLineCount <= 0)
				return;

			int nMarkCount = m_lstCondition[0].m_Cursor
				.GetMarkedCursorCount();
			for (int nMark = 0; nMark < nMarkCount; nMark++)
			{
				Point ptMark = m_lstCondition[0].m_Cursor
					.GetMarkedCursorPels(nMark);
				// An X pixel of -1 marks a mark with no position, so it adds no lines or colors.
				if (ptMark.X == -1)
					continue;

				double dMarkX = m_lstCondition[0].m_Cursor
					.GetMarkedCursorValue(nMark).x;
				// Mark 2 gives a prefix of "X2: ".
				strValue = string.Format("X{0:d}: ", nMark) +
				           m_GetStringX.GetValue(dMarkX,
					           m_Condition.m_nDigitsX, 0L);
				vecCursorValue.Add(strValue);
				m_graphAttribute.m_lstClrCursorValue.Add(GetXLineColor());

				for (int nLine = 0; nLine < nLineCount; nLine++)
				{
					double dMarkY = m_lstCondition[nLine].m_Cursor
						.GetMarkedCursorValue(nMark).y;
					strValue = string.Format("Y{0:d}: ", nMark) +
					           m_GetStringY.GetValue(dMarkY,
						           m_Condition.m_nDigitsY, 0L);
					vecCursorValue.Add(strValue);
					m_graphAttribute.m_lstClrCursorValue.Add(
						m_lstGraphAttribute[nLine].GetLineColor());
				}

				// The offset is the mark's X minus the main cursor's X, so 3.5 and 1.25 give 2.25,
				// formatted with the X digit count.
				strValue = string.Format("dx{0:d}: ", nMark) +
				           m_GetStringX.GetValue(dMarkX - dCursorX,
					           m_Condition.m_nDigitsX, 0L);
				vecCursorValue.Add(strValue);
				m_graphAttribute.m_lstClrCursorValue.Add(base.GetXLineColor());
			}
		}
	}
}
