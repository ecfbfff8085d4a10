/*
 * Static helpers for view code: they read a signal's newest sample, send RS485 control commands
 * and read timing limits from the hardware configuration file. SendCmd and SendStopCMD subscribe
 * to the hardware feedback event and clear the shared m_IsNext flag. They then send the command
 * and block in WaitAnswer until the handler sets the flag, and unsubscribe at the end. The flag is
 * static, so all these calls share one wait state. CompareTimeValueMin uses GetDataFromFile to
 * raise a user-set time to the configured minimum.
 */
using System;
using Common;
using ObdeVio;

namespace ViewControl
{
    public class BaseParamOperate
    {
        /// <summary>
        /// 获取流水线上信号最近一个的值
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static float GetLastData(Algorithm.Signal signal)
        {
            // The result stays 0 when the signal is neither a stat serial nor a time serial, or
            // when the read returns no data.
            float fValue = 0.0f;
            if (signal.IsStatSerial())
            {
                // 统计流水线
                fValue = signal.GetLastStatBufferValue();
            }
            else if (signal.IsTimeSerial())
            {
                // 时间流水线
                long lSerialEndPos = signal.GetSerialBufferEndPos();
                // Reads at most the last five samples. An end of 3 gives a begin of -2, clamped to
                // 0, and a length of 3. An end of 0 gives a length of 0, which is forced to 1.
                long lBeginPos = lSerialEndPos - 5;
                if (lBeginPos < 0)
                {
                    lBeginPos = 0;
                }
                Int64 lReadLength = lSerialEndPos - lBeginPos;
                if (lReadLength <= 0)
                {
                    lReadLength = 1;
                }

                // 读取数据
                float[] xValue = null;
                float[] yValue = null;
                Int64 lReadCounter = signal.ReadSerialDataFromBuffer(0, lBeginPos, lReadLength, ref yValue, ref xValue, false);
                if (lReadCounter > 0 && yValue != null && yValue.Length > 0)
                {
                    // The last element read is the newest sample: with end 100 it is the sample at 99.
                    fValue = yValue[yValue.Length - 1];
                }
            }
            return fValue;
        }

        /// <summary>
        /// The feedback handler sets this flag and WaitAnswer consumes it; being static, it is one
        /// flag for every command sender.
        /// </summary>
        private static bool m_IsNext = false; // 收到反馈，主串就发下一条指令
        public static void SendCmd(IMainController m_MainController, int cmd, string typeAndID, string log, string showStr)
        {
            m_MainController.ShowTip(showStr, false);
            // The flag is cleared and the handler subscribed before sending, so an earlier reply
            // cannot end this wait and a quick reply is not missed.
            m_IsNext = false;
            m_MainController.GetHardWareCtrl().EventRS485AutoControl += new EventHandler<EventArgs>(m_HardWare_EventRS485AutoControl);
            WriteLogOperate.WriteLog(string.Format("准备{0}", log), LogType.SingleStart);
            // 调用硬件层函数，执行继电器的开启
            m_MainController.GetHardWareCtrl().RS485AutoControl(cmd, null, typeAndID, IntPtr.Zero);
            // Blocks the calling thread until feedback arrives. Unsubscribing afterwards matters
            // because each += adds another handler.
            WaitAnswer();
            m_MainController.GetHardWareCtrl().EventRS485AutoControl -= m_HardWare_EventRS485AutoControl;
            WriteLogOperate.WriteLog(log, LogType.SingleStart);
            m_MainController.HideTip();
        }

        public static void SendStopCMD(IMainController m_MainController, int stopType)
        {
            m_MainController.GetHardWareCtrl().EventRS485AutoControl += new EventHandler<EventArgs>(m_HardWare_EventRS485AutoControl);
            m_IsNext = false;
            m_MainController.ShowTip("正在结束流程...", false);
            WriteLogOperate.WriteLog("自动化停止!", LogType.AutoStop);
            // Sends command code 0x01 with the stop type as text, then waits the same way SendCmd
            // does.
            m_MainController.GetHardWareCtrl().RS485AutoControl(0x01, null, stopType.ToString(), IntPtr.Zero);//发送停止命令
            WaitAnswer();
            m_MainController.GetHardWareCtrl().EventRS485AutoControl -= m_HardWare_EventRS485AutoControl;
            m_MainController.HideTip();
        }
        // RS485协议的下端结果反馈成功事件
        static void m_HardWare_EventRS485AutoControl(object sender, EventArgs e)
        {
            m_IsNext = true; // 收到反馈，主串就发下一条指令
            WriteLogOperate.WriteLog("反馈成功!", LogType.CAN);
        }

        /// <summary>
        /// 一直等到RS485反馈为执行成功才结束此方法
        /// </summary>
        private static void WaitAnswer()
        {
            // Polls every 50 ms, and the flag is reset on exit so the next send starts from false.
            while (!m_IsNext)
            {
                System.Threading.Thread.Sleep(50);
                if (m_IsNext) break;
            }
            m_IsNext = false;
        }

        /// <summary>
        /// 供数据采集调用的：从配置文件中读取 数据
        /// </summary>
        /// <param name="strName"></param>
        /// <returns>float</returns>
        public static float GetDataFromFile(string strName)
        {
            // Falls back to 2.0 when the key is missing, empty or not a float.
            float fMin = 2.0f;
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);

            #region 读取最小稳定时间
            string strMinTime = ini.ReadString("SystemParameter", strName, "");
            if (!string.IsNullOrEmpty(strMinTime))
            {
                float fValue;
                if (float.TryParse(strMinTime, out fValue))
                {
                    return fValue;
                }
            }

            #endregion
            return fMin;
        }

        /// <summary>
        /// 用配置文件中的时间与用户设置的时间相比，取最大的时间
        /// </summary>
        /// <param name="strININame">数据在配置文件中的名称</param>
        /// <param name="strUnit">用户设置值的时间单位，配置文件中的值以秒为单位</param>
        /// <param name="value">用户设置的值</param>
        /// <returns></returns>
        public static float CompareTimeValueMin(string strININame, string strUnit, float value)
        {
            //取最大值
            float returnVal = value;

            float dataFromDB = GetDataFromFile(strININame);
            // The configured value is in seconds. With unit min, a value of 0.02 (1.2 s) and a
            // config value of 2, the result is 2/60 ≈ 0.033. Any other unit returns the value
            // unchanged.
            if (strUnit == STR_PARAM_DEFINE.STR_TIMEUNIT_MIN)
            {
                if (value * 60 < dataFromDB)
                {
                    returnVal = dataFromDB / 60;
                }
            }
            else if (strUnit == STR_PARAM_DEFINE.STR_TIMEUNIT_SEC)
            {
                if (value < dataFromDB)
                {
                    returnVal = dataFromDB;
                }
            }
            return returnVal;
        }
    }
}
