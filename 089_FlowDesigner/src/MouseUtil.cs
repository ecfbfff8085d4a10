using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace FlowDesigner
{
    /// <summary>
    /// 鼠标位置。拖拽(DoDragDrop)期间WPF不更新Mouse.GetPosition，所以从系统光标读取。
    /// </summary>
    public static class MouseUtil
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT pt);

        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int x, int y);

        /// <summary>
        /// 光标的屏幕位置（像素）
        /// </summary>
        public static Point GetMousePosition()
        {
            POINT pt;
            GetCursorPos(out pt);
            return new Point(pt.X, pt.Y);
        }

        /// <summary>
        /// 光标的屏幕位置，换算为element所在窗口的与设备无关单位；与element自身的位置无关
        /// </summary>
        public static Point GetMousePosition(UIElement element)
        {
            Point p = GetMousePosition();
            PresentationSource source = PresentationSource.FromVisual(element);
            if (source != null && source.CompositionTarget != null)
            {
                p = source.CompositionTarget.TransformFromDevice.Transform(p);
            }
            return p;
        }

        /// <summary>
        /// 光标相对于canvas的位置
        /// </summary>
        public static Point GetMouseRelativePosition(Canvas canvas)
        {
            return canvas.PointFromScreen(GetMousePosition());
        }

        /// <summary>
        /// 相对于canvas的点，限制在canvas的范围内
        /// </summary>
        public static Point GetMousePosition(Point pRelative, Canvas canvas)
        {
            double x = System.Math.Max(0, System.Math.Min(pRelative.X, canvas.ActualWidth));
            double y = System.Math.Max(0, System.Math.Min(pRelative.Y, canvas.ActualHeight));
            return new Point(x, y);
        }

        /// <summary>
        /// 把光标移到相对于canvas的点p
        /// </summary>
        public static void SetMousePosition(Point p, Canvas canvas)
        {
            Point screen = canvas.PointToScreen(p);
            SetCursorPos((int)screen.X, (int)screen.Y);
        }
    }
}
