/*
 * A dialog for editing a list of sample status labels shown in a data grid. The grid holds the
 * labels in reverse order of the list given to SetParam, so the newest is on top, and
 * GetSampleStatus reverses them back, so a round trip keeps the caller's order. Add, edit and
 * delete change the grid collection directly and refuse duplicates, and SetId renumbers the rows
 * so the top row has the highest Id. The confirm button only closes, leaving the edits for the
 * caller to read. The close button first restores the copy saved by SetParam. Button handlers are
 * attached in the constructor and removed when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObdeVio;

namespace ViewControl
{
    public partial class SampleStatusMgrWindow : Window
    {
        /// <summary>
        /// Bound to the grid, so inserts and removals show at once; index 0 is the top row.
        /// </summary>
        private ObservableCollection<WpfSampleStatus> m_SampleStatus;

        // The labels as last passed to SetParam, restored when the window is cancelled.
        private List<string> m_lstOriginal;

        public SampleStatusMgrWindow()
        {
            this.InitializeComponent();

            m_SampleStatus = new ObservableCollection<WpfSampleStatus>();
            m_DataGrid.ItemsSource = m_SampleStatus;

            AddEvent();
            Closed += new EventHandler(SampleStatusMgrWindow_Closed);
        }

        public List<string> GetSampleStatus()
        {
            List<string> lstSampleStatus = new List<string>();
            // Reads from the bottom row up, so the list returned is in the order SetParam
            // received.
            for (int i = m_SampleStatus.Count - 1; i >= 0; i--)
            {
                WpfSampleStatus item = m_SampleStatus[i];
                lstSampleStatus.Add(item.SampleStatus);
            }
            return lstSampleStatus;
        } 

        public void SetParam(List<string> lstSampleStatus)
        {
            // A copy is kept so that later changes to the caller's list do not alter what a cancel
            // restores; null stays null.
            m_lstOriginal = (null == lstSampleStatus) ? null : new List<string>(lstSampleStatus);
            m_SampleStatus.Clear();

            if (null == lstSampleStatus || lstSampleStatus.Count == 0)
            {
                return;
            }

            for (int i = lstSampleStatus.Count - 1; i >= 0; i--)
            {
                // Walking backwards puts the last list item on top, and each Id is the item's list
                // position plus one. For example, [a, b, c] shows c(3), b(2), a(1).
                WpfSampleStatus item = new WpfSampleStatus(i + 1, lstSampleStatus[i]);
                m_SampleStatus.Add(item);
            }
        }

        private void AddEvent()
        {
            btnAdd.Click += new RoutedEventHandler(btnAdd_Click);
            btnEdit.Click += new RoutedEventHandler(btnEdit_Click);
            btnDelete.Click += new RoutedEventHandler(btnDelete_Click);
            btnSure.Click += new RoutedEventHandler(btnSure_Click);
            btnClose.Click += new RoutedEventHandler(btnClose_Click);
        }

        private void RemoveEvent()
        {
            btnAdd.Click -= new RoutedEventHandler(btnAdd_Click);
            btnEdit.Click -= new RoutedEventHandler(btnEdit_Click);
            btnDelete.Click -= new RoutedEventHandler(btnDelete_Click);
            btnSure.Click -= new RoutedEventHandler(btnSure_Click);
            btnClose.Click -= new RoutedEventHandler(btnClose_Click);
        }

        private WpfSampleStatus GetSelectItem()
        {
            WpfSampleStatus item = null;

            object temp = m_DataGrid.SelectedItem;
            if (null != temp)
            {
                item = temp as WpfSampleStatus;
            }

            return item;
        }

        private bool IsExist(string str, WpfSampleStatus item = null)
        {
            // Only the input is trimmed; stored labels are compared as they are. Passing item
            // skips that row, so an edited row is not compared with itself.
            str = str.Trim();

            bool isExist = false;
            foreach (WpfSampleStatus sampleStatus in m_SampleStatus)
            {
                if (null == item || sampleStatus != item)
                {
                    if (sampleStatus.SampleStatus == str)
                    {
                        isExist = true;
                        break;
                    }
                }
            }
            return isExist;
        }

        private void InsertSampleStatus(string str)
        {
            // New rows go to the top with an Id one more than the current row count, which matches
            // SetId's numbering.
            WpfSampleStatus item = new WpfSampleStatus(m_SampleStatus.Count + 1, str);
            m_SampleStatus.Insert(0, item);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            string str = txtSampleStatus.Text;
            if (string.IsNullOrEmpty(str))
            {
                ShowMessage.WinMsgBox(38769, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            List<string> lstExistString = new List<string>();
            // With commas, each non-empty part is added. Parts already present, including parts
            // added earlier from the same input, are collected for the warning instead. For
            // example, "a,,b" with "a" already listed adds "b" and reports "a".
            if (str.Contains(','.ToString()))
            {
                string[] strArray = str.Split(new char[]{','});
                foreach (string tempStr in strArray)
                {
                    if (!string.IsNullOrEmpty(tempStr))
                    {
                        if (IsExist(tempStr))
                        {
                            lstExistString.Add(tempStr);
                            continue;
                        }
                        else
                        {
                            InsertSampleStatus(tempStr);
                        }
                    }
                }
            }
            else
            {
                if (IsExist(str))
                {
                    lstExistString.Add(str);
                }
                else
                {
                    InsertSampleStatus(str);
                } 
            }
            SetId();

            // One duplicate shows plain message 38771; several show that text followed by the
            // duplicates joined with commas.
            if (lstExistString.Count == 1)
            {
                ShowMessage.WinMsgBox(38771, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            else if (lstExistString.Count > 1)
            {
                string strCombine = "";
                for (int k = 0; k < lstExistString.Count; k++)
                {
                    strCombine += lstExistString[k];
                    if (k != lstExistString.Count - 1)
                    {
                        strCombine += ",";
                    }
                }
                ShowMessage.WinMsgBox(MultiLanguage.GetText(38771) + ":" + strCombine, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            WpfSampleStatus item = GetSelectItem();
            if (null == item)
            {
                ShowMessage.WinMsgBox(38770, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            string str = txtSampleStatus.Text;
            if (string.IsNullOrEmpty(str))
            {
                ShowMessage.WinMsgBox(38769, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            if (IsExist(str, item))
            {
                ShowMessage.WinMsgBox(38771, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            // The typed text is stored as is, without trimming.
            item.SampleStatus = str;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            WpfSampleStatus item = GetSelectItem();
            if (null == item)
            {
                ShowMessage.WinMsgBox(38770, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            m_SampleStatus.Remove(item);
            // Ids are renumbered so they stay continuous after the removal.
            SetId();
        }

        private void SetId()
        {
            int count = m_SampleStatus.Count;
            for (int i = 0; i < m_SampleStatus.Count; i++)
            {
                // The top row gets the row count and the bottom row gets 1; for example, 3 rows
                // get 3, 2, 1.
                m_SampleStatus[i].Id = (count - i);
            }
        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Restores the labels from the last SetParam before closing, so a caller reading
            // GetSampleStatus gets the original list.
            SetParam(m_lstOriginal);
            this.Close();
        }

        private void SampleStatusMgrWindow_Closed(object sender, EventArgs e)
        {
            // Detaches the handlers that AddEvent attached in the constructor.
            RemoveEvent();
        }
    }
}
