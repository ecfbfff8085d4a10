/*
 * Voltage trigger that fires at the first sample less than or equal to m_TrigE, so a sample of 0.5
 * against a threshold of 0.5 triggers.
 */
using DrateZa;

namespace DrateZa
{
    public class SmallerThanETrig : BaseETrig
    {
        #region 属性

        /// <summary>
        /// 触发类型
        /// </summary>
        public override TrigType TrigType { get { return TrigType.SmallerThanE; } }

        #endregion

        #region 方法

        /// <summary>
        /// 判断是否触发
        /// </summary>
        /// <param name="val">e的值</param>
        /// <returns>是否触发</returns>
        protected override bool IsTrig(float val)
        {
            return val <= m_TrigE;
        }

        #endregion
    }
}
