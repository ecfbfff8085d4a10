/*
 * Code-behind for a user control whose content comes from XAML; construction only runs
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace Algorithm
{
    /// <summary>
    /// SurfaceScanRateView.xaml 的交互逻辑
    /// </summary>
    public partial class SurfaceScanRateView : UserControl
    {
        public SurfaceScanRateView()
        {
            InitializeComponent();
        }
    }
}
