/*
 * Reads the newest value and sample position of one live signal, from the tail of the serial
 * buffer for a time series or from the last statistics entry for a statistics series; averaging
 * goes to the base class.
 */
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 在线采集数据
    /// </summary>
    class OnlineDealData : DealData
    {
        public OnlineDealData(Signal signal) : base(signal) { }

        public override bool GetCurrentPosValue(out float val, out long pos)
        {
            val = 0;
            pos = 0;
            bool bSuccess = false;
            if (m_Signal.IsTimeSerial())
            {
                long bufNum = m_Signal.GetSerialBufferEndPos();
                if (bufNum >= 1)
                {
                    long num = m_Signal.ReadSerialDataFromBuffer(0, bufNum - 1, 1, ref m_YData,
                        ref m_XData, true);
                    if (num == 1)
                    {
                        bSuccess = true;
                        val = m_YData[0];
                        // The position is that of the newest sample: an end position of 500 reads
                        // sample 499.
                        pos = bufNum - 1;
                    }
                }
            }
            else if (m_Signal.IsStatSerial())
            {
                bSuccess = m_Signal.GetDataBuffer().IsExistData();
                STATDATA statData = m_Signal.GetLastStatBuffer();

                val = statData.statValue;
                // The position is the entry's time multiplied by the sample frequency, so 2.5 s at
                // 1000 gives 2500. Success depends only on whether the buffer holds data.
                pos = (long)(statData.time * m_SampleFreq);
            }

            return bSuccess;
        }

        public override bool GetAveValue(long startPos, float dataTakenInterval, out float val)
        {
            val = 0;
            bool bSuccess = GetAveValue(m_Signal, startPos, dataTakenInterval, ref val);

            return bSuccess;
        }
    }
}
