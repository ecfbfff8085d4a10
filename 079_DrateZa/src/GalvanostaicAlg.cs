/*
 * Generates synthetic current samples around a fixed starting current, with one class per decade
 * of magnitude whose offset and jitter shrink with that decade. Every generator writes dataCount
 * values into the array from offset onward, replacing what was there. Alg1 and Alg2 pick each
 * sample independently. Alg3 to Alg9 compute a base value on the first sample after Reset and
 * jitter every later sample around that base, across calls, so Reset must run before the first
 * DealData. Each _Negative class runs its parent on the same magnitude and then flips the sign of
 * the written range.
 */
using System;

namespace DrateZa
{
    /// <summary>
    /// 恒流假波算法
    /// </summary>
    public abstract class GalvanostaicAlg
    {
        /// <summary>
        /// The magnitude the samples are built from. GalvanostaicAlgFactroy passes the absolute
        /// value, and the sign is produced by the _Negative subclasses.
        /// </summary>
        protected float m_InitCurrent;

        public GalvanostaicAlg(float initCurrent)
        {
            m_InitCurrent = initCurrent;
        }

        /// <summary>
        /// 重置为初始状态
        /// </summary>
        public abstract void Reset();
        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="dataCount">数据个数</param>
        /// <param name="offset">偏移</param>
        /// <param name="lstCurrent">电流</param>
        public abstract void DealData(int dataCount, int offset, ref float[] lstCurrent);

        /// <summary>
        /// 数组的值增加负1倍
        /// </summary>
        /// <param name="dataCount">数据个数</param>
        /// <param name="offset">偏移</param>
        /// <param name="lstCurrent">电流</param>
        protected static void MultiplyNegativeOne(int dataCount, int offset, ref float[] lstCurrent)
        {
            // Negates, in place, the same range DealData just wrote, from offset to offset +
            // dataCount - 1. The array must be at least offset + dataCount long, or an
            // IndexOutOfRangeException is thrown.
            for (int i = offset; i < dataCount + offset; ++i)
            {
                lstCurrent[i] *= -1;
            }
        }
    }

    /// <summary>
    /// 恒流假波算法1
    /// </summary>
    class GalvanostaicAlg1 : GalvanostaicAlg
    {
        /// <summary>
        /// Scale for the per-sample drop below the starting current.
        /// </summary>
        private const float Val1 = 0.0003814f;
        /// <summary>
        /// A per-instance generator, so each algorithm object draws its own sequence.
        /// </summary>
        private Random m_Random;

        public GalvanostaicAlg1(float initCurrent)
            : base(initCurrent)
        {
            m_Random = new Random();
        }

