/*
 * Enumerates parameter kinds such as data type, trigger mode and output type, plus two numbered
 * groups of reference channel, upper, lower and alarm values.
 */
namespace ViewControl
{


    public enum ParamType
    {
        DataType,//数据类型
        SignalType,//信号类别
        SignalSerial,//信号序号
        TrigMode,//触发方式
        KeepTime,//保持时间
        TriggerLevel,//触发门槛
        OutputType,//输出方式
        SignalStatus,//信号状态
        ChannelID,
        RefChn1,
        RefUpValue1,
        RefLowValue1,
        AlarmValue1,
        RefChn2,
        RefUpValue2,
        RefLowValue2,
        AlarmValue2,
    }
}
