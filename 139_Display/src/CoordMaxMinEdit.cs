/*
 * Lets a user click an end label of a chart axis and type a new minimum or maximum for it.
 * LButtonDown uses the IDrawCoordinate to find which of the four axis ends was hit, copies the
 * current scale range into m_dbMin and m_dbMax, and opens a time editor or a number box at the
 * click's screen position. A changed value that keeps min below max goes to Deal, which packs the
 * line index and both ends into a Command for the Chat. The setters must supply the collaborators
 * before the first click.
 */
using System;
using System.Drawing;

namespace Display
{
    public class CoordMaxMinEdit:IRespond
    {
        /// <summary>
        /// Edit-type codes kept in m_nCoordEditType; NONE means no axis end is being edited.
        /// </summary>
        public const int COORDINATE_EDIT_NONE = 1;
        public const int COORDINATE_EDIT_X_MIN = 2;
        public const int COORDINATE_EDIT_X_MAX = 3;
        public const int COORDINATE_EDIT_Y_MAX = 4;
        public const int COORDINATE_EDIT_Y_MIN = 5;

        private SingleLineArea m_LineArea;
        private Condition m_Condition;
        private OriginDataCondition m_OriginDataCondition;
        private Chat m_Chat;
        private IDrawCoordinate m_DrawCoord;
        private LineCoordData m_lineCoorddata;

        /// <summary>
        /// Which end the current click selected; LButtonDown sets it, and Deal or the early exits
        /// put it back to COORDINATE_EDIT_NONE.
        /// </summary>
        private int m_nCoordEditType;
        /// <summary>
        /// Working copy of the selected axis's range; only the edited end changes, but both ends
        /// are sent in the Command.
        /// </summary>
        private double m_dbMin;
        private double m_dbMax;

        /// <summary>
        /// When true, an X axis in full-time format goes to the number box instead of the time
        /// editor, unless the X axis is computer-time or GPS based.
        /// </summary>
        public bool m_bSampleXEdit;

        public CoordMaxMinEdit()
        {
            m_nCoordEditType = COORDINATE_EDIT_NONE;
            m_dbMin = 0.0;
            m_dbMax = 0.0;
        }

        /// <summary>
        /// LButtonDown and Deal use these references without null checks, so the setters they rely
        /// on must run before the first click is handled.
        /// </summary>
        public void SetCondition( Condition Condition )
        {
            m_Condition = Condition;
        }

        public void SetSingleLineArea(SingleLineArea LineArea)
        {
            m_LineArea = LineArea;
        }
        public void SetDrawCoordinate(IDrawCoordinate DrawCoordinate)
        {
            m_DrawCoord = DrawCoordinate;
        }
        public void SetViewController(Chat chat)
        {
            m_Chat = chat;
        }
        public void SetOriginDataCondition(OriginDataCondition OriginDataCondition)
        {
            m_OriginDataCondition = OriginDataCondition;
        }
        public void SetLineCoordData(LineCoordData linecoorddata)
        {
            m_lineCoorddata = linecoorddata;
        }

        public override bool LButtonDown( Point point, IntPtr pWnd )
        {
            // Octave, CAN, trigger and GPS Y signals have no editable axis range, so the click
            // is left to other handlers.
            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(m_Condition.m_YSignalType) ||
                m_Condition.m_YSignalType == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_CAN ||
                m_Condition.m_YSignalType == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME ||
                m_Condition.m_YSignalType == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_GPS)
            {
                return false;
            }

