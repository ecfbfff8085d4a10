/*
 * Runs one main workflow step to completion on the calling thread. Start sends the RS485 and CAN
 * configuration between a prepare command and a finish command, each of which blocks until the
 * hardware raises its RS485 auto-control event, and it times this phase. The step then runs either
 * as repeated child-step cycles or as one IO and CAN action held for the step time, with alarm
 * monitoring active. After that it polls the act judgement until it allows moving on. SetBaseParam
 * and SetWorkParam must precede Start.
 */
using Algorithm;
using Channel;
using Common;
using Display;
using System;
using System.Diagnostics;

namespace ViewControl
{
    /// <summary>
    ///  工作流程单步操作类
    /// </summary>
    public class OneOperateWorkFlow
    {
        /// <summary>
        /// 当前工作流
        /// </summary>
        private WPFWorkFlowParam m_WPFWorkFlowParam;

        /// <summary>
        /// 公共管理
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// CAN数据通知
        /// </summary>
        public event Action<string> GetCANDatasEvent;
        /// <summary>
        /// 获取当前步骤状态
        /// </summary>
        public event Action<int> GetCurreStepStatusEvent;
        /// <summary>
        /// Carries child step names forwarded from the child-step runner while a cycling step runs.
        /// </summary>
        public event Action<string> GetCurreStepIDEvent;
        /// <summary>
        /// 大步骤内部子步骤的管理
        /// </summary>
        private ChildStepOperateWorkFlow m_ChildStepOperateWorkFlow;
        /// <summary>
        /// 报警组管理
        /// </summary>
        private AlarmOperate m_AlarmOperate;
        /// <summary>
        /// 状态切换管理
        /// </summary>
        private ActJudgementOperate m_ActJudgementOperate;
        /// <summary>
        /// 单步骤IO数据处理
        /// </summary>
        private OneStepIOOperate m_OneStepIOOperate;
        /// <summary>
        /// CAN发送管理
        /// </summary>
        private CANParamOperate m_CANParamOperate;
        /// <summary>
        /// RS485参数下发
        /// </summary>
        private RS485ParamOperate m_RS485ParamOperate;
        /// <summary>
        /// 是否继续
        /// </summary>
        private bool m_IsNext;

        /// <summary>
        /// 单步骤操作类
        /// </summary>
        public OneOperateWorkFlow()
        {
            // These helpers live as long as this object and are reused for every step it runs.
            m_ChildStepOperateWorkFlow = new ChildStepOperateWorkFlow();
            m_ActJudgementOperate = new ActJudgementOperate();
            m_AlarmOperate = new AlarmOperate();
            m_OneStepIOOperate = new OneStepIOOperate();
            m_CANParamOperate = new CANParamOperate();
            m_RS485ParamOperate = new RS485ParamOperate();
            AddEvent();
        }

        /// <summary>
        /// 添加ChildStepOperateWorkFlow
        /// </summary>
        private void AddEvent()
        {
            // Forwards child step names and child CAN data outward, and turns alarm levels into
            // step statuses.
            m_ChildStepOperateWorkFlow.GetChildStepIDEvent += new Action<string>(m_ChildStepOperateWorkFlow_GetChildStepIDEvent);
            m_ChildStepOperateWorkFlow.GetChildCANDatasEvent += new Action<string>(m_ChildStepOperateWorkFlow_GetChildCANDatasEvent);
            m_AlarmOperate.GetAlarmLevelEvent += new Action<int>(m_AlarmOperate_GetAlarmLevelEvent);
        }

        private void DelEvent()
        {
            // Delegates compare by target and method, so these new instances match and remove the
            // handlers added in AddEvent.
            m_AlarmOperate.GetAlarmLevelEvent -= new Action<int>(m_AlarmOperate_GetAlarmLevelEvent);
            m_ChildStepOperateWorkFlow.GetChildStepIDEvent -= new Action<string>(m_ChildStepOperateWorkFlow_GetChildStepIDEvent);
            m_ChildStepOperateWorkFlow.GetChildCANDatasEvent -= new Action<string>(m_ChildStepOperateWorkFlow_GetChildCANDatasEvent);
        }

