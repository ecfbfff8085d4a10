/*
 * Code-behind for a XAML user control; its constructor only loads the markup via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParamSetup
{
    /// <summary>
    /// BridgeWayToolTip.xaml 的交互逻辑
    /// </summary>
    public partial class BridgeWayToolTip : UserControl
    {
        public BridgeWayToolTip()
        {
            InitializeComponent();
        }
    }
}
