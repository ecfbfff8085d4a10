/*
 * Keeps up to five readings for one set, each with a flag saying whether it has been measured.
 * Every change of a reading, a reset or a new judge value reruns CalValue. CalValue averages and
 * takes the maximum over measured slots only, and marks the set eligible when that maximum is
 * below the judge value. ChnData holds three of these per channel, selected by its status index.
 */
namespace ViewControl
{
    /// <summary>
    /// 检测数据
    /// </summary>
    public class DetectData
    {
        /// <summary>
        /// 测试数据的数组
        /// </summary>
        private double[] m_fltValue;
        /// <summary>
        /// 平均值
        /// </summary>
        public double m_fltAverageValue;
        /// <summary>
        /// 最大值
        /// </summary>
        public double m_fltMaxValue;
        /// <summary>
        /// 判定值
        /// </summary>
        private double m_fltJudgeValue;
        /// <summary>
        /// 是否合格
        /// </summary>
        public bool m_bEligibility;
        /// <summary>
        /// 是否测量标志
        /// </summary>
        private bool[] m_bMeasure;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DetectData()
        {
            // Five slots per set; readings and flags share the same index.
            m_fltValue = new double[5];
            m_bMeasure = new bool[5];
        }

        /// <summary>
        /// 是否测量
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public bool IsMeasure(int nIndex)
        {
            // Only the upper bound is checked, so a negative index throws.
            if (nIndex >= m_bMeasure.Length)
            {
                return false;
            }

            return m_bMeasure[nIndex];
        }

        /// <summary>
        /// 取得值
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public double GetValue(int nIndex)
        {
            // No bounds check here: an index outside 0–4 throws IndexOutOfRangeException.
            return m_fltValue[nIndex];
        }

        /// <summary>
        /// 是否有测试的
        /// </summary>
        /// <returns></returns>
        public bool IsMeasure()
        {
            for (int i = 0; i < m_bMeasure.Length; i++)
            {
                // One measured slot is enough to count the set as tested.
                if (true == m_bMeasure[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="nIndex"></param>
        public bool ResetValue(int nIndex)
        {
            if (nIndex >= m_fltValue.Length)
            {
                return false;
            }

            // Clearing the flag removes the slot from the average and maximum on recalculation,
            // not just zeroing its value.
            m_fltValue[nIndex] = 0.0;
            m_bMeasure[nIndex] = false;
            CalValue();
            return true;
        }

        /// <summary>
        /// 改变值
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="fltValue"></param>
        public bool ChangeValue(int nIndex, double fltValue)
        {
            if (nIndex >= m_fltValue.Length)
            {
                return false;
            }

            // Setting the flag makes even a 0.0 reading count in the average.
            m_fltValue[nIndex] = fltValue;
            m_bMeasure[nIndex] = true;
            CalValue();
            return true;
        }

        /// <summary>
        /// 修改判定值
        /// </summary>
        /// <param name="dbJudgeValue"></param>
        public void ChangeJudgeValue(double dbJudgeValue)
        {
            // 保存
            m_fltJudgeValue = dbJudgeValue;
            // 重新计算结果
            CalValue();
        }

        /// <summary>
        /// 计算值
        /// </summary>
        protected void CalValue()
        {
            int nCount;
            bool bHasMeasure;
            double fltValue, fltMaxValue;

            // 计算
            bHasMeasure = false;
            // Example: slots 0 and 2 measured with 30 and 45. Count is 2 and the sum is 75, giving
            // an average of 37.5 and a maximum of 45. With a judge value of 40, 45 ≥ 40 marks the
            // set ineligible.
            fltMaxValue = 0.0;
            fltValue = 0.0;
            nCount = 0;
            for (int i = 0; i < m_fltValue.Length; i++)
            {
                // 只有测量的值才参与计算
                if (false == m_bMeasure[i])
                {
                    continue;
                }

                // 保存实际测量到的数据数
                nCount++;

                // 算总和
                fltValue += m_fltValue[i];
                // The first measured value seeds the maximum, so all-negative readings give a true
                // maximum instead of 0.
                if (false == bHasMeasure)
                {
                    fltMaxValue = m_fltValue[i];
                }

                // 保存最大值
                if (m_fltValue[i] > fltMaxValue)
                {
                    fltMaxValue = m_fltValue[i];
                }

                // 已有开始累加的标志
                bHasMeasure = true;
            }

            // 未检测到数据，不计算
            if (false == bHasMeasure)
            {
                // With no measured slots, the average, maximum and eligibility keep their results
                // from the last computation.
                return;
            }

            // 计算平均值
            m_fltAverageValue = fltValue / nCount;

            // 保存最大值
            m_fltMaxValue = fltMaxValue;

            // 判断合格性
            if (m_fltMaxValue >= m_fltJudgeValue)
            {
                // 不合格
                m_bEligibility = false;
            }
            else
            {
                // 合格
                m_bEligibility = true;
            }
        }
    }
}
