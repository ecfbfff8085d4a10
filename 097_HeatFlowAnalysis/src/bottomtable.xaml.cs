/*
 * Shows a measurement grid whose middle columns follow the model's selected runs, and copies the
 * selected rows to the clipboard as tab-separated text. SetParam binds the grid to the model's row
 * collection and hooks RefreshTable to the model's refresh event. Each refresh removes the columns
 * added last time and inserts one column per selected run after the grid's first two columns.
 * Ctrl+C builds a header row plus one row per selected item and passes that table to
 * WriteToClipBoard. Dispose detaches both event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Text;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// 测量力界面下表格区域
    /// </summary>
    public partial class BottomTable : UserControl
    {
        /// <summary>
        /// 测量力的数据模型
        /// </summary>
        private MeasureForceModel m_MeasureForceModel;
        /// <summary>
        /// 添加的列
        /// </summary>
        private List<DataGridTextColumn> m_lstAddColumn;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public BottomTable()
        {
            InitializeComponent();
            m_lstAddColumn = new List<DataGridTextColumn>();
            // The preview stage lets Ctrl+C be caught before the grid's own key handling sees it.
            m_DataGrid.PreviewKeyDown += m_DataGrid_PreviewKeyDown;
        }
        #endregion

        /// <summary>
        /// 设置业务数据模型
        /// </summary>
        /// <param name="model"></param>
        public void SetParam(MeasureForceModel model)
        {
            m_MeasureForceModel = model;
            m_DataGrid.ItemsSource = m_MeasureForceModel.m_WpfDataInfos;

            // Every later refresh announced by the model rebuilds the run columns; Dispose removes
            // this handler again.
            m_MeasureForceModel.EventRefreshTable += RefreshTable;

            // Builds the run columns for whatever selection the model already holds.
            RefreshTable();
        }

        /// <summary>
        /// 刷新表格
        /// </summary>
        public void RefreshTable()
        {
            // Old run columns are removed first so repeated refreshes do not stack duplicates;
            // fixed columns survive because only tracked columns are removed.
            RemoveAddColumn();
            for (int i = 0; i < m_MeasureForceModel.m_lstSelRun.Count; i++)
            {
                // Index i ties the column to the i-th entry of each row's SignalValues, so row
                // values must be kept in the same order as m_lstSelRun.
                AddColumn(i, m_MeasureForceModel.m_lstSelRun[i],m_DataGrid);
            }
        }

        /// <summary>
        /// 移除添加的列
        /// </summary>
        private void RemoveAddColumn()
        {
            // Takes from the front until the tracking list is empty, removing each column from the
            // grid and the list together so the two stay in step.
            while (m_lstAddColumn.Count > 0)
            {
                m_DataGrid.Columns.Remove(m_lstAddColumn[0]);
                m_lstAddColumn.RemoveAt(0);
            }
        }

        /// <summary>
        /// 添加列
        /// </summary>
        /// <param name="currentTime">从第几列开始添加</param>
        /// <param name="info">试验信息</param>
        /// <param name="dataGrid">DataGrid</param>
        protected void AddColumn(int currentTime, Algorithm.RunInfo info, DataGrid dataGrid)
        {
            // Indexed path, e.g. SignalValues[2].Value for the third selected run.
            Binding ColValueBinding = new Binding("SignalValues[" + currentTime + "].Value");
            ColValueBinding.Mode = BindingMode.TwoWay;

            DataGridTextColumn newColumn = new DataGridTextColumn();
            // Read-only despite the two-way binding, so users cannot edit these cells.
            newColumn.IsReadOnly = true;
            newColumn.Binding = ColValueBinding;
            newColumn.Header = info.Name.ToString();
            newColumn.MinWidth = 60;
            // Offset 2 keeps the grid's first two columns ahead of the run columns; runs are
            // inserted in order, so for i = 2 indexes 2 and 3 already hold runs 0 and 1 and the
            // new column lands at index 4.
            dataGrid.Columns.Insert(2 + currentTime, newColumn);
            m_lstAddColumn.Add(newColumn);
        }

        public void Dispose()
        {
            // Must follow SetParam, because it reads the model to detach RefreshTable.
            m_MeasureForceModel.EventRefreshTable -= RefreshTable;
            this.m_lstAddColumn.Clear();
            m_DataGrid.PreviewKeyDown -= m_DataGrid_PreviewKeyDown;
        }

        /// <summary>
        /// 按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+C does not trigger the copy.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.C)
            {
                List<WpfDataInfo> lsInfo = new List<WpfDataInfo>();
                for (int i = 0; i < m_DataGrid.SelectedItems.Count; i++)
                {
                    lsInfo.Add(m_DataGrid.SelectedItems[i] as WpfDataInfo);
                }

                // Rows are reordered with WpfDataInfo.Sort, so pasted rows follow that comparison
                // rather than the order in which they were selected.
                lsInfo.Sort(WpfDataInfo.Sort);

                if (lsInfo.Count == 0)
                {
                    return;
                }
                // The number of run-value columns comes from the first row, and the header loop
                // reads that many entries from m_lstSelRun, so the two counts must match.
                int _len = lsInfo[0].SignalValues.Count;
                
                string[] _header = new string[6 + _len];

                _header[0] = ObdeVio.MultiLanguage.GetText(TextResID.IDS_WpfDataInfo_ChnName);
                _header[1] = ObdeVio.MultiLanguage.GetText(TextResID.IDS_WpfDataInfo_Description);

                // With two runs, _len = 2: columns 0-1 hold channel name and description, 2-3 the
                // run values, and 4-6 the average, Vir and Cal values.
                for (int i = 0; i < _len; i++)
                {
                    _header[2 + i] = string.Format(m_MeasureForceModel.m_lstSelRun[i].Name);
                }
                _header[2 + _len] = ObdeVio.MultiLanguage.GetText(TextResID.IDS_WpfDataInfo_AvgValue);
                _header[3 + _len] = ObdeVio.MultiLanguage.GetText(TextResID.IDS_WpfDataInfo_VirValue);
                _header[4 + _len] = ObdeVio.MultiLanguage.GetText(TextResID.IDS_WpfDataInfo_CalValue);

                // One extra row for the header at index 0, so data row i reads lsInfo[i - 1].
                int r = lsInfo.Count + 1;
                int c = _header.Length;

                object[,] _vals = new object[r, c];

                for (int i = 0; i < r; i++)
                {
                    if (i == 0)
                    {
                        for (int j = 0; j < c; j++)
                        {
                            _vals[0, j] = _header[j];
                        }
                    }
                    else
                    {
                        WpfDataInfo info = lsInfo[i - 1];
                        _vals[i, 0] = info.ChnName;
                        _vals[i, 1] = info.Description;
                        for (int j = 0; j < _len; j++)
                        {
                            _vals[i, 2 + j] = info.SignalValues[j].Value;
                        }
                        _vals[i, 2 + _len] = info.AvgValue;
                        _vals[i, 3 + _len] = info.VirValue;
                        _vals[i, 4 + _len] = info.CalValue;
                    }
                }

                WriteToClipBoard(r, c, _vals);

                // Marking the key as handled keeps the grid from also processing this Ctrl+C.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Writes each row as one line with tab-separated cells, a layout that spreadsheets paste
        /// into separate cells; returns true only when SetText succeeded.
        /// </summary>
        private static bool WriteToClipBoard(int row, int col, object[,] data)
        {
            bool result = false;
            try
            {
                StringBuilder str = new StringBuilder();
                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        str.Append(data[i, j]);
                        //制表符分隔列：\t
                        if (j != col - 1)
                        {
                            str.Append('\t');
                        }
                    }
                    str.AppendLine();
                }
                // Clipboard calls can throw when another process holds the clipboard; any failure
                // goes to the catch, which tries to clear it and returns false.
                Clipboard.Clear();
                Clipboard.SetText(str.ToString());
                result = true;
            }
            catch{
                try { Clipboard.Clear(); } catch { }
            }
            return result;
        }
    }
}
