/*
 * Creates a DrawGridY_Common Y-grid drawer for a line when m_MiddleData marks lines as detached or
 * the line is the active one, and otherwise returns null. A drawer that is created receives the
 * line's graph attribute, pixel position and area.
 */
namespace Display
{
    /// <summary>
    /// 解释：
    /// 名称：ICreateDrawYGrid_Builder
    /// 接口说明：创建坐标网格接口类。
    /// Time:2012年12月23日
    /// </summary>
    public class CreateDrawYGrid_XY_Builder : ICreateDrawYGrid_Builder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CreateDrawYGrid_XY_Builder()
        {
            
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override DrawGridY CreateModel(BaseLineController line)
        {
            DrawGridY drawYGrid=null;
            // Both branches build the same type and differ only in the test. In detached mode
            // every line gets a grid, while in attached mode only the active line does.
            if (m_MiddleData.m_bLineDetach)
            {
                drawYGrid = new DrawGridY_Common();
            }
            else if (line.GetCondition().m_bActiveLine)
            {
                //线段XY
                drawYGrid = new DrawGridY_Common();
            }
            // This block is skipped when neither test passed, which leaves null as the result.
            if (drawYGrid!=null)
            {
                drawYGrid.m_Graph = line.GetGraphAttribute();
                drawYGrid.m_PelsPosition = line.GetPelsPosition();
                drawYGrid.m_SingleLineArea = line.GetLineArea();
            }

            return drawYGrid;
        }

    }
}
