/*
 * Handles the commands sent to an XY line chart and applies them to the chart's shared state.
 * ReceiveOperate first offers each command to the base controller and only switches on the operate
 * ID when the base returns false. Most cases write to m_Condition or m_OriginDataCondition and
 * then clear m_LineCoordData or reset m_SampleDataProcessor so the plotted data is rebuilt. The
 * scale-reset helpers read a stored "ScaleInfo" value and send follow-up commands back through the
 * Chat passed in the command. SampleReset moves the screen start forward before the next fill.
 */
using ViewControl;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Display
{
    /// <summary>
    /// Adds XY-specific commands, scale resets, cursor snapping and per-axis line colour on top of
    /// BaseLineController.
    /// </summary>
    public class XYLineController : BaseLineController
    {

        /// <summary>
        /// Public and may be null; the yellow-position case checks for null before reading its XY
        /// load flags, and ChangeLineColor reads its pair type.
        /// </summary>
        public MiddleData m_MiddleData;

        public XYLineController()
            : base()
        {

        }

        /// <summary>
        /// Returns true when the command was handled; an ID not listed in the switch returns false
        /// unless the base already handled it.
        /// </summary>
        public override bool ReceiveOperate(Command cmd)
        {
            bool bRet = base.ReceiveOperate(cmd);
            if (bRet)
                return true;

            switch (cmd.m_OperateID)
            {
                case OPERATE_ID.OPERATE_SET_YELLOWPOS:
                    {
                        AnchorPointEventArgs args = (AnchorPointEventArgs)cmd.m_wParam;
                        // bRet takes the edit result; the cursor is then also moved, but only when
                        // Y data type is not 1 and m_MiddleData has one of the two XY flags set.
                        bRet = m_SingleLineDP.EditYellowLinePos(args.m_nIntantIndex, args.m_pos, args.m_bFire);
                        if (m_Condition.m_YDataType != 1 && m_MiddleData != null
                            && (m_MiddleData.m_bXYSelRangeData || m_MiddleData.m_bXYLoadAllData))
                        {
                            ChangeCursorPos(args);
                        }
                    }
                    break;
                case OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN:
                    {
                        double xMin = (double)cmd.m_wParam;
                        double xMax = (double)cmd.m_lParam;
                        // A range is accepted only if both ends lie within ±1e15 and differ by at
                        // least 1e-8; otherwise bRet stays false and the scale is left alone. For
                        // example, xMin = 5 and xMax = 5 is rejected, and min > max is passed
                        // through unswapped.
                        if (Math.Abs(xMax) <= 1e15 && Math.Abs(xMin) <= 1e15 && Math.Abs(xMax - xMin) >= 1e-8)
                        {
                            bRet = true;
                            m_Condition.m_Scale.ChangeXCoordValue(xMin, xMax);
                        }
                    }
                    break;
                case OPERATE_ID.OPERATE_COORDINATE_EDIT_Y_MAXMIN:
                    {
                        double yMin = (double)cmd.m_wParam;
                        double yMax = (double)cmd.m_lParam;
                        // Same acceptance rule as the X range, applied to the Y scale.
                        if (Math.Abs(yMax) <= 1e15 && Math.Abs(yMin) <= 1e15 && Math.Abs(yMax - yMin) >= 1e-8)
                        {
                            bRet = true;
                            m_Condition.m_Scale.ChangeYCoordValue(yMin, yMax);
                        }
                    }
                    break;
                case OPERATE_ID.OPERATE_CALIBRATION_CalibrationType:
                    bRet = true;
                    // Stored as given, with no range check.
                    m_Condition.m_CalibrationType = (int)cmd.m_wParam;
                    break;
                case OPERATE_ID.OPERATE_STOCKWAVE_LINEMOVE:
                    {
                        Point mousePt = (Point)cmd.m_wParam;
                        Point startLineMovePt = (Point)cmd.m_lParam;

                        // Both points arrive relative to the line area's rectangle, so they are
                        // shifted by its Left and Top before being turned into values. For
                        // example, Left = 40 and a start X of 10 gives pixel 50.
                        int left = m_SingleLineArea.m_SingleRect.Left;
                        int top = m_SingleLineArea.m_SingleRect.Top;
                        int startX = left + startLineMovePt.X;
                        int startY = top + startLineMovePt.Y;
                        int X = left + mousePt.X;
                        int Y = top + mousePt.Y;

                        double xStart = 0, xEnd = 0, yStart = 0;
                        m_PelsDataOffer.m_CalXPels.GetXValueFromPels(startX, out xStart);
                        m_PelsDataOffer.m_CalXPels.GetXValueFromPels(X, out xEnd);

                        // The X range is applied only when it passes the same limits as a typed
                        // range; failing X does not stop the Y handling below.
                        if (Math.Abs(xStart) <= 1e15 && Math.Abs(xEnd) <= 1e15 && Math.Abs(xEnd - xStart) >= 1e-8)
                        {
                            // Swapped so the range is ascending whatever the drag direction;
                            // dragging from 8 back to 3 gives 3..8.
                            if (xStart > xEnd)
                            {
                                double tmpX = xEnd;
                                xEnd = xStart;
                                xStart = tmpX;
                            }
                            m_Condition.m_Scale.ChangeXCoordValue(xStart, xEnd);
                        }
                        
                        double yEnd = 0;
                        m_PelsDataOffer.m_CalYPels.GetValueFromPels(startY, out yStart);
                        m_PelsDataOffer.m_CalYPels.GetValueFromPels(Y, out yEnd);

                        // An invalid Y range still resets the sample processor but leaves the case
                        // with bRet unchanged, even if the X range was applied above.
                        if (Math.Abs(yStart) > 1e15 || Math.Abs(yEnd) > 1e15 || Math.Abs(yEnd - yStart) < 1e-8)
                        {
                            m_SampleDataProcessor.Reset(0);
                            break;
                        }

                        if (yStart > yEnd)
                        {
                            double tmpEnd = yEnd;
                            yEnd = yStart;
                            yStart = tmpEnd;
                        }

                        // A valid Y range is applied after the swap, and only this path sets bRet
                        // to true.
                        m_Condition.m_Scale.ChangeYCoordValue(yStart, yEnd);
                        bRet = true;
                        m_SampleDataProcessor.Reset(0);
                    }
                    break;
                case OPERATE_ID.OPERATE_LINE_X_RESET:
                    {
                        // m_wParam must be a Chat, since ResetXScale sends its follow-up commands
                        // through it.
                        Chat chat = (Chat)cmd.m_wParam;
                        ResetXScale(chat);
                        m_SampleDataProcessor.Reset(0);
                    }
                    bRet = true;
                    break;
                case OPERATE_ID.OPERATE_LINE_XY_RESET:
                    {
                        Chat chat = (Chat)cmd.m_wParam;
                        ResetXScale(chat);
                        ResetYScale(chat);
                        m_SampleDataProcessor.Reset(0);
                    }
                    bRet = true;
                    break;
                case OPERATE_ID.OPERATE_CHAT_RESET:
                    m_SampleDataProcessor.Reset(0);
                    bRet = true;
                    break;
                case OPERATE_ID.OPERATE_SET_XYSTATTYPE:
                    // Only an int is accepted; any other payload leaves bRet false.
                    if (cmd.m_wParam is int)
                    {
                        m_Condition.m_nStatType = (int)cmd.m_wParam;
                        m_LineCoordData.ResetData();
                        // With any statistics type other than -1 the screen holds at most 2048
                        // points, and ScreenTime is recomputed to match; at a sample rate of 1000
                        // that gives 2.048.
                        if (m_Condition.m_nStatType != -1 && m_OriginDataCondition.m_Position.ScreenDataCount > 2048)
                        {
                            m_OriginDataCondition.m_Position.ScreenDataCount = 2048;
                            m_OriginDataCondition.m_Position.ScreenTime = 2048f / m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
                        }
                        bRet = true;
                    }
                    break;
                case OPERATE_ID.OPERATE_SET_XYSTATSPACE:
                    // The spacing is stored only for a double, yet bRet is set true in either
                    // case.
                    if (cmd.m_wParam is double)
                    {
                        m_Condition.m_dbStatSpace = (double)cmd.m_wParam;
                        m_LineCoordData.ResetData();
                    }
                    bRet = true;
                  
                    break;
                case OPERATE_ID.OPERATE_XYRECORDER_SCREENDATACOUNT:
                    // Applies only to an int payload, Y data type other than 1, and when not
                    // loading all XY data.
                    if (cmd.m_wParam is int && m_Condition.m_YDataType != 1 && !m_MiddleData.m_bXYLoadAllData)
                    {
                        int dataCount = (int)cmd.m_wParam;
                        // Clamped first to MiddleData.m_nXYMaxCount, then to 2048 when a
                        // statistics type is active; 5000 with type 0 ends at 2048 if the maximum
                        // is larger.
                        if (dataCount > MiddleData.m_nXYMaxCount)
                            dataCount = MiddleData.m_nXYMaxCount;
                        if (m_Condition.m_nStatType != -1 && dataCount > 2048)
                            dataCount = 2048;

                        m_OriginDataCondition.m_Position.ScreenDataCount = dataCount;
                        // An int divided by the float rate, so 1000 points at 500 gives 2.
                        m_OriginDataCondition.m_Position.ScreenTime = dataCount / m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
                        m_LineCoordData.ResetData();
                        bRet = true;
                    }
                    break;
                case OPERATE_ID.OPERATE_CHANGE_XYDRAWTYPE:
                    {
                        // The payload is cast directly to XY_DRAWTYPE, and coordinate data is
                        // cleared so it is rebuilt for the new type.
                        XY_DRAWTYPE dType = (XY_DRAWTYPE)cmd.m_wParam;
                        m_Condition.m_nDrawType = dType;
                        m_LineCoordData.ResetData();
                        bRet = true;
                    }
                    break;
                case OPERATE_ID.OPERATE_VATESET_FillALLRESULT:
                    bRet = true;
                    SampleReset();
                    break;
                case OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN_DIS:
                    {
                        ChatMaxMinEventArgs args = (ChatMaxMinEventArgs)cmd.m_wParam;
                        // With no m_SingleLineDP the command is not handled and false is returned.
                        if (m_SingleLineDP != null)
                        {
                            bRet = m_SingleLineDP.EditXCoordMaxMin(args);
                        }
                    }
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// Looks up "ScaleInfo" for the chat's sampling state; a failed or null lookup falls back
        /// to auto scale. A stored value must be a Tuple whose Item1 selects auto and whose Item2
        /// and Item3 give min and max.
        /// </summary>
        private void ResetXScale(Chat chat)
        {
            object value = null;
            bool status = m_OriginDataCondition.m_XAxisDataCondition.GetParamValue("ScaleInfo", chat.m_bSampling, out value);
            if (!status || value == null)
            {
                SetXAutoScale(chat);
                return;
            }

            Tuple<bool, double, double> tuple = (Tuple<bool, double, double>)value;
            if (tuple.Item1)
            {
                SetXAutoScale(chat);
            }               
            else
            {
                SetXFixedScale(chat, tuple.Item2, tuple.Item3);
            }
            
        }

        /// <summary>
        /// Does nothing if the scale-type query fails, and sends the change only when the X scale
        /// is not already auto, so no redundant command is issued.
        /// </summary>
        private static void SetXAutoScale(Chat chat)
        {
            QueryCommand qc = new QueryCommand(QUERY_ID.OPERATE_QUERY_XSCALETYPE);

            if (!chat.Query(qc))
                return;

            SCALE_TYPE scaleType = (SCALE_TYPE)qc.m_wParam;
            if (scaleType == SCALE_TYPE.SCALE_TYPE_AUTO) return;
            chat.SendCmd(OPERATE_ID.OPERATE_XSCALE_CHANGE, SCALE_TYPE.SCALE_TYPE_AUTO, null);
        }

        /// <summary>
        /// Switches the X scale to fixed first, then sends the range as
        /// OPERATE_COORDINATE_EDIT_X_MAXMIN, the same ID that ReceiveOperate checks against its
        /// limits.
        /// </summary>
        private static void SetXFixedScale(Chat chat, double min, double max)
        {
            chat.SendCmd(OPERATE_ID.OPERATE_XSCALE_CHANGE, SCALE_TYPE.SCALE_TYPE_FIXED, null);
            chat.SendCmd(OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN, min, max);
        }

        /// <summary>
        /// Y counterpart of ResetXScale, reading the Y axis condition's "ScaleInfo".
        /// </summary>
        private void ResetYScale(Chat chat)
        {

            object value = null;
            bool status = m_OriginDataCondition.m_YAxisDataCondition.GetParamValue("ScaleInfo", chat.m_bSampling, out value);
            if (!status || value == null)
            {
                SetYAutoScale(chat);
                return;
            }

            Tuple<bool, double, double> tuple = (Tuple<bool, double, double>)value;
            if (tuple.Item1)
                SetYAutoScale(chat);
            else
                SetYFixedScale(chat, tuple.Item2, tuple.Item3);
        }

        /// <summary>
        /// Uses the Y scale-type query and OPERATE_SCALE_CHANGE, which has no X in its name unlike
        /// the X helper.
        /// </summary>
        private static void SetYAutoScale(Chat chat)
        {
            QueryCommand qc = new QueryCommand(QUERY_ID.OPERATE_QUERY_YSCALETYPE);

            if (!chat.Query(qc))
                return;

            SCALE_TYPE scaleType = (SCALE_TYPE)qc.m_wParam;
            if (scaleType != SCALE_TYPE.SCALE_TYPE_AUTO)
                chat.SendCmd(OPERATE_ID.OPERATE_SCALE_CHANGE, SCALE_TYPE.SCALE_TYPE_AUTO, null);       
        }

        private static void SetYFixedScale(Chat chat, double min, double max)
        {
            chat.SendCmd(OPERATE_ID.OPERATE_SCALE_CHANGE, SCALE_TYPE.SCALE_TYPE_FIXED, null);
            chat.SendCmd(OPERATE_ID.OPERATE_COORDINATE_EDIT_Y_MAXMIN, min, max);
        }

        /// <summary>
        /// Moves a single-type cursor to the segment containing the new position; other cursor
        /// types and a null array are ignored.
        /// </summary>
        private void ChangeCursorPos(AnchorPointEventArgs dpCoord)
        {
            if ( m_LineCoordData.m_aZLineCoordData == null)
                return;

            if (m_Condition.m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_SINGLE)
            {
                int i = 0;
                // Finds the first i with a[i] <= pos < a[i+1]; for [0,1,2,3] and pos 1.5 this
                // gives i = 1.
                for ( ; i < m_LineCoordData.m_aZLineCoordData.Length - 1; i++)
                {
                    if (m_LineCoordData.m_aZLineCoordData[i] <= dpCoord.m_pos
                        && m_LineCoordData.m_aZLineCoordData[i + 1] > dpCoord.m_pos)
                        break;
                }
                // No matching segment, such as pos 3 or pos below 0 in that array, leaves the
                // cursor where it was.
                if (i >= m_LineCoordData.m_aZLineCoordData.Length - 1)
                    return;

                m_Condition.m_Cursor.SetCursorPos(0, i);
            }
        }

        /// <summary>
        /// Advances the screen start before the next fill, choosing the step from the X and Y data
        /// types; count is the number of coordinate points now held.
        /// </summary>
        public void SampleReset()
        {
            var yCoord = m_OriginDataCondition.m_YAxisDataCondition;
            int count = m_LineCoordData.Length;
            double fltSampleFreq = yCoord.m_fltSampleFreq;

            if (m_Condition.m_XDataType == 0 && m_Condition.m_YDataType == 0)
            {
                int num = m_Condition.m_nStatType;
                if (num == (int)StatisticalType.少数脉冲 || num == (int)StatisticalType.心率)
                {
                    // For these two statistics types the screen moves by count intervals of
                    // m_dbStatSpace seconds. For example, spacing 0.5, rate 1000 and count 10 adds
                    // 5000 positions and 5 seconds.
                    m_OriginDataCondition.m_Position.ScreenStartPos += (int)(m_Condition.m_dbStatSpace * fltSampleFreq * count);
                    m_OriginDataCondition.m_Position.ScreenStartTime += m_Condition.m_dbStatSpace * count;
                }
                else
                {
                    // Other statistics types jump to the processor's last position and derive the
                    // time from it.
                    long lastPos = m_SampleDataProcessor.GetLastPos();
                    m_OriginDataCondition.m_Position.ScreenStartPos = lastPos;
                    m_OriginDataCondition.m_Position.ScreenStartTime = lastPos / yCoord.m_fltSampleFreq;
                }
                // The processor restarts at the new start position only in this branch.
                m_SampleDataProcessor.Reset(m_OriginDataCondition.m_Position.ScreenStartPos);
            }
            else if (m_Condition.m_XDataType == 2 && m_Condition.m_YDataType == 2)
            {
                float val = 0;
                // Starts from the time of the last shown point, read only when count is positive
                // and the array is longer than count.
                if (count > 0 && m_LineCoordData.m_aZLineCoordData.Length > count)
                {
                    // The stored value is taken as a time, and the position is truncated from time
                    // × rate; 2.5 at rate 1000 gives 2500.
                    val = m_LineCoordData.m_aZLineCoordData[count - 1];
                    m_OriginDataCondition.m_Position.ScreenStartTime = val;
                    m_OriginDataCondition.m_Position.ScreenStartPos = (long)(val * fltSampleFreq);
                }
            }
            else if (m_Condition.m_XDataType == 2 || m_Condition.m_YDataType == 2)
            {
                // When only one axis has type 2, the start moves by count samples; 100 at rate
                // 1000 adds 0.1 seconds.
                m_OriginDataCondition.m_Position.ScreenStartPos += count;
                m_OriginDataCondition.m_Position.ScreenStartTime += count / yCoord.m_fltSampleFreq;
            }

            // Coordinate data is cleared on every path, including a type pair that matches no
            // branch.
            m_LineCoordData.ResetData();
        }

        protected override void ChangeLineColor(Color clr, int nLineIndex)
        {
            // Only a colour change for this area's own line is applied; other indices are ignored.
            if (m_SingleLineArea.GetLineIndex() == nLineIndex)
            {
                // Pair type 1 stores the ARGB value on the X axis condition; any other pair type
                // stores it on the Y axis condition.
                if (m_MiddleData.m_XYPairType == 1)
                {
                    m_OriginDataCondition.m_XAxisDataCondition.ChangeLineColor(clr.ToArgb());
                }
                else
                {
                    m_OriginDataCondition.m_YAxisDataCondition.ChangeLineColor(clr.ToArgb());
                }
            }
        }
    }
}
