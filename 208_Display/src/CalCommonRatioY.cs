/*
 * Computes the linear Y scale factor, the pixels that one unit of Y value takes, and stores it in
 * m_Information.m_dbSingleRatioY. The first and last entries of m_PelsPosition.m_aCoordScaleY
 * serve as minimum and maximum, and GetPtPDistanceY divides the graph height by their span.
 */
using System;

using System.Windows.Forms;

namespace Display
{
    public class CalCommonRatioY
        : CalRatioY
    {
        //参数四奇点由textbox值确定 由设置确定确定的网格竖坐标值
        public override void GetRatioY()
        {
            int nCount;
            double dbMin, dbMax;

            // Any missing input returns early and leaves the previously stored ratio unchanged.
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

        //得到一个单位点上代表的网格竖坐标距离
        //以显示区域长度/(最大值-最小值)=每单位值显示距离实现
        private double GetPtPDistanceY(int nHeight, double dbMax, double dbMin, int nPrecision)
        {
            double dbMeanWidth, dbRet;
            double dbPre = Math.Pow(10.0, nPrecision);

            dbMeanWidth = dbMax - dbMin;

            // Spans smaller than 10^nPrecision are raised to it, which also avoids dividing by
            // zero; with nPrecision -2 and equal ends, a 400-pixel height gives 400 / 0.01 =
            // 40000.
            if (Math.Abs(dbMeanWidth) < dbPre)
            {
                dbMeanWidth = dbPre;
            }

            // For height 400 and a scale from 0 to 200 this gives 2 pixels per unit.
            dbRet = nHeight / (dbMeanWidth);

            return dbRet;
        }
    };
}
