using Channel;

namespace Algorithm
{
    /// <summary>
    /// 信号源通道信号
    /// </summary>
    public class SignalSourceSignal : HardWareSignal
    {
        public SignalSourceSignal()
        {
            m_SignalAttri = new HardChnAttri();
            m_Header = new HardwareChnHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = (int)DHSignalType.SignalType_SignalSource;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = true;
        }

        public HardChnAttri GetSignalSourceAttri()
        {
            return (HardChnAttri)m_SignalAttri;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup group, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, group, bUpdate);
            UpdateHardSignalAttri(GetSignalSourceAttri(), (HardwareChnHeader)m_Header, channel, group, bUpdate,
                (int)DHSignalType.SignalType_SignalSource, channel.IsExtraSignalSource());
        }
    }
}
