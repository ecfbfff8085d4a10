/*
 * Log-X precision variant that ignores the coordinate data and uses the start value in m_Condition
 * instead, with the same 1e-10 floor and zero cap.
 */
using System;

namespace Display
{
	public class CalPrecisionLogX_SaoAmp : CalPrecisionLogX
	{
		public Condition m_Condition;

		public override void CalPrecLogX()
		{
			double dbValue;

			if ((m_Information == null) || (m_LineCoordData == null))
			{
				return;
			}

			dbValue = m_Condition.m_fltStartSaoAmp;

			if (dbValue < Math.Pow(10, -10))
			{
				dbValue = Math.Pow(10, -10);
			}

			m_Information.m_nSinglePrecisionLogX = DisplayCommon.GetScaleEntries(dbValue);

			if (m_Information.m_nSinglePrecisionLogX > 0)
			{
				m_Information.m_nSinglePrecisionLogX = 0;
			}
		}
	}
}
