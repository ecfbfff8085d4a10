// DH.CustomControls 的功能区选项卡（原库不在源码树中）：调用者只用到 Groups
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DH.CustomControls
{
    /// <summary>
    /// 功能区选项卡：内容为横向排列的分组（Groups），XAML 中的子元素即分组
    /// </summary>
    [ContentProperty("Groups")]
    public class RibbonTabItem : TabItem
    {
        public ObservableCollection<RibbonGroupBox> Groups { get; } = new ObservableCollection<RibbonGroupBox>();

        /// <summary>
        /// 分组的滚动容器（选项卡的内容）
        /// </summary>
        public ScrollViewer GroupsContainer { get; }

        public RibbonTabItem()
        {
            GroupsContainer = new ScrollViewer
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = new ItemsControl { ItemsSource = Groups, ItemsPanel = RibbonGroupBox.HorizontalPanel }
            };
            Content = GroupsContainer;
        }
    }
}
