/*
 * A WPF control that lists the active project's pipeline-type signals as checkable items and
 * shows, for each checked signal, a table of trigger times and trigger values. SetParam loads the
 * signal list. Clicking a signal rebuilds the on-screen table with the column headers and blank
 * placeholder rows. FillData computes the real trigger rows from the threshold and time-length
 * text boxes and hands them to the export parameter. lstColumnName and dicValue are shared state:
 * ClearTable empties them and InitTable refills them before DrawTable reads them. SetParam must
 * run before the click handler or FillData, because both need the signal list and m_DataPreview.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CommonReport.Stat
{
    /// <summary>
    /// 时刻报警统计
    /// </summary>
    public partial class TimeSerialAlarmStat : UserControl,IReport
    {
        #region 数据
        /// <summary>
        /// Assigned in SetParam and read for the instant index in GetTableData and FillData, so it
        /// must not be null when those run.
        /// </summary>
        PreviewControl.DataPreview m_DataPreview = null;
        private Algorithm.IProject m_Project = null;
       
        private ObservableCollection<WpfSignal> m_WpfSignals = null;
      
        private List<string> lstColumnName = null;
        /// <summary>
        /// Each signal maps to its body rows. Each row holds the cell texts for the columns after
        /// the name column; the name cell itself is added by DrawTable.
        /// </summary>
        private Dictionary<Algorithm.Signal, List<List<string>>> dicValue = null;

        
        private Style ParagraphStyle = null;
        private Style TableCellStyle = null;
        #endregion

        #region 构造函数和初始化
        public TimeSerialAlarmStat()
        {
            InitializeComponent();
            Init();
        }
        /// <summary>
        /// Creates the collections before anything clears them. Binding listBoxSignal to
        /// m_WpfSignals means clearing or adding items updates the list box directly. If a style
        /// resource is not found, TryFindResource returns null and the style stays null.
        /// </summary>
        private void Init()
        {
            lstColumnName = new List<string>();
            dicValue = new Dictionary<Algorithm.Signal, List<List<string>>>();

            m_WpfSignals = new ObservableCollection<WpfSignal>();
            listBoxSignal.ItemsSource = m_WpfSignals;

            ParagraphStyle = TryFindResource("ParagraphStyle") as Style;
            TableCellStyle = TryFindResource("TableCellStyle") as Style;
        }

        /// <summary>
        /// Replaces the project and preview, then reloads the signal list from the new project.
        /// </summary>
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
            // Clears the old signals and table first, so repeated SetParam calls do not add up
            // entries.
            m_WpfSignals.Clear();
            ClearTable();
            List<int> ndoeType = new List<int>() { (int)ObdeVio.GlobalStruct.Define.IBE_TREE_NODE_TYPE.PIP_PIPELINE };
            List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
            // The project fills lstSignal through the ref argument, restricted to the pipeline
            // node type.
            m_Project.FindActiveRunSignal( ndoeType,ref lstSignal, false, false);
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            WpfSignal wSig = null;
            foreach (Algorithm.Signal signal in lstSignal)
            {
                wSig = WpfSignal.CreateWpfSignal(signal);
                m_WpfSignals.Add(wSig);
            }
        }
        /// <summary>
        /// 清空表格
        /// </summary>
        private void ClearTable()
        {
            statTable.Columns.Clear();
            rowGroup.Rows.Clear();
            lstColumnName.Clear();
            dicValue.Clear();
        }
        #endregion

        #region 事件
        private void AddEvent()
        {
        }
        private void RemoveEvent()
        {
        }
        private void SignalClick(object sender, RoutedEventArgs e)
        {
            // Each click rebuilds the table from scratch using whatever signals are checked at
            // that moment.
            InitTable();
        }
        #endregion

        #region 表格设置
        private void InitTable()
        {
            // Produces three localized headers: phenomenon name, trigger time and trigger data,
            // which matches the two-cell rows plus the spanned name cell.
            ClearTable();
            lstColumnName.Add(ObdeVio.MultiLanguage.GetText(ObdeVio.GlobalStruct.TXT.TXT_PHENOMENON_NAME));
            lstColumnName.Add(ObdeVio.MultiLanguage.GetText((int)ObdeVio.GlobalStruct.MenuType.MENU_TIME_TRIG_TIME));
            lstColumnName.Add(ObdeVio.MultiLanguage.GetText((int)ObdeVio.GlobalStruct.MenuType.MENU_TIME_TRIG_DATA));
           
            GetTemplateData();
            DrawTable();
        }
        /// <summary>
        /// 获取表模板数据
        /// </summary>
        private void GetTemplateData()
        {
            // Only checked signals are used. If none is checked, dicValue stays empty and
            // DrawTable draws nothing.
            List<Algorithm.Signal> lstSignal = m_WpfSignals.Where(s => s.IsChecked).Select(s => s.m_Signal).ToList();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            List<List<string>> lstRow = null;
            foreach (Algorithm.Signal signal in lstSignal)
            {
                if (!dicValue.ContainsKey(signal))
                {
                    lstRow = new List<List<string>>();
                    dicValue.Add(signal, lstRow);
                }
                // Adds two blank rows of two cells per signal as a preview template. For example,
                // two checked signals give four body rows under the header.
                for (int i = 0; i < 2; i++)
                {
                    List<string> sRow = new List<string>();
                    sRow.Add("");
                    sRow.Add("");
                    dicValue[signal].Add(sRow);
                }
            }
        }
        /// <summary>
        /// 获取表格里面的数据
        /// </summary>
        private bool GetTableData(ref Dictionary<Algorithm.Signal, List<List<string>>> dicTempValue,bool isNeedValue)
        {
            // Returns false without filling anything if no signal is checked or either text box
            // does not parse as a float.
            List<Algorithm.Signal> lstSignal = m_WpfSignals.Where(s => s.IsChecked).Select(s => s.m_Signal).ToList();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return false;
            }
            float fTrigValue = 0f;
            string strTrigValue = txtkeyValue.Text;
            if (string.IsNullOrEmpty(strTrigValue) || !float.TryParse(strTrigValue, out fTrigValue))
            {
                return false;
            }

            float fIntctance = 0f;
            string strInstance = txtTimeLength.Text;
            if (string.IsNullOrEmpty(strInstance) || !float.TryParse(strInstance, out fIntctance))
            {
                return false;
            }

            // The preview's instant index, the threshold and the time length are passed to each
            // signal's trigger calculation.
            int nIndex = m_DataPreview.GetIntantIndex();

            SignalTrigData signalTrigData = null;
            List<TrigTimeData> lstTrigTimeData = null;
            List<List<string>> curValue = null;
            List<string> curRow = null;
            foreach (Algorithm.Signal signal in lstSignal)
            {
                signalTrigData = new SignalTrigData();
                // The same length is passed twice, matching the equal before and after seconds
                // that FillData writes to the export.
                signalTrigData.SetParam(signal, nIndex, fTrigValue, fIntctance, fIntctance);
                signalTrigData.CalTrigData();
                lstTrigTimeData = signalTrigData.GetTrigData();
                // Signals with no triggers get no entry, so the result can have fewer keys than
                // there are checked signals.
                if (lstTrigTimeData != null && lstTrigTimeData.Count != 0)
                {
                    if (!dicTempValue.ContainsKey(signal))
                    {
                        curValue = new List<List<string>>();
                        dicTempValue.Add(signal, curValue);
                    }
                    foreach (TrigTimeData trigTimeData in lstTrigTimeData)
                    {
                        curRow = new List<string>();
                        // Concatenating with "" turns each value into its default string form.
                        curRow.Add(trigTimeData.m_TrigTime + "");
                        curRow.Add(trigTimeData.m_TrigData + "");
                        dicTempValue[signal].Add(curRow);
                    }
                }
            }
            // Also counts any entries the caller's dictionary already held.
            return dicTempValue.Count > 0;
        }
        /// <summary>
        /// 画表格
        /// </summary>
        private void DrawTable()
        {
            // ClearTable has already removed the columns and rows, so with no data the table stays
            // empty.
            if (dicValue.Count == 0)
            {
                return;
            }
            int ncellCount = lstColumnName.Count;
            //设置列数
            for (int i = 0; i < ncellCount; i++)
            {
                TableColumn TableCol = new TableColumn();
                statTable.Columns.Add(TableCol);
            }
            //表头行
            TableRow header = new TableRow();
            for (int j = 0; j < ncellCount; j++)
            {
                header.Cells.Add(CreateTableCell(1, lstColumnName[j]));
            }
            rowGroup.Rows.Add(header);

            //表内容
            TableRow curRow = null;
            List<string> rowValue = null;
            foreach (Algorithm.Signal sig in dicValue.Keys)
            {
                for (int i = 0; i < dicValue[sig].Count; i++)
                {
                    curRow = new TableRow();
                    // Only a signal's first row gets the name cell. That cell's RowSpan equals the
                    // signal's row count, so the later rows carry just two cells and fall under
                    // the remaining columns. With two rows, row 0 has three cells and row 1 has
                    // two.
                    if (i == 0)
                    {
                        curRow.Cells.Add(CreateTableCell(dicValue[sig].Count, sig.GetName()));
                    }
                    
                    rowValue = dicValue[sig][i];
                    foreach (string row in rowValue)
                    {
                        curRow.Cells.Add(CreateTableCell(1, row));
                    }
                    rowGroup.Rows.Add(curRow);
                }
            }
        }

        /// <summary>
        /// 生成表格单元
        /// </summary>
        private TableCell CreateTableCell(int rowSpan, string str)
        {
            TableCell cell = new TableCell();
            // A null style, when the resource was missing, leaves the default look.
            cell.Style = TableCellStyle;
            cell.RowSpan = rowSpan;
            Paragraph p = new Paragraph();
            p.Style = ParagraphStyle;
            p.Inlines.Add(CreateaRun(str));
            cell.Blocks.Add(p);
            return cell;
        }
        /// <summary>
        /// 生成字符
        /// </summary>
        private Run CreateaRun(string str)
        {
            Run run = new Run();
            run.Text = str;
            return run;
        }
        #endregion

        #region IReport方法
        /// <summary>
        /// Builds a fresh dictionary independent of the on-screen dicValue and passes true for
        /// isNeedValue. Success is judged by whether that dictionary has any entries, not by the
        /// method's return value.
        /// </summary>
        public bool FillData(ExportDataPlugin.ExportUserSelTmpParam param)
        {
            bool bSuc = false;
            Dictionary<Algorithm.Signal, List<List<string>>> dicTempValue = new Dictionary<Algorithm.Signal, List<List<string>>>();
            GetTableData(ref dicTempValue, true);
            if (dicTempValue.Count > 0)
            {
                param.dicValue = dicTempValue ;
                // Copying the list keeps the export's column names intact when a later ClearTable
                // empties lstColumnName. The names come from the last InitTable, so the list is
                // empty if no signal was ever clicked.
                param.lstColumnName=new List<string>(lstColumnName);
                // Parses the text again. GetTableData only yields entries after this text has
                // parsed successfully, so the value matches the one used in the calculation.
                float fIntctance = ObdeVio.ExtFun.ToFloat(txtTimeLength.Text);
                param.m_BeforeSecond = fIntctance;
                param.m_AfterSecond =fIntctance;
                param.m_nInstantIndex = m_DataPreview.GetIntantIndex();
                bSuc = true;
            }
            else
            {
                // Shown when there are no checked signals, the inputs are invalid, or no signal
                // crossed the threshold.
                FenbeVel.WpfUtil.WinMsgBox(ObdeVio.GlobalStruct.TXT.TXT_NOT_ENOUGH_FID, FenbeVel.DHMsgBoxIcon.Warning);
            }
            return bSuc;
        }
        public void Dispose()
        {
            RemoveEvent();
        }
        public UserControl GetUserControl()
        {
            // Hands the control itself to the host for embedding.
            return this;
        }
        #endregion
    }
}
