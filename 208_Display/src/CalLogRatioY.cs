/*
 * Computes the logarithmic Y scale factor, pixels per decade of Y value, and stores it in
 * m_Information.m_dbSingleRatioY. The first and last entries of m_PelsPosition.m_aCoordScaleY
 * serve as minimum and maximum, and the graph height is divided by log10(max / min).
 */
using System;
using System.Windows.Forms;

namespace Display
{
    public class CalLogRatioY
        : CalRatioY
    {
        //参数四奇点由textbox值确定 由设置确定确定的网格竖坐标值
        public override void GetRatioY()
        {
            int nCount;
            double dbMin, dbMax;

            // Missing inputs return without touching the stored ratio.
            if (m_Information == null)
            {
                return;
            }

            if (m_LineArea == null)
            {
                return;
            }

            if ((m_PelsPosition == null)
                || (m_PelsPosition.m_aCoordScaleY == null)
                || (m_PelsPosition.m_aCoordScaleY.Count == 0))
            {
                return;
            }

            nCount = m_PelsPosition.m_aCoordScaleY.Count;
            dbMin = m_PelsPosition.m_aCoordScaleY[0];
            dbMax = m_PelsPosition.m_aCoordScaleY[nCount - 1];

            m_Information.m_dbSingleRatioY = GetPtPDistanceY(m_LineArea.GetGraphHeight(),
                                                    dbMax,
                                                    dbMin,
                                                    m_Information.m_nSinglePrecisionLogY);
        }

        /// 得到一个单位点上代表的网格竖坐标距离
        /// 以显示区域长度/(最大值-最小值)=每单位值显示距离实现
        private double GetPtPDistanceY(int nHeight, double dbMax, double dbMin, int nPrecision)
        {
            double dbPre = Math.Pow(10.0, nPrecision);
            double dbMintmp = dbMin;
            double dbMaxtmp = dbMax;

            // Raising the minimum to at least 10^nPrecision keeps both logarithm operands
            // positive, so a zero or negative minimum still gives a finite ratio.
            if (dbMin < dbPre)
            {
                dbMintmp = dbPre;
            }

            // When the maximum does not exceed the adjusted minimum, one decade is forced; with
            // nPrecision 0, min 0 becomes 1 and max 0 becomes 10.
            if (dbMaxtmp <= dbMintmp)
            {
                dbMaxtmp = dbMintmp * 10;
            }

            // For height 300, min 1 and max 1000: 300 / 3 = 100 pixels per decade.
            return nHeight / (Math.Log10(dbMaxtmp / dbMintmp));
        }
    };
}
