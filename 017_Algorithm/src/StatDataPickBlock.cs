using System;
using System.Collections.Generic;
using System.Linq;

namespace Algorithm
{
    /// <summary>
    /// 一个统计块：块序号与块内数据
    /// </summary>
    public class statData
    {
        public int BlockIndex;
        public List<float> Data = new List<float>();
    }

    /// <summary>
    /// 统计取块：把统计源信号新到的统计值按其时刻切成块，块k取时刻在(k·步长, k·步长+统计时长]内的值，
    /// 步长按重叠度取统计时长的(100-重叠度)%；间隔时间大于0时，每块起点相隔该间隔时间(秒)
    /// </summary>
    public class StatDataPickBlock
    {
        private MultiStatProcessData m_ProcessData = new MultiStatProcessData();
        private List<STATDATA> m_Pending = new List<STATDATA>();
        private double m_dbSecond = 1;
        private int m_nOverlap;
        private float m_fltInterval;
        private int m_nBlockIndex;

        public void Reset()
        {
            m_ProcessData.Reset();
            m_Pending.Clear();
            m_nBlockIndex = 0;
        }

        /// <summary>
        /// second：统计时长(秒)；overlap：重叠度(%)；intervalTime：块起点间隔(秒)，0 表示按重叠度
        /// </summary>
        public void SetParam(double second, int overlap, float intervalTime)
        {
            m_dbSecond = second;
            m_nOverlap = overlap;
            m_fltInterval = intervalTime;
        }

        /// <summary>
        /// 取出统计源信号新到的值凑成的完整统计块(块末之后的值已到)；没有完整块时返回空表
        /// </summary>
        public List<statData> GetProcessData(Signal sourceSignal)
        {
            List<statData> blocks = new List<statData>();
            List<List<STATDATA>> stats;
            m_ProcessData.SetSourceSignal(new List<Signal> { sourceSignal });
            if (m_ProcessData.ProcessData(out stats))
            {
                STATDATA last = stats[0][stats[0].Count - 1];
                m_Pending.AddRange(stats[0]);
                m_ProcessData.SetPosCount(last.instantIndex, last.nSaveIndex);
            }

            double step = m_fltInterval > 0 ? m_fltInterval : m_dbSecond * (100 - m_nOverlap) / 100;
            while (step > 0 && m_Pending.Count > 0 && m_Pending[m_Pending.Count - 1].time >= m_nBlockIndex * step + m_dbSecond)
            {
                double blockStart = m_nBlockIndex * step;
                statData block = new statData();
                block.BlockIndex = m_nBlockIndex++;
                block.Data.AddRange(m_Pending.Where(d => d.time > blockStart && d.time <= blockStart + m_dbSecond).Select(d => d.statValue));
                if (block.Data.Count > 0)
                    blocks.Add(block);
                m_Pending.RemoveAll(d => d.time <= m_nBlockIndex * step);
            }
            return blocks;
        }
    }
}
