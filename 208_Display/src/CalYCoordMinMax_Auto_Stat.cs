/*
 * Scans the Y data for its extremes, pads them by 10% of the span on each side, and makes sure a
 * near-flat series still gets a visible range. The result passes through CheckCoordMinMax and
 * GetAutoMaxMinScale before it is stored in the base coordinates, m_Scale and m_MiddleData.
 */
using System;

namespace Display
{
    public class CalYCoordMinMax_Auto_Stat : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            // The count comes from m_LineCoordData.Length, and the loop indexes m_aYLineCoordData
            // up to that count.
            int nDataLen = m_LineCoordData.Length;
            double dbMin = 0;
            double dbMax = 0;
            int i;
            // With no points, the method returns and leaves the current scale unchanged.
            if (nDataLen <= 0) return;
            dbMin = m_LineCoordData.m_aYLineCoordData[0];
            dbMax = m_LineCoordData.m_aYLineCoordData[0];
            for (i = 0; i < nDataLen; i++)
            {
                if (m_LineCoordData.m_aYLineCoordData[i] < dbMin)
                {
                    dbMin = m_LineCoordData.m_aYLineCoordData[i];
                }
                else if (m_LineCoordData.m_aYLineCoordData[i] > dbMax)
                {
                    dbMax = m_LineCoordData.m_aYLineCoordData[i];
                }
            }

            // For example, data from 2 to 12 has a span of 10, so the range becomes 1 to 13.
            double dbRange = Math.Abs(dbMax - dbMin) * 0.1;
            dbMax += dbRange;
            dbMin -= dbRange;

            // Constant data has a span of zero and so gets no padding above. For example, a
            // constant 5 becomes 4.9 to 5.1.
            if (dbMax - dbMin < 0.01)
            {
                dbMax += 0.1;
                dbMin -= 0.1;
            } 

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
            DisplayCommon.GetAutoMaxMinScale(ref dbMin, ref dbMax);

            base.SetYCoordData(dbMin, dbMax);
            m_Scale.m_dbSingleMinY = dbMin;
            m_Scale.m_dbSingleMaxY = dbMax;
            
            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }


    }
}
