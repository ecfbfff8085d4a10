/*
 * Chooses the CalCoordData variant that computes Y-axis coordinates for one XY line, keyed on the
 * line's Y data type and then on its Y signal type or the static MiddleData.m_bVATest flag. It
 * then fills the inputs every variant reads: the Y-axis data condition, the position, the line
 * coordinate data and the builder's own m_Chat.
 */
namespace Display
{
    public class CreateCalCoordData_Y_XY_Builder : ICreateCalCoordData_YType_Builder
    {
        public override CalCoordData CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            CalCoordData calCoordData;
            switch (condition.m_YDataType)
            {
                case 1:
                    if (condition.m_YSignalType == 26)
                    {
                        calCoordData = new CalXYCoordData_TransFer_Y();
                    }
                    else if (condition.m_YSignalType == 38)
                    {
                        // Only this variant receives the Condition itself, on top of the shared
                        // fields set below.
                        CalOrderResamplingData_Y calOrderResamplingData = new CalOrderResamplingData_Y();
                        calOrderResamplingData.m_Condition = condition;
                        calCoordData = calOrderResamplingData;
                    }
                    else
                    {
                        calCoordData = new CalXYCoordData_Block();
                    }
                    break;

                case 2:
                    if (MiddleData.m_bVATest)
                    {
                        calCoordData = new CalYCoordData_Stat_VA();
                    }
                    else
                    {
                        calCoordData = new CalYCoordData_Stat();
                    }
                    break;
                // Any Y data type other than 1 or 2, including 0, falls back to the serial
                // variant.
                default:
                    calCoordData = new CalYCoordData_XY_Serial();
                    break;
            }
            calCoordData.m_AxisDataCondition = singleline.GetOriginDataCondition().m_YAxisDataCondition;
            calCoordData.m_Position = singleline.GetOriginDataCondition().m_Position;
            calCoordData.m_LineCoordData = singleline.GetLineCoordData();
            calCoordData.m_Chat = m_Chat;
            return calCoordData;
        }
    }
}
