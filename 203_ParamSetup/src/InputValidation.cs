/*
 * Validates text as a whole number in the inclusive range Min to Max, so an empty string counts as
 * 0 and any parse or cast failure becomes a failed result rather than an exception.
 */
using System;
using System.Windows.Controls;

namespace ParamSetup
{
    using System.Windows.Controls;

    /// <summary>
    /// 输入验证
    /// </summary>
    public class InputValidation : ValidationRule
    {
        /// <summary>
        /// Both bounds default to 0, so until Min and Max are set only 0 passes.
        /// </summary>
        private int min;
        private int max;
        /// <summary>
        /// 范围最小值
        /// </summary>
        public int Min
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
            }
        }
        /// <summary>
        /// 范围最大值
        /// </summary>
        public int Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
            }
        }
        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            Int32 intValue;

            try
            {
                // A null or non-string value throws here and lands in the catch, which returns an
                // invalid result carrying the exception message.
                if (((string)value).Length > 0)
                {
                    intValue = Int32.Parse((String)value);
                }
                else intValue = 0;
            }
            catch (Exception e)
            {
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }

            // Both ends are allowed: with Min 1 and Max 10, "10" passes, while "" becomes 0 and
            // fails.
            if ((intValue < min) || (intValue > max))
            {
                return new ValidationResult(false, null);
            }
            return new ValidationResult(true, null);
        }
    }
}
