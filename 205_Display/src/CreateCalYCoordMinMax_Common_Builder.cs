/*
 * Chooses which CalYCoordMinMax subclass will compute a line's Y-axis range from the line's
 * Condition and its origin-data measure type, then hands it that line's data. The choice branches
 * on the Y scale type (default, auto, fixed), then the VA-test flag, the Y data type, the Y signal
 * type and the Y calculation type, in that order of precedence. All branches end in one block that
 * sets the chosen object's origin-data condition, scale, coordinate data, pixel positions, shared
 * middle data and condition before it is returned.
 */
using System.Runtime.CompilerServices;

namespace Display
{
    using Algorithm;

    /// <summary>
    /// 标准的获取Y坐标范围
    /// </summary>
    public class CreateCalYCoordMinMax_Common_Builder : ICreateCalYCoordMinMax_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override GetCoordMinMax CreateModel(BaseLineController singleline)
        {
            // The condition is read once here for branching; the wiring block at the end fetches
            // it again from the line.
            Condition con = singleline.GetCondition();

            int measure_type = singleline.GetOriginDataCondition().m_YAxisDataCondition.m_nMeasureType;
            // True only for measure types 56 and 57; it matters only in the default scale's
            // fallback data-type branch, in auto scale with data type 0, and in fixed scale with
            // data types 0 or 2.
            bool is_ntp = (measure_type == 56 || measure_type == 57);

            CalYCoordMinMax cal_y_coordmaxmin = null;
            // Within default and auto scaling the VA-test flag is checked first and overrides
            // every signal-based choice; fixed scaling never looks at it.
            switch (con.m_Scale.m_nYScaleType)
            {
                case SCALE_TYPE.SCALE_TYPE_DEFAULT:
                    if (MiddleData.m_bVATest)
                    {
                        cal_y_coordmaxmin = new CalYCoordMinMax_VA();
                    }
                    else
                    {
                        // Data type 1 uses a signal-type table, 2 special-cases signal type 40,
                        // and any other value, 0 included, falls to the is_ntp check.
                        switch (con.m_YDataType)
                        {
                            case 1:
                                switch (con.m_YSignalType)
                                {
                                    case 11:
                                    case 12:
                                    case 13:
                                    case 26:
                                    case 39:
                                    case 156:
                                        // For this group the calculation type decides: magnitude
                                        // gets the MinZero variant, real and imaginary share the
                                        // real/imaginary transfer calculator, the two phase types
                                        // get phase calculators, and anything else falls back to
                                        // the plain default.
                                        switch (con.m_nYCalType)
                                        {
                                            case SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE:
                                                cal_y_coordmaxmin = new CalYCoordMinMax_Default_MinZero();
                                                break;

                                            case SIGNAL_CAL_TYPE.CAL_TYPE_Y_REAL:
                                            case SIGNAL_CAL_TYPE.CAL_TYPE_Y_IMAGINARY:
                                                cal_y_coordmaxmin = new CalYCoordMinMax_Transfer_RealIm();
                                                break;

                                            case SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE:
                                                // Only signal type 39 takes the Bode phase
                                                // calculator for plain phase; 11, 12, 13, 26 and 156
                                                // get the generic phase one.
                                                if (con.m_YSignalType == 39)
                                                {
                                                    cal_y_coordmaxmin = new CalYCoordMinMax_Default_BodePhase();
                                                }
                                                else
                                                {
                                                    cal_y_coordmaxmin = new CalYCoordMinMax_Default_Phase();
                                                }

                                                break;

                                            // Unwrapped phase uses the Bode variant for every
                                            // signal type in this group, not just 39.
                                            case SIGNAL_CAL_TYPE.CAL_TYPE_Y_UNWRAPPHASE:
                                                cal_y_coordmaxmin = new CalYCoordMinMax_Default_BodeUnwrapPhase();
                                                break;

                                            default:
                                                cal_y_coordmaxmin = new CalYCoordMinMax_Default();
                                                break;
                                        }

                                        break;

                                    // These three get the MinZero variant whatever the calculation
                                    // type.
                                    case 51:
                                    case 60:
                                    case 61:
                                        cal_y_coordmaxmin = new CalYCoordMinMax_Default_MinZero();
                                        break;

                                    default:
                                        // The octave test is reached only for signal types not
                                        // listed above, so a listed type never takes the octave
                                        // calculator even if IsOctaveSignal would accept it.
                                        if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(con.m_YSignalType))
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Default_Octave();
                                        }
                                        else
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Default();
                                        }

                                        break;
                                }

