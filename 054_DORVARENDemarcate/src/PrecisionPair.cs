/*
 * Stores an optional lower and upper limit, using float.MinValue and float.MaxValue to mean a side
 * has no limit; Validate reports whether either side is set, and Check tests a value against the
 * sides that are set, inclusively.
 */
using System;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 精度项
    /// </summary>
    public class PrecisionPair
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PrecisionPair()
        {
            Lower = float.MinValue;
            Upper = float.MaxValue;
        }

        /// <summary>
        /// 下限
        /// </summary>
        public float Lower { get; set; }
        /// <summary>
        /// 上限 
        /// </summary>
        public float Upper { get; set; }

        /// <summary>
        /// 有效性
        /// </summary>
        public bool Validate
        {
            get
            {
                // True once either side leaves its sentinel; e.g. Lower 0 with Upper unset gives
                // true.
                return Math.Abs(Lower - float.MinValue) >= 1e-05 ||
                       Math.Abs(Upper - float.MaxValue) >= 1e-05;
            }
        }

        /// <summary>
        /// 检查数据是否正确
        /// </summary>
        /// <param name="measureValue"></param>
        /// <returns></returns>
        public bool Check(float measureValue)
        {
            // Both set: the range is inclusive, so with Lower 1 and Upper 5 a value of 5 passes
            // and 5.1 fails.
            if (float.MinValue != Lower && float.MaxValue != Upper)
            {
                if (measureValue < Lower || measureValue > Upper)
                {
                    return false;
                }
                return true;
            }
            // With Lower unset only Upper is tested, so when both are unset any finite value
            // passes.
            if (float.MinValue == Lower)
            {
                if (measureValue > Upper)
                {
                    return false;
                }
                return true;
            }
            else
            {
                // Only Upper is unset here, so just the lower limit applies.
                if (measureValue < Lower)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