        /// <summary>
        /// 内部子步骤CAN数据返回
        /// 当CAN数据出现时返回
        /// </summary>
        /// <param name="obj"></param>
        private void m_ChildStepOperateWorkFlow_GetChildCANDatasEvent(string obj)
        {
            if (GetCANDatasEvent != null)
            {
                GetCANDatasEvent(obj);
            }
        }

        /// <summary>
        /// 正常CAN数据返回
        /// 当CAN数据出现时返回
        /// </summary>
        /// <param name="obj"></param>
        private void m_CANParamOperate_GetCANDatasEvent(string obj)
        {
            if (GetCANDatasEvent != null)
            {
                GetCANDatasEvent(obj);
            }
        }

        /// <summary>
        /// 使用内部ChildID
        /// 在步骤内部触发
        /// </summary>
        /// <param name="obj"></param>
        private void m_ChildStepOperateWorkFlow_GetChildStepIDEvent(string obj)
        {
            if (GetCurreStepIDEvent != null)
            {
                GetCurreStepIDEvent(obj);
            }
        }

        /// <summary>
        /// 报警返回状态
        /// 当报警触发时返回
        /// </summary>
        /// <param name="obj"></param>
        void m_AlarmOperate_GetAlarmLevelEvent(int obj)
        {
            // Alarm level 1 becomes status 4 and level 2 becomes status 5. Any other level raises
            // nothing.
            if (GetCurreStepStatusEvent == null)
            {
                return;
            }
            if (obj == 1)
            {
                GetCurreStepStatusEvent(4);
            }
            if (obj == 2)
            {
                GetCurreStepStatusEvent(5);
            }
        }

        #region 初始化方法
        /// <summary>
        /// 设置公共参数
        /// </summary>
        /// <param name="mainController"></param>
        public void SetBaseParam(IMainController mainController)
        {
            m_MainController = mainController;
            // The child runner shares the same controller.
            m_ChildStepOperateWorkFlow.SetBaseChildParam(m_MainController);
        }
       
        /// <summary>
        /// 设置工作流程
        /// </summary>
        /// <param name="wpfWorkFlowParam">工作流程</param>
        public void SetWorkParam(WPFWorkFlowParam wpfWorkFlowParam)
        {
            // Removing before adding keeps one subscription per handler, even though the
            // constructor has already added them.
            DelEvent();
            m_WPFWorkFlowParam = wpfWorkFlowParam;
            AddEvent();
        }
        #endregion

        /// <summary>
        /// 开始运行
        /// </summary>
        public void Start()
        {
            SetCurrentRS485Param();
        }

        /// <summary>
        /// 设置当前系统设置参数并运行当前参数
        /// </summary>
        private void SetCurrentRS485Param()
        {
            // With no step set, nothing is sent and nothing runs.
            if (m_WPFWorkFlowParam == null)
            {
                return;
            }
            int sendParamTime = 0; //参数设置消耗时间
            Stopwatch watchWaitTime = new Stopwatch();
            // Times the whole configuration phase, including both blocking waits, so the
            // single-action branch can take it off the step time.
            watchWaitTime.Start();
            //设置RS485参数，只执行一次
            m_RS485ParamOperate.SetParam(m_WPFWorkFlowParam.GetWPFRS485WorkSetParam(), m_MainController);
            //下发准备CAN/485命令
            SendRS485SignalStartCMD();
            // Sent only after the prepare command has been answered.
            m_RS485ParamOperate.SendRS485ParamAndStatus();
            SetAllCANParam();
            //下发结束CAN/485命令
            SendRS485SignalStopCMD();
            watchWaitTime.Stop();
            sendParamTime = (int)watchWaitTime.ElapsedMilliseconds;
            //运行当前步骤参数
            DoCurrentStep(sendParamTime);
        }




        /// <summary>
        /// 发送485启动命令
        /// </summary>
        private void SendRS485SignalStartCMD()
        {
            SendStatusCMD(2, "准备CAN/RS485...", 0.ToString());
        }

        /// <summary>
        /// 发送485结束命令
        /// </summary>
        private void SendRS485SignalStopCMD()
        {
            SendStatusCMD(3, "结束CAN/RS485...", "");
        }