                                break;

                            case 2:
                                // Data type 2 looks at the calculation type only for signal type
                                // 40; e.g. type 40 with magnitude lands in the default case and
                                // gets MinZero, while any other signal type gets the plain
                                // default.
                                if (con.m_YSignalType == 40)
                                {
                                    switch (con.m_nYCalType)
                                    {
                                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE:
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Default_BodePhase();
                                            break;

                                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_UNWRAPPHASE:
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Default_BodeUnwrapPhase();
                                            break;

                                        default:
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Default_MinZero();
                                            break;
                                    }
                                }
                                else
                                {
                                    cal_y_coordmaxmin = new CalYCoordMinMax_Default();
                                }

                                break;

                            default:
                                // Example: data type 0 with measure type 56 gives
                                // CalYCoordMinMax_NTP_Default; with any measure type other than 56
                                // or 57 it gives CalYCoordMinMax_Default.
                                if (is_ntp)
                                {
                                    cal_y_coordmaxmin = new CalYCoordMinMax_NTP_Default();
                                }
                                else
                                {
                                    cal_y_coordmaxmin = new CalYCoordMinMax_Default();
                                }

                                break;
                        }
                    }

                    break;

                // Auto scaling follows the default branch's shape but maps to auto-range
                // calculators and groups the signal types differently; e.g. 13 and 26 no longer
                // share a group with 11 and 12.
                case SCALE_TYPE.SCALE_TYPE_AUTO:
                    if (MiddleData.m_bVATest)
                    {
                        cal_y_coordmaxmin = new CalYCoordMinMax_VA();
                    }
                    else
                    {
                        switch (con.m_YDataType)
                        {
                            // Unlike the default branch, data type 0 is handled explicitly here,
                            // choosing between the NTP and serial auto calculators.
                            case 0:
                                if (is_ntp)
                                {
                                    cal_y_coordmaxmin = new CalYCoordMinMax_Auto_NTP();
                                }
                                else
                                {
                                    cal_y_coordmaxmin = new CalYCoordMinMax_Auto_Serial();
                                }

                                break;

                            case 1:
                                switch (con.m_YSignalType)
                                {
                                    case 11:
                                    case 12:
                                    case 135:
                                    case 142:
                                    case 169:
                                    case 176:
                                        // Magnitude on a non-percent Y axis is the only
                                        // combination that gets FFTAuto_MinZero; any other
                                        // calculation type, or a percent axis, uses the serial
                                        // auto calculator.
                                        if (con.m_nYCalType != SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE || con.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_PERCENT)
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Auto_Serial();
                                        }
                                        else
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_FFTAuto_MinZero();
                                        }

                                        break;

                                    case 13:
                                    case 26:
                                    case 34:
                                    case 62:
                                    case 75:
                                    case 76:
                                    case 156:
                                        // Same test as the group above, but magnitude on a
                                        // non-percent axis maps to Auto_MinZero rather than the
                                        // FFT variant.
                                        if (con.m_nYCalType != SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE || con.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_PERCENT)
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Auto_Serial();
                                        }
                                        else
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Auto_MinZero();
                                        }

                                        break;

                                    // These always use Auto_MinZero, whatever the calculation or
                                    // axis type.
                                    case 15:
                                    case 27:
                                    case 51:
                                    case 60:
                                    case 61:
                                    case 151:
                                    case 154:
                                        cal_y_coordmaxmin = new CalYCoordMinMax_Auto_MinZero();
                                        break;

                                    // These always use the serial auto calculator.
                                    case 152:
                                    case 153:
                                    case 155:
                                        cal_y_coordmaxmin = new CalYCoordMinMax_Auto_Serial();
                                        break;

                                    case 39:
                                        // Signal type 39 checks only the calculation type; the
                                        // percent-axis test of the groups above is not made, so
                                        // magnitude on a percent axis still gets Auto_MinZero.
                                        if (con.m_nYCalType != SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE)
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Auto_Serial();
                                        }
                                        else
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Auto_MinZero();
                                        }

                                        break;

                                    default:
                                        // Unlisted signal types: octave signals get the octave
                                        // auto calculator, all others the block calculator.
                                        if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(con.m_YSignalType))
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Auto_Octave();
                                        }
                                        else
                                        {
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Block();
                                        }

                                        break;
                                }

                                break;

                            case 2:
                                // Every data-type-2 signal other than 40 uses the statistics auto
                                // calculator, whatever its calculation type.
                                if (con.m_YSignalType != 40)
                                {
                                    cal_y_coordmaxmin = new CalYCoordMinMax_Auto_Stat();
                                }
                                else
                                {
                                    switch (con.m_nYCalType)
                                    {
                                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE:
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Auto_BodePhase();
                                            break;

                                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_UNWRAPPHASE:
                                            // Unwrapped phase under auto scaling uses the default
                                            // Bode unwrapped phase calculator, while plain phase
                                            // gets the auto Bode phase one.
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Default_BodeUnwrapPhase();
                                            break;

                                        // Signal type 40 with any calculation type other than
                                        // phase or unwrapped phase, magnitude included, gets
                                        // Auto_MinZero.
                                        default:
                                            cal_y_coordmaxmin = new CalYCoordMinMax_Auto_MinZero();
                                            break;
                                    }
                                }

                                break;

                            default:
                                break;
                        }
                    }

                    break;

                case SCALE_TYPE.SCALE_TYPE_FIXED: // 固定量程
                    // Fixed scaling ignores the signal and calculation types; only the data type
                    // and is_ntp matter.
                    switch (con.m_YDataType)
                    {
                        case 0:
                        case 2:
                            // Data types 0 and 2 honour the NTP measure types; e.g. measure type
                            // 57 with data type 2 gives CalYCoordMinMax_Fixed_NTP.
                            if (is_ntp)
                            {
                                cal_y_coordmaxmin = new CalYCoordMinMax_Fixed_NTP();
                            }
                            else
                            {
                                cal_y_coordmaxmin = new CalYCoordMinMax_Fixed();
                            }

                            break;

                        case 1:
                            // Data type 1 always gets the plain fixed calculator, even for measure
                            // types 56 and 57.
                            cal_y_coordmaxmin = new CalYCoordMinMax_Fixed();
                            break;

                        default:
                            break;
                    }

                    break;

                default:
                    break;
            }

            // Every selected calculator receives its inputs from the same line that drove the
            // selection, so the chosen range logic and the data it reads always belong to one
            // line.
            cal_y_coordmaxmin.m_OriginDataCondition = singleline.GetOriginDataCondition();

            cal_y_coordmaxmin.m_Scale = singleline.GetCondition().m_Scale;

            cal_y_coordmaxmin.m_LineCoordData = singleline.GetLineCoordData();
            cal_y_coordmaxmin.m_PelsPosition = singleline.GetPelsPosition();
            cal_y_coordmaxmin.m_MiddleData = m_MiddleData;
            cal_y_coordmaxmin.m_Condition = singleline.GetCondition();

            return cal_y_coordmaxmin;
        }
    }
}
