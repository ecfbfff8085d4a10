/*
 * Overwrites lstVol from offset for dataCount entries with values built from m_InitVol. The first
 * point after Reset is (m_InitVol − Val1) × Coief. Because Next(0, 2) returns only 0 or 1, each
 * later point is either the base itself (0) or the base plus one Val2 (1), then scaled by Coief.
 * The first-value flag spans calls, so Reset has to run before DealData.
 */
using System;

namespace DrateZa
{
    internal class Potentiostatic4 : PotentiostaticAlg
    {
        private const float Val1 = 0.0001854f;
        private const float Val2 = 0.0003814f;
        private bool m_IsFirstValue;
        private float m_FirstValue;
        private Random m_Random;

        public Potentiostatic4(float initVol)
            : base(initVol)
        {
            m_Random = new Random();
        }

        public override void Reset()
        {
            m_IsFirstValue = true;
            m_FirstValue = 0;
        }

        public override void DealData(int dataCount, int offset, ref float[] lstVol)
        {
            for (int i = offset; i < dataCount + offset; i++)
            {
                if (m_IsFirstValue)
                {
                    m_IsFirstValue = false;
                    m_FirstValue = m_InitVol - Val1;
                    lstVol[i] = m_FirstValue * Coief;
                }
                else
                {
                    int val = m_Random.Next(0, 2);

                    float tmp;
                    if (val % 2 == 0)
                    {
                        tmp = m_FirstValue - (val * Val2);
                    }
                    else
                    {
                        tmp = m_FirstValue + (val * Val2);
                    }
                    lstVol[i] = tmp * Coief;
                }
            }
        }
    }
}
