using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 时域通道的信号头：AD基准、电压基准、满度电压以及离线换算所需的测量参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class TimeHeader : HardwareChnHeader
    {
        public int m_nADBase;
        public float m_fltVoltageBase;
        public float m_fltFullVoltage;
        public float m_fltPosCoief = 1;
        public byte m_nPtType;
        public byte m_nLinkType;
        public byte m_nThermoType;
        public float m_fltCoolTemperature;
        public float m_fltCurrentBaseValue;
        public short m_nRepairGroupChannelID;
        public short m_nRepairChnID;
        public sbyte m_nRepairCellID;

        /// <summary>
        /// 测量参数改变后，由通道属性更新信号头中的测量信息
        /// </summary>
        public void UpdateMeasureInfo(TimeChnAttri attri)
        {
            m_MeasureType = attri.m_MeasureType;
            m_MeterageType = attri.m_MeterageType;
            m_EngUnit = attri.m_DataUnit ?? "";
            m_fltPosCoief = attri.m_fltPosCoief;
            m_nPtType = attri.m_nPtType;
            m_nLinkType = attri.m_nLinkType;
            m_nThermoType = attri.m_nThermoType;
            m_fltCoolTemperature = attri.m_fltCoolTemperature;
            m_fltCurrentBaseValue = attri.m_fltCurrentBaseValue;
            m_nRepairGroupChannelID = attri.m_nRepairGroupChannelID;
            m_nRepairChnID = attri.m_nRepairChnID;
            m_nRepairCellID = attri.m_nRepairCellID;
        }
    }
}
