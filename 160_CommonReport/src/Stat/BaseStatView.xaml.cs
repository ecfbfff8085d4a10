/*
 * A report panel where the user checks source channels and enters time ranges, and a statistics
 * table is shown. The table has one block of rows per derived channel and one column per valid
 * range. SetParam stores the project and preview, then InitUI lists the time-domain signals that
 * are the first source of the derived signals in m_DesSignalId, grouping those derived signals
 * under each source's WpfSignal. Adding or removing a range, editing its start or end, or clicking
 * a signal rebuilds the table through InitTable, which fills only empty value cells. FillData
 * recomputes the same layout with real values through SignalData_FFT for export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;

using Algorithm;
using PreviewControl;

namespace CommonReport.Stat
{
    public partial class BaseStatView : UserControl, IReport
    {
        private DataPreview m_DataPreview;
        private IProject m_Project;
        /// <summary>
        /// Protected so a subclass can choose which derived signal ids are listed.
        /// </summary>
        protected List<int> m_DesSignalId = new List<int>();
        private ObservableCollection<WpfSignal> m_WpfSignals;
        private ObservableCollection<WpfTime> m_WpfTimes;
        private List<string> lstColumnName;
        /// <summary>
        /// For each derived signal, a list of rows: each row is a stat label followed by one cell
        /// per valid time range.
        /// </summary>
        private Dictionary<Signal, List<List<string>>> dicValue;
        /// <summary>
        /// These localized labels are both row captions and the keys GetData uses to pick a
        /// TimeData field. If two texts were equal, the earlier branch would win.
        /// </summary>
        private string m_MaxStr, m_MinStr, m_YouXiaoStr, m_AveStr, m_StandardStr;
        private Style ParagraphStyle;
        private Style TableCellStyle;

        public BaseStatView()
        {
            this.InitializeComponent();
            Init();
        }

        private void Init()
        {
            lstColumnName = new List<string>();
            dicValue = new Dictionary<Signal, List<List<string>>>();

            m_WpfSignals = new ObservableCollection<WpfSignal>();
            listBoxSignal.ItemsSource = m_WpfSignals;

            m_WpfTimes = new ObservableCollection<WpfTime>();
            timeDataGrid.ItemsSource = m_WpfTimes;

            m_MaxStr = ObdeVio.MultiLanguage.GetText(1558);
            m_MinStr = ObdeVio.MultiLanguage.GetText(1559);
            m_YouXiaoStr = ObdeVio.MultiLanguage.GetText(225);
            m_AveStr = ObdeVio.MultiLanguage.GetText(1562);
            m_StandardStr = ObdeVio.MultiLanguage.GetText(1566);

            // TryFindResource returns null when a key is missing, and cells then get a null style.
            ParagraphStyle = TryFindResource("ParagraphStyle") as Style;
            TableCellStyle = TryFindResource("TableCellStyle") as Style;
        }

        private void AddEvent()
        {
            // SetParam calls RemoveEvent before this, so repeated setups never attach a handler
            // twice. Removing with a new delegate works because delegates compare equal by target
            // and method.
            btnAdd.Click += new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
        }

        private void RemoveEvent()
        {
            btnAdd.Click -= new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click -= new RoutedEventHandler(btnRemove_Click);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            WpfTime wpfTime = new WpfTime();
            m_WpfTimes.Add(wpfTime);
            // Each new range is subscribed so that edits to its times rebuild the table.
            AddPropertyChangedEvent(wpfTime);
            SetTimeRecordId();
            InitTable();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (!(timeDataGrid.SelectedItem is WpfTime))
            {
                return;
            }
            WpfTime wpfTime = timeDataGrid.SelectedItem as WpfTime;
            int nIndex = m_WpfTimes.IndexOf(wpfTime);
            // Unsubscribing before removal stops the removed row from triggering more rebuilds.
            RemovePropertyChangedEvent(wpfTime);
            m_WpfTimes.Remove(wpfTime);
            SetTimeRecordId();
            // Selects the row now at the removed position, or the last row. For example, removing
            // index 2 of 3 selects index 1. Removing the only row selects nothing because the
            // index drops to -1.
            SetDefaultSelectItem(nIndex);
            InitTable();
        }

        private void SignalClick(object sender, RoutedEventArgs e)
        {
            InitTable();
        }

        private void AddPropertyChangedEvent(WpfTime wpfTime)
        {
            if (wpfTime != null)
            {
                wpfTime.PropertyChanged += wpfTime_PropertyChanged;
            }
        }

        private void RemovePropertyChangedEvent(WpfTime wpfTime)
        {
            if (wpfTime != null)
            {
                wpfTime.PropertyChanged -= wpfTime_PropertyChanged;
            }
        }

        private void wpfTime_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string name = e.PropertyName;
            // Other properties, such as the Id set by SetTimeRecordId, do not trigger a rebuild.
            switch (name)
            {
                case "StartTime":
                case "EndTime":
                    InitTable();
                    break;
            }
        }

        private void SetDefaultSelectItem(int index)
        {
            while (m_WpfTimes.Count <= index && index >= 0) index--;
            if (m_WpfTimes.Count > 0 && m_WpfTimes.Count > index)
            {
                WpfTime wpfTime = m_WpfTimes[index];
                timeDataGrid.SelectedItem = wpfTime;
            }
        }

        private void SetTimeRecordId()
        {
            for (int nLoop = 0; nLoop < m_WpfTimes.Count; nLoop++)
            {
                // Ids run from 1 to the count, in list order.
                m_WpfTimes[nLoop].Id = nLoop + 1;
            }
        }

        #region Interface
        public void SetParam(Algorithm.IProject _IProject, PreviewControl.CommonChart commonChart, PreviewControl.DataPreview dataPreview)
        {
            RemoveEvent();
            m_Project = _IProject;
            m_DataPreview = dataPreview;
            InitUI();
            AddEvent();
        }

        private void InitUI()
        {
            // 清理资源
            m_WpfSignals.Clear();
            // Detaches every range handler before clearing, so discarded rows no longer call
            // InitTable.
            ClearWpfTimes();
            ClearTable();

            List<int> lstFileCode = new List<int>() { 1 };
            List<Signal> lstTimeSignal = new List<Signal>();
            // Only signals found for this file code list count as candidate sources.
            m_Project.FindActiveRunSignal(lstFileCode, ref lstTimeSignal, false, false);
            // Returning here leaves the signal list and table empty.
            if (lstTimeSignal == null || lstTimeSignal.Count == 0)
            {
                return;
            }

            List<Signal> lstDesSignal = new List<Signal>();
            m_Project.FindActiveRunSignal(m_DesSignalId, ref lstDesSignal, false, false);
            if (lstDesSignal == null || lstDesSignal.Count == 0)
            {
                return;
            }

            foreach (Signal desSignal in lstDesSignal)
            {
                List<Signal> lstSource = desSignal.GetSourceSignals();
                if (lstSource == null || lstSource.Count == 0)
                {
                    continue;
                }
                // Only the first source is matched, so a derived signal whose first source is not
                // a listed time signal is dropped.
                Signal sourceSignal = lstSource[0];
                if (!lstTimeSignal.Contains(sourceSignal))
                {
                    continue;
                }
                // Derived signals that share a source are grouped under one entry, in the order
                // each source first appears.
                WpfSignal wpfSignal = m_WpfSignals.Where(s => s.m_Signal == sourceSignal).FirstOrDefault();
                if (wpfSignal == null)
                {
                    wpfSignal = WpfSignal.CreateWpfSignal(sourceSignal);
                    m_WpfSignals.Add(wpfSignal);
                }
                wpfSignal.m_lstDesSignal.Add(desSignal);
            }
        }

        private void ClearWpfTimes()
        {
            foreach (WpfTime wpfTime in m_WpfTimes)
            {
                RemovePropertyChangedEvent(wpfTime);
            }
            m_WpfTimes.Clear();
        }

        private void ClearTable()
        {
            // Clears both the drawn table and the cached header and row data, so a rebuild starts
            // from scratch.
            statTable.Columns.Clear();
            rowGroup.Rows.Clear();
            lstColumnName.Clear();
            dicValue.Clear();
        }

        private void InitTable()
        {
            ClearTable();
            // The two fixed leading headers line up with each row's name cell and stat label cell.
            lstColumnName.Add(ObdeVio.MultiLanguage.GetText(26413));
            lstColumnName.Add(ObdeVio.MultiLanguage.GetText(26414));
            foreach (WpfTime wpfTime in m_WpfTimes)
            {
                // Only ranges that pass IsRightTime become columns, and GetTableData applies the
                // same filter so each row matches the header count.
                if (wpfTime.IsRightTime())
                {
                    lstColumnName.Add(wpfTime.StartTime.ToString() + "~" + wpfTime.EndTime.ToString());
                }
            }

            // Passing false builds the layout with empty value cells, so numbers are only computed
            // in FillData.
            GetTableData(ref dicValue, false);
            DrawTable();
        }

        private void DrawTable()
        {
            // With no checked signal or no range there is no data, and not even the header row is
            // drawn.
            if (dicValue.Count == 0)
            {
                return;
            }

            int nColumnCount = lstColumnName.Count;
            // 设置列数
            for (int nColumn = 0; nColumn < nColumnCount; nColumn++)
            {
                TableColumn tableColumn = new TableColumn();
                statTable.Columns.Add(tableColumn);
            }

            // 创建列表头行
            TableRow headTableRow = new TableRow();
            for (int nLoop = 0; nLoop < nColumnCount; nLoop++)
            {
                headTableRow.Cells.Add(CreateTableCell(1, lstColumnName[nLoop]));
            }
            rowGroup.Rows.Add(headTableRow);

            foreach (Signal signal in dicValue.Keys)
            {
                for (int nRowIndex = 0; nRowIndex < dicValue[signal].Count; nRowIndex++)
                {
                    TableRow tableRow = new TableRow();
                    if (nRowIndex == 0)
                    {
                        // Only the first row of a signal gets the name cell, with RowSpan covering
                        // all of that signal's rows, so later rows leave it out. Since GetStatType
                        // gives one label, the span is 1.
                        tableRow.Cells.Add(CreateTableCell(dicValue[signal].Count, signal.GetName()));
                    }
                    List<string> lstData = dicValue[signal][nRowIndex];
                    foreach (string data in lstData)
                    {
                        tableRow.Cells.Add(CreateTableCell(1, data));
                    }
                    rowGroup.Rows.Add(tableRow);
                }
            }
        }

        private TableCell CreateTableCell(int rowSpan, string str)
        {
            TableCell tableCell = new TableCell();
            tableCell.Style = TableCellStyle;
            tableCell.RowSpan = rowSpan;
            Paragraph paragraph = new Paragraph();
            paragraph.Style = ParagraphStyle;
            paragraph.Inlines.Add(CreateaRun(str));
            tableCell.Blocks.Add(paragraph);
            return tableCell;
        }

        private Run CreateaRun(string str)
        {
            Run run = new Run();
            run.Text = str;
            return run;
        }

        private float GetData(TimeData timedata, string statStr)
        {
            // A label that matches none of the five texts gives 0.
            float fRet = 0;
            if (statStr == m_MaxStr)
            {
                fRet = timedata.m_Max;
            }
            else if (statStr == m_MinStr)
            {
                fRet = timedata.m_Min;
            }
            else if (statStr == m_YouXiaoStr)
            {
                fRet = timedata.m_YouXiao;
            }
            else if (statStr == m_AveStr)
            {
                fRet = timedata.m_Ave;
            }
            else if (statStr == m_StandardStr)
            {
                fRet = timedata.m_Standard;
            }
            return fRet;
        }

        private List<string> GetStatType()
        {
            // Only the maximum label is returned, so each derived signal gets exactly one row.
            return new List<string>() { m_MaxStr };
        }

        /// <summary>
        /// When isNeedValue is false, every valid range gets an empty cell. When it is true, data
        /// is read per range and a null result leaves an empty cell, so each row stays aligned with
        /// the header.
        /// </summary>
        private void GetTableData(ref Dictionary<Signal, List<List<string>>> dicTempValue, bool isNeedValue)
        {
            // Where never returns null, so the count check is the one that ends the method when
            // nothing is checked.
            List<WpfSignal> lstChecked = m_WpfSignals.Where(s => s.IsChecked).ToList();
            if (lstChecked == null || lstChecked.Count == 0)
            {
                return;
            }
            if (m_WpfTimes.Count == 0)
            {
                return;
            }

            List<string> lstStatType = GetStatType();
            if (lstStatType == null || lstStatType.Count == 0)
            {
                return;
            }

            // The instant index is read once and used for every read in this pass.
            int nInstantIndex = m_DataPreview.GetIntantIndex();
            foreach (WpfSignal wpfSignal in lstChecked)
            {
                List<Signal> lstDesSignal = wpfSignal.m_lstDesSignal;
                foreach (Signal desSignal in lstDesSignal)
                {
                    if (!dicTempValue.ContainsKey(desSignal))
                    {
                        List<List<string>> lstData = new List<List<string>>();
                        dicTempValue.Add(desSignal, lstData);
                    }
                    SignalDataBase signalDataBase = null;
                    // Every valid range is registered with SignalData_FFT before any GetData call
                    // for this signal.
                    if (isNeedValue)
                    {
                        signalDataBase = new SignalData_FFT(desSignal);
                        foreach (WpfTime wpfTime in m_WpfTimes)
                        {
                            if (wpfTime.IsRightTime())
                            {
                                signalDataBase.AddTimePeriod(nInstantIndex, wpfTime.StartTime, wpfTime.EndTime);
                            }
                        }
                    }

                    foreach (string statType in lstStatType)
                    {
                        List<string> lstValue = new List<string>();
                        lstValue.Add(statType);
                        foreach (WpfTime wpfTime in m_WpfTimes)
                        {
                            if (wpfTime.IsRightTime())
                            {
                                if (isNeedValue)
                                {
                                    float fStartTime = wpfTime.StartTime;
                                    float fEndTime = wpfTime.EndTime;
                                    TimeData data = signalDataBase.GetData(fStartTime, fEndTime);
                                    // A null result still adds an empty cell, so the row keeps its
                                    // column count.
                                    if (data != null)
                                    {
                                        float fData = GetData(data, statType);
                                        lstValue.Add(fData.ToString());
                                    }
                                    else
                                    {
                                        lstValue.Add("");
                                    }
                                }
                                else
                                {
                                    lstValue.Add("");
                                }
                            }
                        }
                        dicTempValue[desSignal].Add(lstValue);
                    }
                }
            }
        }
        #endregion

        #region IReport 成员

        public bool FillData(ExportDataPlugin.ExportUserSelTmpParam param)
        {
            bool bRet = false;
            Dictionary<Signal, List<List<string>>> dicTempValue = new Dictionary<Signal, List<List<string>>>();
            // A separate dictionary is filled with values, leaving the on-screen cache with its
            // empty cells untouched.
            GetTableData(ref dicTempValue, true);
            if (dicTempValue.Count > 0)
            {
                param.dicValue = dicTempValue;
                // The headers are copied so a later table rebuild does not change what was handed
                // to the exporter.
                param.lstColumnName = new List<string>(lstColumnName);
                bRet = true;
            }
            return bRet;
        }
        #endregion

        public void Dispose()
        {
            // Only the button handlers are detached, and the range PropertyChanged subscriptions
            // stay in place.
            RemoveEvent();
        }
        public UserControl GetUserControl()
        {
            return this;
        }
    }
}
