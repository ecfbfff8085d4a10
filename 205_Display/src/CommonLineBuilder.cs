
/*
 * Builds the helper objects a chart line needs from a BaseLineController: a log-Y precision
 * calculator, an information object, a line-pixel calculator, and responds for control moves and
 * event marks. Each helper is built by a pair of classes: a base class whose virtual CreateModel
 * returns null, and a Common subclass that picks a concrete type from the line's condition and
 * passes it references taken from the controller. The caller must set the public m_MiddleData and
 * m_Chat fields before calling CreateModel, because builders pass them to the created objects or,
 * for event marks, dereference m_Chat directly.
 */
namespace Display
{
    /// <summary>
    /// Picks a log-Y precision calculator by the line's Y scale type and gives it the controller's
    /// information, coordinate data and scale.
    /// </summary>
    public class CreateCalPrecisionLogY_Common_Builder : ICreateCalPrecisionLogY_Type_Builder
    {
        public override CalPrecisionLogY CreateModel(BaseLineController singleline)
        {
            CalPrecisionLogY g = null;
            // Read before the axis check, so it goes unused when the Y axis is not logarithmic.
            SCALE_TYPE SCALETYPE = singleline.GetCondition().m_Scale.m_nYScaleType;
            // A precision helper is built only for a logarithmic Y axis; any other Y type returns
            // null, and callers must accept a null helper.
            if (singleline.GetCondition().m_nYType != AXIS_Y_TYPE.AXIS_YTYPE_LOG)
            {
                return g;
            }
            // Only SCALE_TYPE_FIXED gets the fixed-scale variant; every other scale type falls
            // back to the general calculator.
            switch (SCALETYPE)
            {
                case SCALE_TYPE.SCALE_TYPE_FIXED:
                    g = new CalPrecisionLogY_Fix();
                    break;
                default:
                    g = new CalPrecisionLogY();
                    break;
            }
            // Both variants get the same three values after the switch, so a new variant added to
            // the switch needs no extra wiring here.
            g.m_Information = singleline.GetInformation();
            g.m_LineCoordData = singleline.GetLineCoordData();
            g.m_Scale = singleline.GetCondition().m_Scale;
            return g;
        }
    }

    /// <summary>
    /// Base builder for information objects; CreateModel returns null unless a subclass overrides
    /// it.
    /// </summary>
    public class ICreateCalInformation_Type_Builder
    {
        public MiddleData m_MiddleData;
        public virtual CalInformation CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreateCalInformation_Common_Builder : ICreateCalInformation_Type_Builder
    {
        /// <summary>
        /// Ignores the controller and returns a new CalInformation on each call.
        /// </summary>
        public override CalInformation CreateModel(BaseLineController singleline)
        {
            return new CalInformation();
        }
    }

