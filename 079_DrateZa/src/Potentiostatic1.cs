/*
 * Overwrites lstVol from offset for dataCount entries with values built from m_InitVol, ignoring
 * what the array held. The first point after Reset is (m_InitVol − Val1) × Coief, and every later
 * point subtracts 0, 1 or 2 times Val2, picked by Random, from that base before scaling. The
 * first-value flag spans calls, so Reset must run before DealData for the base to be computed.
 */
using System;

namespace DrateZa
{
    internal class Potentiostatic1 : PotentiostaticAlg
    {
        private const float Val1 = 0.00211489f;
        private const float Val2 = 0.0038147f;
        private bool m_IsFirstValue;
        private float m_FirstValue;
        private Random m_Random;

        public Potentiostatic1(float initVol)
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
                    int val = m_Random.Next(0, 3);
                    float tmp = m_FirstValue - (val * Val2);
                    lstVol[i] = tmp * Coief;
                }
            }
        }
    }
}
