/*
 * Runs a manual emergency stop through three outputs in order: an RS485 stop, the IO stop outputs,
 * then a CAN stop command. SetParam must supply the controller and stop settings before Operate
 * runs. SetSuddenStopCAN separately starts the CAN output process from the stop settings it is
 * given. Dispose releases only the RS485 helper.
 */
using Common;
using Channel;
namespace ViewControl
{
    //急停处理类
    public class SuddenStopOperate
    {
        OneStepIOOperate m_OneStepIOOperate;
        CANParamOperate m_CANParamOperate;
        RS485ParamOperate m_RS485ParamOperate;
        WPFAutoFaultStopParam m_WPFAutoFaultStopParam;
        IMainController m_MainController;
        public SuddenStopOperate()
        {
            //初始化急停输入IO
            m_OneStepIOOperate=new OneStepIOOperate();
            m_CANParamOperate = new CANParamOperate();
            m_RS485ParamOperate=new RS485ParamOperate();
        }
        /// <summary>
        /// Only stores references, so later changes to the settings object are seen by the next
        /// Operate.
        /// </summary>
        public void SetParam(IMainController mainController,WPFAutoFaultStopParam wpfAutoFaultStopParam)
        {
            m_WPFAutoFaultStopParam = wpfAutoFaultStopParam;
            m_MainController = mainController;
        }
        //急停执行
        public void Operate()
        {
            //串口急停
            m_RS485ParamOperate.SetParam(m_WPFAutoFaultStopParam.m_WPFRS485WorkSetParam, m_MainController);
            m_RS485ParamOperate.SendStopRS485ParamAndStatus();

            //IO输出
            m_OneStepIOOperate.SetParam(m_WPFAutoFaultStopParam.m_WPFIOWorkSetParam);
            m_OneStepIOOperate.JiTingOperateIO();

            //CAN 急停
            SendCANCmd(0);
        }
        private void SendCANCmd(int id)
        {
            string str1 = "开始执行手动急停CAN!";
            string str2 = "正在下发当前即将运行的CAN，请稍后...";
            // Leading field 1 is what separates this command from the automatic stop, which sends
            // 2.
            string strParam = string.Format("{0},{1}", 1, id);
            BaseParamOperate.SendCmd(m_MainController,(int)CmdType.Cmd_ManuSpCAN, strParam, str1, str2);
        }
        //设置急停CAN报文发送过程
        public void SetSuddenStopCAN(WPFAutoFaultStopParam wpfAutoFaultStopParam,IMainController mian)
        {
            m_CANParamOperate.SetParam(mian, wpfAutoFaultStopParam.m_WPFCANWorkSetParam, 0, 1);
            m_CANParamOperate.StartCANOutProcess(); 
        }
        public void Dispose()
        {
            m_RS485ParamOperate.Dispose();
        }
    }
}
