/*
 * Handles numbered view commands for a single-area continuous waveform. The base controller sees
 * each command first, and only commands it leaves unhandled reach the switch. The switch changes
 * the X range through m_SingleLineDP and the Y range through m_Condition.m_Scale, converting pixel
 * positions to data values with m_PelsDataOffer. Anything still unhandled is passed to
 * m_CalLineArea, m_PelsDataOffer and m_CalInformation in that order, and the first one that
 * returns true stops the chain. Sample data goes to the peak list and then to the cursor pixel
 * calculation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 单区域连续波形的显示
    /// </summary>
    public class SerialSingleLineController :
      BaseLineController
    {
        /// <summary>
        /// Operation IDs compared with Command.m_OperateID; CmdQueryScaleType, CmdScaleChanged and
        /// CmdSetXCoord are also sent to another Chat in the sync cases.
        /// </summary>
        private const int CmdSelectAnchor = 5;
        private const int CmdQueryScaleType = 8;
        private const int CmdScaleChanged = 111;
        private const int CmdSetXCoord = 118;
        private const int CmdSetXCoordByArgs = 119;
        private const int CmdZoomXBySelection = 124;
        private const int CmdLocalZoom = 126;
        private const int CmdSetYCoord = 137;
        private const int CmdConsumed = 164;
        private const int CmdPinchZoom = 187;
        private const int CmdDragMove = 188;
        private const int CmdSyncXCoordToChat = 193;
        private const int CmdSyncScaleToChat = 195;

        //------------------------------------------------------------
        public SerialSingleLineController()
        {
        }


        /// <summary>
        /// 参数传递
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool ReceiveOperate(Command cmd)  
        {
            bool bResult = false;
            // A command the base class accepts is finished here and never reaches the switch or
            // the helper objects.
            bResult = base.ReceiveOperate(cmd);
            if (bResult)
            {
                return true;
            }

            switch (cmd.m_OperateID)
            {
              case CmdSelectAnchor:
                {
                    // The anchor index, position and fire flag come from the event args, and the
                    // result of EditYellowLinePos decides whether the helpers also see the
                    // command.
                    AnchorPointEventArgs e = (AnchorPointEventArgs)cmd.m_wParam;
                    bResult = m_SingleLineDP.EditYellowLinePos(e.m_nIntantIndex, e.m_pos, e.m_bFire);
                }
                break;
              case CmdSetXCoord:
                {
                    double dXMin = (double)cmd.m_wParam;
                    double dXMax = (double)cmd.m_lParam;
                    if (m_SingleLineDP != null)
                    {
                        // wParam carries the minimum and lParam the maximum, but EditXCoordMaxMin
                        // takes the maximum first.
                        bResult = m_SingleLineDP.EditXCoordMaxMin(dXMax, dXMin);
                    }
                }
                break;
              case CmdSetXCoordByArgs:
                {
                    ChatMaxMinEventArgs args = (ChatMaxMinEventArgs)cmd.m_wParam;
                    if (m_SingleLineDP != null)
                    {
                        bResult = m_SingleLineDP.EditXCoordMaxMin(args);
                    }
                }
                break;
              case CmdZoomXBySelection:
                {
                    // With X zoom editing turned off, the selection counts as consumed, so neither
                    // the helpers nor the local zoom path receive it.
                    if (!m_Condition.m_bShowXZoomEdit)
                    {
                        return true;
                    }

                    Point ptLocation = (Point)cmd.m_wParam;
                    Point ptEndLocation = (Point)cmd.m_lParam;
                    ChatMaxMinEventArgs zoomArgs = null;
                    // Selection points are relative to the plot area, so the area's Left is added
                    // to get the pixel X that GetXZoomMinMax expects; for example Left 40 and X
                    // 100 give 140.
                    int iStartX = m_SingleLineArea.m_SingleRect.Left + ptLocation.X;
                    int iEndX = m_SingleLineArea.m_SingleRect.Left + ptEndLocation.X;

                    if (m_SingleLineDP != null)
                    {
                        zoomArgs = m_SingleLineDP.GetXZoomMinMax(iStartX, iEndX);
                        if (zoomArgs != null)
                        {
                            // The preview end time becomes the new X maximum and the start time
                            // the new minimum.
                            bResult = m_SingleLineDP.EditXCoordMaxMin(zoomArgs.m_PreviewInfo.EndTime, zoomArgs.m_PreviewInfo.StartTime);
                        }
                    }
                }
                break;
              case CmdLocalZoom:
                {
                    Point ptLocation = (Point)cmd.m_wParam;
                    Point ptEndLocation = (Point)cmd.m_lParam;
                    // The Y positions are offset by the area's Top in the same way before they are
                    // turned into values.
                    int iFirstY = ptLocation.Y + m_SingleLineArea.m_SingleRect.Top;
                    int iSecondY = ptEndLocation.Y + m_SingleLineArea.m_SingleRect.Top;

                    CalYPels calYPels = m_PelsDataOffer.GetCalYPels();
                    double dFirstY = 0.0d;
                    double dSecondY = 0.0d;
                    bool bFirst = calYPels.GetValueFromPels(iFirstY, out dFirstY);
                    bool bSecond = calYPels.GetValueFromPels(iSecondY, out dSecondY);

                    // Both conversions must succeed, both values must lie within ±1e15, and they
                    // must differ by at least 1e-8, so a nearly flat drag cannot collapse the Y
                    // axis.
                    if (bFirst && bSecond &&
                        Math.Abs(dFirstY) <= 1e15 &&
                        Math.Abs(dSecondY) <= 1e15 &&
                        Math.Abs(dFirstY - dSecondY) >= 1e-8)
                    {
                        // This makes dFirstY the larger value, so ChangeYCoordValue gets (min,
                        // max); a drag giving 7 then 3, or 3 then 7, both end up as (3, 7).
                        if (dSecondY > dFirstY)
                        {
                            double dTemp = dFirstY;
                            dFirstY = dSecondY;
                            dSecondY = dTemp;
                        }
                        GetCondition().m_Scale.ChangeYCoordValue(dSecondY, dFirstY);
                        bResult = true;
                    }

                    //曲线局部放大
                    int iStartX = m_SingleLineArea.m_SingleRect.Left + ptLocation.X;
                    // The X local zoom runs even when the Y range was rejected, and its result
                    // does not set bResult, so in that case the command still falls through to the
                    // helpers.
                    int iEndX = m_SingleLineArea.m_SingleRect.Left + ptEndLocation.X;
                    if (m_SingleLineDP != null)
                    {
                        m_SingleLineDP.LocalZoom(iStartX, iEndX);
                    }
                }
                break;
              case CmdSetYCoord:
                {
                    // This case uses the same limits as the local zoom but does not reorder the
                    // two values.
                    double dYMax = (double)cmd.m_lParam;
                    double dYMin = (double)cmd.m_wParam;

                    if (Math.Abs(dYMax) <= 1e15 &&
                        Math.Abs(dYMin) <= 1e15 &&
                        Math.Abs(dYMax - dYMin) >= 1e-8)
                    {
                        bResult = true;
                        m_Condition.m_Scale.ChangeYCoordValue(dYMin, dYMax);
                    }
                }
                break;
              case CmdConsumed:
                // Marking the command handled keeps the helper objects from seeing it.
                bResult = true;
                break;
              case CmdPinchZoom:
                {
                    Point[] aLastPoints = (Point[])cmd.m_wParam;
                    Point[] aCurrentPoints = (Point[])cmd.m_lParam;

                    // These are the spans between the two touch points in the previous frame and
                    // the current frame.
                    int iLastDX = Math.Abs(aLastPoints[0].X - aLastPoints[1].X);
                    int iLastDY = Math.Abs(aLastPoints[0].Y - aLastPoints[1].Y);
                    int iCurrentDX = Math.Abs(aCurrentPoints[0].X - aCurrentPoints[1].X);
                    int iCurrentDY = Math.Abs(aCurrentPoints[0].Y - aCurrentPoints[1].Y);

                    bool bXZoom = true;
                    // The axis whose span changed more is zoomed, and a tie goes to X; for example
                    // DX going 200→100 (change 100) against DY going 50→80 (change 30) picks X.
                    if (Math.Abs(iLastDX - iCurrentDX) < Math.Abs(iLastDY - iCurrentDY))
                    {
                        bXZoom = false;
                    }

                    if (bXZoom)
                    {
                        double dCenterX;
                        // The zoom centre is the data value at the midpoint of the previous touch
                        // points.
                        m_PelsDataOffer.m_CalXPels.GetXValueFromPels((aLastPoints[0].X - aLastPoints[1].X) / 2 + aLastPoints[1].X, out dCenterX);

                        double dXMin = m_Condition.m_Scale.m_dbSingleMinX;
                        double dXMax = m_Condition.m_Scale.m_dbSingleMaxX;
                        // The new range is the old range times last/current span, so spreading the
                        // fingers shrinks it. For example, a range of 10 with a span going 100→200
                        // gives 5, centred at 20 → 17.5..22.5.
                        double dRange = (dXMax - dXMin) * (iLastDX / (double)iCurrentDX);
                        double dRatio = 0.5;

                        dXMin = dCenterX - dRatio * dRange;
                        if (dXMin < 0d)
                        {
                            // Only the minimum is clamped at zero and the maximum is left where it
                            // is, so a clamped zoom ends up with a narrower range.
                            dXMin = 0d;
                        }
                        dXMax = dCenterX + (1d - dRatio) * dRange;

                        if (m_SingleLineDP != null)
                        {
                            bResult = m_SingleLineDP.EditXCoordMaxMin(dXMax, dXMin);
                        }
                    }
                    else
                    {
                        double dCenterY;
                        // The Y pinch mirrors X without any clamp, and the scale is only changed
                        // when m_SingleLineDP is present even though it is not called.
                        m_PelsDataOffer.m_CalYPels.GetValueFromPels((aLastPoints[0].Y - aLastPoints[1].Y) / 2 + aLastPoints[1].Y, out dCenterY);

                        double dYMin = m_Condition.m_Scale.m_dbSingleMinY;
                        double dYMax = m_Condition.m_Scale.m_dbSingleMaxY;
                        double dRange = (dYMax - dYMin) * (iLastDY / (double)iCurrentDY);
                        double dRatio = 0.5;

                        dYMin = dCenterY - (1d - dRatio) * dRange;
                        dYMax = dCenterY + dRatio * dRange;

                        if (m_SingleLineDP != null)
                        {
                            m_Condition.m_Scale.ChangeYCoordValue(dYMin, dYMax);
                            bResult = true;
                        }
                    }
                }
                break;
            /*拖动坐标区域*/
            case CmdDragMove:
            {
                Point ptStartLocation = (Point)cmd.m_wParam;
                Point ptLocation = (Point)cmd.m_lParam;

                // The drag moves the axis along which the pointer travelled farther, and a tie
                // goes to X.
                int iDeltaX = Math.Abs(ptLocation.X - ptStartLocation.X);
                int iDeltaY = Math.Abs(ptLocation.Y - ptStartLocation.Y);

                bool bMoveX = true;
                if (iDeltaX < iDeltaY)
                {
                    bMoveX = false;
                }

                if (bMoveX)
                {
                    double dStartX;
                    m_PelsDataOffer.m_CalXPels.GetXValueFromPels(ptStartLocation.X, out dStartX);

                    double dXMin = m_Condition.m_Scale.m_dbSingleMinX;
                    double dXMax = m_Condition.m_Scale.m_dbSingleMaxX;
                    double dRange = dXMax - dXMin;

                    // The data value under the drag start is kept under the pointer: it sits at
                    // the pointer's fraction of the area width. For example, a range of 10, a
                    // start value of 30 and the pointer a quarter across give 27.5..37.5. Here the
                    // points are in control pixels, because Left is subtracted.
                    dXMin = dStartX - dRange * ((ptLocation.X - m_SingleLineArea.m_SingleRect.Left) / (double)m_SingleLineArea.m_SingleRect.Width);
                    dXMax = dXMin + dRange;

                    if (m_SingleLineDP != null)
                    {
                        bResult = m_SingleLineDP.EditXCoordMaxMin(dXMax, dXMin);
                    }
                }
                else
                {
                    double dStartY;
                    m_PelsDataOffer.m_CalYPels.GetValueFromPels(ptStartLocation.Y, out dStartY);

                    double dYMin = m_Condition.m_Scale.m_dbSingleMinY;
                    double dYMax = m_Condition.m_Scale.m_dbSingleMaxY;
                    double dRange = dYMax - dYMin;

                    // Y is measured up from Bottom, since pixel Y grows downward, and the range
                    // size stays the same.
                    dYMin = dStartY - dRange * ((m_SingleLineArea.m_SingleRect.Bottom - ptLocation.Y) / (double)m_SingleLineArea.m_SingleRect.Height);
                    dYMax = dYMin + dRange;

                    if (m_SingleLineDP != null)
                    {
                        m_Condition.m_Scale.ChangeYCoordValue(dYMin, dYMax);
                        bResult = true;
                    }
                }

                break;
            }
              case CmdSyncXCoordToChat:
                {
                    // StartTime and EndTime must both be present in the Y-axis data condition, and
                    // they are sent as wParam/lParam of CmdSetXCoord, matching the min/max order
                    // this class reads. bResult stays false, so the command continues on to the
                    // helpers.
                    Chat chat = (Chat)cmd.m_wParam;
                    object oStartTime = null;
                    Object oEndTime = null;

                    if (GetOriginDataCondition().m_YAxisDataCondition.GetParamValue("StartTime", out oStartTime) &&
                        GetOriginDataCondition().m_YAxisDataCondition.GetParamValue("EndTime", out oEndTime))
                    {
                        ViewControl.ExtFun.SendCmd(chat, CmdSetXCoord, oStartTime, oEndTime);
                    }
                }
                break;
              case CmdSyncScaleToChat:
                {
                    Chat chat = (Chat)cmd.m_wParam;
                    QueryCommand queryCmd = new QueryCommand(CmdQueryScaleType);

                    // If the other chat reports a scale type other than annular, it is told to
                    // switch to annular before the time range is copied to it.
                    if (chat.Query(queryCmd))
                    {
                        SCALE_TYPE scalType = (SCALE_TYPE)queryCmd.m_wParam;

                        if (scalType != SCALE_TYPE.SCALE_TYPE_ANNULAR)
                        {
                            // Reassigning cmd means that, with bResult still false, the helper
                            // objects at the end receive this CmdScaleChanged command instead of
                            // the original one.
                            cmd = new Command(CmdScaleChanged);
                            cmd.m_wParam = SCALE_TYPE.SCALE_TYPE_ANNULAR;
                            chat.ReceiveOperateID(cmd);
                        }
                    }

                    object oStartTime = null;
                    Object oEndTime = null;

                    if (GetOriginDataCondition().m_YAxisDataCondition.GetParamValue("StartTime", out oStartTime) &&
                        GetOriginDataCondition().m_YAxisDataCondition.GetParamValue("EndTime", out oEndTime))
                    {
                        ViewControl.ExtFun.SendCmd(chat, CmdSetXCoord, oStartTime, oEndTime);
                    }
                }
                break;
            default:
                break;
            }

            // Each helper is tried only while nothing earlier has accepted the command.
            if (m_CalLineArea != null && !bResult)
            {
                bResult = m_CalLineArea.ReceiveOperate(cmd);
            }

            if (m_PelsDataOffer != null && !bResult)
            {
                bResult = m_PelsDataOffer.ReceiveOperate(cmd);
            }

            if (m_CalInformation != null && !bResult)
            {
                bResult = m_CalInformation.ReceiveOperate(cmd);
            }
            return bResult;
        }

       
        /// <summary>
        /// Returns 0 if neither step succeeds, 1 if the peak list was computed, and 2 if the cursor
        /// pixels were computed, which overrides 1. The array is passed to the peak list by ref, so
        /// the cursor calculation sees whatever array the peak list leaves in it.
        /// </summary>
        public override int UseSampleDataCalInfo(float[] aCoordData, bool bChangeMaxMinCoord)
        {
            int iReturn = 0;
            CalPeakList peakList = m_CalInformation.m_CalPeakList;
            if (peakList != null)
            {
                if (peakList.CalDataPeakList(ref aCoordData))
                {
                    iReturn = 1;
                }
            }

            CalCursorPels cursorPels = m_PelsDataOffer.m_CalCursorPels;
            if (cursorPels != null)
            {
                if (cursorPels.CalCursorPelsWhileSample(aCoordData))
                {
                    iReturn = 2;
                }
            }
	
            return iReturn;
        }

        /// <summary>
        /// Jump data is handled entirely by the base controller.
        /// </summary>
        public override bool UseSampleDataCalInfo(JUMPDATA[] aCoordData, bool bChangeMaxMinCoord)
        {
            return base.UseSampleDataCalInfo(aCoordData, bChangeMaxMinCoord);
        }
    }
}
