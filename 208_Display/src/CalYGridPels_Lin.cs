/*
 * Builds grid-line points for a linear Y axis by copying each inner tick's pixel position and
 * flagging it true in m_vecYPSLine. The first and last ticks are skipped. Both lists are cleared
 * first and stay empty with two or fewer ticks.
 */
namespace Display
{
	using System.Drawing;
	using System.Runtime.CompilerServices;

	public class CalYGridPels_Lin : CalYGridPels
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalGridPels()
		{
			this.m_PelsPosition.m_aYGridPels.Clear();
			this.m_PelsPosition.m_vecYPSLine.Clear();
			int count = this.m_PelsPosition.m_aCoordScalePelsY.Count;
			if (count <= 2)
			{
				return;
			}
			for (int i = 0; i < count; i++)
			{
				if (i == 0 || i == count - 1)
				{
					continue;
				}
				Point point1 = Point.Empty;
				point1.X = this.m_PelsPosition.m_aCoordScalePelsY[i].X;
				point1.Y = this.m_PelsPosition.m_aCoordScalePelsY[i].Y;
				this.m_PelsPosition.m_aYGridPels.Add(point1);
				this.m_PelsPosition.m_vecYPSLine.Add(true);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CalYGridPels_Lin()
		{
		}
	}
}
