using System;

namespace Display
{
    /// <summary>
    /// 光标区间平均值的光标信息基类
    /// </summary>
    public class GetCursorAve : GetCursorValue
    {
        protected LineCoordData m_LineCoordData;

        public void SetLineCoordData(LineCoordData lineCoordData)
        {
            m_LineCoordData = lineCoordData;
        }

        /// <summary>
        /// 两光标位置(含)之间Y数据的平均值；无数据时为0.
        /// </summary>
        protected double CalCursorAvg(long nPos1, long nPos2)
        {
            if (m_LineCoordData == null || m_LineCoordData.m_aYLineCoordData == null) return 0;
            long nStart = Math.Max(0, Math.Min(nPos1, nPos2));
            long nEnd = Math.Min(Math.Max(nPos1, nPos2), m_LineCoordData.m_aYLineCoordData.Length - 1);
            if (nEnd < nStart) return 0;
            double dbTotal = 0;
            for (long i = nStart; i <= nEnd; i++)
            {
                dbTotal += m_LineCoordData.m_aYLineCoordData[i];
            }
            return dbTotal / (nEnd - nStart + 1);
        }
    }
}