            // X ends are tested first, so a point that hits both an X and a Y handle edits the X
            // axis; both ends are loaded whichever is hit, so the ordering checks below can
            // compare against the other end.
            if (m_nCoordEditType == COORDINATE_EDIT_NONE)
            {
                if (m_DrawCoord.GetXMinCoordIndex(point) != -1)
                {
                    m_nCoordEditType = COORDINATE_EDIT_X_MIN;
                    m_dbMin = ObdeVio.ExtFun.Round(m_Condition.m_Scale.m_dbSingleMinX, m_Condition.m_nDigitsX);
                    m_dbMax = ObdeVio.ExtFun.Round(m_Condition.m_Scale.m_dbSingleMaxX, m_Condition.m_nDigitsX);
                }
                else if (m_DrawCoord.GetXMaxCoordIndex(point) != -1)
                {
                    m_nCoordEditType = COORDINATE_EDIT_X_MAX;
                    m_dbMin = ObdeVio.ExtFun.Round(m_Condition.m_Scale.m_dbSingleMinX, m_Condition.m_nDigitsX);
                    m_dbMax = ObdeVio.ExtFun.Round(m_Condition.m_Scale.m_dbSingleMaxX, m_Condition.m_nDigitsX);
                }
            }

            // Y ends are tested only when no X end matched.
            if (m_nCoordEditType == COORDINATE_EDIT_NONE)
            {
                if (m_DrawCoord.GetYMaxCoordIndex(point) != -1)
                {
                    m_nCoordEditType = COORDINATE_EDIT_Y_MAX;
                    m_dbMin = ObdeVio.ExtFun.Round(m_Condition.m_Scale.m_dbSingleMinY, m_Condition.m_nDigitsY);
                    m_dbMax = ObdeVio.ExtFun.Round(m_Condition.m_Scale.m_dbSingleMaxY, m_Condition.m_nDigitsY);
                }
                else if (m_DrawCoord.GetYMinCoordIndex(point) != -1)
                {
                    m_nCoordEditType = COORDINATE_EDIT_Y_MIN;
                    m_dbMin = ObdeVio.ExtFun.Round(m_Condition.m_Scale.m_dbSingleMinY, m_Condition.m_nDigitsY);
                    m_dbMax = ObdeVio.ExtFun.Round(m_Condition.m_Scale.m_dbSingleMaxY, m_Condition.m_nDigitsY);
                }
            }

            // The click missed every handle, so it is left for other responders.
            if (m_nCoordEditType == COORDINATE_EDIT_NONE)
            {
                return false;
            }

            System.Windows.Forms.Control control;
            // Dialogs are placed in screen coordinates, so the client point is converted through
            // the control that owns pWnd.
            control = System.Windows.Forms.Control.FromHandle(pWnd);
            point = control.PointToScreen(point);

            if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_GPS
                && (m_nCoordEditType == COORDINATE_EDIT_X_MIN || m_nCoordEditType == COORDINATE_EDIT_X_MAX))
            {
                Point ptEdit = point;

                if (m_nCoordEditType == COORDINATE_EDIT_X_MAX)
                {
                    // The max editor opens 195 pixels left of the click: a click at screen (600,
                    // 300) opens it at (405, 300). The min editor keeps the click point.
                    ptEdit = new Point(ptEdit.X - 195, ptEdit.Y);
                    int nTimeIndex = 0;
                    double dbValue = 0.0;
                    // The GPS axis value becomes a DateTime. The editor returns a seconds offset
                    // from it, where 0 means no change, and GetGPSRelativelyTime maps the shifted
                    // time back to an axis value.
                    DateTime timeMax = m_OriginDataCondition.m_YAxisDataCondition.GetValueTime(m_OriginDataCondition.m_Position.SampleTime, m_dbMax, 1, out nTimeIndex, 0L);

                    MinMaxTimeEditor TimeMax = new MinMaxTimeEditor(m_Condition.m_nXCalType, timeMax.ToBinary(), ptEdit, 0.0);
                    TimeMax.ShowDialog();

                    // The new max is kept only if the conversion succeeds, the value differs and
                    // it stays above the min; otherwise Deal(false) just ends the edit.
                    if (TimeMax.Value != 0.0
                        && m_OriginDataCondition.m_YAxisDataCondition.GetGPSRelativelyTime(timeMax.AddSeconds(TimeMax.Value).ToBinary(), out dbValue)
                        && dbValue != m_dbMax && dbValue > m_dbMin)
                    {
                        m_dbMax = dbValue;
                        Deal(true);
                    }
                    else
                    {
                        Deal(false);
                    }

                    TimeMax.Dispose();
                    TimeMax = null;
                }
                else if (m_nCoordEditType == COORDINATE_EDIT_X_MIN)
                {
                    int nTimeIndex = 0;
                    double dbValue = 0.0;
                    DateTime timeMin = m_OriginDataCondition.m_YAxisDataCondition.GetValueTime(m_OriginDataCondition.m_Position.SampleTime, m_dbMin, 1, out nTimeIndex, 0L);

                    MinMaxTimeEditor TimeMin = new MinMaxTimeEditor(m_Condition.m_nXCalType, timeMin.ToBinary(), ptEdit, 0.0);
                    TimeMin.ShowDialog();

                    if (TimeMin.Value != 0.0
                        && m_OriginDataCondition.m_YAxisDataCondition.GetGPSRelativelyTime(timeMin.AddSeconds(TimeMin.Value).ToBinary(), out dbValue)
                        && dbValue != m_dbMin && dbValue < m_dbMax)
                    {
                        m_dbMin = dbValue;
                        Deal(true);
                    }
                    else
                    {
                        Deal(false);
                    }

                    TimeMin.Dispose();
                    TimeMin = null;
                }

                // An X end of a GPS X axis is handled fully here; Y ends go on to the number box.
                return true;
            }

