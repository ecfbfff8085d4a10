
/*
 * Builds the Y-axis precision calculator for an XY line from its condition. The axis type and
 * scale type pick the class, and a fixed scale gets the _Fix variant. A created calculator is
 * given the line's information, scale and coordinate data before it is returned, and callers must
 * handle a null result.
 */
namespace Display
{
    public class CreateCalPrecisionLogY_XY_Builder : ICreateCalPrecisionLogY_Type_Builder
    {
        public override CalPrecisionLogY CreateModel(BaseLineController singleline)
        {
            SCALE_TYPE nYScaleType;
            CalPrecisionLogY calPrecisionLogY;

            // The scale type is read before the switch, but it only matters in the logarithmic
            // branch.
            nYScaleType = singleline.GetCondition().m_Scale.m_nYScaleType;
            calPrecisionLogY = null;

            // Only a logarithmic Y axis gets a calculator; every other Y axis type returns null.
            switch (singleline.GetCondition().m_nYType)
            {
                case AXIS_Y_TYPE.AXIS_YTYPE_LOG:
                    switch (nYScaleType)
                    {
                        // Fixed scale, for example a log axis with SCALE_TYPE_FIXED, yields
                        // CalPrecisionLogY_Fix; any other scale type falls to the plain
                        // CalPrecisionLogY.
                        case SCALE_TYPE.SCALE_TYPE_FIXED:
                            calPrecisionLogY = new CalPrecisionLogY_Fix();
                            break;

                        default:
                            calPrecisionLogY = new CalPrecisionLogY();
                            break;
                    }
                    break;

                default:
                    break;
            }

            // Wiring is skipped when no calculator was made, so a null result carries no state.
            if (calPrecisionLogY != null)
            {
                calPrecisionLogY.m_Information = singleline.GetInformation();
                calPrecisionLogY.m_Scale = singleline.GetCondition().m_Scale;
                calPrecisionLogY.m_LineCoordData = singleline.GetLineCoordData();
            }
            return calPrecisionLogY;
        }
    }
}
