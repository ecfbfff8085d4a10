/*
 * Shows the analysis's math groups as DataGrid rows and keeps three orderings in step when rows
 * move or are deleted: the ListCollectionView, the Groups list and m_analysis.Groups. SetInterface
 * stores the analysis and its lookup and project interfaces, then builds the rows. Routed command
 * handlers select a row and open its setup window, or replace a signal's colour. The move and
 * delete button states are set after each move or delete and on every selection change. A mouse
 * press inside a Control commits pending row edits in the grid's DataGrids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using AnalysisInterface;
using FenbeVel;
using FuntionLib;
using PreviewControl;

using DHCompute;

namespace Algorithm
{
    /// <summary>
    /// MathView.xaml 的交互逻辑
    /// </summary>
    public partial class MathView : UserControl, AnalysisMainForm, AnalysisChildPlugin
    {
        #region AnalysisChildPlugin 成员
        /// <summary>
        /// 移除通道
        /// </summary>
        /// <param name="_group"></param>
        private void ReMove(Group _group)
        {
            // The group is removed from the analysis first, then InitGroup rebuilds the rows from
            // it.
            m_analysis.DelGroup(_group);
            InitGroup();
        }
        private void AddSignal(Group _group)
        {
            // The row is matched by Number against the group's iIndex; if no row matches, only the
            // grid refresh below runs.
            List<GroupMessage> messages = Groups.Where(x => x.Number == _group.iIndex).ToList();
            if (messages.Count > 0)
            {
                // Signal status is refreshed before InitMath so the row reflects the newly added
                // signal.
                messages[0].SignalStatus = ((Group)messages[0]).GetGroupSignalStatus();
                InitMath(messages[0]);
            }
            // Clearing ItemsSource and assigning it again makes the grid regenerate every row.
            datagrid.ItemsSource = null;
            datagrid.ItemsSource = ListCollectionView;
        }
        #endregion

        #region AnalysisMainForm 成员
        public void SetInterface(Analysis _analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {
            // Throws InvalidCastException unless the analysis passed in is an AnalysisMath.
            m_analysis = (AnalysisMath)_analysis;
            m_ilookupSignal = _ilookupSignal;
            m_Project = _iproject;
            InitGroup();
            CheckedAccredited();
        }

        public UserControl GetUserControl()
        {
            return this;
        }
        #endregion
        /// <summary>
        /// 显示设置窗口
        /// </summary>
        private void ShowSetup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GroupMessage message = null;
            if (e == null)
                return;
            if (e.Parameter == null)
                return;
            message = (e.Parameter as GroupMessage);
            // The row is selected before the window opens, so the grid highlights the group being
            // set up.
            datagrid.SelectedItem = message;
            ShowChildWindow((Group)message, null);
        }
        /// <summary>
        /// 设置通道颜色
        /// </summary>
        private void ShowColor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e == null)
                return;
            if (e.Parameter == null)
                return;
            SignalMessage message = (e.Parameter as SignalMessage);
            // The current colour is passed in and the returned colour replaces it on the signal.
            message.Color = ViewConvert.AvailableColor(message.Color);
        }

        /// <summary>
        /// 下调
        /// </summary>
        private void btnMoveDown_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as DHImageButton).Focus();
            GroupMessage outPut = ListCollectionView.CurrentItem as GroupMessage;
            int iIndex = Groups.IndexOf(outPut);
            // Only moves when the item is not already last. If there is no current item, IndexOf
            // returns -1 and nothing happens.
            if (iIndex >= 0 && iIndex < Groups.Count - 1)
            {
                // Pending edits are committed first, because ListCollectionView does not allow
                // removal during an edit transaction.
                ListCollectionView.CommitEdit();
                ListCollectionView.RemoveAt(iIndex);
                // The code relies on view positions matching Groups positions. Example with five
                // rows and the current item at 2: it is removed, then inserted at 3, and
                // m_analysis.Groups gets the same move.
                Groups.Insert(iIndex + 1, outPut);
                // Removing the item moves currency away, so it is made current again.
                ListCollectionView.MoveCurrentTo(outPut);
                m_analysis.Groups.RemoveAt(iIndex);
                m_analysis.Groups.Insert(iIndex + 1, (Group)outPut);
                // If the item is now the last row, it cannot move further down.
                if (ListCollectionView.CurrentPosition == ListCollectionView.Count - 1)
                {
                    btnMoveDown.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// 上调
        /// </summary>
        private void btnMoveUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as DHImageButton).Focus();
            GroupMessage outPut = ListCollectionView.CurrentItem as GroupMessage;
            int iIndex = Groups.IndexOf(outPut);
            // iIndex > 0 excludes both the first row and -1 (no current item).
            if (iIndex > 0)
            {
                ListCollectionView.CommitEdit();
                ListCollectionView.RemoveAt(iIndex);
                Groups.Insert(iIndex - 1, outPut);
                ListCollectionView.MoveCurrentTo(outPut);
                m_analysis.Groups.RemoveAt(iIndex);
                m_analysis.Groups.Insert(iIndex - 1, (Group)outPut);
                if (ListCollectionView.CurrentPosition == 0)
                {
                    btnMoveUp.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        private void btnDelete_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as DHImageButton).Focus();
            ListCollectionView.CommitEdit();
            GroupMessage outPut = ListCollectionView.CurrentItem as GroupMessage;
            if (outPut != null)
            {
                //删除通道
                m_analysis.DelGroup((Group)outPut);
                ListCollectionView.Remove(outPut);
            }
            // With no rows, all three buttons are disabled; with one row, only the moves are. With
            // two or more rows, the states are left as they are.
            int num = ListCollectionView.Count;
            if (num == 0)
            {
                btnMoveDown.IsEnabled = false;
                btnMoveUp.IsEnabled = false;
                btnDelete.IsEnabled = false;
            }
            else if (num == 1)
            {
                btnMoveDown.IsEnabled = false;
                btnMoveUp.IsEnabled = false;
            }
        }
        /// <summary>
        /// 通道选择按钮状态
        /// </summary>
        private void datagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Example with three rows: at position 0 up is off and down on; at 2 up is on and down
            // off; at 1 both are on. With a single row at 0, nothing changes. With an empty view,
            // CurrentPosition -1 equals Count - 1, so the second branch runs.
            if (ListCollectionView.CurrentPosition == 0)
            {
                if (ListCollectionView.Count > 1)
                {
                    btnMoveUp.IsEnabled = false;
                    btnMoveDown.IsEnabled = true;
                }
            }
            else if (ListCollectionView.CurrentPosition == ListCollectionView.Count - 1)
            {
                btnMoveUp.IsEnabled = true;
                btnMoveDown.IsEnabled = false;
            }
            else
            {
                btnMoveUp.IsEnabled = true;
                btnMoveDown.IsEnabled = true;
            }
        }
        /// <summary>
        /// 控制自动滚动条
        /// </summary>
        private void datagrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

            // Delta is positive for a wheel-up notch (120), so subtracting it lowers the offset
            // and scrolls toward the top.
            scrollViewer.ScrollToVerticalOffset((scrollViewer.VerticalOffset - e.Delta)); // 用偏移量控制滚动
            //数据表格控件滚动
            // A wheel scroll moves rows under the hint, so the hint is cleared unless the
            // _blToolTip flag is set.
            if (!_blToolTip)
                SetToolTip(null);

        }
        /// <summary>
        /// 删除
        /// </summary>
        private void datagrid_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The Delete key is routed to the button handler, which ignores its event args.
            // Marking the event handled keeps the DataGrid from deleting the row itself.
            if (e.Command == DataGrid.DeleteCommand)
            {
                btnDelete_MouseLeftButtonDown(btnDelete, null);
                e.Handled = true;
            }
            if (sender is TextBox)
            {
                datagrid.UnselectAllCells();
            }
        }

        private void datagrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // True when the pressed element or any visual ancestor is a Control. For example, a
            // TextBlock inside a cell resolves to the cell.
            if (IsUnderTableHeader(e.OriginalSource as DependencyObject))
            {
                //提交表格当前编辑状态
                CommitTables(datagrid);
            }
        }
        /// <summary>
        /// 判断DependencyObject是否位于Control内部
        /// 选中节点，结束时提交数据
        /// </summary>
        private bool IsUnderTableHeader(DependencyObject control)
        {
            DependencyObject parent = null;
            if (control is Control)
            {
                return true;
            }
            else
            {
                // It climbs one visual parent per call and returns false only on reaching the root
                // without finding a Control.
                parent = VisualTreeHelper.GetParent(control);
                if (parent == null) { return false; }
            }
            return IsUnderTableHeader(parent);
        }

        /// <summary>
        /// 提交DataGrid内部所有的DataGrid的数据
        /// </summary>
        private void CommitTables(DependencyObject control)
        {
            DataGrid dataGrid = null;
            // On each branch the search stops at the first DataGrid found, so grids nested inside
            // it are not visited separately.
            if (control is DataGrid)
            {
                dataGrid = control as DataGrid;
                // Passing true commits the row and also ends edit mode.
                dataGrid.CommitEdit(DataGridEditingUnit.Row, true);
            }
            else
            {
                int count = VisualTreeHelper.GetChildrenCount(control);
                if (count <= 0){return;}
                for (int i = 0; i < count; i++)
                {
                    CommitTables(VisualTreeHelper.GetChild(control, i));
                }
            }
        }
    }
}
