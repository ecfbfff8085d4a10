/*
 * Converts one channel of an interleaved packet to doubles with PickDataTodouble and narrows them
 * to float in lstvalidbuffer at nvalidoffset. If a phase processor exists, it is then given that
 * filled buffer window. Values are stored unscaled, and no repair or jump-data step follows.
 */
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 挑选tacho信号
    /// </summary>
    public  class PickDataCore_Rennelia : PickDataCore 
    {
        /// <summary>
        /// 处理采集得到的数据
        /// </summary>
        /// <param name="info">待处理的数据包信息</param>
        /// <param name="nMacDataOffset">实例算法处理绝对数据偏移</param>
        /// <param name="nvalidoffset">获取缓冲区挑选数据的偏移</param>
        /// <param name="nBufferCount">采集包的点数</param>
        /// <param name="lstvalidbuffer">挑选后的数据存储缓冲区</param>
        public override void NewProcessData(ref DataProcessInfo info, int nMacDataOffset, int nvalidoffset, int nBufferCount, float[] lstvalidbuffer)
        {
            // 实际包的数据偏移指针
            int nBuffOffset = info.nSourceOffset + ProcessStoreData.GetSaveTypeBytes(info.nSaveType) * info.nChannelCount * nMacDataOffset;
            int nchannel = m_TimeSignal.m_nFileReadIndex;
            if (info.bSingleChn)
            {
                nchannel = 0;
            }
            double[] lstbuffer = ProcessStoreData.PickDataTodouble(m_TimeSignal.GetInstrumentType(), info.nSaveType,
                info.nChannelCount, nchannel, nBufferCount, info.buffer, nBuffOffset);
            // The copy runs whether or not m_PhaseProcess is set, because lstvalidbuffer is the
            // caller's output. The cast from double to float can lose precision.
            for (int i = 0; i < nBufferCount; i++)
			{
                lstvalidbuffer[i + nvalidoffset] = (float)lstbuffer[i];
            }

            //缓存关键相位通道数据
            if (m_PhaseProcess != null)
            {
                m_PhaseProcess.CalKeyPhaseSignal(info.nInstantIndex, info.nDataPos + nMacDataOffset, nBufferCount, lstvalidbuffer, nvalidoffset);
            }
        }
    }
}
