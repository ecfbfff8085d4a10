/*
 * Maps a position range within one block to a starting real index and a count, using a cached
 * table of index entries that is loaded lazily from a SourceDataOperator. Callers use GetMaxPos,
 * ReadTotalDataIndex or GetDataIndex, and each of them first makes sure the table is loaded.
 * GetDataIndex then picks one of two lookups based on the flag that was loaded with the table. The
 * little lookup counts the table entries in range. The more lookup brackets the range between
 * neighbouring entries and lets the operator refine both ends. Reset empties the cache, so the
 * next query reloads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Algorithm
{
    //跟读取换算相关的实现
    //处理逻辑放在这里，readio,static只作为信息保存，不做处理
    public class StaticPosProcess
    {
        /// <summary>
        /// Cached index table; each entry pairs a position (m_Pos) with a real index (m_RealIndex)
        /// for the block given by m_InstantIndex.
        /// </summary>
        protected List<BLOCK_POS> m_lstDataPos = new List<BLOCK_POS>();

        /// <summary>
        /// Filled together with the table on load; true routes GetDataIndex to ReadMoreDataIndex.
        /// </summary>
        protected bool m_bDataMore = false;
        protected int m_nMulti = 1;

        //初始化
        public void Reset()
        {
            // Clearing the list is what forces ReadDataIndex to reload on the next query.
            m_lstDataPos.Clear();
            m_bDataMore = false;
            m_nMulti = 1;
        }

        //读取数据最大
        public bool GetMaxPos(SourceDataOperator dataOperator, out long pos)
        {
            pos = 0;

            // If loading gives no entries, pos stays 0 and false is returned.
            bool bRet = ReadDataIndex(dataOperator);
            if (m_lstDataPos.Count <= 0)
            {
                return bRet;
            }
            pos = m_lstDataPos[m_lstDataPos.Count - 1].m_Pos;
            return bRet;
        }

        //读取可用的总的数据位置
        public bool ReadTotalDataIndex(SourceDataOperator dataOperator, out long nReadPos, out long nCount)
        {
            nReadPos = 0;
            nCount = 0;
            if (!ReadDataIndex(dataOperator))
            {
                return false;
            }
            nReadPos = m_lstDataPos[0].m_RealIndex;

            long readEnd = m_lstDataPos[m_lstDataPos.Count - 1].m_RealIndex;
            // This is the span between the first and last real indexes, not the number of entries.
            nCount = readEnd - nReadPos;

            return true;
        }

        //从一个位置读出对应的数据的映射表（只读非物理文件）
        public bool GetDataIndex(SourceDataOperator dataOperator, int nBlockIndex,
                                long iStart, long iCount,
                                out long nReadPos, out long nCount)
        {
            nReadPos = 0;
            nCount = 0;
            if (!ReadDataIndex(dataOperator))
            {
                return false;
            }

            if (m_bDataMore)
            {
                return ReadMoreDataIndex(dataOperator, nBlockIndex, iStart, iCount, out nReadPos, out nCount);
            }
            else
            {
                return ReadLittleDataIndex(nBlockIndex, iStart, iCount, out nReadPos, out nCount);
            }
        }

        private bool ReadDataIndex(SourceDataOperator dataOperator)
        {
            // The table loads only while it is empty; an empty load returns false and is retried
            // on the next call.
            if (m_lstDataPos.Count == 0)
            {
                dataOperator.ReadStaticPos(m_lstDataPos, out m_bDataMore, out m_nMulti);

                if (m_lstDataPos.Count != 0)
                {
                    return true;
                }

                return false;
            }
            return true;
        }

        //从一个位置读出对应的数据的映射表（少载入情况下，文件比较少）
        private bool ReadLittleDataIndex(int blockIndex, long start, long count, 
                                        out long readPos, out long readCount)
        {
            long end = start + count;
            bool bRet = false;
            readPos = 0;
            readCount = 0;
            // Example: block entries at pos 0,10,20,30 with start=10 and count=20 give end=30, so
            // the entries at 10 and 20 are counted, readCount=2 and readPos is the real index of
            // pos 10.
            for (int i = 0; i < m_lstDataPos.Count; ++i)
            {
                if (m_lstDataPos[i].m_InstantIndex != blockIndex)
                {
                    continue;
                }
                if (m_lstDataPos[i].m_Pos < start)
                {
                    continue;
                }
                // Breaking at the first in-block entry at or past end requires each block's
                // entries to be in ascending m_Pos order.
                if (m_lstDataPos[i].m_Pos >= end)
                {
                    break;
                }
                if (false == bRet)
                {
                    bRet = true;
                    readPos = m_lstDataPos[i].m_RealIndex;
                }

                readCount = readCount + 1;
            }
            return bRet;
        }

        //从一个位置读出对应的数据的映射表（多载入情况下）
        protected bool ReadMoreDataIndex(SourceDataOperator dataOperator, int blockIndex, 
                                        long start, long count,
                                        out long readPos, out long readCount)
        {
            long end = start + count;

            bool bRet = false;
            readPos = 0;
            readCount = 0;
            bool bEndMax = false;
            long prevPos = 0;
            long readEnd = 0;
            long lastBlockEnd = 0;
            int i = 0;
            //先找到开始位置，再找第一个超出结束位置的块
            for (i = 0; i < m_lstDataPos.Count; ++i)
            {
                if (m_lstDataPos[i].m_InstantIndex != blockIndex)
                {
                    continue;
                }
                lastBlockEnd = m_lstDataPos[i].m_RealIndex;
                if (bRet)
                {
                    if (m_lstDataPos[i].m_Pos <= end)
                    {
                        continue;
                    }
                    bEndMax = true;
                    if (i > 0)
                    {
                        readEnd = m_lstDataPos[i - 1].m_RealIndex;
                    }
                    else
                    {
                        readEnd = m_lstDataPos[i].m_RealIndex;
                    }
                    break;
                }
                if (m_lstDataPos[i].m_Pos < start)
                {
                    continue;
                }

                if (i > 0)
                {
                    // Stepping back one entry makes the bracket begin before start, so the
                    // refinement can search forward from it.
                    prevPos = m_lstDataPos[i - 1].m_RealIndex;
                }
                else
                {
                    prevPos = m_lstDataPos[i].m_RealIndex;
                }
                bRet = true;
            }

            if (bRet)
            {
                //当前BlockNumber已没有结束位置，取最后一个
                if (!bEndMax)
                {
                    // No entry lay past end, so the block's last real index closes the bracket.
                    readEnd = lastBlockEnd;
                }

                // The operator refines each coarse bracket end against the exact position; true
                // marks the start side and false the end side.
                readPos = dataOperator.ReadStaticPos(prevPos, start, true);
                readEnd = dataOperator.ReadStaticPos(readEnd, end, false);
                readCount = readEnd - readPos;
            }

            // Logs the requested range and the result to the console on every call, even when
            // nothing was found.
            object[] strShow = new object[10]{"ReadMoreDataIndex start ", start, 
                                            " end ", end, 
                                            " readpos ", readPos, 
                                            " count ", readCount, 
                                            " readEnd ", readCount + readPos};
            Console.WriteLine(string.Concat(strShow));
            return bRet;
        }
    }
}
