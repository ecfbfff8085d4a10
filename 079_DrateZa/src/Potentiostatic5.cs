/*
 * Produces simulated potentiostatic samples near a fixed level: after Reset, the first sample is
 * initVol minus Val1, and every later one is either that same value or that value plus Val2,
 * picked at random. Each sample is multiplied by PotentiostaticAlg.Coief. Potentiostatic5_Negative
 * runs the same generation and then passes the written range to MultiplyNegativeOne.
 */
using Algorithm;
using ObdeVio;

namespace DrateZa
{
    /// <summary>
    /// 恒电位5，用于容量一致性，随机波动，不能为负数
    /// </summary>
    internal class Potentiostatic5 : PotentiostaticAlg
    {
        /// <summary>
        /// 波动值,单位为V
        /// </summary>
        private const float Val1 = 0.0000798f;
        /// <summary>
        /// Size of the random upward step added to the first value.
        /// </summary>
        private const float Val2 = 0.0003814f;

        /// <summary>
        /// 是否初次值
        /// </summary>
        private bool m_IsFirstValue;

        /// <summary>
        /// 第一次值，单位是V
        /// </summary>
        private float m_FirstValue;

        /// <summary>
        /// 随机因素
        /// </summary>
        private System.Random m_Random;

        /// <summary>
        /// m_IsFirstValue starts false, so Reset must be called before the first DealData;
        /// otherwise the first-value branch never runs and samples are built on 0.
        /// </summary>
        public Potentiostatic5(float initVol)
            : base(initVol)
        {
            m_Random = new System.Random();
        }


        public override void Reset()
        {
            m_IsFirstValue = true;
            m_FirstValue = 0;
        }

        public override void DealData(int dataCount, int offset, ref float[] lstVol)
        {
            // Writes dataCount entries from offset, so lstVol must be at least offset + dataCount
            // long; the first value carries over between calls until the next Reset.
            for (int i = offset; i < dataCount + offset; i++)
            {
                if (m_IsFirstValue)
                {
                    m_IsFirstValue = false;
                    m_FirstValue = m_InitVol - Val1;
                    lstVol[i] = m_FirstValue * PotentiostaticAlg.Coief;
                }
                else
                {
                    // Next(0, 2) returns 0 or 1, so the even branch subtracts nothing and the odd
                    // branch adds one Val2; e.g. initVol 1.0 gives 0.9999202 first, then 0.9999202
                    // or 1.0003016 before scaling.
                    int val = m_Random.Next(0, 2);
                    float addValue = 0;
                    if (val % 2 == 0)
                    {
                        addValue = m_FirstValue - val * Val2;
                    }
                    else
                    {
                        addValue = m_FirstValue + val * Val2;
                    }
                    lstVol[i] = addValue * PotentiostaticAlg.Coief;
                }

            }
        }

    }

    /// <summary>
    /// 恒电位5，用于容量一致性，随机波动，负数
    /// </summary>
    internal class Potentiostatic5_Negative : Potentiostatic5
    {
        public Potentiostatic5_Negative(float initVol)
            : base(initVol)
        { }

        public override void DealData(int dataCount, int offset, ref float[] lstVol)
        {
            // The base fills the range first, then MultiplyNegativeOne is applied to that same
            // range.
            base.DealData(dataCount, offset, ref lstVol);

            PotentiostaticAlg.MultiplyNegativeOne(dataCount, offset, ref lstVol);
        }
    }

}
