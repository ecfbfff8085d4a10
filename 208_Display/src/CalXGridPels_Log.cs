/*
 * Builds grid-line points for a logarithmic X axis, all at the plot bottom. Each power of ten is
 * flagged true, and each of 2 to 9 times that power is flagged false. Only points strictly between
 * the plot's left and right edges are kept. Both lists are cleared first and stay empty with fewer
 * than three scale values.
 */
namespace Display
{
	using System;
	using System.Drawing;
	using System.Runtime.CompilerServices;

	public class CalXGridPels_Log : CalXGridPels
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalGridPels()
		{
			this.m_PelsPosition.m_aXGridPels.Clear();
			this.m_PelsPosition.m_vecXPSLine.Clear();
			int count = this.m_PelsPosition.m_aCoordScaleX.Count;
			if (count <= 2)
			{
				return;
			}
			this.m_LineArea.GetFGraphTop();
			int left = this.m_LineArea.GetFGraphLeft();
			int right = this.m_LineArea.GetFGraphRight();
			int bottom = this.m_LineArea.GetFGraphBottom();
			double first = this.m_PelsPosition.m_aCoordScaleX[0];
			double last = this.m_PelsPosition.m_aCoordScaleX[count - 1];
			// These results serve as the first and last decade exponents.
			int startEntry = DisplayCommon.GetScaleEntries(first);
			int endEntry = DisplayCommon.GetScaleEntries(last);
			double startValue = Math.Pow(10.0, startEntry);
			// Offsets are measured from the larger of the first scale value and the start decade.
			first = (first < startValue) ? startValue : first;
			double ratio = this.m_Information.m_dbSingleRatioX;
			for (int entry = startEntry; entry <= endEntry; entry++)
			{
				double decade = Math.Pow(10.0, entry);
				// The offset is ratio × log10(decade / first); e.g. ratio 200, first 5 and decade
				// 10 give left + 60. Decades below first fall left of the edge and are rejected.
				int decadeX = left + (int)(ratio * Math.Log10(decade / first));
				if (decadeX > left && decadeX < right)
				{
					Point point1 = Point.Empty;
					point1.X = decadeX;
					point1.Y = bottom;
					this.m_PelsPosition.m_aXGridPels.Add(point1);
					this.m_PelsPosition.m_vecXPSLine.Add(true);
				}
				for (int step = 1; step < 9; step++)
				{
					// Steps 1 to 8 give minor lines at 2 to 9 times the decade; with ratio 200,
					// step 1 adds 60 pixels.
					int minorX = decadeX + (int)(ratio * Math.Log10(1 + step));
					if (minorX > left && minorX < right)
					{
						Point point2 = Point.Empty;
						point2.X = minorX;
						point2.Y = bottom;
						this.m_PelsPosition.m_aXGridPels.Add(point2);
						this.m_PelsPosition.m_vecXPSLine.Add(false);
					}
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CalXGridPels_Log()
		{
		}
	}
}
