/*
 * Code-behind for a user control that is its own data context and returns itself from
 * GetUserControl. Its ShowSetup handler raises SetupClick, and its ShowColor handler replaces a
 * SignalMessage's color with the result of ElriTix.GetColor. Preview handlers send wheel scrolling
 * to scrollViewer and block the grid's delete command.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// SpectrumListView.xaml 的交互逻辑
    /// </summary>
    public partial class SpectrumListView : UserControl, AnalysisMainForm
    {
        public event EventHandler SetupClick;

        public SpectrumListView()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        public void SetInterface(Analysis _Analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {
        }

        private void ShowSetup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EventHandler handler = SetupClick;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        private void ShowColor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SignalMessage message = e.Parameter as SignalMessage;
            message.Color = ElriTix.GetColor(message.Color);
        }

        private void datagrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Subtracting Delta moves the offset against the wheel direction: offset 300 with
            // Delta 120 becomes 180.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        }

        private void datagrid_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == DataGrid.DeleteCommand)
            {
                // Handling the query without setting CanExecute leaves it false, so the grid
                // cannot delete rows.
                e.Handled = true;
            }
        }
    }
}
