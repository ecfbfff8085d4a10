/*
 * Sends the CAN configuration held in one WPFCANWorkSetParam out to the hardware, one message at a
 * time. SetParam stores the controller, the parameter set, the step ID and the CAN type, and it
 * must be called before StartCANOutProcess, which reads them. For each message, the signals named
 * by its signal parameters are looked up through the online query. A new OperateCANOutProcess is
 * then given the stored settings and started on that message's hardware channel.
 */
using System.Collections.Generic;
using Common;
using Channel;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 下发CAN参数类
    /// </summary>
    public class CANParamOperate
    {
        /// <summary>
        /// 设置公共显示数据
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// CAN设置参数
        /// </summary>
        private WPFCANWorkSetParam m_WPFCANWorkSetParam;

        /// <summary>
        /// StepID
        /// 0  CAN正常下发C
        /// 0  CAN故障下发
        /// >0 CAN子步骤
        /// 这个是给子步骤用的
        /// </summary>
        private int m_StepID;


        /// <summary>
        /// 0代表正常CAN，1代表报警CAN，2代表自动急停CAN
        /// </summary>
        private int m_CANType;
        /// <summary>
        /// CAN参数设置类
        /// </summary>
        public CANParamOperate()
        {
        }

        /// <summary>
        /// 设置参数(无CAN数据读取)
        /// </summary>
        /// <param name="mainController"></param>
        /// <param name="wpfCANWorkSetParam"></param>
        /// <param name="stepID"></param>
        /// <param name="canType">0代表正常CAN，1代表报警CAN，2代表自动急停CAN</param>
        public void SetParam(IMainController mainController, WPFCANWorkSetParam wpfCANWorkSetParam, int stepID, int canType)
        {
            // Only stores references and sends nothing. Each call replaces all four values, so one
            // instance can be reused for several sends in a row, as OneOperateWorkFlow does.
            m_MainController = mainController;
            m_WPFCANWorkSetParam = wpfCANWorkSetParam;
            m_StepID = stepID;
            m_CANType = canType;
        }

        /// <summary>
        /// 发送CAN
        /// </summary>
        public void StartCANOutProcess()
        {
            OperateCANOutProcess operateCAN;
            foreach (WPFMessage wpfMessage in m_WPFCANWorkSetParam.m_ListWPFMessage)
            {
                operateCAN = new OperateCANOutProcess();
                List<Signal> sendSignalList = new List<Signal>();
                // Signals are collected in the same order as the message's signal parameters, and
                // each lookup result is added without a check.
                for (int j = 0; j < wpfMessage.m_CANMessageParam.m_WorkFlowSignalParam.Count; j++)//Signal
                {
                    Signal sendSignal = m_MainController.GetOnlineQuery().FindSignal(
                        wpfMessage.m_CANMessageParam.m_WorkFlowSignalParam[j].m_nSignalType, wpfMessage.m_CANMessageParam.m_WorkFlowSignalParam[j].m_SignalSerial);
                    sendSignalList.Add(sendSignal);
                }
                operateCAN.SetAllParam(m_MainController, m_WPFCANWorkSetParam, m_StepID, m_CANType);
                // The channel key comes from each message's own hardware channel, so messages in
                // one set can go out on different channels.
                operateCAN.Start(sendSignalList, wpfMessage.m_CANMessageParam, new Channel_Key(wpfMessage.m_HardwareInfo.m_HardChannel));
            }
        }

        /// <summary>
        /// 停止CAN
        /// 因取消了进程，该方法暂时无用
        /// </summary>
        public void StopCANOutProcess()
        {
        }
    }
}
