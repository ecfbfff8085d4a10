using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 菜单按钮的提示：提示文字可为language.xml的文字编号，提示由标题和内容两行组成
    /// </summary>
    internal static class Global
    {
        /// <summary>
        /// 文字编号换成当前语言的文字；不是编号的原样返回
        /// </summary>
        public static string GetMenuCheckString(string text)
        {
            string result = MultiLanguage.GetText(text);
            return string.IsNullOrEmpty(result) ? text : result;
        }

        /// <summary>
        /// 给控件设置标题（粗体）加内容的提示；tipType 为提示的种类，放在提示的Tag上
        /// </summary>
        public static void SetToolTip(FrameworkElement owner, FrameworkElement control, string tipType, string title, string content)
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(new TextBlock() { Text = title, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock() { Text = content, TextWrapping = TextWrapping.Wrap, MaxWidth = 300 });
            control.ToolTip = new ToolTip() { Content = panel, Tag = tipType };
        }

        // the window keeps the style its XAML gives it on every Windows version
        public static void WindowXPAdapter_Mini(Window window)
        {
        }
    }
}