        /// <summary>
        /// 发送485状态命令
        /// </summary>
        /// <param name="cmd"></param>
        private void SendStatusCMD(int cmd, string strlog, string strCAN)
        {
            // The flag is cleared and the handler attached before the command goes out, so an
            // answer that arrives at once is still seen.
            m_IsNext = false;
            m_MainController.GetHardWareCtrl().EventRS485AutoControl += new EventHandler<EventArgs>(RS485ParamOperate_EventRS485AutoControl);
            WriteLogOperate.WriteLog(string.Format("CAN、RS485参数及状态下发{0}!", strlog), LogType.RS485);
            // The command number selects the action; here it is 2 for prepare and 3 for finish.
            m_MainController.GetHardWareCtrl().RS485AutoControl(cmd, null, strCAN, IntPtr.Zero);
            WaitAnswer(string.Format("{0}中...", strlog));
            m_MainController.HideTip();
        }

        private void WaitAnswer(string str)
        {
            m_MainController.ShowTip(str, false);
            // Polls every 100 ms and returns only after the handler has set the flag. The flag is
            // then reset for the next command.
            while (!m_IsNext)
            {
                System.Threading.Thread.Sleep(100);
                if (m_IsNext)
                {
                    break;
                }
            }
            m_MainController.HideTip();
            m_IsNext = false;
        }
        void RS485ParamOperate_EventRS485AutoControl(object sender, EventArgs e)
        {
            m_IsNext = true;
            // The handler detaches itself, so one answer releases exactly one wait, and each
            // command attaches it afresh.
            m_MainController.GetHardWareCtrl().EventRS485AutoControl -= new EventHandler<EventArgs>(RS485ParamOperate_EventRS485AutoControl);
        }

