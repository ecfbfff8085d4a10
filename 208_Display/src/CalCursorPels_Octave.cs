/*
 * Places cursor 0 on the data point it indexes, on a graph where each point gets an equal slice of
 * the width. An index outside the data is first clamped to the nearest end, and the height comes
 * from the point's absolute Y value.
 */
using System;












using Display;








namespace Display
{
	public class CalCursorPels_Octave : CalCursorPels_Common
	{

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalCursorPelsData()
		{
			int count;
			int noffset;
			double graphletpix;
			System.Drawing.Point newscreenposition;

			// Without the pixel calculators and line data there is nothing to map, so the cursor
			// is left as it is.
			if (m_CalXPels == null || m_CalYPels == null || m_LineCoordData == null)
				return;

			if (0 == m_Cursor.GetCursorCount())
				return;

			count = m_LineCoordData.Length;
			if (count < 1)
				return;

			if (m_LineArea == null)
				return;

			noffset = m_LineArea.GetFGraphLeft();

			// For example, a width of 800 over 100 points gives 8 pixels per point.
			graphletpix = m_LineArea.GetGraphWidth() / (double)count;

			Algorithm.DPOS tempvalue = new Algorithm.DPOS();

			newscreenposition = System.Drawing.Point.Empty;

			long nPeakPos = m_Cursor.GetCursorPos(0);

			if (nPeakPos < 0)
				m_Cursor.SetCursorPos(0, 0);
			else if (nPeakPos >= count)
				m_Cursor.SetCursorPos(0, count - 1);

			// Read again after clamping, so with 100 points an index of 120 becomes 99.
			nPeakPos = m_Cursor.GetCursorPos(0);
			tempvalue.x = m_LineCoordData.GetXData(nPeakPos);
			tempvalue.y = m_LineCoordData.m_aYLineCoordData[nPeakPos];

			// With a left edge of 40, 8-pixel slices and index 3, X is 40 + 24 + 4 = 68, the
			// middle of that slice.
			newscreenposition.X = (int)(noffset + graphletpix * nPeakPos + graphletpix / 2d);
			newscreenposition.Y = m_CalYPels.GetYAxisScreenPosition(Math.Abs(m_LineCoordData.m_aYLineCoordData[nPeakPos]));

			m_Cursor.SetCursorCoordValue(0, tempvalue, newscreenposition);
		}

	}
}
