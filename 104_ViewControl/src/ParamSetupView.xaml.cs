/*
 * Edits the list of measurement groups held in LoadDeviationModel.m_WpfParams, which the
 * constructor binds to m_LoadDataGrid. Buttons append one row or a batch of rows, remove the
 * selected rows, and save or load the list through LoadDeviationLayOut. After each resize or
 * removal, ResetId renumbers every GroupId and prunes the model's m_lstSelParam. Each signal cell
 * swaps a TextBlock for a ComboBox whose items are rebuilt every time the drop-down opens. Text
 * cells write back to their WpfParam on Enter or on losing focus. AddEvent runs in the constructor
 * and Dispose undoes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenbeVel;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 参数设置界面
    /// </summary>
    public partial class ParamSetupView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// This view changes the model's m_WpfParams and m_lstSelParam in place; it keeps no copy
        /// of them.
        /// </summary>
        private LoadDeviationModel m_LoadDeviationModel;
        /// <summary>
        /// Scratch list of the GroupIds assigned in the last ResetId pass; it is used only to prune
        /// m_lstSelParam.
        /// </summary>
        List<Int32> m_lstGroupid = new List<int>();

        public ParamSetupView(LoadDeviationModel model)
        {
            InitializeComponent();
            m_LoadDeviationModel = model;
            // The grid is bound to the model's own collection rather than a copy, so cell edits
            // land on the model's WpfParam objects.
            m_LoadDataGrid.ItemsSource = model.m_WpfParams;

            AddEvent();
        }

        // 还原所有的Id
        private void ResetId()
        {
            // Renumbers rows to their 1-based position. For example, with rows 1, 2 and 3 and row
            // 2 removed, the old row 3 becomes GroupId 2 and the list holds {1, 2}. The list is
            // cleared first so that ids from an earlier pass cannot survive the pruning.
            m_lstGroupid.Clear();
            for (int i = 0; i < m_LoadDeviationModel.m_WpfParams.Count; i++)
            {
                var param = m_LoadDeviationModel.m_WpfParams[i];
                param.GroupId = i + 1;
                m_lstGroupid.Add(param.GroupId);

                // Only blank labels get the localized default text plus the new id, so text the
                // user typed is kept even when the row's number changes.
                if (string.IsNullOrEmpty(param.PositionExplain))
                {
                    param.PositionExplain = MultiLanguage.GetText(51937) + param.GroupId;
                }
            }
            // Drops selected ids that no longer exist. In the example above, an entry 3 is
            // removed, while 1 and 2 stay even though they may now point at different rows.
            m_LoadDeviationModel.m_lstSelParam.RemoveAll(F => { return !m_lstGroupid.Contains(F); });
        }

        private List<WpfParam> GetSelectItems()
        {
            List<WpfParam> lst = new List<WpfParam>();
            // The selection is copied into a new list, so btnRemove_Click can remove rows from the
            // model without walking a collection that changes under it.
            foreach (WpfParam item in m_LoadDataGrid.SelectedItems)
            {
                lst.Add(item);
            }
            return lst;
        }


        // 第一次点击TextBlock时，则将其隐藏(相反)，将ComboBox显示(相反)
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement tb = sender as FrameworkElement;
            var wpfpara = tb.DataContext as WpfParam;

            ShowTextBlock(tb, false);
            // Relies on the cell's Grid holding the TextBlock at index 0 and the ComboBox at index
            // 1; ShowTextBlock uses the same layout.
            ComboBox cb = (tb.Parent as Grid).Children[1] as ComboBox;
            // Opening the drop-down from code raises DropDownOpened, which fills the item list
            // before it is shown.
            cb.IsDropDownOpen = true;
        }

        /// <summary>
        /// Hidden is used rather than Collapsed, so the swapped element keeps its space in the
        /// cell.
        /// </summary>
        private void ShowTextBlock(FrameworkElement element, bool isShow)
        {
            TextBlock tb = (element.Parent as Grid).Children[0] as TextBlock;
            ComboBox cb = (element.Parent as Grid).Children[1] as ComboBox;

            if (isShow)
            {
                tb.Visibility = Visibility.Visible;
                cb.Visibility = Visibility.Hidden;
            }
            else
            {
                tb.Visibility = Visibility.Hidden;
                cb.Visibility = Visibility.Visible;
            }
        }

        private void LoadSignal_DropDownClosed(object sender, EventArgs e)
        {
            FrameworkElement cb = sender as FrameworkElement;
            // Closing without a pick restores the text view; a pick also restores it in
            // LoadSignal_SelectionChanged.
            ShowTextBlock(cb, true);
        }

        private void LoadSignal_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            var wpfpara = cb.DataContext as WpfParam;
            if (cb == null || wpfpara == null)
            {
                return;
            }
            // The handler is detached while ItemsSource is replaced, so any selection change
            // caused by the new source does not overwrite the row's signal.
            cb.SelectionChanged -= LoadSignal_SelectionChanged;

            List<WpfSignal> lstWpfSignal = new List<WpfSignal>();
            // The first entry wraps no signal and lets the user clear the channel; choosing it
            // makes the row's IsValid return false.
            lstWpfSignal.Add(new WpfSignal(null));

            if (wpfpara.LoadSignal.Signal != null)
            {
                // The row's current signal is put back in the list, so it stays selectable next to
                // the signals that GetAllLeftSignal returns.
                lstWpfSignal.Add(wpfpara.LoadSignal);
            }
            List<WpfSignal> lstWpf = m_LoadDeviationModel.GetAllLeftSignal();
            lstWpfSignal.AddRange(lstWpf);

            cb.ItemsSource = lstWpfSignal;

            cb.SelectionChanged += new SelectionChangedEventHandler(LoadSignal_SelectionChanged);
        }

        private void LoadSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            var wpfpara = cb.DataContext as WpfParam;
            object selval = cb.SelectedItem;

            // A null SelectedItem leaves LoadSignal as it was.
            if (selval != null)
            {
                wpfpara.LoadSignal = selval as WpfSignal;
            }

            ShowTextBlock(sender as FrameworkElement, true);
        }

        private void PositionExplain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits the text the same way leaving the box does, so the value reaches
                // the row without a change of focus.
                PositionExplain_LostFocus(sender, e);
            }
        }

        private void PositionExplain_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null || tb.DataContext == null)
            {
                return;
            }

            WpfParam paramn = tb.DataContext as WpfParam;
            paramn.PositionExplain = tb.Text;
        }

        private void DesignValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DesignValue_LostFocus(sender, e);
            }
        }
        private void DesignValue_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null || tb.DataContext == null)
            {
                return;
            }

            WpfParam paramn = tb.DataContext as WpfParam;
            // The text is converted by ExtFun.ToFloat and stored through the setter, which
            // notifies bound views.
            paramn.DesignValue = ObdeVio.ExtFun.ToFloat(tb.Text);
        }


        #region 按钮点击
        private void AddEvent()
        {
            btnAppend.Click += new RoutedEventHandler(btnAppend_Click);
            btnBatchAppend.Click += new RoutedEventHandler(btnBatchAppend_Click);
            btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
            btnSaveParam.Click += new RoutedEventHandler(btnSaveParam_Click);
            btnLoadParam.Click += new RoutedEventHandler(btnLoadParam_Click);
        }

        private void RemoveEvent()
        {
            // Removing a new delegate instance still detaches the handler, because delegates for
            // the same method on the same object compare equal.
            btnAppend.Click -= new RoutedEventHandler(btnAppend_Click);
            btnBatchAppend.Click -= new RoutedEventHandler(btnBatchAppend_Click);
            btnRemove.Click -= new RoutedEventHandler(btnRemove_Click);
            btnSaveParam.Click -= new RoutedEventHandler(btnSaveParam_Click);
            btnLoadParam.Click -= new RoutedEventHandler(btnLoadParam_Click);
        }

        // 追加
        private void btnAppend_Click(object sender, RoutedEventArgs e)
        {
            // Asks for one more row than exists, for example 4 rows become 5.
            ChangeGroupGroup(m_LoadDeviationModel.m_WpfParams.Count + 1);
        }
        // 批量追加
        private void btnBatchAppend_Click(object sender, RoutedEventArgs e)
        {
            BatchAppendWindow win = new BatchAppendWindow();
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            win.ShowDialog();
            // Rows are added only when the dialog was confirmed through IsOK.
            if (!win.IsOK)
            {
                return;
            }

            int addcount = win.GetGroupCount();
            // The target is the current count plus the requested count, for example 4 + 3 = 7, so
            // ChangeGroupGroup adds 3 new rows.
            ChangeGroupGroup(m_LoadDeviationModel.m_WpfParams.Count + addcount);
        }

        private void ChangeGroupGroup(int count)
        {
            int oldgroup = m_LoadDeviationModel.m_WpfParams.Count;
            // An unchanged count returns early, without renumbering.
            if (count == oldgroup)
            {
                return;
            }

            if (count > oldgroup)
            {
                for (int i = 0; i < (count - oldgroup); i++)
                {
                    // Each new row starts with a placeholder signal and a blank label, which
                    // ResetId then fills with the default text and the row's id.
                    WpfParam para = new WpfParam();
                    m_LoadDeviationModel.m_WpfParams.Add(para);
                }
            }
            else
            {
                for (int i = 0; i < (oldgroup - count); i++)
                {
                    m_LoadDeviationModel.m_WpfParams.RemoveAt(i);
                }
            }
            ResetId();
        }

        // 移除
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            List<WpfParam> lst = GetSelectItems();
            foreach (WpfParam item in lst)
            {
                // With nothing selected, no row is removed, but ResetId still runs.
                m_LoadDeviationModel.m_WpfParams.Remove(item);
            }
            ResetId();
        }

        private void DeleteClick(object sender, EventArgs e)
        {
            // Forwards to the remove logic, which ignores the sender and the event arguments.
            btnRemove_Click(null, null);
        }

        // 保存参数
        private void btnSaveParam_Click(object sender, RoutedEventArgs e)
        {
            string filePath = "";
            // Only the callback sets filePath; if it yields no path, filePath stays empty and
            // nothing is written.
            WpfUtil.SaveFile(3284, ValteRio.Desktop, (F) => { filePath = F; }, 4066, false);
            if (!string.IsNullOrEmpty(filePath))
            {
                SaveParam(filePath);
            }
        }

        private void SaveParam(string filePath)
        {
            // Passes a snapshot list of the rows to LoadDeviationLayOut, which writes the file.
            LoadDeviationLayOut.SaveLayOut(filePath, m_LoadDeviationModel.m_WpfParams.ToList());
        }

        // 加载设置
        private void btnLoadParam_Click(object sender, RoutedEventArgs e)
        {
            // LoadParam is passed as the callback and receives the path that was chosen.
            WpfUtil.OpenFile(3284, ValteRio.Desktop, LoadParam, 0);
        }

        private void LoadParam(string filePath)
        {
            // LoadDeviationLayOut fills the model; this view does not call ResetId afterwards.
            LoadDeviationLayOut.LoadLayOut(filePath, m_LoadDeviationModel);
        }


        #endregion

        public void Dispose()
        {
            // Only the button handlers wired in AddEvent are detached.
            RemoveEvent();
        }
    }
}
