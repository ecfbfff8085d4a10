/*
 * Captures a snapshot of one signal channel's descriptive properties and supplies comparison
 * functions for ordering such snapshots. The Signal constructor copies each value once from the
 * source's getters. After that the object is a plain mutable holder with no link back to the
 * signal. Integer identifiers default to -1 to mark "not set", and the two static comparers treat
 * that as smaller than any assigned non-negative ID. Sort orders channels by type, then down the
 * group, machine, channel and cell hierarchy, with an internal index as the final tie-break, while
 * SortMachineID compares only channel group and machine.
 */
using System;
#pragma warning disable CS0108
namespace Algorithm
{
    /// <summary>
    /// 通道基本属性定义
    /// </summary>
    public class SignalInfo
    {
        /// <summary>
        /// Leaves every field at its declared default: SignalType and the integer IDs at -1,
        /// IsOnLine true, strings null, and the remaining numbers and flags zero or false.
        /// </summary>
        public SignalInfo()
        {
        }

        /// <summary>
        /// 从信号读取信息；信号为null时各项保持未设置
        /// </summary>
        public SignalInfo(Signal signal)
        {
            // Returning early keeps the declared defaults, so a null signal yields the same state
            // as the parameterless constructor.
            if (signal == null)
                return;
            // Each getter is called once and its result stored, so later changes on the signal are
            // not reflected here. RunSerialNumber, RunName, Index, IsAssicateMac, UserCustomPos,
            // IsUserDefine and m_MacName are not read from the signal and keep their defaults, so
            // callers must set them separately.
            m_SignalType = signal.GetSignalType();
            m_SerialNumber = signal.GetSerialNumber();
            m_Name = signal.GetName();
            m_Detail = signal.GetSignalDetail();
            m_Unit = signal.GetUnit();
            m_SampleFreq = signal.GetSampleFreq();
            m_Valid = signal.IsSignalValid();
            m_IsSignalOn = signal.IsSignalStatusON();
            // IsOnLine is taken from IsRealTime, which replaces its default of true.
            m_IsOnLine = signal.IsRealTime();
            m_MachineIP = signal.GetMachineIP();
            m_ChannelGroupID = signal.GetChannelGroupID();
            m_ChannelId = signal.GetChannelID();
            m_InstrumentType = signal.GetInstrumentType();
            m_MachineID = signal.GetMachineID();
            m_MacChnID = signal.GetMacChnID();
            // GetMacCellID feeds CellID, the key that Sort compares right after MacChnID.
            m_CellID = signal.GetMacCellID();
            m_MeasureType = signal.GetMeasureType();
            m_MeterageType = signal.GetMeterageType();
        }

