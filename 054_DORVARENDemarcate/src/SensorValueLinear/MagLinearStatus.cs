/*
 * Wraps one MeasureRange, keeping its Scope as Freq and a copy of its standard values as a list
 * that is used up. ReadStandard removes and returns either the first value or the first value
 * equal to a given one. Completed turns true once the list is empty, while StandardCount keeps the
 * count from construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORVAREN.Demarcate.SensorValueLinear
{
    class MagLinearStatus
    {
        public int Freq;
        private int _standardCount;

        private List<float> m_lstStandards = new List<float>();

        public MagLinearStatus(MeasureRange<int, float> range)
        {
            Freq = range.Scope;
            float tempStandard;

            foreach (float item in range.Standards)
            {
                tempStandard = Convert.ToSingle(item);
                m_lstStandards.Add(tempStandard);
            }

            // Captured once, so it stays the original count while ReadStandard shrinks the list.
            _standardCount = m_lstStandards.Count;
        }


        public int StandardCount
        {
            get { return _standardCount; }
        }

        public bool Completed
        {
            get
            { if (m_lstStandards.Count < 1 )return true; else return false; }
        }

        /// <summary>
        /// With bRefStandard it removes the first exact match. For example, for [1.5, 2, 2],
        /// ReadStandard(true, 2) returns 2 and leaves [1.5, 2]. If nothing matches, it returns 0
        /// and leaves the list as it is. Without bRefStandard it removes the head, which throws
        /// ArgumentOutOfRangeException once the list is empty.
        /// </summary>
        public float ReadStandard(bool bRefStandard, float _DefaultMag)
        {
            if (bRefStandard)
            {
                int nIndex      = -1;
                int nValueIndex = 0;
                foreach (float item in m_lstStandards)
                {
                    float temp = Convert.ToSingle(item);
                    if (temp == _DefaultMag)
                    {
                        nIndex = nValueIndex;
                        break;
                    }
                    nValueIndex++;
                }

                if (nIndex != -1)
                {
                    float nReturnValue = m_lstStandards[nIndex];
                    m_lstStandards.RemoveAt(nIndex);
                    return nReturnValue;
                }
            }
            else
            {
                float nReturnValue = m_lstStandards[0];
                m_lstStandards.RemoveAt(0);
                return nReturnValue;
            }
            
            return 0;
        }

    }
}
