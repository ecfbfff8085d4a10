/*
 * Builds grid-line points for a linear X axis, one for each inner tick at the tick's X and the
 * plot bottom, and flags each as true in m_vecXPSLine. Both lists are cleared first. They stay
 * empty when there are two or fewer ticks, because the first and last ticks are skipped.
 */
namespace Display
{
	using System.Drawing;
	using System.Runtime.CompilerServices;

	public class CalXGridPels_Lin : CalXGridPels
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalGridPels()
		{
			this.m_PelsPosition.m_aXGridPels.Clear();
			this.m_PelsPosition.m_vecXPSLine.Clear();
			int count = this.m_PelsPosition.m_aCoordScalePelsX.Count;
			if (count <= 2)
			{
				return;
			}
			Point point1 = Point.Empty;
			for (int i = 0; i < count; i++)
			{
				if (i == 0 || i == count - 1)
				{
					continue;
				}
				point1.X = this.m_PelsPosition.m_aCoordScalePelsX[i].X;
				point1.Y = this.m_LineArea.GetFGraphBottom();
				this.m_PelsPosition.m_aXGridPels.Add(point1);
				this.m_PelsPosition.m_vecXPSLine.Add(true);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CalXGridPels_Lin()
		{
		}
	}
}
