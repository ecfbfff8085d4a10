namespace Display
{
    // X-Y轨迹显示 CreateCalYGridPels_Type_Builder
    public class CreateCalYGridPels_XY_Builder : ICreateCalYGridPels_Type_Builder
    {
        /// <summary>
        /// Only LOG gets the logarithmic grid calculator; every other Y axis type falls back to the
        /// linear one.
        /// </summary>
        public override CalYGridPels CreateModel(BaseLineController singleline)
        {
            CalYGridPels pCalGridPels = null;
            if (singleline.GetCondition().m_nYType != AXIS_Y_TYPE.AXIS_YTYPE_LOG)
            {
                pCalGridPels = new CalYGridPels_Lin();
            }
            else
            {
                pCalGridPels = new CalYGridPels_Log();
            }

            // The grid calculator shares the line's information, area and pixel position objects
            // rather than building its own.
            pCalGridPels.m_Information = singleline.GetInformation();
            pCalGridPels.m_LineArea = singleline.GetLineArea();
            pCalGridPels.m_PelsPosition = singleline.GetPelsPosition();

            return pCalGridPels;
        }
    }
}
