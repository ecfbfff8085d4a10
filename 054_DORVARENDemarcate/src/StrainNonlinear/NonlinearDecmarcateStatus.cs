/*
 * Hands out a queue of standard values for a nonlinear demarcation run, one per ReadStandard call,
 * and records whether the last value read is on the negative side.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORVAREN.Demarcate.StrainNonlinear
{
    class NonlinearDecmarcateStatus
    {
        private bool m_negative;

        private List<int> m_lstStandards = new List<int>();

        /// <summary>
        /// Adds 0 to the caller's own list if it is missing, then queues the list followed by each
        /// value negated. For example, [10, 20] becomes 10, 20, 0, -10, -20, 0.
        /// </summary>
        public NonlinearDecmarcateStatus(List<int> lstStandards) {

            if (!lstStandards.Contains(0))
            {
                lstStandards.Add(0);
            }

            foreach(int std in lstStandards) {
                this.m_lstStandards.Add(std);
            }

            foreach (int std in lstStandards)
            {
                this.m_lstStandards.Add(std * -1);
            }
        }

        #region properties

        public bool IsNegative {
            get { return this.m_negative; }
        }

        public bool Completed
        {
            get
            {
                if ( this.m_lstStandards.Count >= 1 )
                {
                    return false;
                }

                return true;
            }
        }

        #endregion properties

        public int ReadStandard() {
            
            // Removes and returns the front value; an empty queue throws, so check Completed
            // first. A zero counts as negative unless a positive value follows, so both zeros
            // above set IsNegative.
            int value = this.m_lstStandards[0];
            if (value > 0)
            {
                this.m_negative = false;
            }
            else if (value < 0)
            {
                this.m_negative = true;
            }
            else if (value == 0)
            {
                //若为0，根据下一个值来判断
                this.m_negative = !(this.m_lstStandards.Count > 1 && this.m_lstStandards[1] > 0);
            }
            
            this.m_lstStandards.RemoveAt(0);
            
            return value;
        }

    }
}
