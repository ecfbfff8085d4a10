/*
 * Holds the queue of standards to run for one nonlinear calibration pass. The constructor adds 0
 * to the caller's list when it is missing, then queues the values as given followed by their
 * negatives. For example, [100, 200] becomes [100, 200, 0, -100, -200, 0]. ReadStandard removes
 * and returns the front value and sets IsNegative from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace DORVAREN.Demarcate.VoltageNonlinear
{
    class NonlinearDecmarcateStatus
    {
        public NonlinearDecmarcateStatus(List<int> lstStandards)
        {
            if (!lstStandards.Contains(0))
            {
                lstStandards.Add(0);
            }
            foreach (int value in lstStandards)
            {
                m_lstStandards.Add(value);
            }

            foreach (int value in lstStandards)
            {
                m_lstStandards.Add(value * -1);
            }
        }

        private bool m_negative = false;
        public bool IsNegative
        {
            get { return m_negative; }
        }

        private List<int> m_lstStandards = new List<int>();
        public bool Completed
        {
            get { return m_lstStandards.Count < 1; }
        }

        public int ReadStandard()
        {
            int ret = m_lstStandards[0];
            if (ret > 0)
            {
                m_negative = false;
            }
            else if (ret < 0)
            {
                m_negative = true;
            }
            else
            {
                // A zero counts as negative unless the next queued value is positive. In the
                // example above, both zeros give true, while a leading zero in [0, 100, 0, -100]
                // gives false.
                m_negative = !(m_lstStandards.Count > 1 && m_lstStandards[1] > 0);
            }
            m_lstStandards.RemoveAt(0);
            return ret;
        }
    }
}
