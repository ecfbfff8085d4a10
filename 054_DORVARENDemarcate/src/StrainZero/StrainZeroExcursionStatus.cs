/*
 * Hands out the given interval values one at a time in their original order, copied into a queue
 * so later changes to the caller's list have no effect.
 */
using System.Collections.Generic;
using System.Linq;
using Algorithm;

namespace DORVAREN.Demarcate.StrainZero
{
    /// <summary>
    /// 应变归零状态类
    /// </summary>
    class StrainZeroExcursionStatus
    {
        private Queue<int> m_intervals = new Queue<int>();

        public StrainZeroExcursionStatus(List<int> intervals)
        {
            m_intervals.Clear();

            foreach (int interval in intervals)
            {
                m_intervals.Enqueue(interval);
            }
        }

        public bool Completed
        {
            get
            {
                if (m_intervals.Count < 1)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Reading an empty queue throws InvalidOperationException, so check Completed first.
        /// </summary>
        public int Read()
        {
            return m_intervals.Dequeue();
        }
    }
}
