/*
 * Each builder here picks one concrete model for a single BaseLineController and wires the line's
 * data into it. Its CreateModel reads a flag or a numeric type code from MiddleData or from the
 * line's Condition, creates the matching subclass, and then copies shared references from the line
 * controller into it. The cursor builder also walks m_vecLine so that the returned model knows
 * about other lines. m_MiddleData, m_Chat and m_vecLine are read without checks, so they must be
 * set before CreateModel is called. Callers must handle the null that several paths return.
 */
namespace Display
{
    public class CreateGetCursorValue_XY_Builder:ICreateGetCursorValue_Type_Builder
    {
        /// <summary>
        /// Returns null when the static test flag is set and the cursor type is NONE or the line is
        /// inactive, when the flag is clear and the cursor type is not LABEL, or when the line is
        /// neither detached nor active.
        /// </summary>
        public override GetCursorValue CreateModel(BaseLineController singleline)
        {
            // axis and transit are the X and Y formatters that the shared block at the end hands
            // to the model. Every path that produces a model assigns both.
            GetCursorValue retModel = null;
            GetStringValue axis = null;
            GetStringValue transit = null;
            // This flag is read through the type name, not through the m_MiddleData instance used
            // in the other branch.
            if (MiddleData.m_bVATest == true)
            {
                CURSOR_TYPE cursorType = singleline.GetCursor().GetCursorType();
                if (cursorType != CURSOR_TYPE.CURSOR_TYPE_NONE)
                {
                    GetCursorValue_VA_XYRecorder temp = new GetCursorValue_VA_XYRecorder();
                    GetStringValue_VA axisx = new GetStringValue_VA();
                    // In this branch each formatter gets its axis condition from the line's origin
                    // data: X from m_XAxisDataCondition and Y from m_YAxisDataCondition. The other
                    // branches use GetStringValue_Self with no condition.
                    axisx.m_Condition = singleline.GetOriginDataCondition().m_XAxisDataCondition;
                    axis = axisx;
                    GetStringValue_VA axisy = new GetStringValue_VA();
                    axisy.m_Condition = singleline.GetOriginDataCondition().m_YAxisDataCondition;
                    transit = axisy;
                    if (singleline.GetCondition().m_bActiveLine == true)
                    {
                        // Registers every line in m_vecLine, each with its own Y formatter from
                        // CreateGetYStringValue, so the one model can report values for all of
                        // them.
                        foreach (BaseLineController singleLine in m_vecLine)
                        {
                            temp.AddCondition(singleLine.GetGraphAttribute(), singleLine.GetCondition(),
                                singleLine.GetOriginDataCondition().m_Position, CreateGetYStringValue(singleLine));
                        }
                        retModel = temp;
                    }
                }
            }
            else
            {
                CURSOR_TYPE cursorType = singleline.GetCursor().GetCursorType();
                if (cursorType == CURSOR_TYPE.CURSOR_TYPE_LABEL)
                {
                    CAL_TYPE_X calType = singleline.GetCondition().m_nXCalType;
                    if (calType == CAL_TYPE_X.CAL_TYPE_X_TIME_GPS || calType == CAL_TYPE_X.CAL_TYPE_X_TIME_COMPUTER)
                    {
                        // In detached mode only one line is registered: the entry of m_vecLine at
                        // the index reported by this line's area. That index must be valid for
                        // m_vecLine.
                        if (m_MiddleData.m_bLineDetach == true)
                        {
                            GetCursorValue_FullCycle_Absolute tempValue = new GetCursorValue_FullCycle_Absolute();
                            axis = new GetStringValue_Self();
                            transit = new GetStringValue_Self();
                            int measureIndex = singleline.GetLineArea().GetLineIndex();
                            tempValue.AddCondition(m_vecLine[measureIndex].GetGraphAttribute(), m_vecLine[measureIndex].GetCondition(),
                                m_vecLine[measureIndex].GetOriginDataCondition().m_Position, CreateGetYStringValue(m_vecLine[measureIndex]));
                            retModel = tempValue;
                        }
                        else if (singleline.GetCondition().m_bActiveLine == true)
                        {
                            GetCursorValue_FullCycle_Absolute tempValue = new GetCursorValue_FullCycle_Absolute();
                            axis = new GetStringValue_Self();
                            transit = new GetStringValue_Self();
                            // These four setters run again in the shared block at the end with the
                            // same arguments. That block also sets the position.
                            tempValue.SetCondition(singleline.GetCondition());
                            tempValue.SetGraphAttribute(singleline.GetGraphAttribute());
                            tempValue.SetGetStringValueX(axis);
                            tempValue.SetGetStringValueY(transit);
                            // Same registration of all lines as the other active-line paths, but
                            // on the time-based model type.
                            foreach (BaseLineController singleLinein in m_vecLine)
                            {
                                tempValue.AddCondition(singleLinein.GetGraphAttribute(), singleLinein.GetCondition(),
                                    singleLinein.GetOriginDataCondition().m_Position, CreateGetYStringValue(singleLinein));
                            }
                            retModel = tempValue;
                        }
                    }
                    else
                    {
                        if (m_MiddleData.m_bLineDetach == true)
                        {
                            // Non-time X calculation types use the XY recorder model, with the
                            // same detached/active split as the time-based branch.
                            GetCursorValue_XYRecorder temp = new GetCursorValue_XYRecorder();
                            axis = new GetStringValue_Self();
                            transit = new GetStringValue_Self();
                            int measureIndex = singleline.GetLineArea().GetLineIndex();
                            temp.AddCondition(m_vecLine[measureIndex].GetGraphAttribute(), m_vecLine[measureIndex].GetCondition(),
                                m_vecLine[measureIndex].GetOriginDataCondition().m_Position, CreateGetYStringValue(m_vecLine[measureIndex]));
                            retModel = temp;
                        }
                        else
                        {
                            // temp is built whatever the line's state, but it is kept only when
                            // the line is active. Otherwise it is dropped and null is returned.
                            GetCursorValue_XYRecorder temp = new GetCursorValue_XYRecorder();
                            axis = new GetStringValue_Self();
                            transit = new GetStringValue_Self();
                            if (singleline.GetCondition().m_bActiveLine == true)
                            {
                                foreach (BaseLineController singleLine in m_vecLine)
                                {
                                    temp.AddCondition(singleLine.GetGraphAttribute(), singleLine.GetCondition(),
                                        singleLine.GetOriginDataCondition().m_Position, CreateGetYStringValue(singleLine));
                                }
                                retModel = temp;
                            }
                        }
                    }
                }
            }

            // Shared finishing step. Condition, graph attribute and position always come from
            // singleline, even on the detached path, where the registered line is
            // m_vecLine[measureIndex].
            if (retModel != null)
            {
                retModel.SetCondition(singleline.GetCondition());
                retModel.SetGraphAttribute(singleline.GetGraphAttribute());
                retModel.SetGetStringValueX(axis);
                retModel.SetGetStringValueY(transit);
                retModel.SetPosition(singleline.GetOriginDataCondition().m_Position);
            }
            return retModel;
        }

