/*
 * Code-behind for a user control whose layout is all in XAML; the constructor only builds it.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// SurfaceLwhView.xaml 的交互逻辑
    /// </summary>
    public partial class SurfaceLwhView : UserControl
    {
        public SurfaceLwhView()
        {
            InitializeComponent();
        }
    }
}
