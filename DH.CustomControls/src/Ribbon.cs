// DH.CustomControls 的功能区控件（原库不在源码树中）：模块按菜单建立选项卡，调用者只用到以下成员
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DH.CustomControls
{
    /// <summary>
    /// 功能区：一行选项卡（RibbonTabItem），Tabs 即其项，选中的选项卡变化时发出 SelectedTabChanged
    /// </summary>
    public class Ribbon : TabControl
    {
        public ObservableCollection<RibbonTabItem> Tabs { get; } = new ObservableCollection<RibbonTabItem>();

        public RibbonTabItem SelectedTabItem
        {
            get { return SelectedItem as RibbonTabItem; }
            set { SelectedItem = value; }
        }

        public event SelectionChangedEventHandler SelectedTabChanged;

        public Ribbon()
        {
            ItemsSource = Tabs;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedTabChanged?.Invoke(this, e);
        }
    }
}
