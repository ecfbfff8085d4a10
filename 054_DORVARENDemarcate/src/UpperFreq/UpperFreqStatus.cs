/*
 * Hands out the input frequencies of one upper-frequency range one at a time, in the order given.
 * The constructor keeps the range's scope text and its nonzero standards; for example, standards
 * 0, 10, 0, 20 give 10 then 20, after which Completed is true.
 */
using System.Collections.Generic;
using Channel;
using ObdeVio;

namespace DORVAREN.Demarcate.UpperFreq
{
    /// <summary>
    /// 频率(上限频率)标定辅助类
    /// </summary>
    class UpperFreqStatus
    {
        /// <summary>
        /// 上限频率(400ULF,30HLF)
        /// </summary>
        public string UpperFrequence;
        /// <summary>
        /// 输入频率
        /// </summary>
        private List<int> m_inputFreqs = new List<int>();

        /// <summary>
        /// 构造函数初始化当前范围
        /// </summary>
        /// <param name="range">参数范围(设置窗口中)</param>
        public UpperFreqStatus(MeasureRange<string, int> range)
        {
            this.UpperFrequence = range.Scope;
            foreach (int item in range.Standards)
            {
                // Zero entries are skipped, so they are never handed out as input frequencies.
                if (item != 0)
                {
                    m_inputFreqs.Add(item);
                }
            }
        }

        /// <summary>
        /// 输入频率是否已全部读取
        /// </summary>
        public bool Completed
        {
            get
            {
                if(this.m_inputFreqs.Count >= 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 获取下一步骤要调用的输入频率
        /// </summary>
        /// <returns>返回下一频率预设值</returns>
        public int ReadInputFrequence()
        {
            // Call this only while Completed is false; on an empty list, index 0 throws
            // ArgumentOutOfRangeException.
            int freq = m_inputFreqs[0];
            this.m_inputFreqs.RemoveAt(0);
            return freq;
        }

    }
}