            // An X end of a sample-based X axis, or of an absolute-time X axis unless
            // m_bSampleXEdit is set, uses the time editor on the raw axis value.
            if ((m_nCoordEditType == COORDINATE_EDIT_X_MIN || m_nCoordEditType == COORDINATE_EDIT_X_MAX)
                && (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_COMPUTER
                    || (m_Condition.m_nXEditType == AXISX_FORMAT_TYPE.FULLTIME && !m_bSampleXEdit)))
            {
                // With a nonzero clock mode the time editor is not offered, so the edit is
                // cancelled and the click is passed on.
                if (m_OriginDataCondition.m_YAxisDataCondition.m_ClockMode != 0)
                {
                    m_nCoordEditType = COORDINATE_EDIT_NONE;
                    return false;
                }

                Point ptEdit = point;

                if (m_nCoordEditType == COORDINATE_EDIT_X_MAX)
                {
                    ptEdit = new Point(ptEdit.X - 195, ptEdit.Y);
                    // Here the editor works directly on the raw axis value, seeded with the
                    // current max and the sample time.
                    MinMaxTimeEditor TimeMax = new MinMaxTimeEditor( m_Condition.m_nXCalType, m_OriginDataCondition.m_Position.SampleTime, ptEdit, m_dbMax );
                    TimeMax.ShowDialog();

                    // With a range of 0..10, entering 8 sends a command for 0..8, while 10
                    // (unchanged) or -2 (not above 0) sends nothing.
                    if (TimeMax.Value != m_dbMax && TimeMax.Value > m_dbMin)
                    {
                        m_dbMax = TimeMax.Value;
                        Deal(true);
                    }
                    else
                    {
                        Deal(false);
                    }

                    TimeMax.Dispose();
                    TimeMax = null;
                }
                else if (m_nCoordEditType == COORDINATE_EDIT_X_MIN)
                {
                    MinMaxTimeEditor TimeMin = new MinMaxTimeEditor( m_Condition.m_nXCalType, m_OriginDataCondition.m_Position.SampleTime, ptEdit, m_dbMin );
                    TimeMin.ShowDialog();

                    if (TimeMin.Value != m_dbMin && TimeMin.Value < m_dbMax)
                    {
                        m_dbMin = TimeMin.Value;
                        Deal(true);
                    }
                    else
                    {
                        Deal(false);
                    }

                    TimeMin.Dispose();
                    TimeMin = null;
                }

                return true;
            }

