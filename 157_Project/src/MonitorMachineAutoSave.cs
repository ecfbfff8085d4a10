/*
 * Watches the acquisition machines on UI dispatcher timers and restarts sampling when it has
 * stopped, stalled or lost machines. Restarting means reconnecting the machines, reloading the
 * parameter file, then either storing into a project or running a scope-only sample. A periodic
 * check timer compares the hardware receive counter between ticks and stops sampling after enough
 * unchanged readings, then calls StartStore. A slower fixed-interval timer and the MacLinkChanged
 * event stop sampling when links are incomplete, so a later check tick, finding no valid sampling,
 * runs StartStore. Every handler first consults IsNeedCheck, and decisions are logged to a
 * size-capped file under Logs\AutoStart.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Common;
using System.IO;
using LogLevel = ObdeVio.Utility.LogLevel;
using Algorithm;

namespace Project
{
    /// <summary>
    /// 自动开始
    /// </summary>
    public class MonitorMachineAutoSave : IAutoWork
    {
        /// <summary>
        /// Seconds between status checks. Defaults to 120 and is replaced by a positive "CheckTime"
        /// query value in ReadConfig. It is read only once, in InitTimer, so later changes do not
        /// alter the interval.
        /// </summary>
        private int CheckTime = 120;
        /// <summary>
        /// Number of StartStore reconnect attempts, counted in m_Count, before a partial set of
        /// linked machines is accepted. The constructor sets it to 3 and ReadConfig may override
        /// it.
        /// </summary>
        private int MaxLinkCount;
        private Common.IMainController m_MainControl;
        /// <summary>
        /// Runs from construction until Dispose. Its handler drives stall detection and calls
        /// StartStore.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_CheckMachineStatusAndStatStoreTimer;        //这个选择是状态检测的计时器，没有用到时间开始检测的计时器    
        /// <summary>
        /// Its interval comes from GetWaitedTimeSpan, i.e. m_AutoLinkSpanTime hours.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_FixedTimeConnectMachineTimer;              //定时进行连接的计时器
        /// <summary>
        /// One-shot timer. LoadParamAndScopSample starts it and its handler stops it on the first
        /// tick, so sampling begins half a second after parameters are loaded.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_StartStoreTimer;
        /// <summary>
        /// Reconnect attempts made by StartStore. Only StartStore increments it, and only when not
        /// all machines are linked. The fixed timer, the link-change handler and the start-store
        /// tick reset it to 0, which restarts the count toward MaxLinkCount.
        /// </summary>
        private int m_Count = 0;

        /// <summary>
        /// Add and remove are forwarded to the private delegate bg. FireStartStoreEvent raises it
        /// after parameters are loaded and before the start-store timer fires, so handlers run
        /// before sampling is started.
        /// </summary>
        public event Action FinishWork
        {
            add
            {
                bg += value;
            }
            remove
            {
                bg -= value;
            }
        }

        /// <summary>
        /// Minimum number of linked channel groups IsAllLink requires. Defaults to 1 and is
        /// replaced by a positive "MaxMachineCount" value.
        /// </summary>
        private int m_TotalMachineCount = 1;
        /// <summary>
        /// Receive counter seen on the previous check tick. It is compared with the current one to
        /// detect stalled data.
        /// </summary>
        private long m_LastReceiveDataCount = 0;
        /// <summary>
        /// Consecutive check ticks with an unchanged receive counter. It is reset to 0 whenever the
        /// counter moves.
        /// </summary>
        private int m_RepeatCount = 0;
        /// <summary>
        /// Stall threshold. With CheckTime 120 and this at 4: a baseline tick, then four unchanged
        /// ticks (repeat 1, 2, 3, 4) trigger StopSample, about 480 seconds after the baseline.
        /// </summary>
        private int m_MaxRepeatCount = 4;
        /// <summary>
        /// GetWaitedTimeSpan converts this to whole seconds, so fractional hours such as 0.5 are
        /// allowed.
        /// </summary>
        private float m_AutoLinkSpanTime = 1;               //自动连接间隔时间,小时
        /// <summary>
        /// When true and every machine reports data, the fixed timer stops sampling only if the
        /// hardware reports a reconnect, instead of unconditionally.
        /// </summary>
        private bool m_bIsReceiveMacReconnect = false;


        /// <summary>
        /// 增加是否采样中判断
        /// </summary>
        private bool m_IsProcessing = false;

        /// <summary>
        /// Subscribes to link changes, then reads the configuration. ReadConfig must precede
        /// InitTimer because the timer intervals use CheckTime and m_AutoLinkSpanTime.
        /// </summary>
        public MonitorMachineAutoSave(Common.IMainController iMainController)
        {
            m_LinkTime = new LinkTime();

            m_MainControl = iMainController;
            MaxLinkCount = 3;

            m_MainControl.GetHardWareCtrl().MacLinkChanged += new EventHandler<EventArgs>(AutoConnectMachine_MacLinkChanged);

            ReadConfig();
            InitTimer();

            m_IsProcessing = false;

            // The tip is shown only when auto work is enabled. It is not hidden here.
            if (IsNeedCheck())
            {
                m_MainControl.ShowTip(ObdeVio.MultiLanguage.GetText(53421), false);
            }
        }

        /// <summary>
        /// True when AutoWorkType is 1, which is the default. It selects store mode (project
        /// opened, SampleStore) over scope-only mode (ScopSample), and also changes what
        /// IsValidSamplingStatus accepts.
        /// </summary>
        private bool m_bCfgStoreSample = true;

        /// <summary>
        /// In scope-only mode this is always false, so the controller's wait for automatic file
        /// creation only blocks work in store mode.
        /// </summary>
        private bool IsWaitAutoCreatFile()
        {
            return m_bCfgStoreSample && m_MainControl.IsWaitAutoCreatFile();
        }

        /// <summary>
        /// 是否需要检测
        /// </summary>
        /// <returns></returns>
        private bool IsNeedCheck()
        {
            bool isUserStop = m_MainControl.GetQuery().GetDataValue("UserStop") == "1";
            DHSystemParam systemParam = m_MainControl.GetSystemParam();

            if (!systemParam.m_IsSoftWareStartAutoWork || isUserStop)
            {
                return false;
            }
            return true;
        }
        private LinkTime m_LinkTime;
        /// <summary>
        /// 读配置
        /// </summary>
        private void ReadConfig()
        {
            int autoWorkType = 1;

            {
                string strMaxMachineCount = m_MainControl.GetQuery().GetDataValue("MaxMachineCount");
                int maxMachineCount = 0;
                if (!string.IsNullOrEmpty(strMaxMachineCount) && int.TryParse(strMaxMachineCount, out maxMachineCount))
                {
                    if (maxMachineCount > 0)
                    {
                        m_TotalMachineCount = maxMachineCount;
                    }
                }
            }

            {

                string strCheckTime = m_MainControl.GetQuery().GetDataValue("CheckTime");
                int checkTime;
                if (!string.IsNullOrEmpty(strCheckTime) && int.TryParse(strCheckTime, out checkTime))
                {
                    if (checkTime > 0)
                    {
                        CheckTime = checkTime;
                    }
                }
            }


            //---MaxLinkCount
            {
                string strMaxLinkCount = m_MainControl.GetQuery().GetDataValue("MaxLinkCount");
                int maxLinkCount = 0;
                if (!string.IsNullOrEmpty(strMaxLinkCount) && int.TryParse(strMaxLinkCount, out maxLinkCount))
                {
                    if (maxLinkCount > 0)
                    {
                        MaxLinkCount = maxLinkCount;
                    }
                }
            }

            {
                string strDB = m_MainControl.GetQuery().GetDataValue("AutoWorkType");
                int res;
                // Zero is accepted here, unlike the other settings. "0" or "2" select scope-only
                // mode; "-1" is ignored and leaves store mode.
                if (!string.IsNullOrEmpty(strDB) && int.TryParse(strDB, out res) && res >= 0)
                {
                    autoWorkType = res;
                }
                m_bCfgStoreSample = autoWorkType == 1;
            }

            {//---MaxRepeatCount
                string strMaxRepeatCount = m_MainControl.GetQuery().GetDataValue("MaxRepeatCount");
                int maxRepeatCount;
                if (!string.IsNullOrEmpty(strMaxRepeatCount) && int.TryParse(strMaxRepeatCount, out maxRepeatCount))
                {
                    if (maxRepeatCount > 0)
                    {
                        m_MaxRepeatCount = maxRepeatCount;
                    }
                }
            }

            {// ---AutoLinkSpanTime
                // float.TryParse uses the current culture, so the decimal separator follows the
                // machine's locale.
                string strAutoLinkSpanTime = ((Algorithm.IQuery)m_MainControl.GetQuery()).GetDataValue("AutoLinkSpanTime");
                float spanTime;
                if (!string.IsNullOrEmpty(strAutoLinkSpanTime) && float.TryParse(strAutoLinkSpanTime, out spanTime) && spanTime > 0)
                {
                    m_AutoLinkSpanTime = spanTime;
                }
            }

            {//---is receive mac reconnect
                // Only the integer 1 turns this on. Other integers turn it off, and an empty or
                // non-numeric value leaves it false.
                string strIsReceiveMacReconnect = m_MainControl.GetQuery().GetDataValue("IsReceiveMacReconnect");
                if (!string.IsNullOrEmpty(strIsReceiveMacReconnect))
                {
                    int isReceiveMacReconnect = 0;
                    if (int.TryParse(strIsReceiveMacReconnect, out isReceiveMacReconnect))
                    {
                        m_bIsReceiveMacReconnect = isReceiveMacReconnect == 1;
                    }
                }

            }
        }

        /// <summary>
        /// 初始化计时器
        /// </summary>
        private void InitTimer()
        {
            m_CheckMachineStatusAndStatStoreTimer = new System.Windows.Threading.DispatcherTimer();
            m_CheckMachineStatusAndStatStoreTimer.Interval = TimeSpan.FromSeconds(CheckTime);
            m_CheckMachineStatusAndStatStoreTimer.Tick += new EventHandler(m_CheckMachineStatusAndStatStoreTimer_Tick);
            m_CheckMachineStatusAndStatStoreTimer.Start();

            m_FixedTimeConnectMachineTimer = new System.Windows.Threading.DispatcherTimer();
            m_FixedTimeConnectMachineTimer.Tick += new EventHandler(m_FixedTimeConnectMachineTimer_Tick);
            m_FixedTimeConnectMachineTimer.Interval = GetWaitedTimeSpan();
            m_FixedTimeConnectMachineTimer.Start();

            m_StartStoreTimer = new DispatcherTimer();
            m_StartStoreTimer.Interval = TimeSpan.FromSeconds(0.5);
            m_StartStoreTimer.Tick += new EventHandler(m_StartStoreTimer_Tick);
        }
        /// <summary>
        /// 获取等待的时间段时间
        /// </summary>
        /// <returns></returns>
        private TimeSpan GetWaitedTimeSpan()
        {
            // Hours are converted to seconds and truncated. For example, 1.5 h gives 5400 s and
            // 0.25 h gives 900 s.
            int seconds = (int)(m_AutoLinkSpanTime * 3600);

            TimeSpan waitedTimeSpan = new TimeSpan(0, 0, seconds);
            return waitedTimeSpan;
        }
        /// <summary>
        /// 判断当前状态是否是正常连接采样状态
        /// </summary>
        /// <returns></returns>
        private bool IsValidSamplingStatus()
        {
            if (m_MainControl.IsSampling())
            {//正在采样
                if (m_bCfgStoreSample)
                { // is need store
                    return !m_MainControl.IsScopeSample();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves a healthy system alone: all machines linked, valid sampling and every machine
        /// receiving data. Otherwise it resets m_Count and, if sampling is running and StartStore
        /// is idle, stops sampling. It never restarts sampling itself; that is left to the check
        /// tick.
        /// </summary>
        private void m_FixedTimeConnectMachineTimer_Tick(object sender, EventArgs e)
        {
            if (!IsNeedCheck() || IsWaitAutoCreatFile())
            {
                ObdeVio.Utility.WriteLog("m_FixedTimeConnectMachineTimer_Tick IsNeedCheck" + DateTime.Now, LogLevel.Debug);
                WriteAutoStartLogToFile(string.Format("m_FixedTimeConnectMachineTimer_Tick IsNeedCheck:{0},IsWaitAutoCreatFile:{1}", m_IsProcessing, IsWaitAutoCreatFile()), LogLevel.Debug);
                WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53427), LogLevel.Debug);
                return;
            }

            WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53420), LogLevel.Debug);
            // Queried once and used twice: in the health test and to choose the reconnect-only
            // branch below.
            bool isReceiveMacReconnect = m_MainControl.GetHardWareCtrl().IsAllMacReceiveData();

            if (IsAllLink() && IsValidSamplingStatus() && isReceiveMacReconnect)
            {
                ObdeVio.Utility.WriteLog("m_FixedTimeConnectMachineTimer_Tick IsAllLink" + DateTime.Now, LogLevel.Debug);
                WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53410), LogLevel.Debug);
                return;
            }

            ObdeVio.Utility.WriteLog("m_FixedTimeConnectMachineTimer_Tick Check" + DateTime.Now, LogLevel.Debug);
            // Resets the attempt count so the following StartStore calls start again from zero
            // toward MaxLinkCount.
            m_Count = 0;
            WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53425), LogLevel.Debug);
            if (m_IsProcessing || !m_MainControl.IsSampling())
            {
                return;
            }

            // Reached when links or sampling status failed the health test while every machine
            // still receives data. With the option on, sampling is stopped only on a reported
            // reconnect.
            if (isReceiveMacReconnect && m_bIsReceiveMacReconnect)
            {
                bool isMacReconnect = m_MainControl.GetHardWareCtrl().IsReceiveMacReconnect();
                WriteAutoStartLogToFile(string.Format(ObdeVio.MultiLanguage.GetText(53423), isMacReconnect), LogLevel.Debug);
                if (isMacReconnect)
                {
                    m_MainControl.StopSample(false);
                    WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53401), LogLevel.Debug);
                }
                return;
            }

            m_MainControl.StopSample(false);
            WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53408), LogLevel.Debug);
        }
        /// <summary>
        /// 检查机器状态和自动存储时间
        /// </summary>
        private void m_CheckMachineStatusAndStatStoreTimer_Tick(object sender, EventArgs e)
        {
            m_MainControl.GetQuery().WriteDataValue("ProcessTime", DateTime.Now.ToString());
            if (m_IsProcessing || IsWaitAutoCreatFile())
            {
                ObdeVio.Utility.WriteLog("m_CheckMachineStatusAndStatStoreTimer_Tick Now Processing " + DateTime.Now, LogLevel.Debug);
                WriteAutoStartLogToFile(string.Format("m_CheckMachineStatusAndStatStoreTimer_Tick m_IsProcessing:{0},IsWaitAutoCreatFile:{1}", m_IsProcessing, IsWaitAutoCreatFile()), LogLevel.Debug);
                return;
            }

            try
            {
                // When sampling is stopped or invalid, StartStore runs directly and stall
                // detection is skipped for this tick.
                if (!IsValidSamplingStatus())
                {
                    ObdeVio.Utility.WriteLog("m_CheckMachineStatusAndStatStoreTimer_Tick CurStopSample StartStore " + DateTime.Now, LogLevel.Debug);
                    WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53409), LogLevel.Debug);
                    StartStore();
                    return;
                }

                // Stall detection applies only to continuous sampling. Otherwise m_RepeatCount and
                // m_LastReceiveDataCount keep their old values.
                bool isContinueSample = m_MainControl.GetOnLineGroupChannelManage().IsContinueSample();
                if (isContinueSample)
                {
                    long receiveCount = m_MainControl.GetHardWareCtrl().GetReceiveCount();
                    if (receiveCount == m_LastReceiveDataCount)
                    {
                        m_RepeatCount++;
                    }
                    else
                    {
                        m_RepeatCount = 0;
                    }

                    m_LastReceiveDataCount = receiveCount;

                    string[] info = new string[6];
                    info[0] = "m_CheckMachineStatusAndStatStoreTimer_Tick m_LastReceiveDataCount ";
                    info[1] = m_LastReceiveDataCount.ToString();
                    info[2] = " receiveCount ";
                    info[3] = receiveCount.ToString();
                    info[4] = " repeat ";
                    info[5] = m_RepeatCount.ToString();
                    WriteAutoStartLogToFile(string.Concat(info), LogLevel.Debug);

                    string[] consoleInfo = new string[6];
                    consoleInfo[0] = "m_CheckMachineStatusAndStatStoreTimer_Tick m_LastReceiveDataCount: ";
                    consoleInfo[1] = m_LastReceiveDataCount.ToString();
                    consoleInfo[2] = " ;receiveCount: ";
                    consoleInfo[3] = receiveCount.ToString();
                    consoleInfo[4] = " ;repeat: ";
                    consoleInfo[5] = m_RepeatCount.ToString();
                    Console.WriteLine(string.Concat(consoleInfo));

                    if (m_RepeatCount >= m_MaxRepeatCount)
                    {
                        ObdeVio.Utility.WriteLog("m_CheckMachineStatusAndStatStoreTimer_Tick AutoStopSample " + DateTime.Now, LogLevel.Debug);

                        Console.WriteLine("m_CheckMachineStatusAndStatStoreTimer_Tick AutoStopSample");

                        WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53411), LogLevel.Debug);
                        m_MainControl.StopSample(false);
                    }
                }

                // Checked again so that a stall which just stopped sampling leads to StartStore
                // within the same tick.
                if (!IsValidSamplingStatus())
                {
                    ObdeVio.Utility.WriteLog("m_CheckMachineStatusAndStatStoreTimer_Tick StartStore " + DateTime.Now, LogLevel.Debug);
                    WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53412), LogLevel.Debug);
                    StartStore();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the timer keeps running and the next
                // tick retries.
                ObdeVio.Utility.WriteLog("m_CheckMachineStatusAndStatStoreTimer_Tick error " + ex.Source + ex.Message, LogLevel.Error);
            }
        }


        /// <summary>
        /// Raised by the hardware when links change. It acts only when auto work is on, no
        /// automatic file wait is pending, and no machine is linked at all. It then stops sampling
        /// so a later check tick reconnects through StartStore.
        /// </summary>
        private void AutoConnectMachine_MacLinkChanged(object sender, EventArgs e)
        {
            try
            {
                if (IsNeedCheck())
                {
                    if (IsWaitAutoCreatFile())
                        return;

                    if (IsExistLink())
                    {
                        WriteAutoStartLogToFile(" IsExistLink,return！", LogLevel.Debug);
                        return;
                    }

                    m_Count = 0;
                    WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53426), LogLevel.Debug);

                    if (m_IsProcessing)
                    {
                        return;
                    }
                    if (m_MainControl.IsSampling())
                    {
                        ObdeVio.Utility.WriteLog("AutoConnectMachine_MacLinkChanged " + DateTime.Now, LogLevel.Debug);
                        WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53402), LogLevel.Debug);
                        m_MainControl.StopSample(false);
                    }
                }

            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog("AutoConnectMachine_MacLinkChanged error " + ex.Source + ex.Message, LogLevel.Error);
            }
        }
        /// <summary>
        /// 重新连接机器，并自动存储数据
        /// </summary>
        private bool StartStore()
        {
            bool isAutoCreate = false;

            if (!IsNeedCheck())
                return false;

            // Set before the try and cleared after the catch, so an exception inside the try still
            // clears the flag and hides the tip.
            m_IsProcessing = true;

            m_MainControl.ShowTip(ObdeVio.MultiLanguage.GetText(53403), false);

            try
            {
                if (IsAllLink() == false)
                {
                    m_Count++;
                    ConnectAllMachines();
                    if (IsAllLink())
                    {
                        isAutoCreate = LoadParamAndScopSample();
                        WriteAutoStartLogToFile(string.Format(ObdeVio.MultiLanguage.GetText(53406), m_Count), LogLevel.Debug);
                    }
                    else if (IsExistLink() && m_Count >= MaxLinkCount)
                    {
                        RemoveNotConnectMachines();

                        isAutoCreate = LoadParamAndScopSample();
                        WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53407), LogLevel.Debug);
                    }
                }
                else
                {

                    isAutoCreate = LoadParamAndScopSample();
                    WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53404), LogLevel.Debug);
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog("StartStore " + ex.Message + ex.Source, LogLevel.Error);
            }

            m_IsProcessing = false;
            m_MainControl.HideTip();

            return isAutoCreate;
        }

        /// <summary>
        /// Backing delegate for FinishWork.
        /// </summary>
        private Action bg;
        /// <summary>
        /// Copies nothing; it invokes bg on the calling dispatcher thread after a null check, so an
        /// exception from a handler propagates into LoadParamAndScopSample.
        /// </summary>
        private void FireStartStoreEvent()
        {
            if (bg != null)
            {
                bg();
            }
        }


        /// <summary>
        /// 是否所有机器连接上
        /// </summary>
        /// <returns>所有机器连接上true；反之，返回false</returns>
        private bool IsAllLink()
        {
            int linkCount = 0;

            List<Channel.ChannelGroup> allGroupList = m_MainControl.GetOnLineGroupChannelManage().GetAllChannelGroup();

            for (int i = 0; i < allGroupList.Count; i++)
            {
                if (allGroupList[i].IsLink())
                {
                    linkCount++;
                }
            }
            return linkCount >= m_TotalMachineCount;
        }

        /// <summary>
        /// True when at least one machine is linked, as reported by the channel manager.
        /// </summary>
        private bool IsExistLink()
        {
            return m_MainControl.GetOnLineGroupChannelManage().IsExistLink();
        }


        /// <summary>
        /// 重新连接机器
        /// </summary>
        private void ConnectAllMachines()
        {
            try
            {
                // A new delegate instance removes the existing subscription because delegates
                // compare equal by target and method.
                m_MainControl.GetHardWareCtrl().MacLinkChanged -= new EventHandler<EventArgs>(AutoConnectMachine_MacLinkChanged);

                m_MainControl.ShowTip(string.Format(ObdeVio.MultiLanguage.GetText(53405), m_Count), false);
                m_MainControl.StopSample(false);
                List<Channel.Channel_Key> newLinkMachineList = new List<Channel.Channel_Key>();

                List<Channel.Channel_Key> canLinkMachineList = m_MainControl.GetHardWareCtrl().GetCanLinkMacInfo();
                newLinkMachineList.AddRange(canLinkMachineList);

                List<Channel.Channel_Key_Value> existLinkMachineList = m_MainControl.GetHardWareCtrl().GetExistLinkMacInfo();
                // Channel_Key_Value entries are added to a Channel_Key list, so the list holds
                // both kinds in one ordering.
                newLinkMachineList.AddRange(existLinkMachineList);

                newLinkMachineList.Sort(Channel.Channel_Key.IPSort);

                List<Channel.Channel_Key> invalidMachines = null;
                m_MainControl.GetHardWareCtrl().ModifyLinkMacInfo(newLinkMachineList, out invalidMachines);

                m_MainControl.GetHardWareCtrl().ReConnectAllMac();

                WriteAutoStartLogToFile(string.Format(ObdeVio.MultiLanguage.GetText(53413), m_Count), LogLevel.Debug);

                m_MainControl.GetHardWareCtrl().MacLinkChanged += new EventHandler<EventArgs>(AutoConnectMachine_MacLinkChanged);
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog("ConnectAllMachines" + ex.Message + ex.Source, LogLevel.Error);
            }
            finally
            {
                // The tip is hidden whether or not reconnecting threw.
                m_MainControl.HideTip();
            }
        }

        /// <summary>
        /// 将一些无效的机器删除掉
        /// </summary>
        private void RemoveNotConnectMachines()
        {
            m_MainControl.ShowTip(ObdeVio.MultiLanguage.GetText(53422), false);
            m_MainControl.StopSample(false);
            WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53414), LogLevel.Debug);

            Common.IHardWareCtrl hardWareProxy = m_MainControl.GetHardWareCtrl();

            List<Channel.Channel_Key_Value> existLinkMachineList = hardWareProxy.GetExistLinkMacInfo();          //获取所有在线的机器列表


            List<Channel.Channel_Key> linkedMachineList = new List<Channel.Channel_Key>();                                         //获取所有已连接的机器列表
            foreach (Channel.Channel_Key_Value keyValue in existLinkMachineList)
            {
                if (keyValue.m_bStatus != 1)                                            //过滤掉不可用的机器
                    continue;
                linkedMachineList.Add(keyValue);
            }
            linkedMachineList.Sort(Channel.Channel_Key.IPSort);
            List<Channel.Channel_Key> invalidMachines;
            hardWareProxy.ModifyLinkMacInfo(linkedMachineList, out invalidMachines);                                    //更新机器连接信息

            m_MainControl.HideTip();
        }


        /// <summary>
        /// 连接 加载配置文件 生成存储
        /// </summary>
        private bool LoadParamAndScopSample()
        {
            Common.IMainController mainController = m_MainControl;

            if (mainController == null)
                return false;

            DHSystemParam systemParam = mainController.GetSystemParam();

            string paramFileName = systemParam.m_ParamFileName;

            if (!System.IO.File.Exists(paramFileName))
            {
                ObdeVio.Utility.WriteLog(paramFileName + " filenotExists", LogLevel.Error);
                return false;
            }

            mainController.StopSample(false);
            WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53415), LogLevel.Debug);

            bool isLoadParamFile = false;
            string mt = string.Empty;
            try
            {
                // mt receives the loader's error text. It is logged in preference to the generic
                // message below.
                isLoadParamFile = mainController.GetParamOperator().LoadAllParam(paramFileName, out mt);
            }
            catch
            {
                isLoadParamFile = false;
            }
            if (isLoadParamFile == false)
            {
                if (!string.IsNullOrEmpty(mt))
                {
                    ObdeVio.Utility.WriteLog(mt, LogLevel.Error);
                }
                else
                {
                    // Picks one of two localized error messages depending on whether the file name
                    // contains a localized text.
                    int messageId = paramFileName.Contains(ObdeVio.MultiLanguage.GetText(1062)) ? 16138 : 16148;
                    ObdeVio.Utility.WriteLog(ObdeVio.MultiLanguage.GetText(messageId), LogLevel.Error);
                }
                return false;
            }

            if (m_bCfgStoreSample)
            {
                ProjectRunParam runParam = mainController.GetProjectRunParam();
                string projectPath = DHProject.CombineProjectPath(runParam.CreateProjectDir, runParam.ProjectName);
                bool isCanSave = false;
                // An existing project file must open successfully. A missing one is accepted, so
                // sampling proceeds without opening anything.
                if (File.Exists(projectPath))
                {
                    isCanSave = mainController.GetIProject().OpenProject(projectPath);
                }
                else
                {
                    isCanSave = true;
                }

                if (!isCanSave)
                {
                    ObdeVio.Utility.WriteLog("LoadParamAndScopSample isCanSave ", LogLevel.Error);
                    return false;
                }
            }

            string isNeedMonitorBalanceCfg = m_MainControl.GetQuery().GetDataValue("MonitorNeedBalance");
            // Only the exact value "1" triggers channel balancing followed by clearing zero, done
            // with sampling stopped.
            if (isNeedMonitorBalanceCfg == "1")
            {
                mainController.StopSample(false);
                WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53417), LogLevel.Debug);
                m_MainControl.ShowTip(ObdeVio.MultiLanguage.GetText(53416), false);
                m_MainControl.GetHardWareCtrl().AllChnBalance();
                m_MainControl.GetHardWareCtrl().AllChnClearZero(false);
                m_MainControl.HideTip();
            }

            try //check download balance file
            {
                // Reads the balance XML, converts it to channel entries and sends them to the
                // hardware. A missing file, unreadable XML or failed conversion skips the download
                // without failing the start.
                if (systemParam.m_bDownBalanceFile)
                {
                    mainController.ShowTip(ObdeVio.MultiLanguage.GetText(27257), false);
                    if (File.Exists(systemParam.m_BalanceFileName))
                    {
                        bool downloadOK = true;
                        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                        // With no resolver, Load does not fetch external DTDs or entities
                        // referenced by the file.
                        xmlDoc.XmlResolver = null;
                        try
                        {
                            xmlDoc.Load(systemParam.m_BalanceFileName);
                        }
                        catch
                        {
                            downloadOK = false;
                        }

                        if (downloadOK)
                        {
                            string balanceStr = xmlDoc.InnerXml;

                            List<Channel.Channel_Key_Value> channelAll;
                            downloadOK = Channel.Channel_Key_Value.ConvertXMLToString(balanceStr, out channelAll);

                            if (downloadOK)
                            {
                                mainController.StopSample(false);
                                WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53419), LogLevel.Debug);
                                downloadOK = m_MainControl.GetHardWareCtrl().DownBalanceData(channelAll);
                            }
                        }
                    }

                    // Reached only when no exception occurred; an exception goes to the catch
                    // below without hiding the tip.
                    mainController.HideTip();
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog("DownBalanceData Error " + ex.Message + ex.StackTrace, LogLevel.Error);
            }


            FireStartStoreEvent();

            // Sampling is not started here but half a second later by m_StartStoreTimer_Tick on
            // the dispatcher.
            m_StartStoreTimer.Start();
            return true;
        }

        /// <summary>
        /// Stops its own timer first so it runs once per start. It resets m_Count because the
        /// current machine set has been accepted, then starts storing in store mode or a scope
        /// sample otherwise.
        /// </summary>
        private void m_StartStoreTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                m_StartStoreTimer.Stop();
                WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53418), LogLevel.Debug);
                m_Count = 0;
                WriteAutoStartLogToFile(ObdeVio.MultiLanguage.GetText(53424), LogLevel.Debug);
                if (m_bCfgStoreSample)
                {
                    m_MainControl.SampleStore(false, true);
                }
                else
                {
                    m_MainControl.ScopSample();
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog("m_StartStoreTimer_Tick error " + ex.Message + ex.Source, LogLevel.Error);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            if (m_CheckMachineStatusAndStatStoreTimer != null)
            {
                m_CheckMachineStatusAndStatStoreTimer.Tick -= new EventHandler(m_CheckMachineStatusAndStatStoreTimer_Tick);
                m_CheckMachineStatusAndStatStoreTimer.Stop();
            }
            m_CheckMachineStatusAndStatStoreTimer = null;
            if (m_FixedTimeConnectMachineTimer != null)
            {
                m_FixedTimeConnectMachineTimer.Tick -= new EventHandler(m_FixedTimeConnectMachineTimer_Tick);
                m_FixedTimeConnectMachineTimer.Stop();
            }
            m_FixedTimeConnectMachineTimer = null;
            if (m_StartStoreTimer != null)
            {
                m_StartStoreTimer.Stop();
                m_StartStoreTimer.Tick -= new EventHandler(m_StartStoreTimer_Tick);
            }
            m_StartStoreTimer = null;
            m_MainControl.GetHardWareCtrl().MacLinkChanged -= new EventHandler<EventArgs>(AutoConnectMachine_MacLinkChanged);
        }
        /// <summary>
        /// Static and shared by every instance, so log writes from any thread are serialized on one
        /// file.
        /// </summary>
        protected static object m_spclock = new object();

        /// <summary>
        /// auto start operate log
        /// </summary>
        public static void WriteAutoStartLogToFile(string msg, LogLevel level = LogLevel.Debug, string fileName = "AutoStartRun")
        {
            //constraint the log file size
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(m_spclock, ref lockTaken);
                string fileLogPath = System.IO.Path.Combine(ObdeVio.Utility.BaseDir, "Logs\\AutoStart");
                if (!Directory.Exists(fileLogPath))
                {
                    Directory.CreateDirectory(fileLogPath);
                }

                FileInfo logFile = new System.IO.FileInfo(System.IO.Path.Combine(fileLogPath, fileName + ".log"));
                System.IO.StreamWriter writer = null;

                if (!logFile.Exists)
                {
                    writer = logFile.CreateText();
                }
                else if (logFile.Length > 1024L * 256)
                {
                    // The timestamp goes down to hundredths of a second. Overwrite is true, so a
                    // second rotation within the same hundredth replaces the earlier backup.
                    string strBackupFile = System.IO.Path.Combine(fileLogPath,
                        string.Format(fileName + "_{0}.log", DateTime.Now.ToString("yyyyMMddHHmmssff")));
                    logFile.CopyTo(strBackupFile, true);
                    // CreateText truncates the existing file after it has been copied.
                    writer = logFile.CreateText(); /// replace a new one
                }
                else
                {
                    writer = logFile.AppendText();
                }
                logFile = null;

                // Disposing the writer flushes and closes the file before the lock is released.
                using (writer)
                {
                    writer.WriteLine("[ Log Level: {0} at {1} ]\t{2}", level.ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), msg);
                }


            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(m_spclock);
                }
            }

        }
        

    }
}
