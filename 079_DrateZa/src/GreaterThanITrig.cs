/*
 * Current trigger that fires at the first sample greater than or equal to m_TrigI, so a sample of
 * 2 against a threshold of 2 triggers.
 */
using DrateZa;

namespace DrateZa
{
    public class GreaterThanITrig : BaseITrig
    {
        #region 属性

        /// <summary>
        /// 触发类型
        /// </summary>
        public override TrigType TrigType { get { return TrigType.GreaterThanI; } }

        #endregion

        #region 方法

        /// <summary>
        /// 判断是否触发
        /// </summary>
        /// <param name="val">电流的值</param>
        /// <returns>是否触发</returns>
        protected override bool IsTrig(float val)
        {
            return val >= m_TrigI;
        }

        #endregion
    }
}
