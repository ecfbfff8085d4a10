/*
 * Chat side of the stability table view. It tracks which type-70 signals are shown as table
 * channels, keeps their SignalInfo entries in lstSignalInfo, and keeps the StableView's speed list
 * and the TableView in step with them. ReceiveOperateID adds or removes channels as signals come
 * and go and subscribes to each signal's base-change and delete events; LoadLayOut rebuilds the
 * same state from XML written by SaveLayOut. SetParam must be called before signals arrive, since
 * most paths use m_TableView and m_StableView without checks, and CloseChat undoes the project and
 * signal subscriptions.
 */
using System;
using System.Collections.Generic;

using Algorithm;
using System.Drawing;
using ObdeVio;
using Display;
using System.Xml;
using System.Linq;

namespace ViewControl
{
    /// <summary>
    /// 稳定性管理标准执行图
    /// </summary>
    internal class StableChatView : Chat
    {
        StableView m_StableView = null;//设置的左侧控件
        TableView m_TableView = null;//表格控件

        /// <summary>
        /// Run serial number of the listed signals; a signal from a different run clears the list
        /// and resets the table.
        /// </summary>
        private string m_CurrentRunSerialNum = "";

        private IProject m_iProject = null;

        #region 启动信号查找

        // 启动速度信号
        private Algorithm.Signal m_RunSpeedSignal = null;

        #endregion

        public StableChatView()
        {

        }

        #region 参数配置文件保存加载

        /// <summary>
        /// XML element names shared by SaveLayOut and LoadLayOut; changing them makes layouts saved
        /// before the change unreadable.
        /// </summary>
        private const string StableParam = "StableParam";
        private const string DigitalCount = "DigitalCount";
        private const string CurrentSerialNum = "CurrentSerialNum";

        private const string SignalInfos = "SignalInfos";
        private const string SignalInfo = "SignalInfo";
        private const string SignalName = "SignalName";
        private const string SignalType = "SignalType";
        private const string SignalSerialNum = "SignalSerialNum";

        private const string RunSerialNum = "RunSerialNum";

        #endregion

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="view"></param>
        /// <param name="tableView"></param>
        public void SetParam(StableView view, TableView tableView, Algorithm.IProject iProject)
        {
            // Stores the collaborators and subscribes to the project's calculation-finished event;
            // CloseChat removes that subscription.
            m_StableView = view;
            m_TableView = tableView;
            m_iProject = iProject;

            iProject.EventFinishCalc += iProject_EventFinishCalc;

        }

        private void iProject_EventFinishCalc(object sender, CalEventArgs e)
        {
            // Invoke runs the refresh on the table's Dispatcher thread and waits for it, so the
            // refresh happens on the thread that owns the table, whatever thread raised the event.
            if (m_TableView != null)
                m_TableView.Dispatcher.Invoke(new Action(() =>
                {
                    m_TableView.Fresh();
                }));
        }

        /// <summary>
        /// One entry per channel added to the table, together with its run serial number;
        /// CloseChat, Query and SaveLayOut all read from it.
        /// </summary>
        private List<Algorithm.SignalInfo> lstSignalInfo = new List<SignalInfo>();

        /// <summary>
        /// 删除信号控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            // A signal deleted elsewhere is also dropped from the table, from its handlers and
            // from lstSignalInfo.
            Algorithm.Signal signal = e.datachangesignal;
            RemoveControler(signal);
        }

        private void signal_EventBaseChanged(object sender, SignalEventArgs e)
        {
            if (m_StableView == null)
                return;

            // Only the first recorded signal drives the speed list. It is looked up again through
            // the parent StableControl and its speed list is rebuilt; the table is refreshed only
            // when StableView reports that the speeds differ.
            if (lstSignalInfo == null || lstSignalInfo.Count == 0 || m_Parent == null)
                return;

            SignalInfo info = lstSignalInfo[0];
            if (info == null)
                return;

            StableControl stableControl = m_Parent as StableControl;
            Signal signal = stableControl.GetSiganl(info);
            if (signal == null)
                return;
            List<float> lstSpeed;
            bool bResult = GetSpeedList(signal, out lstSpeed);
            if (!bResult)
                return;

            bool bNeedSet = m_StableView.IsNeedSet(lstSpeed);
            if (bNeedSet)
            {
                m_StableView.SetSpeed(lstSpeed);
                m_TableView.Fresh();
            }

        }

