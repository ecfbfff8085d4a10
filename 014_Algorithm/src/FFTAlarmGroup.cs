/*
 * Holds the alarm settings shared by a set of FFTAlarmAlgorithm instances and carries out what
 * they report: a sound, a line in a text log, a row in an alarm window, and an on/off alarm
 * output. Settings changed on the group are copied into every algorithm, and new algorithms start
 * from a clone of the group's settings. PrepareSample loads the sound, opens the log for
 * appending, clears the window and reads whether the output is enabled; StopSample closes the log.
 * The window exists only while the current menu counts as the measuring view, and rows reach it
 * through the application dispatcher.
 */
using System;
using System.IO;
using System.Windows.Threading;
using System.Xml;
using ObdeVio;
using System.Windows;

namespace Algorithm
{
    class FFTAlarmGroup : Group
    {
        private AlarmInfoWindow m_Window;
        private FFTAlarmParam m_FFTAlarmParam;
        private bool m_IsInMeasureUI;
        private bool m_IsStoringData;
        /// <summary>
        /// Last output state the IO writer accepted, 0 or 1; reset to 0 in PrepareSample, so the
        /// first alarm of a run sends 1.
        /// </summary>
        private int m_LastStatus;
        public IProject m_Project;
        private IWriteIO m_IWriteIO;
        /// <summary>
        /// Stays false unless the Output24V query parses to 1; a value that does not parse keeps
        /// the previous setting.
        /// </summary>
        private bool m_bOutput24V;
        /// <summary>
        /// Open from a PrepareSample with logging on until StopSample; null when logging is off or
        /// opening failed.
        /// </summary>
        private StreamWriter m_LogStream;
        
        public FFTAlarmGroup()
        {
            m_GroupType = GROUP_TYPE.GRP_DEFAULT_TYPE;
            m_FFTAlarmParam = new FFTAlarmParam();
            m_IsInMeasureUI = false;
            m_IsStoringData = false;
            m_LastStatus = 0;
        }

        /// <summary>
        /// The new algorithm gets its own copy of the settings, so later changes reach it only
        /// through the group's setters.
        /// </summary>
        public FFTAlarmAlgorithm CreateFFTAlarmAlgorithm()
        {
            FFTAlarmAlgorithm alg = new FFTAlarmAlgorithm();
            alg.m_FFTAlarmParam = m_FFTAlarmParam.Clone();
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            if (type == (int)ALG_TYPE_FFTALARM.ALG_TYPE_FFTALARM)
            {
                return CreateFFTAlarmAlgorithm();
            }
            return null;
        }

        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);

            XmlElement nodeFFTAlarmParm = node.OwnerDocument.CreateElement("FFTAlarmParm");
            m_FFTAlarmParam.SaveLayOut(nodeFFTAlarmParm);
            node.AppendChild(nodeFFTAlarmParm);
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