            Point ptBox = point;

            // A Y max always uses the number box; an X max uses it only when X zoom editing is
            // shown.
            if ((m_Condition.m_bShowXZoomEdit && m_nCoordEditType == COORDINATE_EDIT_X_MAX)
                || m_nCoordEditType == COORDINATE_EDIT_Y_MAX)
            {
                if (m_nCoordEditType == COORDINATE_EDIT_X_MAX)
                {
                    // The box for an X max moves left and up: a click at (500, 300) places it at
                    // (320, 289).
                    ptBox = new Point(ptBox.X - 180, ptBox.Y - 11);
                }

                FenbeVel.DoubleBox XEdit = new FenbeVel.DoubleBox(ptBox, m_dbMax.ToString(), null);
                XEdit.ShowDialog();

                // The DoubleBox starts with the current max as text, and its Value must differ and
                // stay ordered, as in the time editors.
                if ((XEdit.Value != m_dbMax) && (XEdit.Value > m_dbMin))
                {
                    m_dbMax = XEdit.Value;
                    Deal(true);
                }
                else
                {
                    Deal(false);
                }

                XEdit.Dispose();
                XEdit = null;
                return true;
            }
            else if ((m_Condition.m_bShowXZoomEdit && m_nCoordEditType == COORDINATE_EDIT_X_MIN)
                || m_nCoordEditType == COORDINATE_EDIT_Y_MIN)
            {
                if (m_nCoordEditType == COORDINATE_EDIT_X_MIN)
                {
                    // The box for an X min sits 5 pixels right of the click and 11 pixels above
                    // it.
                    ptBox = new Point(ptBox.X + 5, ptBox.Y - 11);
                }

                FenbeVel.DoubleBox MinEdit = new FenbeVel.DoubleBox(ptBox, m_dbMin.ToString(), null);
                MinEdit.ShowDialog();

                if ((MinEdit.Value != m_dbMin) && (MinEdit.Value < m_dbMax))
                {
                    m_dbMin = MinEdit.Value;
                    Deal(true);
                }
                else
                {
                    Deal(false);
                }

                MinEdit.Dispose();
                MinEdit = null;
                return true;
            }

            // An X end was hit but X zoom editing is off, so the state is reset and the click is
            // still consumed.
            m_nCoordEditType = COORDINATE_EDIT_NONE;
            return true;
        }
        /// <summary>
        /// Right clicks, mouse moves and button-up events are not handled here, so each returns
        /// false.
        /// </summary>
        public override bool RButtonDown( Point point, IntPtr pWnd )
        {
            return false;
        }

        /// <summary>
        /// Ends an edit. With bProcess false it only resets the state; otherwise it sends the Chat
        /// ID 118 for an X end or 137 for a Y end, together with the line index and both ends. It
        /// returns true in both cases.
        /// </summary>
        public bool Deal(bool bProcess)
        {
            bool bRes = false;
            int nID = 137;
            Command saveCmd;

            if (!bProcess)
            {
                m_nCoordEditType = COORDINATE_EDIT_NONE;
                return true;
            }

            bRes = true;
            switch (m_nCoordEditType)
            {
                case COORDINATE_EDIT_X_MIN:
                case COORDINATE_EDIT_X_MAX:
                    nID = 118;
                    break;
                case COORDINATE_EDIT_Y_MAX:
                case COORDINATE_EDIT_Y_MIN:
                    nID = 137;
                    break;
                // With no edit type selected, nothing is sent.
                default:
                    bRes = false;
                    break;
            }

            if (bRes)
            {
                saveCmd = new Command(nID, m_LineArea.GetLineIndex(), m_dbMin, m_dbMax);
                m_Chat.ReceiveOperateID(saveCmd);
            }

            // Resetting here means the next click starts a fresh hit test.
            m_nCoordEditType = COORDINATE_EDIT_NONE;

            return true;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

    }
}
