using System;
using System.Xml;
using Channel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 硬件通道信号属性：在SignalAttri之上记录通道类型(ChannelStyle)、存盘数据类型和数据序号
    /// </summary>
    public class HardChnAttri : SignalAttri
    {
        public const string XML_CHANNEL_STYLE = "ChannelStyle";
        public const string XML_DATATYPE = "DataType";
        public const string XML_DATAINDEX = "DataIndex";
        public const string XML_MODALPARAM = "ModalParam";

        /// <summary>
        /// 通道类型（HardChannel.m_nChannelStyle）
        /// </summary>
        public int m_nChannelStyle;
        /// <summary>
        /// 存盘数据类型（ChannelGroup.GetDataType）
        /// </summary>
        public int m_nDataType;

        /// <summary>
        /// 本属性所记录的硬件通道标识（与 HardWareSignal.GetChannelKey 取法相同）
        /// </summary>
        public Channel_Key GetChannelKey()
        {
            Channel_Key key = new Channel_Key();
            key.m_nChannelStyle = m_nChannelStyle;
            key.m_strIP = m_MachineIP;
            key.m_nChannelGroupID = m_nChannelGroupID;
            key.m_nChannelID = m_nChnID;
            key.m_nCellID = m_MacCellID;
            key.m_nMachineID = m_MacChnID;
            key.m_nMacChnID = m_MacChnID;
            return key;
        }

        /// <summary>
        /// 由硬件通道初始化通道标识
        /// </summary>
        public void InitHardAttri(HardChannel channel, int nDataType)
        {
            m_MachineIP = channel.m_strMachineIP;
            m_nChannelGroupID = channel.m_nChannelGroupID;
            m_MachineID = channel.m_nMachineID;
            m_nChnID = (UInt16)channel.m_nChannelID;
            m_MacChnID = (UInt16)channel.m_nMacChnID;
            m_MacCellID = (byte)channel.m_nCellID;
            m_IsAssicate = channel.m_bAssicateInstrument;
            m_nChannelStyle = channel.m_nChannelStyle;
            m_nInstrumentType = (ushort)channel.m_nInstrumentType;
            m_nInterfaceType = (byte)channel.m_nInterfaceType;
            m_nDataType = nDataType;
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, XML_CHANNEL_STYLE, ref m_nChannelStyle);
            ExtFun.GetValue(node, XML_DATATYPE, ref m_nDataType);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, XML_CHANNEL_STYLE, m_nChannelStyle);
            ExtFun.AddChild(node, XML_DATATYPE, m_nDataType);
        }
    }
}
