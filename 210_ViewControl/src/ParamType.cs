/*
 * Names the kinds of channel parameters, from data and signal type through trigger and I/O
 * settings to two numbered sets of reference channel, limits and alarm value.
 */
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    public enum ParamType
    {
        DataType,

        SignalType,

        SignalSerial,

        /// <summary>
        /// Rise or down
        /// </summary>
        TrigMode,

        KeepTime,

        TriggerLevel,

        OutputType,

        /// <summary>
        /// I/O--0:close,1:open
        /// </summary>
        SignalStatus,

        ChannelID,

        RefChn1,

        RefUpValue1,

        RefLowValue1,

        AlarmValue1,

        RefChn2,

        RefUpValue2,

        RefLowValue2,

        AlarmValue2
    };
}
