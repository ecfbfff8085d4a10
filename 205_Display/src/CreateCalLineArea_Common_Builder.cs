/*
 * Picks the line-area calculator for one line from the shared MiddleData flags. Detached lines get
 * a same-X, Bode or self area; other lines get a common area with either a shared or a per-line Y
 * scale. The result is then filled with the line controller's condition, graph attributes, line
 * area, pixel position and the window handle.
 */
namespace Display
{
    public class CreateCalLineArea_Common_Builder:ICreateCalLineArea_Type_Builder
    {
        public override CalLineArea CreateModel(BaseLineController singleline)
        {
            CalLineArea calLineArea = null;
            Condition condition = singleline.GetCondition();
            bool bLineDetach = m_MiddleData.m_bLineDetach;                    //线分离，一个线绘图区域分成两边平行画
            if (bLineDetach)
            {
                // In detached mode the same-X flag wins, and the Y signal type is read only when X
                // coordinates are not shared.
                if (m_MiddleData.m_bSameXCoord)
                {
                    calLineArea = new CalLineArea_SameX();
                    calLineArea.m_MiddleData = m_MiddleData;
                }
                else
                {
                    // Signal type 40 with rennelia values shown uses the Bode area, which puts the
                    // speed axis on the right.
                    if (condition.m_YSignalType == 40 && condition.IsBodeShowRenneliaValue()) //转速坐标轴在右侧显示
                    {
                        calLineArea = new CalLineArea_Bode();
                    }
                    else
                    {
                        calLineArea = new CalLineArea_Self();
                    }
                    calLineArea.m_MiddleData = m_MiddleData;
                }
            }
            else
            {
                // Without detachment the choice depends only on m_bSameYCoord; the signal type is
                // not checked.
                if (m_MiddleData.m_bSameYCoord)
                {
                    calLineArea = new CalCommonLineArea();
                }
                else
                {
                    calLineArea = new CalCommonLineArea_YScale();
                    calLineArea.m_MiddleData = m_MiddleData;
                }
            }
            calLineArea.m_Condition = singleline.GetCondition();
            calLineArea.m_GraphAttribute = singleline.GetGraphAttribute();
            calLineArea.m_LineArea = singleline.GetLineArea();
            calLineArea.m_PelsPosition = singleline.GetPelsPosition();                      //屏幕上绘图区的大小位置;
            // Set again after the branches so every result carries the builder's MiddleData,
            // including CalCommonLineArea, which got none above.
            calLineArea.m_MiddleData = m_MiddleData;
            calLineArea.m_hWnd = m_hWnd;
            return calLineArea;
        }
    }
}
