/*
 * Turns live signal values into alarm levels and, when the top level is reached, runs an automatic
 * emergency stop. SetAlarmOperate stores the alarm and stop settings, starts the slope-alarm clock
 * and subscribes to the data-changed event of each configured signal. Each change is matched to
 * its alarm entry by serial number, rated 0, 1 or 2 by GetCurrentAlarmLevel and reported through
 * GetAlarmLevelEvent. Level 2 sends a stop over RS485, IO and CAN, logs the values and
 * unsubscribes every signal. After that, no alarm is rated again until SetAlarmOperate is called
 * again.
 */
using System;
using AnalysisInterface;
using Algorithm;
using Common;
using System.Timers;
namespace ViewControl
{
    //报警操作类
    public class AlarmOperate
    {
        WPFAutoFaultStopParam m_WPFAutoFaultStopParam;
        IMainController m_MainController;
        OneStepIOOperate m_OneStepIOOperate;
        RS485ParamOperate m_RS485ParamOperate;
        /// <summary>
        /// Tick count taken in SetAlarmOperate; the slope alarm measures elapsed time from it.
        /// </summary>
        int m_StartTickCount;
        int m_AlarmLevel;//当前报警等级
        WPFAlarmSetParam m_WPFAlarmSetParam;
        
        /// <summary>
        /// Raised with the new level each time a watched signal's change is rated.
        /// </summary>
        public event Action<int> GetAlarmLevelEvent;
        public AlarmOperate()
        {
            m_OneStepIOOperate=new OneStepIOOperate();
            m_RS485ParamOperate = new RS485ParamOperate();
        }
        //当前报警值
        public int AlarmLevel
        {
            get { return m_AlarmLevel; }
            set { m_AlarmLevel = value; }
        }
        /// <summary>
        /// Must run before any alarm can fire, because it creates the subscriptions and sets the
        /// time origin for slope alarms.
        /// </summary>
        public void SetAlarmOperate(IMainController mainController, WPFAlarmSetParam wpfAlarmSetParam, WPFAutoFaultStopParam wpfAutoFaultStopParam)
        {
            m_WPFAlarmSetParam = wpfAlarmSetParam;
            m_WPFAutoFaultStopParam = wpfAutoFaultStopParam;
            m_MainController = mainController;
            m_StartTickCount = Environment.TickCount;

            AddEvent();

        }
        //添加报警事件
        private void AddEvent()
        {
            // Entries without a selected signal are skipped, so they never raise an alarm.
            foreach (WPFAlarmParam param in m_WPFAlarmSetParam.m_ObsWPFAlarmParam)
            {
                if (param.SelectSignal != null)
                {
                    param.SelectSignal.EventDataChanged += SelectSignal_EventDataChanged;
                }
            }
        }
        //删除事件
        private void DelEvent()
        {
            // Dispose may run before SetAlarmOperate has stored any settings, so a null settings
            // object is accepted.
            if (m_WPFAlarmSetParam == null)
            {
                return;
            }
            foreach (WPFAlarmParam param in m_WPFAlarmSetParam.m_ObsWPFAlarmParam)
            {
                if (param.SelectSignal != null)
                {
                    param.SelectSignal.EventDataChanged -= SelectSignal_EventDataChanged;
                }
            }
        }
        //当CAN数据数据改变时发生
        void SelectSignal_EventDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            Signal changedSignal = e.datachangesignal;
            // Every entry bound to the changed signal is rated in list order, so AlarmLevel holds
            // the result of the last matching entry.
            foreach (WPFAlarmParam param in m_WPFAlarmSetParam.m_ObsWPFAlarmParam)
            {
                if (param.SelectSignal != null && param.SelectSignal.GetSerialNumber() == changedSignal.GetSerialNumber())
                {
                    AlarmLevel = GetCurrentAlarmLevel(changedSignal, param);
                    if (GetAlarmLevelEvent != null)
                    {
                        GetAlarmLevelEvent(AlarmLevel);

                    }
                }
            }
        }
        //获取当前报警级别
        private int GetCurrentAlarmLevel(Signal signal, WPFAlarmParam param)
        {
            // Every alarm type compares only the most recent sample of the signal.
            float CurrentValue = BaseParamOperate.GetLastData(signal);
            int alarmLevel = 0;
            // oldvalue and th stay 0 for every type except the slope alarm, and are logged as 0
            // for the others.
            double oldvalue = 0;
            double th = 0;
            switch (param.AlarmTypeName)
            {
                case "斜率报警":
                    //当前时间与报警开始的时间差
                    th = (Environment.TickCount - m_StartTickCount) / 1000f;
                    double allSlopeTime = param.StayTime;
                    // StayTime is taken as seconds unless the unit is "min", e.g. 10 min becomes
                    // 600 s.
                    if (param.TimeUnit == "min")
                    {
                        allSlopeTime = param.StayTime * 60;
                    }
                    //当前阀值
                     oldvalue = param.StartValue + (param.EndValue - param.StartValue) / allSlopeTime * Math.Min(th, allSlopeTime);
                    // Relative deviation from the ramp, e.g. current 53 against 50 gives 0.06,
                    // which is checked against AlarmLimen1/100 and AlarmLimen2/100.
                    if ((Math.Abs(oldvalue - CurrentValue) / oldvalue) < (param.AlarmLimen1 / 100))//不报警
                    {
                        alarmLevel = 0;
                    }
                    else if ((Math.Abs(oldvalue - CurrentValue) / oldvalue) >= (param.AlarmLimen1 / 100) 
                        && (Math.Abs(oldvalue - CurrentValue) / oldvalue) < (param.AlarmLimen2 / 100))//预警
                    {
                        alarmLevel = 1;
                    }
                   else  //amlarm
                    {
                        // Stop actions run before the subscriptions are removed, so this
                        // evaluation still completes and returns 2.
                        alarmLevel = 2;
                        DoCurrentStep();
                        DelEvent();
                    }
                    break;
                case "等值报警"://等值报警
                    // Exact float equality, so a value that only rounds to StartValue does not
                    // alarm.
                    if (CurrentValue == param.StartValue)
                    {
                        alarmLevel = 2;
                        DoCurrentStep();
                        DelEvent();
                    }
                    break;
                case "非等值报警"://非等值报警
                    if (CurrentValue != param.StartValue)
                    {
                        alarmLevel = 2;
                        DoCurrentStep();
                        DelEvent();
                    }
                    break;
                case "超值报警"://超值报警
                    // StartValue 0 never alarms. Otherwise the rise is taken relative to
                    // StartValue, e.g. 100 to 108 gives 0.08.
                    if (param.StartValue == 0 || ((CurrentValue - param.StartValue) > 0 
                        && (CurrentValue - param.StartValue) / param.StartValue < (param.AlarmLimen1 / 100)))
                    {
                        alarmLevel = 0;
                    }
                    else if ((CurrentValue - param.StartValue) / param.StartValue >= (param.AlarmLimen1 / 100) 
                        && (CurrentValue - param.StartValue) / param.StartValue < (param.AlarmLimen2 / 100) )
                    {
                        alarmLevel = 1;
                    }
                    else if ((CurrentValue - param.StartValue) / param.StartValue >= (param.AlarmLimen2 / 100))
                    {
                        alarmLevel = 2;
                        DoCurrentStep();
                        DelEvent();
                    }
                    break;
                case "低值报警"://低值报警
                     // Mirror of the over-value case with the fall measured below StartValue, e.g.
                     // 100 to 92 gives 0.08. A value at or above StartValue keeps level 0.
                     if (param.StartValue == 0 || ((param.StartValue - CurrentValue) > 0 
                         && (param.StartValue - CurrentValue) / param.StartValue < (param.AlarmLimen1 / 100)))
                    {
                        alarmLevel = 0;
                    }
                    else if ((param.StartValue  - CurrentValue) / param.StartValue >= (param.AlarmLimen1 / 100) 
                        && (param.StartValue - CurrentValue) / param.StartValue < (param.AlarmLimen2 / 100) )
                    {
                        alarmLevel = 1;
                    }
                    else if ((param.StartValue - CurrentValue) / param.StartValue >= (param.AlarmLimen2 / 100))
                    {
                        alarmLevel = 2;
                        DoCurrentStep();
                        DelEvent();
                    }
                    break;
                default:
                    alarmLevel = 0;
                    break;
            }
            // Only a level-2 result is written to the alarm log.
            if (alarmLevel == 2)//记录报警值
            {
                WriteLogOperate.WriteLog(string.Format("AlarmLevel:{0};报警值:{1};报警类型:{2};当前计算理论温度:{3};间隔时间:{4}", alarmLevel, CurrentValue, param.AlarmTypeName, oldvalue, th),LogType.Alarm);
            }
            return alarmLevel;

        }
       /// <summary>
       /// Runs the same three stop steps as a manual stop, in the same order: RS485, then IO, then
       /// CAN.
       /// </summary>
       private void DoCurrentStep()
        {
            //串口急停
            m_RS485ParamOperate.SetParam(m_WPFAutoFaultStopParam.m_WPFRS485WorkSetParam, m_MainController);
            m_RS485ParamOperate.SendStopRS485ParamAndStatus();

            //IO输出
            m_OneStepIOOperate.SetParam(m_WPFAutoFaultStopParam.m_WPFIOWorkSetParam);
            m_OneStepIOOperate.JiTingOperateIO();

             //CAN故障急停
            SendCANCmd(0);
        }
       private void SendCANCmd(int id)
       {
           string str1 = "开始执行自动急停CAN!";
           string str2 = "正在下发当前即将运行的CAN，请稍后...";
           // Command argument "2,id". The manual stop in SuddenStopOperate sends "1,id" to the
           // same command.
           string strParam = string.Format("{0},{1}", 2, id);
           BaseParamOperate.SendCmd(m_MainController, (int)CmdType.Cmd_ManuSpCAN, strParam, str1, str2);
       }
       public void Dispose()
       {
           // Dispose only removes the signal subscriptions and leaves the RS485 and IO helpers
           // untouched.
           this.DelEvent();
       }

    }
}
