/*
 * Code-behind for a user control that only loads its XAML-defined component tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// ShapeComparerView.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeComparerView : UserControl
    {
        public ShapeComparerView()
        {
            InitializeComponent();
        }
    }
}
