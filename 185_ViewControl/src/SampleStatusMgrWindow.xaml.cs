/*
 * Edits a list of sample-status entries in a dialog: SetParam fills an observable collection bound
 * to the data grid, the buttons add, delete or clear entries, Enter in the text box renames the
 * selected row, and GetSampleStatus returns the result. Button handlers are attached in the
 * constructor and detached when the window closes. Add and delete both call Refresh, which
 * renumbers Ids by position and picks the row to select. The OK button gives a ShowDialog caller
 * true and the Close button gives false.
 */
namespace ViewControl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using FenbeVel;
    using System.Windows.Forms;
    using System.Windows.Controls.Primitives;/// <summary>
                                             /// 样本状态管理窗口
                                             /// </summary>
    public partial class SampleStatusMgrWindow : DHWindow
    {
        /// <summary>
        /// 样本状态集合
        /// </summary>
        private ObservableCollection<WpfSampleStatus> m_SampleStatus;

        public SampleStatusMgrWindow()
        {
            InitializeComponent();
            m_SampleStatus = new ObservableCollection<WpfSampleStatus>();
            // The grid is bound once to this collection, and every later change mutates it in
            // place, so the grid follows without rebinding.
            m_DataGrid.ItemsSource = m_SampleStatus;
            AddEvent();
            Closed += SampleStatusMgrWindow_Closed;
        }

        public List<WpfSampleStatus> GetSampleStatus()
        {
            // Returns a new list, but the entries in it are the same objects the grid shows.
            return m_SampleStatus.ToList();
        }

        /// <summary>
        /// 设置样本状态
        /// </summary>
        /// <param name="lstSampleStatus"></param>
        public void SetParam(List<WpfSampleStatus> lstSampleStatus)
        {
            // Cleared before the null check, so null or empty input leaves the grid empty.
            m_SampleStatus.Clear();

            if (lstSampleStatus == null || lstSampleStatus.Count == 0)
            {
                return;
            }

            for (int i = 0; i < lstSampleStatus.Count; i++)
            {
                // Each entry is added through its Clone call, not as the caller's instance.
                m_SampleStatus.Add(lstSampleStatus[i].Clone());
            }
        }

        /// <summary>
        /// 增加事件
        /// </summary>
        private void AddEvent()
        {
            btnAdd.Click += btnAdd_Click;
            btnClearAll.Click += btnClearAll_Click;
            btnDelete.Click += btnDelete_Click;
            btnSure.Click += btnSure_Click;
            btnClose.Click += btnClose_Click;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            btnAdd.Click -= btnAdd_Click;
            btnClearAll.Click -= btnClearAll_Click;
            btnDelete.Click -= btnDelete_Click;
            btnSure.Click -= btnSure_Click;
            btnClose.Click -= btnClose_Click;
        }

        /// <summary>
        /// 得到选择的样本状态(只有一行可选中)
        /// </summary>     
        /// <returns></returns>
        private WpfSampleStatus GetSelectItem()
        {
            WpfSampleStatus ret = null;
            object row = m_DataGrid.SelectedItem;
            if (row != null)
            {
                // Yields null when nothing is selected or the selected row is not a
                // WpfSampleStatus.
                ret = row as WpfSampleStatus;
            }

            return ret;
        }

        /// <summary>
        /// 判定是否存在
        /// </summary>
        /// <returns></returns>
        private bool IsExist(string str, WpfSampleStatus item = null)
        {
            // Only the input is trimmed; stored names are compared as they are, case-sensitively.
            // Example: input "A " becomes "A" and matches a stored "A".
            str = str.Trim();
            bool ret = false;

            foreach (WpfSampleStatus sampleStatus in m_SampleStatus)
            {
                // Skipping the passed entry lets a row keep its own name on rename without
                // counting as a duplicate.
                if (item != null && sampleStatus == item)
                {
                    continue;
                }

                if (sampleStatus.SampleStatus == str)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }



        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            string str = txtSampleStatus.Text;
            // Only null or empty text is rejected here; text made of spaces passes this check.
            if (string.IsNullOrEmpty(str))
            {
                ShowMessage.WinMsgBox((int)StringIDLoad.iID.SampleStatusParamNull, MessageBoxIcon.Warning);
                return;
            }

            if (IsExist(str))
            {
                ShowMessage.WinMsgBox((int)StringIDLoad.iID.SampleStatusParamExist, MessageBoxIcon.Warning);
                return;
            }

            // Count+1 is only provisional: Refresh renumbers by position. Example: with 3 entries
            // the new one gets Id 4, then Refresh sets Ids 0 to 3 and selects index 3, the new
            // row.
            WpfSampleStatus item = new WpfSampleStatus(m_SampleStatus.Count + 1, str);
            m_SampleStatus.Add(item);
            Refresh();
        }

        /// <summary>
        /// 清除所有
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            // Refresh is not called here.
            m_SampleStatus.Clear();
        }

        /// <summary>
        /// 删除选中的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            WpfSampleStatus item = GetSelectItem();
            if (item == null)
            {
                ShowMessage.WinMsgBox((int)StringIDLoad.iID.SampleStatusIsNotSelect, MessageBoxIcon.Warning);
                return;
            }

            m_SampleStatus.Remove(item);
            // After the last Refresh the deleted entry's Id equals its old index, so the row that
            // slides into that slot is selected. Example: deleting Id 1 of 3 leaves Ids 0 and 1
            // and selects index 1, the former third row; deleting Id 2 of 3 gives 2 > 1, so the
            // last row is selected.
            Refresh(item.Id);
        }

        /// <summary>
        /// Id重新变为 0-count
        /// </summary>
        private void Refresh(int selectIdx = -1)
        {
            for (int i = 0; i < m_SampleStatus.Count; i++)
            {
                // Ids become zero-based positions in the current order.
                m_SampleStatus[i].Id = i;
            }
            List<WpfSampleStatus> list = m_SampleStatus.ToList();
            // Since the Ids were just set from position, this sort keeps the order; the collection
            // is then cleared and refilled, which the grid sees as a reset followed by adds.
            list.Sort(Sort);
            m_SampleStatus.Clear();
            foreach (WpfSampleStatus item in list)
            {
                m_SampleStatus.Add(item);
            }
            // Out-of-range or default requests select the last row; on an empty collection this
            // sets -1, meaning no selection.
            if (selectIdx == -1 || selectIdx > m_SampleStatus.Count - 1)
            {
                m_DataGrid.SelectedIndex = m_SampleStatus.Count - 1;
                return;
            }
            m_DataGrid.SelectedIndex = selectIdx;
        }

        private static int Sort(WpfSampleStatus item1, WpfSampleStatus item2)
        {
            // Ascending by Id; after renumbering Ids are unique, so 0 is not returned during
            // Refresh.
            if (item1.Id > item2.Id)
            {
                return 1;
            }
            else if (item1.Id < item2.Id)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        void SampleStatusMgrWindow_Closed(object sender, EventArgs e)
        {
            // Unhooks the handlers attached in AddEvent.
            RemoveEvent();
        }

        private void txtSampleStatus_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the Return key acts, and only while a row is selected; otherwise nothing
            // changes.
            if (e.Key == Key.Return)
            {
                if (m_DataGrid.SelectedItem != null)
                {
                    WpfSampleStatus item = GetSelectItem();
                    System.Windows.Controls.TextBox txt = sender as System.Windows.Controls.TextBox;
                    string str = txt.Text;
                    if (IsExist(str,item))
                    {
                        ShowMessage.WinMsgBox((int)StringIDLoad.iID.SampleStatusParamExist, MessageBoxIcon.Warning);
                        return;
                    }
                    // Unlike Add, no empty-text check is made, and the text is stored untrimmed.
                    item.SampleStatus = str;
                }
            }
        }
    }
}
