/*
 * Chooses a cursor-pels calculator for a line and fills it with that line's context. The cursor
 * type from the line's condition picks the class, and for single cursors the Y signal type refines
 * the choice. Double, negative-peak, peak and side-frequency calculators also receive the
 * builder's inherited m_MiddleData, so that field should be assigned before CreateModel is called.
 * After the switch, every result gets the delta and Valrolor flags, the builder's m_Chat, and the
 * line's condition, X and Y pels, area, coord data, position and cursor, whatever its type.
 */
using Algorithm;

namespace Display
{
    public class CreateCalCursorPels_Common_Builder : ICreateCalCursorPels_Type_Builder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override CalCursorPels CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            CalCursorPels cursorPels = null;
            bool useValrolorData = false;
            // The measure type comes from the origin data's Y-axis condition, not from the display
            // condition used below to pick the cursor type.
            int measureType = singleline.GetOriginDataCondition().m_YAxisDataCondition.m_nMeasureType;
            // Measure types 56 and 57 ask for Valrolor data, but it is only turned on below if the
            // condition also allows delta.
            if (measureType == 56 || measureType == 57)
            {
                useValrolorData = true;
            }

            // NONE, POWER, THD, AREA and any cursor type not listed here all get
            // CalCursorPels_Common.
            switch (condition.m_Cursor.GetCursorType())
            {
                case CURSOR_TYPE.CURSOR_TYPE_NONE:
                case CURSOR_TYPE.CURSOR_TYPE_POWER:
                case CURSOR_TYPE.CURSOR_TYPE_THD:
                case CURSOR_TYPE.CURSOR_TYPE_AREA:
                {
                    cursorPels = new CalCursorPels_Common();
                    break;
                }
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                {
                    int signalType = condition.m_YSignalType;
                    // The listed codes are matched before the octave test, so they always get the
                    // common calculator even if IsOctaveSignal would accept them. For example, 15
                    // gives the histogram calculator, 11 gives the common one, and an unlisted
                    // code gives the octave calculator only when IsOctaveSignal returns true.
                    switch (signalType)
                    {
                        case 11:
                        case 12:
                        case 26:
                        case 62:
                        case 135:
                        case 142:
                        case 156:
                        case 169:
                        {
                            cursorPels = new CalCursorPels_Common();
                            break;
                        }
                        case 15:
                        case 60:
                        case 61:
                        {
                            cursorPels = new CalCursorPelsPels_Histogram();
                            break;
                        }
                        default:
                        {
                            if (SIGNAL_TYPE.IsOctaveSignal(signalType))
                            {
                                cursorPels = new CalCursorPels_Octave();
                            }
                            else
                            {
                                cursorPels = new CalCursorPels_Common();
                            }

                            break;
                        }
                    }

                    break;
                }
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                {
                    CalDBLCursorPels dblPels = new CalDBLCursorPels();
                    cursorPels = dblPels;
                    // The harmonic count is read from the condition once, when the model is
                    // created.
                    dblPels.SetHarmonicCount(singleline.GetCondition().m_nHarmonicCount);
                    dblPels.m_MiddleData = this.m_MiddleData;
                    break;
                }
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                {
                    CalNegativeCursorPels negativePels = new CalNegativeCursorPels();
                    cursorPels = negativePels;
                    negativePels.m_MiddleData = this.m_MiddleData;
                    break;
                }
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                {
                    CalPeakCursorPels peakPels = new CalPeakCursorPels();
                    cursorPels = peakPels;
                    peakPels.m_MiddleData = this.m_MiddleData;
                    peakPels.m_LineArea = singleline.GetLineArea();
                    break;
                }
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                {
                    // The side frequency count is set when the model is created.
                    int nSideFreqCount = singleline.GetCondition().m_nSideFreqCount;
                    // The maximum and current side counts both start at the condition's count. A
                    // count of 3, for example, gives m_nMaxSideCount = 3 and m_nSideCount = 3.
                    CalSideFreqCursorPels sideFreqPels = new CalSideFreqCursorPels() { m_nMaxSideCount = nSideFreqCount, m_nSideCount = nSideFreqCount };
                    sideFreqPels.m_MiddleData = this.m_MiddleData;
                    cursorPels = sideFreqPels;
                    break;
                }
                default:
                {
                    cursorPels = new CalCursorPels_Common();
                    break;
                }
            }

            if (cursorPels == null)
                return cursorPels;

            cursorPels.m_bUseDelta = singleline.GetCondition().IsCanUseDelta();
            // Valrolor data needs both a Valrolor measure type and a condition that allows delta, so it is
            // never on without delta.
            cursorPels.m_bUseValrolorData = useValrolorData && singleline.GetCondition().IsCanUseDelta();
            // These assignments run for every cursor type, so a subclass-specific branch above
            // only needs to set what the common calculator lacks.
            cursorPels.m_Chat = this.m_Chat;
            cursorPels.m_Condition = singleline.GetCondition();
            cursorPels.m_CalXPels = singleline.GetCalXPels();
            cursorPels.m_CalYPels = singleline.GetCalYPels();
            cursorPels.m_LineArea = singleline.GetLineArea();
            cursorPels.m_LineCoordData = singleline.GetLineCoordData();
            cursorPels.m_PelsPosition = singleline.GetPelsPosition();
            cursorPels.m_Cursor = singleline.GetCursor();
            return cursorPels;
        }
    }
}
