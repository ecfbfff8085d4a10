/*
 * Decodes one channel of an interleaved packet with PickRenneliaValue, which is given the hardware
 * test frequency for the instrument and interface, and writes the result straight into
 * lstvalidbuffer. After the phase processor has read the raw packet window, each value is divided
 * by 60 and passed to jump-data detection.
 */
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 挑选频率信号
    /// </summary>
    public class PickDataCore_Freq : PickDataCore 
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
            // The hardware rennelia test frequency is passed to PickRenneliaValue alongside the raw
            // counts.
            long nHardwareFreq = DHHardwareAlgorithm.GetRenneliaTestFreq(m_TimeSignal.GetInstrumentType(), m_TimeSignal.GetInterfaceType());
            ProcessStoreData.PickRenneliaValue(info.nSaveType, nHardwareFreq, info.nChannelCount, nchannel, nBufferCount,
                info.buffer, nBuffOffset, lstvalidbuffer, nvalidoffset);

            //缓存关键相位通道数据
            if (m_PhaseProcess != null)
            {
                m_PhaseProcess.CalKeyPhaseSignalNew(nchannel, info.nDataPos + nMacDataOffset, nBufferCount, info, nBuffOffset);
            }

            // The division happens after CalKeyPhaseSignalNew, which is given the raw packet and
            // nBuffOffset rather than lstvalidbuffer. Only the jump check and the caller see
            // scaled values; for example, 1500 becomes 25.
            for(int i=0;i<nBufferCount;i++) 
            {
                lstvalidbuffer[i + nvalidoffset] = lstvalidbuffer[i + nvalidoffset] / 60.0f;
            }
            /// 处理跳点数据
            m_TimeSignal.CalJumpData(info.dataoperator, info.nInstantIndex, info.nDataPos + nMacDataOffset,
                    nBufferCount, lstvalidbuffer, nvalidoffset);
        }
    }

}
