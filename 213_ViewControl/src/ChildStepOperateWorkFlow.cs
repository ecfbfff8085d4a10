using Algorithm;
using Common;
using System;
using System.Diagnostics;

namespace ViewControl
{
    /// <summary>
    /// Runs a main step's sub-steps one after another, each driving its IO and CAN for its own set
    /// time.
    /// </summary>
    public class ChildStepOperateWorkFlow
    {
        /// <summary>
        /// 当前工作流程
        /// </summary>
        private WPFWorkFlowParam m_WPFWorkFlowParam;

        /// <summary>
        /// 设置公共参数
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// 获取StepID
        /// </summary>
        public event Action<string> GetChildStepIDEvent;
        /// <summary>
        /// CAN数据返回
        /// </summary>
        public event Action<string> GetChildCANDatasEvent;

        /// <summary>
        /// 单步骤IO参数
        /// </summary>
        private OneStepIOOperate m_OneStepIOOperate;

        #region 添加静态子步骤变量
        
        /// <summary>
        /// 构造子步骤处理类
        /// </summary>
        public ChildStepOperateWorkFlow()
        {
            m_OneStepIOOperate = new OneStepIOOperate();
            AddEvent();
        }

        /// <summary>
        /// 添加主程序触发事件
        /// </summary>
        private void AddEvent()
        {
        }
        #endregion

        /// <summary>
        /// 正常CAN数据返回
        /// 当CAN数据出现时返回
        /// 传递出去附加子步骤PassPostion,帮助子步骤寻找
        /// </summary>
        /// <param name="obj"></param>
        private void m_CANParamOperate_GetCANDatasEvent(string obj)
        {
            if (GetChildCANDatasEvent != null)
            {
                GetChildCANDatasEvent(obj);
            }
        }

        #region 初始化方法
        /// <summary>
        /// 设置章节点公共处理信息
        /// </summary>
        /// <param name="_MainController"></param>
        public void SetBaseChildParam(IMainController _MainController)
        {
            m_MainController = _MainController;
        }
        /// <summary>
        /// 设置服务器数据信息
        /// </summary>
        /// <param name="_WPFWorkFlowParam"></param>
        public void SetWorkParam(WPFWorkFlowParam _WPFWorkFlowParam)
        {
            m_WPFWorkFlowParam = _WPFWorkFlowParam;
        }
        #endregion






        /// <summary>
        /// 运行Child
        /// </summary>
        public void Start()
        {
            SetCurrentParam();
        }

        /// <summary>
        /// 当前子步骤剩余以s为单位
        /// </summary>
        /// <param name="value"></param>
        public void RunLeft(int value)
        {
            // The stopwatch stops once the value passed in has run out; no sub-step starts after
            // that, and the one running then is cut to the time that was left.
            Stopwatch watch = new Stopwatch();
            watch.Start();
            int leftStartTime = System.Environment.TickCount;
            foreach (WPFWorkFlowChildParam childParam in m_WPFWorkFlowParam.ObsChildWPFWorkFlowParam)
            {
                if (!watch.IsRunning)
                {
                    break;
                }
                if (GetChildStepIDEvent != null)
                {
                    GetChildStepIDEvent(childParam.ChildStepIDName);
                }
                Operate(childParam.GetWPFIOWorkSetParam(), childParam.GetWPFCANWorkSetParam(), Math.Max(0, Math.Min(GetChildTimeSpan(childParam) * 1000, (value * 1000) - (System.Environment.TickCount - leftStartTime))), childParam.ChildStepID);
                if ((System.Environment.TickCount - leftStartTime) >= (value * 1000))
                {
                    watch.Stop();
                }
                WriteLogOperate.WriteLog(string.Format("EndChildStep:{0}", childParam.ChildStepIDName),LogType.ChildStep);
            }
            WriteLogOperate.WriteLog(string.Format("EndLeftChildStep:{0}", m_WPFWorkFlowParam.StepID), LogType.ChildStep);

        }


        /// <summary>
        /// 设置当前参数
        /// </summary>
        private void SetCurrentParam()
        {
            // One call is one full pass through every sub-step in list order.
            foreach (WPFWorkFlowChildParam childParam in m_WPFWorkFlowParam.ObsChildWPFWorkFlowParam)
            {
                if (GetChildStepIDEvent != null)
                {
                    // The display name is raised before each sub-step starts so listeners show the
                    // sub-step that is running.
                    GetChildStepIDEvent(childParam.ChildStepIDName);
                }
                Operate(childParam.GetWPFIOWorkSetParam(), childParam.GetWPFCANWorkSetParam(), (GetChildTimeSpan(childParam) * 1000), childParam.ChildStepID);
                WriteLogOperate.WriteLog(string.Format("Time:{0};ChildStep:{1}", DateTime.Now, childParam.ChildStepIDName), LogType.ChildStep);
            }
            WriteLogOperate.WriteLog(string.Format("Time:{0};Step:{1}", DateTime.Now, m_WPFWorkFlowParam.StepID), LogType.ChildStep);
        }
        /// <summary>
        /// Unlike the main step, IO starts before the CAN command, and the wait it is given is
        /// slept in full with no time taken off for sending.
        /// </summary>
        private void Operate(WPFIOWorkSetParam ioparam, WPFCANWorkSetParam canparam, int waittime, int runid)
        {
            //设置IO动作值
            m_OneStepIOOperate.SetParam(ioparam);
            m_OneStepIOOperate.StartOperate();
            //发送CAN命令
            SendCANCmd(runid);
            //等待IO动作值
            System.Threading.Thread.Sleep(waittime);
            // IO outputs are released at the end of every sub-step, so none carry over into the
            // next.
            StopChildOperate();
        }
        /// <summary>
        /// 发送CAN命令
        /// 子步骤开始
        /// </summary>
        private void SendCANCmd(int id)
        {
            string startlog = string.Format("开始执行子步骤{0}CAN!", id);
            string getanswerlog = "正在下发当前即将运行的CAN，请稍后...";
            // Sent as "0,id" with the sub-step's ChildStepID.
            string coutnt = string.Format("{0},{1}", 0, id);
            BaseParamOperate.SendCmd(m_MainController, 10, coutnt,
                startlog, getanswerlog);
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void StopChildOperate()
        {
            m_OneStepIOOperate.Dispose();
        }

        /// <summary>
        /// 子步骤Step时间
        /// </summary>
        private int GetChildTimeSpan(WPFWorkFlowChildParam param)
        {
            // Truncated to whole seconds; a unit of "min" multiplies by 60 and anything else
            // counts as seconds.
            int timeSpan = (int)param.StepTime;
            if (param.StepTimeUnit == "min")
            {
                timeSpan = (int)(param.StepTime * 60);
            }
            return timeSpan;
        }
    }


}
