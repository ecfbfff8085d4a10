/*
 * Handles drag-to-zoom on one line graph area. ProcessButtonDown records the anchor when a press
 * lands inside the area and a line is detached or active. While the button is held, MouseMove
 * clamps the cursor to the graph bounds and draws an inverted frame on screen, first erasing the
 * one kept in _staticRect. On release, Zoom clamps the point, makes both points relative to the
 * area's rectangle and sends a command, chosen by the zoom type, to the Chat controller. It then
 * resets the zoom type to NONE, so each zoom needs its type set again.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Timers;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Display
{
    public class ZoomBaseEdit : IRespond
    {
        /// <summary>
        /// Neither object is assigned here; their m_bActiveLine and m_bLineDetach flags decide
        /// whether a press may start a drag.
        /// </summary>
        public Condition m_Condition;
        public MiddleData m_MiddleData;

        /// <summary>
        /// Starts with no press in progress and no zoom mode, so MouseMove and Zoom return false
        /// until both a press and a zoom type exist.
        /// </summary>
        public ZoomBaseEdit()
        {
            m_bLButtonDown = false;
            m_eZoomType = ZOOMTYPE.NONE;
        }

        public void SetLineArea(SingleLineArea LineArea)
        {
            m_LineArea = LineArea;
        }

        public void SetViewController(Chat chat)
        {
            m_Chat = chat;
        }

        /// <summary>
        /// Horizontal feedback: the band always covers the full graph height, and only X follows
        /// the cursor. For example, press X=100 and cursor X=60 give a band at X=60 with width 40.
        /// When the X values are equal, the old band is erased and no new one is drawn.
        /// </summary>
        protected bool ZoomX(Point point, IntPtr pWnd)
        {
            m_tMouseMove = point;

            if (m_tMouseMove.X < m_LineArea.GetFGraphLeft())
            {
                m_tMouseMove.X = m_LineArea.GetFGraphLeft();
            }
            else if (m_tMouseMove.X > m_LineArea.GetFGraphRight())
            {
                m_tMouseMove.X = m_LineArea.GetFGraphRight();
            }

            if (m_tMouseMove.Y < m_LineArea.GetFGraphTop())
            {
                m_tMouseMove.Y = m_LineArea.GetFGraphTop();
            }
            else if (m_tMouseMove.Y > m_LineArea.GetFGraphBottom())
            {
                m_tMouseMove.Y = m_LineArea.GetFGraphBottom();
            }

            Control ctl = Control.FromHandle(pWnd);
            Graphics g = Graphics.FromHwnd(pWnd);
            // Only the pen's colour is used, because DrawReversibleFrame takes a colour rather
            // than a pen.
            Pen pen = new Pen(Color.FromArgb(128, 128, 128), 1);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

            // DrawReversibleFrame inverts pixels, so drawing the previous rectangle again restores
            // them. This must come before the new frame, or every earlier frame would stay on
            // screen as a trail.
            if (_staticRect.HasValue)
            {
                ControlPaint.DrawReversibleFrame(m_Chat.GetRect(_staticRect.Value), pen.Color, FrameStyle.Thick);
                _staticRect = null;
            }

            if (m_tMouseDown.X < m_tMouseMove.X)
            {
                Rectangle rect = new Rectangle(m_tMouseDown.X, m_LineArea.GetFGraphTop(), m_tMouseMove.X - m_tMouseDown.X, m_LineArea.GetFGraphBottom() - m_LineArea.GetFGraphTop());
                // The rectangle is converted to screen coordinates because DrawReversibleFrame
                // draws on the screen, not in the control; the stored value is what the next call
                // erases.
                _staticRect = ctl.RectangleToScreen(rect);

                ControlPaint.DrawReversibleFrame(m_Chat.GetRect(_staticRect.Value), pen.Color, FrameStyle.Thick);
            }
            else if (m_tMouseDown.X > m_tMouseMove.X)
            {
                Rectangle rect = new Rectangle(m_tMouseMove.X, m_LineArea.GetFGraphTop(), m_tMouseDown.X - m_tMouseMove.X, m_LineArea.GetFGraphBottom() - m_LineArea.GetFGraphTop());
                _staticRect = ctl.RectangleToScreen(rect);

                ControlPaint.DrawReversibleFrame(m_Chat.GetRect(_staticRect.Value), pen.Color, FrameStyle.Thick);
            }
            g.Dispose();
            return true;
        }

        protected bool ZoomY(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Draws a free rectangle between the anchor and the cursor. The four branches order the
        /// corners so that width and height stay positive. For example, anchor (50,80) and cursor
        /// (20,120) match the last branch and give a rectangle at (20,80) of size 30x40. If either
        /// coordinate equals the anchor's, no branch matches and only the erase happens.
        /// </summary>
        protected bool ZoomXY(Point point, IntPtr pWnd)
        {
            m_tMouseMove = point;

            if (m_tMouseMove.X < m_LineArea.GetFGraphLeft())
            {
                m_tMouseMove.X = m_LineArea.GetFGraphLeft();
            }
            else if (m_tMouseMove.X > m_LineArea.GetFGraphRight())
            {
                m_tMouseMove.X = m_LineArea.GetFGraphRight();
            }

            if (m_tMouseMove.Y < m_LineArea.GetFGraphTop())
            {
                m_tMouseMove.Y = m_LineArea.GetFGraphTop();
            }
            else if (m_tMouseMove.Y > m_LineArea.GetFGraphBottom())
            {
                m_tMouseMove.Y = m_LineArea.GetFGraphBottom();
            }
            Control ctl = Control.FromHandle(pWnd);
            Graphics g = Graphics.FromHwnd(pWnd);
            Pen pen = new Pen(Color.FromArgb(128, 128, 128), 1);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

            if (_staticRect.HasValue)
            {
                ControlPaint.DrawReversibleFrame(m_Chat.GetRect(_staticRect.Value), pen.Color, FrameStyle.Thick);
                _staticRect = null;
            }

            if (m_tMouseDown.X < m_tMouseMove.X && m_tMouseDown.Y < m_tMouseMove.Y)
            {
                Rectangle rect1 = new Rectangle(m_tMouseDown.X, m_tMouseDown.Y, m_tMouseMove.X - m_tMouseDown.X, m_tMouseMove.Y - m_tMouseDown.Y);
                _staticRect = ctl.RectangleToScreen(rect1);
                ControlPaint.DrawReversibleFrame(m_Chat.GetRect(_staticRect.Value), pen.Color, FrameStyle.Thick);
            }
            else if (m_tMouseDown.X > m_tMouseMove.X && m_tMouseDown.Y > m_tMouseMove.Y)
            {
                Rectangle rect = new Rectangle(m_tMouseMove.X, m_tMouseMove.Y, m_tMouseDown.X - m_tMouseMove.X, m_tMouseDown.Y - m_tMouseMove.Y);
                _staticRect = ctl.RectangleToScreen(rect);
                ControlPaint.DrawReversibleFrame(m_Chat.GetRect(_staticRect.Value), pen.Color, FrameStyle.Thick);
            }
            else if (m_tMouseDown.X < m_tMouseMove.X && m_tMouseDown.Y > m_tMouseMove.Y)
            {
                Rectangle rect2 = new Rectangle(m_tMouseDown.X, m_tMouseMove.Y, m_tMouseMove.X - m_tMouseDown.X, m_tMouseDown.Y - m_tMouseMove.Y);
                _staticRect = ctl.RectangleToScreen(rect2);
                ControlPaint.DrawReversibleFrame(m_Chat.GetRect(_staticRect.Value), pen.Color, FrameStyle.Thick);
            }
            else if (m_tMouseDown.X > m_tMouseMove.X && m_tMouseDown.Y < m_tMouseMove.Y)
            {
                Rectangle rect = new Rectangle(m_tMouseMove.X, m_tMouseDown.Y, m_tMouseDown.X - m_tMouseMove.X, m_tMouseMove.Y - m_tMouseDown.Y);
                _staticRect = ctl.RectangleToScreen(rect);
                ControlPaint.DrawReversibleFrame(m_Chat.GetRect(_staticRect.Value), pen.Color, FrameStyle.Thick);
            }
            g.Dispose();
            return true;
        }

        /// <summary>
        /// A press outside m_SingleRect, or with neither flag set, changes nothing and returns
        /// false. The anchor is stored only when no press is already recorded, so a repeated
        /// button-down keeps the first point. The held flag is set even when no zoom type is
        /// chosen, but true is returned only when one is.
        /// </summary>
        protected bool ProcessButtonDown(Point point)
        {
            if (!m_LineArea.m_SingleRect.Contains(point))
                return false;

            if (!m_MiddleData.m_bLineDetach && !m_Condition.m_bActiveLine)
                return false;

            if (!m_bLButtonDown)
            {
                m_tMouseDown = point;
                m_tMouseMove = point;
            }
            m_bLButtonDown = true;

            if (m_eZoomType == ZOOMTYPE.NONE)
                return false;

            return true;
        }

        /// <summary>
        /// The held flag is cleared before the other checks, so a release ends the drag even when
        /// Zoom returns early.
        /// </summary>
        protected bool Zoom(Point point)
        {
            if (!m_bLButtonDown)
                return false;

            m_bLButtonDown = false;

            if (m_LineArea == null || m_Chat == null)
                return false;

            if (m_eZoomType == ZOOMTYPE.NONE)
                return false;

            m_tMouseUp = point;

            if (m_tMouseUp.X < m_LineArea.GetFGraphLeft())
                m_tMouseUp.X = m_LineArea.GetFGraphLeft();

            if (m_tMouseUp.X > m_LineArea.GetFGraphRight())
                m_tMouseUp.X = m_LineArea.GetFGraphRight();

            if (m_tMouseUp.Y < m_LineArea.GetFGraphTop())
                m_tMouseUp.Y = m_LineArea.GetFGraphTop();

            if (m_tMouseUp.Y > m_LineArea.GetFGraphBottom())
                m_tMouseUp.Y = m_LineArea.GetFGraphBottom();

            // The points become relative to the area's rectangle. For example, with Left=10 and
            // Top=20, a press at (110,70) gives p1 = (100,50). The anchor is not clamped here,
            // only the release point.
            Point p1 = new Point(m_tMouseDown.X - m_LineArea.m_SingleRect.Left, m_tMouseDown.Y - m_LineArea.m_SingleRect.Top);
            Point p2 = new Point(m_tMouseUp.X - m_LineArea.m_SingleRect.Left, m_tMouseUp.Y - m_LineArea.m_SingleRect.Top);
            Command command = null;
            // SELPOINT has no case here, so for that type no command is sent and the result is
            // false.
            switch (m_eZoomType)
            {
                case ZOOMTYPE.HORIZONTAL:
                    command = new Command(124, m_LineArea.GetLineIndex(), p1, p2);
                    break;
                case ZOOMTYPE.VERTICAL:
                    command = new Command(125, m_LineArea.GetLineIndex(), p1, p2);
                    break;
                case ZOOMTYPE.HORANDVER:
                    command = new Command(126, m_LineArea.GetLineIndex(), p1, p2);
                    break;
            }

            bool bResult = false;
            if (command != null)
                bResult = m_Chat.ReceiveOperateID(command);

            // Resetting the type and the stored frame means the next drag needs a new zoom type
            // and does not try to erase this frame.
            m_eZoomType = ZOOMTYPE.NONE;
            _staticRect = null;
            return bResult;
        }

        /// <summary>
        /// Frames are drawn only between a recorded press and its release. SELPOINT uses the same
        /// free-rectangle feedback as HORANDVER.
        /// </summary>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            if (m_LineArea == null)
                return false;

            if (!m_bLButtonDown)
                return false;

            switch (m_eZoomType)
            {
                case ZOOMTYPE.HORIZONTAL:
                    return ZoomX(point, pWnd);
                case ZOOMTYPE.VERTICAL:
                    return ZoomY(point, pWnd);
                case ZOOMTYPE.HORANDVER:
                case ZOOMTYPE.SELPOINT:
                    return ZoomXY(point, pWnd);
            }
            return false;
        }

        #region 私有成员
        protected SingleLineArea m_LineArea;
        protected Chat m_Chat;
        /// <summary>
        /// The press anchor in client coordinates. It is unclamped and is kept until the next press
        /// that follows a release.
        /// </summary>
        protected Point m_tMouseDown;
        /// <summary>
        /// The clamped cursor position from the latest move.
        /// </summary>
        protected Point m_tMouseMove;
        protected Point m_tMouseUp;
        protected bool m_bLButtonDown;
        /// <summary>
        /// The screen rectangle of the frame currently inverted on screen, or null when none is
        /// shown; it is passed through GetRect both when drawn and when erased.
        /// </summary>
        protected Rectangle? _staticRect = null; // The static rectangle
        protected ZOOMTYPE m_eZoomType;
        public bool m_bXY;
        #endregion
    }
}
