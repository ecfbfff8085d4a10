/*
 * Adds an integer standard value to the demarcation event handler base, which the
 * frequency-response handlers use to hold the current test input frequency.
 */
namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 使用整数值切换输入源进行标定的基类
    /// </summary>
    public abstract class AIntVoltageDemarcateEventHandler : ADemarcateEventHandler
    {
        private int m_standardValue;

        /// <summary>
        /// 源的值
        /// </summary>
        public int DemarcatingStandardValue
        {
            get
            {
                return m_standardValue;
            }
            set
            {
                m_standardValue = value;
            }
        }
    }
}
