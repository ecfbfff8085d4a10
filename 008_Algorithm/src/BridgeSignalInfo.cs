/*
 * Describes one configured output channel: its position (machine, channel, running index), the
 * sensor ID sent with its values, and the live signal matched to it.
 */
using System;
using System.Windows;
using ObdeVio;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// 遥测数据信息
    /// </summary>
    public class BridgeSignalInfo
    {
        public int Index { get; set; }
        public Signal Signal { get; set; }
        /// <summary>
        /// 信号ID（整型传感器ID或者遥测点ID）
        /// </summary>
        public int SensorID { get; set; }
        /// <summary>
        /// 信号类型
        /// </summary>
        public int SignalType { get; set; }

        /// <summary>
        /// 机器ID
        /// </summary>
        public int MachineID { get; set; }
        
        /// <summary>
        /// 通道ID
        /// </summary>
        public int ChannelID { get; set; }

        /// <summary>
        /// 通道组ID
        /// </summary>
        public int ChannelGroupId { get; set; }

        public BridgeSignalInfo()
        {
            // -1 marks IDs not yet set, and a null Signal means no live signal matched; such
            // entries are filtered out before sending.
            Signal = null;
            SignalType = -1;
            MachineID = -1;
            ChannelID = -1;
            ChannelGroupId = -1;
        }
        public void Dispose()
        {
        }
    }
}
