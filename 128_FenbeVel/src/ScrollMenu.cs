// 缺失的控件，按调用方(114 ModelShapeView.xaml 的 dh:ScrollMenu)写出
using System.Windows.Controls;

namespace FenbeVel
{
    /// <summary>
    /// A menu strip that scrolls sideways when its items are wider than the space it is given.
    /// </summary>
    public class ScrollMenu : ScrollViewer
    {
        private readonly Menu menu = new Menu();

        public ScrollMenu()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            Content = menu;
        }

        /// <summary>
        /// The menu's items.
        /// </summary>
        public ItemCollection Items
        {
            get { return menu.Items; }
        }
    }
}
