using System.Collections.Generic;
using Algorithm;
using Channel;
using Common;

namespace ViewControl
{
    /// <summary>
    /// Sends one CAN message of a work-flow step cyclically (CANParamOperate starts one per
    /// message): the time-analysis CAN output process over the step's work-flow signals.
    /// </summary>
    public class OperateCANOutProcess : CANOutProcess
    {
        /// <summary>
        /// The cyclic send needs none of the step's context: it packs the signals Start hands it.
        /// </summary>
        /// <param name="canType">0 a step's CAN, 1 the alarm CAN, 2 the automatic stop CAN</param>
        public void SetAllParam(IMainController mainController, WPFCANWorkSetParam wpfCANWorkSetParam, int stepID, int canType)
        {
        }

        public void Start(List<Signal> lst, WorkFlowCANMessageParam canMsgParam, Channel_Key channelkey)
        {
            // the output process packs m_SignalParam in the order of the signal list
            canMsgParam.m_SignalParam = canMsgParam.m_WorkFlowSignalParam.ConvertAll<CANSignalParam>(s => s);
            if (canMsgParam.m_nOutputCyc <= 0)
            {
                return;
            }
            Start(lst, canMsgParam, channelkey, false);
        }
    }
}
