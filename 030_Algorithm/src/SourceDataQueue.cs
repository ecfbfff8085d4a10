/*
 * Holds SampleData blocks added by producers until a consumer drains them in one step; every
 * access goes through m_Lock. GetAllData removes the blocks and hands them to the caller without
 * releasing them, while Clear releases each block before dropping it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 数据接口队列
    /// </summary>
    public class SourceDataQueue
    {
        /// <summary>
        /// 队列
        /// 数据
        /// </summary>
        protected List<SampleData> m_aRealTimeData;

        /// <summary>
        /// 锁定
        /// </summary>
        protected Object m_Lock = new Object();

        #region 构造和析构函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public SourceDataQueue()
        {
            m_aRealTimeData = new List<SampleData>();
        }

        #endregion

        #region 基本数据操作

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data"></param>
        public void AddData(SampleData data)
        {
            lock (m_Lock)
            {
                // Locking keeps producer adds from racing with a drain running on a timer thread.
                m_aRealTimeData.Add(data);
            }
        }

        /// <summary>
        /// 添加数据集
        /// </summary>
        /// <param name="lstSampleData"></param>
        public void AddRangeData(List<SampleData> lstSampleData)
        {
            lock (m_Lock)
            {
                // Appends the given blocks in order under one lock, so a drain sees all of them or
                // none.
                m_aRealTimeData.AddRange(lstSampleData);
            }
        }

        /// <summary>
        /// 获取数据数量
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            int nCount = 0;
            lock (m_Lock)
            {
                // The count is exact only while the lock is held; it may change right after.
                nCount = m_aRealTimeData.Count;
            }
            return nCount;
        }

        /// <summary>
        /// 清除数据
        /// 清空数据
        /// 清除
        /// </summary>
        public void Clear()
        {
            lock (m_Lock)
            {
                for (int i = 0; i < m_aRealTimeData.Count; i++)
                {
                    // Each block is released before the list is emptied; GetAllData leaves
                    // releasing to its caller.
                    m_aRealTimeData[i].ReleaseData();
                }
                m_aRealTimeData.Clear();
            }
        }

        /// <summary>
        /// 获取所有数据区资料
        /// </summary>
        /// <returns></returns>
        public List<SampleData> GetAllData()
        {
            List<SampleData> lstSampleData = null;
            lock (m_Lock)
            {
                // Copying and clearing under one lock ensures no block is lost or returned twice.
                // An empty queue yields an empty list, not null.
                lstSampleData = m_aRealTimeData.GetRange(0, m_aRealTimeData.Count);
                m_aRealTimeData.Clear();
            }
            return lstSampleData;
        }
        #endregion
    }
}
