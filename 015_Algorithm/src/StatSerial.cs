using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 统计数据缓冲(DataBuffer.STAT_DATA)：按加入顺序保存STATDATA，超过最大个数时丢弃最早的数据。
    /// time为统计点的时基位置，nSaveIndex为该点在数据存储中的序号。
    /// </summary>
    public class StatSerial
    {
        List<STATDATA> m_StatDatas = new List<STATDATA>();
        int m_nMaxBufferCount;
        int m_nInstantIndex;

        public void SetMaxBufferSize(int bufferCount)
        {
            m_nMaxBufferCount = bufferCount;
            Reset();
        }

        public bool IsExistData()
        {
            return m_StatDatas.Count > 0;
        }

        public int GetInstantIndex()
        {
            return m_nInstantIndex;
        }

        public void Reset()
        {
            m_StatDatas.Clear();
            m_nInstantIndex = 0;
        }

        public void Clear()
        {
            m_StatDatas.Clear();
        }

        #region 加入/替换
        public void AddStatData(int instantIndex, int nSaveIndex, float yData, double xPosData, float[] lstZData = null)
        {
            STATDATA data = new STATDATA();
            data.instantIndex = instantIndex;
            data.nSaveIndex = nSaveIndex;
            data.statValue = yData;
            data.time = xPosData;
            data.zData = lstZData;
            m_nInstantIndex = instantIndex;
            m_StatDatas.Add(data);
            // 超出缓冲大小时丢弃最早的数据；大小为0表示不限制
            if (m_nMaxBufferCount > 0 && m_StatDatas.Count > m_nMaxBufferCount)
            {
                m_StatDatas.RemoveRange(0, m_StatDatas.Count - m_nMaxBufferCount);
            }
        }

        public void AddStatData(int instantIndex, int nSaveIndex, float yData, float xPosData, float[] lstZData = null)
        {
            AddStatData(instantIndex, nSaveIndex, yData, (double)xPosData, lstZData);
        }

        public void AddStatData(int instantIndex, int nSaveIndex, int count, float[] yData, float[] xPosData, List<float[]> lstZData)
        {
            for (int i = 0; i < count; i++)
            {
                AddStatData(instantIndex, nSaveIndex + i, yData[i], (double)xPosData[i],
                    (lstZData != null && i < lstZData.Count) ? lstZData[i] : null);
            }
        }

        public void AddStatData(int instantIndex, int nSaveIndex, int count, float[] yData, double[] xPosData)
        {
            for (int i = 0; i < count; i++)
            {
                AddStatData(instantIndex, nSaveIndex + i, yData[i], xPosData[i], null);
            }
        }

        /// <summary>
        /// 用lstData替换最后dataCount个统计值
        /// </summary>
        public void ReplaceLastStatData(int dataCount, float[] lstData)
        {
            int count = Math.Min(Math.Min(dataCount, lstData.Length), m_StatDatas.Count);
            int start = m_StatDatas.Count - count;
            for (int i = 0; i < count; i++)
            {
                STATDATA data = m_StatDatas[start + i];
                data.statValue = lstData[i];
                m_StatDatas[start + i] = data;
            }
        }

        /// <summary>
        /// 缓冲已满时取出并移除最早的blockSize个统计值(这些数据即将失效)；未满时返回false
        /// </summary>
        public bool GetAndRemoveFirstStatData(int blockSize, out float[] data)
        {
            if (blockSize <= 0 || m_nMaxBufferCount <= 0 || m_StatDatas.Count < m_nMaxBufferCount || m_StatDatas.Count < blockSize)
            {
                data = new float[0];
                return false;
            }
            data = new float[blockSize];
            for (int i = 0; i < blockSize; i++)
            {
                data[i] = m_StatDatas[i].statValue;
            }
            m_StatDatas.RemoveRange(0, blockSize);
            return true;
        }
        #endregion

        #region 查询
        public STATDATA GetLastStatData()
        {
            if (m_StatDatas.Count == 0)
                return new STATDATA();
            return m_StatDatas[m_StatDatas.Count - 1];
        }

        public bool GetLastStatData(int count, out List<STATDATA> lstStatData)
        {
            int n = Math.Min(count, m_StatDatas.Count);
            lstStatData = m_StatDatas.GetRange(m_StatDatas.Count - n, n);
            return n > 0;
        }

        public bool IsContainData(double startTime, double endTime)
        {
            return m_StatDatas.Exists(d => d.time >= startTime && d.time <= endTime);
        }

        /// <summary>
        /// 该瞬态中保存序号大于startIndex的所有保存序号
        /// </summary>
        public List<int> GetStatSavePos(int instantIndex, int startIndex)
        {
            List<int> lstPos = new List<int>();
            foreach (STATDATA data in m_StatDatas)
            {
                if (data.instantIndex == instantIndex && data.nSaveIndex > startIndex)
                    lstPos.Add(data.nSaveIndex);
            }
            return lstPos;
        }

        /// <summary>
        /// 按保存序号取数据，顺序与indexs一致，缓冲中没有的序号被跳过
        /// </summary>
        public List<STATDATA> GetStatData(List<int> indexs)
        {
            List<STATDATA> lstData = new List<STATDATA>();
            foreach (int index in indexs)
            {
                int pos = m_StatDatas.FindIndex(d => d.nSaveIndex == index);
                if (pos >= 0)
                    lstData.Add(m_StatDatas[pos]);
            }
            return lstData;
        }

        public bool GetNextStatData(double checkTime, out STATDATA statData)
        {
            int pos = m_StatDatas.FindIndex(d => d.time > checkTime);
            statData = pos >= 0 ? m_StatDatas[pos] : new STATDATA();
            return pos >= 0;
        }

        public List<STATDATA> GetAllStatData()
        {
            return new List<STATDATA>(m_StatDatas);
        }

        public bool GetStatData(float checkTime, int count, out List<STATDATA> lstStatData)
        {
            int pos = m_StatDatas.FindIndex(d => d.time >= checkTime);
            if (pos < 0)
            {
                lstStatData = new List<STATDATA>();
                return false;
            }
            lstStatData = m_StatDatas.GetRange(pos, Math.Min(count, m_StatDatas.Count - pos));
            return lstStatData.Count > 0;
        }

        public float GetMinStatPos()
        {
            return m_StatDatas.Count > 0 ? (float)m_StatDatas[0].time : 0f;
        }

        List<STATDATA> FindRange(int instantIndex, double start, double end)
        {
            return m_StatDatas.FindAll(d => d.instantIndex == instantIndex && d.time >= start && d.time <= end);
        }

        public int GetStatData(int instantIndex, float start, float end, out STATDATA[] lstStatData)
        {
            lstStatData = FindRange(instantIndex, start, end).ToArray();
            return lstStatData.Length;
        }

        public int GetStatData(int instantIndex, int startIndex, int count, out STATDATA[] lstStatData)
        {
            List<STATDATA> lst = m_StatDatas.FindAll(d => d.instantIndex == instantIndex && d.nSaveIndex >= startIndex);
            lstStatData = lst.GetRange(0, Math.Min(Math.Max(count, 0), lst.Count)).ToArray();
            return lstStatData.Length;
        }

        public int GetStatDataIndex(int instantIndex, float start, float end, out int[] dataIndex)
        {
            dataIndex = FindRange(instantIndex, start, end).ConvertAll(d => d.nSaveIndex).ToArray();
            return dataIndex.Length;
        }

        public int GetStatData(int instantIndex, float start, float end, out float[] lstData, out float[] lstStatPos, out List<float[]> lstZData)
        {
            List<STATDATA> lst = FindRange(instantIndex, start, end);
            lstData = lst.ConvertAll(d => d.statValue).ToArray();
            lstStatPos = lst.ConvertAll(d => (float)d.time).ToArray();
            lstZData = lst.ConvertAll(d => d.zData);
            return lst.Count;
        }

        public int GetStatData(int instantIndex, float start, float end, out float[] lstData, out double[] lstStatPos, out List<float[]> lstZData)
        {
            List<STATDATA> lst = FindRange(instantIndex, start, end);
            lstData = lst.ConvertAll(d => d.statValue).ToArray();
            lstStatPos = lst.ConvertAll(d => d.time).ToArray();
            lstZData = lst.ConvertAll(d => d.zData);
            return lst.Count;
        }

        /// <summary>
        /// 与TimeSerial.GetTrigData相同的触发条件，在[startTime, endTime)内取最后一个满足条件的统计点
        /// </summary>
        public bool GetTrigData(int instantIndex, float startTime, float endTime, TrigInfo trigInfo, out STATDATA statData)
        {
            statData = new STATDATA();
            bool bTrigger = false;
            foreach (STATDATA data in m_StatDatas)
            {
                if (data.instantIndex != instantIndex || data.time < startTime || data.time >= endTime)
                    continue;
                float v = data.statValue;
                bool hit;
                switch (trigInfo.m_TrigType)
                {
                    case TrigInfo.TRIG_TYPE_LOW: hit = v < trigInfo.m_MinTrigValue; break;
                    case TrigInfo.TRIG_TYPE_HIGH: hit = v >= trigInfo.m_MinTrigValue; break;
                    case TrigInfo.TRIG_TYPE_WINDOWIN: hit = v >= trigInfo.m_MinTrigValue && v <= trigInfo.m_MaxTrigValue; break;
                    case TrigInfo.TRIG_TYPE_WINDOWOUT: hit = v < trigInfo.m_MinTrigValue || v > trigInfo.m_MaxTrigValue; break;
                    default: return false;
                }
                if (hit)
                {
                    statData = data;
                    bTrigger = true;
                }
            }
            return bTrigger;
        }
        #endregion
    }
}
