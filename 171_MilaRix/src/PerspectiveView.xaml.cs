/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// PerspectiveView.xaml 的交互逻辑
    /// </summary>
    public partial class PerspectiveView : UserControl
    {
        public PerspectiveView()
        {
            InitializeComponent();
        }
    }
}
