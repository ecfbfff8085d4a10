/*
 * Feeds one block of resampled source data into the time signal. It skips blocks that need no
 * processing and can reduce the block's position and count by the signal's sample-rate divisor. It
 * then hands the signal's valid buffer to m_PickDataCore in one or two pieces, and finally records
 * the block in the time signal. ProcessSampleRate must run before GetValidBuffer and the pick
 * calls, because it rewrites info's position, count, offsets and channel counts in place.
 */
namespace Algorithm
{
    /// <summary>
    /// 处理经Resample处理后的数据
    /// </summary>
    public class CommonProcess : DataProcessCore
    {
        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="info">数据变化信息</param>
        public override void Process(DataProcessInfo info)
        {
            if (!IsNeedProcess(info.bSingleChn))
            {
                return;
            }

            if (!ProcessSampleRate(ref info))
            {
                return;
            }

            m_bReceiveData = true;

            float[] lstvalidbuffer;
            int nvalidoffset, nBufferCount;
            GetValidBuffer(ref info, out lstvalidbuffer, out nvalidoffset, out nBufferCount);

            // When the block has at least as many values as the whole buffer, the entire buffer is
            // passed from offset 0. For example, a block of 10 values and a buffer of 8 give
            // nFirstCount 2, which is the position argument for 8 values.
            if (info.nPerChnCount >= lstvalidbuffer.Length)
            {
                nBufferCount = lstvalidbuffer.Length;
                int nFirstCount = info.nPerChnCount - nBufferCount;

                m_PickDataCore.NewProcessData(ref info, nFirstCount, 0, nBufferCount, lstvalidbuffer);
            }
            else
            {
                // Otherwise the valid part starting at nvalidoffset, capped to the block length,
                // goes to position 0, and any remainder is read from the buffer's start at
                // position nBufferCount. For example, a block of 10 with offset 5 and count 3
                // gives 3 values at 0, then 7 values from offset 0 at position 3.
                if (nBufferCount > info.nPerChnCount)
                {
                    nBufferCount = info.nPerChnCount;
                }
                m_PickDataCore.NewProcessData(ref info, 0, nvalidoffset, nBufferCount, lstvalidbuffer);
                int nFirstCount = info.nPerChnCount - nBufferCount;
                if (nFirstCount > 0)
                {
                    m_PickDataCore.NewProcessData(ref info, nBufferCount, 0, nFirstCount, lstvalidbuffer);
                }
            }

            // Uses info as rewritten by ProcessSampleRate, so after a reduction the stored
            // position and count are in divided units.
            m_TimeSignal.SaveSerialDataToBufferEx(info.nInstantIndex, info.nDataPos, info.nPerChnCount);
        }
        /// <summary>
        /// 从Source中获取数据，组成完整的数据块
        /// </summary>
        /// <param name="info">数据变动信息</param>
        /// <param name="lstvalidbuffer">返回的数据缓冲区</param>
        /// <param name="nvalidoffset">数据缓冲区有效起始偏移</param>
        /// <param name="nBufferCount">数据长度</param>
        private void GetValidBuffer(ref DataProcessInfo info, out float[] lstvalidbuffer, out int nvalidoffset, out int nBufferCount)
        {
            int nInstantIndex;
            nBufferCount = m_TimeSignal.GetValidBuffer(out nInstantIndex, out lstvalidbuffer, out nvalidoffset);
            // When the buffer belongs to another instant, its reported offset and count are
            // ignored, and the whole array counts as valid from index 0.
            if (nInstantIndex != info.nInstantIndex)
            {
                nvalidoffset = 0;
                nBufferCount = lstvalidbuffer.Length;
            }
        }
        /// <summary>
        /// 处理采样率
        /// </summary>
        /// <param name="info">数据变化信息</param>
        /// <returns>返回false,则不需要处理</returns>
        private bool ProcessSampleRate(ref DataProcessInfo info)
        {
            if (!info.bNeedProcessSampleRate)
            {
                return true;
            }
            int nAlgFreq = m_TimeSignal.GetSampleRate();
            if (nAlgFreq == 1)
            {
                return true;
            }
            long nTempEndPos = info.nDataPos + info.nPerChnCount;
            long nFixStart = info.nDataPos;
            
            
            // Rounds the start up to the next multiple of nAlgFreq and converts the range to
            // divided units, rounding the count up. For example, divisor 4, nDataPos 10 and count
            // 9 give end 19, nDiv 2 and start 12; the 7 remaining source values give nPickSize 2
            // and nDataPos 3.
            long nMod = nFixStart % nAlgFreq;
            long nDiv = 0;
            if (nMod != 0)
            {
                nDiv = nAlgFreq - nMod;
                nFixStart += nDiv;      // start * sampleRate < source Pos
            }
            
            // Returns false when no multiple of the divisor falls inside the block, so Process
            // stops.
            if (nFixStart >= nTempEndPos)
            {
                return false;
            }

            int nPickSize = (int)((nTempEndPos - nFixStart) / nAlgFreq);
            if ((nTempEndPos - nFixStart) % nAlgFreq != 0)
            {
                nPickSize++;
            }
            info.nDataPos = nFixStart / nAlgFreq;
            info.nPerChnCount = nPickSize;
            // The nDiv skipped frames advance the byte offset: bytes per value × channels × nDiv.
            // The same is done for the repair data when it is present.
            info.nSourceOffset += (int)(ProcessStoreData.GetSaveTypeBytes(info.nSaveType) * info.nChannelCount * nDiv);
        
            // 增加修改修复偏移
            if (info.repair != null)
            {
                info.nRepairOffset += (int)(ProcessStoreData.GetSaveTypeBytes(info.nRepairSaveType) * info.nRepairChnnelCount * nDiv);
            }

            // The channel counts are multiplied only after the offsets above were computed from
            // the original counts.
            info.nChannelCount = info.nChannelCount * nAlgFreq;
            info.nRepairChnnelCount = info.nRepairChnnelCount * nAlgFreq;




            return true;
        }
    }
}
