/*
 * Sets the display precision for a logarithmic X axis from a representative X value. That value is
 * raised to at least 1e-10, and the stored precision is never left above zero.
 */
using System;

namespace Display
{
	public class CalPrecisionLogX
	{
		public Scale m_Scale;
		public Information m_Information;
		public LineCoordData m_LineCoordData;

		public virtual void CalPrecLogX()
		{
			double dbValue;

			if (m_Information == null)
			{
				return;
			}

			if (m_LineCoordData == null)
			{
				return;
			}

			int nCnt = m_LineCoordData.Length;
			dbValue = m_Scale.m_dbSingleMaxX;

			// With coordinate data, the value comes from the data lookup, seeded with the scale's
			// max X; with no data, one hundredth of max X is used.
			if (nCnt > 0)
			{
				dbValue = m_LineCoordData.GetMorethanZeroValue(dbValue);
			}
			else
			{
				dbValue = m_Scale.m_dbSingleMaxX / 100;
			}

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
