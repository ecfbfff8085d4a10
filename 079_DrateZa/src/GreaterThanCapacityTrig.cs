/*
 * Capacity trigger that fires once the converted charge reaches or exceeds m_TrigCapacity; a value
 * exactly equal to the threshold, such as 5 against 5, counts.
 */
using DrateZa;

namespace DrateZa
{
    public class GreaterThanCapacityTrig : BaseCapacityTrig
    {
        #region 属性

        /// <summary>
        /// 触发类型
        /// </summary>
        public override TrigType TrigType { get { return TrigType.GreaterThanCapacity; } }

        #endregion

        #region 方法

        /// <summary>
        /// 判断是否触发
        /// </summary>
        /// <param name="val">电量的值</param>
        /// <returns>是否触发</returns>
        protected override bool IsTrig(float val)
        {
            return val >= m_TrigCapacity;
        }

        #endregion
    }
}
