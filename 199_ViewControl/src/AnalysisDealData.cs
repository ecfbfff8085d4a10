/*
 * Reads values of a recorded, non-real-time signal from file at a cursor position chosen by the
 * caller. SetPos stores an instance index and a yellow-line position. GetCurrentPosValue and
 * GetAveValue read from file with them. The read methods use index 0 and position 0 until SetPos
 * has been called. GetCurrentPosValue turns the position into a sample index and reads one
 * time-series point, or the first stat value for a stat series. GetAveValue averages a window of
 * time-series samples that starts at a given sample index.
 */
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using System.Windows;
using DisplayCommon;
using CommonInterface;

namespace ViewControl
{
    internal class AnalysisDealData : DealData
    {
        /// <summary>
        /// Passed as the first argument to every file read, so it selects which stored instance the
        /// data comes from.
        /// </summary>
        private int m_InstantIndex;
        /// <summary>
        /// Cursor position in the units that the inherited sample frequency is per, so their
        /// product is a sample index.
        /// </summary>
        private double m_YellowLinePos;
        public AnalysisDealData(Signal signal)
            : base(signal)
        { }

        /// <summary>
        /// Only stores the two values and reads nothing; the next GetCurrentPosValue or GetAveValue
        /// call uses them.
        /// </summary>
        public void SetPos(int instantIndex, double yellowLinePos)
        {
            m_InstantIndex = instantIndex;
            m_YellowLinePos = yellowLinePos;
        }

        public override bool GetCurrentPosValue(out float val,out long pos)
        {
            val = 0;
            // Converts the cursor to a sample index, truncating toward zero: at 1000 samples per
            // unit and a cursor at 2.5, pos is 2500.
            pos = (long)(m_SampleFreq * m_YellowLinePos);

            if (m_Signal.IsTimeSerial())
            {
                // Asks for exactly one sample into the inherited buffers; val is taken only when
                // exactly one comes back, otherwise it stays 0.
                long resultCount = m_Signal.ReadSerialDataFromFile(m_InstantIndex, pos, 1, ref m_YData, ref m_XData, false);

                if (resultCount == 1)
                {
                    val = m_YData[0];
                }
            }
            else if (m_Signal.IsStatSerial())
            {
                float[] baseData;
                float[] statData;
                List<float[]> limitData;
                // Reads stat data from pos with the signal's total count as the length, but only
                // the first stat value is used.
                m_Signal.ReadStatDataFromFile(m_InstantIndex, pos, m_Signal.GetTotalDataCount(), out statData, out baseData,
                    out limitData);

                if (statData != null && statData.Length > 0)
                {
                    val = statData[0];
                }
            }
            // Returns true in every branch, so a false result never signals that nothing was read;
            // val is simply 0 in that case.
            return true;
        }

        /// <summary>
        /// 获取当前时间前dataTakenInterval(秒)时间数据的均值
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="dataTakenInterval">选取的数据时长（秒）</param>
        /// <param name="val"></param>
        public override void GetAveValue(long startPos, float dataTakenInterval, out float val)
        {
            val = 0;

            if (m_Signal.IsTimeSerial())
            {
                long totalDataCount = m_Signal.GetTotalDataCount();
                // The window length in samples is the interval times the sample frequency: 2
                // seconds at 500 Hz gives 1000 samples.
                long selectDataCount = (long)(dataTakenInterval * m_Signal.GetSampleFreq());
                // Clamps the window to the end of the data: startPos 9500 with 1000 requested and
                // 10000 in total leaves 500 samples.
                if ((startPos + selectDataCount) > totalDataCount)
                {
                    selectDataCount = totalDataCount - startPos;
                }             

                // A startPos at or past the end gives a count of zero or less, so nothing is read
                // and val stays 0.
                if (selectDataCount > 0)
                {
                    float[] xRawData = null;
                    float[] yRawData = null;
                    // Reads from the instance selected by SetPos.
                    long resultCount = m_Signal.ReadSerialDataFromFile(m_InstantIndex, startPos, selectDataCount, ref yRawData, ref xRawData, false);

                    if (resultCount > 0)
                    {
                        // Averages every element of the buffer that the read filled, not just the
                        // first resultCount elements.
                        val = yRawData.Average(); ;//获取前XX秒的obLine的值
                    }
                }               
            }
            else if (m_Signal.IsStatSerial())
            {
                // Stat series have no averaged value here, so the result is always 0 for them.
                val = 0;
            }
        }
    }
}
