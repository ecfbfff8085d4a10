/*
 * Keeps the latest fixed number of samples, each a fixed number of bytes, in one byte array used
 * as a ring. WriteData copies samples in at the write position. Once a write runs past the end, it
 * sets the wrap flag, so ReadData treats the slot at the write position as the oldest sample. Read
 * positions count from the oldest stored sample. Both paths convert sample counts to bytes in the
 * private copy helpers.
 */
using System;
using System.Runtime.CompilerServices;

namespace Project
{
    class CycleByteBuffer
    {
        bool m_bSwitchSave;  //是否环形缓冲
        /// <summary>
        /// Once the buffer has wrapped, this is also the index of the oldest sample; it stays
        /// within 0 to m_nNeedDataCount.
        /// </summary>
        int m_nFilePointPos; //数据存储位置
        int m_nDataByteSize; //传入数据类型的大小
        int m_nNeedDataCount; //传入数量
        byte[] m_pTmpData;//保存传入的数据
        /// <summary>
        /// nDataByteSize 为一个样本的字节数，nNeedDataCount 为环形缓冲的样本数
        /// </summary>
        public CycleByteBuffer(int nDataByteSize, int nNeedDataCount)
        {
            m_nDataByteSize = nDataByteSize;
            m_nNeedDataCount = nNeedDataCount;
            m_pTmpData = new byte[nDataByteSize * nNeedDataCount];
            // Starts empty and unwrapped, with every byte zeroed.
            Reset();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()  // 重置管理数组
        {
            m_bSwitchSave = false;
            m_nFilePointPos = 0;
            Array.Clear(m_pTmpData, 0, m_pTmpData.Length);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadData(int nReadPos, int nReadCount, byte[] pBuffer)// 读取 nReadPos 当前位置 nReadCount 读取数量 pBuffer 数据保存区
        {
            int nRetCount;
            // Caps the read at the capacity even before the ring has filled; e.g. capacity 10,
            // nReadPos 7, nReadCount 5 becomes 3.
            if (nReadPos + nReadCount >= m_nNeedDataCount) //读取的数据要大于已存储数组的总量
            {
                nReadCount = m_nNeedDataCount - nReadPos; //读取数量等于存储数量减去当前读取位置
            }
            if (nReadCount <= 0)
            {
                return 0;
            }
            if (!m_bSwitchSave)
            {
                nRetCount = OnReadData(nReadPos, nReadCount, pBuffer);//读取
            }
            else
            {
                // Example: capacity 10, write position 4, nSecondCount 6; reading pos 2 count 6
                // copies slots 6..9 into pBuffer 0..3, then slots 0..1 into pBuffer 4..5,
                // returning 6.
                int nSecondCount = m_nNeedDataCount - m_nFilePointPos;//存储位置之后的旧数据长度
                if (nReadPos >= nSecondCount)//从数组头部读
                {
                    nReadPos -= nSecondCount;
                    nRetCount = OnReadData(nReadPos, nReadCount, pBuffer);
                }
                else //从存储位置之后读取
                {
                    int nFirstCount = nSecondCount - nReadPos; // 存储位置之后可读取的数量
                    if (nReadCount > nFirstCount) //读取的数据大于了存储位置之后的数据
                    {
                        OnReadData(m_nFilePointPos + nReadPos, nFirstCount, pBuffer); //读取存储位置之后的数据
                        int nLeftCount = nReadCount - nFirstCount;  //剩余需要从数组头部读取的数量
                        nRetCount = OnReadData(0, nLeftCount, pBuffer, nFirstCount);//提取存储数组头部的数据
                        nRetCount += nFirstCount;
                    }
                    else
                    {
                        nRetCount = OnReadData(m_nFilePointPos + nReadPos, nReadCount, pBuffer);
                    }
                }
            }
            if (nReadCount != nRetCount)
            {
                // Only reports the short read on the console; the caller still gets the smaller
                // count.
                Console.WriteLine("CycleBuffer ReadCount nReadCount" + nReadCount + " nCount " + nRetCount);//提示读取的数据
            }
            return nRetCount;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WriteData(int nCount, byte[] pBuffer)
        {
            int count, nLeftCount, nPart, nOffset;
            if (m_nFilePointPos + nCount > m_nNeedDataCount)//存储数据太多
            {
                // After this the flag stays set until Reset, so every later read is remapped
                // around the write position.
                m_bSwitchSave = true;

                count = m_nNeedDataCount - m_nFilePointPos; //获取剩余的数据量
                OnWriteData(m_nFilePointPos, count, pBuffer); //存储数据量
                nCount -= count;//传入数据减去剩余的数据量
                // Only the last m_nNeedDataCount source samples survive. Example: capacity 10,
                // position 7, 28 samples: 3 fill slots 7..9, 25 remain, so nPart is 3 and
                // nLeftCount 5. Source 13..22 fills the whole array, then 23..27 overwrite slots
                // 0..4, and the position becomes 5.
                if (nCount > m_nNeedDataCount) //存储数据大于了需要的数据量
                {
                    nPart = nCount / m_nNeedDataCount; //获取最大数据大小
                    nLeftCount = m_nNeedDataCount;
                    if (nCount % m_nNeedDataCount != 0)
                    {
                        nPart++;
                        nLeftCount = nCount % m_nNeedDataCount;//传入数据剩余大小
                    }
                    nOffset = count + (nPart - 2) * m_nNeedDataCount;
                    OnWriteData(0, m_nNeedDataCount, pBuffer, nOffset);
                    nOffset += m_nNeedDataCount;

                    OnWriteData(0, nLeftCount, pBuffer, nOffset);
                    m_nFilePointPos = nLeftCount;

                    return true;
                }
                OnWriteData(0, nCount, pBuffer, count);
                m_nFilePointPos = nCount;

                return true;
            }

            // Fits without passing the end, so it is a plain append.
            OnWriteData(m_nFilePointPos, nCount, pBuffer);
            m_nFilePointPos += nCount;

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnWriteData(int nPos, int nDataCount, byte[] pData, int nOffsetCount = 0)
        {
            // Positions and offsets are in samples, so each is multiplied by the sample size to
            // get byte offsets.
            Buffer.BlockCopy(pData, nOffsetCount * m_nDataByteSize, m_pTmpData, nPos * m_nDataByteSize, m_nDataByteSize * nDataCount);
        }
        int OnReadData(int nStart, int nCount, byte[] pBuffer, int nOffsetCount = 0)
        {
            // Keeps a single copy from running past the end of the array; wrapping is handled by
            // ReadData.
            if (nStart + nCount > m_nNeedDataCount)
            {
                nCount = m_nNeedDataCount - nStart;
            }
            Buffer.BlockCopy(m_pTmpData, nStart * m_nDataByteSize, pBuffer, nOffsetCount * m_nDataByteSize, nCount * m_nDataByteSize);
            return nCount;
        }
    }
}
