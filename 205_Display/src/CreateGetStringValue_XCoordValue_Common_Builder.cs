/*
 * Picks the formatter that turns an X coordinate into display text for one line. The choice
 * branches first on the condition's Y data type, then on clock mode, signal type or X axis type.
 * For types 0 and 2 it may defer to CreateByXCalType, which decides by X calculation type. Some
 * formatters receive the line's condition, its origin data condition or the builder's middle data
 * as they are created.
 */
namespace Display
{
    public class CreateGetStringValue_XCoordValue_Common_Builder : ICreateGetStringValue_XCoordValue_Builder
    {
        public override GetStringValue CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            GetStringValue stringValue = null;
            switch (condition.m_YDataType)
            {
                case 0:
                case 2:
                {
                    // For type 0, a nonzero clock mode selects the common formatter; type 2 always
                    // goes on to the X calculation type choice, whatever its clock mode.
                    int clockMode = singleline.GetOriginDataCondition().m_YAxisDataCondition.m_ClockMode;
                    if (clockMode != 0 && condition.m_YDataType != 2)
                    {
                        stringValue = new GetStringValue_Common();
                    }
                    else
                    {
                        stringValue = CreateByXCalType(singleline, condition);
                    }
                    break;
                }
                case 1:
                {
                    int signalType = condition.m_YSignalType;
                    // Signal type 39 is tested before the octave check, so it gets the order
                    // formatter even if the octave test would also match.
                    if (signalType == 39)
                    {
                        stringValue = new GetStringValue_Order();
                    }
                    else if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(condition.m_YSignalType))
                    {
                        GetStringValue_Octave octave = new GetStringValue_Octave();
                        octave.m_Condition = singleline.GetCondition();
                        stringValue = octave;
                    }
                    else if (condition.m_nXType == (AXIS_X_TYPE)1)
                    {
                        stringValue = new GetStringValue_Exponent();
                    }
                    else
                    {
                        stringValue = new GetStringValue_Common();
                    }
                    break;
                }
            }
            // Y data types other than 0, 1 and 2 match no case and return null.
            return stringValue;
        }

        private GetStringValue CreateByXCalType(BaseLineController singleline, Condition condition)
        {
            // X calculation types 2, 3 and 4 give absolute text; continuous sampling uses the
            // formatter that also takes the condition, otherwise the trigger variant is used.
            if (condition.m_nXCalType == (CAL_TYPE_X)2 || condition.m_nXCalType == (CAL_TYPE_X)3 || condition.m_nXCalType == (CAL_TYPE_X)4)
            {
                if (singleline.GetOriginDataCondition().m_YAxisDataCondition.m_bContinueSample)
                {
                    GetStringValue_Absolute absolute = new GetStringValue_Absolute();
                    absolute.m_MiddleData = m_MiddleData;
                    absolute.SetOriginDataCondition(singleline.GetOriginDataCondition());
                    absolute.SetCondition(singleline.GetCondition());
                    return absolute;
                }
                GetStringValue_Absolute_Trig trig = new GetStringValue_Absolute_Trig();
                trig.SetOriginDataCondition(singleline.GetOriginDataCondition());
                trig.m_MiddleData = m_MiddleData;
                return trig;
            }
            if (condition.m_nXCalType == (CAL_TYPE_X)1)
            {
                GetStringValue_Relatively relatively = new GetStringValue_Relatively();
                relatively.SetCondition(singleline.GetCondition());
                return relatively;
            }
            // X calculation types outside 1 to 4 get the VA formatter in VA test mode, otherwise
            // the common one.
            if (MiddleData.m_bVATest)
            {
                GetStringValue_VA va = new GetStringValue_VA();
                va.m_Condition = singleline.GetOriginDataCondition().m_YAxisDataCondition;
                return va;
            }
            return new GetStringValue_Common();
        }
    }
}
