/*
 * Bundles a source signal with an initially empty list of frequency-characteristic target signals
 * and one overlap segmentation object, whose block size SetBlockSize sets.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// 数据
    /// </summary>
    class MySignalDeal
    {
        /// <summary>
        /// 源信号
        /// </summary>
        public Signal m_SourceSignal;

        /// <summary>
        /// 目标信号
        /// </summary>
        public List<FreqCharacterSignal> m_lstDesSignal;

        /// <summary>
        /// 信号分段信息
        /// </summary>
        public OverlapBlockData m_BlockData;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MySignalDeal(Signal sourceSignal)
        {
            m_SourceSignal = sourceSignal;
            m_lstDesSignal = new List<FreqCharacterSignal>();
            // Each instance creates its own segmentation object, so SetBlockSize can use it
            // without a null check.
            m_BlockData = new OverlapBlockData();
        }

      
        /// <summary>
        /// 分段大小
        /// </summary>
        /// <param name="blockSize"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBlockSize(int blockSize)
        {
            // Only the block size comes from the caller. The other two wrap arguments are always
            // passed as zero.
            m_BlockData.SetWrapInfo(blockSize, 0, 0);
        }
    }
}
