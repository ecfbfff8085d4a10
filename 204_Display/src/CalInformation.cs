
/*
 * Bundles the per-curve calculators and runs them in groups: unit lookup, coordinate range with
 * log precision, and command dispatch. Each member may be null and is then skipped.
 */
namespace Display
{
    public class CalInformation
    {
        public CalStat m_CalStatInfo;//计算统计数据
        public CalPeakList m_CalPeakList;
        public CalFzList m_CalFzList;//计算阈值
        public CalValleyList m_CalValleyList;
        public GetCoordMinMax m_GetCoordXMinMax;
        public GetCoordMinMax m_GetCoordYMinMax;
        public CalPrecisionLogX m_CalPrecLogX;
        public CalPrecisionLogY m_CalPrecLogY;
        public GetUnit m_GetXUnit;
        public GetUnit m_GetYUnit;

        /// <summary>
        /// Only the X and Y unit helpers run here; statistics, peaks, threshold and valleys are
        /// left alone.
        /// </summary>
        public void CalInformationData()
        {
            if (m_GetXUnit != null)
            {
                m_GetXUnit.GetUnitData();
            }
            if (m_GetYUnit != null)
            {
                m_GetYUnit.GetUnitData();
            }
        }
        /// <summary>
        /// Offers the command to the X range, peak and valley calculators in that order and stops
        /// at the first one that accepts it. Returns false if none does.
        /// </summary>
        public  virtual bool ReceiveOperate(Command command)
        {
            bool bRet = false;
            if (m_GetCoordXMinMax != null)
            {
                bRet = m_GetCoordXMinMax.ReceiveOperate(command);
                if (bRet)
                {
                    return bRet;
                }
            }
            if (m_CalPeakList != null)
            {
                bRet = m_CalPeakList.ReceiveOperate(command);
                if (bRet)
                {
                    return bRet;
                }
            }
            if (m_CalValleyList != null)
            {
                bRet = m_CalValleyList.ReceiveOperate(command);
                if (bRet)
                {
                    return bRet;
                }
            }
            return false;
        }
        /// <summary>
        /// The X and Y ranges are computed before the X and Y log-precision steps.
        /// </summary>
        public void CalCoordMaxMin()
        {
            if (m_GetCoordXMinMax != null)
            {
                m_GetCoordXMinMax.CalCoordMinMax();
            }

            if (m_GetCoordYMinMax != null)
                m_GetCoordYMinMax.CalCoordMinMax();

            if (m_CalPrecLogX != null)
            {
                m_CalPrecLogX.CalPrecLogX();
            }

            if (m_CalPrecLogY != null)
            {
                m_CalPrecLogY.CalPrecLogY();
            }
        }
    }
}
