/*
 * Fills each requested sample with one of five fixed offsets, 0, ±Val2 or ±Val4, chosen
 * independently and uniformly at random and multiplied by PotentiostaticAlg.Coief.
 */
using Algorithm;
using ObdeVio;

namespace DrateZa
{

    /// <summary>
    /// 恒电位6电压
    /// </summary>
    internal class Potentiostatic6 : PotentiostaticAlg
    {
        /// <summary>
        /// 第一个波动值,单位为V
        /// </summary>
        private const float Val1 = 0f;
        /// <summary>
        /// 第二个波动值,单位为V
        /// </summary>
        private const float Val2 = 0.0003814f;
        /// <summary>
        /// 第三个波动值,单位为V
        /// </summary>
        private const float Val3 = -0.0003814f;
        /// <summary>
        /// 第四个波动值,单位为V
        /// </summary>
        private const float Val4 = 0.0007629f;
        /// <summary>
        /// 第五个波动值,单位为V
        /// </summary>
        private const float Val5 = -0.0007629f;

        /// <summary>
        /// 随机因素
        /// </summary>
        private System.Random m_Random;

        public Potentiostatic6(float initVol)
            : base(initVol)
        {
            m_Random = new System.Random();
        }

        /// <summary>
        /// No state carries from one sample to the next, so there is nothing to reset.
        /// </summary>
        public override void Reset()
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstVol)
        {
            for (int i = offset; i < dataCount + offset; i++)
            {
                // Next(0, 5) returns 0 to 4; the final else therefore takes only 4, giving Val5.
                int val = m_Random.Next(0, 5);
                float addValue = 0;

                if (val == 0)
                {
                    addValue = Val1;
                }
                else if (val == 1)
                {
                    addValue = Val2;
                }
                else if (val == 2)
                {
                    addValue = Val3;
                }
                else if (val == 3)
                {
                    addValue = Val4;
                }
                else
                {
                    addValue = Val5;
                }

                // Each sample depends only on its own draw; entries outside offset to offset +
                // dataCount - 1 are left untouched.
                lstVol[i] = addValue * PotentiostaticAlg.Coief;

            }
        }


    }
}
