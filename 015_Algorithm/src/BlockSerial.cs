/*
 * Keeps a bounded, insertion-ordered store of fixed-size signal blocks, each holding a Y array, an
 * X array and a block index, so blocks can be looked up by index or drained in arrival order.
 * AddBlockData validates and copies incoming data, and once the store holds m_nMaxBlockCount
 * blocks it recycles the oldest entry. GetBlockData copies a slice of a stored block, while
 * GetAndRemoveFirstBlockData hands out the oldest block only when the store is full. Serial type 0
 * stores one Y float per sample and type 1 stores two interleaved Y floats per sample; X is always
 * one float per sample. Changing the serial type or the block size clears every stored block.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    public class BlockSerial
    {
        //构造函数
        #region public BlockSerial()
        public BlockSerial()
        {
            // Capacity and serial type can be changed later through SetBlockBufferSize or
            // SetSerialType; the block size starts at its field initializer of 1024.
            m_nMaxBlockCount = 100;                                 //设置默认是100块
            m_nSerialType = 0;
            m_lstAnalysisData = new List<KEYVALUE>();
        }
        #endregion

        #region public int GetAnalysisBlockSize()
        public int GetAnalysisBlockSize()
        {
            return m_nAnalysisBlockSize;
        }
        #endregion

        #region public int GetSerialType()
        public int GetSerialType()
        {
            return m_nSerialType;
        }
        #endregion

        #region public void SetSerialType(int type)
        public void SetSerialType(int type)
        {
            // Blocks stored under the old type have Y arrays sized for that type, so they are
            // discarded rather than reinterpreted.
            if (type != m_nSerialType)
            {
                Reset();
            }

            m_nSerialType = type;
        }
        #endregion

        #region public void SetBlockBufferSize(int bufferCount)
        public void SetBlockBufferSize(int bufferCount,int serialType = 0)
        {
            // Negative values clamp to 0 and 0 is then raised to 1, so capacity is at least one
            // block; for example -5 gives 1.
            if (bufferCount < 0)
            {
                bufferCount = 0;
            }
            // Shrinking the capacity does not trim existing entries, and the recycling branch of
            // AddBlockData keeps the count unchanged, so a store larger than the new capacity
            // stays that size.
            m_nMaxBlockCount = bufferCount;

            if(m_nMaxBlockCount <= 0)
            {
                m_nMaxBlockCount = 1;
            }

            // As in SetSerialType, a type change clears the store, while a capacity change alone
            // does not.
            if(serialType != m_nSerialType)
            {
                Reset();
            }

            m_nSerialType = serialType;
        }
        #endregion

        #region public bool IsExistData()
        public bool IsExistData()
        {
            if(m_lstAnalysisData.Count == 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region public void Reset()
        public void Reset()
        {
            m_lstAnalysisData.Clear();
        }
        #endregion

        #region public void Clear()
        public void Clear()
        {
            Reset();
        }
        #endregion

        #region public bool GetAndRemoveFirstBlockData(out float[] lstData)
        public bool GetAndRemoveFirstBlockData(int blockSize,out float[] lstData,out float[] lstXData)
        {
            lstData = null;
            lstXData = null;

            if(m_lstAnalysisData.Count == 0)
            {
                return false;
            }

            // Blocks are released only when the store is at or above capacity, so with the default
            // of 100 this returns false until the hundredth block has been added.
            if(m_lstAnalysisData.Count < m_nMaxBlockCount)
            {
                return false;
            }

            if(m_nAnalysisBlockSize != blockSize)
            {
                return false;
            }

            KEYVALUE temp = m_lstAnalysisData[0];

            // X length is checked against the requested size because directly added entries keep
            // the caller's arrays without resizing.
            if(temp.lstXData == null)
            {
                return false;
            }

            if(temp.lstXData.Length != blockSize)
            {
                return false;
            }

            // The stored arrays themselves are returned, not copies; for type 1 lstData holds
            // 2*blockSize interleaved floats.
            lstData = temp.lstYData;
            lstXData = temp.lstXData;

            m_lstAnalysisData.RemoveAt(0);

            return true;
        }
        #endregion

        #region public void AddBlockData(int blockIndex,int fileBlockSize, float[] lstData)
        public void AddBlockData(int blockIndex,int fileBlockSize, float[] lstData,float[] lstXData, bool bDirecAdd = false)
        {
            KEYVALUE temp;

            if (m_nSerialType == 0)
            {
                // Input must hold at least fileBlockSize samples; longer arrays are accepted and
                // only the first fileBlockSize samples are copied.
                if (fileBlockSize > lstData.Length || fileBlockSize > lstXData.Length)
                {
                    System.Diagnostics.Trace.WriteLine("ERROR......................................");
                    return;
                }
            }
            else if (m_nSerialType == 1)
            {
                // Complex Y data interleaves two floats per sample, so 1024 samples need at least
                // 2048 floats.
                if (fileBlockSize * 2 > lstData.Length || fileBlockSize > lstXData.Length)
                {
                    System.Diagnostics.Trace.WriteLine("Complex ERROR......................................");
                    return;
                }
            }

            // A new block size invalidates all stored blocks because their arrays were sized for
            // the old one.
            if (m_nAnalysisBlockSize != fileBlockSize)
            {
                m_nAnalysisBlockSize = fileBlockSize;
                Reset();
            }

            // Direct add stores the caller's arrays without copying and without a capacity check,
            // so the store can grow past m_nMaxBlockCount and later writes by the caller show
            // through.
            if (bDirecAdd)
            {
                temp = new KEYVALUE();
                temp.lstYData = lstData;
                temp.lstXData = lstXData;
                temp.nBlockIndex = blockIndex;
                m_lstAnalysisData.Add(temp);
                return;
            }

            // Serial types other than 0 and 1 skip validation above and store nothing on this
            // path.
            if (m_nSerialType == 0)
            {
                // Below capacity a fresh entry is allocated; at capacity the oldest entry is moved
                // to the end and its arrays are reused, so the store acts as a ring of
                // m_nMaxBlockCount blocks.
                if(m_lstAnalysisData.Count < m_nMaxBlockCount)
                {
                    temp = new KEYVALUE();
                    temp.lstYData = new float[m_nAnalysisBlockSize];
                    temp.lstXData = new float[m_nAnalysisBlockSize];
                    temp.nBlockIndex = blockIndex;
                    m_lstAnalysisData.Add(temp);
                }
                else
                {
                    temp = m_lstAnalysisData[0];
                    temp.nBlockIndex = blockIndex;
                    m_lstAnalysisData.RemoveAt(0);
                    m_lstAnalysisData.Add(temp);
                }

                // Buffer.BlockCopy counts bytes, hence the factor 4 per float: 1024 samples copy
                // 4096 bytes. The entry holds array references, so filling after Add still fills
                // the stored block.
                Buffer.BlockCopy(lstData, 0, temp.lstYData, 0, fileBlockSize * 4);
                Buffer.BlockCopy(lstXData, 0, temp.lstXData, 0, fileBlockSize * 4);
            }
            else if (m_nSerialType == 1)
            {
                if (m_lstAnalysisData.Count < m_nMaxBlockCount)
                {
                    temp = new KEYVALUE();
                    temp.lstYData = new float[m_nAnalysisBlockSize * 2];
                    temp.lstXData = new float[m_nAnalysisBlockSize];
                    temp.nBlockIndex = blockIndex;
                    m_lstAnalysisData.Add(temp);
                }
                else
                {
                    temp = m_lstAnalysisData[0];
                    temp.nBlockIndex = blockIndex;
                    m_lstAnalysisData.RemoveAt(0);
                    m_lstAnalysisData.Add(temp);
                }

                // The Y copy is twice as long in bytes, so 1024 complex samples copy 8192 bytes of
                // Y and 4096 of X.
                Buffer.BlockCopy(lstData, 0, temp.lstYData, 0, fileBlockSize * 2 * 4);
                Buffer.BlockCopy(lstXData, 0, temp.lstXData, 0, fileBlockSize * 4);
            }
        }
        #endregion

        #region public void DelBlockData(int blockIndex)
        public void DelBlockData(int blockIndex)
        {
            // Only the first entry with a matching index is removed; if none matches, the store is
            // unchanged.
            int no = -1;
            for(int nI=0;nI < m_lstAnalysisData.Count;nI++)
            {
                KEYVALUE temp = m_lstAnalysisData[nI];
                if(temp.nBlockIndex == blockIndex)
                {
                    no = nI;
                    break;
                }
            }

            if (no != -1)
            {
                m_lstAnalysisData.RemoveAt(no);
            }
        }
        #endregion

        #region    public bool GetBlockData(long index, out float[] lstData)
        public int GetBlockData(long index,int start,int count,ref float[] lstData,ref float[] lstXData)
        {
            bool bFind;
            int nI;

            // Clamping keeps the copy inside the block: with block size 1024, start 1000 and count
            // 100, count becomes 24. A start past the block end makes count negative.
            if(count > m_nAnalysisBlockSize - start)
            {
                count = m_nAnalysisBlockSize - start;
            }

            if(m_nAnalysisBlockSize == 0 || count < 0)
            {
                // On an empty or out-of-range request the outputs are only made non-null, never
                // shrunk, and 0 samples are reported.
                if (lstData == null)
                {
                    lstData = new float[0];
                }

                if (lstXData == null)
                {
                    lstXData = new float[0];
                }

                return 0;
            }

            bFind = false;

            for (nI = 0; nI < m_lstAnalysisData.Count; nI++)
            {
                if (m_lstAnalysisData[nI].nBlockIndex == index)
                {
                    bFind = true;

                    if (m_nSerialType == 0)
                    {
                        // Caller buffers are reused when large enough, so they may be longer than
                        // count and keep old values beyond it; otherwise they are replaced by
                        // arrays of exactly the needed length.
                        if (lstData == null || lstData.Length < count)
                        {
                            lstData = new float[count];
                        }

                        if (lstXData == null || lstXData.Length < count)
                        {
                            lstXData = new float[count];
                        }

                        Buffer.BlockCopy(m_lstAnalysisData[nI].lstYData, start * 4, lstData, 0, count * 4);
                        Buffer.BlockCopy(m_lstAnalysisData[nI].lstXData, start * 4, lstXData, 0, count * 4);
                    }
                    else
                    {
                        if (lstData == null || lstData.Length < count * 2)
                        {
                            lstData = new float[count * 2];
                        }

                        if (lstXData == null || lstXData.Length < count)
                        {
                            lstXData = new float[count];
                        }

                        // Offsets double for interleaved Y: start 10 begins at byte 80 of Y but
                        // byte 40 of X.
                        Buffer.BlockCopy(m_lstAnalysisData[nI].lstYData, start * 2 * 4, lstData, 0, count * 2*4);
                        Buffer.BlockCopy(m_lstAnalysisData[nI].lstXData, start * 4, lstXData, 0, count * 4);
                    }

                    break;
                }
            }

            if (bFind)
            {
                // The return value is the number of samples copied, which can be less than the
                // requested count after clamping.
                return count;
            }

            // An index that is not stored still leaves non-null outputs and reports 0 samples.
            if (lstData == null)
            {
                lstData = new float[0];
            }

            if (lstXData == null)
            {
                lstXData = new float[0];
            }

            return 0;
        }
        #endregion

        #region public int GetMaxBlockIndex()
        public int GetMaxBlockIndex()
        {
            int nRetIndex;

            if (m_lstAnalysisData.Count == 0)
            {
                return 0;
            }

            // These return the index of the last and first entries in insertion order, which are
            // the largest and smallest only when blocks arrive in rising index order. An empty
            // store yields 0, the same as a stored index 0.
            nRetIndex = m_lstAnalysisData[m_lstAnalysisData.Count - 1].nBlockIndex;

            return nRetIndex;
        }
        #endregion

        #region public int GetMinBlockIndex()
        public int GetMinBlockIndex()
        {
            if(m_lstAnalysisData.Count == 0)
            {
                return 0;
            }

            return m_lstAnalysisData[0].nBlockIndex;
        }
        #endregion

        //私有成员变量
        #region private int m_nAnalysisBlockSize;
        private int m_nAnalysisBlockSize = 1024;
        #endregion

        #region private int m_nMaxBlockCount
        private int m_nMaxBlockCount;                               //最大存储块数
        #endregion

        #region private int m_nSerialType;
        /// <summary>
        /// 0 selects real data and 1 interleaved complex Y data; other values are accepted, but the
        /// copying add path ignores them.
        /// </summary>
        private int m_nSerialType;
        #endregion

        #region private List<KEYVALUE> m_lstAnalysisData;
        /// <summary>
        /// Ordered oldest first; position 0 is the next block to be recycled or drained.
        /// </summary>
        private List<KEYVALUE> m_lstAnalysisData;
        #endregion
    }
}
