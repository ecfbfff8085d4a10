/*
 * Builds the X and Y baseline calculators for an X-Y trace; each is a fresh object given the line
 * controller's pixel position, line area and information, and the two methods do not depend on
 * each other.
 */
namespace Display
{
    // X-Y轨迹显示 CreateBaseLine_Type_Builder
    public class CreateXYBaseLine_XY_Builder : ICreateXYBaseLine_Builder
    {
        public override CalBaseLine CreateCalXBaseLine(BaseLineController singleline)
        {
            CalXBaseLine pBaseLine = new CalXBaseLine();
            if (true)
            {
                pBaseLine.m_PelsPosition = singleline.GetPelsPosition();
                if (true)
                {
                    pBaseLine.m_LineArea = singleline.GetLineArea();
                    pBaseLine.m_Information = singleline.GetInformation();
                }
            }

            return pBaseLine;
        }

        /// <summary>
        /// Y counterpart: a CalYBaseLine with the same three inputs as the X baseline.
        /// </summary>
        public override CalBaseLine CreateCalYBaseLine(BaseLineController singleline)
        {
            CalYBaseLine pBaseLine = new CalYBaseLine();
            pBaseLine.m_LineArea = singleline.GetLineArea();
            pBaseLine.m_Information = singleline.GetInformation();
            pBaseLine.m_PelsPosition = singleline.GetPelsPosition();

            return pBaseLine;
        }
    }
}
