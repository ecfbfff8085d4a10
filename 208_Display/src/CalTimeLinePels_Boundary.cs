using System.Collections.Generic;
using System.Drawing;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 连续采样的时域曲线：跳过无数据段，屏幕数据多于2000点时每段取最小、最大值.
    /// </summary>
    public class CalTimeLinePels_Boundary : CalTimeLinePels
    {
        // 无数据段(相对显示起点)
        public List<DATAPOS> m_lstNoDataInfo;

        /// <summary>
        /// 获取显示数据中的无数据段信息
        /// </summary>
        protected void GetRelativeNoDataInfoForLineDataCopy()
        {
            if (m_lstNoDataInfo == null)
            {
                m_lstNoDataInfo = new List<DATAPOS>();
            }
            m_lstNoDataInfo.Clear();
            if (m_LineCoordData.m_lstNoDataInfo == null || m_LineCoordData.m_lstNoDataInfo.Count == 0)
            {
                return;
            }
            long posStart = m_LineCoordData.m_Position.ScreenStartPos;
            long posEnd = posStart + m_LineCoordData.Length;
            foreach (DATAPOS d in m_LineCoordData.m_lstNoDataInfo)
            {
                if (d.nTotalDataPos + d.nPerDataCount <= posStart || d.nTotalDataPos > posEnd)
                {
                    continue;
                }
                DATAPOS dataPos = new DATAPOS();
                dataPos.nTotalDataPos = d.nTotalDataPos > posStart ? d.nTotalDataPos - posStart : 0;
                dataPos.nPerDataCount = d.nTotalDataPos < posStart ? d.nPerDataCount - (posStart - d.nTotalDataPos) : d.nPerDataCount;
                m_lstNoDataInfo.Add(dataPos);
            }
        }

        public override void CalLinePelsData()
        {
            if (m_CalXPels == null || m_CalYPels == null || m_PelsPosition == null || m_LineCoordData == null || m_Scale == null)
            {
                return;
            }
            CalReferenceLinePels();
            if (m_PelsPosition.m_bDirection)
            {
                CalLineDirectionPelsData();
                return;
            }
            GetRelativeNoDataInfoForLineDataCopy();

            long lDataCount = m_LineCoordData.Length;
            List<Point> lstPoint = new List<Point>();
            if (m_PelsPosition.m_lstPelsNoDataPos != null)
            {
                m_PelsPosition.m_lstPelsNoDataPos.Clear();
            }
            // 屏幕数据不多于2000点时逐点绘制，否则每间隔取最小、最大值
            double dPerPelsData = m_LineCoordData.m_Position.ScreenDataCount / 2000d;
            if (dPerPelsData < 1)
            {
                dPerPelsData = 1;
            }
            long lSegmentStart = 0;
            int nGap = 0;
            while (lSegmentStart < lDataCount)
            {
                long lSegmentEnd = lDataCount;
                if (nGap < m_lstNoDataInfo.Count)
                {
                    lSegmentEnd = System.Math.Min(lDataCount, m_lstNoDataInfo[nGap].nTotalDataPos);
                }
                AddSegmentPels(lstPoint, lSegmentStart, lSegmentEnd, dPerPelsData);
                if (nGap >= m_lstNoDataInfo.Count)
                {
                    break;
                }
                // 记录断开处之前的点数，跳过无数据段
                if (m_PelsPosition.m_lstPelsNoDataPos != null)
                {
                    m_PelsPosition.m_lstPelsNoDataPos.Add(lstPoint.Count);
                }
                lSegmentStart = m_lstNoDataInfo[nGap].nTotalDataPos + m_lstNoDataInfo[nGap].nPerDataCount;
                nGap++;
            }
            m_PelsPosition.m_aLinePelsData = lstPoint.ToArray();
        }

        private void AddSegmentPels(List<Point> lstPoint, long lStart, long lEnd, double dPerPelsData)
        {
            double j = lStart;
            while (j < lEnd)
            {
                long lFrom = (long)j;
                long lTo = System.Math.Min(lEnd, (long)(j + dPerPelsData));
                if (lTo <= lFrom) lTo = lFrom + 1;
                long lMax = lFrom, lMin = lFrom;
                for (long k = lFrom; k < lTo; k++)
                {
                    if (m_LineCoordData.m_aYLineCoordData[k] > m_LineCoordData.m_aYLineCoordData[lMax]) lMax = k;
                    if (m_LineCoordData.m_aYLineCoordData[k] < m_LineCoordData.m_aYLineCoordData[lMin]) lMin = k;
                }
                // 按时间先后放入最小、最大点
                lstPoint.Add(GetPels(System.Math.Min(lMax, lMin)));
                if (lMax != lMin)
                {
                    lstPoint.Add(GetPels(System.Math.Max(lMax, lMin)));
                }
                j += dPerPelsData;
            }
        }

        private Point GetPels(long lIndex)
        {
            double dbX = m_bUseDelta || m_LineCoordData.m_aXLineCoordData == null
                ? m_LineCoordData.m_dbXFirstData + m_LineCoordData.m_dbDataOffset + m_LineCoordData.m_dbDelta * lIndex
                : m_LineCoordData.m_aXLineCoordData[lIndex];
            return new Point(m_CalXPels.GetXAxisScreenPosition(dbX), m_CalYPels.GetYAxisScreenPosition(m_LineCoordData.m_aYLineCoordData[lIndex]));
        }
    }
}
