/*
 * Picks the CalDelta subclass for one line from its Y data type and Y signal type. Where the
 * signal type alone does not decide, it falls back on the Y-axis clock mode or the X unit string.
 * It then attaches the line's origin data condition to whichever delta was picked. The torque and
 * order variants also keep the Condition.
 */
namespace Display
{
    public class CreateCalDelta_Common_Builder : ICreateCalDelta_Type_Builder
    {
        public override CalDelta CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            CalDelta calDelta = null;
            switch (condition.m_YDataType)
            {
                // Data types 0 and 2 share one signal-type table, and type 1 has its own below.
                case 0:
                case 2:
                    switch (condition.m_YSignalType)
                    {
                        case 143:
                            calDelta = new CalDelta_Counter();
                            break;
                        case 180:
                        case 182:
                        case 183:
                            CalDelta_Torque calDeltaTorque = new CalDelta_Torque();
                            calDeltaTorque.m_Condition = condition;
                            calDelta = calDeltaTorque;
                            break;
                        default:
                            // Unlisted signal types are split by clock mode: 0 gives a
                            // seconds-based delta, and any other value gives the counter delta
                            // that signal type 143 always gets.
                            int clockMode = singleline.GetOriginDataCondition().m_YAxisDataCondition.m_ClockMode;
                            if (clockMode == 0)
                            {
                                calDelta = new CalDelta_Second();
                            }
                            else
                            {
                                calDelta = new CalDelta_Counter();
                            }
                            break;
                    }
                    break;
                case 1:
                    switch (condition.m_YSignalType)
                    {
                        case 11:
                        case 12:
                        case 26:
                        case 27:
                        case 29:
                        case 45:
                        case 62:
                        case 75:
                        case 76:
                        case 135:
                        case 142:
                        case 156:
                        case 169:
                            // This is an exact, case-sensitive match: an X unit of "rpm" gives
                            // CalDelta_RPM, while "RPM", "Hz" or an empty unit all give
                            // CalDelta_Hz.
                            if (singleline.GetOriginDataCondition().m_YAxisDataCondition.m_strXUnit == "rpm")
                            {
                                calDelta = new CalDelta_RPM();
                            }
                            else
                            {
                                calDelta = new CalDelta_Hz();
                            }
                            break;
                        case 20:
                        case 21:
                        case 22:
                        case 23:
                        case 24:
                        case 25:
                        case 168:
                        case 173:
                            calDelta = new CalDelta_Second();
                            break;
                        case 38:
                            calDelta = new CalDelta_Resampling();
                            break;
                        case 39:
                            CalDelta_Order calDeltaOrder = new CalDelta_Order();
                            // The order variant keeps the line's Condition, as the torque variant
                            // does above.
                            calDeltaOrder.m_condition = singleline.GetCondition();
                            calDelta = calDeltaOrder;
                            break;
                        default:
                            // Unlisted type-1 signals are split by X unit: "s" or "ms" gives a
                            // seconds delta, so unit "ms" with signal type 5 yields
                            // CalDelta_Second. Any other unit, such as "rpm", yields CalDelta_Hz.
                            string strXUnit = singleline.GetOriginDataCondition().m_YAxisDataCondition.m_strXUnit;
                            if (strXUnit == "s"
                                || strXUnit == "ms")
                            {
                                calDelta = new CalDelta_Second();
                            }
                            else
                            {
                                calDelta = new CalDelta_Hz();
                            }
                            break;
                    }
                    break;
            }
            // This runs after the switch, so whichever variant was chosen gets the origin data
            // condition, which also holds the clock mode and X unit consulted above.
            calDelta.m_OriginDataCondition = singleline.GetOriginDataCondition();
            return calDelta;
        }
    }
}
