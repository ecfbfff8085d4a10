/*
 * Moves the single cursor to the highest Y value of the line. A detached or active line is scanned
 * in full and offset through CalOffset. If the X step still equals the one saved at the last
 * placement, the stored peak index is reused. Otherwise the index is rebuilt from the stored X
 * value. While sampling, the cursor moves only when the new block's maximum is above the cursor's
 * current Y.
 */
using System;

using Display;

using Algorithm;


namespace Display
{
	public class CalPeakCursorPels : CalSingleCursorPels
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalCursorPelsData()
		{
			long nPeakPos = 0;
			int count;

			if (m_MiddleData.m_bLineDetach || m_Condition.m_bActiveLine)
			{
				count = m_LineCoordData.Length;

				if (0 == count)
				{
					ReCalCursorPos(nPeakPos);
					return;
				}

				DPOS NewPeakPoint = new DPOS();

				NewPeakPoint.y = m_LineCoordData.m_aYLineCoordData[0];

				for (int i = 0; i < count; i++)
				{
					// The strict comparison keeps the first of equal maxima, so [1, 4, 4] gives
					// index 1.
					if (NewPeakPoint.y < m_LineCoordData.m_aYLineCoordData[i])
					{
						nPeakPos = i;
						NewPeakPoint.y = m_LineCoordData.m_aYLineCoordData[i];
					}
				}

				int noffset = 0;
				double dboffset = 0;
				CalOffset(out noffset, out dboffset);

				nPeakPos += noffset;
				ReCalCursorPos(nPeakPos);
			}
			else if (Math.Abs(m_LineCoordData.m_dbDelta - m_MiddleData.m_dbCalDelta) < 1e-10)
			{

				nPeakPos = m_MiddleData.m_nPeakPos;

				ReCalCursorPos(nPeakPos);

			}
			else
			{
				nPeakPos = m_CalXPels.GetPosInFileFromValue(m_MiddleData.m_dbCursorXValue);

				ReCalCursorPos(nPeakPos);
			}
		}
		/// <summary>
		/// Find the peak of the sampled data and move the peak cursor when it is above the current cursor value
		/// </summary>
		/// <param name="aYData">float</param>
		/// <returns>bool</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool CalCursorPelsWhileSample(float[] aYData)
		{
			#region Guard Statement
			if (aYData == null)
				return false;
			#endregion

			int fileposition;
			int i, k;
			long nPeakPos = 0;
			DPOS NewPeakPoint = new DPOS();
			int count;
			bool flag;

			if (0 == aYData.Length)
				return false;

			if (aYData.Length > m_LineCoordData.Length)
				return false;

			fileposition = m_Cursor.GetCursorCount();
			if (0 == fileposition) return false;

			// Offset of the new block inside the line data, which is taken to end with that block.
			i = m_LineCoordData.Length - aYData.Length;

			nPeakPos = 0;
			NewPeakPoint.y = aYData[0];
			count = aYData.Length;

			for (k = 0; k < count; k++)
			{
				if (NewPeakPoint.y < aYData[k])
				{
					nPeakPos = k;
					NewPeakPoint.y = aYData[k];
				}
			}

			nPeakPos += i;

			// A maximum equal to the cursor's current Y leaves the cursor where it is.
			if (m_Cursor.GetCoordValue(0).y < NewPeakPoint.y)
				flag = true;
			else
				flag = false;

			if (flag)
			{//m_LineCoordData Left shift
				ReCalCursorPos(nPeakPos);
				return true;
			}

			return false;
		}

	}
}
