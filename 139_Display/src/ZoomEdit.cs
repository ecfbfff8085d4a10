/*
 * Gives a graph line zoom-only input handling: holding Control on a focused parent sets HORANDVER
 * when m_bXY is true, and HORIZONTAL otherwise. A left drag then ends in the base Zoom. The right
 * button resets the press flag and the mode instead of zooming. Any key release ends the mode and
 * repaints the parent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DisplayCommon;
using Display;

namespace Display
{
    public class ZoomEdit : ZoomBaseEdit
    {
        public ZoomEdit() : base()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            return ProcessButtonDown(point);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            // Clears both the press flag and the mode, and reports the event unhandled.
            m_bLButtonDown = false;
            m_eZoomType = ZOOMTYPE.NONE;
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            // Unlike VAZoomEdit, the zoom happens on the left release.
            return Zoom(point);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            if (   (m_Chat.m_Parent.Focused || m_Chat.m_Parent.ContainsFocus)
                && Keys.Control == (Control.ModifierKeys & key)) {
                // m_bXY chooses between zooming on both axes and zooming on the horizontal axis
                // only.
                if (m_bXY) {
                    m_eZoomType = ZOOMTYPE.HORANDVER;
                }else{
                    m_eZoomType = ZOOMTYPE.HORIZONTAL;
                }
                return true;
            }

            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            if (ZOOMTYPE.NONE == m_eZoomType) {
                _staticRect = null;
                return false;
            }

            // Any key release ends the mode, as in VAZoomEdit.KeyUp.
            m_eZoomType = ZOOMTYPE.NONE;
            _staticRect = null;
            if (pWnd != IntPtr.Zero) {
                Control pParent = Control.FromHandle(pWnd);
                pParent.Refresh();
            }
            return true;
        }
    }
}
