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
            InitializeComponent();
        }
        
        //数据表格控件滚动
        private void datagrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A wheel scroll moves rows under the hint, so the hint is cleared unless the
            // _blToolTip flag is set.
            if (!_blToolTip)
                SetToolTip(null);
        }
        private void datagrid_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                // Cell selection is cleared whenever the command's source is a TextBox.
                datagrid.UnselectAllCells();
            }
        }
        private void jg(object sender, RoutedEventArgs e)
        {
            // The hint is re-anchored to the menu area.
            SetToolTip(bdMenu);
        }
    }
}
