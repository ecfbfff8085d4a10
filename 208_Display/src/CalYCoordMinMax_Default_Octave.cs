/*
 * Sets the Y axis range from the origin data's coordinate limits, converting the maximum to
 * decibels against the norm value when the Y type is dB, with the minimum then set to 0 in every
 * case. The range goes into the scale first, and the Y coordinate data and middle data are then
 * set from the scale.
 */
using System;

namespace Display
{
    public class CalYCoordMinMax_Default_Octave : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbCalMin;
            double dbCalMax;
            double dbNorm;

            dbCalMax = m_OriginDataCondition.m_YAxisDataCondition.m_dbMaxCoordValue;
            dbCalMin = m_OriginDataCondition.m_YAxisDataCondition.m_dbMinCoordValue;
            if (m_Condition.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_DB)
            {
                dbNorm = m_MiddleData.m_dbNormValue;
                // A norm below 1e-15 is replaced by 1 so the ratio stays finite; with max 10 and
                // norm 1 the max becomes ceil(20·log10 10) = 20.
                if (dbNorm < 1e-15)
                    dbNorm = 1;
                dbCalMax = Math.Ceiling(20 * Math.Log10(dbCalMax / dbNorm));
                if (dbCalMin < 0.001)
                    dbCalMin = 0.001;
                dbCalMin = Math.Round(20 * Math.Log10(dbCalMin / dbNorm));
            }
            dbCalMin = 0;
            DisplayCommon.CheckCoordMinMax(ref dbCalMin, ref dbCalMax);
            m_Scale.m_dbSingleMaxY = dbCalMax;
            m_Scale.m_dbSingleMinY = dbCalMin;
            base.SetYCoordData(m_Scale.m_dbSingleMinY, m_Scale.m_dbSingleMaxY);
            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }
    }
}
