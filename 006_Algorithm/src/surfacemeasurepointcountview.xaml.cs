/*
 * Code-behind that only loads the XAML layout of the surface measure point count view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;

namespace Algorithm
{
    /// <summary>
    /// SurfaceMeasurePointCountView.xaml 的交互逻辑
    /// </summary>
    public partial class SurfaceMeasurePointCountView : UserControl
    {
        public SurfaceMeasurePointCountView()
        {
            InitializeComponent();
        }
    }
}
