/*
 * Computes the Y-axis display range for a chart through a family of serializable strategies, each
 * overriding CalCoordMinMax to write m_Scale.m_dbSingleMinY and m_dbSingleMaxY. Data-driven
 * strategies read limits from the line data or from m_OriginDataCondition, usually pass them
 * through DisplayCommon.CheckCoordMinMax, record them with SetYCoordData and then push the scale
 * to m_MiddleData.SetScaleDataYMinMax. Zoom-driven strategies instead derive the range from the
 * stored coordinate limits and the zoom factor and push it through SetDefaultScaleDataYMinMax.
 * Every strategy changes the shared m_Scale object in place.
 */
#region using

using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

using DisplayCommon;

#endregion using

namespace Display
{
    [DataContractAttribute()]
    public class CalYCoordMinMax_Auto_MinZero : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMax, dbMin, dbMaxLineData;

            // Without line data or a scale the method returns early and leaves the previous range
            // untouched.
            if (null == m_LineCoordData)
            {
                return;
            }

            if (null == m_Scale)
            {
                return;
            }

            // GetLineMaxMin returns max and min through out parameters plus a further value that
            // is added to the maximum, widening the upper limit; the line data's own minimum is
            // then discarded.
            dbMaxLineData = GetLineMaxMin(out dbMax, out dbMin);  //取最大最小

            dbMax += dbMaxLineData;  //改变最大值

