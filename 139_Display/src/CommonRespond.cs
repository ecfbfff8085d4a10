/*
 * Turns mouse clicks and moves over a chart line's axis areas into scale commands and cursor
 * changes. Both button handlers rebuild Y and X hit rectangles from the injected geometry
 * (SingleLineArea, PelsPosition, MiddleData). They then ask m_Chat for the line's current scale
 * value and send a command only when that value differs from the target: 1 for the left button, 0
 * for the right. MouseMove builds its own, slightly different rectangles and switches the window
 * cursor from embedded cursor resources. All collaborators must be assigned through the setters
 * (or fields) before any handler runs, since none of them is null-checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using OperatorRespond.Source.CursorFiles;
using Display;

namespace Display
{
    /// <summary>
    /// Holds no geometry of its own; every rectangle is recomputed on each event from the shared
    /// objects below.
    /// </summary>
    public class CommonRespond : IRespond
    {
        /// <summary>
        /// Read only in GetYRect, where its m_bSameYCoord flag picks the left edge of the Y hit
        /// area; it has no setter here.
        /// </summary>
        public MiddleData m_MiddleData; 
        public SingleLineArea m_SingleLineArea;
        public PelsPosition m_PelsPostion;
        public IDrawInformation m_DrawInformation;
        public Condition m_Condition;
        public IntPtr m_hWnd;
        public Chat m_Chat;
        /// <summary>
        /// Defaults to true and gates only the X-axis cursor in MouseMove; clicks on the X band
        /// ignore it.
        /// </summary>
        public bool m_bXYRespond = true;
        /// <summary>
        /// Used by both button handlers to skip clicks that land on the Y axis max or min value
        /// spots.
        /// </summary>
        protected IDrawCoordinate m_DrawCoord;
        /// <summary>
        /// Plain assignments with no validation; a later call replaces the earlier reference.
        /// </summary>
        public void SetCondition(Condition condition)
        {
            m_Condition = condition;
        }
        public void SetDrawInformation(IDrawInformation drawinformation)
        {
            m_DrawInformation = drawinformation;
        }
        public void SetLineArea(SingleLineArea singlelineArea)
        {
            m_SingleLineArea = singlelineArea;
        }
        public void SetPelsPosition(PelsPosition pelsposition)
        {
            m_PelsPostion = pelsposition;
        }
        public void SetParent(IntPtr hwnd)
        {
            m_hWnd = hwnd;
        }
        public void SetChat(Chat chat)
        {
            m_Chat = chat;
        }
        public void SetDrawCoord(IDrawCoordinate dc)
        {
            m_DrawCoord = dc;
        }

        /// <summary>
        /// Returns true only when a scale command was actually sent, so callers can tell a handled
        /// click from a no-op.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            Rectangle yRect = GetYRect();
            Rectangle xRect = GetXRect();
            if (yRect.Contains(point))
            {
                // A hit on the max or min coordinate index returns false before any query, leaving
                // those spots to other handling.
                if (m_DrawCoord.GetYMaxCoordIndex(point) != -1)
                {
                    return false;
                }
                if (m_DrawCoord.GetYMinCoordIndex(point) != -1)
                {
                    return false;
                }
                // Query code 8 fills m_wParam with the current Y scale for this line; the command
                // is sent only if the query succeeds and the value is not already 1.
                QueryCommand queryCommand = new QueryCommand(8);
                queryCommand.m_nLineIndex = m_SingleLineArea.GetLineIndex();
                if (m_Chat.Query(queryCommand))
                {
                    SCALE_TYPE scaletype = (SCALE_TYPE)queryCommand.m_wParam;
                    if (scaletype != (SCALE_TYPE)1)
                    {
                        Command leftCommand = new Command(111);
                        leftCommand.m_wParam = (SCALE_TYPE)1;
                        leftCommand.m_nLineIndex = m_SingleLineArea.GetLineIndex();
                        m_Chat.ReceiveOperateID(leftCommand);
                        return true;
                    }
                }
                return false;
            }

            // Checked only when the point is outside the Y band, so where the two rectangles
            // overlap the Y band takes priority.
            if (xRect.Contains(point))
            {
                QueryCommand qof = new QueryCommand(9);
                qof.m_nLineIndex = m_SingleLineArea.GetLineIndex();
                if (m_Chat.Query(qof))
                {
                    SCALE_TYPE scaletype = (SCALE_TYPE)qof.m_wParam;
                    if (scaletype != (SCALE_TYPE)1)
                    {
                        var leftbuttonCommand = new Command(112);
                        leftbuttonCommand.m_wParam = (SCALE_TYPE)1;
                        leftbuttonCommand.m_nLineIndex = m_SingleLineArea.GetLineIndex();
                        m_Chat.ReceiveOperateID(leftbuttonCommand);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an empty rectangle when there are no Y labels, and Contains is then false for
        /// every point.
        /// </summary>
        private Rectangle GetYRect()
        {
            int left = 0, right = 0, top = 0, bottom = 0, width = 0;
            if (m_PelsPostion.m_vecYCoordPels == null || m_PelsPostion.m_vecYCoordPels.Count == 0)
            {
                return new Rectangle();
            }
            top = m_SingleLineArea.m_FltPoint.Y;
            bottom = m_SingleLineArea.m_FlbPoint.Y;
            // With a shared Y coordinate the band starts at the line area's left edge; otherwise
            // it starts at the first Y label.
            if (m_MiddleData.m_bSameYCoord)
            {
                left = m_SingleLineArea.m_SingleRect.Left;
            }
            else
            {
                Rectangle yRect = m_PelsPostion.m_vecYCoordPels[0];
                left = yRect.Left;
            }
            right = m_PelsPostion.m_vecYCoordPels[0].Right;
            width = right - left;
            // Widens the band leftward to the widest label width. Example: left 40, right 60 gives
            // width 20; with a unit max width of 35 it becomes width 35 and left 25.
            if (width < m_PelsPostion.m_nYCoordValueUnitMaxWidth)
            {
                width = m_PelsPostion.m_nYCoordValueUnitMaxWidth;
                left = right - width;
            }
            Rectangle rect = new Rectangle(left, top, width, bottom - top);
            return rect;
        }

        /// <summary>
        /// Spans from the bottom-left plot corner to the bottom-right x and the area's bottom.
        /// Without X labels the rectangle has zero size, so no point hits it.
        /// </summary>
        private Rectangle GetXRect()
        {
            int left = 0, right = 0, top = 0, bottom = 0;
            left = m_SingleLineArea.m_FlbPoint.X;
            top = m_SingleLineArea.m_FlbPoint.Y;
            if (m_PelsPostion.m_vecXCoordPels.Count != 0)
            {
                right = m_SingleLineArea.m_FrbPoint.X;
                bottom = m_SingleLineArea.m_SingleRect.Bottom;
            }
            else
            {
                right = left;
                bottom = top;
            }
            Rectangle rect = new Rectangle(left, top, right - left, bottom - top);
            return rect;
        }

        /// <summary>
        /// Mirrors LButtonDown, but the target value is 0, so a right click sends a command only
        /// when the current scale is nonzero.
        /// </summary>
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            Rectangle yRect = GetYRect();
            Rectangle xRect = GetXRect();
            if (yRect.Contains(point))
            {
                if (m_DrawCoord.GetYMaxCoordIndex(point) != -1)
                {
                    return false;
                }
                if (m_DrawCoord.GetYMinCoordIndex(point) != -1)
                {
                    return false;
                }

                QueryCommand queryCommand = new QueryCommand(8);
                queryCommand.m_nLineIndex = m_SingleLineArea.GetLineIndex();
                if (m_Chat.Query(queryCommand))
                {
                    SCALE_TYPE scaletype = (SCALE_TYPE)queryCommand.m_wParam;
                    // Commands 111 and 112 are reused with m_wParam 0, the same command codes the
                    // left button sends with 1.
                    if (scaletype != 0)
                    {
                        Command leftButtonCommand = new Command(111);
                        leftButtonCommand.m_wParam = (SCALE_TYPE)0;
                        leftButtonCommand.m_nLineIndex = m_SingleLineArea.GetLineIndex();
                        m_Chat.ReceiveOperateID(leftButtonCommand);
                        return true;
                    }
                }
                return false;
            }
            if (xRect.Contains(point))
            {
                QueryCommand queryCommand1 = new QueryCommand(9);
                queryCommand1.m_nLineIndex = m_SingleLineArea.GetLineIndex();
                if (m_Chat.Query(queryCommand1))
                {
                    SCALE_TYPE scaletype = (SCALE_TYPE)queryCommand1.m_wParam;
                    if (scaletype != 0)
                    {
                        Command leftbuttonCommand = new Command(112);
                        leftbuttonCommand.m_wParam = (SCALE_TYPE)0;
                        leftbuttonCommand.m_nLineIndex = m_SingleLineArea.GetLineIndex();
                        m_Chat.ReceiveOperateID(leftbuttonCommand);
                        return true;
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Returns true only when the point falls in the Y or X band; a zoom cursor set further
        /// down still yields false.
        /// </summary>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            int count = m_PelsPostion.m_vecYCoordPels.Count;
            if (count == 0)
            {
                return false;
            }
            // The band's vertical extent runs from the last Y label's top to the first label's
            // bottom, and its right edge is the plot's top-left x.
            Rectangle lastYRect = m_PelsPostion.m_vecYCoordPels[count - 1];
            Rectangle yRect = new Rectangle(lastYRect.Left, lastYRect.Top,
                m_SingleLineArea.m_FltPoint.X - lastYRect.Left,
                m_PelsPostion.m_vecYCoordPels[0].Bottom - lastYRect.Top);

            // Same X extent as GetXRect, but the height is reduced below.
            int left = m_SingleLineArea.m_FlbPoint.X;
            int top = m_SingleLineArea.m_FlbPoint.Y;
            int right, bottom;
            if (m_PelsPostion.m_vecXCoordPels.Count != 0)
            {
                right = m_SingleLineArea.m_FrbPoint.X;
                bottom = m_SingleLineArea.m_SingleRect.Bottom;
            }
            else
            {
                right = left;
                bottom = top;
            }
            // Trims 12 pixels from the band height, with 10 as the fallback. Example: top 200,
            // bottom 230 gives 18; top 200, bottom 210 gives -2, which becomes 10.
            int height = bottom - top - 12;
            if (height <= 0)
            {
                height = 10;
            }
            Rectangle xRect = new Rectangle(left, top, right - left, height);

            if (yRect.Contains(point))
            {
                // The handle in hCursor is taken before any change so the current cursor can be
                // recreated over the info panels.
                Control wnd = Control.FromHandle(m_hWnd);
                IntPtr hCursor = wnd.Cursor.Handle;
                Graphics hdc = Graphics.FromHwnd(m_hWnd);
                if (hdc == null)
                {
                    return false;
                }
                // The last and first label rectangles get a red outline, drawn through
                // m_Chat.GetRect, and the pen cursor; the last label is tested first.
                if (m_PelsPostion.m_vecYCoordPels[count - 1].Contains(point))
                {
                    hdc.DrawRectangle(new Pen(Color.Red), m_Chat.GetRect(m_PelsPostion.m_vecYCoordPels[count - 1]));
                    wnd.Cursor = new Cursor(new MemoryStream(Resource.PenCursor));
                    hdc.Dispose();
                    return true;
                }
                if (m_PelsPostion.m_vecYCoordPels[0].Contains(point))
                {
                    hdc.DrawRectangle(new Pen(Color.Red), m_Chat.GetRect(m_PelsPostion.m_vecYCoordPels[0]));
                    wnd.Cursor = new Cursor(new MemoryStream(Resource.PenCursor));
                    hdc.Dispose();
                    return true;
                }
                // Over the cursor, statistics, peak list or channel info areas the existing cursor
                // is kept and nothing is drawn.
                if (m_DrawInformation.m_rtCursor.Contains(point)
                    || m_DrawInformation.m_RtStatInfo.Contains(point)
                    || m_DrawInformation.m_rtPeakList.Contains(point)
                    || m_DrawInformation.m_rtChInfo.Contains(point))
                {
                    wnd.Cursor = new Cursor(hCursor);
                    hdc.Dispose();
                    return true;
                }
                // Elsewhere in the Y band the window is invalidated, which repaints away earlier
                // red outlines, and the Y double-arrow cursor is shown.
                wnd.Invalidate();
                wnd.Cursor = new Cursor(new MemoryStream(Resource.DbArrowCursor));
                hdc.Dispose();
                return true;
            }

            // Unlike the Y branch, this creates no Graphics object and draws nothing.
            if (xRect.Contains(point) && m_bXYRespond)
            {
                Control wnd = Control.FromHandle(m_hWnd);
                wnd.Cursor = new Cursor(new MemoryStream(Resource.DbArrowCursorX));
                return true;
            }

            // These checks run in sequence without returning, so where zoom areas overlap the last
            // match wins and Y zoom overrides X zoom.
            Control control = Control.FromHandle(m_hWnd);
            Rectangle zoomRect = yRect;
            // The out parameter overwrites zoomRect, so its initial copy of yRect is never used
            // for a hit test.
            if (m_DrawInformation.GetLocalXZoomIn(out zoomRect))
            {
                if (zoomRect.Contains(point))
                {
                    control.Cursor = new Cursor(new MemoryStream(Resource.XZoom));
                }
            }
            if (m_DrawInformation.GetLocalXZoomOut(out zoomRect))
            {
                if (zoomRect.Contains(point))
                {
                    control.Cursor = new Cursor(new MemoryStream(Resource.XZoom));
                }
            }
            if (m_DrawInformation.GetLocalYZoomIn(out zoomRect))
            {
                if (zoomRect.Contains(point))
                {
                    control.Cursor = new Cursor(new MemoryStream(Resource.YZoom));
                }
            }
            if (m_DrawInformation.GetLocalYZoomOut(out zoomRect))
            {
                if (zoomRect.Contains(point))
                {
                    control.Cursor = new Cursor(new MemoryStream(Resource.YZoom));
                }
            }

            // A miss everywhere leaves the cursor unchanged.
            return false;
        }
    }
}
