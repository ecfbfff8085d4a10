/*
 * Lets the user pick runs and export one signal from each into a single tab-separated text file or
 * Excel workbook. The output has a shared X column and one value column per run. SetParam fills
 * lstRunParam, where entry 0 is a select-all row, and the checkbox handlers keep that row in step.
 * OK validates the selection, asks for a file name and calls SaveData, which reads all signals in
 * chunks and writes each chunk before reading the next. SaveData reports progress through
 * ProgressBar and stops when its cancel flag is set. sw, m_Excel and dataRow hold the output state
 * of the current export and are shared by SaveData and its writers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Common;
using Algorithm;
using ObdeVio;
using FenbeVel;
using OfficeReport;
using OfficeReport.Excel.Writers;
using OfficeReport.Excel;
using System.CodeDom.Compiler;

namespace MilaRix
{
    /// <summary>
    /// ExportTestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExportTestWindow : DHWindow
    {
        /// <summary>
        /// Bound list: entry 0 is the select-all row (Index -1), entries 1 onward are runs with
        /// Index 0, 1, and so on.
        /// </summary>
        private ObservableCollection<RunParam> lstRunParam = null;
        /// <summary>
        /// Every written value is followed by a tab, so text lines end with a trailing tab.
        /// </summary>
        protected string m_Fmt = "{0}\t";

        /// <summary>
        /// Row cap per Excel sheet, and also the per-chunk budget that GetInfo splits across the
        /// runs.
        /// </summary>
        protected const int ROW_MAX_COUNT = 1048575;

        private IMainController m_MainController = null;
        private IProject m_Project = null;

        /// <summary>
        /// Set only for text exports; CloseExport flushes, closes and clears it.
        /// </summary>
        private StreamWriter sw;
        private OpenXmlExcel m_Excel;
        /// <summary>
        /// Rows built but not yet handed to m_Excel; WriteToExcel replaces it with a new list after
        /// each flush.
        /// </summary>
        private List<ExcelRow> dataRow;
        /// <summary>
        /// Width for column 1, applied each time a sheet is selected.
        /// </summary>
        private List<ExcelCellWidthParam> lstCellWidth = new List<ExcelCellWidthParam>() 
        { new ExcelCellWidthParam(){ Id=1, Width=11.64f},
          };

        public ExportTestWindow()
        {
            InitializeComponent();
            lstRunParam = new ObservableCollection<RunParam>();
            DataContext = lstRunParam;
        }

        public void SetParam(IMainController mainController)
        {
            m_MainController = mainController;
            m_Project = m_MainController.GetIProject();
            InitUI();
        }

        /// <summary>
        /// Run names must start with an integer before the first '(' or int.Parse throws. Runs
        /// whose leading number is 9 are moved after all others, each group sorted by SortRunInfo.
        /// </summary>
        private void InitUI()
        {          
            List<Algorithm.RunInfo> ril = m_Project.GetRunInfo();
            // Runs whose name is shorter than 17 characters are left out of the list.
            ril.RemoveAll(F => F.Name.Length < 17);
            ril.Sort(SortRunInfo);

            List<Algorithm.RunInfo> lstExtra = new List<RunInfo>();
            foreach (RunInfo runInfo in ril)
            {
                int count = int.Parse(runInfo.Name.Substring(0, runInfo.Name.IndexOf('(')));
                if (count == 9)
                {
                    lstExtra.Add(runInfo);
                }
            }
            lstExtra.Sort(SortRunInfo);
            // Removal is by name, so any run sharing a name with a moved run is taken out before
            // the moved group is appended.
            ril.RemoveAll(F => lstExtra.Exists(M => F.Name == M.Name));
            ril.AddRange(lstExtra);
            lstRunParam.Clear();

            // The select-all row comes first; CheckBox_Click, SetCkAllStatus and GetAllRuninfo all
            // rely on it being at position 0.
            RunParam runParam = new RunParam(-1);
            lstRunParam.Add(runParam);
            for (int i = 0; i < ril.Count; i++)
            {
                runParam = new RunParam(i, ril[i]);
                lstRunParam.Add(runParam);
            }
            listBox.ItemsSource = lstRunParam;
        }

        /// <summary>
        /// Sorts first by the integer inside the last parentheses, then by the integer before the
        /// first '('. For "2(a)(5)" and "1(b)(5)" both give 5, so 2 &gt; 1 returns 1 and "1(b)(5)"
        /// comes first. For "1(x)(10)" against "3(x)(4)", 10 &gt; 4 decides alone. Names without
        /// parentheses make Substring or int.Parse throw.
        /// </summary>
        public static int SortRunInfo(RunInfo first, RunInfo second)
        {
            string firstTest = first.Name;
            string secondTest = second.Name;
            int i1 = int.Parse(firstTest.Substring(firstTest.LastIndexOf('(') + 1,
              firstTest.LastIndexOf(')') - firstTest.LastIndexOf('(') - 1));
            int i2 = int.Parse(secondTest.Substring(secondTest.LastIndexOf('(') + 1,
                secondTest.LastIndexOf(')') - secondTest.LastIndexOf('(') - 1));

            int s1 = int.Parse(firstTest.Substring(0, firstTest.IndexOf('(')));
            int s2 = int.Parse(secondTest.Substring(0, secondTest.IndexOf('(')));
            if (i1 > i2)
                return 1;
            else
            {
                if (i1 == i2)
                {
                    if (s1 > s2)
                        return 1;
                    else if (s1 == s2)
                        return 0;
                    else
                        return -1;
                }
                else
                    return -1;
            }
        }

        /// <summary>
        /// Clears and releases the bound list; called only from Cancel just before the window
        /// closes.
        /// </summary>
        private void Dispose()
        {
            lstRunParam.Clear();
            lstRunParam = null;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            Close();
        }

        /// <summary>
        /// The select-all row pushes its state to every run row; a run row instead recomputes the
        /// select-all state.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            RunParam t = ck.DataContext as RunParam;
            if (t.Index == -1)
            {
                for (int i = 1; i < lstRunParam.Count; i++)
                {
                    RunParam tmp = lstRunParam[i];
                    tmp.IsChecked = ck.IsChecked.Value;
                }
            }
            else
            {
                SetCkAllStatus();
            }
        }

        /// <summary>
        /// Select-all becomes checked only when every run row is checked; with no run rows the loop
        /// never runs and it becomes checked.
        /// </summary>
        private void SetCkAllStatus()
        {
            bool bl = true;
            for (int i = 1; i < lstRunParam.Count; i++)
            {
                RunParam tmp = lstRunParam[i];
                if (!tmp.IsChecked)
                {
                    bl = false;
                    break;
                }
            }
            lstRunParam[0].IsChecked = bl;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Valid returns an empty string when the selection can be exported; otherwise the
            // joined messages are shown and nothing is saved.
            string err= Valid();
            if(!string.IsNullOrEmpty(err))
            {
                WpfUtil.WinMsgBox(err, DHMsgBoxIcon.Warning);
                return;
            }
            // If the save callback never runs, isSuccess keeps this initial true and the success
            // message is shown.
            bool isSuccess = true;
            WpfUtil.SaveFile(53461, ValteRio.Desktop, A =>
            {
                isSuccess = SaveData(A);
            },53462);
           
            if(isSuccess)
            {
                DHMsgBox.Show(53463, DHMsgBoxIcon.Information, null,false, (int)AppLabel.Analysis);
            }
            else
            {
                DHMsgBox.Show(53464, DHMsgBoxIcon.Warning, null,false, (int)AppLabel.Analysis);
            }
        }

        /// <summary>
        /// 保存文件。
        /// </summary>
        /// <param name="filter">过滤语言索引。</param>
        /// <param name="initPath">初始路径。</param>
        /// <param name="save">操作。</param>
        /// <param name="title">标题。</param>
        /// <returns>所选过滤器索引。</returns>
        public static int SaveFile(int filter, string initPath, Action<string> save, int title =4030,bool isOpen=false)
        {
            // OverwritePrompt is off, so picking an existing file raises no confirmation; filter
            // and title are text ids resolved through MultiLanguage.
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog()
            {
                OverwritePrompt=false,
                Filter = MultiLanguage.GetText(filter),
                Title = MultiLanguage.GetText(title),
            };

            // A blank or whitespace-only path leaves the dialog's default directory in place.
            if (!string.IsNullOrEmpty(initPath) && initPath.Trim() != "")
            {
                dlg.InitialDirectory = initPath;
            }
            // The callback runs only when the user confirms, with the path adjusted by
            // Utility.CheckFilePath for the chosen filter.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName=Utility.CheckFilePath(dlg.FilterIndex, dlg.Filter, dlg.FileName);
                save(fileName);
            }
            // The filter index is returned whether or not the dialog was confirmed.
            int index= dlg.FilterIndex;

            dlg = null;

            return index;
        }

        /// <summary>
        /// Returns the checked runs in list order, skipping the select-all row at position 0.
        /// </summary>
        private List<RunInfo> GetAllRuninfo()
        {
            List<RunInfo> lstRunInfo = new List<RunInfo>();
            for (int i = 1; i < lstRunParam.Count; i++)
            {
                RunParam runParam = lstRunParam[i];
                if (runParam.IsChecked)
                    lstRunInfo.Add(runParam.RunInfo);
            }
            return lstRunInfo;
        }

        /// <summary>
        /// Each run contributes the Signal of its first SignalInfo. Runs whose signal cannot be
        /// found are skipped, so the result can be shorter than lst.
        /// </summary>
        private List<Signal> GetAllSignal(List<RunInfo> lst)
        {
            List<Signal> dataSignalList = new List<Signal>();
            List<SignalInfo> sl;
            Signal s;
            foreach (RunInfo runInfo in lst)
            {
                sl = GetRunSignalInfo(runInfo.RunSerialNumber);
                s = m_MainController.FindSignal(sl[0].RunSerialNumber, sl[0].SignalType, sl[0].SerialNumber);
                if (s != null)
                    dataSignalList.Add(s);
                
            }
            return dataSignalList;

        }

        /// <summary>
        /// The first run's signal sets the data count and chunking for all columns. A ".txt"
        /// ending, in any case, selects text output; any other name selects Excel. Returns false
        /// when any step throws, after closing the output.
        /// </summary>
        private bool SaveData(string fileName)
        {
            bool isTxt = fileName.EndsWith(".txt", StringComparison.CurrentCultureIgnoreCase);
            List<RunInfo> lstRunInfo = GetAllRuninfo();
            List<SignalInfo> lstSignalInfo = GetRunSignalInfo(lstRunInfo[0].RunSerialNumber);

            List<Signal> dataSignalList = GetAllSignal(lstRunInfo);
            Signal dataSignal0 = dataSignalList[0]; //基准通道信息

            SignalInfo si = lstSignalInfo[0];
            bool isContinueSample;
            // The out flag is not used afterwards here; Valid already compared sampling modes
            // across runs.
            long dataCount = GetSignalInfoDataCount(lstSignalInfo[0],out isContinueSample);

            int readTimes, perEachTime;
            // Chunking is sized by the number of runs, not by the number of signals found.
            GetInfo(dataSignal0, lstRunInfo.Count, dataCount, out readTimes, out perEachTime);
            int rowIndex = 1;
            bool bl = true;

            try
            {
                // Keyed by signal serial number; Dictionary.Add throws on a duplicate number,
                // which lands in the catch and fails the export.
                Dictionary<string, long> lastPoses = new Dictionary<string, long>(); //保存当前列读取到什么位置
                // Always 0, so every column starts reading at its first sample.
                long dataStartPos = (long)(dataSignal0.GetSampleFreq() * 0);
                dataSignalList.ForEach(F => { lastPoses.Add(F.GetSerialNumber(), dataStartPos); });

                if (!isTxt)
                {
                    m_Excel = new OpenXmlExcel();
                    dataRow = new List<ExcelRow>();
                    // Every sheet is created up front; CheckVertAndChangeToNextSheet later only
                    // moves between them.
                    int sheetCount = CalSheetCount(dataCount);
                    m_Excel.CreateExcel(fileName, sheetCount);
                    m_Excel.SetSheetIndex(1, lstCellWidth);
                   
                    // The header uses row 1 and leaves rowIndex at 2 for the first data row.
                    ExcelRowsSet excelRowsSet = FillHeaderRowsSet(lstRunInfo, 0, ref rowIndex);
                    m_Excel.AddRow(excelRowsSet);
                }
                else
                {
                    sw = BuildTextHeader(fileName, lstRunInfo);
                }

                
                ProgressBar.StartProcessBar();
                for (int i = 1; i <= readTimes; i++)
                {
                    // Cancel is checked once per chunk, so an export stops only between chunks.
                    if (ProgressBar.m_IsExportCanceled)
                        break;
                    List<double> allData = new List<double>();
                    double[] xData = null;
                    double[] data = null;
                    long stepNum = 0;
                    List<long> lstCount = new List<long>();
                    for (int runSerialIndex = 0; runSerialIndex < dataSignalList.Count; runSerialIndex++)
                    {
                        Signal dataSignal = dataSignalList[runSerialIndex];

                        long currentCount;
                        // The last pass reads only the remainder. With 1,000,000 samples and 2
                        // runs, perEachTime is 524287 and readTimes is 2: the first pass reads
                        // 524287 and the second 1,000,000 % 524287 = 475713. When dataCount is an
                        // exact multiple, the final pass asks for 0 samples.
                        if (i == readTimes)
                        {
                            currentCount = dataCount % perEachTime;
                        }
                        else
                        {
                            currentCount = perEachTime;
                        }

                        //获取当前列数据的起始位置
                        long lastPos = lastPoses[dataSignal.GetSerialNumber()];
                        // Sample positions become seconds by dividing by the signal's frequency:
                        // position 524287 at 1000 Hz is 524.287 s.
                        double currentDataEndPosSec = (lastPos + currentCount) / dataSignal.GetSampleFreq();
                        double currsntDataStPosSec = lastPos / dataSignal.GetSampleFreq();

                        //获取当前列的数据、X坐标
                        stepNum = ExportDataPlugin.ExportDataProvider.GetDataEx(dataSignal, 0, 0, currsntDataStPosSec, currentDataEndPosSec, lastPos, currentCount, out xData, out data);


                        // Advances by the full chunk size; this differs from currentCount only on
                        // the last pass, after which the position is not read again.
                        lastPos += perEachTime;

                        lastPoses[dataSignal.GetSerialNumber()] = lastPos;
                        // Signal blocks are appended one after another, so the value of row i for
                        // signal j sits at i + stepNum * j. This is the layout SaveVertData and
                        // WriteData2File index.
                        allData.AddRange(data);
                    }

                    // Percent counts finished chunks, so with 2 chunks the bar shows 0 and then 50
                    // before closing.
                    ProgressBar.DisplayProcessBar((int)((i - 1) / (double)readTimes * 100), MultiLanguage.GetText(4086));

                    if (allData.Count > 0)
                    {
                        if (!isTxt)
                        {
                            SaveVertData(dataSignalList, (int)stepNum, xData, allData.ToArray(), ref rowIndex, ref dataRow);
                            WriteToExcel(ref dataRow);
                            allData = null;
                            xData = null;
                        }
                        else
                        {
                            WriteData2File(sw, allData.ToArray(), xData, stepNum, dataSignalList.Count, dataSignal0);
                            allData = null;
                            xData = null;
                        }
                    }

                }
                // Closing here and in the catch means the output is closed on both success and
                // failure; the progress window is dismissed in finally either way.
                CloseExport(isTxt);

            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                bl = false;
                CloseExport(isTxt);
            }
            finally
            {
                ProgressBar.CloseProcessBar();
            }

            return bl;
        }

        /// <summary>
        /// Rounds dataCount / ROW_MAX_COUNT up, with a minimum of 1: 2,000,000 samples give 1
        /// remainder 951,425, so 2 sheets; 0 samples give 1 sheet.
        /// </summary>
        protected int CalSheetCount(long dataCount)
        {
            int sheetCount = 0;

            if (dataCount % ROW_MAX_COUNT > 0)
            {
                sheetCount = (int)(dataCount / ROW_MAX_COUNT) + 1;
            }
            else
            {

                sheetCount = (int)(dataCount / ROW_MAX_COUNT);
            }

            if (sheetCount == 0)
            {
                return 1;
            }

            return sheetCount;

        }

        /// <summary>
        /// X is the 1-based row and Y the 1-based column of the cell.
        /// </summary>
        private void AddExcelCell(int rowIndex, int columnIndex, string val, ref ExcelRow excelRow)
        {
            ExcelCell cell = new ExcelCell();
            cell.X = rowIndex;
            cell.Y = columnIndex;
            cell.Value = val;
            excelRow.Cells.Add(cell);
        }

        /// <summary>
        /// Builds two ExcelRows that share the same row index. The first has the X-axis label in
        /// column 1; the second has the run names from column 2 on. rowIndex then advances once. An
        /// empty or null run list returns an empty set and leaves rowIndex unchanged.
        /// </summary>
        private ExcelRowsSet FillHeaderRowsSet(List<RunInfo> lstRuninfo, int nInstantIndex, ref int rowIndex)
        {
            ExcelRowsSet excelRowsSet = new ExcelRowsSet();
            if (lstRuninfo == null || lstRuninfo.Count == 0)
                return excelRowsSet; 
            ExcelRow head = new ExcelRow();
            AddExcelCell(rowIndex, 1, MultiLanguage.GetText(4033), ref head);
            excelRowsSet.Add(head);

            head = new ExcelRow();
            int columnIndex = 2;
            foreach (RunInfo runInfo in lstRuninfo)
            {
                AddExcelCell(rowIndex, columnIndex, runInfo.Name, ref head);
                columnIndex++;
            }

            excelRowsSet.Add(head);

            rowIndex++;

            return excelRowsSet;
        }

        /// <summary>
        /// Writes one sheet row per sample: X rounded to 6 decimals in column 1, then one column
        /// per signal rounded to 3 decimals. With dataCount 3 and 2 signals, row i = 1 takes
        /// yData[1] and yData[4]. Each row is followed by a row-limit check that may flush and move
        /// to the next sheet.
        /// </summary>
        protected void SaveVertData(List<Signal> signals, int dataCount, double[] xData, double[] yData, ref int rowIndex, ref List<ExcelRow> dataRow)
        {
            int xRx = 6; //x坐标保留6位小数
            int yRx = 3; //Y坐标保留3位小数
            ExcelCell cell;
            for (int i = 0; i < dataCount; i++)
            {
                ExcelRow excelRow = new ExcelRow();
                int columnIndex = 1;
                cell = new ExcelCell();
                cell.X = rowIndex;
                cell.Y = columnIndex;
                cell.Value = ObdeVio.ExtFun.Round(xData[i], xRx);
                columnIndex++;
                excelRow.Cells.Add(cell);

                for (int j = 0; j < signals.Count; j++)
                {
                    cell = new ExcelCell();
                    cell.X = rowIndex;
                    cell.Y = columnIndex;
                    columnIndex++;
                    object cellValue = ObdeVio.ExtFun.Round(yData[i + dataCount * j], yRx);
                    cell.Value = cellValue;
                    excelRow.Cells.Add(cell);
                }
                dataRow.Add(excelRow);
                CheckVertAndChangeToNextSheet(ref rowIndex, ref dataRow);
            }
        }

        /// <summary>
        /// The check runs after the row is queued. At rowIndex = ROW_MAX_COUNT the index just
        /// rises, so one more row, numbered ROW_MAX_COUNT + 1, is still queued for the current
        /// sheet. That row triggers the flush and the switch to the next sheet. Data on later
        /// sheets restarts at row 1 with no header.
        /// </summary>
        protected void CheckVertAndChangeToNextSheet(ref int rowIndex,  ref List<ExcelRow> dataRow)
        {
            if (rowIndex > ROW_MAX_COUNT)
            {
                WriteToExcel(ref dataRow);
                //此处不需要增加sheetCount
                int index = m_Excel.PageIndex + 1;
                m_Excel.SetSheetIndex(index, lstCellWidth);
                rowIndex = 1;
            }
            else
            {
                rowIndex++;
            }
        }

        /// <summary>
        /// Only rows that contain cells are sent. When none do, nothing is written and dataRow
        /// keeps its rows; otherwise the caller's list is replaced through ref.
        /// </summary>
        protected void WriteToExcel(ref List<ExcelRow> dataRow)
        {
            bool isDataVail = false;
            ExcelRowsSet excelRowsSet = new ExcelRowsSet();
            for (int i = 0; i < dataRow.Count; i++)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    isDataVail = true;
                    excelRowsSet.Add(dataRow[i]);
                }
            }
            if (isDataVail == true)
            {
                m_Excel.AddRow(excelRowsSet);
                dataRow = new List<ExcelRow>();
            }
        }

        /// <summary>
        /// Any existing file is deleted first. The header line holds the X-axis label and then each
        /// run name, tab-separated.
        /// </summary>
        protected StreamWriter BuildTextHeader(string fn, List<RunInfo> lstRuninfo)
        {
            if (File.Exists(fn))
            {
                File.Delete(fn);
            }
            StreamWriter sw = new StreamWriter(fn, false, Encoding.UTF8);
            string xName = MultiLanguage.GetText(4037);
            sw.Write(m_Fmt, xName); //写X轴列名称
            lstRuninfo.ForEach(F => { sw.Write(m_Fmt, F.Name); });
            sw.WriteLine("");
            return sw;
        }

        /// <summary>
        /// 将数据写行入文本文件(即从左到右写)
        /// </summary>
        protected void WriteData2File(StreamWriter sw, double[] data, double[] xData, long dataCount, int signalCount, Signal signal)
        {
            if (sw == null)
            {
                return;
            }
            signal.GetSampleFreq();
            for (int i = 0; i < dataCount; i++)
            {
                //顺序将x，y值放入
                sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i],6));
                for (int j = 0; j < signalCount; j++)
                {
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(data[i + dataCount * j],3).ToString());
                }
                sw.WriteLine("");
            }
        }
        
        /// <summary>
        /// 计算数据
        /// </summary>
        public void GetInfo(Signal s0, int signalCount, long dataCount, out int readTimes, out int perEachTime)
        {
            readTimes = 1;
            perEachTime = 1 * 1024;
            if (!s0.IsBlcokSerial())
            {
                perEachTime = ROW_MAX_COUNT / signalCount;
                readTimes = (int)(dataCount / perEachTime + 1);
                return;
            }
            if (s0.IsBlcokSerial())
            {
                readTimes = 1;
            }
        }
        /// <summary>
        /// 关闭导出流
        /// </summary>
        protected void CloseExport(bool IsTxtExport)
        {
            if (IsTxtExport == true)
            {
                if (sw != null)
                {
                    sw.Flush();
                    sw.Close();
                    sw = null;
                }
            }
            else
            {
                if (m_Excel != null)
                    m_Excel.Close();
            }
        }

        /// <summary>
        /// No checked run gives an error and a single run always passes. With several runs, each is
        /// compared with the first on sample frequency (exact float equality), data count and
        /// sampling mode. Each run must also have exactly one SignalInfo. Failed checks are joined
        /// one per line.
        /// </summary>
        private string Valid()
        {
            string error = "";
            List<RunInfo> lstRunInfo = GetAllRuninfo();
            if(lstRunInfo.Count==0)
            {
                return error = MultiLanguage.GetText(53456);
            }
            if (lstRunInfo.Count == 1)
            {
                return error;
            }
            List<SignalInfo> lstSignalInfo = GetRunSignalInfo(lstRunInfo[0].RunSerialNumber);

            bool isSampleFreq = true;
            bool isCountEqual = true;
            bool isSingalInfoCount = lstSignalInfo.Count == 1;
            bool isSingalCount = true;
            bool isContinueSample = true;

            float freq = m_Project.GetSampleFreq(lstRunInfo[0].RunSerialNumber);
            long dataCount = GetSignalInfoDataCount(lstSignalInfo[0], out isContinueSample);
            for (int i = 1; i < lstRunInfo.Count; i++)
            {
                lstSignalInfo = GetRunSignalInfo(lstRunInfo[i].RunSerialNumber);
                isSingalInfoCount &= lstSignalInfo.Count == 1;
                isSampleFreq &= m_Project.GetSampleFreq(lstRunInfo[i].RunSerialNumber) == freq;

                bool isCurrentContinueSample;
                isCountEqual &= GetSignalInfoDataCount(lstSignalInfo[0],out isCurrentContinueSample) == dataCount;
                isSingalCount &= isCurrentContinueSample == isContinueSample;
            }

            if (!isSampleFreq)
            {
                error += MultiLanguage.GetText(53457) + Environment.NewLine;
            }
            if (!isSingalCount)
            {
                error += MultiLanguage.GetText(53458) + Environment.NewLine;
            }
            if (!isSingalInfoCount)
            {
                error += MultiLanguage.GetText(53459) + Environment.NewLine;
            }
            if (!isCountEqual)
            {
                error += MultiLanguage.GetText(53460) + Environment.NewLine;
            }
            return error;
        }

        /// <summary>
        /// Gathers the SignalInfo lists of every analysis method of the run. A null analysis list
        /// gives an empty result, and null or empty method lists are skipped.
        /// </summary>
        private List<SignalInfo> GetRunSignalInfo(string runSerialNum)
        {                        
            List<SignalInfo> dataSignalInfoList = new List<SignalInfo>();
            List<AnalysisInfo> analysisInfos = m_Project.GetAnalysisInfo(runSerialNum);
            if (analysisInfos == null)
            {
                return dataSignalInfoList;
            }
            for (int i = 0; i < analysisInfos.Count; i++)
            {
                List<SignalInfo> dataSignalInfo = m_Project.GetSignalInfo(runSerialNum, analysisInfos[i].MethodType);
                if (dataSignalInfo == null || dataSignalInfo.Count == 0)
                    continue;

                dataSignalInfoList.AddRange(dataSignalInfo);
            }
            return dataSignalInfoList;
        }

        /// <summary>
        /// Continuous mode reports the total data count, block mode the block size. A signal that
        /// is not found gives 0 with the flag false.
        /// </summary>
        private long GetSignalInfoDataCount(SignalInfo info, out bool isContinueSample)
        {
            Signal s = m_MainController.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
            isContinueSample = false;
            if (s == null) 
                return 0;
            isContinueSample = s.IsContinueSampleMode();
            if(s.IsContinueSampleMode())
                return s.GetTotalDataCount();
            return s.GetSampleBlockSize();
        }
    }
}
