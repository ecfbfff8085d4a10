/*
 * Gathers sample packets, each tagged with its absolute start position srcPos, into fixed-size
 * analysis blocks. m_temdata holds the trailing partial block (m_count samples) and m_pos marks
 * where the last packet ended. Comparing srcPos with m_pos sorts each packet as continuous,
 * following a gap, or overlapping data already taken. When one or more full blocks complete, only
 * the newest is handed out, as the internal m_DesData array, so later calls overwrite it. Call
 * ReSet to start a new stream.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 对过来数据中多于块长度的部分做数据重复处理
    /// </summary>
    public class DealFFTRepeat
    {
        /// <summary>
        /// 用于缓存srcData中不到1块的数据
        /// </summary>
        private float[] m_temdata;
        /// <summary>
        /// 用于存储重复后的数据
        /// </summary>
        private float[] m_DesData;
        /// <summary>
        /// 作用是在需要重复的时候，存储需要复制的部分的数据
        /// </summary>
        private float[] m_buf;
        /// <summary>
        /// 记录m_temdata中缓存的数据个数
        /// </summary>
        private int m_count = 0;
        /// <summary>
        /// 记录已经重复了的数据位置
        /// </summary>
        private long m_pos = 0;
        /// <summary>
        /// 重置缓存和位置
        /// </summary>
        public void ReSet()
        {
            m_count = 0;
            m_pos = 0;
            m_buf = null;
            m_temdata = null;
            m_DesData = null;
        }
        /// <summary>
        /// 把新到的数据整理成分析块
        /// </summary>
        /// <param name="_nAnalysisBlockSize">分析块大小</param>
        /// <param name="srcPos">调用该函数之前的数据位置</param>
        /// <param name="srcSerial">原始数据</param>
        /// <param name="nDataCount">数据总数</param>
        /// <param name="nBlockIndex">得到的块的序号</param>
        /// <param name="lstProcessData">得到的块数据，没有完整的块时为null</param>
        public void GetFFTData(int _nAnalysisBlockSize, long srcPos, float[] srcSerial, int nDataCount, out int nBlockIndex, out float[] lstProcessData)
        {
            nBlockIndex = 0;
            lstProcessData = null;
            int nAnalysisBlockSize = _nAnalysisBlockSize;
            // A first call, or a call with a different block size, drops any cached samples, since
            // a partial block of the old size cannot be completed at the new one.
            if (m_temdata == null || m_temdata.Length != nAnalysisBlockSize)
            {
                ReSet();
                m_temdata = new float[nAnalysisBlockSize];
                m_DesData = new float[nAnalysisBlockSize];
                m_buf = new float[nAnalysisBlockSize];
            }
            bool isProcess = false,
                isAppend = true;
            int nValidCount = nDataCount;
            float[] srcData = srcSerial;
            int f = 0;
            int k = 0, j = 0;
            int h;
#region 三种情况
            if (srcPos == m_pos)//数据连续，直接追加
            {
            }
            else if (m_pos < srcPos)//数据不连续，从新数据重新开始缓存
            {
                isAppend = false;
                if (nDataCount >= nAnalysisBlockSize)
                {
                    // Example with a block of 4 and 10 samples: m_count is 2, the block is taken
                    // from index 4 (samples 4 to 7), and samples 8 and 9 are cached.
                    m_count = nDataCount % nAnalysisBlockSize;
                    Array.Copy(srcSerial, nDataCount - nAnalysisBlockSize - m_count, m_DesData, 0, nAnalysisBlockSize);
                    Array.Copy(srcSerial, nDataCount - m_count, m_temdata, 0, m_count);
                    isProcess = true;
                }
                else
                {
                    Array.Copy(srcSerial, m_temdata, nDataCount);
                    m_count = nDataCount;
                }
            }
            else//m_pos > srcPos，数据有重复
            {
                // f counts the leading samples of the packet already covered by m_pos, and h the
                // samples beyond it; for m_pos 100, srcPos 96 and 10 samples, f is 4 and h is 6.
                f = (int)(m_pos - srcPos);
                h = nDataCount - f;
                // The packet lies wholly inside data already seen; position and cache stay as they
                // are.
                if (h < 0)
                {
                    return;
                }
                if (h <= nAnalysisBlockSize)//只把没有重复的部分追加
                {
                    // The fresh tail is staged in m_buf so the shared append step below can treat
                    // it like a continuous packet; h never exceeds one block here.
                    Array.Copy(srcSerial, f, m_buf, 0, h);
                    srcData = m_buf;
                    nValidCount = h;
                }
                else//大于一块
                {
                    isAppend = false;
                    isProcess = true;
                    // With more than a block of new data, the cached partial block is completed
                    // first, and then either it or the last full block in the remainder is kept.
                    Array.Copy(srcSerial, f, m_temdata, m_count, nAnalysisBlockSize - m_count);
                    h -= nAnalysisBlockSize - m_count;
                    f = f + nAnalysisBlockSize - m_count;
                    if (h < nAnalysisBlockSize)
                    {
                        Array.Copy(m_temdata, m_DesData, nAnalysisBlockSize);
                        m_count = 0;
                        m_count = h;
                        Array.Copy(srcSerial, f, m_temdata, 0, h);
                    }
                    else
                    {
                        //取最后一个完整的块
                        f = (h / nAnalysisBlockSize - 1) * nAnalysisBlockSize + f;
                        Array.Copy(srcSerial, f, m_DesData, 0, nAnalysisBlockSize);
                        f += nAnalysisBlockSize;
                        //处理缓存
                        h -= h / nAnalysisBlockSize * nAnalysisBlockSize;
                        Array.Copy(srcSerial, f, m_temdata, 0, h);
                        m_count = h;
                    }
                }
            }
#endregion
            if (isAppend)
            {
                if (m_count + nValidCount < nAnalysisBlockSize)//小于一块可以继续缓存
                {
                    Array.Copy(srcData, 0, m_temdata, m_count, nValidCount);
                    m_count += nValidCount;
                }
                else
                {
                    isProcess = true;
                    Array.Copy(srcData, 0, m_temdata, m_count, nAnalysisBlockSize - m_count);
                    // j samples were needed to complete the cache and k remain; k of 0 means the
                    // packet ended exactly on a block boundary.
                    j = nAnalysisBlockSize - m_count;
                    k = nValidCount - j;
                    if (k == 0)
                    {
                        Array.Copy(m_temdata, m_DesData, nAnalysisBlockSize);
                        m_count = 0;
                    }
                    else if (k / nAnalysisBlockSize <= 0)
                    {
                        Array.Copy(m_temdata, m_DesData, nAnalysisBlockSize);
                        Array.Copy(srcData, j, m_temdata, 0, k);
                        m_count = k;
                    }
                    else
                    {
                        //取最后一个完整的块
                        j = (k / nAnalysisBlockSize - 1) * nAnalysisBlockSize + j;
                        // With two or more blocks' worth left, the block just completed in
                        // m_temdata is dropped for the newest full one; for a block of 4, m_count
                        // 1 and 10 samples, j is 3 and k is 7, the block is srcData[3..6], and
                        // samples 7 to 9 stay cached.
                        Array.Copy(srcData, j, m_DesData, 0, nAnalysisBlockSize);
                        j += nAnalysisBlockSize;
                        k = nValidCount - j;
                        Array.Copy(srcData, j, m_temdata, 0, k);
                        m_count = k;
                    }
                }
            }
            // The next call compares its srcPos with this end position; a fully repeated packet
            // returns earlier and leaves it unchanged.
            m_pos = srcPos + nDataCount;
            if (!isProcess)
            {
                return;
            }
            if (m_pos <= m_count + nAnalysisBlockSize)
            {
                nBlockIndex = 0;
            }
            else
            {
                // m_pos minus m_count is the end of the returned block, so this is its start
                // divided by the block size: m_pos 23, m_count 3 and block 4 give index 4.
                nBlockIndex = (int)((m_pos - m_count - nAnalysisBlockSize) / nAnalysisBlockSize);
            }
            lstProcessData = m_DesData;
        }

    }
}
