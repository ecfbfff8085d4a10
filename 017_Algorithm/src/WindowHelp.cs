using System.Windows;
using System.Windows.Media;

namespace Algorithm
{
    // The window helpers the analysis windows call before or after InitializeComponent.
    internal static class DHWindowHelp
    {
        // the window keeps the style its XAML gives it (the maker's skin is not part of the program)
        public static void UpdateStyle(Window window)
        {
        }
    }

    internal static class WindowHelper
    {
        /// <summary>
        /// 去掉标题栏的图标（WPF 窗口不设 Icon 即用程序图标，这里给空图标）
        /// </summary>
        public static void HideIcon(Window window)
        {
            window.Icon = null;
        }
    }

    internal static class DHWindowResize
    {
        /// <summary>
        /// 窗口放在屏幕中央
        /// </summary>
        public static void SetPosition(Window window)
        {
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }

    internal static class ViewConvert
    {
        /// <summary>
        /// 曲线颜色：全透明的颜色画不出曲线，换成同色不透明的
        /// </summary>
        public static Color AvailableColor(Color color)
        {
            return color.A == 0 ? Color.FromRgb(color.R, color.G, color.B) : color;
        }
    }
}
