/*
 * Keeps a filtered copy of the source signals under a group index, plus seven signal slots that
 * start null and are left for callers to assign. GetYBHSignal then gathers whichever slots are
 * set.
 */
using System.Collections.Generic;
using Algorithm;

namespace CommonReport.Pcb
{
    class YBHItem
    {
        public int m_GroupIndex;
        public List<Signal> m_lstSourceSignal;
        public Signal m_E1;
        public Signal m_E2;
        public Signal m_Q1;
        public Signal m_Q2;
        public Signal m_TMax;
        public Signal m_Angle;
        public Signal m_Diagonal;
        
        public YBHItem(int groupIndex, List<Signal> lstSource)
        {
            m_GroupIndex = groupIndex;
            // A new list is always built, so the field starts non-null and later changes to the
            // caller's list do not show here. Null entries are skipped, so a source of {a, null,
            // b} stores {a, b}.
            m_lstSourceSignal = new List<Signal>();
            if (lstSource != null && lstSource.Count > 0)
            {
                foreach (Signal signal in lstSource)
                {
                    if (signal != null)
                        m_lstSourceSignal.Add(signal);
                }
            }
            m_E1 = null;
            m_E2 = null;
            m_Q1 = null;
            m_Q2 = null;
            m_TMax = null;
            m_Angle = null;
            m_Diagonal = null;
        }

        /// <summary>
        /// Returns a fresh list of only the non-null slots, in the fixed order E1, E2, Q1, Q2,
        /// TMax, Angle, Diagonal. With just Q1 and Angle set, it returns those two in that order.
        /// </summary>
        public List<Signal> GetYBHSignal()
        {
            List<Signal> result = new List<Signal>();
            if (m_E1 != null)
                result.Add(m_E1);
            if (m_E2 != null)
                result.Add(m_E2);
            if (m_Q1 != null)
                result.Add(m_Q1);
            if (m_Q2 != null)
                result.Add(m_Q2);
            if (m_TMax != null)
                result.Add(m_TMax);
            if (m_Angle != null)
                result.Add(m_Angle);
            if (m_Diagonal != null)
                result.Add(m_Diagonal);
            return result;
        }
    }
}
