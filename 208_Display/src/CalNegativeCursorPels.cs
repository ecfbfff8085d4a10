/*
 * Moves the single cursor to the lowest Y value of the line. When the line is detached or active,
 * the whole line is scanned, the index is shifted by the CalOffset offset and it is handed to
 * ReCalCursorPos. Otherwise the index is recovered from the stored cursor X value. While sampling,
 * only the new block is scanned, and the cursor moves when that block's minimum is below the
 * cursor's current Y.
 */
using Display;

using Algorithm;


namespace Display
{
	public class CalNegativeCursorPels : CalSingleCursorPels
	{

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalCursorPelsData()
		{
			long nPeakPos = 0;
			int count;

			if (m_MiddleData.m_bLineDetach || m_Condition.m_bActiveLine)
			{
				count = m_LineCoordData.Length;

				// An empty line still re-places the cursor, at index 0.
				if (0 == count)
				{
					ReCalCursorPos(nPeakPos);
					return;
				}

				DPOS NewPeakPoint = new DPOS();

				NewPeakPoint.y = m_LineCoordData.m_aYLineCoordData[0];

				// The strict comparison keeps the first of equal minima, so [3, 1, 1] gives index
				// 1.
				for (int i = 0; i < count; i++)
				{

					if (NewPeakPoint.y > m_LineCoordData.m_aYLineCoordData[i])
					{
						nPeakPos = i;
						NewPeakPoint.y = m_LineCoordData.m_aYLineCoordData[i];
					}
				}//end For;

				int noffset = 0;
				double dboffset = 0;
				CalOffset(out noffset, out dboffset);

				// The index found in the line data is shifted by the integer offset from CalOffset
				// before the cursor is placed.
				nPeakPos += noffset;


				ReCalCursorPos(nPeakPos);

			} 
			else
			{

				// With no detached or active line, the index comes from the stored cursor X value
				// instead of a new scan.
				nPeakPos = m_CalXPels.GetPosInFileFromValue(m_MiddleData.m_dbCursorXValue);

				ReCalCursorPos(nPeakPos);

			}



		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool CalCursorPelsWhileSample(float[] aYData)
		{
			#region Guard Statement
			if (aYData == null)
				return false;
			#endregion

			int nfilePosition;
			int Numberofdata;
			int k;
			long nPeakPos = 0;
			DPOS NewPeakPoint = new DPOS();
			int count;
			bool flag;

			if (0 == aYData.Length)
				return false;

			if (!m_Condition.m_bActiveLine)
				return false;

			// The new block is taken as the tail of the line data, so it cannot be longer than
			// that data.
			if (m_LineCoordData.Length < aYData.Length)
			{
				return false;
			}

			nfilePosition = m_Cursor.GetCursorCount();
			if (0 == nfilePosition) return false;

			// With 1000 line points and a 100-point block, index 5 in the block maps to line index
			// 905.
			Numberofdata = m_LineCoordData.Length - aYData.Length;

			NewPeakPoint.y = aYData[0];
			nPeakPos = 0;// Position of the graph in file is position of the data attained currently
			count = aYData.Length;

			for (k = 0; k < count; k++)
			{
				if (NewPeakPoint.y > aYData[k])
				{
					nPeakPos = k;
					NewPeakPoint.y = aYData[k];
				}
			}

			nPeakPos += Numberofdata; // Data shift

			// The cursor moves only when the new extreme is lower than its current value.
			if (m_Cursor.GetCoordValue(0).y > NewPeakPoint.y) //Data attained currently versus the data extracted in existing file
				flag = true;
			else
				flag = false;

			if (flag)
			{//m_LineCoordData Left Shift
				ReCalCursorPos(nPeakPos);
				return true;
			}

			return false;
		}

	}
}
