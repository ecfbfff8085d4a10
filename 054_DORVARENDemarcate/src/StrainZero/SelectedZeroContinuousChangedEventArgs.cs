/*
 * Event data carrying a continuous count that defaults to 2 and, unlike
 * StrainZeroParameter.Continuous, accepts any value.
 */
using System;

namespace DORVAREN.Demarcate.StrainZero
{
    class SelectedZeroContinuousChangedEventArgs : EventArgs
    {
        private int m_nContinuous = 2;
        public int Continuous
        {
            get
            {
                return m_nContinuous;
            }
            set
            {
                m_nContinuous = value;
            }
        }
    }
}
