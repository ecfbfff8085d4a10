/*
 * Decides whether new chart data falls outside the current axis range and, if it does, widens that
 * range. IsChangeMaxMinValue returns false here and is virtual. GetXMaxMin and GetYMaxMin find the
 * extremes of the data. ChangeXMaxMin and ChangeYMaxMin then expand m_Scale and m_MiddleData. A
 * null m_MiddleData makes the change methods return false without doing anything.
 */
namespace Display
{
    public class ChangeMaxMinCoordValue
    {
        public MiddleData m_MiddleData;
        public Scale m_Scale;
        public Chat m_Chat;

        public virtual bool IsChangeMaxMinValue(float[] aXData, float[] aYData)
        {
            return false;
        }
        public virtual bool IsChangeMaxMinValue(Algorithm.JUMPDATA[] aData)
        {
            return false;
        }

        /// <summary>
        /// 設定圖形的垂直座標軸極大與極小值
        /// </summary>
        /// <param name="aYData"></param>
        /// <param name="dbMax"></param>
        /// <param name="dbMin"></param>
        protected void GetYMaxMin(float[] aYData, out double dbMax, out double dbMin)
        {
            // A null or empty array yields zero for both bounds. The caller cannot tell this apart
            // from data whose extremes really are zero.
            dbMax = 0;
            dbMin = 0;
            if (aYData == null) return;
            if (aYData.Length == 0)
            {
                return;
            }
            // Seeding with the first element gives correct extremes for data that is all negative
            // or all positive. For example, {3, -2, 7} gives max 7 and min -2.
            dbMax = aYData[0];
            dbMin = aYData[0];
            for (int i = 0; i < aYData.Length; i++)
            {
                if (dbMax < aYData[i])
                    dbMax = aYData[i];
                if (dbMin > aYData[i])
                    dbMin = aYData[i];
            }
        }
        /// <summary>
        /// 設定圖形的水平座標軸極大與極小值
        /// </summary>
        /// <param name="aXData"></param>
        /// <param name="dbMax"></param>
        /// <param name="dbMin"></param>
        protected void GetXMaxMin(float[] aXData, out double dbMax, out double dbMin)
        {
            // Uses the same scan as GetYMaxMin on X data, so null or empty input yields 0 for both
            // bounds.
            dbMax = 0;
            dbMin = 0;
            if (aXData == null) return;
            if (aXData.Length == 0)
            {
                return;
            }
            dbMax = aXData[0];
            dbMin = aXData[0];
            for (int i = 0; i < aXData.Length; i++)
            {
                if (dbMax < aXData[i])
                    dbMax = aXData[i];
                if (dbMin > aXData[i])
                    dbMin = aXData[i];
            }
        }

        /// <summary>
        /// 改變水平座標軸極大與極小值
        /// </summary>
        /// <param name="dbXMax"></param>
        /// <param name="dbXMin"></param>
        /// <returns></returns>
        protected bool ChangeXMaxMin(double dbXMax, double dbXMin)
        {
            if (m_MiddleData == null) return false;
            bool IsMoreMax = false;
            bool IsLessMin = false;
            // The range only grows: a bound is replaced only when the data lies outside it, so
            // data inside the current range leaves the axis unchanged. For example, scale 0..100
            // with data 5..120 moves max to 120 and keeps min at 0.
            double dbMax = m_Scale.m_dbSingleMaxX;
            double dbMin = m_Scale.m_dbSingleMinX;
            if (dbXMax > dbMax)//判斷是否大於最大值
            {
                dbMax = dbXMax;
                IsMoreMax = true;
            }
            if (dbXMin < dbMin)//判斷是否小於最小值
            {
                dbMin = dbXMin;
                IsLessMin = true;
            }
            if (IsMoreMax || IsLessMin)
            {
                // The widened pair goes through DisplayCommon's coordinate check and automatic
                // scaling before it is stored. The stored bounds may therefore differ from the raw
                // extremes of the data.
                DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
                DisplayCommon.GetAutoMaxMinScale(ref dbMin, ref dbMax);
                m_Scale.m_dbSingleMinX = dbMin;
                m_Scale.m_dbSingleMaxX = dbMax;
                // m_MiddleData keeps the widest range seen so far. Its bounds are only pushed
                // outward to the new scale and are never pulled in.
                if (m_MiddleData.m_dbMinX > m_Scale.m_dbSingleMinX)
                    m_MiddleData.m_dbMinX = m_Scale.m_dbSingleMinX;
                if (m_MiddleData.m_dbMaxX < m_Scale.m_dbSingleMaxX)
                    m_MiddleData.m_dbMaxX = m_Scale.m_dbSingleMaxX;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 改變垂直座標軸極大與極小值
        /// </summary>
        /// <param name="dbYMax"></param>
        /// <param name="dbYMin"></param>
        /// <returns></returns>
        protected bool ChangeYMaxMin(double dbYMax, double dbYMin)
        {
            // Mirrors ChangeXMaxMin for the Y axis. It replaces m_dbSingleMinY or m_dbSingleMaxY
            // only when the data lies outside them, then extends the Y bounds of m_MiddleData to
            // match.
            if (m_MiddleData == null) return false;
            bool IsMoreMax = false;
            bool IsLessMin = false;
            double dbMax = m_Scale.m_dbSingleMaxY;
            double dbMin = m_Scale.m_dbSingleMinY;
            if (dbYMax > dbMax)//判斷是否大於最大值
            {
                dbMax = dbYMax;
                IsMoreMax = true;
            }
            if (dbYMin < dbMin)
            {
                dbMin = dbYMin;
                IsLessMin = true;
            }
            if (IsMoreMax || IsLessMin)
            {
                DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
                DisplayCommon.GetAutoMaxMinScale(ref dbMin, ref dbMax);
                m_Scale.m_dbSingleMinY = dbMin;
                m_Scale.m_dbSingleMaxY = dbMax;
                if (m_MiddleData.m_dbMinY > m_Scale.m_dbSingleMinY)
                    m_MiddleData.m_dbMinY = m_Scale.m_dbSingleMinY;
                if (m_MiddleData.m_dbMaxY < m_Scale.m_dbSingleMaxY)
                    m_MiddleData.m_dbMaxY = m_Scale.m_dbSingleMaxY;
                return true;
            }
            return false;
        }
    }
}
