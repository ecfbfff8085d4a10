/*
 * Finds, for one block index and time window, the start position and count of static data read
 * through SourceDataOperator. The position index list is loaded from ReadStaticPosEx on the first
 * query and then cached until Reset. The same call sets m_bDataMore, which picks the search path.
 * For small data the cached entries are scanned directly. For large data the cached entries only
 * bracket the window, and the operator refines both ends with ReadStaticPos.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 静态分卷定位 扩展功能(支持快速模式)
    /// </summary>
    public class StaticPosProcessEx
    {
        // 寻找的文件索引缓存
        protected List<BLOCK_POS_EX> m_lstDataPos = new List<BLOCK_POS_EX>();
        /// <summary>
        /// Set by ReadStaticPosEx; when true, GetDataIndex uses ReadMoreDataIndex instead of
        /// ReadLittleDataIndex.
        /// </summary>
        protected bool m_bDataMore = false;
        /// <summary>
        /// Filled by ReadStaticPosEx together with the index list; Reset puts it back to 1.
        /// </summary>
        protected int m_nMulti = 1;

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Clearing the list makes the next query reload the index; without it a new source
            // would be searched with the old cached entries.
            m_lstDataPos.Clear();
            m_bDataMore = false;
            m_nMulti = 1;
        }

        /// <summary>
        /// 读取全部数据的索引范围
        /// </summary>
        /// <returns></returns>
        public bool ReadTotalDataIndex(SourceDataOperator dataOperator, out long nReadPos, out long nCount)
        {
            // 数据索引非空
            if (m_lstDataPos.Count == 0)
            {
                if (!ReadDataIndex(dataOperator))
                {
                    nReadPos = 0;
                    nCount = 0;
                    return false;
                }
            }

            // The total range runs from the first cached entry to the last one, whatever their
            // block index. For entries at 100 and 500 this gives nReadPos 100 and nCount 400; a
            // single entry gives a count of 0.
            nReadPos = m_lstDataPos[0].m_RealIndex;
            long readEnd = m_lstDataPos[m_lstDataPos.Count - 1].m_RealIndex;
            nCount = readEnd - nReadPos;
            return true;
        }

        /// <summary>
        /// 获得指定时间段映射文件中的索引和数量, 这里的实时通道数可以由其他索引获得 因为只有一个实例
        /// </summary>
        /// <param name="dataOperator"></param>
        /// <param name="nBlockIndex"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="nReadPos"></param>
        /// <param name="nCount"></param>
        /// <returns></returns>
        public bool GetDataIndex(SourceDataOperator dataOperator, int nBlockIndex, double startTime, double endTime, out long nReadPos, out long nCount)
        {
            // 数据索引非空
            if (m_lstDataPos.Count == 0)
            {
                // Loading happens only while the cache is empty, so the first successful call
                // fixes the index and m_bDataMore for every later call.
                if (!ReadDataIndex(dataOperator))
                {
                    nReadPos = 0;
                    nCount = 0;
                    return false;
                }
            }

            // 文件很大的情况下 需要调用外部模块查找索引
            if (m_bDataMore)
            {
                return ReadMoreDataIndex(dataOperator, nBlockIndex, startTime, endTime, out nReadPos, out nCount);
            }

            // 文件很小的情况下 直接内部查找索引
            return ReadLittleDataIndex(nBlockIndex, startTime, endTime, out nReadPos, out nCount);
        }

        /// <summary>
        /// 读取索引调用核心表
        /// </summary>
        /// <returns></returns>
        private bool ReadDataIndex(SourceDataOperator dataOperator)
        {
            // 读取索引调用核心表
            if (m_lstDataPos.Count == 0)
            {
                // 读取数据方式
                dataOperator.ReadStaticPosEx(m_lstDataPos, out m_bDataMore, out m_nMulti);
            }

            // 仍然为空则表示失败
            if (m_lstDataPos.Count == 0)
                return false;

            // A load that leaves the list empty is reported as failure, and the next query will
            // try to load again.
            return true;
        }

        /// <summary>
        /// 数据量适合查找
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="readPos"></param>
        /// <param name="readCount"></param>
        /// <returns></returns>
        private bool ReadLittleDataIndex(int blockIndex, double startTime, double endTime, out long readPos, out long readCount)
        {
            bool bFind = false;
            readPos = 0;
            readCount = 0;
            // Scans in list order and skips entries of other blocks. Here readCount counts
            // matching entries, not a position difference. For block entries at times 1, 2, 3, 4
            // and window [2,4), readPos comes from the time-2 entry, readCount is 2, and the scan
            // stops at time 4.
            for (int searchIndex = 0; searchIndex < m_lstDataPos.Count; searchIndex++)
            {
                // 该瞬时通道对应的静态数据
                if (m_lstDataPos[searchIndex].m_InstantIndex != blockIndex)
                    continue;

                // 插值的资料适当放宽
                if (m_lstDataPos[searchIndex].m_Time >= startTime && m_lstDataPos[searchIndex].m_Time < endTime)
                {
                    // 发现文件开始位置 在首次发现
                    if (!bFind)
                    {
                        readPos = m_lstDataPos[searchIndex].m_RealIndex;
                        bFind = true;
                    }

                    // 查找通道数量	
                    ++readCount;
                    continue;
                }

                // 超出结束时间
                if (m_lstDataPos[searchIndex].m_Time >= startTime && m_lstDataPos[searchIndex].m_Time >= endTime)
                    break;
            }

            // 发现匹配资料退出
            return bFind;
        }

        /// <summary>
        /// 数据量太大需要查找
        /// </summary>
        /// <param name="dataOperator"></param>
        /// <param name="blockIndex"></param>
        /// <param name="starttime"></param>
        /// <param name="endTime"></param>
        /// <param name="readPos"></param>
        /// <param name="readCount"></param>
        /// <returns></returns>
        protected bool ReadMoreDataIndex(SourceDataOperator dataOperator, int blockIndex, double starttime, double endTime, out long readPos, out long readCount)
        {
            bool bFind = false;
            readPos = 0;
            readCount = 0;
            bool bStart = true;
            bool bEnd = false;
            long findIndex = 0;
            long endIndex = 0;
            // Makes one pass in two phases: first it finds the start bracket, then the end
            // bracket, both among entries of the requested block.
            for (int searchIndex = 0; searchIndex < m_lstDataPos.Count; searchIndex++)
            {
                // 该瞬时通道对应的静态数据
                if (m_lstDataPos[searchIndex].m_InstantIndex != blockIndex)
                    continue;

                // 查找开始时间
                if (bStart)
                {
                    if (m_lstDataPos[searchIndex].m_Time >= starttime)
                    {
                        // The coarse start is the RealIndex of the list entry just before the
                        // first block entry at or after starttime, or that entry's own RealIndex
                        // when it is first in the list.
                        findIndex = (searchIndex > 0) ? m_lstDataPos[searchIndex - 1].m_RealIndex : m_lstDataPos[searchIndex].m_RealIndex;
                        bStart = false;
                        bFind = true;
                    }
                    // This continue means the entry that sets the start is never tested against
                    // endTime.
                    continue;
                }

                // 查找结束时间
                if (m_lstDataPos[searchIndex].m_Time > endTime)
                {
                    bEnd = true;
                    // The coarse end is the entry before the first block entry whose time is past
                    // endTime.
                    endIndex = (searchIndex > 0) ? m_lstDataPos[searchIndex - 1].m_RealIndex : m_lstDataPos[searchIndex].m_RealIndex;
                    break;
                }
            }

            // 判断是否已经找到
            if (bFind)
            {
                // 未找到结束时间则读到最后
                if (!bEnd)
                    endIndex = m_lstDataPos[m_lstDataPos.Count - 1].m_RealIndex;

                // Both coarse positions go to the operator with their exact times; true marks the
                // start lookup and false the end lookup.
                readPos = dataOperator.ReadStaticPos(findIndex, starttime, true);
                long readEnd = dataOperator.ReadStaticPos(endIndex, endTime, false);
                // Here the count is a position difference, unlike the entry count in
                // ReadLittleDataIndex.
                readCount = readEnd - readPos;
            }

            // Writes the result to the console on every large-data query, including when nothing
            // was found.
            Console.WriteLine("ReadMoreDataIndex start " + starttime + " end " + endTime + " readpos " + readPos + " count " + readCount + " readEnd " + (readCount + readPos));

            return bFind;
        }
    }
}