    public class ICreateCalLinePels_Type_Builder
    {
        public MiddleData m_MiddleData;
        public virtual CalLinePels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreateCalLinePels_Common_Builder : ICreateCalLinePels_Type_Builder
    {
        /// <summary>
        /// Chooses the calculator in two stages: first by Y data type (0, 1 or 2), then by Y signal
        /// type, measure type and the continuous-sample flag. After that it assigns the helpers
        /// that every calculator shares.
        /// </summary>
        public override CalLinePels CreateModel(BaseLineController singleline)
        {
            CalLinePels g = null;
            Condition z = singleline.GetCondition();
            // Read for every data type, though only data type 0 uses it.
            int measureType = singleline.GetOriginDataCondition().m_YAxisDataCondition.m_nMeasureType;
            switch (z.m_YDataType)
            {
                case 0:
                    // Signal types 8 and 58 take the block calculator whatever the measure type or
                    // sampling mode.
                    if (z.m_YSignalType == 8 || z.m_YSignalType == 58)
                    {
                        CalTimeSerialBlockLinePels ss = new CalTimeSerialBlockLinePels();
                        ss.m_Scale = singleline.GetCondition().m_Scale;
                        ss.m_LineArea = singleline.GetLineArea();
                        g = ss;
                    }
                    else
                    {
                        CalTimeLinePels_Boundary sid = null;
                        // Measure types 56 and 57 pick the double variants, and in both branches
                        // the continuous-sample flag picks boundary over instant. For example,
                        // measure type 56 with continuous sampling gives
                        // CalTimeLinePels_DoubleBoundary, while measure type 3 without it gives
                        // CalTimeLinePels_Instant.
                        if (measureType == 56 || measureType == 57)
                        {
                            if (singleline.GetOriginDataCondition().m_YAxisDataCondition.m_bContinueSample)
                            {
                                sid = new CalTimeLinePels_DoubleBoundary();
                            }
                            else
                            {
                                sid = new CalTimeLinePels_DoubleInstant();
                            }
                        }
                        else
                        {
                            if (singleline.GetOriginDataCondition().m_YAxisDataCondition.m_bContinueSample)
                            {
                                sid = new CalTimeLinePels_Boundary();
                            }
                            else
                            {
                                sid = new CalTimeLinePels_Instant();
                            }
                        }
                        // The scale and area must be set on the chosen variant before it
                        // is stored in g, because these members belong to the time-line calculator
                        // and are not part of the common set assigned after the switch.
                        sid.m_Scale = singleline.GetCondition().m_Scale;
                        sid.m_LineArea = singleline.GetLineArea();
                        g = sid;
                    }
                    break;
                case 1:
                    // Signal types 11, 12 and 135 share the GeZhi calculator, and 15, 60 and 61
                    // share the density calculator. Any other signal is split by whether
                    // Algorithm.SIGNAL_TYPE reports it as an octave signal.
                    switch (z.m_YSignalType)
                    {
                        case 11:
                        case 12:
                        case 135:
                            CalCommonLinePels_GeZhi geZhi = new CalCommonLinePels_GeZhi();
                            geZhi.m_Condition = z;
                            g = geZhi;
                            break;
                        case 15:
                        case 60:
                        case 61:
                            g = new CalLinePels_Density();
                            break;
                        default:
                            if (!Algorithm.SIGNAL_TYPE.IsOctaveSignal(z.m_YSignalType))
                            {
                                g = new CalCommonLinePels();
                            }
                            else
                            {
                                CalLinePels_Octave octave = new CalLinePels_Octave();
                                octave.m_LineArea = singleline.GetLineArea();
                                g = octave;
                            }
                            break;
                    }
                    break;
                case 2:
                    // Only signal type 806 gets the stock calculator; every other data type 2
                    // signal uses the stat calculator. Both take their position from the origin
                    // data condition's m_Position.
                    if (z.m_YSignalType == 806)
                    {
                        CalStockLinePels st = new CalStockLinePels();
                        st.m_LineArea = singleline.GetLineArea();
                        st.m_position = singleline.GetOriginDataCondition().m_Position;
                        g = st;
                    }
                    else
                    {
                        CalStatLinePels stat = new CalStatLinePels();
                        stat.m_LineArea = singleline.GetLineArea();
                        stat.m_position = singleline.GetOriginDataCondition().m_Position;
                        g = stat;
                    }
                    break;
            }
            // These assignments run after the switch for each branch and depend on one of the
            // three data type cases having set g. m_MiddleData is whatever the builder's field
            // holds at call time.
            g.m_bUseDelta = singleline.GetCondition().IsCanUseDelta();
            g.m_CalXPels = singleline.GetCalXPels();
            g.m_CalYPels = singleline.GetCalYPels();
            g.m_Condition = singleline.GetCondition();
            g.m_PelsPosition = singleline.GetPelsPosition();
            g.m_LineCoordData = singleline.GetLineCoordData();
            g.m_LineArea = singleline.GetLineArea();
            g.m_MiddleData = this.m_MiddleData;
            return g;
        }
    }

    /// <summary>
    /// Base builder for control-move responds; SetChat stores the chat that the Common subclass
    /// passes to each ControlMove it creates.
    /// </summary>
    public class ICreateControlMoveRespond_Builder
    {
        public MiddleData m_MiddleData;
        public Chat m_Chat;
        public void SetChat(Chat chat)
        {
            m_Chat = chat;
        }
        public virtual IRespond CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreateControlMoveRespond_Common_Builder : ICreateControlMoveRespond_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            // Draw information is added only when the controller has a DrawGraph, so a line
            // without one yields a ControlMove with no draw information set.
            ControlMove g = new ControlMove();
            g.SetCondition(singleline.GetCondition());
            g.SetSingleLineArea(singleline.GetLineArea());
            g.SetPelsPosition(singleline.GetPelsPosition());
            g.SetChat(m_Chat);
            DrawGraph draw = singleline.GetDrawGraph();
            if (draw != null)
            {
                g.SetDrawInformation(draw.m_DrawInformation);
            }
            return g;
        }
    }

    /// <summary>
    /// Unlike the control-move builder, this base has no SetChat, so callers assign m_Chat
    /// directly.
    /// </summary>
    public class ICreateShowEventMarkInfo_Type_Builder
    {
        public MiddleData m_MiddleData;
        public Chat m_Chat;
        public virtual IRespond CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreateShowEventMarkInfo_Common_Builder : ICreateShowEventMarkInfo_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            // Dereferences m_Chat.m_Parent, so m_Chat must be set before this is called.
            ShowEventMarkInfoRespond g = new ShowEventMarkInfoRespond(m_Chat.m_Parent);
            g.SetPelsPosition(singleline.GetPelsPosition());
            g.SetCondition(singleline.GetCondition());
            g.SetSingleLineArea(singleline.GetLineArea());
            g.m_MiddleData = this.m_MiddleData;
            return g;
        }
    }

    /// <summary>
    /// Base builder for title drawing; its CreateModel returns null unless overridden.
    /// </summary>
    public class IDrawChatTitle_Builder
    {
        public MiddleData m_MiddleData;
        public Chat m_Chat;
        public virtual DrawChatTitle_Base CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
