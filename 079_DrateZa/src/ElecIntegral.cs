/*
 * Runs the base continuing integral over a block of samples and then adds a settable initial value
 * to each sample of that block; two static helpers turn per-second totals into per-hour ones.
 */
using Algorithm;

namespace DrateZa
{
    /// <summary>
    /// 电化学专用积分  实现积分函数加初值
    /// </summary>
    public class ElecIntegral : IntegralDiffFilter
    {
        private float m_InitValue;

        /// <summary>
        /// 设置初值
        /// </summary>
        /// <param name="initValue"></param>
        public void SetInitValue(float initValue)
        {
            // The value is kept until set again, so it is added in every later DealData call.
            m_InitValue = initValue;
        }

        /// <summary>
        /// 积分计算
        /// </summary>
        public void DealData(float[] pDataInput, int nDataCount, int nInputOffset)
        {
            base.ContinueIntegral(pDataInput, nDataCount, nInputOffset);

            // A null or empty array skips the offset step; the loop bound also stops at the array
            // end.
            if (pDataInput != null && pDataInput.Length > 0)
            {
                // The loop covers only the nDataCount values starting at nInputOffset.
                for (int i = nInputOffset; i < nInputOffset + nDataCount && i < pDataInput.Length; i++)
                {
                    pDataInput[i] += m_InitValue;
                }
            }
        }

        public static float Convert_MAS_To_MAH(float val)
        {
            // Divides by 3600, the seconds in an hour; e.g. 7200 gives 2.
            return val / 3600;
        }

        public static float Convert_WS_To_WH(float val)
        {
            return val / 3600;
        }
    }
}
