/*
 * Builds the Y-axis scale calculator for one line and fills it with that line's pixel position,
 * area and information.
 */
namespace Display
{
    public class CreateCalYScalePels_XY_Builder : ICreateCalYScalePels_Type_Builder
    {
        public override CalYScalePels CreateModel(BaseLineController singleline)
        {
            CalYScalePels o = new CalYScalePels_Common();
            CalScaleMethod calMethod = null;
            // A logarithmic Y axis gets the log scale method. Every other axis type, dB included,
            // falls through to linear.
            if (singleline.GetCondition().m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_LOG)
            {
                calMethod = new CalScaleMethodY_Log();
            }
            else
            {
                calMethod = new CalScaleMethodY_Lin();
            }

            o.m_CalScaleMethod = calMethod;
            o.m_PelsPosition = singleline.GetPelsPosition();
            o.m_SingleLineArea = singleline.GetLineArea();
            o.m_Information = singleline.GetInformation();
            return o;
        }
    }
}