            XmlNode nodeFFTAlarmParm = node.SelectSingleNode("FFTAlarmParm");
            m_FFTAlarmParam.LoadLayOut(nodeFFTAlarmParm);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            FFTAlarmGroup grp = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as FFTAlarmGroup;
            if (grp != null)
            {
                grp.m_FFTAlarmParam = m_FFTAlarmParam.Clone();
            }
            return grp;
        }

        /// <summary>
        /// Groups match only when the base check passes, the other group is an FFTAlarmGroup, and
        /// its settings equal these.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            FFTAlarmGroup alarmGroup = group as FFTAlarmGroup;
            if (alarmGroup == null)
            {
                return false;
            }
            return alarmGroup.m_FFTAlarmParam.IsSameParam(m_FFTAlarmParam);
        }

        /// <summary>
        /// The sound is set up only when the configured file exists. The log is created before the
        /// Output24V query is read, and the project's current menu then decides whether the window
        /// exists.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            m_IsStoringData = sampleInfo.m_IsSaveData;
            m_IWriteIO = sampleInfo.m_WriteIO;
            m_LastStatus = 0;

            if (File.Exists(m_FFTAlarmParam.AudioFilePath))
            {
                FFTAudioAlarm.Init(m_FFTAlarmParam.AudioFilePath);
            }

            CreateLogFile();

            //清空界面上的报警数据
            if (m_Window != null)
            {
                m_Window.ClearInfos();
            }

            if (m_Query != null)
            {
                string qurey = m_Query.GetDataValue("Output24V");
                int value;
                if (Int32.TryParse(qurey, out value))
                {
                    m_bOutput24V = value == 1;
                }
            }

            if (m_Project != null)
            {
                ChangeMenuName(m_Project.GetMenuName());
            }
        }

        /// <summary>
        /// Closes the log so buffered rows reach the file, and nulls the stream so later
        /// WriteAlarmLog calls skip; errors are logged, not thrown.
        /// </summary>
        public override void StopSample()
        {
            base.StopSample();
            m_IsStoringData = false;

            try
            {
                if (m_LogStream != null)
                {
                    m_LogStream.Close();
                    m_LogStream.Dispose();
                    m_LogStream = null;
                }
            }
            catch (Exception oe)
            {
                Utility.WriteLog(oe.Message + oe.Source);
            }
        }

        /// <summary>
        /// 设置是否使用单个通道报警
        /// </summary>
        /// <param name="isUse">是否在使用</param>
        public void SetIsUseChannelAlarm(bool isUse)
        {
            m_FFTAlarmParam.IsUseChannelAlarm = isUse;

            foreach (FFTAlarmAlgorithm alg in Algorithms)
            {
                alg.SetIsUseChannelAlarm(isUse);
            }
        }

        public bool GetIsUseChannelAlarm()
        {
            return m_FFTAlarmParam.IsUseChannelAlarm;
        }

        public void SetIsUseAudioAlarm(bool isUse)
        {
            m_FFTAlarmParam.IsUseAudioAlarm = isUse;

            foreach (FFTAlarmAlgorithm alg in Algorithms)
            {
                alg.SetIsUseAudioAlarm(isUse);
            }
        }

        public bool GetIsUseAudioAlarm()
        {
            return m_FFTAlarmParam.IsUseAudioAlarm;
        }

        public void SetIsOutPutAlarmLog(bool isOutPut)
        {
            m_FFTAlarmParam.IsOutPutAlarmLog = isOutPut;

            foreach (FFTAlarmAlgorithm alg in Algorithms)
            {
                alg.SetIsOutPutAlarmLog(isOutPut);
            }
        }

        public bool GetIsOutPutAlarmLog()
        {
            return m_FFTAlarmParam.IsOutPutAlarmLog;
        }

        public void SetAudioPath(string audioPath)
        {
            m_FFTAlarmParam.AudioFilePath = audioPath;

            foreach (FFTAlarmAlgorithm alg in Algorithms)
            {
                alg.SetAudioPath(audioPath);
            }
        }

        public string GetAudioPath()
        {
            return m_FFTAlarmParam.AudioFilePath;
        }

        public void SetOutPutLogPath(string logPath)
        {
            m_FFTAlarmParam.AlarmLogPath = logPath;

            foreach (FFTAlarmAlgorithm alg in Algorithms)
            {
                alg.SetOutPutLogPath(logPath);
            }
        }

        public string GetAlarmLogPath()
        {
            return m_FFTAlarmParam.AlarmLogPath;
        }

        //报警铃音
        public void AudioAlarm()
        {
            if (!m_FFTAlarmParam.IsUseAudioAlarm)
            {
                return;
            }
            FFTAudioAlarm.Alarm();
        }

        //送24v
        public void SendAlarmStatus()
        {
            if (!m_bOutput24V)
            {
                return;
            }

            bool isHaveAlarm = false;
            foreach (FFTAlarmAlgorithm alg in Algorithms)
            {
                if (alg.NewAlarmStatus)
                {
                    isHaveAlarm = true;
                }
            }
            int statusCurrent = isHaveAlarm ? 1 : 0;
            //状态没有改变 直接返回
            if (statusCurrent == m_LastStatus)
            {
                return;
            }

            if (m_IWriteIO == null)
            {
                return;
            }

            bool ret = m_IWriteIO.SendAlarmStatus(statusCurrent);
            if (ret)
            {
                m_LastStatus = statusCurrent;
            }
        }

        //创建报警日志文件
        public void CreateLogFile()
        {
            if (!m_FFTAlarmParam.IsOutPutAlarmLog)
            {
                return;
            }
            string filePath = m_FFTAlarmParam.AlarmLogPath;
            if (string.IsNullOrEmpty(filePath))
            {
                if (m_Project != null)
                {
                    RunInfo runinfo = m_Project.GetActiveRunInfo();
                    if (Directory.Exists(runinfo.RunDir))
                    {
                        filePath = Path.Combine(runinfo.RunDir, "报警日志.txt");
                    }
                    else
                    {
                        filePath = Path.Combine(Utility.BaseDir, "报警日志.txt");
                    }
                }
                else
                {
                    filePath = Path.Combine(Utility.BaseDir, "报警日志.txt");
                }
            }

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            bool isBeginFile = !File.Exists(filePath);
            try
            {
                m_LogStream = new StreamWriter(filePath, true);
                if (isBeginFile)
                {
                    string strHeadChannelId = MultiLanguage.GetText(40681).PadRight(8, ' ');
                    string strHeadAlarmTime = MultiLanguage.GetText(40682).PadRight(20, ' ');
                    string strHeadAlarmFreq = MultiLanguage.GetText(40683).PadRight(13, ' ');
                    string strHeadAlarmAmp = MultiLanguage.GetText(40684).PadRight(10, ' ');
                    string strHeadEnginerUnit = MultiLanguage.GetText(40685).PadRight(8, ' ');

                    m_LogStream.Write(strHeadChannelId);
                    m_LogStream.Write(strHeadAlarmTime);
                    m_LogStream.Write(strHeadAlarmFreq);
                    m_LogStream.Write(strHeadAlarmAmp);
                    m_LogStream.Write(strHeadEnginerUnit);
                    m_LogStream.WriteLine();
                }
            }
            catch (Exception oe)
            {
                MessageBox.Show(oe.Message + "\r\n" + oe.StackTrace);
                m_LogStream = null;
                Utility.WriteLog(oe.Message + oe.Source);
            }
        }

        /// <summary>
        /// Writes one fixed-width row per alarm; PadRight only pads, so longer text shifts later
        /// columns. The writer is not flushed here, so rows reach disk as the buffer fills or at
        /// StopSample.
        /// </summary>
        public void WriteAlarmLog(string channelId, string alarmTime, string alarmFreq, string alarmAmp, string enginerUnit)
        {
            if (!m_FFTAlarmParam.IsOutPutAlarmLog || m_LogStream == null)
            {
                return;
            }

            try
            {
                channelId = channelId.PadRight(10, ' ');
                alarmTime = alarmTime.PadRight(24, ' ');
                alarmFreq = alarmFreq.PadRight(17, ' ');
                alarmAmp = alarmAmp.PadRight(12, ' ');
                enginerUnit = enginerUnit.PadRight(8, ' ');

                m_LogStream.Write(channelId);
                m_LogStream.Write(alarmTime);
                m_LogStream.Write(alarmFreq);
                m_LogStream.Write(alarmAmp);
                m_LogStream.Write(enginerUnit);
                m_LogStream.WriteLine();
            }
            catch (Exception oe)
            {
                Utility.WriteLog(oe.Message + oe.Source);     
            }
        }

        //报警界面显示报警信息 测量UI显示出来
        public void AddAlarmInfo(string channelId, string alarmTime, string alarmFreq, string alarmAmp, string enginerUnit)
        {
            if (!m_IsInMeasureUI)
            {
                return;
            }

            if (m_Window == null)
            {
                return;
            }

            try
            {
                Dispatcher dp = Application.Current.Dispatcher;
                dp.Invoke(new Action(() =>
                {
                    if (m_Window != null)
                    {
                        m_Window.AddAlarmInfo(channelId, alarmTime, alarmFreq, alarmAmp, enginerUnit);
                        m_Window.ShowWindow();
                    }
                }));
            }
            catch (Exception)
            {

            }
        }

        public override void SwitchMenu(string menuName)
        {
            base.SwitchMenu(menuName);
            ChangeMenuName(menuName);
        }

        /// <summary>
        /// Leaving the measuring view closes and drops the window; entering it creates one owned by
        /// the main window only if none exists, so rows already shown are kept.
        /// </summary>
        private void ChangeMenuName(string menuName)
        {
            m_IsInMeasureUI = ModuleAnalysisDefine.IsInMeasureUI(menuName);

            if (!m_IsInMeasureUI)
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
                    m_Window = new AlarmInfoWindow();
                    m_Window.Owner = Application.Current.MainWindow;
                }
            }
        }
    }
}