        /// <summary>
        /// 当前步骤运行 
        /// </summary>
        /// <param name="sendParamTime">参数下发耗时</param>
        /// <returns></returns>
        private void DoCurrentStep(int sendParamTime)
        {
            
            if (m_WPFWorkFlowParam != null)
            {
                SendSingleStepStart(m_WPFWorkFlowParam.StepIDName);
                //设置报警
                m_AlarmOperate.SetAlarmOperate(m_MainController, m_WPFWorkFlowParam.GetWPFAlarmSetParam(), m_WPFWorkFlowParam.GetWPFAutoFaultStopParam());
                Console.WriteLine("大步开始！");
                WriteLogOperate.WriteLog("大步开始！",LogType.ReStep);
                int singleStep;
                int cycle;
                int tmpNum;
                // Cycling needs both the flag and at least one child step; otherwise the step runs
                // as a single action.
                if (m_WPFWorkFlowParam.UseCircleStepStatus && m_WPFWorkFlowParam.ObsChildWPFWorkFlowParam.Count > 0
                    )
                {
                    //计算循环时间剩余值
                    singleStep = 0;
                    //传入ChildStepID列表
                    cycle = GetChildCycles(m_WPFWorkFlowParam, out singleStep);
                    //设置子步骤参数
                    m_ChildStepOperateWorkFlow.SetWorkParam(m_WPFWorkFlowParam);
                    // For example, a 100 s step with child steps of 30 s and 10 s gives cycle 2
                    // and singleStep 20: two full passes run, then RunLeft runs children for the
                    // last 20 s. Configuration time is not subtracted in this branch.
                    for (tmpNum = 0; tmpNum < cycle; tmpNum++)
                    {
                        m_ChildStepOperateWorkFlow.Start();
                    }
                    if (singleStep > 0)
                    {
                        m_ChildStepOperateWorkFlow.RunLeft(singleStep);
                    }
                }
                else if (m_WPFWorkFlowParam != null) //大步骤不开启循环
                {
                    WriteLogOperate.WriteLog("无循环大步开始！",LogType.ReStep);
                    // The wait is the step time in ms less the configuration time. For example, a
                    // 10 s step with 1200 ms of configuration leaves 8800 ms for Operate.
                    Operate(m_WPFWorkFlowParam.GetWPFIOWorkSetParam(), m_WPFWorkFlowParam.GetWPFCANWorkSetParam(),
                        ((GetTimeSpan(m_WPFWorkFlowParam) * 1000) - sendParamTime));
                    WriteLogOperate.WriteLog("无循环大步结束！",LogType.ReStep);
                }
                else
                {
                    WriteLogOperate.WriteLog("Null", LogType.SingleStop);
                }
                m_AlarmOperate.Dispose();

                //开始进行步骤切换判断
                WriteLogOperate.WriteLog(m_WPFWorkFlowParam.StepIDName.ToString()+"Step开始动作判断！", LogType.Act);
                // Polls every 100 ms with no time limit, so the step ends only when ActJudgeToNext
                // returns true.
                m_ActJudgementOperate.SetParam(m_WPFWorkFlowParam.GetWPFActJudgementParam());
                bool isActJudge = false;
                while (!isActJudge)
                {
                    isActJudge = m_ActJudgementOperate.ActJudgeToNext();
                    System.Threading.Thread.Sleep(100);
                    if (isActJudge)
                    {
                        break;
                    }
                }
                SendSingleStepStop(m_WPFWorkFlowParam.StepIDName);
                Console.WriteLine(string.Format("Time:{0};Step:{1}", DateTime.Now, m_WPFWorkFlowParam.StepID));
                // Clearing the step makes a second Start do nothing until SetWorkParam is called
                // again.
                m_WPFWorkFlowParam = null;
                if (GetCurreStepStatusEvent != null)
                {
                    //正常走完
                    GetCurreStepStatusEvent(1);
                }
            }
            else
            {
                WriteLogOperate.WriteLog("StopNull", LogType.SingleStop);
            }
        }
        /// <summary>
        /// 执行Step整体操作
        /// </summary>
        /// <param name="ioparam"></param>
        /// <param name="canparam"></param>
        private void Operate(WPFIOWorkSetParam ioparam, WPFCANWorkSetParam canparam, int waittime)
        {
            Stopwatch watch = new Stopwatch();
            // Time spent sending the CAN command and starting IO is taken off the wait. For
            // example, 8800 ms less 300 ms sleeps 8500 ms; a result of zero or less skips the
            // sleep.
            watch.Start();
            //发送CAN命令
            SendCANCmd(0);
            //设置IO动作值
            m_OneStepIOOperate.SetParam(ioparam);
            m_OneStepIOOperate.StartOperate();
            watch.Stop();
            //等待IO动作值
            int sleepTime = waittime - ((int)watch.ElapsedMilliseconds);
            if (sleepTime > 0)
            {
                System.Threading.Thread.Sleep(sleepTime);
            }
            // IO is released as soon as the wait ends, before alarm disposal and the act
            // judgement.
            m_OneStepIOOperate.Dispose();
        }

        /// <summary>
        /// 发送CAN命令
        /// 只包括开始与结束
        /// 这个实际上代表了步骤号
        /// </summary>
        /// <param name="id"></param>
        private void SendCANCmd(int id)
        {
            string startlog = "开始当前主步骤CAN!";
            string getanswerlog = "正在下发当前即将运行的CAN，请稍后...";
            // Command 10 carries the text "0,id". Main steps send id 0, while child steps send
            // their ChildStepID.
            string coutnt = string.Format("{0},{1}", 0, id);
            BaseParamOperate.SendCmd(m_MainController, 10, coutnt,
                startlog,getanswerlog);
        }

        /// <summary>
        /// 获取Child循环个数
        /// </summary>
        /// <param name="_ChildWPFWorkFlowParam"></param>
        /// <param name="_RemainderValue"></param>
        /// <returns></returns>
        private int GetChildCycles(WPFWorkFlowParam _ChildWPFWorkFlowParam, out int _RemainderValue)
        {
            // Sums the child step times in seconds. A total of zero or less gives no cycles and no
            // remainder, so the cycle branch runs nothing.
            int timeSpan = 0;
            foreach (WPFWorkFlowChildParam param in _ChildWPFWorkFlowParam.ObsChildWPFWorkFlowParam)
            {
                timeSpan += GetChildTimeSpan(param);
            }
            if (timeSpan <= 0)
            {
                _RemainderValue = 0;
                return 0;
            }
            // Full cycles are the step seconds divided by the cycle length, and the remainder goes
            // to RunLeft; for example, 100 s over 40 s gives 2 cycles and 20 s left.
            _RemainderValue = GetTimeSpan(_ChildWPFWorkFlowParam) % timeSpan;
            return GetTimeSpan(_ChildWPFWorkFlowParam) / timeSpan;
        }

