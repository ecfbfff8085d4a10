/*
 * Builds a Y-axis coordinate scale for one line controller, but only when lines are detached or
 * that line is active; otherwise it returns null.
 */
namespace Display
{
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 概      要：坐标轴建造者
    /// </summary>
    public class CreateDrawYCoordScale_Common_Builder : ICreateDrawYCoordScale_Builder
    {
        /// <summary>
        /// 建造者函数，返回具体产品
        /// </summary>
        /// <param name="singleline"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DrawCoordScaleBase CreateModel(BaseLineController singleline)
        {
            // If neither flag is set, no scale is built and callers receive null, so they must
            // handle it.
            if (m_MiddleData.m_bLineDetach || singleline.GetCondition().m_bActiveLine)
            {
                DrawCoordScaleY scale = new DrawCoordScaleY();
                // The graph attribute, pixel position and line area all come from the same
                // controller.
                scale.m_Graph = singleline.GetGraphAttribute();
                scale.m_PelsPosition = singleline.GetPelsPosition();
                scale.m_SingleLineArea = singleline.GetLineArea();
                return scale;
            }

            return null;
        }
    }
}
