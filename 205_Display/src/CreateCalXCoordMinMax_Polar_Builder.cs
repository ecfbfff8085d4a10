/*
 * Builds the X-axis min/max calculator for a polar line. It reads the line's condition and picks a
 * calculator by X scale type. It then gives the calculator the line's origin-data condition,
 * scale, condition and coordinate data, plus the builder's own middle data.
 */
namespace Display
{
    public class CreateCalXCoordMinMax_Polar_Builder : ICreateCalXCoordMinMax_Type_Builder
    {
        public override GetCoordMinMax CreateModel(BaseLineController singleline)
        {
            // GetInformation is called before any getter, so the condition and data read below
            // come after it.
            singleline.GetInformation();
            GetCoordMinMax g = null;
            Condition o = singleline.GetCondition();
            SCALE_TYPE coordType = o.m_Scale.m_nXScaleType;
            // Fixed, auto and every other scale type all create CalXCoordMinMax_Polar_Auto, so the
            // result does not depend on the scale type.
            switch (coordType)
            {
                case SCALE_TYPE.SCALE_TYPE_FIXED:
                    {
                        g = new CalXCoordMinMax_Polar_Auto();
                        break;
                    }
                case SCALE_TYPE.SCALE_TYPE_AUTO:
                    {
                        g = new CalXCoordMinMax_Polar_Auto();
                        break;
                    }
                default:
                    {
                        g = new CalXCoordMinMax_Polar_Auto();
                        break;
                    }
            }
            g.m_OriginDataCondition = singleline.GetOriginDataCondition();
            g.m_MiddleData = m_MiddleData;
            g.m_Scale = o.m_Scale;
            g.m_Condition = singleline.GetCondition();
            g.m_LineCoordData = singleline.GetLineCoordData();
            return g;
        }
    }

}
