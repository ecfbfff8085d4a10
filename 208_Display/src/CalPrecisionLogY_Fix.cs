/*
 * Works out the log-Y precision from the scale's minimum Y, raising that minimum to at least 1e-10
 * and keeping the result at -3 or lower.
 */
using System;

namespace Display
{
    public class CalPrecisionLogY_Fix : CalPrecisionLogY
    {
        public override void CalPrecLogY()
        {
			if (this.m_Information != null)
			{
				double dbTest = m_Scale.m_dbSingleMinY;
				if (dbTest < Math.Pow(10, -10))
					dbTest = Math.Pow(10, -10);
				m_Information.m_nSinglePrecisionLogY = DisplayCommon.GetScaleEntries(dbTest);
				// A result of -1 becomes -3, while -5 is kept.
				if (m_Information.m_nSinglePrecisionLogY > -3)
				{
					m_Information.m_nSinglePrecisionLogY = -3;
				}
			}
        }
    }
}
