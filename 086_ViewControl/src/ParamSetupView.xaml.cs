/*
 * A user control that edits the model's strain-gauge rows. The grid is bound to
 * model.m_WpfStrainParams, and buttons add one row, add a batch chosen in BatchAppendWindow,
 * remove the selected rows, or save and load the rows through FatigueTestLayOut. After each add or
 * remove, ResetStrainId renumbers the rows from 1, fills in empty position text and drops selected
 * group ids that no longer exist. Each row's signal cell swaps a TextBlock for a ComboBox while a
 * signal is being chosen. A hosted YBH control is placed through SetYBHControl, refreshed by
 * reflection and disposed together with this view.
 */
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Reflection;

namespace ViewControl
{
    /// <summary>
    /// ParamSetupView.xaml 的交互逻辑
    /// </summary>
    public partial class ParamSetupView : UserControl
    {
        FatigueTestModel m_FatigueTestModel;
        /// <summary>
        /// Must implement IDisposable, since it is cast and disposed when it is replaced and when
        /// this view is disposed.
        /// </summary>
        UserControl m_YBHControl;
        /// <summary>
        /// 所有的应变片组号
        /// </summary>
        List<int> m_lstAllGroupid = new List<int>();

        #region 初始化

        public ParamSetupView(FatigueTestModel model)
        {
            InitializeComponent();
            m_FatigueTestModel = model;
            // The grid shows the model's own list, not a copy, so the buttons below change the
            // list the model holds.
            m_StrainDataGrid.ItemsSource = model.m_WpfStrainParams;
            AddEvent();
        }

        public void SetYBHControl(UserControl ybhcontrol)
        {
            // The previous control is disposed before the new one takes its place in the panel.
            if (m_YBHControl != null)
            {
                (m_YBHControl as IDisposable).Dispose();
            }
            m_YBHControl = ybhcontrol;
            ybhPanel.Content = ybhcontrol;
        }

        private void ResetStrainId()
        {
            m_lstAllGroupid.Clear();
            // Group ids follow row order. For example, after the middle row of ids 1, 2, 3 is
            // removed, the two remaining rows become 1 and 2. An empty position text becomes
            // localized text 51968 followed by the id.
            for (int i = 0; i < m_FatigueTestModel.m_WpfStrainParams.Count; i++)
            {
                WpfParam param = m_FatigueTestModel.m_WpfStrainParams[i];
                param.GroupId = i + 1;
                m_lstAllGroupid.Add(param.GroupId);
                if (string.IsNullOrEmpty(param.PositionExplain))
                {
                    param.PositionExplain = MultiLanguage.GetText(51968) + param.GroupId;
                }
            }

            // Selected ids beyond the new row count are dropped: with two rows left, a selected id
            // 3 is removed.
            m_FatigueTestModel.m_lstSelStrainParam.RemoveAll(F => !m_lstAllGroupid.Contains(F));
        }

        /// <summary>
        /// 获取应变选择项
        /// </summary>
        /// <returns></returns>
        private List<WpfParam> GetSelectStrainItems()
        {
            // SelectedItems is copied first, because removing rows from the source changes the
            // selection while it would be looped over.
            List<WpfParam> lstSelectParam = new List<WpfParam>();
            foreach (WpfParam param in m_StrainDataGrid.SelectedItems)
            {
                lstSelectParam.Add(param);
            }
            return lstSelectParam;
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            ShowTextBlock(element, false);
            // Relies on the cell template: a Grid whose first child is the TextBlock and whose
            // second is the ComboBox.
            ComboBox comboSignal = (element.Parent as Grid).Children[1] as ComboBox;
            comboSignal.IsDropDownOpen = true;
        }

        private void ShowTextBlock(FrameworkElement element, bool isShow)
        {
            TextBlock block = (element.Parent as Grid).Children[0] as TextBlock;
            ComboBox comboSignal = (element.Parent as Grid).Children[1] as ComboBox;
            if (isShow)
            {
                block.Visibility = Visibility.Visible;
                comboSignal.Visibility = Visibility.Collapsed;
            }
            else
            {
                block.Visibility = Visibility.Collapsed;
                comboSignal.Visibility = Visibility.Visible;
            }
        }

        private void Signal_DropDownClosed(object sender, EventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            ShowTextBlock(element, true);
        }

        private void StrainSignal_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            WpfParam param = combox.DataContext as WpfParam;
            if (combox == null || param == null)
            {
                return;
            }
            //注销事件
            combox.SelectionChanged -= Signal_SelectionChanged;
            // The list is rebuilt on each opening: an empty entry first, then the row's current
            // signal if it has one, then the signals the model returns as still free.
            List<WpfSignal> lstWpfSignal = new List<WpfSignal>();
            lstWpfSignal.Add(new WpfSignal(null));
            if (param.LoadSignal.Signal != null)
            {
                lstWpfSignal.Add(param.LoadSignal);
            }
            List<WpfSignal> lstAllAvSignal = m_FatigueTestModel.GetAllLeftStrainSignal();
            lstWpfSignal.AddRange(lstAllAvSignal);
            combox.ItemsSource = lstWpfSignal;
            // The handler is attached again only after ItemsSource is replaced, so resetting the
            // items cannot run Signal_SelectionChanged and swap the cell back to its TextBlock
            // while the list opens.
            combox.SelectionChanged += Signal_SelectionChanged;
        }

