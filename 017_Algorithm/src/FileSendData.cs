/*
 * Keeps a bounded first-in-first-out queue of float-array samples and a parallel queue of
 * timestamps, both guarded by one lock object so producer and consumer threads can share them.
 * AddSendData appends to both queues. GetSendData and GetSendTime each pop from their own list
 * independently, so a caller must call both once per item to keep samples and times paired.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
namespace Algorithm
{
    /// <summary>
    /// 发送数据
    /// </summary>
    class FileSendData
    {
        /// <summary>
        /// Cap on queued samples: once the count is reached, each add evicts a sample before
        /// appending, so the data list stays at or below 200.
        /// </summary>
        private const int MaxCount = 200;

        /// <summary>
        /// 发送数据队列 发送给客户端
        /// </summary> 
        protected List<float[]> m_SendData;//发送数据队列 发送给客户端
        /// <summary>
        /// 数据时间
        /// </summary>
        protected List<DateTime> m_DataTime;//数据时间
        /// <summary>
        /// 锁定对象
        /// </summary>
        protected object m_obj;//锁定对象
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddSendData(float[] data, DateTime time)
        {
            // Both lists change under m_obj, so a concurrent reader never sees a sample that has
            // no matching time yet.
            lock (m_obj)
            {
                if (m_SendData.Count >= MaxCount)
                {
                    // Counts times whose samples were already taken by GetSendData but which
                    // GetSendTime has not yet popped. For example, 200 samples and 203 times gives
                    // 3, so the time at index 3 is removed instead of the one at index 0.
                    int pending = m_DataTime.Count - m_SendData.Count;
                    m_SendData.RemoveAt(0);
                    m_DataTime.RemoveAt(pending > 0 ? pending : 0);
                }
                m_SendData.Add(data);
                m_DataTime.Add(time);
            }

        }

        /// <summary>
        /// 得到发送数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float[] GetSendData()
        {
            float[] temp = null;
            lock (m_obj)
            {
                // Returns null on an empty queue. The time list is left untouched here.
                if (m_SendData.Count != 0)
                {
                    temp = m_SendData[0];
                    m_SendData.RemoveAt(0);

                }
            }
            return temp;
        }
        /// <summary>
        /// 得到发送时间
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetSendTime()
        {
            DateTime time = new DateTime();
            lock (m_obj)
            {
                time = new DateTime();
                // An empty time queue yields default(DateTime), which is DateTime.MinValue.
                if (m_DataTime.Count != 0)
                {
                    time = m_DataTime[0];
                    m_DataTime.RemoveAt(0);
                }
            }
            return time;
        }
        /// <summary>
        /// 清除数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearData()
        {
            lock (m_obj)
            {
                m_SendData.Clear();
                m_DataTime.Clear();
            }

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileSendData()
        {
            m_SendData = new List<float[]>();
            m_DataTime = new List<DateTime>();
            m_obj = new object();
        }
    }
}
