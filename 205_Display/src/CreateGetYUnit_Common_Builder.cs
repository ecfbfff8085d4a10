/*
 * Chooses the Y-axis unit provider from the line's Y signal type, calculation type and axis type,
 * then gives it the line's condition, information and original data condition.
 */
namespace Display
{
    public class CreateGetYUnit_Common_Builder : ICreateGetYUnit_Type_Builder
    {
        public override GetUnit CreateModel(BaseLineController singleline)
        {
            GetUnit o = null;
            Condition g = singleline.GetCondition();
            // The numeric signal type codes are compared as they stand.
            int nDataType = g.m_YSignalType;
            if (nDataType == 15)
            {
                o = new GetUnit();
            }
            else if (nDataType == 26 || nDataType == 39 || nDataType == 156)
            {
                // For these types a phase or unwrapped-phase calculation takes priority over a dB
                // axis.
                if (g.m_nYCalType == SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE || g.m_nYCalType == SIGNAL_CAL_TYPE.CAL_TYPE_Y_UNWRAPPHASE)
                {
                    o = new GetYUnit_C();
                }
                else if (g.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_DB)
                {
                    o = new GetYUnit_Db();
                }
                else
                {
                    o = new GetYUnit_Common();
                }
            }
            else if (nDataType == 40)
            {
                // For type 40 the dB axis is not checked, so a non-phase dB line still gets the
                // common unit.
                if (g.m_nYCalType == SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE || g.m_nYCalType == SIGNAL_CAL_TYPE.CAL_TYPE_Y_UNWRAPPHASE)
                {
                    o = new GetYUnit_Bode_Phase();
                }
                else
                {
                    o = new GetYUnit_Common();
                }
            }
            else if (g.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_DB)
            {
                // The dB test comes before the VA test, so a dB axis during a VA test gets the dB
                // unit. A non-dB line of another type in a VA test gets the VA unit.
                o = new GetYUnit_Db();
            }
            else if (MiddleData.m_bVATest == true)
            {
                o = new GetVAYUnit_Common();
            }
            else
            {
                o = new GetYUnit_Common();
            }
            // Every branch above assigns o, so these assignments never run on null.
            o.m_Condition = singleline.GetCondition();
            o.m_Information = singleline.GetInformation();
            o.m_OriDataCondition = singleline.GetOriginDataCondition();
            return o;
        }
    }
}
