/*
 * Creates the yellow-line pixel calculator only on an analysis chat and only for Y data types 0
 * and 2, and returns null otherwise. On success it wires in the line's X-pixel calculator, pixel
 * position, coordinate data and origin condition, plus the shared middle data.
 */
using Display;

namespace Display
{
    public class CreateCalYellowLinePels_Common_Builder : ICreateCalYellowLinePels_Type_Builder
    {
        public override CalYellowLinePels CreateModel(BaseLineController singleline)
        {
            CalYellowLinePels cal = null;

            if (m_Chat.m_isAnalysisChat == false)
            {
                return null;
            } // end_if

            Condition condition = singleline.GetCondition();
            int type = condition.m_YDataType;

            // Any other data type leaves cal null, so the wiring block below is skipped and null
            // is returned.
            switch (type)
            {
                case 0:
                case 2:
                    cal = new CalYellowLinePels_Common();
                    break;

                default:
                    break;
            } // end_switch

            if (cal != null)
            {
                cal.m_CalXPels = singleline.GetPelsDataOffer().m_CalXPels;
                cal.m_PelsPosition = singleline.GetPelsPosition();
                cal.m_LineCoordData = singleline.GetLineCoordData();
                cal.m_Origin = singleline.GetOriginDataCondition();
                cal.m_MiddleData = m_MiddleData;
            } // end_if

            return cal;

        } // end_fun

    } // end_class

} // end_namespace
