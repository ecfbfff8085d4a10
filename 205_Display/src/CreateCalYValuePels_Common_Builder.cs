/*
 * Chooses which Y-value pixel calculator a line uses, then fills it with that line's graph, scale,
 * area, pixel position, condition and coordinate data, plus the builder's middle data and window
 * handle.
 */
namespace Display
{
    public class CreateCalYValuePels_Common_Builder : ICreateCalYValuePels_Type_Builder
    {
        public override CalYValuePels CreateModel(BaseLineController singleline)
        {
            CalYValuePels model;
            // The checks run in order: VA test mode wins first, then detached lines or a shared Y
            // coordinate get the common calculator, and only otherwise is the Y-scale variant
            // chosen.
            if (MiddleData.m_bVATest)
            {
                model = new CalYValuePels_VA_Common();
            }
            else if (m_MiddleData.m_bLineDetach)
            {
                model = new CalYValuePels_Common();
            }
            else if (m_MiddleData.m_bSameYCoord)
            {
                model = new CalYValuePels_Common();
            }
            else
            {
                model = new CalYValuePels_YScale();
            }

            // Fields are set through the CalValuePels base type, so one block serves every variant
            // chosen above.
            CalValuePels values = model;
            values.m_Graph = singleline.GetGraphAttribute();
            values.m_Scale = singleline.GetCondition().m_Scale;
            values.m_LineArea = singleline.GetLineArea();
            values.m_MiddleData = m_MiddleData;
            values.m_PelsPosition = singleline.GetPelsPosition();
            values.m_Condition = singleline.GetCondition();
            values.m_LineCoordData = singleline.GetLineCoordData();
            values.m_hWnd = m_hWnd;
            return model;
        }
    }
}
