// 缺失的控件，按调用方(114 ModelShapeView.xaml 的 dh:ScrollMenu)写出
using System.Windows.Controls;

namespace FenbeVel
{
    /// <summary>
    /// A menu strip that scrolls sideways when its content is wider than the space it is given.
    /// </summary>
    public class ScrollMenu : ScrollViewer
    {
        public ScrollMenu()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }
    }
}
