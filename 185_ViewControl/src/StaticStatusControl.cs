/*
 * Shows the static-status view inside a chart control. The control creates a MainPanel as its
 * content, shares one StaticStatusParam between the panel, the view and the chat, and decides
 * which signals become lines. Init only hands out parameters once SetMTSAnalysis has found the MTS
 * analysis, in the active run in analysis mode or in the online analysis manager otherwise. The
 * YBH display type allows only strain-flower signals and every other type only time signals;
 * IsDisplayOnTreeControl, AddLastSelectSignal, FilterSignal and AddAllSignal repeat this rule. On
 * a display-type or active-run change, all lines are deleted and the previous selection is matched
 * by channel identity against the current source, falling back to every supported signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using Display;

namespace ViewControl
{
    public enum DisplayDataType
    {
        TimeData,
        /// <summary>
        /// RealData takes TimeData's value, so both names equal 0, YLData is 1 and YBH is 2.
        /// </summary>
        RealData = TimeData,
        YLData,
        YBH
    }

    public enum RefreshType
    {
        All,
        MTSChannel,
        TimeChannel
    }

    public class StaticStatusControl : WpfControl
    {
        #region 字段

        private MainPanel m_MainPanel;
        private StaticStatusView m_StaticStatusView;
        private StaticStatusParam m_StaticStatusParam;
        /// <summary>
        /// The first single-signal ChangeSelectLine call only clears this flag and is ignored;
        /// later calls go to DelOrAndLine.
        /// </summary>
        private bool m_bFirstAddLine = true;
        #endregion

        public StaticStatusControl()
        {
            m_CanResetCursor = false;
            // The panel gets a back-reference to this control, and it becomes the control's whole
            // content.
            m_MainPanel = new MainPanel {StaticStatusControl = this};
            Content = m_MainPanel;
            // Wheel events go straight to the panel's own handler.
            MouseWheel += StaticStatusControl_MouseWheel;
        }

        void StaticStatusControl_MouseWheel(object sender, MouseEventArgs e)
        {
            m_MainPanel.CustomMouseWheel(sender,e);
        }

        public void Init(StaticStatusView staticStatusView)
        {
            // The param object is created and given to the view first, so that SetMTSAnalysis
            // below fills the same instance the view already holds.
            m_StaticStatusParam = new StaticStatusParam(m_IsAnalysis);
            staticStatusView.StaticStatusParam = m_StaticStatusParam;
            m_StaticStatusView = staticStatusView;
            m_StaticStatusView.DisplayTypeChanged += m_LoadExpritmentView_DisplayTypeChanged;
            ILookupSignal run = null;
            if (m_IsAnalysis)
                run = m_Project.GetActiveIRun();
            else
                run = m_OnlineSignalQuery;
            // Without an MTS analysis the method returns before the chat, panel or view receive
            // any parameters.
            if (!SetMTSAnalysis())
                return;
            // The view is told sampling is active only when the controller samples and the sample
            // is not a scope sample.
            bool bSampling = false;
            if(m_MainController != null && m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                bSampling = true;
            }
            Chat chat = GetChat();
            // Only a StaticStatusChat gets the shared param, panel, controller and view.
            if(chat is StaticStatusChat)
            {
                (chat as StaticStatusChat).m_StaticStatusParam = m_StaticStatusParam;
                (chat as StaticStatusChat).SetParam(m_MainPanel, m_MainController, staticStatusView);
            }
            m_MainPanel.SetParam(run, m_MainController, m_StaticStatusParam, m_IsAnalysis);
            m_MainPanel.RefreshUI(true);
            staticStatusView.SetParam(m_MainPanel, m_MainController, run, m_IsAnalysis, bSampling);

        }

        /// <summary>
        /// Looks up the analysis by a fixed GUID. Analysis mode reads it from the active run;
        /// online mode reads it from the controller's online analysis manager. It returns false
        /// when analysis mode has no active run, or when nothing is found or the result is not an
        /// AnalysisMTS; in those cases the param is left unchanged. On success the param receives
        /// the analysis and rebuilds its sample status list from the trigger condition.
        /// </summary>
        private bool SetMTSAnalysis()
        {
            bool bResult = false;
            AnalysisMTS analysisMTS ;
            if (m_IsAnalysis)
            {
                if (m_Project.GetActiveIRun() == null)
                    return bResult;
                analysisMTS = m_Project.GetActiveIRun().GetAnalysis("BE2BAE12-A7F0-4F71-909D-64003DD06C92") as AnalysisMTS;
            }
            else
                analysisMTS =
                    m_MainController.GetOnlineAnalysisTime().m_AnalysisManage.FindAnalysis(
                        "BE2BAE12-A7F0-4F71-909D-64003DD06C92") as AnalysisMTS;

            if (analysisMTS != null)
            {
                m_StaticStatusParam.AnalysisMTS = analysisMTS;
                m_StaticStatusParam.ResetSampleStatusList(analysisMTS.GetTrigCondition().m_lstSampleStatus);
                bResult = true;
            }
            return bResult;
        }

        void m_LoadExpritmentView_DisplayTypeChanged()
        {
            // Lines are rebuilt only when a chat and a signal query exist. All lines are deleted
            // first so that lines of the old type do not remain.
            if (m_Chat != null && m_SignalQuery != null)
            {
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_DEL_ALLLINE, null, null);
                
                if (!AddLastSelectSignal())
                {
                    AddAllSignal();
                }
              
            }
        }

        public void FireSignalChanged()
        {
            FireSelectSignalChanged();
        }

        public void SetSytleParam(StyleParamter styleParamter)
        {
            m_MainPanel.SetStyleParamter(styleParamter);
        }
        
        public override void ChangeSelectLine(List<SignalInfo> lstSignalInfo, bool bAdd)
        {
            MultiSelectLine(lstSignalInfo, bAdd);
        }

        public override void ChangeSelectLine(SignalInfo signalInfo)
        {
            // The first call after construction is swallowed.
            if(m_bFirstAddLine)
            {
                m_bFirstAddLine = false;
                return;
            }
            DelOrAndLine(signalInfo);
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool bIsPrepareSamp = base.PrepareSample(sampleinfo);
            bool bIsSampling = false;
            // The view's flag is true only when sampling with data saved.
            if (sampleinfo.m_IsSampling && sampleinfo.m_IsSaveData)
            {
                bIsSampling = true;
            }
            // The base channel index is refreshed and data cleared on every prepare. Only a new
            // saved, not-kept sample also re-prepares the panel and calls ChangeSelectLine(0).
            m_MainPanel.RefreshBaseChannelIdx();
            m_MainPanel.ClearData();
            if (sampleinfo.m_IsSaveData && !sampleinfo.m_IsKeepSample)
            {
 
                m_MainPanel.PrepareSample();
                m_MainPanel.ChangeSelectLine(0);
            }
            m_StaticStatusView.StartSample(bIsSampling);

            return bIsPrepareSamp;
        }

        public override bool EndSample()
        {
            // The base result is returned unchanged after the view is told to stop.
            bool bIsEndSample = base.EndSample();
            m_StaticStatusView.StopSample();
            return bIsEndSample;
        }

        public void RefreshTableValue()
        {
            if(m_MainPanel != null)
                m_MainPanel.RefreshTableValue();
        }

        public override bool IsDisplayOnTreeControl(SignalInfo info)
        {
            ILookupSignal run = null;
            // A signal must belong to the displayed source. In analysis mode its run serial number
            // must match the active run. Online it must equal the literal "OnLineRunSerialNumber",
            // the same value GetUseRunInfo returns.
            if (m_IsAnalysis)
            {
                var activeIRun = m_Project.GetActiveIRun();
                if (activeIRun == null || activeIRun.GetRunSerialNumber() != info.RunSerialNumber)
                    return false;
                run = activeIRun;
            }
            else
            {
                if (info.RunSerialNumber != "OnLineRunSerialNumber")
                    return false;
                run = m_OnlineSignalQuery;
            }
            if (run == null)
                return false;
            // Type filter example: with YBH displayed, a time signal returns false; with TimeData
            // displayed, a strain-flower signal returns false.
            if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YBH)
            {
                if (info.SignalType != SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER)
                    return false;
            }
            else
            {
                if (info.SignalType != SIGNAL_TYPE.SIGNAL_TYPE_TIME)
                {
                    return false;
                }
            }
            return true;
        }
        public override void InitControl(bool bLoadLayOut)
        {
            base.InitControl(bLoadLayOut);
            ILookupSignal run = null;
            if (m_IsAnalysis)
                run = m_Project.GetActiveIRun();
            else
                run = m_OnlineSignalQuery;
            // When bLoadLayOut is false, the panel restores its own saved layout and re-adds the
            // saved signals, or every supported signal if none were saved.
            if(!bLoadLayOut)
            {
                m_MainPanel.LoadLayOut(run);
                m_MainPanel.RefreshUI(true);
                m_MainPanel.ResetMTSChannel();
                List<Signal> lstLyoutSignal = m_MainPanel.GetSelectSignal();
                if (lstLyoutSignal == null || lstLyoutSignal.Count == 0)
                    AddAllSignal();
                else
                {
                    Dictionary<Signal, string> lstLayoutSignalInfo = GetSignalInfo(lstLyoutSignal);
                    ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_PROCESS_MORELINE, lstLayoutSignalInfo, true);
                }
            }
            // Only analysis mode follows active-run changes; CloseChat removes this handler again.
            if (m_IsAnalysis)
            {
                m_Project.ActiveRunChanged += m_Project_ActiveRunChanged;
            }
        }

        public override void CloseChat()
        {
            // The layout is saved before the panel is disposed, so the next InitControl can
            // restore it.
            m_StaticStatusView.DisplayTypeChanged -= m_LoadExpritmentView_DisplayTypeChanged;
            if(m_MainPanel != null)
            {
                m_MainPanel.SaveLayOut();
                m_MainPanel.Dispose();
            }
            if (m_Project != null)
            {
                m_Project.ActiveRunChanged -= m_Project_ActiveRunChanged;
            }
            base.CloseChat();
           
        }
        void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            // If the new run has no MTS analysis, nothing is reset and the old lines stay.
            if(!SetMTSAnalysis())
                return;
           

            m_StaticStatusView.ResetParam();
            // Lines are cleared and rebuilt for the new run, then base values are reset. The first
            // context menu item is unchecked to match, and the panel refreshes without a full
            // rebuild (false).
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_DEL_ALLLINE, null, null);
            if (!AddLastSelectSignal())
            {
                AddAllSignal();
            }
            
            m_StaticStatusParam.ResetBaseValue();
            if(m_ViewPopMenu.Items.Count > 0)
            {
                var menuItem = m_ViewPopMenu.Items[0] as ToolStripMenuItem;
                menuItem.Checked = false;
            }
            m_MainPanel.RefreshBaseChannelIdx();
            m_MainPanel.RefreshUI(false);
        }
        #region 事件传递
        /// <summary>
        /// 键盘事件传递到子控件后可以调用当前方法，使整个空间响应键盘事件
        /// </summary>
        /// <param name="args"></param>
        public void FireKeyDownEvent(KeyEventArgs args)
        {
            ProcessDialogKey(args.KeyData);
        }

        /// <summary>
        /// The mouse methods work like FireKeyDownEvent. Child controls pass mouse events to the
        /// base handlers so the whole control reacts.
        /// </summary>
        public void FireMouseDownEvent(MouseEventArgs args)
        {
            OnMouseDown(args);
        }

        public void FireMouseMoveEvent(MouseEventArgs args)
        {
            BaseControl_MouseMove(this, args);
        }

        public void FireMouseUpEvent(MouseEventArgs args)
        {
            this.BaseControl_MouseUp(this, args);
        }
        #endregion

        #region 添加信号方法
        /// <summary>
        /// 自动添加上次选中的信号
        /// </summary>
        /// <returns>如果没有可添加的上次选中信号，则返回false</returns>
        private bool AddLastSelectSignal()
        {
            // The filter keeps strain-flower signals under YBH and removes only strain-flower
            // signals otherwise. Other non-time types are dropped later by FilterSignal, which
            // matches only against supported signals.
            List<Signal> lstLastSelectSignal = m_MainPanel.GetLastSelectSignal();
                if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YBH)
                {
                    lstLastSelectSignal.RemoveAll(F => F.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER);
                }
                else
                {
                    lstLastSelectSignal.RemoveAll(F => F.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER);
                }

            if (lstLastSelectSignal.Count == 0)
              return false;
            // Signals from the old run are turned into channel keys and mapped back to the current
            // source's signals. If none match, false lets the caller add all signals instead.
            Dictionary<Chn_StoreInfo, Signal> lstLastChnStoreInfo = GetChnStoreInfo(lstLastSelectSignal);
            Dictionary<Signal, string> lstLastSignalInfo = FilterSignal( lstLastChnStoreInfo);
            if(lstLastSignalInfo.Count == 0)
            {
                return false;
            }
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_PROCESS_MORELINE, lstLastSignalInfo, true);
            FireSelectSignalChanged();
            return true;
        }

        /// <summary>
        /// 获取信号的相应通道信息
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <returns></returns>
        private Dictionary<Chn_StoreInfo, Signal> GetChnStoreInfo(List<Signal> lstSignal)
        {
            Dictionary<Chn_StoreInfo, Signal> dicLastChnStoreInfo = new Dictionary<Chn_StoreInfo, Signal>();
            Chn_StoreInfo info;
            foreach (Signal signal in lstSignal)
            {
                // Each key is built from group channel, machine, machine channel, data index and
                // type. For strain-flower signals the data index is the YBHDataIndex parameter,
                // which must be a boxed int for the unboxing cast. A signal whose key is already
                // present is skipped, so the first one wins.
                info = new Chn_StoreInfo();
                if(signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER)
                {
                    info.m_GroupChannelID = signal.GetAttri().m_nChannelGroupID;
                    info.m_MachineID = signal.GetAttri().m_MachineID;
                    info.m_MacChnID = signal.GetAttri().m_MacChnID;
                    object YBHDataIndex;
                    signal.GetParamValue("YBHDataIndex", null, out YBHDataIndex);
                    info.m_DataIndex = (ushort)(int)YBHDataIndex;
                    info.m_SignalType = (ushort)signal.GetSignalType();
                }
                else
                {
                    info.m_GroupChannelID = signal.GetAttri().m_nChannelGroupID;
                    info.m_MachineID = signal.GetAttri().m_MachineID;
                    info.m_MacChnID = signal.GetAttri().m_MacChnID;
                    info.m_DataIndex = (ushort)signal.GetDataIndex();
                    info.m_SignalType = (ushort)signal.GetSignalType();
                }                
                if (!dicLastChnStoreInfo.Keys.Contains(info))
                {
                    dicLastChnStoreInfo.Add(info, signal);
                }
            }
            return dicLastChnStoreInfo;
        }


        /// <summary>
        /// 根据相应通道信息，过滤出上次使用的信号，保证了信号与上次使用的一样，信号的来源更改为新的运行实例而已
        /// </summary>
        /// <param name="lstLastChnStoreInfo"></param>
        /// <returns></returns>
        private Dictionary<Signal, string> FilterSignal(Dictionary<Chn_StoreInfo, Signal> lstLastChnStoreInfo)
        {
            // Channel keys are built for every supported signal of the current source, and each
            // remembered key is looked up among them. A hit yields the current source's Signal,
            // paired with that signal's own serial number. Example: a remembered key (group 1,
            // machine 2, channel 3, index 0, time) survives only if the current run has a time
            // signal with those same five fields.
            List<int> lstSupportSignal = new List<int>();
            if (m_StaticStatusParam.m_DisplayDataType != DisplayDataType.YBH)
            {
                lstSupportSignal.Add(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            }
            else
            {
                lstSupportSignal.Add(SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER);
            }

            Dictionary<Signal, string> lstLastSignalInfo = new Dictionary<Signal, string>();
            Dictionary<Signal, string> lstAllSignal = GetSupportSignalInfo(lstSupportSignal);
            Dictionary<Chn_StoreInfo, Signal> dicAllChnStoreInfo = GetChnStoreInfo(lstAllSignal.Keys.ToList());
            Signal tempSignal;
            foreach (Chn_StoreInfo lastChnStoreInfo in lstLastChnStoreInfo.Keys.ToList())
            {
                if(dicAllChnStoreInfo.TryGetValue(lastChnStoreInfo ,out tempSignal))
                {
                    lstLastSignalInfo.Add(tempSignal, tempSignal.GetSerialNumber());
                }
            }
            return lstLastSignalInfo;
        }
        /// <summary>
        /// 添加所有信号
        /// </summary>
        public void AddAllSignal()
        {
            // Unlike AddLastSelectSignal, this adds every signal of the supported type, with no
            // matching against earlier selections.
            List<int> lstSupportSignal = new List<int>();
            if (m_StaticStatusParam.m_DisplayDataType != DisplayDataType.YBH)
            {
                lstSupportSignal.Add(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            }
            else
            {
                lstSupportSignal.Add(SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER);
            }
            Dictionary<Signal, string> lstSignalInfo = GetSupportSignalInfo(lstSupportSignal);
            ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_PROCESS_MORELINE, lstSignalInfo, true);
            FireSignalChanged();
        }
        /// <summary>
        /// 获取信号信息，根据lstsupportSignalID信号类型列表进行筛选，当前仅支持original与分析两种类型
        /// </summary>
        /// <param name="lstsupportSignalID"></param>
        /// <returns></returns>
        public Dictionary<Signal, string> GetSupportSignalInfo(List<int> lstsupportSignalID)
        {
            // Online mode queries the online signal source and analysis mode the project's active
            // run, with the same type list and flags. Under YBH the result is reordered before
            // each signal is paired with the run serial number.
            List<Signal> lstSignal = new List<Signal>();
            if (!m_IsAnalysis)
            {
                m_OnlineSignalQuery.FindSignal(lstsupportSignalID, ref lstSignal, true, false);
            }
            else
            {
                m_Project.FindActiveRunSignal(lstsupportSignalID, ref lstSignal, true, false);
            }
            if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YBH)
            {
                SortYBHSignal(ref lstSignal);
            }
            Dictionary<Signal, string> lstSignalInfo = GetSignalInfo(lstSignal);
            return lstSignalInfo;
        }

        private void SortYBHSignal(ref List<Signal> lstSignal)
        {
            if (lstSignal.Count == 0)
                return;
            IAnalysisManage iAnalysisManage = null;
            IRun iRun;
            if (m_IsAnalysis)
            {
                iRun = m_MainController.GetIProject().GetActiveIRun();
                if (iRun != null)
                {
                    iAnalysisManage = iRun.GetAnalysisManage();
                }
            }
            else
            {
                iAnalysisManage = m_MainController.GetOnlineAnalysisTime().m_AnalysisManage;
            }
            // Algorithms are gathered from every group named "YBH" in every analysis, in analysis
            // and group order.
            List<DHAlgorithm> ybhAlgorithm = new List<DHAlgorithm>();
            if (iAnalysisManage != null)
            {
                var analysisInfo = iAnalysisManage.GetAnalysisInfo();
                for (var i = 0; i < analysisInfo.Count; i++)
                {
                    var analysis = iAnalysisManage.GetAnalysisByCreate(analysisInfo[i].MethodType);
                    for (var j = 0; j < analysis.Groups.Count; j++)
                    {
                        if (analysis.Groups[j].GroupName == "YBH")
                        {
                            foreach (var pair in analysis.Groups[j].Algorithms)
                            {
                                ybhAlgorithm.Add(pair);
                            }
                        }
                    }
                }
            }
            // With no YBH algorithm the list keeps its original order.
            if (ybhAlgorithm.Count == 0)
                return;
            // The list is rebuilt in algorithm order. For each algorithm, the original signals
            // found in its destination signals are appended in their original order. Example:
            // [s1,s2,s3] with A producing s3 and B producing s1 gives [s3,s1]. s2 is dropped, and
            // a signal produced by two algorithms is added twice.
            List<Signal> lstCopySignal = new List<Signal>();
            lstSignal.ForEach(F=>lstCopySignal.Add(F));
            lstSignal.Clear();
            foreach (DHAlgorithm dhAlgorithm in ybhAlgorithm)
            {
                foreach (var signal in lstCopySignal)
                {
                    if (dhAlgorithm.DesSignals.Contains(signal))
                    {
                        lstSignal.Add(signal);
                    }
                }
            }
        }

        private Dictionary<Signal, string> GetSignalInfo(List<Signal> lstSignal)
        {
            string serialNumber, runName;
            // Every signal is paired with the same run serial number. A repeated signal just
            // overwrites its entry with that value, so repeats from SortYBHSignal collapse to one
            // entry.
            GetUseRunInfo(out serialNumber, out runName);
            Dictionary<Signal, string> lstSigInfo = new Dictionary<Signal, string>();
            for (int i = 0; i < lstSignal.Count; i++)
            {
                if (lstSigInfo.ContainsKey(lstSignal[i]))
                {
                    lstSigInfo[lstSignal[i]] = serialNumber;
                }
                else
                {
                    lstSigInfo.Add(lstSignal[i], serialNumber);
                }
            }
            return lstSigInfo;
        }

        public void GetUseRunInfo(out string strSerialNumber, out string strRunName)
        {
            // Online mode returns the fixed serial literal and an empty name. Analysis mode reads
            // the active run's info.
            if (!m_IsAnalysis)
            {
                strRunName = "";
                strSerialNumber = "OnLineRunSerialNumber";
                return;
            }
            RunInfo runInfo = m_Project.GetActiveRunInfo();
            strRunName = runInfo.Name;
            strSerialNumber = runInfo.RunSerialNumber;
        }
        #endregion
        protected override void InitPopMenu()
        {
            // A fresh menu is assigned before base.InitPopMenu, so the base fills this new menu.
            // An item wired to SetBaseValue is appended only in analysis mode.
            base.m_ViewPopMenu = new ContextMenuStrip();
            base.InitPopMenu();
            if(m_IsAnalysis)
            {
                ToolStripMenuItem itemSetBaseValue = new ToolStripMenuItem(ObdeVio.MultiLanguage.GetText(50881));
                itemSetBaseValue.Click += new EventHandler(SetBaseValue);
                m_ViewPopMenu.Items.Add(itemSetBaseValue);
            }
        }

        protected void SetBaseValue(object sender, EventArgs e)
        {
            ToolStripMenuItem itemSetBaseValue = sender as ToolStripMenuItem;
            // If m_BaseValueIndex is negative, the item is forced unchecked and nothing else
            // changes. Otherwise each click toggles the check, copies it into m_IsSetBaseValue and
            // has the panel recompute. Example: with index 2 and unchecked, a click checks it and
            // sets the flag to true.
            if (m_StaticStatusParam.m_BaseValueIndex < 0)
            {
                itemSetBaseValue.Checked = false;
                return;
            }
            itemSetBaseValue.Checked = !itemSetBaseValue.Checked;
            m_StaticStatusParam.m_IsSetBaseValue = itemSetBaseValue.Checked;
            m_MainPanel.ChangeBaseValue();
        }

    }
}
