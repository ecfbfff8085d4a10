/*
 * Creates the X-axis coordinate calculator for one line: a new CalXCoordData receives the line's
 * origin data condition settings, its coordinate data and this builder's chart, and is returned
 * with no further setup.
 */
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 通用工厂，Y轴属性类型，暂不处理标题2
    /// </summary>
    public class CreateCalCoordData_XCommon_Builder : ICreateCalCoordData_XType_Builder
    {
        /// <summary>
        /// 根据Y轴属性类型创建目标模型
        /// </summary>
        /// <param name="singleline"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CalCoordData CreateModel(BaseLineController singleline)
        {
            CalCoordData calcoorx = new CalXCoordData();

            // The axis condition copied here is the Y-axis one from the origin data condition.
            calcoorx.m_AxisDataCondition = singleline.GetOriginDataCondition().m_YAxisDataCondition;
            calcoorx.m_Chat = m_Chat;
            calcoorx.m_Position = singleline.GetOriginDataCondition().m_Position;
            calcoorx.m_LineCoordData = singleline.GetLineCoordData();

            return calcoorx;
        }
    }
}
