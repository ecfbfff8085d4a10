/*
 * Groups the strain alarm algorithms and owns what they share: the parameter object, the log file,
 * the alarm window and the alarm light output. PrepareSample resets the output to 0, opens the
 * log, clears the window, loads the alarm sound and applies the current menu; StopSample closes
 * the log. While sampling, each algorithm's UpdateDataSource calls back into AudioAlarm,
 * WriteAlarmLog, AddAlarmInfo and SendAlarmStatus. Every setter updates m_StrainAlarmParam and
 * hands that same object to each algorithm, and LoadGroup does the same after reading it from XML.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using ObdeVio;

namespace Algorithm
{
    public class StrainAlarmLogGroup : Group
    {

        public StrainAlarmLogGroup()
            : base()
        {
            m_GroupType = AlgorithmDefine.StrainAlarmLogGroupType;
            m_StrainAlarmParam = new StrainAlarmLogParam();
            m_LastStatus = 0;
        }

        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);
            // Stored under its own StrainAlarmLogParm element, the name LoadGroup looks for.
            XmlElement layoutElement = node.OwnerDocument.CreateElement("StrainAlarmLogParm");
            m_StrainAlarmParam.SaveLayOut(layoutElement);
            node.AppendChild(layoutElement);
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
           
            XmlNode layoutElement = node.SelectSingleNode("StrainAlarmLogParm");
            m_StrainAlarmParam.LoadLayOut(layoutElement);
            // The foreach casts each algorithm, so a member of any other type would throw
            // InvalidCastException.
            foreach (StrainAlarmLogAlgorithm par in Algorithms)
            {
                par.SetAlarmParam(this.m_StrainAlarmParam);
            }
        }

        public StrainAlarmLogAlgorithm CreateStrainAlarmAlgorithm()
        {
            StrainAlarmLogAlgorithm aip4 = new StrainAlarmLogAlgorithm();
            // A new algorithm gets a copy; it shares the group's object only after LoadGroup or
            // one of the setters reassigns it.
            aip4.m_StrainAlarmParam = m_StrainAlarmParam.Clone();
            InitialAlgorithm(aip4);
            AddAlgorithm(aip4);
            return aip4;
        }

        /// <summary>
        /// Only type 0 is supported; any other value returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm Instance;

            switch (type)
            {
                case 0:
                    Instance = CreateStrainAlarmAlgorithm();
                    break;
                default:
                    Instance = null;
                    break;
            }
            return Instance;
        }
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            StrainAlarmLogGroup group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as StrainAlarmLogGroup;
            if (group != null)
            {
                // Copies the parameters so the clone's settings can change independently.
                group.m_StrainAlarmParam = m_StrainAlarmParam.Clone();
            }
            return group;
        }

        /// <summary>
        /// Groups match only if the base check passes, the other group is also a strain alarm
        /// group, and their parameters compare equal.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }

            StrainAlarmLogGroup gc4 = group as StrainAlarmLogGroup;

            if (gc4 == null)
            {
                return false;
            }

            return gc4.m_StrainAlarmParam.IsSameParam(m_StrainAlarmParam);
           
        }

        #region 应变报警相关功能
        /// <summary>
        /// True when the current menu is the measure view; AddAlarmInfo shows nothing otherwise.
        /// </summary>
        bool m_IsInMeasureUI;
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);

            // Stored before ChangeMenuName below, so a window created there gets the output
            // interface; sending 0 first clears any alarm left over from an earlier run.
            m_IWriteIO = sampleInfo.m_WriteIO;
            m_LastStatus = 0;
            m_IWriteIO.SendHBAlarmStatus(m_LastStatus);

            CreateLogFile();

            if (m_Window != null)
            {
                m_Window.ClearInfos();
            }

            // The sound is prepared only when the configured file exists.
            if (File.Exists(m_StrainAlarmParam.AudioFilePath) == true)
            {
                StrainAudioAlarm.Init(m_StrainAlarmParam.AudioFilePath);
            }

            if (m_Project != null)
            {
                ChangeMenuName(m_Project.GetMenuName());
            }

        }

        AlarmLogWindow m_Window;
        StrainAlarmLogParam m_StrainAlarmParam;

        /// <summary>
        /// Last status the output accepted; SendAlarmStatus compares against it to send only on a
        /// change, and the window's reset button clears it.
        /// </summary>
        public int m_LastStatus;
        public override void StopSample()
        {
            base.StopSample();
            try
            {
                if (m_LogStream != null)
                {
                    m_LogStream.Close();
                    m_LogStream.Dispose();
                    m_LogStream = null;
                }
            }
            catch (Exception e)
            {
                Utility.WriteLog(e.Message + e.Source, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// When false, SendAlarmStatus returns at once and the light output is left alone.
        /// </summary>
        bool IsAlarmLightCOntrol = false;
        public void SetIsAlarmLightCOntrol(bool flag)
        {
            IsAlarmLightCOntrol = flag;
        }
        public void SendAlarmStatus()
        {
            if (IsAlarmLightCOntrol != true)
            {
                return;
            }
            bool needAlarm = false;
            // One algorithm in alarm is enough: with two algorithms where one flag is true, the
            // status is 1.
            foreach (StrainAlarmLogAlgorithm item in Algorithms)
            {
                if (item.NewAlarmStatus)
                {
                    needAlarm = true;
                }
            }
            {
                int needAlarmStatus = needAlarm ? 1 : 0;
                if (needAlarmStatus == m_LastStatus)
                {
                    return;
                }
                if (m_IWriteIO == null)
                {
                    return;
                }
                Console.Write("发送报警状态" + needAlarmStatus);
                Console.WriteLine();
                // m_LastStatus changes only on a successful send, so a failed send is tried again
                // on the next call with the same status.
                if (m_IWriteIO.SendHBAlarmStatus(needAlarmStatus))
                {
                    m_LastStatus = needAlarmStatus;
                }
            }
        }

        StreamWriter m_LogStream;
        public void CreateLogFile()
        {
            // The path is the configured one; if none is set, it is the localized file name under
            // the active run folder when that folder exists, and under the base folder otherwise.
            if (m_StrainAlarmParam.IsOutPutAlarmLog == false)
            {
                return;
            }

            String logPath = m_StrainAlarmParam.AlarmLogPath;
            if (String.IsNullOrEmpty(logPath))
            {
                if (m_Project != null)
                {
                    RunInfo activeRun = m_Project.GetActiveRunInfo();
                    if (Directory.Exists(activeRun.RunDir))
                    {
                        logPath = Path.Combine(activeRun.RunDir, MultiLanguage.GetText(53632));
                    }
                    else
                    {
                        logPath = Path.Combine(Utility.BaseDir, MultiLanguage.GetText(53632));
                    }
                }
                else
                {
                    logPath = Path.Combine(Utility.BaseDir, MultiLanguage.GetText(53632));
                }
            }
          
            if (String.IsNullOrEmpty(logPath))
            {
                return;
            }

            // The file is opened in append mode, and the header row is written only when the file
            // is new, with column widths 8, 20, 10 and 8.
            bool needContext = (File.Exists(logPath) == false);
            try
            {
                m_LogStream = new StreamWriter(logPath, true);
                if (needContext)
                {
                    String chlid = ObdeVio.MultiLanguage.GetText(40681).PadRight(8, ' ');
                    String tm = ObdeVio.MultiLanguage.GetText(40682).PadRight(20, ' ');
                    String alarmValue = ObdeVio.MultiLanguage.GetText(40684).PadRight(10, ' ');
                    String unit = ObdeVio.MultiLanguage.GetText(40685).PadRight(8, ' ');
                    m_LogStream.Write(chlid);
                    m_LogStream.Write(tm);
                    m_LogStream.Write(alarmValue);
                    m_LogStream.Write(unit);
                    m_LogStream.WriteLine();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + "\r\n" + e.StackTrace);
                // A null stream makes WriteAlarmLog skip every row for the rest of this run.
                m_LogStream = null;
                Utility.WriteLog(e.Message + e.Source, Utility.LogLevel.Error);
            }
        }
        public void WriteAlarmLog(String channelId, String alarmTime, String alarmAmp, String enginerUnit)
        {
            if (m_StrainAlarmParam.IsOutPutAlarmLog == false || m_LogStream == null)
            {
                return;
            }
            try
            {
                // Rows are padded to 10, 24, 12 and 8 characters, wider than the header columns.
                channelId = channelId.PadRight(10, ' ');
                alarmTime = alarmTime.PadRight(24, ' ');
                alarmAmp = alarmAmp.PadRight(12, ' ');
                enginerUnit = enginerUnit.PadRight(8, ' ');
                m_LogStream.Write(channelId);
                m_LogStream.Write(alarmTime);
                m_LogStream.Write(alarmAmp);
                m_LogStream.Write(enginerUnit);
                m_LogStream.WriteLine();
               
            }
            catch (Exception e)
            {
                Utility.WriteLog(e.Message + e.Source, Utility.LogLevel.Error);
            }
        }
        /// <summary>
        /// 添加报警信息
        /// </summary>
        /// <param name="signal">设置了报警的信息</param>
        /// <param name="alarmValue">报警值</param>
        public void AddAlarmInfo(Signal signal, String alarmValue)
        {
            if (m_IsInMeasureUI == false)
            {
                return;
            }

            if (m_Window == null)
            {
                return;
            }
            try
            {
               // Dispatcher.Invoke runs the update on the application's UI thread and blocks the
               // caller until it finishes; m_Window is checked again inside because ChangeMenuName
               // may have dropped it.
               System.Windows.Application.Current.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        if (m_Window != null)
                        {
                            m_Window.AddAlarmInfo(signal, alarmValue);
                            m_Window.ShowWindow();
                        }
                    }));
            }
            catch (Exception e)
            {
            }
        }

        public void SetIsAutoReset(bool isAutoReset)
        {
            // This setter and the similar ones below write the group's parameter object and then
            // reassign it to every algorithm, so all of them share one instance.
            m_StrainAlarmParam.IsAutoResetAlarmLog = isAutoReset;
            foreach (StrainAlarmLogAlgorithm item in Algorithms)
            {
                item.SetAlarmParam(m_StrainAlarmParam);
            }
        }

        public bool GetIsAutoReset()
        {
            return m_StrainAlarmParam.IsAutoResetAlarmLog;
        }

        public void SetIsOutPutAlarmLog(bool isOutPut)
        {
            m_StrainAlarmParam.IsOutPutAlarmLog = isOutPut;
            foreach (StrainAlarmLogAlgorithm item in Algorithms)
            {
                item.SetAlarmParam(m_StrainAlarmParam);
            }
        }

        public bool GetIsOutPutAlarmLog()
        {
            return m_StrainAlarmParam.IsOutPutAlarmLog;
        }

        public void SetOutPutLogPath(String logPath)
        {
            m_StrainAlarmParam.AlarmLogPath = logPath;
            foreach (StrainAlarmLogAlgorithm item in Algorithms)
            {
                item.SetAlarmParam(m_StrainAlarmParam);
            }
        }

        public string GetAlarmLogPath()
        {
            // Fills in the same default as CreateLogFile when no path is set and saves it into the
            // parameters, so later CreateLogFile calls use it.
            if (String.IsNullOrEmpty(m_StrainAlarmParam.AlarmLogPath))
            {
                if (m_Project != null)
                {
                    RunInfo activeRun = m_Project.GetActiveRunInfo();
                    if (Directory.Exists(activeRun.RunDir))
                    {
                        m_StrainAlarmParam.AlarmLogPath = Path.Combine(activeRun.RunDir, MultiLanguage.GetText(53632));
                    }
                    else
                    {
                        m_StrainAlarmParam.AlarmLogPath = Path.Combine(Utility.BaseDir, MultiLanguage.GetText(53632));
                    }
                }
                else
                {
                    m_StrainAlarmParam.AlarmLogPath = Path.Combine(Utility.BaseDir, MultiLanguage.GetText(53632));
                }
            }
            return m_StrainAlarmParam.AlarmLogPath;
        }

        public void SetIsUseChannelAlarm(bool p)
        {
            m_StrainAlarmParam.IsUseChannelAlarm = p;
            foreach (StrainAlarmLogAlgorithm item in Algorithms)
            {
                item.SetAlarmParam(m_StrainAlarmParam);
            }

        }
        public string GetAudioPath()
        {
            return m_StrainAlarmParam.AudioFilePath;
        }
        public void SetIsUseAudioAlarm(bool p)
        {
            m_StrainAlarmParam.IsUseAudioAlarm = p;
            foreach (StrainAlarmLogAlgorithm item in Algorithms)
            {
                item.SetAlarmParam(m_StrainAlarmParam);
            }
        }

        public void SetAudioPath(string p)
        {
            m_StrainAlarmParam.AudioFilePath = p;
            foreach (StrainAlarmLogAlgorithm item in Algorithms)
            {
                item.SetAlarmParam(m_StrainAlarmParam);
            }
        }

        public string GetSoundFliePath()
        {
            return m_StrainAlarmParam.AudioFilePath;
        }

        public bool GetIsStartSoundAlarm()
        {
            return m_StrainAlarmParam.IsUseAudioAlarm;
        }
        public bool GetIsStartChannelAlarm()
        {
            return m_StrainAlarmParam.IsUseChannelAlarm;
        }

        public void AudioAlarm()
        {
            // Plays the sound only when audio alarm is enabled.
            if (m_StrainAlarmParam.IsUseAudioAlarm == false)
            {
                return;
            }
            StrainAudioAlarm.Alarm();
        }

        public override void SwitchMenu(string menuName)
        {
            base.SwitchMenu(menuName);
            ChangeMenuName(menuName);
        }

        private void ChangeMenuName(string menuName)
        {
            // Leaving the measure view closes and drops the window; entering it creates one owned
            // by the main window, built with the output interface stored at that moment.
            m_IsInMeasureUI = ModuleAnalysisDefine.IsInMeasureUI(menuName);
            if (m_IsInMeasureUI == false)
            {
                if (m_Window != null)
                {
                    m_Window.Close();
                    m_Window = null;
                }
            }
            else
            {
                if (m_Window == null)
                {
                    //显示弹出窗口
                    m_Window = new AlarmLogWindow(m_IWriteIO, this);
                    m_Window.Owner = Application.Current.MainWindow;
                }
            }
        }
        IWriteIO m_IWriteIO;
        #endregion

    }
}
