/*
 * Runs a list of workflow steps for a set number of cycles. Each step is handed to
 * OneOperateWorkFlow, and that helper's status, step-ID and CAN-data events are forwarded outward
 * through this class's own events. SetParam must run before anything else, because it passes the
 * controller to the helpers, and GetSetParam sets the starting step ID (1-based) and the cycle
 * count. StartOperate locks parameter editing and runs DealOperate on a background thread. When a
 * step reports completion, the status handler either starts the next step, wraps back to step 1
 * for another cycle, or reports status 3. Step lists, import, export and the stop parameters all
 * go through one shared ManageDatasParam.
 */
using System;
using Algorithm;
using Common;
using System.Collections.ObjectModel;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;

namespace ViewControl
{
    public class UniteControlWorkFlow
    {
        /// <summary>
        /// 关联UI设置状态
        /// </summary>
        public event Action<int> GetCurreStatusEvent;

        /// <summary>
        /// 关联UI获取当前步骤
        /// </summary>
        public event Action<string> GetCurreStepIDEvent;

        /// <summary>
        /// 获取CAN数据
        /// </summary>
        public event Action<string> GetCanDatasEvent;

        /// <summary>
        /// 当前步骤ID
        /// </summary>
        private int m_CurrentStepID;

        /// <summary>
        /// 单一步骤操作工艺
        /// </summary>
        private OneOperateWorkFlow m_OneOperateWorkFlow;

        /// <summary>
        /// 当前流程循环次数
        /// </summary>
        private int m_CycleTimes;

        /// <summary>
        /// 总循环次数
        /// </summary>
        private int n_AllCycleTimes;

        /// <summary>
        /// 设置主控接口
        /// </summary>
        private IMainController m_MainController;

        /// <summary>
        /// 执行工艺操作线程
        /// </summary>
        private Thread m_Thread;

        /// <summary>
        ///紧急停止
        /// </summary>
        private SuddenStopOperate m_SuddenStopOperate;

        /// <summary>
        /// 导入导出文件
        /// </summary>
        private ExportAndImportFile m_ExportAndImportFile;

        /// <summary>
        /// 添加删除修改步骤后操作
        /// </summary>
        private ManageDatasParam m_ManageDatasParam;

        /// <summary>
        /// 停止方式 人为停止 急停停止
        /// </summary>
        private int m_StopType;

        /// <summary>
        /// 标记是否第一次启动工步
        /// </summary>
        private bool m_IsFirstStart;

