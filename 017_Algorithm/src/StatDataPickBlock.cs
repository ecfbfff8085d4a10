using System;
using System.Collections.Generic;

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
    /// 统计取块：把源信号新到的数据按统计时长切成块(相邻块按重叠度重叠)；
    /// 间隔时间大于0时，每块起点相隔该间隔时间(秒)
    /// </summary>
    public class StatDataPickBlock
    {
        private ProcessData m_ProcessData = new ProcessData();
        private List<float> m_Pending = new List<float>();
        private double m_dbSecond = 1;
        private int m_nOverlap;
        private float m_fltInterval;
        private int m_nBlockIndex;
        // 块起点间隔大于已到的数据时，下一块起点前还要跳过的点数
        private int m_nSkip;

        public void Reset()
        {
            m_ProcessData.Reset();
            m_Pending.Clear();
            m_nBlockIndex = 0;
            m_nSkip = 0;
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
        /// 取出源信号新数据凑成的完整统计块；没有完整块时返回空表
        /// </summary>
        public List<statData> GetProcessData(Signal sourceSignal)
        {
            List<statData> blocks = new List<statData>();
            float[] data = null;
            if (m_ProcessData.GetProcessData(sourceSignal, ref data, 0, out int instantIndex, out List<DATAPOS> lstPos, out bool isContinue))
            {
                DATAPOS last = lstPos[lstPos.Count - 1];
                int count = 0;
                foreach (DATAPOS pos in lstPos)
                    count += (int)pos.nPerDataCount;
                for (int i = 0; i < count; i++)
                {
                    if (m_nSkip > 0)
                        m_nSkip--;
                    else
                        m_Pending.Add(data[i]);
                }
                m_ProcessData.SetPosCount(instantIndex, last.nTotalDataPos + last.nPerDataCount);
            }

            float sampleFreq = sourceSignal.GetSampleFreq();
            int blockSize = Math.Max(1, (int)(m_dbSecond * sampleFreq));
            int step = m_fltInterval > 0
                ? Math.Max(1, (int)(m_fltInterval * sampleFreq))
                : Math.Max(1, blockSize * (100 - m_nOverlap) / 100);
            while (m_Pending.Count >= blockSize)
            {
                statData block = new statData();
                block.BlockIndex = m_nBlockIndex++;
                block.Data.AddRange(m_Pending.GetRange(0, blockSize));
                blocks.Add(block);
                if (step > m_Pending.Count)
                {
                    m_nSkip = step - m_Pending.Count;
                    m_Pending.Clear();
                    break;
                }
                m_Pending.RemoveRange(0, step);
            }
            return blocks;
        }
    }
}
