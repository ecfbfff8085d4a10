/*
 * Draws a MultiBarChat and, when sampling ends after data was saved, runs an external pipeline
 * whose results go back into the chart. EndSample exports the run's signals to a text file named
 * by the current minute. It then writes a parameter file, runs a damage program and then a
 * statistic program, and finally reads the result text files into a ResultData. For each program,
 * one background thread waits for the process to exit and another polls for a tag file. A shared
 * ManualResetEvent lets EndSample block until either thread sets it. CloseChat sets and disposes
 * both events. WpfPage is a separate bindable item that names a page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Algorithm;
using ExportData;
using ExportDataPlugin;
using ObdeVio;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
namespace ViewControl
{
    public class MultiBarControl : BaseControl
    {
        /// <summary>
        /// Set by InitParam or PrepareSample and cleared by EndSample before the pipeline starts,
        /// so the pipeline runs once for each save.
        /// </summary>
        private bool m_IsHaveSaveData;//如果需要保存数据
        private ConfigHelper m_ConfigHelper;//配置文件读取辅助类
        /// <summary>
        /// EndSample resets this event and waits on it. Whichever finishes first sets it: the
        /// process thread or the tag-file monitor. CloseChat disposes it and sets the field to
        /// null, which the static helpers treat as closed.
        /// </summary>
        private System.Threading.ManualResetEvent m_DamageEvent;//用于标识Damage处理程序是否已经处理结束
        private System.Threading.ManualResetEvent m_StatisticEvent;//用于标识统计处理程序是否已经处理结束

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultiBarControl()
        {
            m_IsHaveSaveData = false;
            m_ConfigHelper = new ConfigHelper();
            m_DamageEvent = new ManualResetEvent(false);
            m_StatisticEvent = new ManualResetEvent(false);
        }

        public void InitParam()
        {
            // The config helper is given m_Query before any of its path getters are used later in
            // EndSample.
            m_ConfigHelper.SetParam(m_Query);
            // The pipeline is armed only while sampling and not in scope-sample mode; every other
            // case clears the flag.
            if (m_MainController.IsSampling() && (!m_MainController.IsScopeSample()))
            {
                m_IsHaveSaveData = true;
            }
            else
            {
                m_IsHaveSaveData = false;
            }
        }

        public void ResetParam()
        {
            base.FireResetParamter();
        }

        /// <summary>
        /// 获取当前图表边界颜色
        /// </summary>
        public Brush GetCurrentBorderBrush()
        {
            return base.GetBorerBrush();
        }

        /// <summary>
        /// 获取预览对象
        /// </summary>
        /// <returns></returns>
        public PreviewInfo GetPreviewInfo()
        {
            PreviewInfo previewInfo = null;
            if (m_DataPreView != null)
            {
                previewInfo = m_DataPreView.GetTimeArea();
            }
            return previewInfo;
        }

        /// <summary>
        /// 重载绘图事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            // The chart lines are drawn on the off-screen ControlBitmap first. That Graphics is
            // disposed before the bitmap is copied to the screen, and the border rectangle is
            // drawn on top.
            base.CreateBitmap();
            Graphics g = Graphics.FromImage(ControlBitmap);
            if (m_Chat != null)
            {
                m_Chat.DrawAllLine(g);
            }
            g.Dispose();
            base.CheckTitlePaint();
            base.DrawImage(e.Graphics);
            DrawRect(e.Graphics);
        }

        public override void CloseChat()
        {
            // Setting each event before disposing it releases an EndSample that may still be
            // blocked in WaitOne. Nulling the field makes a running monitor loop stop on its next
            // check.
            base.CloseChat();

            if (m_DamageEvent != null)
            {
                m_DamageEvent.Set();
                m_DamageEvent.Dispose();
                m_DamageEvent = null;
            }

            if (m_StatisticEvent != null)
            {
                m_StatisticEvent.Set();
                m_StatisticEvent.Dispose();
                m_StatisticEvent = null;
            }
        }
        #region 重载实时是数据定义函数
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool isPrepared = base.PrepareSample(sampleinfo);

            // This can only turn the flag on; when the sample does not save data, a value already
            // set by InitParam is kept.
            if (sampleinfo.m_IsSampling && sampleinfo.m_IsSaveData)
            {
                m_IsHaveSaveData = true;
            }

            return isPrepared;
        }

        public override bool EndSample()
        {
            bool isEnd = base.EndSample();

            if (m_IsHaveSaveData)
            {
                // Cleared before the work starts, so a later EndSample with no new save does not
                // run the pipeline again.
                m_IsHaveSaveData = false;
                try
                {
                    // The path is computed once and used both for the export and inside the
                    // parameter file, so both name the same file even if the minute changes in
                    // between.
                    string sourceDataFilePath = GetFilePath();
                    SaveSourceData(sourceDataFilePath);

                    PrepareParameterFolder();
                    WriteParameterFile(sourceDataFilePath);
                    m_MainController.ShowTip(MultiLanguage.GetText(36039), false);
                    // Reset is needed because the event was left set by the previous run; without
                    // it, WaitOne would return at once.
                    m_DamageEvent.Reset();
                    StartDamageExeThread();
                    StartDamageExeIsFinishedMonitorThread();
                    m_DamageEvent.WaitOne();
                    // The statistic stage starts only after the damage event is set, so the two
                    // programs run one after the other and never together.
                    m_StatisticEvent.Reset();
                    StartStatisticExeThread();
                    StartStatisticExeIsFinishedMonitorThread();
                    m_StatisticEvent.WaitOne();
                    // Results are read only after both events are set, that is, after each program
                    // exited or wrote its tag file.
                    ResultData resultData = ReadResultData();
                    (m_Chat as MultiBarChat).RefreshResultData(resultData);
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    // The tip shown before the programs start is hidden on every path out of the
                    // try, including an exception.
                    m_MainController.HideTip();
                }
            }
            return isEnd;
        }

        /// <summary>
        /// Appends year, month, day, hour and minute to the configured folder with no separator,
        /// padding one-digit parts with a leading zero (month 3 becomes 03), and adds .txt. Two
        /// calls in the same minute return the same path.
        /// </summary>
        private string GetFilePath()
        {
            string filePath = m_ConfigHelper.GetEVLENORSourceDataFolder();
            DateTime nowTime = DateTime.Now;
            filePath += nowTime.Year.ToString();
            if (nowTime.Month <= 9)
            {
                filePath = filePath + "0" + nowTime.Month.ToString();
            }
            else
            {
                filePath += nowTime.Month.ToString();
            }
            if (nowTime.Day <= 9)
            {
                filePath = filePath + "0" + nowTime.Day.ToString();
            }
            else
            {
                filePath += nowTime.Day.ToString();
            }

            if (nowTime.Hour <= 9)
            {
                filePath = filePath + "0" + nowTime.Hour.ToString();
            }
            else
            {
                filePath += nowTime.Hour.ToString();
            }
            if (nowTime.Minute <= 9)
            {
                filePath = filePath + "0" + nowTime.Minute.ToString();
            }
            else
            {
                filePath += nowTime.Minute.ToString();
            }
            filePath += ".txt";
            return filePath;
        }

        private void SaveSourceData(string sourceDataFilePath)
        {
            // An existing file of the same name is removed first, so an early return below leaves
            // no file at this path.
            if (File.Exists(sourceDataFilePath))
            {
                File.Delete(sourceDataFilePath);
            }

            IRun run = m_Project.GetActiveIRun();
            if (run == null)
            {
                return;
            }

            // Signals are looked up for instant index 1; when the run has none, nothing is
            // exported and the method returns.
            List<int> InstantIndexs = new List<int>() { 1};
            List<Signal> signals = new List<Signal>();
            run.FindSignal(InstantIndexs, ref signals, true, false);
            if (signals.Count == 0)
            {
                return;
            }

            ExportParam exportParam = new ExportParam();
            ExportUserSelTmpParam exportUserSelTmpParam = new ExportUserSelTmpParam();

            exportParam.IsForPopMenu = false;
            // The export is configured to write values with three digits and no channel numbers or
            // time column.
            exportParam.OutputType = 2;
            exportParam.DigitalCount = 3;
            exportParam.IsSaveChannelNumber = false;
            exportParam.IsSaveTime = false;

            exportUserSelTmpParam.m_nInstantIndex = 0;
            exportUserSelTmpParam.m_dbBeginTime = 0;
            // The end time is the first signal's sample count divided by its sample frequency; for
            // example, 10000 samples at 1000 give 10. That one span is applied to every exported
            // signal.
            exportUserSelTmpParam.m_dbEndTime = signals[0].GetTotalDataCount() / signals[0].GetSampleFreq();
            exportUserSelTmpParam.m_dbYellowLine = 0;
            exportUserSelTmpParam.m_IsShowTip = false;
            // With an exterior file name set, the export writes to sourceDataFilePath instead of
            // choosing its own name.
            exportUserSelTmpParam.m_IsExteriorSetFileName = true;
            exportUserSelTmpParam.m_ExteriorSetFileName = sourceDataFilePath;

            foreach (Signal tempSignal in signals)
            {
                exportUserSelTmpParam.m_SaveSignal.Add(tempSignal);
            }

            Export exporter = new Export();
            exporter.OutPut(exportParam, exportUserSelTmpParam, this, null);
        }

        private void PrepareParameterFolder()
        {
            //清除
            string paramFileFolder = m_ConfigHelper.GetEVLENORParamFileFolder();
            // Every file directly inside the parameter folder is deleted, so files from an earlier
            // run cannot be read as current ones; subfolders are not touched.
            string[] paramFileList = Directory.GetFiles(paramFileFolder);
            foreach (string paramFile in paramFileList)
            {
                File.Delete(paramFile);
            }
        }

        private void WriteParameterFile(string sourceDataFilePath)
        {
            string paramFilePath = m_ConfigHelper.GetEVLENORParamFileFile();
            if (File.Exists(paramFilePath))
            {
                File.Delete(paramFilePath);
            }

            // Both alarm thresholds are taken from the chart, so m_Chat must be a MultiBarChat at
            // this point.
            float alarm1Value, alarm2Value;//获取报警一和报警二的阀值
            (m_Chat as MultiBarChat).GeAlarm1Alarm2Value(out alarm1Value, out alarm2Value);

            StreamWriter paramFileStream = new StreamWriter(paramFilePath);
            // The file holds exactly three lines in this order: the source data path, alarm one
            // and alarm two.
            paramFileStream.WriteLine(sourceDataFilePath);
            paramFileStream.WriteLine(alarm1Value);
            paramFileStream.WriteLine(alarm2Value);
            paramFileStream.Close();
            paramFileStream.Dispose();
        }

        private void StartDamageExeThread()
        {
            Thread thread = new Thread(StartDamageExe);
            // Background threads do not keep the application process alive if it exits while a
            // program is still running.
            thread.IsBackground = true;
            thread.Start();
        }

        private void StartDamageExe()
        {
            // The program is waited on and the event is set when it exits, so EndSample does not
            // wait forever on a program that ends without its tag file; the monitor thread sets it
            // as soon as the tag file appears. If the start throws, the event is set at once.
            ProcessStartInfo processStartInfo = new ProcessStartInfo()
            {
                FileName = m_ConfigHelper.GetDamageExeFilePath(),
                WorkingDirectory = m_ConfigHelper.GetExeRootFolder(),
                CreateNoWindow = true,
                UseShellExecute = false
            };

            try
            {
                Process.Start(processStartInfo).WaitForExit();
                SetEventIfOpen(m_DamageEvent);
            }
            catch (Exception ex)
            {
                m_DamageEvent.Set();
            }
        }

        private void StartDamageExeIsFinishedMonitorThread()
        {
            // Runs alongside StartDamageExeThread; whichever of the two threads finishes first
            // releases EndSample.
            Thread thread = new Thread(StartDamageExeIsFinishedMonitor);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// This checks for the tag file every 100 ms with no time limit. The event is set only once
        /// the file exists; the check stops without setting it when the event is already set or
        /// closed.
        /// </summary>
        private void StartDamageExeIsFinishedMonitor()
        {
            string tagFile1Path = m_ConfigHelper.GetTagFile1Path();

            while (true)
            {
                if (File.Exists(tagFile1Path))
                {
                    break;
                }
                if (IsEventSetOrClosed(m_DamageEvent))
                {
                    return;
                }
                Thread.Sleep(100);
            }

            SetEventIfOpen(m_DamageEvent);
        }

        /// <summary>
        /// WaitOne(0) tests the event without blocking. A null or disposed event counts as closed,
        /// so a monitor loop stops after CloseChat has run.
        /// </summary>
        private static bool IsEventSetOrClosed(ManualResetEvent waitEvent)
        {
            try
            {
                return waitEvent == null || waitEvent.WaitOne(0);
            }
            catch (ObjectDisposedException)
            {
                return true;
            }
        }

        /// <summary>
        /// Set can race with CloseChat disposing the event; the ObjectDisposedException from that
        /// race is caught so the calling thread ends quietly.
        /// </summary>
        private static void SetEventIfOpen(ManualResetEvent waitEvent)
        {
            try
            {
                if (waitEvent != null)
                {
                    waitEvent.Set();
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void StartStatisticExeThread()
        {
            Thread thread = new Thread(StartStatisticExe);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Follows the same pattern as StartDamageExe for the statistic program: wait for the
        /// process to exit, then set m_StatisticEvent, or set it at once if the start throws.
        /// </summary>
        private void StartStatisticExe()
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo()
            {
                FileName = m_ConfigHelper.GetStatisticExeFilePath(),
                WorkingDirectory = m_ConfigHelper.GetExeRootFolder(),
                CreateNoWindow = true,
                UseShellExecute = false
            };

            try
            {
                Process.Start(processStartInfo).WaitForExit();
                SetEventIfOpen(m_StatisticEvent);
            }
            catch (Exception ex)
            {
                m_StatisticEvent.Set();
            }
        }

        private void StartStatisticExeIsFinishedMonitorThread()
        {
            Thread thread = new Thread(StartStatisticExeIsFinishedMonitor);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Polls every 100 ms for the second tag file and stops without setting the event once it
        /// is already set or closed, like the damage monitor.
        /// </summary>
        private void StartStatisticExeIsFinishedMonitor()
        {
            string tagFile2Path = m_ConfigHelper.GetTagFile2Path();
            while (true)
            {
                if (File.Exists(tagFile2Path))
                {
                    break;
                }
                if (IsEventSetOrClosed(m_StatisticEvent))
                {
                    return;
                }
                Thread.Sleep(100);
            }

            SetEventIfOpen(m_StatisticEvent);
        }

        /// <summary>
        /// The result arrays are sized from the chart's time-signal count. Entry i comes from a
        /// file named i+1 followed by _damage.txt or _sumdamage.txt. The stat, C, H and B arrays
        /// are filled field by field from the last tab-separated line of their files. A missing
        /// file leaves an entry at "0" or at the array's default.
        /// </summary>
        private ResultData ReadResultData()
        {
            List<Signal> signalLists = new List<Signal>();
            (m_Chat as MultiBarChat).GetAllTimeSignal(ref signalLists);
            ResultData resultData = new ResultData(signalLists.Count);

            //读入监测区损伤结果
            for (int index = 0; index < resultData.m_JianCeDamageData.Length; index++)
            {
                string damageValue = "0";
                string damageResultFilePath = m_ConfigHelper.GetDamageResultFolder() + (index + 1).ToString() + "_damage.txt";
                if (File.Exists(damageResultFilePath))
                {
                    StreamReader damageStream = new StreamReader(damageResultFilePath);
                    string damageLine = damageStream.ReadLine();
                    // Reading stops at the first empty line, so any lines after a blank line are
                    // ignored.
                    while (!string.IsNullOrEmpty(damageLine))
                    {
                        //damageLine中数据样例1-1-1.dat	0.00018
                        if (damageLine.Contains("\t"))
                        {
                            string[] damageLineArray = damageLine.Split('\t');
                            if ((damageLineArray != null) && (damageLineArray.Length > 0))
                            {
                                // A trailing -1 is skipped and the earlier value is kept: with
                                // lines "a\t0.1" and then "b\t-1", the result is 0.1.
                                if (damageLineArray[damageLineArray.Length - 1] != "-1")
                                {
                                    damageValue = damageLineArray[damageLineArray.Length - 1];
                                }
                            }
                        }
                        damageLine = damageStream.ReadLine();
                    }
                    damageStream.Close();
                    damageStream.Dispose();
                }
                resultData.m_JianCeDamageData[index] = damageValue.ToFloat();
            }

            //读入监测区损伤累加结果
            for (int index = 0; index < resultData.m_JianCeSumdamageData.Length; index++)
            {
                string sumdamageValue = "0";
                string sumdamageResultFilePath = m_ConfigHelper.GetSumdamageResultFolder() + (index + 1).ToString() + "_sumdamage.txt";
                if (File.Exists(sumdamageResultFilePath))
                {
                    StreamReader sumdamageStream = new StreamReader(sumdamageResultFilePath);
                    string sumdamageLine = sumdamageStream.ReadLine();

                    while (!string.IsNullOrEmpty(sumdamageLine))
                    {
                        //sumdamageLine中数据样例1-1-1.dat	0.00018
                        if (sumdamageLine.Contains("\t"))
                        {
                            string[] sumdamageLineArray = sumdamageLine.Split('\t');
                            if ((sumdamageLineArray != null) && (sumdamageLineArray.Length > 0))
                            {
                                // Unlike the damage loop, the last field of every tab line is
                                // taken, including -1.
                                sumdamageValue = sumdamageLineArray[sumdamageLineArray.Length - 1];
                            }
                        }
                        sumdamageLine = sumdamageStream.ReadLine();
                    }
                    sumdamageStream.Close();
                    sumdamageStream.Dispose();
                }
                resultData.m_JianCeSumdamageData[index] = sumdamageValue.ToFloat();
            }

            //读取统计值
            string statValueFilePath = m_ConfigHelper.GetStatValueFilePath();
            // Fields fill the array in the same order they appear on the line. Fields beyond the
            // array length are dropped, and empty fields leave that entry unchanged.
            string statLastValueLine = ReadLastValue(statValueFilePath);
            if (!string.IsNullOrEmpty(statLastValueLine))
            {
                string[] statLastValueArray = statLastValueLine.Split('\t');
                for (int index = 0; index < statLastValueArray.Length; index++)
                {
                    string statLastValue = statLastValueArray[index];
                    if (!string.IsNullOrEmpty(statLastValue) && (resultData.m_JianCeStatValue.Length > index))
                    {
                        resultData.m_JianCeStatValue[index] = statLastValue.ToFloat();
                    }
                }
            }

            //读取非监测区C值
            string cValueFilePath = m_ConfigHelper.GetCValueFilePath();
            string cLastValueLine = ReadLastValue(cValueFilePath);
            if (!string.IsNullOrEmpty(cLastValueLine))
            {
                string[] cLastValueArray = cLastValueLine.Split('\t');
                for (int index = 0; index < cLastValueArray.Length; index++)
                {
                    string cLastValue = cLastValueArray[index];
                    if (!string.IsNullOrEmpty(cLastValue) && (resultData.m_FeiJianCeCValue.Length > index))
                    {
                        resultData.m_FeiJianCeCValue[index] = cLastValue.ToFloat();
                    }
                }
            }

            //读取非监测区H值
            string hValueFilePath = m_ConfigHelper.GetHValueFilePath();
            string hLastValueLine = ReadLastValue(hValueFilePath);
            if (!string.IsNullOrEmpty(hLastValueLine))
            {
                string[] hLastValueArray = hLastValueLine.Split('\t');
                for (int index = 0; index < hLastValueArray.Length; index++)
                {
                    string hLastValue = hLastValueArray[index];
                    if (!string.IsNullOrEmpty(hLastValue) && (resultData.m_FeiJianCeHValue.Length > index))
                    {
                        resultData.m_FeiJianCeHValue[index] = hLastValue.ToFloat();
                    }
                }
            }

            //读取非监测区B值
            string bValueFilePath = m_ConfigHelper.GetBValueFilePath();
            string bLastValueLine = ReadLastValue(bValueFilePath);
            if (!string.IsNullOrEmpty(bLastValueLine))
            {
                string[] bLastValueArray = bLastValueLine.Split('\t');
                for (int index = 0; index < bLastValueArray.Length; index++)
                {
                    string bLastValue = bLastValueArray[index];
                    if (!string.IsNullOrEmpty(bLastValue) && (resultData.m_FeiJianCeBValue.Length > index))
                    {
                        resultData.m_FeiJianCeBValue[index] = bLastValue.ToFloat();
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// Returns the last line containing a tab before the first empty line. It returns an empty
        /// string when the path is empty, the file is missing or no line has a tab.
        /// </summary>
        private string ReadLastValue(string filePath)
        {
            string lastValueLine = "";
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                StreamReader sumdamageStream = new StreamReader(filePath);
                string sumdamageLine = sumdamageStream.ReadLine();

                while (!string.IsNullOrEmpty(sumdamageLine))
                {
                    //数据行的结构
                    //AE....\AEBinResult\1_sc.txt	9.00361513635167E-06
                    if (sumdamageLine.Contains("\t"))
                    {
                        lastValueLine = sumdamageLine;
                    }
                    sumdamageLine = sumdamageStream.ReadLine();
                }

                sumdamageStream.Close();
                sumdamageStream.Dispose();
            }
            return lastValueLine;
        }
        #endregion
    }

    public class WpfPage : INotifyPropertyChanged
    {
        /// <summary>
        /// Zero-based, while the displayed name counts from 1.
        /// </summary>
        public int m_PageIndex;

        private string _PageName;
        public string PageName
        {
            get { return _PageName; }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            // PropertyChanged is raised on every assignment, even when the value does not change.
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public WpfPage(int pageIndex)
        {
            m_PageIndex = pageIndex;

            // The localized text is used as a format string with the one-based number, so index 0
            // produces a name containing 1.
            _PageName = string.Format(MultiLanguage.GetText(36020), pageIndex + 1);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
