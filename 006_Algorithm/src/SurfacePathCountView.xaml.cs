/*
 * Code-behind for a user control defined wholly in XAML; the constructor only loads that tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// SurfacePathCountView.xaml 的交互逻辑
    /// </summary>
    public partial class SurfacePathCountView : UserControl
    {
        public SurfacePathCountView()
        {
            InitializeComponent();
        }
    }
}
