/*
 * A chart adapter that keeps a MainPanel's signals in step with commands from other views. It also
 * answers their queries, saves and restores the selected signals in the XML layout, and triggers
 * table refreshes. m_StaticStatusParam must be assigned before SetParam, because SetParam
 * subscribes to its AnalysisMTS events; CloseChat removes those handlers. The AnalysisMTS events
 * only set m_bRefreshChat, and RefreshChat consumes that flag and redraws the parent
 * StaticStatusControl through Invoke. Every add or remove path expands hybrid signals into their
 * source signals through GetAllSignal before MainPanel sees them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Display;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    class StaticStatusChat : Chat
    {
        /// <summary>
        /// 信号个数
        /// </summary>
        private const string SignalInfos = "SignalInfos";
        /// <summary>
        /// 信号
        /// </summary>
        private const string SignalInfo = "SignalInfo";
        /// <summary>
        /// 类型
        /// </summary>
        private const string SignalType = "SignalType";
        /// <summary>
        /// 序列号
        /// </summary>
        private const string SignalSerialNum = "SignalSerialNum";
        /// <summary>
        /// Name of the run serial number value in each saved SignalInfo entry. Together with
        /// SignalType and SignalSerialNum it forms the key that LoadLayOut passes to FindSignal.
        /// </summary>
        private const string RunSerialNum = "RunSerialNum";
        /// <summary>
        /// 参数设置
        /// </summary>
        private const string StaticStatusChatParam = "StaticStatusParam";

        /// <summary>
        /// Panel that holds the displayed signals; set by SetParam and used by every add, remove,
        /// query and layout path.
        /// </summary>
        private MainPanel m_MainPanel;
        /// <summary>
        /// 风格,放前面，避免被Load过程的赋值覆盖。
        /// </summary>
        public StaticStatusParam m_StaticStatusParam;
        /// <summary>
        /// Used only by SaveLayOut, to find the active run.
        /// </summary>
        private Common.IMainController m_MainController;

        /// <summary>
        /// UI绑定的控件
        /// </summary>
        private StaticStatusView m_staticStatusView;

        /// <summary>
        /// 刷新静态状态图
        /// </summary>
        private bool m_bRefreshChat = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public StaticStatusChat()
        {
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="MainPanel"></param>
        /// <param name="_MainController"></param>
        public void SetParam(MainPanel MainPanel, Common.IMainController _MainController, StaticStatusView staticStatusView)
        {
            m_MainController = _MainController;
            m_MainPanel = MainPanel;
            m_staticStatusView = staticStatusView;
            // Subscribes to m_StaticStatusParam.AnalysisMTS, so that field must already be set;
            // calling SetParam twice attaches the handlers twice.
            AddEvent();
        }

        /// <summary>
        /// 暴露mainpanel
        /// </summary>
        /// <returns></returns>
        public MainPanel GetMainPanel()
        {
            return this.m_MainPanel;
        }

        /// <summary>
        /// 接收cmd，只有外界在想本窗口发送cmd的时候会调用
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool result = false;

            // Only IDs 3 and 4 can return true; 170 and 7 act but report false, and any other ID
            // is ignored.
            int nCmdID = cmd.m_OperateID;
            switch (nCmdID)
            {
                case 3:	      //通道信息插入
                    {                        
                        // Both payload types are checked; if either check fails, the command is
                        // neither applied nor reported as handled.
                        if (cmd.m_wParam is Signal
                            && cmd.m_lParam is string)
                        {
                            result = true;
                            
                            Algorithm.Signal SignalInfo = cmd.m_wParam as Algorithm.Signal;
                            AddControler(SignalInfo);
                        }
                        break;
                    }
                case 4:	      //通道信息删除
                    {
                        if (cmd.m_wParam is Signal)
                        {                            
                            result = true;
                            Algorithm.Signal SignalInfo = cmd.m_wParam as Algorithm.Signal;
                            RemoveControler(SignalInfo);
                        }
                        break;
                    }
                case 170:
                    {
                        // Removes the panel's current selection of signals; see
                        // RemoveAllControler.
                        RemoveAllControler();
                        break;
                    }
                case 7:
                    {
                        // Unlike 3 and 4, these payloads are not type-checked: m_lParam must be a
                        // bool and m_wParam a Dictionary<Signal, string>. Only the dictionary keys
                        // are used.
                        bool IsInsert = (bool)cmd.m_lParam;
                        Dictionary<Signal, string> SignalInfos = cmd.m_wParam as Dictionary<Signal, string>;

                        if (IsInsert)
                        {
                            AddMultiControler(SignalInfos.Keys.ToList());
                        }
                        else
                        {
                            RemoveMultiControler(SignalInfos.Keys.ToList());
                        }
                    }
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// 外界查询窗口的信息
        /// </summary>
        /// <param name="querycmd"></param>
        /// <returns></returns>
        public override bool Query(QueryCommand querycmd)
        {
            bool bHandled = false;
            switch (querycmd.m_OperateID)
            {
                case (int)QueryStaticCmd.GetShowSignalInfos:	      //waveForm视图发送的查询命令
                    {                        
                        // Builds one SignalInfo per selected signal, filling both serial fields
                        // from the signal's own serial number.
                        List<Algorithm.SignalInfo> sis = new List<SignalInfo>();
                        List<Algorithm.Signal> selectSignals = m_MainPanel.GetSelectSignal();
                        selectSignals.ForEach(F => sis.Add(new SignalInfo(null) { SerialNumber = F.GetSerialNumber(),RunSerialNumber = F.GetSerialNumber() }));
                        querycmd.m_wParam = sis;
                        bHandled = true;
                        break;
                    }
                case (int)QueryStaticCmd.GetCollectRange:
                    // Hands back the parameter object but leaves bHandled false, so the method
                    // still returns false for this query.
                    querycmd.m_wParam = m_StaticStatusParam;
                    break;
                case (int)QueryStaticCmd.GetOnlineStatus:
                    // Always reports online, and this query counts as handled.
                    querycmd.m_wParam = true;
                    bHandled = true;
                    break;
                default:
                    break;
            }

            return bHandled;
        }

        /// <summary>
        /// 获取所有信号
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <returns></returns>
        private List<Signal> GetAllSignal(List<Signal> lstSignal)
        {
            List<Signal> allSignal = new List<Signal>();
            foreach (Signal signal in lstSignal)
            {
                // Hybrid signals are replaced by their source signals, each source added only
                // once; other signals are appended as they are. Example: [H with sources A and B,
                // C, H2 with sources B and D] gives [A, B, C, D].
                if (signal.GetSignalType() == (int)Algorithm.SignalType.Hybird)
                {
                    List<Signal> sources = signal.GetDesSignals();
                    foreach (Signal source in sources)
                    {
                        if (!allSignal.Contains(source))
                        {
                            allSignal.Add(source);
                        }
                    }
                }
                else
                {
                    allSignal.Add(signal);
                }
            }

            return allSignal;
        }

        /// <summary>
        /// 添加通道到界面
        /// </summary>
        /// <param name="signal"></param>
        private void AddControler(Signal signal)
        {
            if (signal == null)
            {
                return;
            }

            // Wraps the single signal so hybrids expand the same way as in batch adds. An empty
            // expansion, such as a hybrid with no sources, skips the panel call.
            List<Signal> lstSignal = GetAllSignal(new List<Signal>() { signal });

            // Without a panel or a parent control the signal is silently dropped.
            if (m_MainPanel != null && m_Parent != null && lstSignal.Count > 0)
            {
                m_MainPanel.AddSignal(lstSignal);
            }
        }

        /// <summary>
        /// 删除界面对应的采集通道
        /// </summary>
        /// <param name="signal"></param>
        private void RemoveControler(Signal signal)
        {
            if (signal == null)
            {
                return;
            }

            List<Signal> lstSignal = GetAllSignal(new List<Signal>() { signal });

            if (m_MainPanel != null && m_Parent != null && lstSignal.Count > 0)
            {
                m_MainPanel.RemoveSignal(lstSignal);
            }
        }

        /// <summary>
        /// 添加采集通道
        /// </summary>
        /// <param name="lstSignal"></param>
        private void AddMultiControler(List<Signal> lstSignal)
        {
            // A null or empty list returns before expansion, so MainPanel is never called with an
            // empty list from here.
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            List<Signal> newSignal = GetAllSignal(lstSignal);

            if (m_MainPanel != null && m_Parent != null && newSignal.Count > 0)
            {
                m_MainPanel.AddSignal(newSignal);
            }
        }

        /// <summary>
        /// 删除采集通道
        /// </summary>
        /// <param name="lstSignal"></param>
        private void RemoveMultiControler(List<Signal> lstSignal)
        {
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            List<Signal> newSignal = GetAllSignal(lstSignal);
            // Same guard as the add path: no panel or no parent means nothing is removed.
            if (m_MainPanel != null && m_Parent != null && newSignal.Count > 0)
            {
                m_MainPanel.RemoveSignal(newSignal);
            }
        }

        /// <summary>
        /// 移除所有的采集通道
        /// </summary>
        private void RemoveAllControler()
        {
            // Runs before the selection is read; the selection returned by GetSelectSignal is then
            // removed as one batch, with hybrids expanded.
            m_MainPanel.SetLastSelectSignal();
            RemoveMultiControler(m_MainPanel.GetSelectSignal());
        }
        
        #region 游标配置操作

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="node"></param>
        /// <param name="replaceInfo"></param>
        /// <param name="bSaveData"></param>
        /// <param name="bWordSave">当前是否是保存Word</param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // The parameter block is written first and always, even when no run is active.
            XmlElement laneParam = node.OwnerDocument.CreateElement(StaticStatusChatParam);
            m_StaticStatusParam.SaveLayOut(laneParam);
            node.AppendChild(laneParam);

            // With no active run the SignalInfos element is left out entirely, so LoadLayOut will
            // add no signals from this layout.
            if (m_MainController.GetIProject().GetActiveIRun() == null)
            {
                return;
            }

            XmlElement SignalInfosNode = node.OwnerDocument.CreateElement(SignalInfos);

            // All entries share the active run's serial number.
            string runSerialNum = m_MainController.GetIProject().GetActiveIRun().GetRunSerialNumber();
            List<Signal> channels = m_MainPanel.GetSelectSignal();
            foreach (Signal Signal in channels)
            {
                XmlElement SignalInfoNode = node.OwnerDocument.CreateElement(SignalInfo);
                
                ObdeVio.ExtFun.AddChild(SignalInfoNode, SignalType, Signal.GetSignalType());
                
                // When AssicateSignal is set, its serial number is stored instead of the signal's
                // own, so the saved key names the associated signal.
                if (Signal.AssicateSignal == null)
                {
                    ObdeVio.ExtFun.AddChild(SignalInfoNode, SignalSerialNum, Signal.GetSerialNumber());
                }
                else
                {
                    ObdeVio.ExtFun.AddChild(SignalInfoNode, SignalSerialNum, Signal.AssicateSignal.GetSerialNumber());
                }

                ObdeVio.ExtFun.AddChild(SignalInfoNode, RunSerialNum, runSerialNum);
                SignalInfosNode.AppendChild(SignalInfoNode);
            }
            node.AppendChild(SignalInfosNode);
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        /// <param name="node"></param>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            XmlNode staticStatusChatParam = node.SelectSingleNode(StaticStatusChatParam);
            if (staticStatusChatParam != null)
            {
                // Loads into the existing parameter object; a missing element leaves the current
                // parameters unchanged.
                m_StaticStatusParam.LoadLayOut(staticStatusChatParam);
            }

            XmlNode SignalInfosNode = node.SelectSingleNode(SignalInfos);
            if (SignalInfosNode != null)
            {
                List<Signal> channels = new List<Signal>();

                XmlNodeList SignalList = SignalInfosNode.SelectNodes(SignalInfo);
                if (SignalList != null && SignalList.Count > 0)
                {
                    for (int i = 0; i < SignalList.Count; i++)
                    {
                        XmlNode SignalNode = SignalList[i];

                        string serialNum = "";
                        string runSerialNum = "";
                        int signalType = 0;

                        ObdeVio.ExtFun.GetValue(SignalNode, SignalType, ref signalType);
                        ObdeVio.ExtFun.GetValue(SignalNode, SignalSerialNum, ref serialNum);
                        ObdeVio.ExtFun.GetValue(SignalNode, RunSerialNum, ref runSerialNum);

                        // 采集驱动
                        Signal newSignal = findsignal.FindSignal(runSerialNum, signalType, serialNum);
                        // Entries that FindSignal cannot resolve are skipped, so the rest still
                        // load. findsignal must be non-null whenever any entries exist, since it
                        // is called without a check.
                        if (newSignal != null)
                        {
                            channels.Add(newSignal);
                        }
                    }
                }

                // All resolved signals are added in one batch, with hybrids expanded, on top of
                // whatever the panel already shows.
                AddMultiControler(channels);
            }

            // Runs whether or not a SignalInfos element was found, so the panel is reset and laid
            // out again on every load.
            m_MainPanel.ResetMTSChannel();
            // 重新布局
            m_MainPanel.RefreshUI();
        }

        /// <summary>
        /// 绘制所有有效线条
        /// </summary>
        /// <param name="graph"></param>
        public override void DrawAllLine(Graphics graph)
        {
            // 需要对工程文件进行SaveLayOut，但Chart不需要画图；
            // 停止对Chart的画图；
        }

        /// <summary>
        /// 其他视图同步发生的cmd
        /// </summary>
        /// <param name="cmd"></param>
        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        /// <summary>
        /// 保存在word中的数据
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool SaveWordData(string strPath)
        {
            // Always reports failure; no Word data is written.
            return false;
        }

        /// <summary>
        /// 从word器件中加载数据
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool LoadWordData(string strPath)
        {
            // Always reports failure; nothing is read from the path.
            return false;
        }

        /// <summary>
        /// 左键按下响应
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            // The mouse and key handlers in this class all return false, except MouseMove.
            return false;
        }

        /// <summary>
        /// 右键按下响应
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 右键弹起响应
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 左键双击响应
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            // The only input handler here that returns true.
            return true;
        }


        /// <summary>
        /// 鼠标中间滚动
        /// </summary>
        /// <param name="detal"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 响应左键弹起
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 处理键盘按下操作
        /// </summary>
        /// <param name="key"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {                    
            return false;
        }

        /// <summary>
        /// 键盘弹起操作
        /// </summary>
        /// <param name="key"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
           return false;
        }

        /// <summary>
        /// 重新计算，离线处理完毕后处理的函数
        /// </summary>
        /// <param name="ListRunNumber"></param>
        public override void EndReCal(List<string> ListRunNumber)
        {
            base.EndReCal(ListRunNumber);
        }

        /// <summary>
        /// 重新设置风格参数到界面上
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();

            // The base call runs first, then the parent StaticStatusControl receives
            // m_CurrentStyle; with no parent, only the base call has any effect.
            if (this.m_Parent != null)
            {
                (this.m_Parent as StaticStatusControl).SetSytleParam(m_CurrentStyle);
            }
        }

        /// <summary>
        /// 设置风格
        /// </summary>
        /// <param name="param"></param>
        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);

            // Passes the new style to the parent after the base call, using the argument rather
            // than m_CurrentStyle.
            if (this.m_Parent != null)
            {
                (this.m_Parent as StaticStatusControl).SetSytleParam(param);
            }
        }

        /// <summary>
        /// 关闭图表窗口的时候做的处理
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            // Unsubscribes from AnalysisMTS, balancing the subscription made in SetParam.
            RemoveEvent();
        }
        #endregion

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            m_StaticStatusParam.AnalysisMTS.EventDataChanged += AnalysisMTS_EventDataChanged;
            m_StaticStatusParam.AnalysisMTS.EventRealDataChanged += AnalysisMTS_EventRealDataChanged;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            m_StaticStatusParam.AnalysisMTS.EventDataChanged -= AnalysisMTS_EventDataChanged;
            m_StaticStatusParam.AnalysisMTS.EventRealDataChanged -= AnalysisMTS_EventRealDataChanged;
        }

        /// <summary>
        /// 实时数据回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AnalysisMTS_EventRealDataChanged(object sender, EventArgs e)
        {
            // Every real-time notification marks the chart dirty; the redraw itself waits for
            // RefreshChat.
            SetProcess();
        }

        /// <summary>
        /// 历史数据回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AnalysisMTS_EventDataChanged(object sender, MTSDataChangedEventArgs e)
        {
            // Historical notifications that carry no records are ignored.
            if (e.m_Count > 0)
            {
                SetProcess();
            }
        }

        /// <summary>
        /// 标识为刷新数据
        /// </summary>
        private void SetProcess()
        {
            // Only sets a flag, so any number of events between two RefreshChat calls cause a
            // single redraw.
            m_bRefreshChat = true;
        }

        /// <summary>
        /// 刷新图表
        /// </summary>
        public override void RefreshChat()
        {
            // Checked on every call, before the dirty flag, so the sample status is reset even
            // when no data arrived.
            if (m_staticStatusView != null
                && m_StaticStatusParam.AnalysisMTS.GetTrigCondition().m_CollectDataMode == 2
                )
            {
                // 做单采样的时候清空
                m_staticStatusView.ResetSampleStatus();
            }

            if (m_bRefreshChat == false)
            {
                return;
            }

            try
            {
                // Skips the redraw when the parent is missing or disposed, or when the chart is
                // deleted or marked as an analysis chart. The flag is still cleared below, so that
                // pending refresh is dropped.
                if (m_Parent != null
                    && m_Parent.IsDisposed == false
                    && m_bDelete == false
                    && m_isAnalysisChat == false)
                {
                    // Invoke blocks until the parent's UI thread has refreshed the table, so
                    // RefreshChat returns only after the table is updated.
                    m_Parent.Invoke(new Action(() =>
                                          {
                                              (m_Parent as StaticStatusControl).RefreshTableValue();
                                          }
                                       )
                              );
                }
            }
            catch (Exception)
            {

            }

            // Cleared even after an exception, because the catch swallows it, so a failed refresh
            // waits for the next data event.
            m_bRefreshChat = false;
        }
    }
}