        /// <summary>
        /// Nothing to reset, because every sample is drawn independently of earlier ones.
        /// </summary>
        public override void Reset()
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            // Writes indices offset to offset + dataCount - 1. A dataCount of 0 or less writes
            // nothing.
            for (int i = offset; i < dataCount + offset; ++i)
            {
                // Next(0, 2) excludes the upper bound, so index is 0 or 1 with equal odds.
                int index = m_Random.Next(0, 2);
                float val;
                if (index == 0)
                {
                    val = 3.2f;
                }
                else
                {
                    val = 2.8f;
                }
                // With an initial current of 100, the sample is 100 - 3.2 * 0.0003814 ≈ 99.99878
                // or 100 - 2.8 * 0.0003814 ≈ 99.99893, always just below the start.
                lstCurrent[i] = m_InitCurrent - val * Val1;
            }
        }
    }

    /// <summary>
    /// 恒流假波算法1，负值
    /// </summary>
    class GalvanostaicAlg1_Negative : GalvanostaicAlg1
    {
        public GalvanostaicAlg1_Negative(float initCurrent)
            : base(initCurrent)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            // The base fills the range from the magnitude first, so negating afterwards mirrors
            // it. A start of -100 reaches here as 100 and ends as about -99.99878 or -99.99893.
            base.DealData(dataCount, offset, ref lstCurrent);
            GalvanostaicAlg.MultiplyNegativeOne(dataCount, offset, ref lstCurrent);
        }
    }

    /// <summary>
    /// 恒流假波算法2
    /// </summary>
    class GalvanostaicAlg2 : GalvanostaicAlg
    {
        private const float Val1 = 3.814e-05f;
        private Random m_Random;

        public GalvanostaicAlg2(float initCurrent)
            : base(initCurrent)
        {
            m_Random = new Random();
        }

        /// <summary>
        /// Stateless apart from the random generator, like GalvanostaicAlg1.
        /// </summary>
        public override void Reset()
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            for (int i = offset; i < dataCount + offset; ++i)
            {
                int index = m_Random.Next(0, 2);
                float val;
                if (index == 0)
                {
                    val = 3.2f;
                }
                else
                {
                    val = 2.8f;
                }
                // Same two-way choice as GalvanostaicAlg1 with a scale ten times smaller. A start
                // of 10 gives 10 - 1.22048e-4 ≈ 9.999878 or 10 - 1.06792e-4 ≈ 9.999893.
                lstCurrent[i] = m_InitCurrent - val * Val1;
            }
        }
    }

    /// <summary>
    /// 恒流假波算法2，负值
    /// </summary>
    class GalvanostaicAlg2_Negative : GalvanostaicAlg2
    {
        public GalvanostaicAlg2_Negative(float initCurrent)
            : base(initCurrent)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            // Negates after the base fills the range, so -10 ends as about -9.999878 or -9.999893.
            base.DealData(dataCount, offset, ref lstCurrent);
            GalvanostaicAlg.MultiplyNegativeOne(dataCount, offset, ref lstCurrent);
        }
    }

    /// <summary>
    /// 恒流假波算法3
    /// </summary>
    class GalvanostaicAlg3 : GalvanostaicAlg
    {
        /// <summary>
        /// Fixed drop from the starting current to the base value.
        /// </summary>
        private const float Val1 = 0.0014868f;
        /// <summary>
        /// Step size for the jitter around the base value.
        /// </summary>
        private const float Val2 = 3.814e-05f;

        /// <summary>
        /// True until the first sample after Reset is written. Only Reset sets it to true, so on a
        /// newly constructed object it starts false.
        /// </summary>
        private bool m_IsFirstValue;
        /// <summary>
        /// The base value for every later sample, kept across DealData calls.
        /// </summary>
        private float m_FirstValue;
        private Random m_Random;

        public GalvanostaicAlg3(float initCurrent)
            : base(initCurrent)
        {
            m_Random = new Random();
        }

        public override void Reset()
        {
            // Rearms the first-sample branch. The factory calls this before returning the object;
            // skipping it leaves m_IsFirstValue false, so every sample is built around a base of
            // 0.
            m_IsFirstValue = true;
            m_FirstValue = 0f;
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            // A call with dataCount 0 or less writes nothing and leaves the first-sample flag set
            // for the next call.
            for (int i = offset; i < dataCount + offset; ++i)
            {
                // Only the first sample after Reset gets the plain base value. Later calls keep
                // jittering around it instead of starting over.
                if (m_IsFirstValue)
                {
                    m_IsFirstValue = false;
                    m_FirstValue = m_InitCurrent - Val1;
                    lstCurrent[i] = m_FirstValue;
                }
                else
                {
                    // index is 0, 1 or 2, giving val -2, 0 or 2.
                    int index = m_Random.Next(0, 3);
                    float val;
                    if (index == 0)
                    {
                        val = -2f;
                    }
                    else if (index == 1)
                    {
                        val = 0f;
                    }
                    else
                    {
                        val = 2f;
                    }
                    // With a start of 1, the base is 1 - 0.0014868 = 0.9985132. Later samples are
                    // 0.9985132 + 7.628e-5 ≈ 0.9985895, 0.9985132 or 0.9984369. Because val is
                    // subtracted, -2 moves the sample up.
                    lstCurrent[i] = m_FirstValue - val * Val2;
                }
            }
        }
    }

    /// <summary>
    /// 恒流假波算法3，负值
    /// </summary>
    class GalvanostaicAlg3_Negative : GalvanostaicAlg3
    {
        public GalvanostaicAlg3_Negative(float initCurrent)
            : base(initCurrent)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            // Negation applies only to the range just written, and m_FirstValue stays positive.
            // Later calls therefore keep jittering around the magnitude before their own negation.
            base.DealData(dataCount, offset, ref lstCurrent);
            GalvanostaicAlg.MultiplyNegativeOne(dataCount, offset, ref lstCurrent);
        }
    }

    /// <summary>
    /// 恒流假波算法4
    /// </summary>
    class GalvanostaicAlg4 : GalvanostaicAlg
    {
        /// <summary>
        /// Drop from the start to the base for the 0.1 decade.
        /// </summary>
        private const float Val1 = 0.000155f;
        private const float Val2 = 3.814e-06f;

        private bool m_IsFirstValue;
        private float m_FirstValue;
        private Random m_Random;

        public GalvanostaicAlg4(float initCurrent)
            : base(initCurrent)
        {
            m_Random = new Random();
        }

        public override void Reset()
        {
            m_IsFirstValue = true;
            m_FirstValue = 0f;
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            for (int i = offset; i < dataCount + offset; ++i)
            {
                if (m_IsFirstValue)
                {
                    m_IsFirstValue = false;
                    // A start of 0.1 gives a base of 0.099845, and later samples move by 0 or
                    // ±7.628e-6 from it.
                    m_FirstValue = m_InitCurrent - Val1;
                    lstCurrent[i] = m_FirstValue;
                }
                else
                {
                    int index = m_Random.Next(0, 3);
                    float val;
                    if (index == 0)
                    {
                        val = -2f;
                    }
                    else if (index == 1)
                    {
                        val = 0f;
                    }
                    else
                    {
                        val = 2f;
                    }
                    lstCurrent[i] = m_FirstValue - val * Val2;
                }
            }
        }
    }

    /// <summary>
    /// 恒流假波算法4，负值
    /// </summary>
    class GalvanostaicAlg4_Negative : GalvanostaicAlg4
    {
        public GalvanostaicAlg4_Negative(float initCurrent)
            : base(initCurrent)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            base.DealData(dataCount, offset, ref lstCurrent);
            GalvanostaicAlg.MultiplyNegativeOne(dataCount, offset, ref lstCurrent);
        }
    }

    /// <summary>
    /// 恒流假波算法5
    /// </summary>
    class GalvanostaicAlg5 : GalvanostaicAlg
    {
        private const float Val1 = 1.55e-05f;
        private const float Val2 = 3.814e-07f;

        private bool m_IsFirstValue;
        private float m_FirstValue;
        private Random m_Random;

        public GalvanostaicAlg5(float initCurrent)
            : base(initCurrent)
        {
            m_Random = new Random();
        }

        public override void Reset()
        {
            m_IsFirstValue = true;
            m_FirstValue = 0f;
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            for (int i = offset; i < dataCount + offset; ++i)
            {
                if (m_IsFirstValue)
                {
                    m_IsFirstValue = false;
                    // A start of 0.01 gives 0.01 - 1.55e-5 = 0.0099845, with later steps of 0 or
                    // ±7.628e-7.
                    m_FirstValue = m_InitCurrent - Val1;
                    lstCurrent[i] = m_FirstValue;
                }
                else
                {
                    int index = m_Random.Next(0, 3);
                    float val;
                    if (index == 0)
                    {
                        val = -2f;
                    }
                    else if (index == 1)
                    {
                        val = 0f;
                    }
                    else
                    {
                        val = 2f;
                    }
                    lstCurrent[i] = m_FirstValue - val * Val2;
                }
            }
        }
    }

    /// <summary>
    /// 恒流假波算法5，负值
    /// </summary>
    class GalvanostaicAlg5_Negative : GalvanostaicAlg5
    {
        public GalvanostaicAlg5_Negative(float initCurrent)
            : base(initCurrent)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            base.DealData(dataCount, offset, ref lstCurrent);
            GalvanostaicAlg.MultiplyNegativeOne(dataCount, offset, ref lstCurrent);
        }
    }

    /// <summary>
    /// 恒流假波算法6
    /// </summary>
    class GalvanostaicAlg6 : GalvanostaicAlg
    {
        private const float Val1 = 1.55e-06f;
        private const float Val2 = 3.814e-08f;

        private bool m_IsFirstValue;
        private float m_FirstValue;
        private Random m_Random;

        public GalvanostaicAlg6(float initCurrent)
            : base(initCurrent)
        {
            m_Random = new Random();
        }

        public override void Reset()
        {
            m_IsFirstValue = true;
            m_FirstValue = 0f;
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            for (int i = offset; i < dataCount + offset; ++i)
            {
                if (m_IsFirstValue)
                {
                    m_IsFirstValue = false;
                    // A start of 0.001 gives a base of 0.00099845 and steps of 0 or ±7.628e-8.
                    m_FirstValue = m_InitCurrent - Val1;
                    lstCurrent[i] = m_FirstValue;
                }
                else
                {
                    int index = m_Random.Next(0, 3);
                    float val;
                    if (index == 0)
                    {
                        val = -2f;
                    }
                    else if (index == 1)
                    {
                        val = 0f;
                    }
                    else
                    {
                        val = 2f;
                    }
                    lstCurrent[i] = m_FirstValue - val * Val2;
                }
            }
        }
    }

    /// <summary>
    /// 恒流假波算法6，负值
    /// </summary>
    class GalvanostaicAlg6_Negative : GalvanostaicAlg6
    {
        public GalvanostaicAlg6_Negative(float initCurrent)
            : base(initCurrent)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            base.DealData(dataCount, offset, ref lstCurrent);
            GalvanostaicAlg.MultiplyNegativeOne(dataCount, offset, ref lstCurrent);
        }
    }

    /// <summary>
    /// 恒流假波算法7
    /// </summary>
    class GalvanostaicAlg7 : GalvanostaicAlg
    {
        private const float Val1 = 1.55e-07f;
        private const float Val2 = 3.814e-09f;

        private bool m_IsFirstValue;
        private float m_FirstValue;
        private Random m_Random;

        public GalvanostaicAlg7(float initCurrent)
            : base(initCurrent)
        {
            m_Random = new Random();
        }

        public override void Reset()
        {
            m_IsFirstValue = true;
            m_FirstValue = 0f;
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            for (int i = offset; i < dataCount + offset; ++i)
            {
                if (m_IsFirstValue)
                {
                    m_IsFirstValue = false;
                    // A start of 0.0001 gives a base of 0.000099845 and steps of 0 or ±7.628e-9.
                    m_FirstValue = m_InitCurrent - Val1;
                    lstCurrent[i] = m_FirstValue;
                }
                else
                {
                    int index = m_Random.Next(0, 3);
                    float val;
                    if (index == 0)
                    {
                        val = -2f;
                    }
                    else if (index == 1)
                    {
                        val = 0f;
                    }
                    else
                    {
                        val = 2f;
                    }
                    lstCurrent[i] = m_FirstValue - val * Val2;
                }
            }
        }
    }

    /// <summary>
    /// 恒流假波算法7，负值
    /// </summary>
    class GalvanostaicAlg7_Negative : GalvanostaicAlg7
    {
        public GalvanostaicAlg7_Negative(float initCurrent)
            : base(initCurrent)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            base.DealData(dataCount, offset, ref lstCurrent);
            GalvanostaicAlg.MultiplyNegativeOne(dataCount, offset, ref lstCurrent);
        }
    }

    /// <summary>
    /// 恒流假波算法8
    /// </summary>
    class GalvanostaicAlg8 : GalvanostaicAlg
    {
        /// <summary>
        /// The drop is smaller relative to the decade than in the classes above. A start of 1e-5
        /// gives a base of 9.9584e-6.
        /// </summary>
        private const float Val1 = 4.16e-08f;
        /// <summary>
        /// Same step as GalvanostaicAlg7, although the decade is ten times smaller.
        /// </summary>
        private const float Val2 = 3.814e-09f;

        private bool m_IsFirstValue;
        private float m_FirstValue;
        private Random m_Random;

        public GalvanostaicAlg8(float initCurrent)
            : base(initCurrent)
        {
            m_Random = new Random();
        }

        public override void Reset()
        {
            m_IsFirstValue = true;
            m_FirstValue = 0f;
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            for (int i = offset; i < dataCount + offset; ++i)
            {
                if (m_IsFirstValue)
                {
                    m_IsFirstValue = false;
                    m_FirstValue = m_InitCurrent - Val1;
                    lstCurrent[i] = m_FirstValue;
                }
                else
                {
                    // Four equally likely choices, -4, -2, 0 and 2, so samples move by +1.5256e-8,
                    // +7.628e-9, 0 or -7.628e-9. The choices average out to +3.814e-9 above the
                    // base rather than to the base itself.
                    int index = m_Random.Next(0, 4);
                    float val;
                    if (index == 0)
                    {
                        val = -4f;
                    }
                    else if (index == 1)
                    {
                        val = -2f;
                    }
                    else if (index == 2)
                    {
                        val = 0f;
                    }
                    else
                    {
                        val = 2f;
                    }
                    lstCurrent[i] = m_FirstValue - val * Val2;
                }
            }
        }
    }

    /// <summary>
    /// 恒流假波算法8，负值
    /// </summary>
    class GalvanostaicAlg8_Negative : GalvanostaicAlg8
    {
        public GalvanostaicAlg8_Negative(float initCurrent)
            : base(initCurrent)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            base.DealData(dataCount, offset, ref lstCurrent);
            GalvanostaicAlg.MultiplyNegativeOne(dataCount, offset, ref lstCurrent);
        }
    }

    /// <summary>
    /// 恒流假波算法9
    /// </summary>
    class GalvanostaicAlg9 : GalvanostaicAlg
    {
        /// <summary>
        /// A start of 1e-6 gives a base of 1e-6 - 1.03e-8 = 9.897e-7.
        /// </summary>
        private const float Val1 = 1.03e-08f;
        private const float Val2 = 3.814e-10f;

        private bool m_IsFirstValue;
        private float m_FirstValue;
        private Random m_Random;

        public GalvanostaicAlg9(float initCurrent)
            : base(initCurrent)
        {
            m_Random = new Random();
        }

        public override void Reset()
        {
            m_IsFirstValue = true;
            m_FirstValue = 0f;
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            for (int i = offset; i < dataCount + offset; ++i)
            {
                if (m_IsFirstValue)
                {
                    m_IsFirstValue = false;
                    m_FirstValue = m_InitCurrent - Val1;
                    lstCurrent[i] = m_FirstValue;
                }
                else
                {
                    // Nine equally likely choices: 0, ±4, ±8, ±16 and ±20. The sample therefore
                    // moves by at most 20 * 3.814e-10 = 7.628e-9 either way from the base.
                    int index = m_Random.Next(0, 9);
                    float val;
                    if (index == 0)
                    {
                        val = -20f;
                    }
                    else if (index == 1)
                    {
                        val = -16f;
                    }
                    else if (index == 2)
                    {
                        val = -8f;
                    }
                    else if (index == 3)
                    {
                        val = -4f;
                    }
                    else if (index == 4)
                    {
                        val = 0f;
                    }
                    else if (index == 5)
                    {
                        val = 20f;
                    }
                    else if (index == 6)
                    {
                        val = 16f;
                    }
                    else if (index == 7)
                    {
                        val = 8f;
                    }
                    else
                    {
                        val = 4f;
                    }
                    lstCurrent[i] = m_FirstValue - val * Val2;
                }
            }
        }
    }

    /// <summary>
    /// 恒流假波算法9，负值
    /// </summary>
    class GalvanostaicAlg9_Negative : GalvanostaicAlg9
    {
        public GalvanostaicAlg9_Negative(float initCurrent)
            : base(initCurrent)
        {
        }

        public override void DealData(int dataCount, int offset, ref float[] lstCurrent)
        {
            // As in the other _Negative classes, the base works on the magnitude, and the sign is
            // flipped afterwards over the same range.
            base.DealData(dataCount, offset, ref lstCurrent);
            GalvanostaicAlg.MultiplyNegativeOne(dataCount, offset, ref lstCurrent);
        }
    }
}
