/*
 * Tracks which input frequencies of one upper-frequency range are still to be tested. The
 * constructor copies the range's nonzero standards into a list, ReadInputFrequence takes them from
 * the front, and Completed turns true once the list is empty.
 */
using System;
using System.Collections.Generic;

namespace DORVAREN.Demarcate.FreqResponse
{
    /// <summary>
    /// 用于执行幅频响应测试项目时，判断测试是否结束
    /// </summary>
    class FreqResponseStatus
    {
        private List<int> m_inputFreqs = new List<int>();

        public string UpperFrequence;


        public FreqResponseStatus(MeasureRange<string, int> range)
        {
            this.UpperFrequence = range.Scope;
            foreach (int i in range.Standards)
            {
                if (i != 0)
                {
                    m_inputFreqs.Add(i);
                }
            }
        }

        public bool Completed
        {
            get
            {
                if (m_inputFreqs.Count < 1)
                {
                    return true;
                }
                return false;
            }
        }

        public int ReadInputFrequence()
        {
            // The list indexer throws on an empty list, so check Completed before each call.
            int value = m_inputFreqs[0];
            m_inputFreqs.RemoveAt(0);
            return value;
        }
    }
}
