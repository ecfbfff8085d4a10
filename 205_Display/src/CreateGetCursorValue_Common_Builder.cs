/*
 * Builds the cursor readout model for one chart line by choosing a GetCursorValue subclass from
 * the line's cursor type. The choice also depends on the MiddleData.m_bVATest flag and the
 * m_MiddleData flags for line detachment, mark cursors and four-cursor percentages, and on the
 * line's own condition. In non-detached modes, the model is usually filled with one condition per
 * entry in m_vecLine, and only when this line is the active one; in detached modes it carries only
 * this line's condition or none. Once a model is chosen, a closing step attaches this line's
 * condition, graph attribute, X/Y string formatters and position, and the model is returned;
 * otherwise null is returned.
 */
namespace Display
{
    /// <summary>
    /// Factory override that relies on the m_vecLine and m_MiddleData state held by its base class,
    /// plus the CreateGetXStringValue/CreateGetYStringValue helpers that build per-line text
    /// formatters.
    /// </summary>
    public class CreateGetCursorValue_Common_Builder : ICreateGetCursorValue_Type_Builder
    {
        /// <summary>
        /// Returns null when no model applies: cursor type NONE or an unlisted value, or a branch
        /// whose active-line or detach test fails. Callers must treat null as "no cursor readout
        /// for this line".
        /// </summary>
        public override GetCursorValue CreateModel(BaseLineController singleline)
        {
            // Stays null unless a branch below picks a model; the shared setup after the switch is
            // skipped in that case.
            GetCursorValue cTempValue = null;
            // The X and Y formatters are kept outside the branches so the closing block can attach
            // whichever pair the chosen branch built.
            GetStringValue cXGetStringValue = null;
            GetStringValue cYGetStringValue = null;
            // The VA-test path ignores the specific cursor type and only checks that some cursor
            // is set.
            if (MiddleData.m_bVATest)
            {
                CURSOR_TYPE nVAType = singleline.GetCursor().GetCursorType();
                if (nVAType != CURSOR_TYPE.CURSOR_TYPE_NONE)
                {
                    GetCursorValueVA_Single cVAValue = new GetCursorValueVA_Single();
                    cXGetStringValue = CreateGetXStringValue(singleline);
                    cYGetStringValue = CreateGetYStringValue(singleline);
                    // Only the active line gets a VA model; for any other line the formatters are
                    // built but cTempValue stays null, so null is returned.
                    if (singleline.GetCondition().m_bActiveLine)
                    {
                        // One condition is registered per line in m_vecLine, each with its own Y
                        // formatter and origin position, so a single cursor can report every
                        // line's value.
                        foreach (var item in m_vecLine)
                        {
                            cVAValue.AddCondition(item.GetGraphAttribute(), item.GetCondition()
                                , item.GetOriginDataCondition().m_Position, CreateGetYStringValue(item));
                        }
                        cTempValue = cVAValue;
                    }
                }
            }
            else
            {
                CURSOR_TYPE nEnumIndex = singleline.GetCursor().GetCursorType();
                // Each case below sets cTempValue (or leaves it null) plus the formatter pair; no
                // case returns early.
                switch (nEnumIndex)
                {
                    case CURSOR_TYPE.CURSOR_TYPE_DELTA_X:
                    case CURSOR_TYPE.CURSOR_TYPE_DELTA_Y:
                        // Detached lines get a self-only model with no extra conditions registered
                        // here.
                        if (m_MiddleData.m_bLineDetach)
                        {
                            GetCursorValue_Single_Self cSelfValue = new GetCursorValue_Single_Self();
                            cTempValue = cSelfValue;
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                        }
                        else
                        {
                            GetCursorValue_Single cSingleValue = new GetCursorValue_Single();
                            // Unlike CURSOR_TYPE_SINGLE, a non-active line still gets this model
                            // (with no conditions) rather than null.
                            if (singleline.GetCondition().m_bActiveLine)
                            {
                                foreach (var item in m_vecLine)
                                {
                                    cSingleValue.AddCondition(item.GetGraphAttribute(), item.GetCondition()
                                        , item.GetOriginDataCondition().m_Position, CreateGetYStringValue(item));
                                }
                            }
                            cTempValue = cSingleValue;
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                        }
                        break;
                    // Side-frequency cursors always produce a model, whatever the detach or
                    // active-line state.
                    case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                        {
                            GetCursorValue_SideFreq cValue = new GetCursorValue_SideFreq();
                            // A plain GetStringValue_Common is used for X here instead of the
                            // line's X formatter; the harmonic case below does the same.
                            cXGetStringValue = new GetStringValue_Common();
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            // The explicit cast requires m_CalCursorPels to be a
                            // CalSideFreqCursorPels or null; any other type throws
                            // InvalidCastException. A null leaves m_CalSideCursor at the model's
                            // default.
                            CalSideFreqCursorPels cPels = (CalSideFreqCursorPels)(singleline.GetPelsDataOffer().m_CalCursorPels);
                            if (null != cPels)
                            {
                                cValue.m_CalSideCursor = cPels;
                            }
                            cTempValue = cValue;
                        }
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_THREE:
                        // A three-cursor model is built for a detached line or for the active
                        // line; for a non-active line in shared mode it stays null.
                        if (m_MiddleData.m_bLineDetach || singleline.GetCondition().m_bActiveLine)
                        {
                            GetCursorValue_Three cMoreValue = new GetCursorValue_Three();
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            // These setters also run again in the closing block with the same
                            // values taken from singleline.
                            cMoreValue.SetCondition(singleline.GetCondition());
                            cMoreValue.SetGraphAttribute(singleline.GetGraphAttribute());
                            cMoreValue.SetGetStringValueX(cXGetStringValue);
                            cMoreValue.SetGetStringValueY(cYGetStringValue);
                            cMoreValue.SetLineCoordData(singleline.GetLineCoordData());
                            cMoreValue.SetPosition(singleline.GetOriginDataCondition().m_Position);
                            cTempValue = cMoreValue;
                        }
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_HARMONIC:
                        // As with the delta cursors, the detached variant registers no conditions,
                        // and the shared variant is returned even for a non-active line.
                        if (m_MiddleData.m_bLineDetach)
                        {
                            GetCursorValue_Harmonic_Self cHarmonicSelf = new GetCursorValue_Harmonic_Self();
                            cXGetStringValue = new GetStringValue_Common();
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            cTempValue = cHarmonicSelf;
                        }
                        else
                        {
                            GetCursorValue_Harmonic cHarmonicValue = new GetCursorValue_Harmonic();
                            cXGetStringValue = new GetStringValue_Common();
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            if (singleline.GetCondition().m_bActiveLine)
                            {
                                foreach (var item in m_vecLine)
                                {
                                    cHarmonicValue.AddCondition(item.GetGraphAttribute(), item.GetCondition()
                                        , item.GetOriginDataCondition().m_Position, CreateGetYStringValue(item));
                                }
                            }
                            cTempValue = cHarmonicValue;
                        }
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                        // Signal type 40, when it also shows the rennelia value, takes priority over
                        // the x-axis and mark checks below.
                        if (singleline.GetCondition().m_YSignalType == 40 && singleline.GetCondition().IsBodeShowRenneliaValue())
                        {
                            // The Bode model receives the line's coordinate data directly as well
                            // as a single condition.
                            GetCursorValue_Bode cBodeValue = new GetCursorValue_Bode();
                            cBodeValue.m_LineData = singleline.GetLineCoordData();
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            // GetLineIndex must fall within m_vecLine's range, because it is used
                            // directly as an index; the condition is then taken from that entry.
                            int nIndex = singleline.GetLineArea().GetLineIndex();
                            // Only the one indexed line is registered, and its Y formatter is
                            // built from singleline rather than from m_vecLine[nIndex].
                            cBodeValue.AddCondition(m_vecLine[nIndex].GetGraphAttribute(), m_vecLine[nIndex].GetCondition()
                                , m_vecLine[nIndex].GetOriginDataCondition().m_Position, CreateGetYStringValue(singleline));
                            cTempValue = cBodeValue;
                        }
                        else if (singleline.GetCondition().m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_FREQUENCY
                            || singleline.GetCondition().m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_ORDER)
                        {
                            // For frequency or order X axes, the mark-cursor flag selects
                            // Mark_Single; otherwise the FullCycle_Absolute model is used. In
                            // both, a detached line registers only itself and the active line
                            // registers all lines.
                            if (m_MiddleData.m_bMarkCursor)
                            {
                                // Example: m_bMarkCursor true, m_bLineDetach true and GetLineIndex
                                // returning 2 build a Mark_Single holding just m_vecLine[2]'s
                                // condition.
                                if (m_MiddleData.m_bLineDetach)
                                {
                                    GetCursorValue_Mark_Single cMarkValue = new GetCursorValue_Mark_Single();
                                    cXGetStringValue = CreateGetXStringValue(singleline);
                                    cYGetStringValue = CreateGetYStringValue(singleline);
                                    int nIndex = singleline.GetLineArea().GetLineIndex();
                                    // In this branch the Y formatter comes from m_vecLine[nIndex];
                                    // the non-frequency mark and single branches further down use
                                    // singleline instead.
                                    cMarkValue.AddCondition(m_vecLine[nIndex].GetGraphAttribute(), m_vecLine[nIndex].GetCondition()
                                        , m_vecLine[nIndex].GetOriginDataCondition().m_Position, CreateGetYStringValue(m_vecLine[nIndex]));
                                    cTempValue = cMarkValue;
                                }
                                else if (singleline.GetCondition().m_bActiveLine)
                                {
                                    // Reached only when not detached and this line is active; a
                                    // non-active line falls through with cTempValue null.
                                    GetCursorValue_Mark_Single cMarkValue = new GetCursorValue_Mark_Single();
                                    cXGetStringValue = CreateGetXStringValue(singleline);
                                    cYGetStringValue = CreateGetYStringValue(singleline);
                                    cMarkValue.SetCondition(singleline.GetCondition());
                                    cMarkValue.SetGraphAttribute(singleline.GetGraphAttribute());
                                    cMarkValue.SetGetStringValueX(cXGetStringValue);
                                    cMarkValue.SetGetStringValueY(cYGetStringValue);
                                    // Example: three lines in m_vecLine give three AddCondition
                                    // calls, each with its own position and a new Y formatter.
                                    foreach (var item in m_vecLine)
                                    {
                                        cMarkValue.AddCondition(item.GetGraphAttribute(), item.GetCondition()
                                            , item.GetOriginDataCondition().m_Position, CreateGetYStringValue(item));
                                    }
                                    cTempValue = cMarkValue;
                                }
                            }
                            else if (m_MiddleData.m_bLineDetach)
                            {
                                // Same shape as the detached mark branch, but using the full-cycle
                                // absolute model.
                                GetCursorValue_FullCycle_Absolute cSelfValue = new GetCursorValue_FullCycle_Absolute();
                                cXGetStringValue = CreateGetXStringValue(singleline);
                                cYGetStringValue = CreateGetYStringValue(singleline);
                                int nIndex = singleline.GetLineArea().GetLineIndex();
                                cSelfValue.AddCondition(m_vecLine[nIndex].GetGraphAttribute(), m_vecLine[nIndex].GetCondition()
                                    , m_vecLine[nIndex].GetOriginDataCondition().m_Position, CreateGetYStringValue(m_vecLine[nIndex]));
                                cTempValue = cSelfValue;
                            }
                            else if (singleline.GetCondition().m_bActiveLine)
                            {
                                // Example: frequency X axis, no mark cursor, not detached, active
                                // line, and two lines in m_vecLine give a FullCycle_Absolute
                                // holding two conditions. If the line is not active, this branch
                                // is skipped and null is returned.
                                GetCursorValue_FullCycle_Absolute cSelfValue = new GetCursorValue_FullCycle_Absolute();
                                cXGetStringValue = CreateGetXStringValue(singleline);
                                cYGetStringValue = CreateGetYStringValue(singleline);
                                cSelfValue.SetCondition(singleline.GetCondition());
                                cSelfValue.SetGraphAttribute(singleline.GetGraphAttribute());
                                cSelfValue.SetGetStringValueX(cXGetStringValue);
                                cSelfValue.SetGetStringValueY(cYGetStringValue);
                                foreach (var item in m_vecLine)
                                {
                                    cSelfValue.AddCondition(item.GetGraphAttribute(), item.GetCondition()
                                        , item.GetOriginDataCondition().m_Position, CreateGetYStringValue(item));
                                }
                                cTempValue = cSelfValue;
                            }
                        }
                        else if (m_MiddleData.m_bMarkCursor)
                        {
                            // The mark-cursor flag is checked before detachment here, so with both
                            // flags set the mark model wins over the plain single model.
                            if (m_MiddleData.m_bLineDetach)
                            {
                                GetCursorValue_Mark_Single cMarkValue = new GetCursorValue_Mark_Single();
                                cXGetStringValue = CreateGetXStringValue(singleline);
                                cYGetStringValue = CreateGetYStringValue(singleline);
                                // As above, the index must be valid for m_vecLine.
                                int nIndex = singleline.GetLineArea().GetLineIndex();
                                cMarkValue.AddCondition(m_vecLine[nIndex].GetGraphAttribute(), m_vecLine[nIndex].GetCondition()
                                    , m_vecLine[nIndex].GetOriginDataCondition().m_Position, CreateGetYStringValue(singleline));
                                cTempValue = cMarkValue;
                            }
                            else
                            {
                                // The model is created and its formatters built before the
                                // active-line test, but it is only kept when that test passes.
                                GetCursorValue_Mark_Single cMarkValue = new GetCursorValue_Mark_Single();
                                cXGetStringValue = CreateGetXStringValue(singleline);
                                cYGetStringValue = CreateGetYStringValue(singleline);
                                if (singleline.GetCondition().m_bActiveLine)
                                {
                                    foreach (var item in m_vecLine)
                                    {
                                        cMarkValue.AddCondition(item.GetGraphAttribute(), item.GetCondition()
                                            , item.GetOriginDataCondition().m_Position, CreateGetYStringValue(item));
                                    }
                                    cTempValue = cMarkValue;
                                }
                            }
                        }
                        else if (m_MiddleData.m_bLineDetach)
                        {
                            // Detached single cursor: one condition taken from this line's own
                            // m_vecLine entry.
                            GetCursorValue_Single cSingleValue = new GetCursorValue_Single();
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            int nIndex = singleline.GetLineArea().GetLineIndex();
                            cSingleValue.AddCondition(m_vecLine[nIndex].GetGraphAttribute(), m_vecLine[nIndex].GetCondition()
                                , m_vecLine[nIndex].GetOriginDataCondition().m_Position, CreateGetYStringValue(singleline));
                            cTempValue = cSingleValue;
                        }
                        else
                        {
                            // Shared single cursor: the active line collects every line's
                            // condition; a non-active line yields null.
                            GetCursorValue_Single cSingleValue = new GetCursorValue_Single();
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            if (singleline.GetCondition().m_bActiveLine)
                            {
                                foreach (var item in m_vecLine)
                                {
                                    cSingleValue.AddCondition(item.GetGraphAttribute(), item.GetCondition()
                                        , item.GetOriginDataCondition().m_Position, CreateGetYStringValue(item));
                                }
                                cTempValue = cSingleValue;
                            }
                        }
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                        // The percentage flag wins over detach and active-line state, so with it
                        // set every line gets a Four_ShowPer model.
                        if (m_MiddleData.m_bCursorFourShowPer)
                        {
                            GetCursorValue_Four_ShowPer cFourValue = new GetCursorValue_Four_ShowPer();
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            cFourValue.SetCondition(singleline.GetCondition());
                            cFourValue.SetGraphAttribute(singleline.GetGraphAttribute());
                            cFourValue.SetGetStringValueX(cXGetStringValue);
                            cFourValue.SetGetStringValueY(cYGetStringValue);
                            cFourValue.SetLineCoordData(singleline.GetLineCoordData());
                            cFourValue.SetPosition(singleline.GetOriginDataCondition().m_Position);
                            cTempValue = cFourValue;
                        }
                        else if (m_MiddleData.m_bLineDetach || singleline.GetCondition().m_bActiveLine)
                        {
                            // Without the percentage flag, a four-cursor model is built only for a
                            // detached line or for the active line.
                            GetCursorValue_Four cFourValue = new GetCursorValue_Four();
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            cFourValue.SetCondition(singleline.GetCondition());
                            cFourValue.SetGraphAttribute(singleline.GetGraphAttribute());
                            cFourValue.SetGetStringValueX(cXGetStringValue);
                            cFourValue.SetGetStringValueY(cYGetStringValue);
                            cFourValue.SetLineCoordData(singleline.GetLineCoordData());
                            cFourValue.SetPosition(singleline.GetOriginDataCondition().m_Position);
                            cTempValue = cFourValue;
                        }
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                        // The detached double cursor registers no conditions; the closing block
                        // still gives it this line's condition and formatters.
                        if (m_MiddleData.m_bLineDetach)
                        {
                            GetCursorValue_Double_Self cDoubleValue = new GetCursorValue_Double_Self();
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            cTempValue = cDoubleValue;
                        }
                        else
                        {
                            GetCursorValue_Double cDoubleValue = new GetCursorValue_Double();
                            cXGetStringValue = CreateGetXStringValue(singleline);
                            cYGetStringValue = CreateGetYStringValue(singleline);
                            // A non-active line in shared mode yields null for the double cursor.
                            if (singleline.GetCondition().m_bActiveLine)
                            {
                                foreach (var item in m_vecLine)
                                {
                                    cDoubleValue.AddCondition(item.GetGraphAttribute(), item.GetCondition()
                                        , item.GetOriginDataCondition().m_Position, CreateGetYStringValue(item));
                                }
                                // These setters run after the conditions are added; the closing
                                // block then applies the same values once more.
                                cDoubleValue.SetCondition(singleline.GetCondition());
                                cDoubleValue.SetGraphAttribute(singleline.GetGraphAttribute());
                                cDoubleValue.SetGetStringValueX(cXGetStringValue);
                                cDoubleValue.SetGetStringValueY(cYGetStringValue);
                                cTempValue = cDoubleValue;
                            }
                        }
                        break;
                    // No cursor means no readout model; null is returned.
                    case CURSOR_TYPE.CURSOR_TYPE_NONE:
                        break;
                    default:
                        break;
                }
            }
            // Shared setup for whichever model was chosen, so each branch only needs to add its
            // own extra data.
            if (null != cTempValue)
            {
                cTempValue.SetCondition(singleline.GetCondition());
                cTempValue.SetGraphAttribute(singleline.GetGraphAttribute());
                // The formatters attached here are the ones built in the chosen branch; for
                // side-frequency and harmonic cursors the X formatter is the plain common one.
                cTempValue.SetGetStringValueX(cXGetStringValue);
                cTempValue.SetGetStringValueY(cYGetStringValue);
                // The position always comes from this line's origin data condition, even when the
                // model also holds conditions from other lines.
                cTempValue.SetPosition(singleline.GetOriginDataCondition().m_Position);
            }
            // Either a fully set-up model for this line or null when no branch matched.
            return cTempValue;
        }
    }
}