        /// <summary>
        /// 按下暂停A键 是否准备好？
        /// </summary>
        private bool m_IsReady;
        /// <summary>
        /// Creates the helper objects and subscribes to the step runner's events once. From then
        /// on, SetOperateParam and StopRunSteps detach and reattach those handlers.
        /// </summary>
        public UniteControlWorkFlow()
        {
            m_ManageDatasParam = new ManageDatasParam();
            m_OneOperateWorkFlow = new OneOperateWorkFlow();
            m_SuddenStopOperate = new SuddenStopOperate();
            m_ExportAndImportFile = new ExportAndImportFile();

            AddEvent();
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            // Together with DelEvent, this lets SetOperateParam detach and then reattach the
            // handlers, so each one stays subscribed once and a step completion never advances the
            // step twice.
            m_OneOperateWorkFlow.GetCurreStepStatusEvent += new Action<int>(m_OneOperateWorkFlow_GetCurreStepStatus);
            m_OneOperateWorkFlow.GetCurreStepIDEvent += new Action<string>(m_OneOperateWorkFlow_GetCurreStepIDEvent);
            m_OneOperateWorkFlow.GetCANDatasEvent += new Action<string>(m_OneOperateWorkFlow_GetCANDatasEvent);
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void DelEvent()
        {
            // Removing with new delegate instances still works, because delegates for the same
            // target and method compare equal.
            m_OneOperateWorkFlow.GetCurreStepStatusEvent -= new Action<int>(m_OneOperateWorkFlow_GetCurreStepStatus);
            m_OneOperateWorkFlow.GetCurreStepIDEvent -= new Action<string>(m_OneOperateWorkFlow_GetCurreStepIDEvent);
            m_OneOperateWorkFlow.GetCANDatasEvent -= new Action<string>(m_OneOperateWorkFlow_GetCANDatasEvent);
        }

        /// <summary>
        /// 有CAN发送事件
        /// </summary>
        /// <param name="obj"></param>
        private void m_OneOperateWorkFlow_GetCANDatasEvent(string obj)
        {
            // Passes the CAN text through unchanged; nothing is raised when no subscriber is
            // attached.
            if (GetCanDatasEvent != null)
            {
                GetCanDatasEvent(obj);
            }
        }

        /// <summary>
        /// 设置相关参数
        /// </summary>
        /// <param name="mainController"></param>
        public void SetParam(IMainController mainController)
        {
            // Must precede StartOperate, DealOperate and StopAll, because SendStopCMD, the
            // emergency-stop helper and GetRS485Status all use m_MainController.
            this.m_MainController = mainController;
            m_ManageDatasParam.SetParam(m_MainController);
            m_OneOperateWorkFlow.SetBaseParam(mainController);
            m_ExportAndImportFile.SetParam(mainController);
        }

        /// <summary>
        /// 获取相关参数
        /// </summary>
        /// <param name="_nCurrentID"></param>
        /// <param name="cycleTimes"></param>
        public void GetSetParam(int _nCurrentID, int cycleTimes)
        {
            // _nCurrentID is 1-based: a value of 3 makes DealOperate load GetCurrentParam(2). The
            // cycle counter is not reset here; only StopRunSteps sets it back to 0.
            m_CurrentStepID = _nCurrentID;
            n_AllCycleTimes = cycleTimes;
        }

        #region 工艺相关
        /// <summary>
        /// 开始工艺操作
        /// </summary>
        public void StartOperate(int status)
        {
            // Parameters are locked before the worker starts. StopAll and StopByHand unlock them
            // again.
            m_ManageDatasParam.SetParamModify(false);
            this.m_IsFirstStart = true;
            // A previous worker that is still alive is aborted before its reference is replaced.
            // Setting IsBackground means this thread does not keep the process running on exit.
            DisposeThread();
            m_Thread = new Thread(UpdateStatusThread);
            m_Thread.IsBackground = true;
            // The status is boxed into the thread's object parameter and unboxed in
            // UpdateStatusThread.
            m_Thread.Start(status);
        }

        /// <summary>
        /// 首次加载存在急停步骤下发急停CAN
        /// </summary>
        private void SendHandStopCANCMD()
        {
            // Sends the emergency-stop CAN built from ManageDatasParam's stop-by-hand parameters
            // through the shared controller.
            WriteLogOperate.WriteLog("下发手动急停CAN!", LogType.CAN);
            m_SuddenStopOperate.SetSuddenStopCAN(GetStopByHandParam(), m_MainController);

            Trace.WriteLine("下发手动急停CAN完成!");
            WriteLogOperate.WriteLog("下发手动急停CAN完成!", LogType.CAN);
        }

        private void UpdateStatusThread(object obj)
        {
            DealOperate((int)obj);
        }

        /// <summary>
        /// 根据状态的不同进行处理
        /// </summary>
        /// <param name="status"></param>
        public void DealOperate(int status)
        {
            #region 
            // Stop runs the hand stop and then sends a Stop-type command. Every other status value
            // starts the current step, and on the first pass after StartOperate it also sends a
            // Start-type clear command and the emergency-stop CAN.
            switch (status)
            {
                // 当为6时停止
                case (int)UniteControlStatus.Stop:
                    StopByHand();
                    //发送停止指令
                    SendStopCMD((int)StopType.Stop);
                    break;
                default:
                    if (m_IsFirstStart == true)
                    {
                        //清除所有IO
                        SendStopCMD((int)StopType.Start);
                        //加载参数完成后，首先检查是否有急停步骤，有则发送急停CAN
                        SendHandStopCANCMD();
                        // Cleared here so that later calls to DealOperate skip the first-start
                        // sequence until StartOperate sets the flag again.
                        m_IsFirstStart = false;
                    }
                    // Converts the 1-based step ID to a list index.
                    SetOperateParam(m_ManageDatasParam.GetCurrentParam(m_CurrentStepID - 1));
                    break;
            }
            #endregion
        }

        /// <summary>
        /// 当前步骤ID变化
        /// </summary>
        /// <param name="obj"></param>
        private void m_OneOperateWorkFlow_GetCurreStepIDEvent(string obj)
        {
            if (GetCurreStepIDEvent != null)
            {
                // Appends a 1-based cycle number: with m_CycleTimes at 0, step "2" is reported as
                // "2;循环:1".
                GetCurreStepIDEvent(string.Format("{0};循环:{1}", obj, m_CycleTimes + 1));
            }
        }

        /// <summary>
        /// 当前步骤状态变化
        /// </summary>
        /// <param name="obj"></param>
        private void m_OneOperateWorkFlow_GetCurreStepStatus(int obj)
        {
            // Trace with 3 steps and 2 cycles: when step 3 completes, m_CurrentStepID becomes 4,
            // which exceeds 3, and m_CycleTimes becomes 1, which is below 2, so the run restarts
            // at step 1. After the next step 3 completes, m_CycleTimes becomes 2 and status 3 is
            // raised. Status values other than 1, 4 and 5 are ignored.
            switch (obj)
            {
                // 当前步骤完成，执行下一步
                case 1:
                    m_CurrentStepID++;
                    if (m_CurrentStepID <= m_ManageDatasParam.GetObsWPFWorkFlowParam().Count)
                    {
                        if (GetCurreStepIDEvent != null)
                        {
                            GetCurreStepIDEvent(string.Format("{0};循环:{1}", m_CurrentStepID.ToString(), m_CycleTimes + 1));
                        }
                        SetOperateParam(m_ManageDatasParam.GetCurrentParam(m_CurrentStepID - 1));
                        return;
                    }
                    //一次循环结束
                    m_CycleTimes++;
                    if (m_CycleTimes < n_AllCycleTimes)
                    {
                        m_CurrentStepID = 1;
                        if (GetCurreStepIDEvent != null)
                        {
                            GetCurreStepIDEvent(string.Format("{0};循环:{1}", m_CurrentStepID.ToString(), m_CycleTimes + 1));
                        }
                        SetOperateParam(m_ManageDatasParam.GetCurrentParam(m_CurrentStepID - 1));
                        return;
                    }
                    //全部循环结束
                    if (GetCurreStatusEvent != null)
                    {
                        // SendStopCMD sits inside the subscriber check, so the Start-type command
                        // is sent only when GetCurreStatusEvent has a subscriber.
                        GetCurreStatusEvent(3);
                        SendStopCMD((int)StopType.Start);
                    }
                    break;
                case 4:
                case 5:
                    if (GetCurreStatusEvent != null)
                    {
                        // Statuses 4 and 5 are forwarded as they are, and only 5 also sends a
                        // Stop-type command. Neither resets the step ID or the cycle counter.
                        GetCurreStatusEvent(obj);
                    }
                    if (obj == 5)
                    {
                        SendStopCMD((int)StopType.Stop);
                    }
                    break;
            }
        }

        /// <summary>
        /// 获取RS485通道是否准备好
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool GetRS485Status(WPFRS485WorkSetParam param)
        {
            // An empty channel list counts as ready. A channel with measure type 127 or 128 and a
            // nonzero StartAndStopStatus returns true at once. Otherwise, if its hardware channel
            // maps to more than one signal, m_IsReady is cleared and the first signal's data
            // changes are watched. Any other measure type sets m_IsReady. The flag is overwritten
            // for each channel, so the value left after the loop comes from the last channel that
            // set it, and the method then polls once a second until SelectSignal_EventDataChanged
            // sets it.
            if (param.m_ListWPFRS485Param.Count == 0)
            {
                return true;
            }
            foreach (WPFRS485BaseParam rs485Param in param.m_ListWPFRS485Param)
            {
                int measureType = rs485Param.RS485HardChannel.MeasureType;
                if (measureType == 128 || measureType == 127)
                {
                    if (rs485Param.StartAndStopStatus != 0)
                    {
                        return true;
                    }
                    AnalysisTime analysisTime = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;
                    List<Signal> signals = analysisTime.GetSignalsBaseHardChannel(rs485Param.RS485HardChannel);
                    if (signals.Count <= 1)
                    {
                        continue;
                    }
                    m_IsReady = false;
                    signals[0].EventDataChanged += new EventHandler<DataChangedEventArgs>(SelectSignal_EventDataChanged);
                    WriteLogOperate.WriteLog("当前温度值：" + GetData(signals[0]).ToString(), LogType.ReStep);
                    continue;
                }
                m_IsReady = true;
            }
            while (!m_IsReady)
            {
                Thread.Sleep(1000);
            }
            return m_IsReady;
        }

        /// <summary>
        /// 温度信号数据变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // Always reads the alarm settings of the first step (index 0). For each alarm whose
            // selected signal has the same serial number as the changed signal, readiness is set
            // when the latest value is below AlarmLimen1; for example, 40 against a limit of 45
            // sets m_IsReady. Each matching alarm is logged whether or not the limit is met.
            WPFAlarmSetParam alarmSetParam = m_ManageDatasParam.GetCurrentParam(0).GetWPFAlarmSetParam();
            Signal signal = e.datachangesignal;
            foreach (WPFAlarmParam alarmParam in alarmSetParam.m_ObsWPFAlarmParam)
            {
                if (alarmParam.SelectSignal.GetSerialNumber() == signal.GetSerialNumber())
                {
                    if (GetData(signal) < alarmParam.AlarmLimen1)
                    {
                        m_IsReady = true;
                    }
                    WriteLogOperate.WriteLog(string.Format("当前温度值:{0};报警值:{1}", GetData(signal).ToString(), alarmParam.AlarmLimen1.ToString()), LogType.ReStep);
                }
            }
        }

