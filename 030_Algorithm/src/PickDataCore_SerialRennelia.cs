using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 挑选tacho信号
    /// </summary>
    public class PickDataCore_SerialRennelia : PickDataCore 
    {
        private float m_fltLastRennelia;    //5928W上一个转速，跨包沿用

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
            // A single-channel packet holds only this signal, so its data always sits in column 0.
            int nchannel = m_TimeSignal.m_nFileReadIndex;
            if (info.bSingleChn)
            {
                nchannel = 0;
            }
            // The hardware rennelia test frequency is passed to whichever picker runs below.
            long nHardwareFreq = DHHardwareAlgorithm.GetRenneliaTestFreq(m_TimeSignal.GetInstrumentType(), m_TimeSignal.GetInterfaceType());
            //周期转转速专用，以便正确采集数据
            if (m_TimeSignal.GetInstrumentType() == (int)Channel.INSTRUMENT_TYPE.INSTRUMENT_TYPE_5928W)
            {
                // The 5928W takes its own picker; every other instrument shares
                // PickRenneliaValue.
                ProcessStoreData.PickRenneliaValue5928W(info.nSaveType, nHardwareFreq, info.nChannelCount, nchannel, nBufferCount,
                info.buffer, nBuffOffset, lstvalidbuffer, nvalidoffset, ref m_fltLastRennelia);
            }
            else
            {
                ProcessStoreData.PickRenneliaValue(info.nSaveType, nHardwareFreq, info.nChannelCount, nchannel, nBufferCount,
                info.buffer, nBuffOffset, lstvalidbuffer, nvalidoffset);
            }
            // 缓存关键相位
            if (m_PhaseProcess != null)
            {
                // The key phase reads the raw packet at nBuffOffset, not the converted values.
                m_PhaseProcess.CalKeyPhaseSignalNew(nchannel, info.nDataPos + nMacDataOffset,
                    nBufferCount, info, nBuffOffset);
            }
        }
    }
}
