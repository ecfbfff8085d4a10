/*
 * Extracts one channel's samples from an interleaved acquisition packet as doubles, then passes
 * them through key-phase caching, channel repair, time-signal processing and jump-data detection,
 * in that order. NewProcessData finds the window in info.buffer, and GetRepairChnData reads a
 * second channel from the same packet into a scratch buffer kept in info, which
 * m_TimeSignal.ProcessData uses alongside the main data.
 */
using ObdeVio;


namespace Algorithm
{
    /// <summary>
    /// 挑选算法通用数据核心
    /// </summary>
    public class PickDataCore_Common : PickDataCore
    {
        /// <summary>
        /// 处理采集得到的数据
        /// </summary>
        /// <param name="info">待处理的数据包信息</param>
        /// <param name="nMacDataOffset">实例算法处理绝对数据偏移,因为实例算法的处理偏移是挑选算法复制的数据</param>
        /// <param name="nvalidoffset">获取缓冲区挑选数据的偏移</param>
        /// <param name="nBufferCount">采集包的点数</param>
        /// <param name="lstvalidbuffer">挑选后的数据存储缓冲区</param>
        public override void NewProcessData(ref DataProcessInfo info, int nMacDataOffset, int nvalidoffset, int nBufferCount, float[] lstvalidbuffer)
        {
            // 实际包的数据偏移指针
            int nBuffOffset = info.nSourceOffset + ProcessStoreData.GetSaveTypeBytes(info.nSaveType) * info.nChannelCount * nMacDataOffset;
            // The offset above skips nMacDataOffset whole frames, where one frame is
            // bytes-per-sample times channel count; for example, 4-byte samples, 8 channels and
            // nMacDataOffset 100 give nSourceOffset + 3200. When bSingleChn is set, the channel
            // index is forced to 0.
            int nchannel = m_TimeSignal.m_nFileReadIndex;
            if (info.bSingleChn) 
            {
                nchannel = 0;
            }
            double[] lstbuffer = ProcessStoreData.PickDataTodouble(m_TimeSignal.GetInstrumentType(), info.nSaveType,
                info.nChannelCount, nchannel, nBufferCount, info.buffer, nBuffOffset);

            // 缓存关键相位通道数据的
            if (m_PhaseProcess != null)
            {
                // The raw values are copied into lstvalidbuffer only when a phase processor
                // exists, because CalKeyPhaseSignal is given that buffer and offset rather than
                // lstbuffer.
                for (int i = 0; i < nBufferCount; i++)
                {
                    lstvalidbuffer[i + nvalidoffset] = (float)lstbuffer[i];
                }
                m_PhaseProcess.CalKeyPhaseSignal(info.nInstantIndex, info.nDataPos + nMacDataOffset, nBufferCount, lstvalidbuffer, nvalidoffset);
            }
            /// 修复通道
            float[] lstrepairbuffer = GetRepairChnData(ref info, nMacDataOffset, nBufferCount);
            // lstrepairbuffer is null when info.repair is null; otherwise it holds the repaired
            // samples for the same window.
            m_TimeSignal.ProcessData(lstbuffer, lstvalidbuffer, nvalidoffset, lstrepairbuffer, nBufferCount);

            /// 处理跳点数据
            m_TimeSignal.CalJumpData(info.dataoperator, info.nInstantIndex, info.nDataPos + nMacDataOffset, 
                nBufferCount, lstvalidbuffer, nvalidoffset);
        }

        protected float[] GetRepairChnData(ref DataProcessInfo info, int nMacDataOffset, int nBufferCount)
        {
            if (info.repair != null)
            {
                // The scratch array is replaced only when it is missing or shorter than
                // nBufferCount, so it can be longer than needed. The new array is stored in info,
                // which arrives by ref, so later calls reuse it.
                if (info.lstTmpBuffer == null || info.lstTmpBuffer.Length < nBufferCount)
                {
                    info.lstTmpBuffer = null;
                    info.lstTmpBuffer = new float[nBufferCount];
                }
                int nBuffOffset = info.nRepairOffset + ProcessStoreData.GetSaveTypeBytes(info.nRepairSaveType) * info.nRepairChnnelCount * nMacDataOffset;
                int nchannel = info.repair.m_nFileReadIndex;
                if (info.bSingleChn)
                {
                    // With bSingleChn the repair channel is read from index 1, while the main
                    // channel uses index 0.
                    nchannel = 1;
                }
                double[] lstbuffer = ProcessStoreData.PickDataTodouble(m_TimeSignal.GetInstrumentType(),
                    info.nRepairSaveType, info.nRepairChnnelCount, nchannel, nBufferCount,
                    info.buffer, nBuffOffset);

                RepairChnparam param;
                ReadChnDataCore.GetRepairSignalParam(m_TimeSignal, out param);
                info.repair.ProcessData(lstbuffer, info.lstTmpBuffer, 0, null, nBufferCount, false, param);
                return info.lstTmpBuffer;
            }
            return null;
        }
    }

}
