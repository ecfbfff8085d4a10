/*
 * Recycles byte arrays in two queues guarded by one lock. One is a block queue whose buffer size
 * and count come from Initial; the other is a static queue preloaded with 200 buffers of 1024
 * bytes. A request dequeues a pooled buffer when the size fits and one is left, and otherwise
 * allocates a fresh array. A release enqueues the buffer only when its length equals the queue's
 * unit size and the queue is below its cap. Initial must run before requests, since until then
 * both unit sizes are zero and every positive request allocates anew.
 */
using System;
using System.Collections.Generic;


namespace Algorithm
{
    /// <summary>
    /// 内存池：数据内存用内存池管理。
    /// </summary>
    public class MemoryPool
    {
        /// <summary>
        /// 多线程访问内存池的互斥对象。
        /// </summary>
        protected Object m_Lock;

        /// <summary>
        /// 内存池中包含的单元数。
        /// </summary>
        private int m_nBlockCount;

        /// <summary>
        /// 内存池中每个单元的内存大小。
        /// </summary>
        private int m_nBlockUnitSize;

        /// <summary>
        /// 静态内存池最多允许的单元数。
        /// </summary>
        private int m_nStaticCount;

        /// <summary>
        /// 静态内存池中每个单元的内存大小。
        /// </summary>
        private int m_nStaticUnitSize;

        /// <summary>
        /// 变长内存池队列。
        /// </summary>
        private Queue<byte[]> m_listPointAddress;

        /// <summary>
        /// 静态内存池队列。
        /// </summary>
        private Queue<byte[]> m_lstStaticAddress;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public MemoryPool()
        {
            m_Lock = new object();
            m_nBlockUnitSize = 0;
            m_nBlockCount = 0;
            m_listPointAddress = new Queue<byte[]>();
            m_lstStaticAddress = new Queue<byte[]>();
        }

        /// <summary>
        /// 初始化动态分配内存池。
        /// </summary>
        /// <param name="blockUnitSize">内存池中每块内存大小。</param>
        /// <param name="blockCount">内存池内存块的个数。</param>
        public void Initial(int blockUnitSize, int blockCount)
        {
            // Buffers are added to the existing queues, so a second call grows the pool beyond its
            // first fill while the cap becomes the new blockCount.
            m_nBlockCount = blockCount;
            m_nBlockUnitSize = blockUnitSize;
          
            // 预分配大内存块内存池
            for (int i = 0; i < blockCount; i++)
            {
                m_listPointAddress.Enqueue(new byte[blockUnitSize]);
            }

            // 初始化静态内存池
            m_nStaticCount = 200;
            m_nStaticUnitSize = 1024;

            // 预分配静态内存池
            for (int i = 0; i < 200; i++)
            {
                m_lstStaticAddress.Enqueue(new byte[m_nStaticUnitSize]);
            }
        }

        /// <summary>
        /// 从静态内存池中获取一段静态内存。
        /// </summary>
        /// <param name="staticUnitSize">需要获取静态内存的字节数。</param>
        /// <returns></returns>
        public byte[] RequestStaticMemory(int staticUnitSize)
        {
            byte[] pBuffer;

            lock (m_Lock)
            {
                // A pooled buffer is 1024 bytes, at least the size requested. Asking for 300 bytes
                // returns a 1024-byte array, but with the queue empty it returns a new 300-byte
                // array that will not be taken back on release.
                if (staticUnitSize <= m_nStaticUnitSize)
                {
                    if (m_lstStaticAddress.Count > 0)
                    {
                        pBuffer = m_lstStaticAddress.Dequeue();
                    }
                    else
                    {
                        pBuffer = new byte[staticUnitSize];
                    }
                }
                else
                {
                    pBuffer = new byte[staticUnitSize];
                }
            }

            return pBuffer;
        }

        /// <summary>
        /// 释放静态内存到静态内存池中。
        /// </summary>
        /// <param name="memory"></param>
        public void ReleaseStaticMemory(byte[] memory)
        {
            if (memory == null)
            {
                return;
            }

            lock (m_Lock)
            {
                // 释放的内存大小与单元大小不符时，释放内存
                if (memory.Length != m_nStaticUnitSize)
                {
                    // Nulling the parameter only drops this method's reference; the array is left
                    // to the garbage collector once callers drop theirs too.
                    memory = null;
                }
                else
                {
                    // Caps the queue at 200 entries, so extra buffers handed out while it was
                    // empty are not all retained.
                    if (m_lstStaticAddress.Count < m_nStaticCount)
                    {
                        m_lstStaticAddress.Enqueue(memory);
                    }
                    else
                    {
                        // 释放内存
                        memory = null;
                    }
                }
            }
        }

        /// <summary>
        /// 从内存池中申请一块内存用来存放数据。
        /// </summary>
        /// <param name="blockUnitSize"></param>
        /// <returns></returns>
        public byte[] RequestOneBlockMemory(int blockUnitSize)
        {
            // 要申请内存过大，重新申请内存
            if (blockUnitSize > m_nBlockUnitSize)
            {
                // Checked outside the lock. With Initial(4096, 10), a request for 5000 bytes gets
                // a new array that ReleaseBlockMemory later discards because its length is not
                // 4096.
                return new byte[blockUnitSize];
            }

            byte[] pPointBuffer;

            lock (m_Lock)
            {
                if (m_listPointAddress.Count > 0)
                {
                    pPointBuffer = m_listPointAddress.Dequeue();
                }
                else
                {
                    // The size comes from the request, not the unit size, so a smaller buffer made
                    // here fails the length check on release.
                    pPointBuffer = new byte[blockUnitSize];
                }
            }

            return pPointBuffer;
        }

        /// <summary>
        /// 释放指定指针到内存池中。
        /// </summary>
        /// <param name="memory"></param>
        public void ReleaseBlockMemory(byte[] memory)
        {
            if (memory == null)
            {
                return;
            }

            // 要释放内存块内存必须为BlockUnitSize，否则直接将要释放的内存删除
            if (memory.Length != m_nBlockUnitSize)
            {
                memory = null;
                return;
            }

            lock (m_Lock)
            {
                // The count stays at most the blockCount given to Initial; extra matching buffers
                // are dropped instead of growing the queue.
                if (m_listPointAddress.Count < m_nBlockCount)
                {
                    m_listPointAddress.Enqueue(memory);
                }
                else
                {
                    memory = null;
                    return;
                }
            }
        }
    }
}
