using System;
using Display;

namespace Display
{
    public class XYDealCommand : DealCommand
    {
        /// <summary>
        /// Operation IDs matched against cmd.m_OperateID in ChangeCommandMessage; any other ID
        /// falls through and is not handled.
        /// </summary>
        private const int XYCMD_LOCATE = 130;
        private const int XYCMD_NONE = 131;
        private const int XYCMD_PREVPOINT = 132;
        private const int XYCMD_NEXTPOINT = 133;
        private const int XYCMD_SETRANGE = 588;

        protected override bool IsXYChat()
        {
            return true;
        }
        /// <summary>
        /// Returns true only when a command changed cursors or positions. It returns false when
        /// there are no controllers, for NONE or unknown IDs, when locate finds no point, and for a
        /// malformed range string.
        /// </summary>
        protected override bool ChangeCommandMessage(Command cmd)
        {
            bool e = false;
            string strValue;
            double x = 0, y = 0;
            int nCount = 0;
            int i;
            Position tmpPosition;
            float fSample;
            long nDataPosition = 0;
            int nLineindex = 0;
            CURSOR_MOVE cursormv;
            int x1, y1;
            System.Drawing.Rectangle rect;
            CURSOR cursor;
            long p, pp;
            int j;
            CURSOR tmpCursor;

            // Guards the index-0 and per-line accesses below.
            if (m_lstSingleLineController.Count == 0)
                return false;

            switch (cmd.m_OperateID)
            {
                case XYCMD_LOCATE:
                    nDataPosition = 0;
                    nLineindex = 0;
                    // With detached lines, only the line named by the command is hit-tested. The
                    // pointer position is relative to that line's area, so the area's left/top is
                    // added before the pixel-to-data lookup.
                    if (m_MiddleData.m_bLineDetach)
                    {
                        cursormv = (CURSOR_MOVE)cmd.m_wParam;
                        rect = (System.Drawing.Rectangle)cmd.m_lParam;
                        x1 = cursormv.ipPos.X;
                        y1 = cursormv.ipPos.Y;
                        x1 += m_lstSingleLineController[cmd.m_nLineIndex].GetLineArea().m_SingleRect.Left;
                        y1 += m_lstSingleLineController[cmd.m_nLineIndex].GetLineArea().m_SingleRect.Top;
                        nDataPosition = m_lstSingleLineController[cmd.m_nLineIndex].GetPelsDataOffer().m_CalXPels.GetDataPositionFromPels(x1, y1);
                        nLineindex = cmd.m_nLineIndex;
                    }
                    else
                    {
                        // Otherwise each line is tried in order, and the first one that returns a
                        // real position wins. If no line matches, nDataPosition stays
                        // long.MaxValue.
                        for (i = 0; i < m_lstSingleLineController.Count; i++)
                        {
                            cursormv = (CURSOR_MOVE)cmd.m_wParam;
                            x1 = cursormv.ipPos.X;
                            y1 = cursormv.ipPos.Y;
                            x1 += m_lstSingleLineController[i].GetLineArea().m_SingleRect.Left;
                            y1 += m_lstSingleLineController[i].GetLineArea().m_SingleRect.Top;
                            nDataPosition = m_lstSingleLineController[i].GetPelsDataOffer().m_CalXPels.GetDataPositionFromPels(x1, y1);
                            nLineindex = i;
                            if (nDataPosition != long.MaxValue)
                                break;
                        }
                    }
                    // long.MaxValue means no data point lies under the pointer, so nothing moves
                    // and the method returns false.
                    if (nDataPosition == long.MaxValue)
                        break;
                    FireNewYellowPoint(nDataPosition, m_lstSingleLineController[nLineindex]);
                    // All cursors get the same located position here, without the per-line
                    // clamping that prev/next apply.
                    for (i = 0; i < m_lstSingleLineController.Count; i++)
                    {
                        tmpCursor = m_lstSingleLineController[i].GetCursor();
                        tmpCursor.SetActiveCursorPos(nDataPosition);
                    }
                    e = true;
                    break;
                case XYCMD_NONE:
                    break;
                case XYCMD_PREVPOINT:
                    tmpCursor = m_lstSingleLineController[0].GetCursor();
                    p = tmpCursor.GetActiveCursorPos();
                    p--;
                    if (p < 0)
                        p = 0;
                    FireNewYellowPoint(p, m_lstSingleLineController[0]);
                    for (j = 0; j < m_lstSingleLineController.Count; j++)
                    {
                        tmpCursor = m_lstSingleLineController[j].GetCursor();
                        pp = p;
                        // Lines shorter than the reference are pinned to their own last index. For
                        // example, p = 9 on a line of length 5 becomes 4.
                        if (pp >= m_lstSingleLineController[j].GetLineCoordData().Length)
                            pp = m_lstSingleLineController[j].GetLineCoordData().Length - 1;
                        tmpCursor.SetActiveCursorPos(pp);
                    }
                    e = true;
                    break;
                case XYCMD_NEXTPOINT:
                    cursor = m_lstSingleLineController[0].GetCursor();
                    p = cursor.GetActiveCursorPos();
                    p++;
                    if (p >= m_lstSingleLineController[0].GetLineCoordData().Length)
                        p = m_lstSingleLineController[0].GetLineCoordData().Length - 1;
                    if (p < 0)
                        p = 0;
                    FireNewYellowPoint(p, m_lstSingleLineController[0]);
                    for (j = 0; j < m_lstSingleLineController.Count; j++)
                    {
                        cursor = m_lstSingleLineController[j].GetCursor();
                        pp = p;
                        if (pp >= m_lstSingleLineController[j].GetLineCoordData().Length)
                            pp = m_lstSingleLineController[j].GetLineCoordData().Length - 1;
                        cursor.SetActiveCursorPos(pp);
                    }
                    e = true;
                    break;
                case XYCMD_SETRANGE:
                    // m_wParam carries "x,y,count". Anything other than exactly three fields is
                    // ignored, and a field that fails to parse leaves its value at 0.
                    strValue = (string)cmd.m_wParam;
                    String[] sValues = strValue.Split(',');
                    if (sValues == null || sValues.Length != 3)
                        break;
                    double.TryParse(sValues[0], out x);
                    double.TryParse(sValues[1], out y);
                    Int32.TryParse(sValues[2], out nCount);
                    for (i = 0; i < m_lstSingleLineController.Count; i++)
                    {
                        tmpPosition = m_lstSingleLineController[i].GetLineCoordData().m_Position;
                        fSample = m_lstSingleLineController[i].GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;
                        // In load-all or selected-range mode, x and y are start and end times, and
                        // the count comes from duration × sample rate, capped at
                        // MiddleData.m_nXYAllMaxCount. For example, x = 1, y = 3 at 1000 Hz gives
                        // a time of 2 and a count of 2000. With a cap of 1500, the time becomes
                        // 1.5 and the count 1500.
                        if (m_MiddleData.m_bXYLoadAllData || m_MiddleData.m_bXYSelRangeData)
                        {
                            tmpPosition.ScreenStartTime = x;
                            tmpPosition.ScreenTime = (y - x);
                            tmpPosition.ScreenDataCount = (long)(tmpPosition.ScreenTime * fSample);
                            if (tmpPosition.ScreenDataCount > MiddleData.m_nXYAllMaxCount)
                            {
                                tmpPosition.ScreenTime = MiddleData.m_nXYAllMaxCount / fSample;
                                tmpPosition.ScreenDataCount = MiddleData.m_nXYAllMaxCount;
                            }
                        }
                        else
                        {
                            // In other modes, the given count is used directly. For example, 500
                            // points at 1000 Hz gives a screen time of 0.5.
                            tmpPosition.ScreenStartTime = x;
                            tmpPosition.ScreenDataCount = nCount;
                            tmpPosition.ScreenTime = nCount / fSample;
                        }
                    }
                    e = true;
                    break;
            }
            return e;
        }
        /// <summary>
        /// Reports the Z-line value at nDataPos, together with the line's block index, as the new
        /// anchor point. It does so only when the Y data type is not 1, the chat is not sampling,
        /// selected-range mode is on, the values exist and cover the index, and the stat type is
        /// -1. Otherwise it returns silently.
        /// </summary>
        private void FireNewYellowPoint(long nDataPos, BaseLineController linecontrol)
        {
            LineCoordData tmpLineCoordData;
            float[] pfltXValues;
            if (linecontrol.GetCondition().m_YDataType == 1)
                return;
            if (m_Chat.m_bSampling)
                return;
            if (!m_MiddleData.m_bXYSelRangeData)
                return;
            tmpLineCoordData = linecontrol.GetLineCoordData();
            pfltXValues = tmpLineCoordData.m_aZLineCoordData;
            if (pfltXValues == null)
                return;
            if (pfltXValues.Length <= nDataPos)
                return;
            if (linecontrol.GetCondition().m_nStatType != -1)
                return;
            m_Chat.FireAnchorPointChanged(tmpLineCoordData.m_Position.BlockIndex, pfltXValues[nDataPos]);
        }
    }
}
