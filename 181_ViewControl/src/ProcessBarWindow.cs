using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// 等待窗口：检查数据库连接期间显示不定进度条，检查结束由调用者关闭
    /// </summary>
    public class ProcessBarWindow : FenbeVel.DHWindow
    {
        public ProcessBarWindow()
        {
            Width = 300;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = new ProgressBar { Height = 20, Margin = new Thickness(10), IsIndeterminate = true };
        }
    }
}
