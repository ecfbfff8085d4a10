/*
 * Pushes the RS485 settings held in a WPFRS485WorkSetParam list to the hardware one command at a
 * time through the controller's hardware control. After each command it blocks until that control
 * raises EventRS485AutoControl. SetParam must be called first to supply the list and the
 * controller. SendRS485ParamAndStatus sends parameters and then start/stop states, and
 * SendStopRS485ParamAndStatus wraps the same two passes between a start-signal command and a
 * stop-signal command. Every command attaches the reply handler, sends, waits on the m_IsNext flag
 * that the handler sets, and then detaches the handler, so the calling thread is blocked for the
 * whole sequence.
 */
using System;
using Channel;
using System.Threading;

namespace ViewControl
{
    public class RS485ParamOperate
    {
        /// <summary>
        /// Set by SetParam; Dispose does nothing while it is still null.
        /// </summary>
        Common.IMainController m_MainController;

        /// <summary>
        /// Holds m_ListWPFRS485Param, the rows that every send pass walks through; the public send
        /// methods read it without a null check, so SetParam must run before them.
        /// </summary>
        WPFRS485WorkSetParam m_WPFRS485WorkSetParam = null;

        /// <summary>
        /// 提示工作流程下面还有内容要执行
        /// </summary>
        private bool m_IsNext = false;

        public void SetParam(WPFRS485WorkSetParam wpfRS485WorkSetParam,Common.IMainController mainController)
        {
            // The controller is stored before DelEvent because DelEvent reaches the hardware
            // control through m_MainController; it detaches any reply handler still attached
            // there, so a later AddEvent does not leave the handler subscribed twice.
            m_MainController = mainController;
            //从原先的事件中去掉参数返回
            DelEvent();
            m_WPFRS485WorkSetParam = wpfRS485WorkSetParam;
        }

