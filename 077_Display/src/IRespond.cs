/*
 * Base class for mouse and keyboard handlers: each event hook takes a point or key plus a window
 * handle and returns false by default, and Dispose does nothing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace Display
{
    public class IRespond : IDisposable
    {
        public virtual bool LButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }
        public virtual bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }
        public virtual bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }
        public virtual bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }
        public virtual bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public virtual bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }
        public virtual bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }
        public virtual bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Dispose is virtual so a subclass that holds resources can release them, while the base
        /// class holds none.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
