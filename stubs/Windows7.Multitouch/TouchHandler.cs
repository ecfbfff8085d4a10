// Stand-in for Windows7.Multitouch.TouchHandler, TouchEventArgs and
// Windows7.Multitouch.WinForms.Factory of the Windows 7 Multitouch .NET interop library, which no
// registry serves: registers a Windows Forms control for WM_TOUCH and raises TouchDown/TouchMove/
// TouchUp with the touch id and the point in client coordinates.
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Windows7.Multitouch
{
    public class TouchEventArgs : EventArgs
    {
        public TouchEventArgs(int id, Point location)
        {
            Id = id;
            Location = location;
        }
        public int Id { get; private set; }
        public Point Location { get; private set; }
    }

    public class TouchHandler : NativeWindow
    {
        private const int WM_TOUCH = 0x0240;
        private const int TOUCHEVENTF_MOVE = 0x1, TOUCHEVENTF_DOWN = 0x2, TOUCHEVENTF_UP = 0x4;

        [StructLayout(LayoutKind.Sequential)]
        private struct TOUCHINPUT
        {
            public int x, y;
            public IntPtr hSource;
            public int dwID, dwFlags, dwMask, dwTime;
            public IntPtr dwExtraInfo;
            public int cxContact, cyContact;
        }

        [DllImport("user32")]
        private static extern bool RegisterTouchWindow(IntPtr hWnd, uint ulFlags);
        [DllImport("user32")]
        private static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [Out] TOUCHINPUT[] pInputs, int cbSize);
        [DllImport("user32")]
        private static extern void CloseTouchInputHandle(IntPtr lParam);

        private readonly Control control;

        public event EventHandler<TouchEventArgs> TouchDown;
        public event EventHandler<TouchEventArgs> TouchMove;
        public event EventHandler<TouchEventArgs> TouchUp;

        protected TouchHandler(Control control)
        {
            this.control = control;
            if (control.IsHandleCreated)
                Attach();
            control.HandleCreated += (s, e) => Attach();
        }

        private void Attach()
        {
            AssignHandle(control.Handle);
            RegisterTouchWindow(control.Handle, 0);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg != WM_TOUCH)
            {
                base.WndProc(ref m);
                return;
            }
            int count = (int)((long)m.WParam & 0xffff);
            TOUCHINPUT[] inputs = new TOUCHINPUT[count];
            if (GetTouchInputInfo(m.LParam, count, inputs, Marshal.SizeOf(typeof(TOUCHINPUT))))
            {
                foreach (TOUCHINPUT ti in inputs)
                {
                    // 坐标单位为百分之一像素（屏幕坐标）
                    TouchEventArgs e = new TouchEventArgs(ti.dwID, control.PointToClient(new Point(ti.x / 100, ti.y / 100)));
                    EventHandler<TouchEventArgs> handler =
                        (ti.dwFlags & TOUCHEVENTF_DOWN) != 0 ? TouchDown :
                        (ti.dwFlags & TOUCHEVENTF_UP) != 0 ? TouchUp :
                        (ti.dwFlags & TOUCHEVENTF_MOVE) != 0 ? TouchMove : null;
                    if (handler != null)
                        handler(control, e);
                }
                CloseTouchInputHandle(m.LParam);
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
    }
}

namespace Windows7.Multitouch.WinForms
{
    public static class Factory
    {
        public static T CreateHandler<T>(Control control) where T : TouchHandler
        {
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { control }, null);
        }
    }
}