        public CreateGetCursorValue_XY_Builder()
        {
        }
    }

    public class CreateCalUnitPels_XY_Builder : ICreateCalUnitPels_Builder
    {
        /// <summary>
        /// m_XYPairType selects the model: 0 gives single-axis X, 1 gives single-axis Y, 2 gives
        /// the paired axes. Any other value returns null before any field is copied.
        /// </summary>
        public override CalUnitPels CreateModel(BaseLineController singleline)
        {
            CalUnitPels retModel = null;
            if (m_MiddleData.m_XYPairType == 0)
            {
                CalUnitPels_XYRecorder_SingleAxisX singleAxisX = new CalUnitPels_XYRecorder_SingleAxisX();
                retModel = singleAxisX;
            }
            else if (m_MiddleData.m_XYPairType == 1)
            {
                CalUnitPels_XYRecorder_SingleAxisY singleAxisY = new CalUnitPels_XYRecorder_SingleAxisY();
                retModel = singleAxisY;
            }
            else if (m_MiddleData.m_XYPairType == 2)
            {
                CalUnitPels_XYRecorder_PairXYAxis pairAxis = new CalUnitPels_XYRecorder_PairXYAxis();
                retModel = pairAxis;
            }

            if (retModel == null)
            {
                return null;
            }

            // The model receives references to the line's own condition, information, graph, area,
            // pels position and origin data, plus the shared MiddleData instance, rather than
            // values of its own.
            retModel.m_Condition = singleline.GetCondition();
            retModel.m_Information = singleline.GetInformation();
            retModel.m_Graph = singleline.GetGraphAttribute();
            retModel.m_LineArea = singleline.GetLineArea();
            retModel.m_PelsPosition = singleline.GetPelsPosition();
            retModel.m_MiddleData = m_MiddleData;
            retModel.m_OriginData = singleline.GetOriginDataCondition();
            return retModel;
        }

