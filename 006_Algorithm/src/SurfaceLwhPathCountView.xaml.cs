/*
 * Code-behind for a view whose construction only loads its XAML layout.
 */
using Common;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for SurfaceLwhPathCountView.xaml
    /// </summary>
    public partial class SurfaceLwhPathCountView : UserControl
    {
        public SurfaceLwhPathCountView()
        {
            InitializeComponent();
        }
    }
}
