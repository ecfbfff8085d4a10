// DH.CustomControls 的功能区分组（原库不在源码树中）：调用者只用到 Items
using System.Windows;
using System.Windows.Controls;

namespace DH.CustomControls
{
    /// <summary>
    /// 功能区分组：子控件横向排列
    /// </summary>
    public class RibbonGroupBox : ItemsControl
    {
        internal static readonly ItemsPanelTemplate HorizontalPanel = CreateHorizontalPanel();

        static ItemsPanelTemplate CreateHorizontalPanel()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            return new ItemsPanelTemplate(panel);
        }

        public RibbonGroupBox()
        {
            ItemsPanel = HorizontalPanel;
        }
    }
}
