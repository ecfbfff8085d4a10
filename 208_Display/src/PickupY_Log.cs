/*
 * Builds the logarithmic Y scale: the minimum, then every power of ten from the precision exponent
 * upward that lies strictly between minimum and maximum, then the maximum. A minimum below
 * 10^precision is raised to it. E.g. precision -1, min 0.05 and max 500 give 0.1, 1, 10, 100 and
 * 500 when the top exponent reaches 2.
 */
namespace Display
{
	using System;
	using System.Windows.Forms;

	public class PickupY_Log : PickupY
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void PickY()
		{
			m_PelsPosition.m_aCoordScaleY.Clear();
			double min = m_Scale.m_dbSingleMinY;
			double max = m_Scale.m_dbSingleMaxY;
			int precision = m_Information.m_nSinglePrecisionLogY;
			int maxEntries = DisplayCommon.GetScaleEntries(max);
			double lowest = Math.Pow(10.0, precision);
			min = (min < lowest) ? lowest : min;
			m_PelsPosition.m_aCoordScaleY.Add(min);
			for (int entry = precision; entry <= maxEntries; entry++)
			{
				double value = Math.Pow(10.0, entry);
				if (value > min && value < max)
				{
					m_PelsPosition.m_aCoordScaleY.Add(value);
				}
			}
			m_PelsPosition.m_aCoordScaleY.Add(max);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PickupY_Log()
		{
		}
	}
}