        /// <summary>
        /// 主步骤Sep 时间
        /// </summary>
        private int GetTimeSpan(WPFWorkFlowParam param)
        {
            // StepTime is truncated to whole seconds; any unit other than "min" counts as seconds,
            // so 1.5 min becomes 90 s.
            int timeSpan = (int)param.StepTime;
            if (param.StepTimeUnit == "min")
            {
                timeSpan = (int)(param.StepTime * 60);
            }
            return timeSpan;
        }


        /// <summary>
        /// 子步骤Step时间
        /// </summary>
        private int GetChildTimeSpan(WPFWorkFlowChildParam param)
        {
            // The same conversion as GetTimeSpan, applied to a child step.
            int timeSpan = (int)param.StepTime;
            if (param.StepTimeUnit == "min")
            {
                timeSpan = (int)(param.StepTime * 60);
            }
            return timeSpan;
        }

        /// <summary>
        /// 设置所有的CAN参数（包括子模块）
        /// </summary>
        private void SetAllCANParam()
        {
            WriteLogOperate.WriteLog("正常CAN参数下发！", LogType.CAN);
            // With child steps, each child's CAN set is sent under its ChildStepID and the main
            // step's own CAN set is not sent. Without children, the main set is sent under step ID
            // 0. Type 0 marks normal CAN.
            if (m_WPFWorkFlowParam.ObsChildWPFWorkFlowParam.Count > 0)
            {
                for (int i = 0; i < m_WPFWorkFlowParam.ObsChildWPFWorkFlowParam.Count; i++)
                {
                    WPFWorkFlowChildParam note = m_WPFWorkFlowParam.ObsChildWPFWorkFlowParam[i];
                    m_CANParamOperate.SetParam(m_MainController, note.GetWPFCANWorkSetParam(), note.ChildStepID, 0);
                    m_CANParamOperate.StartCANOutProcess();
                }
            }
            else
            {
                m_CANParamOperate.SetParam(m_MainController, m_WPFWorkFlowParam.GetWPFCANWorkSetParam(), 0, 0);
                m_CANParamOperate.StartCANOutProcess();
            }
            WriteLogOperate.WriteLog("正常CAN参数下发结束！", LogType.CAN);

            //增加急停CAN参数下发(注意CAN比较麻烦)
            WriteLogOperate.WriteLog("自动急停CAN参数下发！", LogType.CAN);
            // The step's automatic-stop CAN set is sent after the normal sets in every case, with
            // type 2.
            m_CANParamOperate.SetParam(m_MainController, m_WPFWorkFlowParam.GetWPFAutoFaultStopParam().m_WPFCANWorkSetParam, 0, 2);
            m_CANParamOperate.StartCANOutProcess();
            WriteLogOperate.WriteLog("自动急停CAN参数下发结束！", LogType.CAN);
        }

        
        /// <summary>
        /// 停止运行
        /// </summary>
        public void StopOperate()
        {
            // Detaches events, then releases the RS485, IO, alarm and child-runner helpers. The
            // CAN stop call has an empty body.
            DelEvent();
            m_RS485ParamOperate.Dispose();
            m_CANParamOperate.StopCANOutProcess();
            m_OneStepIOOperate.Dispose();
            m_AlarmOperate.Dispose();
            m_ChildStepOperateWorkFlow.StopChildOperate();
        }

        /// <summary>
        /// 主步骤开始
        /// </summary>
        /// <param name="stepName"></param>
        private void SendSingleStepStart(string stepName)
        {
            // Start and end markers go only to the log, keyed by the step's display name.
            string count = string.Format("步骤{0}开始！", stepName);
            WriteLogOperate.WriteLog(count, LogType.SingleStart);
        }

        /// <summary>
        /// 主步骤结束
        /// </summary>
        /// <param name="stepName"></param>
        private void SendSingleStepStop(string stepName)
        {
            string count = string.Format("步骤{0}结束！", stepName);
            WriteLogOperate.WriteLog(count, LogType.SingleStop);
        }
    }
}
