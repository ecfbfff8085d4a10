/*
 * Generates staircase waveform values scaled by 1000. The factory picks a rising generator when
 * start is below end and a falling one otherwise. The base constructor fixes a middle step: its
 * value is 0 if start and end differ in sign, otherwise their mean times 0.99985, and its index
 * comes from CountHelper. Each step's height is the step size times a factor that alternates with
 * distance from the middle. Index 0 is rebuilt backwards from the middle, the middle index returns
 * the middle value, and every other index steps from the previous result, so values must be
 * requested in order starting at 0; all results are clamped between start and end times 1000.
 */
namespace DrateZa
{
    /// <summary>
    /// 阶梯波公式计算工厂
    /// </summary>
    internal class StaircaseAlgFactroy
    {
        public static StaircaseAlg CreateStaircaseAlg(float startValue, float endValue, float stepHeight)
        {
            StaircaseAlg alg = null;
            // Equal start and end values take the falling branch.
            if (startValue < endValue)
            {
                alg = new PositiveStaircaseAlg(startValue, endValue, stepHeight);
            }
            else
            {
                alg = new NegativeStaircaseAlg(startValue, endValue, stepHeight);
            }
            return alg;
        }
    }

    /// <summary>
    /// 阶梯波公式计算
    /// </summary>
    internal abstract class StaircaseAlg
    {
        /// <summary>
        /// 中间值系数
        /// </summary>
        private const float MiddleValueCoief = 0.99985f;

        private const float CoiefA = 0.981459f;
        private const float CoiefB = 1.0121301f;

        /// <summary>
        /// 系数值，转换成毫安或毫伏
        /// </summary>
        protected const int CoiefValue = 1000;

        protected float m_StartValue;
        protected float m_EndValue;

        /// <summary>
        /// 中间值的Index
        /// </summary>
        protected int m_MiddleIndex;

        //中间值
        protected float m_MiddleValue;

        //高度
        protected float m_StepHeight;


        public abstract float GetStaircaseValue(int index);

        public StaircaseAlg(float startValue, float endValue, float stepHeight)
        {
            m_StartValue = startValue;
            m_EndValue = endValue;
            m_StepHeight = stepHeight;

            //异号
            if (startValue * endValue < 0)
            {
                // When the range crosses zero, the middle is pinned to exactly 0.
                m_MiddleValue = 0;
                m_MiddleIndex = CountHelper.GetStaircaseLinearCount(startValue, m_MiddleValue, stepHeight) - 1;
            }
            else
            {
                //同号
                float tmp = (startValue + endValue) / 2;
                // The value is scaled down slightly, but the index is counted to the unscaled
                // mean; e.g. start 1 and end 3 give mean 2 and middle value 1.9997.
                m_MiddleValue = tmp * MiddleValueCoief;
                m_MiddleIndex = CountHelper.GetStaircaseLinearCount(startValue, tmp, stepHeight) - 1;
            }
        }

        protected float GetCoiefByIndex(int index)
        {
            //小于第0个的图形
            if (index < m_MiddleIndex)
            {
                int totalCount = m_MiddleIndex - index;
                // Distance from the middle modulo 5 picks the factor, the same way on both sides;
                // e.g. with middle 10, index 7 has distance 3 and gets CoiefB, while index 5 has
                // distance 5, remainder 0, and gets CoiefA.
                int interval = totalCount % 5;

                return GetCoiefByInterval(interval);
            }
            else if (index > m_MiddleIndex)
            {
                //大于第0个的图形
                int totalCount = index - m_MiddleIndex;
                int interval = totalCount % 5;

                return GetCoiefByInterval(interval);
            }
            else
            {
                // The middle step itself has factor 1.
                return 1;
            }
        }

        private static float GetCoiefByInterval(int interval)
        {
            switch (interval)
            {
                case 0:
                    return CoiefA;
                case 1:
                    return CoiefB;
                case 2:
                    return CoiefA;
                case 3:
                    return CoiefB;
                default:
                    // Only remainder 4 reaches default, since a positive distance modulo 5 is 0 to
                    // 4.
                    return CoiefB;
            }
        }

    }

    /// <summary>
    /// 上升阶梯
    /// </summary>
    internal class PositiveStaircaseAlg : StaircaseAlg
    {
        /// <summary>
        /// The previous returned value, which is the base of the next ordinary step; it starts at
        /// 0, so the first call should be for index 0 or the middle index.
        /// </summary>
        private float m_LastValue;


        public PositiveStaircaseAlg(float startValue, float endValue, float stepHeight)
            : base(startValue, endValue, stepHeight)
        {
            m_LastValue = 0;
        }

        public override float GetStaircaseValue(int index)
        {
            float result = 0;

            if (index == 0)
            {
                //初始值
                float total = m_MiddleValue * CoiefValue;
                // Works back from the middle to index 0, removing one weighted step per index;
                // e.g. middle index 2 and middle value 1.9997 give 1999.7 - CoiefB*h - CoiefA*h,
                // with m_StepHeight applied to values already multiplied by 1000.
                for (int i = m_MiddleIndex - 1; i >= 0; i--)
                {
                    total = total - GetCoiefByIndex(i) * m_StepHeight;
                }

                result = total;
            }
            else if (index == m_MiddleIndex)
            {
                //中间值
                result = m_MiddleValue * CoiefValue;
            }
            else
            {
                // Adds one weighted step to the previous result.
                result = m_LastValue + GetCoiefByIndex(index) * m_StepHeight;
            }

            //处理上下限
            if (result < m_StartValue * CoiefValue)
            {
                result = m_StartValue * CoiefValue;
            }
            if (result > m_EndValue * CoiefValue)
            {
                result = m_EndValue * CoiefValue;
            }

            // The clamped value is stored, so once the end is reached, later steps start from the
            // end and are clamped there again.
            m_LastValue = result;
            return result;
        }

    }

    /// <summary>
    /// 下降阶梯
    /// </summary>
    internal class NegativeStaircaseAlg : StaircaseAlg
    {
        private float m_LastValue;

        public NegativeStaircaseAlg(float startValue, float endValue, float stepHeight)
            : base(startValue, endValue, stepHeight)
        {
            m_LastValue = 0;
        }

        public override float GetStaircaseValue(int index)
        {
            float result = 0;

            if (index == 0)
            {
                //初始值
                float total = m_MiddleValue * CoiefValue;
                for (int i = m_MiddleIndex - 1; i >= 0; i--)
                {
                    // Mirrors the rising case: index 0 lies above the middle, so steps are added
                    // going back.
                    total = total + GetCoiefByIndex(i) * m_StepHeight;
                }
                result = total;
            }
            else if (index == m_MiddleIndex)
            {
                //中间值
                result = m_MiddleValue * CoiefValue;
            }
            else
            {
                result = m_LastValue - GetCoiefByIndex(index) * m_StepHeight;
            }

            //处理上下限
            if (result > m_StartValue * CoiefValue)
            {
                // For a falling staircase the start is the upper bound and the end is the lower
                // one.
                result = m_StartValue * CoiefValue;
            }
            if (result < m_EndValue * CoiefValue)
            {
                result = m_EndValue * CoiefValue;
            }
            m_LastValue = result;
            return result;
        }
    }

}
