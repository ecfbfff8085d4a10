using System;

namespace Algorithm
{
    /// <summary>
    /// Writes to instrument outputs addressed by channel group, instrument IP and channel; only the
    /// digital IO write also takes a cell.
    /// </summary>
    public interface IWriteIO
    {
        /// <summary>
        /// 写IO输出通道值
        /// </summary>
        /// <param name="groupID">针组序号</param>
        /// <param name="ip">IP</param>
        /// <param name="channelID">通道号</param>
        /// <param name="cellID">针号</param>
        /// <param name="value">输出值</param>
        /// <returns>True：成功；False：失败</returns>
        bool WriteIOChnOutputValue(Int32 groupID, string ip, Int32 channelID,
            Int32 cellID, Int32 value);
        /// <summary>
        /// 写PWM通道占空比
        /// </summary>
        /// <param name="groupID">针组序号</param>
        /// <param name="ip">IP</param>
        /// <param name="channelID">通道号</param>
        /// <param name="fltValue">占空比</param>
        /// <returns>True：成功；False：失败</returns>
        bool WritePWMChnDutyValue(Int32 groupID, string ip, Int32 channelID,
            Single fltValue);

        /// <summary>
        /// 获取PWM通道占空比
        /// </summary>
        /// <param name="groupID">针组序号</param>
        /// <param name="ip">IP</param>
        /// <param name="channelID">通道号</param>
        /// <param name="fltValue">占空比</param>
        /// <returns>True：成功；False：失败</returns>
        bool GetPWMChnDutyValue(Int32 groupID, string ip, Int32 channelID,out Single fltValue);

        /// <summary>
        /// 发送报警通道信号
        /// </summary>
        /// <param name="status">状态</param>
        /// <returns></returns>
        bool SendAlarmStatus(Int32 status);
        /// <summary>
        /// Sends an alarm status like SendAlarmStatus, on a separate alarm output.
        /// </summary>
        bool SendHBAlarmStatus(Int32 status);
    }
}
