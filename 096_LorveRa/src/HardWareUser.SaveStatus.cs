using Algorithm;
using ObdeVio;

namespace LorveRa
{
    public partial class HardWareUser
    {
        /// <summary>
        /// 存储结果是否正常：Sensor 存储成功返回空串，失败返回异常信息
        /// </summary>
        private static bool IsJudgeStatus(string strExceptionInfo)
        {
            return string.IsNullOrEmpty(strExceptionInfo);
        }

        /// <summary>
        /// 停止存储后到达的数据块只记录日志，不再存储
        /// </summary>
        private static void WriteDataSourceLayerLog(SampleData data)
        {
            Utility.WriteLog("DataSource not saved: MessageID " + data.m_nMessageID + " Group " + data.m_nChannelGroupID
                + " StartPos " + data.GetStartPos(0) + " Count " + data.GetPerChnCount(0), Utility.LogLevel.Info);
        }
    }
}
