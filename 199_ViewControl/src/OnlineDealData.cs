/*
 * Reads live values from a signal: either the newest sample of a time series or the latest
 * statistic. It also averages a stretch of stored samples. Positions are sample indices, obtained
 * by multiplying a time by the sample frequency.
 */
using System.Linq;
using Algorithm;

namespace ViewControl
{
    class OnlineDealData : DealData
    {
        public OnlineDealData(Signal signal)
            : base(signal)
        {
        }


        /// <summary>
        /// 获取实时数据
        /// </summary>
        /// <param name="val"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override bool GetCurrentPosValue(out float val, out long pos)
        {
            val = 0;
            pos = 0;

            // For a time series, one point is read at curEndPos − 1, the newest in the buffer. Its
            // position is the X value times m_SampleFreq, so 2.5 at 1000 gives 2500. If the buffer
            // is empty or no point comes back, val and pos stay 0 and the method still returns
            // true.
            if (m_Signal.IsTimeSerial())
            {
                long curEndPos = m_Signal.GetSerialBufferEndPos();
                if (curEndPos >= 1)
                {
                    long tempTotalCount = m_Signal.ReadSerialDataFromBuffer(0, curEndPos - 1, 1, ref m_YData, ref m_XData, true);
                    if (tempTotalCount == 1)
                    {
                        val = m_YData[0];
                        pos = (long)(m_XData[0] * m_SampleFreq);
                    }
                }
            }
            else if(m_Signal.IsStatSerial())
            {
                STATDATA statDataTemp = m_Signal.GetLastStatBuffer();
                val = statDataTemp.statValue;
                pos = (long)(statDataTemp.time * m_SampleFreq);
            }

            return true;
        }

        /// <summary>
        /// 获取平均值
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="dataTakenInterval"></param>
        /// <param name="val"></param>
        public override void GetAveValue(long startPos,
            float dataTakenInterval, out float val)
        {
            val = 0;
            if (m_Signal.IsTimeSerial())
            {
                long totalCount = m_Signal.GetTotalDataCount();
                // The interval becomes a sample count, which is then cut to what remains after
                // startPos. Example: at 1000 per second, 0.5 gives 500 samples; with startPos 9800
                // of 10000 samples, only 200 are read. A non-positive count or an empty read
                // leaves val at 0, as do statistic signals.
                long totalCountInterval = (long)(dataTakenInterval * (m_Signal.GetSampleFreq()));
                if (startPos + totalCountInterval > totalCount)
                {
                    totalCountInterval = totalCount - startPos;
                }
                if (totalCountInterval > 0)
                {
                    float[] dataX = null, dataY = null;
                    long readTotalCount = m_Signal.ReadSerialDataFromFile
                        (0, startPos, totalCountInterval, ref dataY, ref dataX, false);
                    if (readTotalCount > 0)
                    {
                        val = dataY.Average();
                    }
                }
            }
            else if (m_Signal.IsStatSerial())
            {//统计数据
                val = 0;
            }
        }
    }
}
