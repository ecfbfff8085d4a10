/*
 * Supplies the data for a polar Bode plot in two stages. GetPosition picks the block, start sample
 * and count, and GetData reads statistic records over that range. GetData turns one order's value
 * pair in each record into a phase in radians and an amplitude. Both stages call
 * ProcessGetStatDataType with the screen data count: a nonzero type reads stored data from file,
 * and zero reads the live buffer. The refresh unit decides how m_nRefreshSpan is used: when it
 * equals MultiLanguage text 3303, the span is counted in records, and otherwise it is subtracted
 * as samples.
 */
using System.Collections.Generic;
using ObdeVio;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 极坐标伯德图的数据源计算
    /// 特征：先要找到符合条件的变量位置，再读取变量数据
    /// </summary>
    public class CalPolarCoordBodeData_Y : CalYCoordData
    {
        public Condition m_Condition = null;
        public override void GetPosition(out int blockIndex, out long startPos, out long count)//获取变量的位置（块索引，起始采样点，采样点数量）
        {
            int nDataType = 0;
            m_AxisDataCondition.ProcessGetStatDataType((int)m_Position.ScreenDataCount, out nDataType);
            if (nDataType != 0)
            {
                CalAnalysisPosition(out blockIndex, out startPos, out count);
            }
            else
            {
                CalRealTimePosition(out blockIndex, out startPos, out count);
            }
        }

        /// <summary>
        /// 获取伯德图的相位和幅值数据
        /// </summary>
        /// <param name="nInstantIndex">块索引</param>
        /// <param name="iStart">起始采样点</param>
        /// <param name="iCount">采样点数量</param>
        /// <returns>数据的数量</returns>
        public override long GetData(int nInstantIndex, long iStart, long iCount, out float[] phaseData, out float[] ampData, out float[] speedData, out float[] xData)
        {
            int nDataType = 0;
            m_AxisDataCondition.ProcessGetStatDataType((int)m_Position.ScreenDataCount, out nDataType);
            xData = new float[0];
            speedData = new float[0];
            List<float[]> listStatData = null;
            long lCount = 0;
            if (nDataType != 0)
            {
                lCount = m_AxisDataCondition.GetStatDataFromFile(nInstantIndex, iStart, iCount, out speedData, out xData, out listStatData);
            }
            else
            {
                // Sample positions become times through m_dbDelta: with delta 0.001, iStart 500
                // and iCount 200, the buffer is read from 0.5 to 0.7.
                float fltStartTime = (float)(iStart * m_LineCoordData.m_dbDelta);
                float fltEndTime = (float)((iStart + iCount) * m_LineCoordData.m_dbDelta);
                lCount = m_AxisDataCondition.GetStatDataFromBuffer(nInstantIndex, fltStartTime, fltEndTime, out speedData, out xData, out listStatData);
            }
            // If nothing came back, or the record list disagrees with the returned count, both
            // outputs are empty and 0 is returned.
            if (listStatData.Count != lCount || lCount == 0)
            {
                phaseData = new float[0];
                ampData = new float[0];
                return 0;
            }
            int nOrderCount = m_Condition.m_CycleMachine.m_nOrderUp * m_Condition.m_CycleMachine.m_nCyclesNormal;
            int nOrderIndex = GetOrderIndex();
            phaseData = new float[lCount];
            ampData = new float[lCount];
            for (int i = 0; i < lCount; i++)
            {
                // A record must hold 4*orders+4 floats, which is 36 for 8 orders; a record of
                // another length is skipped, leaving 0 at that index while the count stays lCount.
                if (listStatData[i].Length != nOrderCount * 4 + 4)
                {
                    continue;
                }
                // The order's pair sits at nOrderIndex*2 and the next slot, so order 3 uses
                // elements 6 and 7.
                phaseData[i] = Utility.CalPhaseToRadian(listStatData[i][nOrderIndex * 2], listStatData[i][nOrderIndex * 2 + 1]);
                ampData[i] = Utility.CalAmp(listStatData[i][nOrderIndex * 2], listStatData[i][nOrderIndex * 2 + 1]);
            }
            return lCount;
        }

        /// <summary>
        /// 获取显示的阶次索引
        /// </summary>
        private int GetOrderIndex()
        {
            int nOrderCount = m_Condition.m_CycleMachine.m_nCyclesNormal * m_Condition.m_CycleMachine.m_nOrderUp;
            int nOrderIndex = m_Condition.m_CycleMachine.m_nShowOrderIndex;
            // The shown index is clamped into the range of orders: with 8 orders, 10 becomes 7 and
            // -2 becomes 0.
            if (nOrderIndex >= nOrderCount)
            {
                nOrderIndex = nOrderCount - 1;
            }
            else if (nOrderIndex < 0)
            {
                nOrderIndex = 0;
            }
            return nOrderIndex;
        }

        /// <summary>
        /// 计算实时变量位置
        /// </summary>
        /// <param name="blockIndex">获取数据在块中的索引</param>
        /// <param name="startPos">获取数据的起始采样点</param>
        /// <param name="count">获取数据的数量</param>
        private void CalRealTimePosition(out int blockIndex, out long startPos, out long count)
        {
            startPos = count = 0;
            blockIndex = m_Position.BlockIndex;//获取数据的块索引
            float[] timeArray = m_LineCoordData.m_aTimeData;
            // The earliest buffered statistic time is converted to a sample position, and this
            // becomes the lower bound applied at the end.
            long lMinPos = (long)(m_AxisDataCondition.GetBufferMinStatPos() * m_AxisDataCondition.m_fltSampleFreq);

            if (m_Condition.m_sRefreshUnit == MultiLanguage.GetText(3303))
            {
                // When at least m_nRefreshSpan times are already drawn, only one record is read,
                // starting one sample past the last time: frequency 1000 and last time 2.5 give
                // start 2501 and count 1.
                if (timeArray != null && timeArray.Length > 0 && timeArray.Length >= m_Condition.m_nRefreshSpan)
                {
                    startPos = (long)(timeArray[timeArray.Length - 1] * m_AxisDataCondition.m_fltSampleFreq) + 1;

                    count = 1;
                }
                else
                {
                    STATDATA statData = m_AxisDataCondition.GetBufferLastStatData();

                    if (statData.zData != null)
                    {
                        startPos = (long)(m_Position.ScreenStartTime * m_AxisDataCondition.m_fltSampleFreq);

                        // Otherwise the read runs from screen start to the last buffered
                        // statistic: start time 1.0, statistic time 3.0 and frequency 1000 give
                        // start 1000 and count 2001.
                        count = (long)((statData.time - m_Position.ScreenStartTime) * m_AxisDataCondition.m_fltSampleFreq) + 1;
                    }
                }
            }
            else if (timeArray != null && timeArray.Length > 0)
            {
                // This is the drawn time range measured in samples. If it exceeds the screen
                // count, the read starts at the last buffered statistic; if not, it starts at 0.
                // Both cases read a full screen's count.
                float fltSpan = (timeArray[timeArray.Length - 1] - timeArray[0]) * m_AxisDataCondition.m_fltSampleFreq;
                if (fltSpan > m_Position.ScreenDataCount)
                {
                    STATDATA statData = m_AxisDataCondition.GetBufferLastStatData();

                    if (statData.zData != null)
                    {
                        startPos = (long)(statData.time * m_AxisDataCondition.m_fltSampleFreq);

                        count = m_Position.ScreenDataCount;
                    }
                }
                else
                {
                    count = m_Position.ScreenDataCount;//统计量的值 
                }
            }
            // The start is raised to the buffer minimum only when there is something to read.
            if (startPos < lMinPos && count > 0)
            {
                startPos = lMinPos;
            }
        }

        /// <summary>
        /// 计算分析变量的位置
        /// </summary>
        private void CalAnalysisPosition(out int blockIndex, out long startPos, out long count)
        {
            startPos = count = 0;
            blockIndex = m_Position.BlockIndex;
            float fltFrequency = m_AxisDataCondition.m_fltSampleFreq;
            float[] speedAB = null;
            float[] timeAB = null;
            List<float[]> listStatData = null;
            // The screen's records are read from file here for their times in timeAB, which set
            // the position.
            m_AxisDataCondition.GetStatDataFromFile(blockIndex, m_Position.ScreenStartPos, m_Position.ScreenDataCount, out speedAB, out timeAB, out listStatData);
            if (timeAB == null || timeAB.Length == 0)
            {
                return;
            }
            if (m_Condition.m_sRefreshUnit == MultiLanguage.GetText(3303))
            {
                // Counted by records, the read starts m_nRefreshSpan+1 entries from the end: with
                // 50 times and a span of 10, it starts at index 39; with 10 or fewer times, it
                // starts at 0.
                int age = timeAB.Length > m_Condition.m_nRefreshSpan ? timeAB.Length - m_Condition.m_nRefreshSpan - 1 : 0;
                startPos = (long)(timeAB[age] * fltFrequency);
                count = (long)((timeAB[timeAB.Length - 1] - timeAB[age]) * fltFrequency) + 1;
            }
            else
            {
                // Counted by samples, the read starts m_nRefreshSpan samples before the last time,
                // with a floor of 0: last time 2.0, frequency 1000 and span 500 give start 1500
                // and count 500.
                startPos = (long)(timeAB[timeAB.Length - 1] * fltFrequency - m_Condition.m_nRefreshSpan);
                startPos = startPos > 0 ? startPos : 0;
                count = m_Condition.m_nRefreshSpan;
            }
        }
    }
}