        /// <summary>
        /// -1 marks a type not yet known, and Sort compares this field first, so unset types come
        /// before every type numbered 0 or higher.
        /// </summary>
        private int m_SignalType = -1;
        /// <summary>
        /// 数据类型
        /// </summary>
        public int SignalType
        {
            get
            {
                return m_SignalType;
            }
            set
            {
                m_SignalType = value;
            }
        }
        private string m_RunSerialNumber;
        /// <summary>
        /// 实例ID
        /// </summary>
        public string RunSerialNumber
        {
            get
            {
                return m_RunSerialNumber;
            }
            set
            {
                m_RunSerialNumber = value;
            }
        }
        private string m_RunName;
        /// <summary>
        /// 实例名称
        /// </summary>
        public string RunName
        {
            get
            {
                return m_RunName;
            }
            set
            {
                m_RunName = value;
            }
        }
        private string m_SerialNumber;
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return m_SerialNumber;
            }
            set
            {
                m_SerialNumber = value;
            }
        }
        private string m_Name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        private string m_Detail;
        /// <summary>
        /// 备注
        /// </summary>
        public string Detail
        {
            get
            {
                return m_Detail;
            }
            set
            {
                m_Detail = value;
            }
        }
        private string m_Unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                return m_Unit;
            }
            set
            {
                m_Unit = value;
            }
        }
        /// <summary>
        /// Copied from GetSampleFreq; it stays 0 when no signal was supplied.
        /// </summary>
        private float m_SampleFreq;
        /// <summary>
        /// 采样率
        /// </summary>
        public float SampleFreq
        {
            get
            {
                return m_SampleFreq;
            }
            set
            {
                m_SampleFreq = value;
            }
        }
        private bool m_Valid;
        /// <summary>
        /// 是否计算显示状态标志
        /// </summary>
        public bool Valid
        {
            get
            {
                return m_Valid;
            }
            set
            {
                m_Valid = value;
            }
        }
        private bool m_IsSignalOn;
        /// <summary>
        /// 通道显示状态标志
        /// </summary>
        public bool IsSignalOn
        {
            get
            {
                return m_IsSignalOn;
            }
            set
            {
                m_IsSignalOn = value;
            }
        }
        /// <summary>
        /// Defaults to true, unlike the other flags, so an instance built without a signal reports
        /// itself online.
        /// </summary>
        private bool m_IsOnLine = true;
        /// <summary>
        /// 在线状态标志
        /// </summary>
        public bool IsOnLine
        {
            get
            {
                return m_IsOnLine;
            }
            set
            {
                m_IsOnLine = value;
            }
        }
        private string m_MachineIP;
        /// <summary>
        /// 所属设备IP
        /// </summary>
        public string MachineIP
        {
            get
            {
                return m_MachineIP;
            }
            set
            {
                m_MachineIP = value;
            }
        }
        /// <summary>
        /// Protected and never assigned in this class; it is read only through ChannelName.
        /// </summary>
        protected string m_MacName;
        /// <summary>
        /// The channel group is the first hardware level that both comparers check, ahead of
        /// MachineID.
        /// </summary>
        private int m_ChannelGroupID = -1;
        /// <summary>
        /// 通道组号
        /// </summary>
        public int ChannelGroupID
        {
            get
            {
                return m_ChannelGroupID;
            }
            set
            {
                m_ChannelGroupID = value;
            }
        }
        private int m_ChannelId = -1;
        /// <summary>
        /// 基本通道ID
        /// </summary>
        public int ChannelId
        {
            get
            {
                return m_ChannelId;
            }
            set
            {
                m_ChannelId = value;
            }
        }
        private int m_InstrumentType = -1;
        /// <summary>
        /// 设备类型
        /// </summary>
        public int InstrumentType
        {
            get
            {
                return m_InstrumentType;
            }
            set
            {
                m_InstrumentType = value;
            }
        }
        private int m_MachineID = -1;
        /// <summary>
        /// 位于系统中设备层的序列号
        /// </summary>
        public int MachineID
        {
            get
            {
                return m_MachineID;
            }
            set
            {
                m_MachineID = value;
            }
        }
        private int m_MacChnID = -1;
        /// <summary>
        /// 位于设备中的通道层的序列号
        /// </summary>
        public int MacChnID
        {
            get
            {
                return m_MacChnID;
            }
            set
            {
                m_MacChnID = value;
            }
        }
        private int m_CellID = -1;
        /// <summary>
        /// 设备层下的子层的序列号
        /// </summary>
        public int CellID
        {
            get
            {
                return m_CellID;
            }
            set
            {
                m_CellID = value;
            }
        }
        /// <summary>
        /// The Signal constructor gives Index no value. Index is Sort's final tie-breaker, so two
        /// channels with identical hierarchy IDs are ordered apart only if callers assign them
        /// different indexes.
        /// </summary>
        private int m_Index = -1;
        /// <summary>
        /// 内部排序序号
        /// </summary>
        public int Index
        {
            get
            {
                return m_Index;
            }
            set
            {
                m_Index = value;
            }
        }
        private bool m_IsAssicateMac;
        /// <summary>
        /// 内部关联标志
        /// </summary>
        public bool IsAssicateMac
        {
            get
            {
                return m_IsAssicateMac;
            }
            set
            {
                m_IsAssicateMac = value;
            }
        }

        /// <summary>
        /// 基本通道类型
        /// </summary>
        private int m_UserCustomPos;
        /// <summary>
        /// 基本通道类型
        /// </summary>
        public int UserCustomPos
        {
            get
            {
                return m_UserCustomPos;
            }
            set
            {
                m_UserCustomPos = value;
            }
        }

        private bool m_IsUserDefine;
        /// <summary>
        /// 选择标志
        /// </summary>
        public bool IsUserDefine
        {
            get
            {
                return m_IsUserDefine;
            }
            set
            {
                m_IsUserDefine = value;
            }
        }

        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName
        {
            // Read-only; returns null unless a derived class assigns m_MacName.
            get
            {
                return m_MacName;
            }
        }

        private int m_MeasureType;
        /// <summary>
        /// 测量类型
        /// </summary>
        public int MeasureType
        {
            get
            {
                return m_MeasureType;
            }
            set
            {
                m_MeasureType = value;
            }
        }

        private int m_MeterageType;
        /// <summary>
        /// 计量类型
        /// </summary>
        public int MeterageType
        {
            get
            {
                return m_MeterageType;
            }
            set
            {
                m_MeterageType = value;
            }
        }

        /// <summary>
        /// A comparison usable with List&lt;SignalInfo&gt;.Sort: it orders by SignalType, then
        /// ChannelGroupID, MachineID, MacChnID, CellID and Index, and the first key that differs
        /// decides. For each key, greater returns 1, a difference otherwise means first is smaller
        /// and returns -1, and equality falls through to the next key. Example: with both
        /// SignalType 3 and ChannelGroupID 0 against 2, the result is -1 without looking further.
        /// Null arguments raise NullReferenceException.
        /// </summary>
        static public int Sort(SignalInfo first, SignalInfo second)
        {
            if (first.SignalType > second.SignalType)
            {
                return 1;
            }
            // This is reached only when first is not greater, so inequality here means first is
            // smaller.
            if (first.SignalType != second.SignalType)
            {
                return -1;
            }
            if (first.ChannelGroupID > second.ChannelGroupID)
            {
                return 1;
            }
            if (first.ChannelGroupID != second.ChannelGroupID)
            {
                return -1;
            }
            if (first.MachineID > second.MachineID)
            {
                return 1;
            }
            if (first.MachineID != second.MachineID)
            {
                return -1;
            }
            if (first.MacChnID > second.MacChnID)
            {
                return 1;
            }
            if (first.MacChnID != second.MacChnID)
            {
                return -1;
            }
            if (first.CellID > second.CellID)
            {
                return 1;
            }
            if (first.CellID != second.CellID)
            {
                return -1;
            }
            if (first.Index > second.Index)
            {
                return 1;
            }
            if (first.Index != second.Index)
            {
                return -1;
            }
            // Zero only when all six keys match, for example a channel compared with itself.
            return 0;
        }
        /// <summary>
        /// A coarser comparison on ChannelGroupID then MachineID only, ignoring SignalType and the
        /// lower levels. Group 1/machine 4 against group 1/machine 7 returns -1. Any two channels
        /// of the same machine compare as 0, so List&lt;T&gt;.Sort, being unstable, may reorder
        /// them among themselves.
        /// </summary>
        static public int SortMachineID(SignalInfo first, SignalInfo second)
        {
            if (first.ChannelGroupID > second.ChannelGroupID)
            {
                return 1;
            }
            if (first.ChannelGroupID != second.ChannelGroupID)
            {
                return -1;
            }
            if (first.MachineID > second.MachineID)
            {
                return 1;
            }
            if (first.MachineID != second.MachineID)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 阶次分析相关的信号类别，取SIGNAL_TYPE中同义的值(树中没有记载对应关系：SORO按转速信号、CTC按键相信号推定)
        /// </summary>
        public enum E_SIGNAL_CLASS_TYPE
        {
            /// <summary>
            /// Member values are taken from SIGNAL_TYPE, so a SignalType number can be cast to this
            /// enum and matched against these members.
            /// </summary>
            ORDER = SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT,                  //阶次谱
            SORO = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE,   //转速
            CTC = SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE,            //键相
        }
    }
}
