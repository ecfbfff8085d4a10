/*
 * Shared placement step for the single-cursor classes. ReCalCursorPos turns an index into a data
 * value, maps that value to screen pixels and updates cursor 0. It then records the index, X value
 * and X step in m_MiddleData so later recalculations can reuse them.
 */
using Display;


using Algorithm;


using System.Drawing;


namespace Display
{
	public class CalSingleCursorPels : CalCursorPels
	{
		/// <summary>
		/// Holds the state that the subclasses read to choose how to recalculate.
		/// </summary>
		public MiddleData m_MiddleData;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void ReCalCursorPos(long nPeakPos)
		{
			int i;
			DPOS NewPeakPoint;
			Point NewPeakScreenPosition;

			#region Guard Statement
			if (m_LineCoordData == null)
				return;
			#endregion
			
			i = m_Cursor.GetCursorCount();

			if (0 == i)
				return;

			NewPeakScreenPosition = Point.Empty;

			NewPeakPoint.x = 0;
			NewPeakPoint.y = 0;

			// The index is passed by ref, so whatever GetCursorPosValue leaves in it is the index
			// stored on the cursor and in m_MiddleData.
			GetCursorPosValue(ref nPeakPos, out NewPeakPoint);

			NewPeakScreenPosition.X = m_CalXPels.GetXAxisScreenPosition(NewPeakPoint.x);//Axis X
			NewPeakScreenPosition.Y = m_CalYPels.GetYAxisScreenPosition(NewPeakPoint.y);

			m_Cursor.SetCursorPos(0, nPeakPos); //Peak Cursor Position Recalculation
			m_Cursor.SetCursorCoordValue(0, NewPeakPoint, NewPeakScreenPosition);

			m_MiddleData.m_nPeakPos = nPeakPos;
			m_MiddleData.m_dbCursorXValue = NewPeakPoint.x;
			m_MiddleData.m_dbCalDelta = m_LineCoordData.m_dbDelta;
		}


	}


}