        /// <summary>
        /// 获取信号最新数据
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public float GetData(Signal signal)
        {
            return BaseParamOperate.GetLastData(signal);
        }

        /// <summary>
        /// 单一步骤设置参数
        /// </summary>
        /// <param name="wpfWorkFlowParam"></param>
        private void SetOperateParam(WPFWorkFlowParam wpfWorkFlowParam)
        {
            // Handlers are detached first. On a null parameter the method returns before AddEvent,
            // so no further step events reach this object until another SetOperateParam call
            // succeeds.
            DelEvent();
            if (wpfWorkFlowParam == null)
            {
                WriteLogOperate.WriteLog("参数异常Null！", LogType.ReStep);
                return;
            }
            m_OneOperateWorkFlow.SetWorkParam(wpfWorkFlowParam);
            // Handlers are reattached before Start, so any status that Start raises is handled.
            AddEvent();
            m_OneOperateWorkFlow.Start();
        }

        /// <summary>
        /// 设置急停参数
        /// </summary>
        public void SetStopByHandParam(WPFAutoFaultStopParam wpfAutoFaultStopParam)
        {
            // Configures the emergency-stop helper that StopByHand later runs through Operate.
            m_SuddenStopOperate.SetParam(m_MainController, wpfAutoFaultStopParam);
        }