        public void SendRS485ParamAndStatus()
        {
            // An empty list sends nothing and also skips both 500 ms pauses.
            if (m_WPFRS485WorkSetParam.m_ListWPFRS485Param.Count == 0)
            {
                return;
            }
            // Half-second pauses come before and after the sequence, and within one call
            // parameters are always sent before states.
            System.Threading.Thread.Sleep(500);
            StartOperate();
            SetStatus();
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// 定时器执行完毕后下发停止命令
        /// </summary>
        public void SendStopRS485ParamAndStatus()
        {
            if (m_WPFRS485WorkSetParam.m_ListWPFRS485Param.Count == 0)
            {
                return;
            }
            // Sequence: start signal with argument "1", a 1 s pause, parameters, states, another 1
            // s pause, then the stop signal with an empty argument; each step waits for its own
            // reply before the next one begins.
            SendRS485SignalStartCMD();
            System.Threading.Thread.Sleep(1000);
            StartOperate();
            SetStatus();
            System.Threading.Thread.Sleep(1000);
            SendRS485SignalStopCMD();
        }

        /// <summary>
        /// Sends parameters in two passes over the list: the first covers the types handled in the
        /// switch, and the second covers only SSJ and TDSP channels, so those always go out after
        /// all the others. Rows whose StartAndStopStatus is 2 are skipped in both passes. Each
        /// value list is a comma-joined string of Param fields; for example, Param1 = 3 and Param2
        /// = 1.5 on a WD channel give "3,1.5".
        /// </summary>
        private void StartOperate()
        {
            //正常下发
            string strparam = "";
            int MeasureType = 0;
            m_IsNext = false;
            for (int i = 0; i < m_WPFRS485WorkSetParam.m_ListWPFRS485Param.Count; i++)
            {
                WPFRS485BaseParam wpfrs485Param = m_WPFRS485WorkSetParam.m_ListWPFRS485Param[i];
                Channel.Channel_Key channelkey = new Channel_Key(wpfrs485Param.RS485HardChannel);
                MeasureType = wpfrs485Param.RS485HardChannel.MeasureType;
                // Reset for each row, so that a type with no case, or ShutterCtrl, leaves it empty
                // and no command is sent for that row.
                strparam = "";
                //在执行的过程中
                if (wpfrs485Param.StartAndStopStatus != 2)
                {
                    switch (MeasureType)
                    {
                        case (int)eMeasureType.eMeasureTypeRS485LSJSY_H://高度角
                        case (int)eMeasureType.eMeasureTypeRS485LSJSY_T://托院角
                            {
                                // H sends two values (Param1, Param2) and T sends four (Param1 to
                                // Param4).
                                if (MeasureType == (int)eMeasureType.eMeasureTypeRS485LSJSY_H)
                                {
                                strparam = string.Format("{0},{1}", wpfrs485Param.Param1, wpfrs485Param.Param2);
                                // logstr here is the class field; it is passed on and written to
                                // the log after this row's reply has arrived.
                                logstr = wpfrs485Param.RS485HardChannel.GetDetail() + ":\t" + strparam;
                                }
                                else
                                {
                                    strparam = string.Format("{0},{1},{2},{3}", wpfrs485Param.Param1, wpfrs485Param.Param2, wpfrs485Param.Param3, wpfrs485Param.Param4);
                                    logstr = wpfrs485Param.RS485HardChannel.GetDetail() + ":\t" + strparam;
                                }
                                break;
                            }
                        case (int)eMeasureType.eMeasureTypeRS485830ANeng://毅能达
                        case (int)eMeasureType.eMeasureTypeRS485WD://自动上下料机械手
                            {
                                strparam = string.Format("{0},{1}", wpfrs485Param.Param1, wpfrs485Param.Param2);
                                logstr = wpfrs485Param.RS485HardChannel.GetDetail() + ":\t" + strparam;
                                break;
                            }
                        case (int)eMeasureType.eMeasureTypeRS485Weogram://温度传感器
                            {
                                strparam = string.Format("{0},{1},{2},{3}", wpfrs485Param.Param1, wpfrs485Param.Param2, wpfrs485Param.Param3, wpfrs485Param.Param4);
                                logstr = wpfrs485Param.RS485HardChannel.GetDetail() + ":\t" + strparam;
                                break;
                            }
                        case (int)eMeasureType.eMeasureTypeRS485YDHCGQ://遥感灯
                            {
                                // Seven values, Param1 through Param7, in that order.
                                strparam = string.Format("{0},{1},{2},{3},{4},{5},{6}", wpfrs485Param.Param1, wpfrs485Param.Param2, wpfrs485Param.Param3, wpfrs485Param.Param4, wpfrs485Param.Param5, wpfrs485Param.Param6, wpfrs485Param.Param7);
                                logstr = wpfrs485Param.RS485HardChannel.GetDetail() + ":\t" + strparam;
                                break;
                            }
                        case (int)eMeasureType.eMeasureTypeRS485HUBY://虎博灯牌开关机
                            {
                                strparam = string.Format("{0}", wpfrs485Param.Param1);
                                logstr = wpfrs485Param.RS485HardChannel.GetDetail() + ":\t" + strparam;
                                break;
                            }
                        // No parameter string is built for this type, so the empty check below
                        // sends nothing.
                        case (int)eMeasureType.eMeasureTypeRS485ShutterCtrl://入瞳继功能控制
                            {
                                break;
                            }
                    }

                    if (strparam != "")
                    {
                        SendRS485ParamCMD(channelkey, strparam, logstr, wpfrs485Param.RS485HardChannel);
                    }
                }
            }

            // Second pass: only SSJ and TDSP rows are handled, and each is sent as soon as its
            // case matches, without the empty-string check used in the first pass.
            for (int i = 0; i < m_WPFRS485WorkSetParam.m_ListWPFRS485Param.Count; i++)
            {
                WPFRS485BaseParam wpfrs485Param = m_WPFRS485WorkSetParam.m_ListWPFRS485Param[i];
                Channel.Channel_Key channelkey = new Channel_Key(wpfrs485Param.RS485HardChannel);
                MeasureType = wpfrs485Param.RS485HardChannel.MeasureType;

                if (wpfrs485Param.StartAndStopStatus != 2)
                {
                    if (MeasureType == (int)eMeasureType.eMeasureTypeRS485SSJ
                        || MeasureType == (int)eMeasureType.eMeasureTypeRS485TDSP)
                    {
                        switch (MeasureType)
                        {
                            case (int)eMeasureType.eMeasureTypeRS485SSJ:
                                strparam = string.Format("{0},{1}", wpfrs485Param.Param1, wpfrs485Param.Param2);
                                logstr = wpfrs485Param.RS485HardChannel.GetDetail() + ":\t" + strparam;
                                SendRS485ParamCMD(new Channel_Key(wpfrs485Param.RS485HardChannel), strparam, logstr, wpfrs485Param.RS485HardChannel);
                                break;
                            case (int)eMeasureType.eMeasureTypeRS485TDSP:
                                strparam = string.Format("{0},{1},{2},{3}", wpfrs485Param.Param1, wpfrs485Param.Param2, wpfrs485Param.Param3, wpfrs485Param.Param4);
                                logstr = wpfrs485Param.RS485HardChannel.GetDetail() + ":\t" + strparam;
                                SendRS485ParamCMD(new Channel_Key(wpfrs485Param.RS485HardChannel), strparam, logstr, wpfrs485Param.RS485HardChannel);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends states in two passes. First every row with status 1 gets "1", then every row with
        /// status 0 gets "0"; rows with any other value, such as 2, get no state command. For rows
        /// with statuses [0, 1, 2], the order is row 1 and then row 0.
        /// </summary>
        private void SetStatus()
        {
            m_IsNext = false;
            // This local hides the logstr field and only carries the log text for each state
            // command.
            string logstr = "";
            //先停止通道
            for (int i = 0; i < m_WPFRS485WorkSetParam.m_ListWPFRS485Param.Count; i++)
            {
                WPFRS485BaseParam wpfrs485Param = m_WPFRS485WorkSetParam.m_ListWPFRS485Param[i];
                Channel.Channel_Key channelkey = new Channel_Key(wpfrs485Param.RS485HardChannel);
                if (wpfrs485Param.StartAndStopStatus == 1)
                {
                    logstr = "StopRS485" + wpfrs485Param.RS485HardChannel.GetDetail();
                    SendRS485StatusCMD(channelkey, "1", logstr, wpfrs485Param.RS485HardChannel);
                }
            }

            //再启动通道
            for (int i = 0; i < m_WPFRS485WorkSetParam.m_ListWPFRS485Param.Count; i++)
            {
                WPFRS485BaseParam wpfrs485Param = m_WPFRS485WorkSetParam.m_ListWPFRS485Param[i];
                Channel.Channel_Key channelkey = new Channel_Key(wpfrs485Param.RS485HardChannel);
                if (wpfrs485Param.StartAndStopStatus == 0)
                {
                    logstr = "StartRS485" + wpfrs485Param.RS485HardChannel.GetDetail();
                    SendRS485StatusCMD(channelkey, "0", logstr, wpfrs485Param.RS485HardChannel);
                }
            }
        }

        /// <summary>
        /// Shows str as a tip and polls m_IsNext every 100 ms. The only way out of the loop is for
        /// RS485ParamOperate_EventRS485AutoControl to set the flag, so without a reply the caller
        /// waits with no limit. The flag is cleared on exit so that the next command starts from
        /// false.
        /// </summary>
        private void WaitAnswer(string str)
        {
            m_MainController.ShowTip(str, false);
            while (!m_IsNext)
            {
                Thread.Sleep(100);
                if (m_IsNext)
                    break;
            }
            m_MainController.HideTip();
            m_IsNext = false;
        }

        /// <summary>
        /// 这是下发参数
        /// </summary>
        private void SendRS485ParamCMD(Channel.Channel_Key channelkey, string str, string logstr, Channel.HardChannel hard)
        {
            SetCMD((int)eAutoCmd.eSendRS485Param, channelkey, str, logstr, hard, "参数");
        }

        private void SendRS485StatusCMD(Channel.Channel_Key channelkey, string str, string logstr, Channel.HardChannel hard)
        {
            SetCMD((int)eAutoCmd.eSendRS485Status, channelkey, str, logstr, hard, "状态");
        }

        /// <summary>
        /// Runs one command. The reply handler is attached before RS485AutoControl so that a reply
        /// raised during that call is not lost; then WaitAnswer blocks, the handler is detached,
        /// and logstr is logged. str1 is only the word inserted into the tip and log texts.
        /// strLogEvent is set before sending because the reply handler writes it to the log.
        /// </summary>
        private void SetCMD(int cmd, Channel.Channel_Key channelkey, string str, string logstr, Channel.HardChannel hard, string str1)
        {
            AddEvent();
            m_MainController.ShowTip(string.Format("RS485{0}下发!", str1), false);
            WriteLogOperate.WriteLog(string.Format("正在设置RS485{0}，请稍后...", str1), LogType.RS485);
            strLogEvent = hard.GetDetail() + str1;
            m_MainController.GetHardWareCtrl().RS485AutoControl(cmd, channelkey, str, IntPtr.Zero);
            WaitAnswer(hard.GetDetail() + string.Format("正在设置{0}，请稍后...", str1));
            DelEvent();
            WriteLogOperate.WriteLog(logstr, LogType.RS485);
            m_MainController.HideTip();
        }

        private void SendRS485SignalStartCMD()
        {
            // The start signal carries "1", while the stop signal below carries an empty string.
            string strCAN = 1.ToString();
            SendStatusCMD((int)eAutoCmd.eSendSignalStart, "准备", strCAN);
        }

        private void SendRS485SignalStopCMD()
        {
            string strCAN = "";
            SendStatusCMD((int)eAutoCmd.eSendSignalStop, "结束", strCAN);
        }

        private void SendStatusCMD(int cmd, string strlog, string strCAN)
        {
            AddEvent();
            WriteLogOperate.WriteLog(string.Format("RS485参数及状态下发{0}!", strlog), LogType.RS485);
            strLogEvent = string.Format("单步{0}!", strlog);
            // A null channel key is passed, unlike the per-channel commands sent through SetCMD.
            m_MainController.GetHardWareCtrl().RS485AutoControl(cmd, null, strCAN, IntPtr.Zero);
            WaitAnswer(string.Format("{0}中...", strlog));
            DelEvent();
            //必须要发送成功才算退出，否则不退出
            m_MainController.HideTip();
        }

        /// <summary>
        /// Set for each row in StartOperate just before SendRS485ParamCMD, which receives it as its
        /// logstr argument.
        /// </summary>
        private string logstr = "";
        /// <summary>
        /// Prefix for the line the reply handler logs; SetCMD and SendStatusCMD set it before each
        /// send.
        /// </summary>
        private string strLogEvent = "";

        private void AddEvent()
        {
            m_MainController.GetHardWareCtrl().EventRS485AutoControl += RS485ParamOperate_EventRS485AutoControl;
        }

        private void DelEvent()
        {
            m_MainController.GetHardWareCtrl().EventRS485AutoControl -= RS485ParamOperate_EventRS485AutoControl;
        }


        /// <summary>
        /// Marks the pending command as answered for WaitAnswer and logs strLogEvent with a success
        /// suffix; it is attached only between AddEvent and DelEvent.
        /// </summary>
        void RS485ParamOperate_EventRS485AutoControl(object sender, EventArgs e)
        {
            m_IsNext = true;
            WriteLogOperate.WriteLog(strLogEvent + "下发反馈成功！", LogType.RS485);
        }

        /// <summary>
        /// Does nothing before SetParam has supplied a controller; otherwise it detaches the reply
        /// handler and hides any tip still showing.
        /// </summary>
        public void Dispose()
        {
            if (m_MainController == null)
                return;
            DelEvent();
            m_MainController.HideTip();
        }
    }
}