        public override void CloseChat()
        {
            // Unsubscribes from the project first, then looks up each recorded signal through the
            // parent and detaches this chat's handlers. With no entries, or when the parent is not
            // a StableControl, the list is left as it is.
            if (m_iProject != null)
                m_iProject.EventFinishCalc -= iProject_EventFinishCalc;

            if (lstSignalInfo == null || lstSignalInfo.Count == 0)
                return;

            StableControl stableControl = m_Parent as StableControl;
            if (stableControl == null)
                return;
            Signal s = null;
            foreach (Algorithm.SignalInfo info in lstSignalInfo)
            {
                s = stableControl.GetSiganl(info);
                RemoveSignalEvent(s);
            }

            lstSignalInfo.Clear();
        }
        /// <summary>
        /// Number of digits shown in the table; starts at 3 and is capped at 10 when changed by
        /// command.
        /// </summary>
        private int digits = 3;

        public override void DrawAllLine(Graphics graph)
        {
            // Nothing is drawn here; the panel is only cleared to the style's background colour,
            // and the data is shown by the TableView.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public override bool Query(QueryCommand cmd)
        {
            bool ret = false;
            // Answers two queries: the list of shown signals, and the current digit count under
            // command id 72. Any other id returns false and leaves cmd unchanged.
            switch (cmd.m_OperateID)
            {
                case (int)OperateCmd.VIEW_GETCHECKSIGNALS:
                    {
                        ret = true;
                        cmd.m_wParam = lstSignalInfo;
                        break;
                    }
                case 72:
                    {
                        ret = true;
                        cmd.m_wParam = digits;
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// 查找启动信号
        /// </summary>
        /// <param name="runSerial"></param>
        private void SetRunSpeedSignal(string runSerial)
        {
            // Asks the project for type-70 signals of the given run and keeps the first one whose
            // IsStableSpeed parameter is true. When none qualifies, the previous m_RunSpeedSignal
            // is kept and passed to the table again.
            if (m_iProject == null)
                return;

            List<int> lstSignalType = new List<int>() { 70 };
            List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
            m_iProject.FindRunSignal(runSerial, lstSignalType, ref lstSignal, true, false);

            foreach (var item in lstSignal)
            {
                if (IsStableSpeed(item))
                {
                    m_RunSpeedSignal = item;
                    break;
                }
            }
            m_TableView.SetRunSpeedSignal(m_RunSpeedSignal);
        }


        public override bool ReceiveOperateID(Command cmd)
        {
            bool ret = false;
            switch (cmd.m_OperateID)
            {
                // The signal must come with its run serial number as a string; ret turns true once
                // both types match, even if the signal is then ignored.
                case (int)OperateCmd.ADD_ONLINESIGNAL://增加实时信号
                    {
                        if (cmd.m_wParam is Algorithm.Signal && cmd.m_lParam is string)
                        {
                            ret = true;
                            Algorithm.Signal tempSignal = cmd.m_wParam as Algorithm.Signal;
                            string runSerialNum = cmd.m_lParam as string;

                            // The speed signal for this run is looked up before anything else, so
                            // the table gets it even when the new signal is itself a speed signal.
                            SetRunSpeedSignal(runSerialNum);

                            Algorithm.Signal channel = m_TableView.CheckSignal(tempSignal);
                            // When the table returns an existing channel for this signal, that
                            // channel is removed together with its handlers and its entry before
                            // the new signal is handled.
                            if (channel != null)
                            {
                                RemoveControler(channel);
                            }

                            if (IsStableSignal(tempSignal))
                            {
                                // Speed signals serve only as the run speed reference and never
                                // become table channels.
                                if (IsStableSpeed(tempSignal))
                                    break;

                                // The first signal, or a signal from another run, clears
                                // lstSignalInfo and resets the table, so the list starts over for
                                // that run.
                                if (string.IsNullOrEmpty(m_CurrentRunSerialNum)
                                    || m_CurrentRunSerialNum != runSerialNum)
                                {
                                    lstSignalInfo.Clear();
                                    InitUI();
                                    m_CurrentRunSerialNum = runSerialNum;

                                }
                                // Speeds come from the new signal's MaxSpeed and SpeedStep before
                                // the channel is added.
                                SetSpeed(tempSignal);
                                AddControler(tempSignal, runSerialNum);
                            }


                        }
                        break;
                    }
                case (int)OperateCmd.DEL_ONLINESIGNAL://删除实时信号
                    {
                        if (cmd.m_wParam is Algorithm.Signal)
                        {
                            ret = true;
                            Algorithm.Signal tempSignal = cmd.m_wParam as Algorithm.Signal;

                            // Removal uses the same filter as adding: only non-speed signals of
                            // type 70.
                            if (!IsStableSignal(tempSignal))
                                break;
                            if (IsStableSpeed(tempSignal))
                                break;

                            RemoveControler(tempSignal);
                        }
                        break;
                    }
                case (int)OperateCmd.VIEW_CHANNELDIGITCHANGE:
                    {
                        if (cmd.m_wParam is int)
                        {
                            ret = true;
                            this.digits = (int)cmd.m_wParam;
                            // Values above 10 become 10; smaller values pass through unchanged.
                            if (this.digits > 10)
                                this.digits = 10;
                            m_TableView.ChangeDigital(digits);
                        }
                        break;
                    }
                case (int)OperateCmd.VIEW_DELETEALLCHANNEL:
                    {
                        ret = true;
                        // Only refreshes the table; lstSignalInfo and the signal handlers are left
                        // untouched.
                        m_TableView.Fresh();
                        break;
                    }


            }
            return ret;
        }

        /// <summary>
        /// 是弯道管理信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private bool IsStableSignal(Algorithm.Signal signal)
        {
            bool ret = false;
            // Type 70 is the only type this view accepts as a channel.
            if (signal != null && signal.GetSignalType() == 70)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 是否是速度信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private bool IsStableSpeed(Algorithm.Signal signal)
        {
            bool ret = false;
            object objValue;
            if (signal != null)
            {
                // True only when the signal has an IsStableSpeed parameter that is a boolean true;
                // a missing parameter or any other value gives false.
                bool bResult = signal.GetParamValue("IsStableSpeed", null, out objValue);
                if (bResult)
                {
                    if (objValue is bool && (bool)objValue == true)
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }

        private bool GetSpeedList(Algorithm.Signal signal, out List<float> lstSpeed)
        {
            bool ret = false;
            lstSpeed = new List<float>();
            int maxSpeed = 0;
            object objValue;
            bool isMaxSpeed = false;
            bool isSpeedLevel = false;
            // Builds the speed list only when both the MaxSpeed and SpeedStep parameters exist; if
            // either is missing, returns false with an empty list.
            bool bResult = signal.GetParamValue("MaxSpeed", null, out objValue);
            if (bResult)
            {
                maxSpeed = ObdeVio.ExtFun.ToInt(objValue.ToString());
                isMaxSpeed = true;
            }

            int speedLevel = 0;

            bResult = signal.GetParamValue("SpeedStep", null, out objValue);
            if (bResult)
            {
                speedLevel = ObdeVio.ExtFun.ToInt(objValue.ToString());
                isSpeedLevel = true;
            }

            if (isMaxSpeed)
            {
                if (isSpeedLevel)
                {
                    lstSpeed = GetSpeedList(maxSpeed, speedLevel);
                    if (lstSpeed != null && lstSpeed.Count > 0)
                    {
                        ret = true;
                    }
                }
            }




            return ret;

        }

        /// <summary>
        /// Counts down from maxSpeed in steps of speedLevel while the result stays above 0, so 120
        /// and 30 give 120, 90, 60, 30. A step of 0 or less, or a step not smaller than maxSpeed,
        /// gives just maxSpeed.
        /// </summary>
        private List<float> GetSpeedList(int maxSpeed, int speedLevel)
        {
            List<float> lstSpeed = new List<float>();
            try
            {
                lstSpeed.Add(maxSpeed);



                while (speedLevel > 0 && maxSpeed - speedLevel > 0)
                {
                    lstSpeed.Add(maxSpeed - speedLevel);
                    maxSpeed -= speedLevel;
                }
            }
            catch
            {

            }
            return lstSpeed;
        }

        private void SetSpeed(Algorithm.Signal signal)
        {
            List<float> lstSpeed;
            bool bResult = GetSpeedList(signal, out lstSpeed);
            if (!bResult)
                return;
            // Speeds are pushed to StableView only when it reports a change; unlike the
            // base-change handler, this does not refresh the table.
            bool bIsNeedSet = m_StableView.IsNeedSet(lstSpeed);
            if (bIsNeedSet)
            {
                m_StableView.SetSpeed(lstSpeed);
            }
        }

        /// <summary>
        /// 增加信号通道
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="runSerial"></param>
        private void AddControler(Algorithm.Signal signal, string runSerial)
        {
            // Adds the table channel, hooks the signal's events and records its SignalInfo with
            // the run serial number; RemoveControler undoes all three.
            m_TableView.AddChannel(signal);
            AddSignalEvent(signal);
            lstSignalInfo.Add(new SignalInfo(signal) { RunSerialNumber = runSerial });
        }
        private void AddSignalEvent(Algorithm.Signal signal)
        {
            if (signal != null)
            {
                signal.EventBaseChanged += new EventHandler<SignalEventArgs>(signal_EventBaseChanged);
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }

        /// <summary>
        /// 移除信号通道
        /// </summary>
        /// <param name="signal"></param>
        private void RemoveControler(Algorithm.Signal signal)
        {
            if (signal == null)
                return;
            // The matching lstSignalInfo entry is found by serial number, and only the first match
            // is removed.
            m_TableView.RemoveChannel(signal);
            RemoveSignalEvent(signal);
            Algorithm.SignalInfo s = (from item in lstSignalInfo
                                      where item.SerialNumber == signal.GetSerialNumber()
                                      select item).FirstOrDefault();
            if (s != null)
                lstSignalInfo.Remove(s);

        }

        private void RemoveSignalEvent(Algorithm.Signal signal)
        {
            if (signal != null)
            {
                // A new delegate for the same method and target compares equal to the one added,
                // so this detaches the handler that AddSignalEvent attached.
                signal.EventBaseChanged -= new EventHandler<SignalEventArgs>(signal_EventBaseChanged);
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
            }
        }

        /// <summary>
        /// 初始化要显示数据
        /// </summary>
        private void InitUI()
        {
            m_TableView.InitUI();
        }

        /// <summary>
        /// Writes a SignalInfos element with the name, type, serial number and run serial number of
        /// each listed signal. It then writes a StableParam element with the digit count and
        /// current run serial number, and lets StableView add its own settings.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            //窗口数据信号名称 编号 序号
            XmlElement signalInfosNode = node.OwnerDocument.CreateElement(SignalInfos);
            XmlElement signalInfo;

            foreach (SignalInfo item in lstSignalInfo)
            {
                signalInfo = node.OwnerDocument.CreateElement(SignalInfo);
                ObdeVio.ExtFun.AddChild(signalInfo, SignalName, item.Name);
                ObdeVio.ExtFun.AddChild(signalInfo, SignalType, item.SignalType);
                ObdeVio.ExtFun.AddChild(signalInfo, SignalSerialNum, item.SerialNumber);
                ObdeVio.ExtFun.AddChild(signalInfo, RunSerialNum, item.RunSerialNumber);
                signalInfosNode.AppendChild(signalInfo);
            }

            node.AppendChild(signalInfosNode);

            XmlElement stableParm = node.OwnerDocument.CreateElement(StableParam);
            node.AppendChild(stableParm);

            ObdeVio.ExtFun.AddChild(stableParm, DigitalCount, digits);
            ObdeVio.ExtFun.AddChild(stableParm, CurrentSerialNum, m_CurrentRunSerialNum);

            if (m_StableView != null)
            {
                m_StableView.SaveLayOut(node);
            }


        }

        /// <summary>
        /// Clears the listed signals and resets the table, then re-adds each saved signal found
        /// through findSignal; only the first signal found sets the speed list. The digit count and
        /// current run serial number are read afterwards, then StableView loads its part. Any
        /// exception ends loading early and is swallowed, leaving later settings as they were; a
        /// null findSignal with saved entries is one such case.
        /// </summary>
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            //窗口数据信号名称 编号 序号
            lstSignalInfo.Clear();
            try
            {
                InitUI();

                XmlNode signalInfoNode = chatnode.SelectSingleNode(SignalInfos);

                if (signalInfoNode != null)
                {
                    XmlNodeList lstNodeList = signalInfoNode.SelectNodes(SignalInfo);

                    if (lstNodeList != null && lstNodeList.Count > 0)
                    {
                        bool IsSetSpeed = true;
                        for (int i = 0; i < lstNodeList.Count; i++)
                        {
                            XmlNode node = lstNodeList[i];
                            string name = "";
                            string serialNum = "";
                            string runSerailNum = "";
                            int signalType = 0;
                            ObdeVio.ExtFun.GetValue(node, SignalName, ref name);
                            ObdeVio.ExtFun.GetValue(node, SignalType, ref signalType);
                            ObdeVio.ExtFun.GetValue(node, SignalSerialNum, ref serialNum);
                            ObdeVio.ExtFun.GetValue(node, RunSerialNum, ref runSerailNum);


                            // The run speed signal is looked up for every saved entry, and a later
                            // entry's run replaces an earlier result whenever it has a speed
                            // signal.
                            SetRunSpeedSignal(runSerailNum);



                            Algorithm.Signal signal = findSignal.FindSignal(runSerailNum, signalType, serialNum);
                            if (signal != null)
                            {
                                if (IsSetSpeed)
                                {
                                    IsSetSpeed = false;
                                    SetSpeed(signal);
                                }
                              
                                AddControler(signal, runSerailNum);
                            }

                        }
                    }
                }

                XmlNode stableParmNode = chatnode.SelectSingleNode(StableParam);
                if (stableParmNode != null)
                {
                    ObdeVio.ExtFun.GetValue(stableParmNode, DigitalCount, ref digits);
                    ObdeVio.ExtFun.GetValue(stableParmNode, CurrentSerialNum, ref m_CurrentRunSerialNum);
                }


                if (m_StableView != null)
                {
                    m_StableView.LoadLayOut(chatnode);
                }
            }
            catch
            {

            }


        }

        #region 不实现的方法

        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }
        #endregion
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Resets the table to its default values before sampling; always returns true.
            if (m_TableView != null)
                m_TableView.SetDefautlValues();
            return true;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {

        }
        public override bool EndSample()
        {
            return base.EndSample();
        }
        /// <summary>
        /// Passes a clone of the current style to the parent StableControl, which clones it again
        /// for the table; the parent must be a StableControl.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            (m_Parent as StableControl).SetStyleParam(this.m_CurrentStyle.Clone());
        }
    }
}
