/*
 * Builds a flow-document table of signals: a header row of channel numbers, a row of zero values
 * and a row of live values, each cell bound to a WpfSignal from the DataMgr. InitUI must run
 * first. It stores the DataMgr and LoadingModel, pauses the online timer, resets zero data,
 * rebuilds the table and restarts the timer. UpdateZeroData and UpdateWorkingCondition then copy
 * the signals' current values into the LoadingModel, either as zero data or as a new numbered
 * working record. Dispose passes on to the DataMgr.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using ViewControl;
using Display;
using Algorithm;

namespace ViewControl.Views
{
    public partial class DataTable : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// One label column plus eight channel columns. Column i (1 to 8) shows the signal whose
        /// ChnId is i - 1, so only ChnId 0 to 7 ever appear in the table.
        /// </summary>
        private const int MaxColumn = 9;

        /// <summary>
        /// Set by InitUI; UpdateZeroData checks it for null, while UpdateWorkingCondition and the
        /// row builder use it directly.
        /// </summary>
        private DataMgr m_DataMgr;
        public LoadingModel m_LoadingModel;

        public DataTable()
        {
            InitializeComponent();
        }

        public void InitUI(LoadingModel loading, DataMgr datamgr)
        {
            // The timer calls go through OnlineDataMgr, the type CreateDataMgr produces. The table
            // is rebuilt between StopTimer and StartTimer.
            m_DataMgr = datamgr;
            this.m_LoadingModel = loading;

            (m_DataMgr as OnlineDataMgr).StopTimer();

            // Starts a fresh zero-data list before the rows are built.
            m_DataMgr.InitZeroData();
            List<WpfSignal> lstSignal = m_DataMgr.GetSignals();

            FillTable(lstSignal);

            (m_DataMgr as OnlineDataMgr).StartTimer();
        }

        private void FillTable(List<WpfSignal> lstSignal)
        {
            // Clearing both collections lets InitUI run again without stacking old columns or
            // rows.
            m_DataTable.Columns.Clear();
            m_DataTable.RowGroups.Clear();

            for (int i = 0; i < MaxColumn; i++)
            {
                m_DataTable.Columns.Add(new TableColumn());
            }

            InitTableRows(lstSignal);
        }

        private void InitTableRows(List<WpfSignal> lstSignal)
        {
            // All three rows go into this single row group.
            TableRowGroup group = new TableRowGroup();
            m_DataTable.RowGroups.Add(group);

            // TryFindResource gives null when the resource is missing, which leaves the label
            // cells without a background; value rows use white.
            Brush cellBrush = TryFindResource("TableCellBrush") as Brush;
            // Row order is fixed by these calls: header, then zero values bound to ZeroData, then
            // live values bound to SignalData.
            InitTableRow(group, lstSignal, "SignalName", cellBrush, 1);
            InitTableRow(group, lstSignal, "ZeroData", Brushes.White, 2);
            InitTableRow(group, lstSignal, "SignalData", Brushes.White, 3);
        }

        /// <summary>
        /// Builds one TableRow, with rowNum choosing its layout. Row 1 shows a localized label and
        /// the numbers 1 to 8. Rows 2 and 3 show a localized label and then, for each channel
        /// column, a Run bound one-way to propertyName on the matching WpfSignal. The row is added
        /// to the group before the switch, so any other rowNum leaves an empty row.
        /// </summary>
        private void InitTableRow(TableRowGroup group, List<WpfSignal> lstSignal, string propertyName, Brush cellBrush, int rowNum)
        {
            TableRow row = new TableRow();
            Run m_Run = new Run();
            Paragraph m_Paragraph = new Paragraph();
            // These objects are replaced inside each case; only the TableRow is kept as created
            // here.
            TableCell m_TableCell = new TableCell();
            group.Rows.Add(row);

            FontFamily fontFamily = new FontFamily("Microsoft YaHei");
            switch (rowNum)
            {
                case 1:
                    m_Run = new Run();
                    m_Run.FontFamily = fontFamily;
                    // The label text is looked up through MultiLanguage by a DHLangRs id.
                    m_Run.Text = ObdeVio.MultiLanguage.GetText((int)DHLangRs.LoadingChat_SignalHeader);
                    m_Paragraph = new Paragraph();
                    m_Paragraph.Inlines.Add(m_Run);
                    m_TableCell = new TableCell();
                    m_TableCell.Background = cellBrush;
                    m_TableCell.TextAlignment = System.Windows.TextAlignment.Center;
                    m_TableCell.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                    m_TableCell.BorderBrush = System.Windows.Media.Brushes.Black;
                    m_TableCell.Blocks.Add(m_Paragraph);
                    row.Cells.Add(m_TableCell);

                    // Header cells are plain channel numbers 1 to 8, not signal names.
                    for (int i = 1; i < MaxColumn; i++)
                    {
                        m_Run = new Run();
                        m_Run.FontFamily = fontFamily;
                        m_Run.Text = i.ToString();
                        m_Paragraph = new Paragraph();
                        m_Paragraph.Inlines.Add(m_Run);
                        m_TableCell = new TableCell();
                        m_TableCell.Background = cellBrush;
                        m_TableCell.TextAlignment = System.Windows.TextAlignment.Center;
                        m_TableCell.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                        m_TableCell.BorderBrush = System.Windows.Media.Brushes.Black;
                        m_TableCell.Blocks.Add(m_Paragraph);
                        row.Cells.Add(m_TableCell);
                    }
                    break;
                case 2:
                    m_Run = new Run();
                    m_Run.FontFamily = fontFamily;
                    m_Run.Text = ObdeVio.MultiLanguage.GetText((int)DHLangRs.LoadingChat_ZeroHeader);
                    m_Paragraph = new Paragraph();
                    m_Paragraph.Inlines.Add(m_Run);
                    m_TableCell = new TableCell();
                    m_TableCell.Background = cellBrush;
                    m_TableCell.TextAlignment = System.Windows.TextAlignment.Center;
                    m_TableCell.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                    m_TableCell.BorderBrush = System.Windows.Media.Brushes.Black;
                    m_TableCell.Blocks.Add(m_Paragraph);
                    row.Cells.Add(m_TableCell);

                    List<SignalData> lstZero =  m_DataMgr.GetZeroData();
                    // Example: at i = 3 the loop looks for ChnId 2. A column with no matching
                    // signal gets an empty paragraph, but it still gets a bordered cell, so the
                    // row stays nine cells wide.
                    for (int i = 1; i < MaxColumn; i++)
                    {
                        m_Run = new Run();
                        m_Paragraph = new Paragraph();
                        if (lstSignal.Count > 0)
                        {
                            foreach (WpfSignal signal in lstSignal)
                            {
                                if (signal.ChnId == i - 1)
                                {
                                    // The Run's text follows the bound property of the signal and
                                    // never writes back to it.
                                    Binding binding = new Binding(propertyName);
                                    binding.Source = signal;
                                    binding.Mode = BindingMode.OneWay;
                                    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                                    m_Run.FontFamily = fontFamily;
                                    m_Run.SetBinding(Run.TextProperty, binding);
                                    m_Paragraph.Inlines.Add(m_Run);
                                }
                            }
                        }
                        m_TableCell = new TableCell();
                        m_TableCell.Background = cellBrush;
                        m_TableCell.TextAlignment = System.Windows.TextAlignment.Center;
                        m_TableCell.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                        m_TableCell.BorderBrush = System.Windows.Media.Brushes.Black;
                        m_TableCell.Blocks.Add(m_Paragraph);
                        row.Cells.Add(m_TableCell);
                    }
                    break;
                case 3:
                    m_Run = new Run();
                    m_Run.FontFamily = fontFamily;
                    m_Run.Text = ObdeVio.MultiLanguage.GetText((int)DHLangRs.LoadingChat_DataHeader);
                    m_Paragraph = new Paragraph();
                    m_Paragraph.Inlines.Add(m_Run);
                    m_TableCell = new TableCell();
                    m_TableCell.Background = cellBrush;
                    m_TableCell.TextAlignment = System.Windows.TextAlignment.Center;
                    m_TableCell.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                    m_TableCell.BorderBrush = System.Windows.Media.Brushes.Black;
                    m_TableCell.Blocks.Add(m_Paragraph);
                    row.Cells.Add(m_TableCell);

                    for (int i = 1; i < MaxColumn; i++)
                    {
                        m_Run = new Run();
                        m_Paragraph = new Paragraph();
                        if (lstSignal.Count > 0)
                        {
                            foreach (WpfSignal signal in lstSignal)
                            {
                                // Matches columns to signals the same way as the zero row, but
                                // binds to the live value named by propertyName.
                                if (signal.ChnId == i - 1)
                                {
                                    Binding binding = new Binding(propertyName);
                                    binding.Source = signal;
                                    binding.Mode = BindingMode.OneWay;
                                    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                                    m_Run.FontFamily = fontFamily;
                                    m_Run.SetBinding(Run.TextProperty, binding);
                                    m_Paragraph.Inlines.Add(m_Run);
                                }
                            }
                        }
                        m_TableCell = new TableCell();
                        m_TableCell.Background = cellBrush;
                        m_TableCell.TextAlignment = System.Windows.TextAlignment.Center;
                        m_TableCell.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                        m_TableCell.BorderBrush = System.Windows.Media.Brushes.Black;
                        m_TableCell.Blocks.Add(m_Paragraph);
                        row.Cells.Add(m_TableCell);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Makes each signal's current value its new zero. The value goes into ZeroData on the
        /// WpfSignal, which the zero row displays, and one SignalData entry per signal is appended
        /// to the model's ZeroData. The model list is appended to, not cleared, so repeated calls
        /// add entries again for the same channels.
        /// </summary>
        public void UpdateZeroData()
        {
            if (m_DataMgr != null)
            {
                List<WpfSignal> lstSignal = m_DataMgr.GetSignals();

                if (lstSignal != null && lstSignal.Count > 0)
                {
                    for (int i = 0; i < lstSignal.Count; i++)
                    {
                        WpfSignal signal = lstSignal[i];
                        signal.ZeroData = signal.SignalData;

                        SignalData signalData = new SignalData { ChnId = signal.ChnId, Data = signal.SignalData };
                        m_LoadingModel.LoadParamModel.ZeroData.Add(signalData);
                    }
                }
            }
        }

        /// <summary>
        /// Records the current values of all signals as a new working condition with an empty name,
        /// both as SignalData entries and in the per-channel fields. It then adds the record to the
        /// model's list and to Records.
        /// </summary>
        public void UpdateWorkingCondition(ObservableCollection<Working> Records)
        {
            ObservableCollection<Working> workings = m_LoadingModel.LoadParamModel.WorkingData;
            Working newWorking = new Working();
            // Ids are one-based and follow the count: with two records present, the new one gets
            // "3".
            newWorking.Id = (workings.Count + 1).ToString();
            newWorking.WorkingName = "";
            newWorking.SignalData = new List<SignalData>();

            List<WpfSignal> lstSignal = m_DataMgr.GetSignals();
            if (lstSignal != null && lstSignal.Count > 0)
            {
                for (int i = 0; i < lstSignal.Count; i++)
                {
                    WpfSignal signal = lstSignal[i];
                    SignalData signalData = new SignalData { ChnId = signal.ChnId, Data = signal.SignalData };
                    UpdateChnData(signal, newWorking);
                    newWorking.SignalData.Add(signalData);
                }
            }

            workings.Add(newWorking);
            Records.Add(newWorking);

        }

        /// <summary>
        /// Maps ChnId 0 to 7 onto Chn1Data to Chn8Data; any other ChnId leaves the record's channel
        /// fields untouched.
        /// </summary>
        private void UpdateChnData(WpfSignal wpfSignal, Working working)
        {
            switch (wpfSignal.ChnId)
            {
                case 0:
                    working.Chn1Data = wpfSignal.SignalData;
                    break;
                case 1:
                    working.Chn2Data = wpfSignal.SignalData;
                    break;
                case 2:
                    working.Chn3Data = wpfSignal.SignalData;
                    break;
                case 3:
                    working.Chn4Data = wpfSignal.SignalData;
                    break;
                case 4:
                    working.Chn5Data = wpfSignal.SignalData;
                    break;
                case 5:
                    working.Chn6Data = wpfSignal.SignalData;
                    break;
                case 6:
                    working.Chn7Data = wpfSignal.SignalData;
                    break;
                case 7:
                    working.Chn8Data = wpfSignal.SignalData;
                    break;
            }
        }

        /// <summary>
        /// Disposing the DataMgr clears its signal list, so any other holder of the same DataMgr
        /// sees it empty.
        /// </summary>
        public void Dispose()
        {
            if (m_DataMgr !=null)
            {
                m_DataMgr.Dispose();
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name only when there are subscribers.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
