/*
 * Turns mouse and key input on one graph line into zoom or area-selection commands that are sent
 * to m_Chat. Holding Control in a focused analysis chat that is not sampling switches m_eZoomType
 * to SELPOINT. In that mode a left drag ends by sending OPERATE_SELECT_AREA with both drag ends
 * made relative to m_SingleRect. A right press on the focused parent chooses HORANDVER, and the
 * right release passes the point to the base Zoom. Releasing a key ends the mode, clears
 * _staticRect and repaints the window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DisplayCommon;
using Display;

namespace Display
{
    public class VAZoomEdit : ZoomBaseEdit
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            // A left press only records state through the base ProcessButtonDown; whether it
            // selects or clears is decided on release.
            return ProcessButtonDown(point);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            // A release with no press seen by this editor is ignored.
            if (!m_bLButtonDown) {
                return false;
            }

            m_bLButtonDown = false;
            // Outside point-selection mode, a left click inside the graph area sends
            // OPERATE_CLEAR_SELECT_AREA for this line instead of selecting.
            if (m_eZoomType != ZOOMTYPE.SELPOINT) {
                // The comparisons are strict, so a click exactly on the graph border sends
                // nothing.
                if (   point.X > m_LineArea.GetFGraphLeft()
                    && point.X < m_LineArea.GetFGraphRight()
                    && point.Y > m_LineArea.GetFGraphTop()
                    && point.Y < m_LineArea.GetFGraphBottom()) {
                    Command command = new Command(OPERATE_ID.OPERATE_CLEAR_SELECT_AREA, m_LineArea.GetLineIndex(), null, null);
                    m_Chat.ReceiveOperateID(command);
                }
                return false;
            }

            if (m_LineArea == null || m_Chat == null) {
                return false;
            }

            // The release X is clamped into the range from GetFGraphLeft to GetFGraphRight; with a
            // left edge of 40 and a release at X 10, X becomes 40.
            m_tMouseUp = point;

            if (m_tMouseUp.X < m_LineArea.GetFGraphLeft()) {
                m_tMouseUp.X = m_LineArea.GetFGraphLeft();
            }

            if (m_tMouseUp.X > m_LineArea.GetFGraphRight()) {
                m_tMouseUp.X = m_LineArea.GetFGraphRight();
            }

            if (m_tMouseMove.Y < m_LineArea.GetFGraphTop()) {
                m_tMouseMove.Y = m_LineArea.GetFGraphTop();
            }

            if (m_tMouseMove.Y > m_LineArea.GetFGraphBottom()) {
                m_tMouseMove.Y = m_LineArea.GetFGraphBottom();
            }

            // Both ends are shifted to coordinates relative to the top-left of m_SingleRect; a
            // press at (150,80) with the rect at (100,50) gives (50,30).
            Point zoompoint = new Point(m_tMouseDown.X - m_LineArea.m_SingleRect.Left, m_tMouseDown.Y - m_LineArea.m_SingleRect.Top);
            Point zoompoint1 = new Point(m_tMouseUp.X - m_LineArea.m_SingleRect.Left, m_tMouseUp.Y - m_LineArea.m_SingleRect.Top);
            bool result = false;
            // The command is sent only when the raw release point, not the clamped one, lies
            // inside m_SingleRect; otherwise the result stays false.
            if (m_LineArea.m_SingleRect.Contains(point)) {
                Command command = new Command(OPERATE_ID.OPERATE_SELECT_AREA, m_LineArea.GetLineIndex(), zoompoint, zoompoint1);
                result = m_Chat.ReceiveOperateID(command);
            }

            // Cleared on every completed selection, so the next gesture starts with no stored
            // rectangle.
            _staticRect = null;
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {

            // Selection mode starts only when the masked key equals Control, the chat is an
            // analysis chat that is not sampling, and no other zoom mode is active.
            if ((m_Chat.m_Parent.Focused || m_Chat.m_Parent.ContainsFocus) &&
                Keys.Control == (Control.ModifierKeys & key) &&
                !m_Chat.m_bSampling &&
                m_Chat.m_isAnalysisChat &&
                m_eZoomType == ZOOMTYPE.NONE
                ) {
                m_eZoomType = ZOOMTYPE.SELPOINT;
                return true;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool KeyUp(Keys key, IntPtr pWnd)
        {

            // With no mode active there is nothing to end, so only _staticRect is cleared and the
            // event is reported unhandled.
            if (ZOOMTYPE.NONE == m_eZoomType) {
                _staticRect = null;
                return false;
            }

            // Any key release ends the current mode, not only the release of Control.
            m_eZoomType = ZOOMTYPE.NONE;
            _staticRect = null;
            if (pWnd != IntPtr.Zero) {
                Control pParent = Control.FromHandle(pWnd);
                pParent.Refresh();
            }

            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            // HORANDVER is set only while the parent has focus, but ProcessButtonDown runs either
            // way.
            if (m_Chat.m_Parent.Focused || m_Chat.m_Parent.ContainsFocus) {
                m_eZoomType = ZOOMTYPE.HORANDVER;
                System.Console.WriteLine("RButtonDown " + m_eZoomType);
            }

            return ProcessButtonDown(point);
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            // Here the zoom happens on the right release, while the left release is used for
            // selection.
            return Zoom(point);
        }
    }
}
