/*
 * Hands out calibration voltages one at a time: the standards, sorted ascending, each followed by
 * its negation. For example, standards [2, 1] yield 1, -1, 2, -2. ReadStandard removes the head of
 * the list and records its sign in IsNegative, and Completed turns true once the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORVAREN.Demarcate.VoltageBalanceScope
{
    class VoltageBalanceStatus
    {
        public VoltageBalanceStatus(List<float> standards)
        {
            m_Standards = new List<float>();
            // Sorts the caller's list in place before copying.
            standards.Sort();
            foreach (float f in standards)
            { 
                m_Standards.Add(f);
                m_Standards.Add(f * -1);
            }
        }


        public bool IsNegative
        {
            get { return m_negative; }
        }

        public bool Completed
        {
            get
            {
                if (m_Standards.Count < 1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Needs at least one remaining entry, so callers check Completed before reading.
        /// </summary>
        public float ReadStandard()
        {
            float result = m_Standards[0];
            if (result > 0)
            { 
                m_negative = false;
            }
            else if (result < 0)
            {
                m_negative = true;
            }
            else 
            {
                // For zero, the sign comes from the next entry; zero pairs with itself, so the
                // second zero counts as negative. A trailing zero counts as negative.
                m_negative = !(m_Standards.Count > 1 && m_Standards[1] > 0);
            }
            m_Standards.RemoveAt(0);

            return result;
        }

        private List<float> m_Standards;
        private bool m_negative = false;
    }
}
