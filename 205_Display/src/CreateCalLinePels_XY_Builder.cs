/*
 * Builds a CalCommonLinePels for an X-Y trace from the line controller's condition, pixel
 * calculators, pixel position, area and coordinate data, with delta mode turned off.
 */
namespace Display
{
    // X-Y轨迹显示 CreateCalLinePels_Type_Builder
    public class CreateCalLinePels_XY_Builder : ICreateCalLinePels_Type_Builder
    {
        public override CalLinePels CreateModel(BaseLineController singleline)
        {
            CalLinePels pLinePels = null;
            pLinePels = new CalCommonLinePels();
            pLinePels.m_bUseDelta = false;
            pLinePels.m_Condition = singleline.GetCondition();
            pLinePels.m_CalXPels = singleline.GetCalXPels();
            pLinePels.m_CalYPels = singleline.GetCalYPels();

            pLinePels.m_PelsPosition = singleline.GetPelsPosition();
            pLinePels.m_LineArea = singleline.GetLineArea();

            pLinePels.m_LineCoordData = singleline.GetLineCoordData();

            // Middle data comes from the builder itself, not from the line controller.
            pLinePels.m_MiddleData = m_MiddleData;

            return pLinePels;
        }
    }
}