        /// <summary>
        /// 人为强制停止
        /// </summary>
        private void StopByHand()
        {
            //执行急停操作
            m_SuddenStopOperate.Operate();
            //参数可修改
            m_ManageDatasParam.SetParamModify(true);
            // Raises status 3, the same value the status handler raises when all cycles finish.
            // When DealOperate runs on the worker from StartOperate, this event fires on that
            // worker thread.
            if (GetCurreStatusEvent != null)
            {
                GetCurreStatusEvent(3);
            }
        }

        /// <summary>
        /// 获取当前参数列表
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<WPFWorkFlowParam> GetObsWPFWorkFlowParam()
        {
            return m_ManageDatasParam.GetObsWPFWorkFlowParam();
        }

        public WPFAutoFaultStopParam GetStopByHandParam()
        {
            return m_ManageDatasParam.GetStopByHandParam();
        }
        #endregion

        #region 步骤增删改
        /// <summary>
        /// 添加新工步
        /// </summary>
        /// <param name="param"></param>
        public void AddWPFWorkFlowParam(WPFWorkFlowParam param, bool IsInsert, int index = 0)
        {
            // IsInsert and index are passed through to ManageDatasParam unchanged; index defaults
            // to 0 when omitted.
            m_ManageDatasParam.AddParam(param, IsInsert, index);
        }

