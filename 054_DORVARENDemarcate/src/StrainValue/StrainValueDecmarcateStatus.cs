/*
 * Turns a strain measure range into an ordered list of standard values and hands them out one per
 * ReadStandard call. The constructor builds the whole sequence. ReadStandard consumes it from the
 * front while updating the current index and sign, and Completed reports when nothing is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORVAREN.Demarcate.StrainValue
{
    internal class StrainValueDecmarcateStatus
    {
        public StrainValueDecmarcateStatus(MeasureRange<StrainRangeValue, int> range, bool allowReversedDemarcating)
        {
            Scope = range.Scope.ScopeVal;
            // Every sequence starts at zero, and zeros inside Standards are skipped, so this stays
            // the only leading zero.
            m_Standards.Add(0);
            // The caller's list is sorted in place, so range.Standards stays ascending afterwards
            // and its last element is the largest.
            range.Standards.Sort();
            foreach (int std in range.Standards)
            {
                if (std != 0)
                    m_Standards.Add(std);
            }

            // For standards {0,100,200}, reversal gives [0,100,200,0,-100,-200] and the descending
            // walk gives [0,100,200,100,0]. For {100}, the walk adds nothing and a final 0 is
            // appended, giving [0,100,0].
            if (allowReversedDemarcating)
            {
                m_Standards.Add(0);
                foreach (int std in range.Standards)
                {
                    if (std != 0)
                        m_Standards.Add(std * -1);
                }
            }
            else
            {
                for (int i = range.Standards.Count - 2;i>=0; i--)
                {
                    m_Standards.Add(range.Standards[i]);
                }

                if (m_Standards[m_Standards.Count - 1] != 0)
                {
                    m_Standards.Add(0);
                }
            }

            _standardCount = m_Standards.Count;
            _currentStandardIndex = -1;
            // range.Standards must hold at least one value, or this index is out of range.
            MaxStandardValue = range.Standards[range.Standards.Count - 1];
        }

        public int StandardCount
        {
            get { return _standardCount; }
        }

        public int CurrentStandardIndex
        {
            get { return _currentStandardIndex; }
        }

        public int Scope;

        public int MaxStandardValue;

        private int _standardCount;
      

        public bool IsNegative
        {
            get { return m_negative; }
        }

        public bool Completed
        {
            get { return this.m_Standards.Count < 1; }
        }  

        public int ReadStandard()
        {
            // Calling this once Completed is true throws, because the list is empty.
            int res = m_Standards[0];
            if (res > 0)
            {
                this.m_negative = false;
            }
            else if (res < 0)
            {
                this.m_negative = true;
            }
            else
            {
                // A zero counts as negative only when the next value is zero or below, such as the
                // middle 0 before -100. A trailing zero counts as positive.
                this.m_negative = (m_Standards.Count > 1 && (m_Standards[1] <= 0));
            }
            m_Standards.RemoveAt(0);
            // This is the zero-based position of the value just returned: with 5 values, the first
            // read gives 5-4-1=0.
            _currentStandardIndex = _standardCount - m_Standards.Count - 1;
            return res;
        }

           #region Private 成员

        List<int> m_Standards = new List<int>();

        private int _currentStandardIndex = -1;
 
        #endregion

        private bool m_negative;
    }
}
