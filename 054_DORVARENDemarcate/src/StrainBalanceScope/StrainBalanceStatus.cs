/*
 * Builds a queue of standard points from a measure range and hands them out one at a time. Each
 * sorted standard is queued followed by its negation, so loading alternates sign per point.
 * ReadStandard removes the head and records its sign. Completed turns true once the queue is
 * empty.
 */
using System;
using System.Collections.Generic;

namespace DORVAREN.Demarcate.StrainBalanceScope
{
    class StrainBalanceStatus
    {
        public int Scope;
        private List<int> m_Standards = new List<int>();
        private bool m_negative = false;

        public StrainBalanceStatus(MeasureRange<StrainBalanceRangeValue, int> range)
        {
            this.Scope = range.Scope.ScopeVal;
            // Sorting first queues points in ascending order of the given values, for example {20,
            // 10} becomes 10, -10, 20, -20.
            range.Standards.Sort();
            foreach (int s in range.Standards)
            {
                this.m_Standards.Add(s);
                this.m_Standards.Add( s  * -1);
            }
        }

        public bool IsNegative
        {
            get { return this.m_negative; }
        }

        /// <summary>
        /// 当前量程是否完成了采样
        /// </summary>
        public bool Completed
        {
            get
            {
                if (this.m_Standards.Count < 1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The queue must not be empty. A zero takes its sign from the next queued value, so for
        /// {0, 5} the first 0 sees another 0 next and is marked negative.
        /// </summary>
        public int ReadStandard()
        {
            int result = this.m_Standards[0];
            if (result > 0)
            {
                this.m_negative = false;
            }
            else if (result < 0)
            {
                this.m_negative = true;
            }
            else
            {
                this.m_negative = !(this.m_Standards[1] > 0);
            }
            this.m_Standards.RemoveAt(0);
            return result;
        }
    }
}
