/*
 * Chooses a linear or log Y pixel calculator for an X-Y trace from the condition's Y axis type,
 * then fills it with the controller's scale, information, line area and coordinate data.
 */
namespace Display
{
    // X-Y轨迹显示 CreateCalYPels_Type_Builder
    public class CreateCalYPels_XY_Builder : ICreateCalYPels_Type_Builder
    {
        /// <summary>
        /// Only LOG maps to CalLogYPels; any other Y type is drawn on a linear scale.
        /// </summary>
        public override CalYPels CreateModel(BaseLineController singleline)
        {
            CalYPels pCalXPels = null;
            // Starts as linear, but it is always overwritten by the condition's Y type before the
            // check.
            AXIS_Y_TYPE nAxisYType = AXIS_Y_TYPE.AXIS_YTYPE_LIN;

            Condition pCon = singleline.GetCondition();
            nAxisYType = pCon.m_nYType;

            if (nAxisYType != AXIS_Y_TYPE.AXIS_YTYPE_LOG)
            {
                pCalXPels = new CalLinearYPels();
            }
            else
            {
                pCalXPels = new CalLogYPels();
            }

            pCalXPels.m_Scale = (singleline.GetCondition()).m_Scale;
            pCalXPels.m_Information = singleline.GetInformation();
            pCalXPels.m_LineArea = singleline.GetLineArea();
            pCalXPels.m_LineCoordData = singleline.GetLineCoordData();

            return pCalXPels;
        }
    }
}