            // The lower bound is pinned to zero before checking and rounding, so the axis starts
            // at zero unless CheckCoordMinMax or GetAutoMaxMinScale change it through their ref
            // parameters.
            dbMin = 0;
            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);

            DisplayCommon.GetAutoMaxMinScale(ref dbMin, ref dbMax);

            m_Scale.m_dbSingleMaxY = dbMax;
            m_Scale.m_dbSingleMinY = dbMin;

            SetYCoordData(m_Scale.m_dbSingleMinY, m_Scale.m_dbSingleMaxY);

            //---------------------------------------------------
            m_MiddleData.SetScaleDataYMinMax(m_Scale);
            return;
        }

    }

    [DataContractAttribute()]
    public class CalYCoordMinMax_Fixed_NTP : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMid, dbCoordinateLen;
            bool bNtpScale;

            if (null == m_Scale)
            {
                return;
            }

            // The range is zoomed about its midpoint: with stored limits 0 and 100 and zoom 2, mid
            // is 50 and half-length is 100 / 2 / 2 = 25, giving 25 to 75.
            dbMid = (m_Scale.m_dbSingleCoordMaxY + m_Scale.m_dbSingleCoordMinY) / 2;

            dbCoordinateLen = (m_Scale.m_dbSingleCoordMaxY - m_Scale.m_dbSingleCoordMinY) / m_Scale.m_fltSingleZoomY / 2;

            // A stored lower limit within 1e-10 of zero marks a zero-based axis; in the example
            // above the minimum is reset to 0, so zooming shrinks only the top, giving 0 to 75.
            bNtpScale = false;
            if (Math.Abs(m_Scale.m_dbSingleCoordMinY) < 0.0000000001)
            {
                bNtpScale = true;
            }

            m_Scale.m_dbSingleMaxY = dbMid + dbCoordinateLen;
            m_Scale.m_dbSingleMinY = dbMid - dbCoordinateLen;

            if (true == bNtpScale)
            {
                m_Scale.m_dbSingleMinY = 0;
            }

            //---------------------------------------------------
            m_MiddleData.SetDefaultScaleDataYMinMax(m_Scale);

        }
    }

    /// <summary>
    /// 增加筛选结果最小值大于0时的90xy显示坐标范围，方法拷贝自CalYCoordMinMax_Fixed_NTP
    /// </summary>
    [DataContractAttribute()]
    public class CalYCoordMinMax_Fixed : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMid, dbCoordinateLen;
            bool bNtpScale;

            if (null == m_Scale)
            {
                return;
            }

            dbMid = (m_Scale.m_dbSingleCoordMaxY + m_Scale.m_dbSingleCoordMinY) / 2;

            dbCoordinateLen = (m_Scale.m_dbSingleCoordMaxY - m_Scale.m_dbSingleCoordMinY) / m_Scale.m_fltSingleZoomY / 2;

            bNtpScale = false;
            if (Math.Abs(m_Scale.m_dbSingleCoordMinY) < 0.0000000001)
            {
                bNtpScale = true;
            }

            m_Scale.m_dbSingleMaxY = dbMid + dbCoordinateLen;
            m_Scale.m_dbSingleMinY = dbMid - dbCoordinateLen;

            if (true == bNtpScale)
            {
                m_Scale.m_dbSingleMinY = 0;
            }

            // Same zoom computation as CalYCoordMinMax_Fixed_NTP, with the result also passed
            // through CheckCoordMinMax by reference, so the stored scale fields themselves may be
            // adjusted.
            DisplayCommon.CheckCoordMinMax(ref m_Scale.m_dbSingleMinY, ref m_Scale.m_dbSingleMaxY);

            //---------------------------------------------------
            m_MiddleData.SetDefaultScaleDataYMinMax(m_Scale);
        }
    }

    [DataContractAttribute()]
    public class CalYCoordMinMax_Fixed_Analysis : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {

            if (null == m_Scale)
            {
                return;
            }

            // Zooming here scales about zero rather than the midpoint: limits -10 and 10 with zoom
            // 2 give -5 and 5, while 20 to 40 becomes 10 to 20.
            m_Scale.m_dbSingleMaxY = m_Scale.m_dbSingleCoordMaxY / m_Scale.m_fltSingleZoomY;

            m_Scale.m_dbSingleMinY = m_Scale.m_dbSingleCoordMinY / m_Scale.m_fltSingleZoomY;

            //设置系数后，检验下限，避免有错误坐标
            DisplayCommon.CheckCoordMinMax(ref m_Scale.m_dbSingleMinY, ref m_Scale.m_dbSingleMaxY);

            //---------------------------------------------------
            m_MiddleData.SetDefaultScaleDataYMinMax(m_Scale);
        }
    }

    [DataContractAttribute()]
    public class CalYCoordMinMax_Transfer_RealIm : CalYCoordMinMax
    {
        /// <summary>
        /// There is no null check on m_Scale or m_OriginDataCondition here, so both must be set
        /// before the call.
        /// </summary>
        public override void CalCoordMinMax()
        {
            double dbMax, dbMin;

            dbMax = m_OriginDataCondition.m_YAxisDataCondition.m_dbMaxCoordValue;
            // The range is made symmetric about zero from the configured maximum, so a maximum of
            // 8 gives -8 to 8.
            dbMin = -dbMax;

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);

            m_Scale.m_dbSingleMaxY = dbMax;
            m_Scale.m_dbSingleMinY = dbMin;

            SetYCoordData(m_Scale.m_dbSingleMinY, m_Scale.m_dbSingleMaxY);

            //---------------------------------------------------
            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }
    }

    [DataContractAttribute()]
    public class CalYCoordMinMax_Default : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMax, dbMin, dbNorm;

            dbMax = m_OriginDataCondition.m_YAxisDataCondition.m_dbMaxCoordValue;

            dbMin = m_OriginDataCondition.m_YAxisDataCondition.m_dbMinCoordValue;
            
            // In dB mode both limits are converted to 20·log10(value / norm); a norm near zero is
            // replaced by 1 so the division stays finite.
            if (m_Condition.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_DB)
            {
                dbNorm = m_MiddleData.m_dbNormValue;
                if (dbNorm < 0.000000000000001)
                {
                    dbNorm = 1;
                }

                // The maximum is rounded up so the top value is not clipped: a maximum of 10 with
                // norm 1 gives 20.
                dbMax = Math.Ceiling(20 * Math.Log10(dbMax / dbNorm));

                // The minimum is floored at 0.001 before the logarithm, since log10 of zero or a
                // negative value is not finite; a minimum of 0 with norm 1 becomes
                // round(20·log10(0.001)) = -60.
                if (dbMin < 0.001)
                {
                    dbMin = 0.001;
                }

                dbMin = Math.Round(20 * Math.Log10(dbMin / dbNorm));
            }

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);

            m_Scale.m_dbSingleMaxY = dbMax;
            m_Scale.m_dbSingleMinY = dbMin;

            SetYCoordData(m_Scale.m_dbSingleMinY, m_Scale.m_dbSingleMaxY);

            //---------------------------------------------------
            m_MiddleData.SetScaleDataYMinMax(m_Scale);

        }     
    }

    [DataContractAttribute()]
    public class CalYCoordMinMax_NTP_Default : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMax, dbMin;

            dbMax = m_OriginDataCondition.m_YAxisDataCondition.m_dbMaxCoordValue;

            dbMin = m_OriginDataCondition.m_YAxisDataCondition.m_dbMinCoordValue;

            // Configured limits are copied as they are, with no CheckCoordMinMax step, so any
            // correction of an inverted or empty range is left to later code.
            m_Scale.m_dbSingleMaxY = dbMax;
            m_Scale.m_dbSingleMinY = dbMin;

            SetYCoordData(m_Scale.m_dbSingleMinY, m_Scale.m_dbSingleMaxY);

            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }
    }

    [DataContractAttribute()]
    public class CalYCoordMinMax_Default_MinZero : CalYCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            double dbMax, dbMin;

            dbMax = m_OriginDataCondition.m_YAxisDataCondition.m_dbMaxCoordValue;

            // Only the configured maximum is used; the lower bound is fixed at zero before the
            // range check.
            dbMin = 0;

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);

            m_Scale.m_dbSingleMaxY = dbMax;
            m_Scale.m_dbSingleMinY = dbMin;

            SetYCoordData(m_Scale.m_dbSingleMinY, m_Scale.m_dbSingleMaxY);

            //---------------------------------------------------
            m_MiddleData.SetScaleDataYMinMax(m_Scale);
        }

    }

}
