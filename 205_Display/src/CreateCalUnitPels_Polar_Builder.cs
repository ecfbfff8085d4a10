/*
 * Picks a unit-to-pixel calculator by m_MiddleData.m_XYPairType and wires it to the line's
 * condition, information, graph attributes, area, pixel position and origin data, plus the shared
 * middle data. Pair type 0 gives the polar-axis calculator, 1 the single-Y-axis recorder and 2 the
 * paired-XY-axis recorder.
 */
namespace Display
{
    public class CreateCalUnitPels_Polar_Builder : ICreateCalUnitPels_Builder
    {
        public CreateCalUnitPels_Polar_Builder()
        {
        }

        public override CalUnitPels CreateModel(BaseLineController singleline)
        {
            CalUnitPels calUnitPels = null;
            if (m_MiddleData.m_XYPairType == 0)
            {
                calUnitPels = new CalUnitPels_Polar_Axis();
            }
            else if (m_MiddleData.m_XYPairType == 1)
            {
                CalUnitPels_XYRecorder_SingleAxisY xySingleAxisY = new CalUnitPels_XYRecorder_SingleAxisY();
                calUnitPels = xySingleAxisY;
            }
            else if (m_MiddleData.m_XYPairType == 2)
            {
                calUnitPels = new CalUnitPels_XYRecorder_PairXYAxis();
            }
            // Any other pair type, for example 3, leaves calUnitPels null, so nothing is wired and
            // the caller gets null.
            if (null == calUnitPels)
            {
                return null;
            }

            // The calculator gets references to the line's own objects, so all of them must be set
            // on the line before CreateModel is called.
            calUnitPels.m_Condition = singleline.GetCondition();
            {
                calUnitPels.m_Information = singleline.GetInformation();
                calUnitPels.m_Graph = singleline.GetGraphAttribute();
                calUnitPels.m_LineArea = singleline.GetLineArea();
            }
            {
                calUnitPels.m_PelsPosition = singleline.GetPelsPosition();
                calUnitPels.m_MiddleData = m_MiddleData;
                calUnitPels.m_OriginData = singleline.GetOriginDataCondition();
            }

            return calUnitPels;
        }
    }
}
