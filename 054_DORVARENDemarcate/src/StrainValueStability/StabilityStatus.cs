/*
 * Supplies a two-step sequence of target values, the maximum scope and then zero, consumed one
 * value per Read call. Reset must run before reading; until then the queue is empty and Completed
 * reports true.
 */
using System;
using System.Collections.Generic;

namespace DORVAREN.Demarcate.StrainValueStability
{
    class StabilityStatus
    {
        private List<int> m_Standards = new List<int>();
        /// <summary>
        /// The maximum scope defaults to 1000. A new value set through MaxScope takes effect only
        /// at the next Reset.
        /// </summary>
        private int m_maxScope = 1000;

        public StabilityStatus()
        {
        }

        private  int m_nInterval;
        public int Interval
        {
            get { return this.m_nInterval; }
            set { this.m_nInterval = value; }
        }

        public int MaxScope
        {
            set { this.m_maxScope = value; }
        }

        /// <summary>
        /// Clears any unread values, so a partly consumed sequence restarts as [maxScope, 0].
        /// </summary>
        public void Reset()
        {
            this.m_Standards.Clear();
            this.m_Standards.Add(this.m_maxScope);
            this.m_Standards.Add(0);
        }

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

        public int Read()
        {
            int result = this.m_Standards[0];
            this.m_Standards.RemoveAt(0);
            return result;
        }
    }
}
