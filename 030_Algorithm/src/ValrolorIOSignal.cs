using Channel;

namespace Algorithm
{
    /// <summary>
    /// 莫格位置IO信号：每个点为0/1开关状态，数据在组的多通道文件里
    /// </summary>
    public class ValrolorIOSignal : HardWareSignal
    {
        public ValrolorIOSignal()
        {
            m_SignalAttri = new HardChnAttri();
            m_Header = new HardwareChnHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = (int)SignalType.SIGNAL_IO;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        /// <summary>
        /// 组文件中按通道号存放，每点一个字节（与组的PickOwnData所取相同）
        /// </summary>
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            return ReadByteSerialFromFile(GetHardChnAttri().m_nChnID, nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup group, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, group, bUpdate);
            UpdateHardSignalAttri((HardChnAttri)m_SignalAttri, (HardwareChnHeader)m_Header, channel, group, bUpdate, (int)SignalType.SIGNAL_IO, false);
            if (!bUpdate)
            {
                // 开关量只有0和1
                ChangeMaxMinValue(1.5, -0.5);
            }
            m_SignalAttri.m_IsInside = false;
        }
    }
}
