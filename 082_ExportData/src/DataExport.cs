/*
 * Runs the shared steps for exporting chart signals to files. The writing itself is left to an
 * override of the virtual SaveData, which returns -1 here. Save copies the caller's parameters and
 * checks the signal selection. It then decides between one file and one file per signal, asks the
 * user for a target file or folder, calls SaveData and reports its numeric result. A progress
 * window runs on its own STA thread and shares bound delegates and a cancel flag with the
 * exporting thread, so StartProcessBar has to run before the other progress methods do anything.
 * Helpers fetch, filter and thin signal data, format values and paths, and move a text file into
 * an Excel workbook in batches through the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using ViewControl;
using ObdeVio;
using Algorithm;
using FenbeVel;
using ExportDataPlugin;
using MSOffice;
namespace ExportData
{
    public class DataExport
    {
        /// <summary>
        /// Line limit per worksheet in TextSaveAsExcel: 1024 * 1024 = 1048576 lines; once passed, a
        /// new sheet is started and the counters restart.
        /// </summary>
        protected const int DataCountEachTime = 1024 * 1024 * 1;
        /// <summary>
        /// Batch size in TextSaveAsExcel: every 256 * 256 = 65536 lines the buffered text goes to
        /// the clipboard and is pasted into the sheet.
        /// </summary>
        private const int RowCount = 256 * 256;
        protected const string TEMPLATEFILEPATH = "WordTemplate.docx";

        private delegate void DismissEventHandler();
        private delegate void IncreaseEventHandler(int value, string title);
        private delegate void ResetEventHandler();

        protected CommonControl m_BaseControl = null;
        protected ISignalInfoQuery m_DataQuery = null;
        protected IProject m_Project = null;
        protected string m_ChatShortName;
        protected string m_FileName;
        protected string m_FileExt;
        protected string m_FileDT;
        protected List<Signal> m_Signals;
        protected int m_SignalCount;

        protected int m_InstantIndex;
        public double m_YellowLinePos;
        protected double m_StartTime;
        protected double m_EndTime;
        protected ExportParam m_ExportParam;
        protected ExportUserSelTmpParam m_UseSelParam;

        protected FindPeakVally m_fpv;

        protected int m_FilterIndex;

        protected bool m_IsExportCanceled = false;

        private ProcessBarWindow m_pbWin;

        private ResetEventHandler onReset;
        private DismissEventHandler onDismiss;
        private IncreaseEventHandler onIncrease;
        /// <summary>
        /// Set by ThreadFunc once the progress window and the three delegates exist;
        /// StartProcessBar blocks on it so those delegates are never read before they are bound.
        /// </summary>
        private readonly ManualResetEvent m_WindowReady = new ManualResetEvent(false);


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ThreadFunc()
        {
            // Runs on the STA thread started by StartProcessBar; the window and its delegates
            // belong to this thread.
            m_pbWin = new ProcessBarWindow();
            // Pressing cancel in the window only sets m_IsExportCanceled; the export loop must
            // poll IsExportCanceled to stop.
            m_pbWin.CanelExport += new Action(pbWin_CanelExport);

            onReset = new ResetEventHandler(m_pbWin.Reset);
            onDismiss = new DismissEventHandler(m_pbWin.Dismiss);
            onIncrease = new IncreaseEventHandler(m_pbWin.Increase);
            m_WindowReady.Set();

            // ShowDialog blocks this thread until the window closes, so the thread lives exactly
            // as long as the window.
            m_pbWin.ShowDialog();

            m_pbWin = null;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void  pbWin_CanelExport()
        {
 	         // Written from the progress window's thread and read by the exporting thread through
 	         // IsExportCanceled.
 	         m_IsExportCanceled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void StartProcessBar()
        {
            // The window needs its own STA thread because the exporting thread stays busy and
            // cannot pump the window's messages.
            Thread thread = new Thread(new ThreadStart(ThreadFunc));
            thread.SetApartmentState(ApartmentState.STA);
            // Marked background so an open progress window does not keep the process alive.
            thread.IsBackground = true;
            // Cleared before the thread starts so the WaitOne below waits for this run's window
            // and not an earlier one.
            m_WindowReady.Reset();
            thread.Start();
            m_WindowReady.WaitOne();
            ResetProcessBar();
            // The window and its delegates are created on the other thread before the wait above
            // returns; this short sleep gives the window time to show.
            Thread.Sleep(100);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DisplayProcessBar(int step, string msg)
        {
            // Before StartProcessBar has bound the delegate this is a no-op, so exports without a
            // progress bar can call it freely.
            if (onIncrease != null)
            {
                // The delegate is run through the dispatcher of the calling thread, with the step
                // and message as its two arguments.
                Dispatcher.CurrentDispatcher.Invoke(onIncrease, new object[] { step, msg });
            }
             
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ResetProcessBar()
        {
            if (onReset != null)
                Dispatcher.CurrentDispatcher.Invoke(onReset, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CloseProcessBar()
        {
            // Does nothing if no progress bar was ever started; Save calls this unconditionally
            // after SaveData.
            if (onDismiss != null)
            {
                Thread.Sleep(55);

                Dispatcher.CurrentDispatcher.Invoke(onDismiss, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool IsExportCanceled()
        {
            return m_IsExportCanceled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetSaveFileType()
        {
            // Only adjusts the one-file flag for pop-menu exports with at least one signal;
            // otherwise the caller's IsSaveInOneFile is kept.
            if (m_Signals != null && m_Signals.Count != 0)
            {
                if (m_ExportParam.IsForPopMenu)
                {
                    bool isTimeSerial = m_Signals.Exists(F => { return F.IsTimeSerial(); });
                    bool isStatSerial = m_Signals.Exists(F => { return F.IsStatSerial(); });
                    // True when every signal has the same sample frequency as the first; the
                    // screen-size and signal-type checks below follow the same pattern.
                    bool isSampleSame = !m_Signals.Exists(F => { return F.GetSampleFreq() != m_Signals[0].GetSampleFreq(); });
                    bool isFreqSame = !m_Signals.Exists(F => { return F.GetMaxScreenSize() != m_Signals[0].GetMaxScreenSize(); });
                    bool isNoteSame = !m_Signals.Exists(F => { return F.GetSignalType() != m_Signals[0].GetSignalType(); });
                    // True only when every signal is a block series, by comparing the count of
                    // block signals with the total.
                    bool isBlockSame = m_Signals.Count(F => { return F.IsBlcokSerial(); }) == m_Signals.Count;

                    if (m_ChatShortName != null)
                    {
                        switch (m_ChatShortName)
                        {
                            // Recorder: statistic series always go to separate files; time series
                            // share one file only when all sample rates match, since one file
                            // shares one time column.
                            case "Recorder":
                                if (isStatSerial)
                                    m_ExportParam.IsSaveInOneFile = false;
                                else if (isTimeSerial)
                                    m_ExportParam.IsSaveInOneFile = isSampleSame;
                                break;
                            // TwoD: any mismatch in screen size, block type, signal type or sample
                            // rate forces separate files; when all match, the flag is left as set.
                            case "TwoD":
                                if (!isFreqSame || !isBlockSame || !isNoteSame || !isSampleSame)
                                {
                                    m_ExportParam.IsSaveInOneFile = false;
                                }
                                break;
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SelectFileName()
        {
            int filter;
            // Timestamp for this export; GetFileNameBySignal appends it to each per-signal file
            // name so repeated exports do not overwrite each other.
            m_FileDT = DateTime.Now.ToString("yyyyMMddHHmmss");
            if (m_ExportParam.IsSaveInOneFile)
            {
                // An externally supplied file name skips the save dialog entirely and sets the
                // filter index to 0.
                if (m_UseSelParam.m_IsExteriorSetFileName)
                {
                    m_FileName = m_UseSelParam.m_ExteriorSetFileName;
                    m_FilterIndex = 0;
                }
                else
                {
                    if (m_UseSelParam.m_IsExteriorSetFilter == false)
	                {
		                // Without an external filter, the dialog filter id is 4050 plus the output
		                // type.
		                filter = 4050 + m_ExportParam.OutputType;
	                }
	                else
	                {
		                filter = m_UseSelParam.m_ExteriorSetFileFilter;
	                }
                    SetFileName(filter);
                }

                // In one-file mode the extension comes from the chosen path; a cancelled dialog
                // leaves m_FileName empty and Save stops.
                m_FileExt = Path.GetExtension(m_FileName);
            }
            else
            {
                // Separate-file mode needs a folder: it is taken from CreateExportDir, or asked
                // for once and then stored there for later exports.
                if (string.IsNullOrEmpty(m_ExportParam.CreateExportDir))
                {
                    m_FileName = WpfUtil.FolderBrowser(4048, "", false);
                    m_ExportParam.CreateExportDir = m_FileName;
                }
                else
                {
                    m_FileName = m_ExportParam.CreateExportDir;
                }

                int fileFilter = 0;
                // Only output types 0 and 2 get a filter in the name dialog, so only they take the
                // extension from the dialog's SaveType.
                if (m_ExportParam.OutputType == 0 || m_ExportParam.OutputType == 2)
                {
                    fileFilter = 4050 + m_ExportParam.OutputType;
                }
                DHFileName fileNameWin = new DHFileName(fileFilter);
                fileNameWin.Owner = Application.Current.MainWindow;
                fileNameWin.Title = MultiLanguage.GetText(4076);
                fileNameWin.LabelName = MultiLanguage.GetText(4071);
                fileNameWin.ShowDialog();
                // The name the user enters becomes a subfolder of the chosen folder, created if
                // missing, and every per-signal file is written into it.
                if (fileNameWin.ReturnResult && !string.IsNullOrEmpty(m_FileName))
                {
                    m_FileName = Path.Combine(m_FileName, fileNameWin.ContentName);
                    if (Directory.Exists(m_FileName) == false)
                    {
                        Directory.CreateDirectory(m_FileName);
                    }
                }
                else
                {
                    // Cancelling the name dialog, or an empty folder choice, clears m_FileName,
                    // which Save treats as a cancelled export.
                    m_FileName = "";
                }

                if (fileFilter != 0)
                {
                    m_FileExt = fileNameWin.SaveType;
                    fileNameWin = null;
                }
                else
                {
                    m_FileExt = MultiLanguage.GetText(4050 + m_ExportParam.OutputType);
                }
                // Cuts the filter text down to its extension: a label ending in "(*.txt)" becomes
                // ".txt)" here and ".txt" after the next line.
                m_FileExt = m_FileExt.Substring(m_FileExt.LastIndexOf("."));
                m_FileExt = m_FileExt.Replace(")", "");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetFileName(int filter)
        {
            Action<string> onSaveFile = null;
            m_FileName = "";
            // ThreeD and Model charts always use dialog filter 4094 and ignore the filter
            // argument.
            switch (m_ChatShortName)
            {
                case "ThreeD":
                case "Model":
                    {
                        // The dialog reports the chosen path through this callback; its return
                        // value is kept as the selected filter index.
                        onSaveFile = (string A) => { m_FileName = A; };
                        m_FilterIndex = FenbeVel.WpfUtil.SaveFile(4094, m_ExportParam.CreateExportDir, onSaveFile, 4066, false);
                    }
                    break;
                default:
                    onSaveFile = (string A) => { m_FileName = A; };
                    m_FilterIndex = FenbeVel.WpfUtil.SaveFile(filter, m_ExportParam.CreateExportDir, onSaveFile, 4066, false);
                    break;
            }
            // A cancelled dialog leaves m_FileName empty, so the default folder is not changed.
            if (string.IsNullOrEmpty(m_FileName))
            {
                return;
            }
            //记录默认保存目录
            m_ExportParam.DefaultExportDir = m_FileName.Substring(0, m_FileName.LastIndexOf('\\'));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetFileName(int filter, string defaultFileName)
        {
            Action<string> onSaveFile = null;
            m_FileName = "";
            switch (m_ChatShortName)
            {
                case "ThreeD":
                case "Model":
                    {
                        onSaveFile = (string A) => { m_FileName = A; };
                        m_FilterIndex = FenbeVel.WpfUtil.SaveFile(4094, m_ExportParam.CreateExportDir, onSaveFile, defaultFileName, 4066, false);
                    }
                    break;
                default:
                    onSaveFile = (string A) => { m_FileName = A; };
                    m_FilterIndex = FenbeVel.WpfUtil.SaveFile(filter, m_ExportParam.CreateExportDir, onSaveFile, defaultFileName, 4066, false);
                    break;
            }
            if (string.IsNullOrEmpty(m_FileName))
            {
                return;
            }
            //记录默认保存目录
            m_ExportParam.DefaultExportDir = m_FileName.Substring(0, m_FileName.LastIndexOf('\\'));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual int SaveData(CommonControl baseControl)
        {
            // Base result -1 matches none of the codes in ShowTip, so no message is shown for it;
            // overrides return 0 on success or an error code.
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool InitParam() 
        {
            // A missing or empty selection shows a warning and aborts Save before any dialog
            // opens.
            if (m_UseSelParam.m_SaveSignal == null || m_UseSelParam.m_SaveSignal.Count == 0)
            {
                WpfUtil.WinMsgBox(4020, DHMsgBoxIcon.Warning);
                return false;
            }
            // The signal list is taken by reference from the user selection, not copied.
            m_Signals = m_UseSelParam.m_SaveSignal;
            m_SignalCount = m_Signals.Count;
            m_YellowLinePos = m_UseSelParam.m_dbYellowLine;
            m_InstantIndex = m_UseSelParam.m_nInstantIndex;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Save(ExportParam exportparam, ExportUserSelTmpParam useselparam, CommonControl baseControl,
            IProject project)
        {
            int result = -1;
            m_Project = project;
            m_BaseControl = baseControl;

            // The query interface is optional; m_DataQuery stays null when the control does not
            // implement it.
            if (baseControl is ISignalInfoQuery)
            {
                m_DataQuery = baseControl as ISignalInfoQuery;
            }

            if (baseControl != null)
            {
                m_ChatShortName = baseControl.ChatShortName;
            }
            m_ExportParam = exportparam ;
            m_UseSelParam = useselparam;

            // Order matters: InitParam fills m_Signals, ResetSaveFileType uses them to pick
            // one-file or per-signal mode, and SelectFileName branches on that mode.
            if (InitParam() == false)
                return false;

            ResetSaveFileType();

            SelectFileName();

            // An empty name means the user cancelled a dialog; nothing is written and no message
            // is shown.
            if (m_FileName == "")
                return false;

            result = SaveData(baseControl);

            // The progress bar is closed here rather than in SaveData, so an override only has to
            // start and update it.
            CloseProcessBar();
            ShowTip(result, exportparam, useselparam);
            // Only result 0 counts as success; every other code returns false after its message.
            return result == 0;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTip(int result, ExportParam exportparam, ExportUserSelTmpParam useselparam)
        {
            // When tips are turned off, all results are silent, errors included.
            if (!useselparam.m_IsShowTip)
            {
                return;
            }

            if (result == 0)
            {
                // Successful automatic exports finish silently.
                if (m_UseSelParam.m_IsAutoExport)
                {
                    return;
                }
                // Output types 7 and 1 get a plain notice; type 6 gets none; any other type asks
                // whether to open the file.
                if (exportparam.OutputType == 7 || exportparam.OutputType == 1)
                {
                    WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(4024), m_FileName), DHMsgBoxIcon.None);
                }
                else if (exportparam.OutputType != 6)
                {
                    if (WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(4064), m_FileName), DHMsgBoxIcon.Information))
                    {
                        // Opens the exported file with its default associated program when the
                        // user confirms.
                        Process.Start(m_FileName);
                    }
                }
            }
            else if (result == 1)
            {
                WpfUtil.WinMsgBox(4025, DHMsgBoxIcon.Error);
            }
            else if (result == 2)
            {
                WpfUtil.WinMsgBox(4023, DHMsgBoxIcon.Warning);
            }
            else if (result == 3)
            {
                WpfUtil.WinMsgBox(4028, DHMsgBoxIcon.Warning);
            }
            else if (result == 10)
            {
                WpfUtil.WinMsgBox(4110, DHMsgBoxIcon.Warning);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CloseStream(StreamWriter sw)
        {
            // A null writer is ignored, so this can be called on a stream that was never opened.
            if (sw != null)
            {
                sw.Flush();
                sw.Close();
                sw = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual string GetFileNameBySignal(Signal signal, string suffix = "")
        {
            // Builds "<name>_<timestamp><suffix><ext>" inside the export folder, with invalid name
            // characters replaced by '_', so a signal named A:B with suffix _1 and extension .txt
            // becomes A_B_<timestamp>_1.txt.
            return Path.Combine(m_FileName, string.Format("{0}_{1}{2}{3}",
                CheckFilePath(signal.GetName()), m_FileDT, suffix, m_FileExt));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool IsExistStatValueExport()
        {
            bool isExixtStatValueSave = false;
            // Returns true as soon as any one of the eight statistic options is set.
            if (m_ExportParam.IsSaveJunFang)                        //均方
            {
                isExixtStatValueSave = true;
            }
            else if(m_ExportParam.IsSaveBiaoZhun)                   //标准
            {
                isExixtStatValueSave = true;
            }
            else if (m_ExportParam.IsSaveMaxValue)                  //最大
            {
                isExixtStatValueSave = true;
            }
            else if (m_ExportParam.IsSaveMinValue)                  //最小
            {
                isExixtStatValueSave = true;
            }
            else if (m_ExportParam.IsSavePingJun)                   //平均
            {
                isExixtStatValueSave = true;
            }
            else if (m_ExportParam.IsSavePianDu)
            {
                isExixtStatValueSave = true;
            }
            else if(m_ExportParam.IsSaveFengFeng)
            {
                isExixtStatValueSave = true;
            }
            else if (m_ExportParam.IsSaveFengDu)
            {
                isExixtStatValueSave = true;
            }
            return isExixtStatValueSave;
        }

        //位置默认为黄线对应的位置 数据已截头
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected long GetExportData(Signal signal, int nInstanceIndex, double nYellowPos, double dbStartTime, double dbEndTime,
           out double[] pdata, out double[] pXdata)
        {
            // Fetches the raw samples and x values, then applies the optional block-time window
            // below; the return value is the number of samples left.
            ExportDataProvider.GetData(signal, nInstanceIndex, nYellowPos, dbStartTime, dbEndTime, out pdata, out pXdata);
            long datacount = GetExportData(ref pdata, ref pXdata);
            return datacount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected long GetExportDataEx(Signal signal, int nInstanceIndex, double nYellowPos, double dbStartTime, double dbEndTime, long nStartPos, long datacount,
          out double[] pdata, out double[] pXdata)
        {
            // Same as GetExportData but fetches only datacount samples starting at nStartPos, so
            // large signals can be read in chunks.
            ExportDataProvider.GetDataEx(signal, nInstanceIndex, nYellowPos, dbStartTime, dbEndTime, nStartPos, datacount,
                out pdata, out pXdata);
            long retdatacount = GetExportData(ref pdata, ref pXdata);
            return retdatacount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private long GetExportData(ref double[] pdata, ref double[] pXdata)
        {
            // The window applies only when enabled and valid (start >= 0 and end > start);
            // otherwise the data is returned unchanged.
            if (m_ExportParam.m_IsConsiderBlockDataTime )
            {
                double indexStart = m_ExportParam.m_BlockDataStartTime;
                double indexEnd = m_ExportParam.m_BlockDataEndTime;
                if (indexStart >= 0 && indexEnd > indexStart)
                {
                    List<double> tempXData = new List<double>();
                    List<double> tempData = new List<double>();
                    int i = 0;
                    double temsValue;
                    // Keeps points whose x lies inside [start, end], ends included: with start 1
                    // and end 2, x values 0.5, 1, 1.5, 2, 2.5 keep 1, 1.5 and 2. pdata is indexed
                    // by the same position, so it must be at least as long as pXdata.
                    for (i = 0; i < pXdata.Length; i++)
                    {
                        temsValue = pXdata[i];
                        if (temsValue < indexStart)
                            continue;
                        if (temsValue > indexEnd)
                            continue;
                        tempXData.Add(temsValue);
                        tempData.Add(pdata[i]);
                    }
                    pXdata = tempXData.ToArray();
                    pdata = tempData.ToArray();
                }
            }
            long datacount = pdata.Length;
            return datacount;
        }
        
        //在已知所有数度的情况下抽点
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetChouDianData(double[] data, double[] xData, out double[] dataTemp, 
            out double[] dataXTemp, out double[] dataAve, bool isNeedX)
        {
            dataTemp = new double[0];
            dataXTemp = new double[0];
            dataAve = new double[0];
            // A step below 1 or empty data returns 0 with three empty arrays.
            if (m_ExportParam.ChouDianCount < 1 || data.Length == 0)
            {
                return 0;
            }
            if (isNeedX)
            {
                // When x values are wanted they must match the data length one to one.
                if (data.Length != xData.Length || xData.Length == 0)
                {
                    return 0;
                }
            }
            int i = 0;
            List<double> listt = new List<double>();
            List<double> listx = new List<double>();
            List<double> listAve = new List<double>();
            double[] pdataTemp;
            // Keeps every ChouDianCount-th sample and, for each kept index i > 0, the mean of the
            // ChouDianCount samples ending at i. With a step of 3 and 7 samples, it keeps data[0],
            // data[3], data[6], and the means are data[0], avg(data[1..3]), avg(data[4..6]).
            for (i = 0; i < data.Length; i += m_ExportParam.ChouDianCount)
            {
                listt.Add(data[i]);
                if (isNeedX)
                    listx.Add(xData[i]);
                if (i == 0)
                {
                    listAve.Add(data[i]);
                }
                else
                {
                    pdataTemp = new double[m_ExportParam.ChouDianCount];
                    Array.Copy(data, i - m_ExportParam.ChouDianCount + 1, pdataTemp, 0, pdataTemp.Length);
                    listAve.Add(pdataTemp.Average());
                }
            }
            dataTemp = listt.ToArray();
            dataXTemp = listx.ToArray();
            dataAve = listAve.ToArray();
            return dataTemp.Length;
        }

        protected int GetDigitalCount()
        {
            // Zero is a valid setting; only a negative count falls back to 3 digits.
            if (m_ExportParam.DigitalCount >= 0)
            {
                return m_ExportParam.DigitalCount;
            }
            return 3;
        }

        public string GetTimeFormatString(int timeDigital)
        {
            // Always shows at least one fraction digit and caps at three: 0 or 1 gives ".f", 2
            // gives ".ff", 5 gives ".fff".
            string ret = "yyyy-MM-dd HH:mm:ss.f";
            if (timeDigital > 1)
            {
                if (timeDigital > 3)
                {
                    timeDigital = 3;
                }
                for (int i = 2; i <= timeDigital; i++)
                {
                    ret += "f";
                }
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void TextSaveAsExcel(string txtFN, string xlsxFN, List<int> colNumberIndex)
        {
            int lineCount = 1;
            int lineCountEach = 1;
            using (StreamReader sr = new StreamReader(txtFN))
            {
                string inputString = sr.ReadLine();
                System.Text.StringBuilder sb = new StringBuilder();
                // Column number formats are applied before any paste, and again on every new
                // sheet.
                MSExcel.Create(false);
                for (int j = 0; j < colNumberIndex.Count; j++)
                {
                    MSExcel.SetColNumberFormatLocal(colNumberIndex[j]);
                }
                while (inputString != null)
                {
                    sb.AppendLine(inputString);
                    // Every 65536 lines the buffer is pasted at row (lineCount / 65536 - 1) *
                    // 65536 + 1, so the first batch starts at row 1 and the second at row 65537.
                    if (lineCount % RowCount == 0)
                    { //一次操作一个sheet
                        // Double spaces are removed from the buffered text before each paste.
                        sb.Replace("  ", "");
                        System.Windows.Forms.Clipboard.SetText(sb.ToString());
                        sb.Length = 0;
                        MSExcel.Txt2Excel((lineCount / RowCount - 1) * RowCount + 1);
                    }

                    // Past the per-sheet line limit a new sheet is added and the counters restart.
                    // The line just read stays in the buffer and becomes the first row of the new
                    // sheet.
                    if (lineCountEach > DataCountEachTime)
                    {
                        lineCount = 1;
                        lineCountEach = 1;
                        MSExcel.AddSheet(null);
                        for (int j = 0; j < colNumberIndex.Count; j++)
                        {
                            MSExcel.SetColNumberFormatLocal(colNumberIndex[j]);
                        }
                    }
                    lineCount++;
                    lineCountEach++;
                    inputString = sr.ReadLine();
                }
                // lineCount is one past the last line here, so a 100-line remainder gives 101 and
                // is pasted at row (101 / 65536) * 65536 + 1 = 1.
                if (lineCount > 1)
                {
                    sb.Replace("  ", "");
                    System.Windows.Forms.Clipboard.SetText(sb.ToString());
                    sb.Length = 0;
                    MSExcel.Txt2Excel((lineCount / RowCount) * RowCount + 1);
                    System.Windows.Forms.Clipboard.Clear();
                }
                sb = null;
            }
            MSExcel.Save(xlsxFN, true);
            MSExcel.Close();
            // The temporary text file is deleted only after the workbook has been saved and
            // closed.
            File.Delete(txtFN);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected List<int> GetAllOutputMachine(Signal signal)
        {
            List<int> machineIdList = new List<int>();
            // Without GPS time, each export only needs the machine of the signal passed in; a null
            // signal gives an empty list.
            if (m_ExportParam.IsGPSTime == false)
            {
                if (signal != null)
                {
                    machineIdList.Add(signal.GetMachineID());
                }
                return machineIdList;
            }

            // GPS time with one file collects the distinct machine ids of all selected signals, in
            // order of first appearance, so one file can cover every machine.
            if (m_ExportParam.IsSaveInOneFile == true)
            {
                for (int i = 0; i < m_Signals.Count; i++)
                {
                    int machineId = m_Signals[i].GetMachineID();
                    bool isSucceeded = false;
                    for (int j = 0; j < machineIdList.Count; j++)
                    {
                        if (machineIdList[j] == machineId)
                        {
                            isSucceeded = true;
                            break;
                        }
                    }
                    if (!isSucceeded)
                    {
                        machineIdList.Add(machineId);
                    }
                }
            }
            else
            {
                if (signal != null)
                {
                    machineIdList.Add(signal.GetMachineID());
                }
            }
            return machineIdList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CheckFilePath(string filename)
        {
            for (int i = 0; i < Path.GetInvalidFileNameChars().Length; i++)
            {
                // Each invalid file-name character is replaced by '_', so "a/b" becomes "a_b"; the
                // length of the name is unchanged.
                filename = filename.Replace(Path.GetInvalidFileNameChars()[i].ToString(), "_");
            }
            return filename;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string TransforData(int signalType, int measureType, double data, int digitalCount)
        {
            string result = "";

            // Sync or GPS time values on time signals become date text; all other values are
            // rounded to digitalCount.
            if (signalType == SIGNAL_TYPE.SIGNAL_TYPE_TIME &&
                (measureType == (int)MeasureType.SyncTime || measureType == (int)MeasureType.GPSTime))
            {
                DateTime time_GPS = Signal.ConvertToValrolorTime(data);
                // After the milliseconds, the leftover ticks are multiplied by 100 and printed as
                // six digits: a remainder of 1234 ticks prints as ".123400".
                result = time_GPS.ToString("yyyy-MM-dd HH:mm:ss.fff.") + (time_GPS.Ticks % TimeSpan.TicksPerMillisecond * 100).ToString("000000");
            }
            else
            {
                result = ObdeVio.ExtFun.Round(data, digitalCount).ToString();
            }
            return result;
        }

        //Excel保存数值时除Time的格式转换
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ExcelTransforData(bool isTimeSeriel, int measureType, double data, int digitalCount)
        {
            object result = "";
            if (isTimeSeriel == true && (measureType == (int)MeasureType.GPSTime || measureType == (int)MeasureType.SyncTime))
            {
                result = Signal.ConvertToValrolorTime(data);
            }
            else
            {
                result = ObdeVio.ExtFun.Round(data, digitalCount);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataExport()
        {
            // Empty strings rather than null, so Save's m_FileName == "" check and the path
            // helpers work before any dialog runs.
            m_ChatShortName = "";
            m_FileName = "";
            m_FileExt = "";
            m_FileDT = "";
            m_Signals = new List<Signal>();
            m_fpv = new FindPeakVally();
            m_FilterIndex = 1;
        }
    }
}
