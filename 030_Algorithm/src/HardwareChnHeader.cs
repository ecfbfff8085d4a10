using System.Runtime.InteropServices;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// 硬件通道信号头（存入数据文件）：在SignalHeader之上记录通道标识、存盘数据类型和数据修正系数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class HardwareChnHeader : SignalHeader
    {
        public int m_nChannelGroupID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string m_strMachineIP = "";
        public int m_nMachineID;
        public int m_nMacChnID;
        public int m_nChannelID;
        public int m_nCellID;
        public int m_nChannelStyle;
        public int m_nDataType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string m_strClientSN = "";
        /// <summary>
        /// 存盘数据是否已修正，已修正时读出值 = 原值*m_ACoief + m_BCoief
        /// </summary>
        public bool m_IsCorrection;
        public float m_ACoief = 1;
        public float m_BCoief;

        /// <summary>
        /// 由硬件通道初始化通道标识
        /// </summary>
        public void InitHardHeader(HardChannel channel, int nDataType, string strClientSN)
        {
            m_nChannelGroupID = channel.m_nChannelGroupID;
            m_strMachineIP = channel.m_strMachineIP ?? "";
            m_nMachineID = channel.m_nMachineID;
            m_nMacChnID = channel.m_nMacChnID;
            m_nChannelID = channel.m_nChannelID;
            m_nCellID = channel.m_nCellID;
            m_nChannelStyle = channel.m_nChannelStyle;
            m_nDataType = nDataType;
            m_strClientSN = strClientSN ?? "";
        }
    }
}
