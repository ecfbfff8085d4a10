/*
 * Builds the WPF control from its XAML markup and, when a routed event fires, passes the bdMenu
 * element to SetToolTip.
 */
using AnalysisInterface;
using TalveDor;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Algorithm
{
    /// <summary>
    /// MathView.xaml 的交互逻辑
    /// </summary>
    public partial class MathView : UserControl, AnalysisMainForm, AnalysisChildPlugin
    {

        public MathView()
        {
            // Loads the XAML so named elements such as bdMenu exist before any handler uses them.
            InitializeComponent();
        }
        
        /// <summary>
        /// Ignores its sender and event arguments.
        /// </summary>
        private void jg(object sender, RoutedEventArgs e)
        {
            SetToolTip(bdMenu);
        }
    }
}