        public CreateCalUnitPels_XY_Builder()
        {
        }
    }

    /// <summary>
    /// Base for X-type coordinate-data builders. The default CreateModel returns null. Subclasses
    /// override it and use m_MiddleData and m_Chat, which the caller assigns.
    /// </summary>
    public class ICreateCalCoordData_XType_Builder
    {
        public MiddleData m_MiddleData;
        public Chat m_Chat;

        public virtual CalCoordData CreateModel(BaseLineController singleline)
        {
            return null;
        }

        public ICreateCalCoordData_XType_Builder()
        {
        }
    }

    public class CreateCalCoordData_X_XY_Builder : ICreateCalCoordData_XType_Builder
    {
        /// <summary>
        /// Every switch path assigns retModel, so the field assignments below never run on null.
        /// All the concrete types must derive from CalYCoordData. Example: m_XDataType 1 with
        /// m_YSignalType 38 yields CalOrderResamplingData_Y, which receives the condition and then
        /// the common fields.
        /// </summary>
        public override CalCoordData CreateModel(BaseLineController singleline)
        {
            CalYCoordData retModel = null;
            Condition condition = singleline.GetCondition();
            // With m_XDataType 1 the choice also depends on m_YSignalType. With 2 it depends on
            // the static test flag. Any other value falls to the serial model.
            switch (condition.m_XDataType)
            {
                case 1:
                    if (condition.m_YSignalType == 26)
                    {
                        retModel = new CalXYCoordData_TransFer_X();
                    }
                    else if (condition.m_YSignalType == 38)
                    {
                        CalOrderResamplingData_Y resampling = new CalOrderResamplingData_Y();
                        // Only this model receives the Condition directly from the builder.
                        resampling.m_Condition = condition;
                        retModel = resampling;
                    }
                    else
                    {
                        retModel = new CalXYCoordData_Block();
                    }
                    break;
                case 2:
                    if (MiddleData.m_bVATest == true)
                    {
                        retModel = new CalYCoordData_Stat_VA();
                    }
                    else
                    {
                        retModel = new CalYCoordData_Stat();
                    }
                    break;
                default:
                    retModel = new CalYCoordData_XY_Serial();
                    break;
            }

            // All branches take the X axis data condition and the position from the line's origin
            // data. The line's coordinate data and m_Chat are shared by reference.
            retModel.m_AxisDataCondition = singleline.GetOriginDataCondition().m_XAxisDataCondition;
            retModel.m_Position = singleline.GetOriginDataCondition().m_Position;
            retModel.m_LineCoordData = singleline.GetLineCoordData();
            retModel.m_Chat = m_Chat;
            return retModel;
        }

        public CreateCalCoordData_X_XY_Builder()
        {
        }
    }

    /// <summary>
    /// Base for menu responder builders. The default CreateModel returns null, so a caller using
    /// this type directly gets no responder.
    /// </summary>
    public class ICreateMenuRespond_Base_Type_Builder
    {
        public MiddleData m_MiddleData;
        public Chat m_Chat;

        public virtual IRespond CreateModel(BaseLineController singleline)
        {
            return null;
        }

        public ICreateMenuRespond_Base_Type_Builder()
        {
        }
    }
}
