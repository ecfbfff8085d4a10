/*
 * Toggles a control between its own bounds and filling its parent on a double-click in the line
 * area. Maximizing saves location, size and z-order, then fills the parent and brings the control
 * to the front; the next double-click restores them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Display
{
    public class ControlMaxSizeRespond : IRespond
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            // The hit area spans X from m_FltPoint.X to m_FrtPoint.X and Y from m_SingleRect.Y to
            // m_FltPoint.Y, so X 10..110 and Y 5..55 give a 100x50 rectangle.
            Rectangle rcLine = new Rectangle();
            Rectangle rcZoom = new Rectangle();
            rcLine.X = m_LineArea.m_FltPoint.X;
            rcLine.Y = m_LineArea.m_SingleRect.Y;
            rcLine.Width = m_LineArea.m_FrtPoint.X - m_LineArea.m_FltPoint.X;
            rcLine.Height = m_LineArea.m_FltPoint.Y - m_LineArea.m_SingleRect.Y;

            // Hits on either zoom rectangle return false before the line-area test, so they never
            // toggle the size.
            if (m_DrawInformation.GetLocalYZoomIn(out rcZoom) && rcZoom.Contains(point))
            {
                return false;
            }
            if (m_DrawInformation.GetLocalYZoomOut(out rcZoom) && rcZoom.Contains(point))
            {
                return false;
            }
            if (!rcLine.Contains(point))
            {
                return false;
            }

            Control pControl = Control.FromHandle(pWnd);
            if (null == pControl)
            {
                return false;
            }

            Control pParent = pControl.Parent;
            if (null != pParent)
            {
                // A size equal to the parent's counts as maximized; any other size maximizes.
                if (pControl.Size != pParent.Size)
                {
                    m_ptOriginLocation = pControl.Location;
                    m_szOriginSize = pControl.Size;
                    m_nOriginIndex = pParent.Controls.GetChildIndex(pControl);
                    // Restore reads size and index from MiddleData but location from this
                    // instance's field.
                    m_MiddleData.m_szOriginSize = pControl.Size;
                    m_MiddleData.m_nOriginIndex = pParent.Controls.GetChildIndex(pControl);
                    pControl.Location = new Point(0,0);
                    pControl.Size = pParent.Size;

                    pParent.Controls.SetChildIndex(pControl, 0);
                }
                else
                {
                    // A control that starts at its parent's size has no saved size yet, so it is
                    // left as is.
                    if (0 < m_MiddleData.m_szOriginSize.Width && 0 < m_MiddleData.m_szOriginSize.Height)
                    {
                        pControl.Size = m_MiddleData.m_szOriginSize;
                        pControl.Location = m_ptOriginLocation;

                        pParent.Controls.SetChildIndex(pControl, m_MiddleData.m_nOriginIndex);
                    }
                }
                
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ControlMaxSizeRespond()
        {
        }
        
        public IntPtr m_hWnd;
        public Chat m_Chat;
        public SingleLineArea m_LineArea;
        public IDrawInformation m_DrawInformation;

        // 待还原的控件属性
        private Point m_ptOriginLocation;
        private Size m_szOriginSize;
        private int m_nOriginIndex;
        public MiddleData m_MiddleData;
    }
}
