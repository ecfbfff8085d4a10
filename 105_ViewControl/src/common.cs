/*
 * Declares two enums whose last members alias earlier ones, so Time equals TimeData and 标记名称
 * equals ChannelName, all zero.
 */
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 数据类型定义
    /// </summary>
    public enum DisplayDataType
    {
        TimeData = 0, // 定时采集
        YBH,         // 样本号
        Time = TimeData, // 定时采集(MainPanel所用的名称)
    }

    public enum NameType
    {
        ChannelName = 0,
        ChannelDetail,
        标记名称 = ChannelName, // 信号名(BaseChannel所用的名称)
    }
}
