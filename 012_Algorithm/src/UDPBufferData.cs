/*
 * A bounded buffer of byte arrays in which every access locks m_obj. Producers add entries, and a
 * consumer takes everything at once with GetData, which returns a new list and empties the buffer.
 */
using System.Collections.Generic;

namespace Algorithm
{
   public class UDPBufferData
    {
        private const int MaxCount = 200;

        protected List<byte[]> m_SendData = new List<byte[]>();//用于组装数据包数据并发送
        protected object m_obj = new object();
        //添加UDP数据
        public void AddData(byte[] data)
        {
            lock (m_obj)
            {
                // Once MaxCount (200) entries are held, the oldest is dropped before each add, so
                // the buffer keeps the newest 200.
                if (m_SendData.Count >= MaxCount)
                {
                    m_SendData.RemoveAt(0);
                }
                m_SendData.Add(data);
            }
        }

        public List<byte[]> GetData()
        {
            lock (m_obj)
            {
                List<byte[]> res = new List<byte[]>();
                res.AddRange(m_SendData);
                m_SendData.Clear();
                return res;
            }
        }

        /// <summary>
        /// 判定存储器中是否存在数据
        /// </summary>
        /// <returns></returns>
        public bool IsExistData()
        {
            lock (m_obj)
            {
                return m_SendData.Count > 0;
            }
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void ClearData()
        {
            lock (m_obj)
            {
                m_SendData.Clear();
            }
        }
    }
}