        /// <summary>
        /// 删除选中的步骤
        /// </summary>
        /// <param name="param"></param>
        public void DelWPFWorkFlowParam(WPFWorkFlowParam param)
        {
            m_ManageDatasParam.DelParam(param);
        }
        #endregion

        #region 导入导出状态
        /// <summary>
        /// 导入步骤
        /// </summary>
        /// <param name="fileName"></param>
        public void ImportFromFile(string fileName)
        {
            // The manager is assigned again before each import, so the file helper always works on
            // this object's step list.
            m_ExportAndImportFile.SetDataMange(m_ManageDatasParam);
            m_ExportAndImportFile.ImportInfoFromSCV(fileName);
        }

        /// <summary>
        /// 导出步骤
        /// </summary>
        /// <param name="fileName"></param>
        public void ExportToFile(string fileName)
        {
            m_ExportAndImportFile.SetDataMange(m_ManageDatasParam);
            m_ExportAndImportFile.ExportResult(fileName);
        }
        #endregion

        #region 结束操作
        /// <summary>
        /// 结束一次运行步骤
        /// </summary>
        private void StopRunSteps()
        {
            // Resetting the counter makes the next run start at cycle 1. Handlers are detached
            // before StopOperate, so any status raised while stopping does not advance steps.
            m_CycleTimes = 0;
            DelEvent();
            m_OneOperateWorkFlow.StopOperate();
        }

        /// <summary>
        /// 销毁线程
        /// </summary>
        private void DisposeThread()
        {
            // Any exception from Abort is swallowed, and in that case m_Thread keeps its
            // reference.
            if (m_Thread != null && m_Thread.IsAlive)
            {
                try
                {
                    m_Thread.Abort();
                    m_Thread = null;
                }
                catch
                { }
            }
        }

        /// <summary>
        /// 结束全部运行步骤
        /// </summary>
        public void StopAll()
        {
            //参数可修改
            m_ManageDatasParam.SetParamModify(true);
            // Order: editing is unlocked, the step runner is stopped, the stop helper is disposed,
            // the worker is aborted, and finally the controller's tip is hidden.
            StopRunSteps();
            m_SuddenStopOperate.Dispose();
            DisposeThread();
            m_MainController.HideTip();
        }

        /// <summary>
        /// 发送停止结束清除命令
        /// </summary>
        private void SendStopCMD(int stoptype)
        {
            string CmdString = "自动化停止!";
            string TipInfo = "正在结束流程...";
            // The step type is sent as its integer text, alongside the fixed command and tip
            // strings, through BaseParamOperate.SendCmd.
            BaseParamOperate.SendCmd(m_MainController, 1, stoptype.ToString(), CmdString, TipInfo);
        }
        #endregion
    }
}