        private void Signal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            WpfParam param = combox.DataContext as WpfParam;
            object item = combox.SelectedItem;
            if (item != null)
            {
                // A null selection keeps the old signal. Choosing the empty entry stores a
                // WpfSignal without a Signal, which IsValid treats as invalid.
                param.LoadSignal = item as WpfSignal;
            }
            ShowTextBlock((sender as FrameworkElement), true);
        }

        private void PositionExplain_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the text the same way losing focus does.
            if (e.Key == Key.Return)
                PositionExplain_LostFocus(sender, e);
        }

        private void PositionExplain_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null || txt.DataContext == null)
                return;
            WpfParam param = txt.DataContext as WpfParam;
            // Writes through the property setter, so bound views are notified of the new text.
            param.PositionExplain = txt.Text;
        }

        private void AddEvent()
        {
            btnStrainAppend.Click += btnStrainAppend_Click;
            btnStrainBatchAppend.Click += btnStrainBatchAppend_Click;
            btnStrainRemove.Click += btnStrainRemove_Click;
            btnStrainSaveParam.Click += btnStrainSaveParam_Click;
            btnStrainLoadParam.Click += btnStrainLoadParam_Click;
        }

        private void RemoveEvent()
        {
            btnStrainAppend.Click -= btnStrainAppend_Click;
            btnStrainBatchAppend.Click -= btnStrainBatchAppend_Click;
            btnStrainRemove.Click -= btnStrainRemove_Click;
            btnStrainSaveParam.Click -= btnStrainSaveParam_Click;
            btnStrainLoadParam.Click -= btnStrainLoadParam_Click;
        }

        #endregion

        #region 应变保存布局和读取布局

        private void btnStrainAppend_Click(object sender, RoutedEventArgs e)
        {
            // Asks for one more row than exists, so exactly one row is appended.
            ChangeStrainGroupGroup(m_FatigueTestModel.m_WpfStrainParams.Count + 1);
        }

        private void btnStrainBatchAppend_Click(object sender, RoutedEventArgs e)
        {
            BatchAppendWindow wnd = new BatchAppendWindow();
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd.ShowDialog();
            if (!wnd.IsOK)
                return;
            // A count of 0 leaves the rows unchanged, because ChangeStrainGroupGroup returns when
            // the new count equals the current one.
            int appendCount = wnd.GetGroupCount();
            ChangeStrainGroupGroup(m_FatigueTestModel.m_WpfStrainParams.Count + appendCount);
        }

        private void ChangeStrainGroupGroup(int count)
        {
            int currCount = m_FatigueTestModel.m_WpfStrainParams.Count;
            if (count == currCount)
                return;
            // Growing, for example from 3 to 5 rows, appends two new WpfParam objects, which
            // ResetStrainId then numbers 4 and 5 with default text.
            if (count > currCount)
            {
                for (int i = 0; i < count - currCount; i++)
                {
                    WpfParam param = new WpfParam();
                    m_FatigueTestModel.m_WpfStrainParams.Add(param);
                }
            }
            else
            {
                for (int i = 0; i < currCount - count; i++)
                {
                    m_FatigueTestModel.m_WpfStrainParams.RemoveAt(i);
                }
            }
            // Ids, default texts and the selection list are brought back in line with the new row
            // count.
            ResetStrainId();
        }

        private void btnStrainRemove_Click(object sender, RoutedEventArgs e)
        {
            List<WpfParam> lstSelectParam = GetSelectStrainItems();
            foreach (WpfParam param in lstSelectParam)
            {
                m_FatigueTestModel.m_WpfStrainParams.Remove(param);
            }
            // Renumbering after removal closes the gaps in the group ids.
            ResetStrainId();
        }

        /// <summary>
        /// 存储删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StrainDeleteClick(object sender, EventArgs e)
        {
            btnStrainRemove_Click(null, null);
        }

        private void btnStrainSaveParam_Click(object sender, RoutedEventArgs e)
        {
            string filePath = "";
            // The chosen path comes back through the callback; the file is saved only when a
            // non-empty path was returned.
            WpfUtil.SaveFile(3284, ValteRio.Desktop, A => { filePath = A; }, 4066, false);
            if (!string.IsNullOrEmpty(filePath))
                SaveStrainParam(filePath);
        }

        private void SaveStrainParam(string filePath)
        {
            FatigueTestLayOut.SaveLayOut(filePath, m_FatigueTestModel);
        }

        private void btnStrainLoadParam_Click(object sender, RoutedEventArgs e)
        {
            // Loading happens inside the callback, which receives the chosen path.
            WpfUtil.OpenFile(3284, ValteRio.Desktop, StrainLoadParam, 0);
        }

        private void StrainLoadParam(string filePath)
        {
            FatigueTestLayOut.LoadLayOut(filePath, m_FatigueTestModel);
        }

        #endregion

        public void ResetYBHView()
        {
            Type ybhType = m_YBHControl.GetType();
            if (ybhType != null)
            {
                // Calls a method named RefreshView on the hosted control by name, so that control
                // must expose a public method with this name and no parameters.
                ybhType.InvokeMember("RefreshView", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public, null, m_YBHControl, new object[0]);
            }
        }

        public void Dispose()
        {
            if (m_YBHControl != null)
            {
                (m_YBHControl as IDisposable).Dispose();
            }
            // Clears the hosted content and detaches the button handlers that AddEvent attached.
            ybhPanel.Content = null;
            RemoveEvent();
        }
    }
}
