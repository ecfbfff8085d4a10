using System.Collections.Generic;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// 输出统计量信号：组文件的每条记录为8字节位置加每个通道一个float，本信号取第m_nDataIndex个
    /// </summary>
    public class OutStatSignal : HardWareSignal
    {
        protected StaticPosProcess m_DataIndexProcess;

        public OutStatSignal()
        {
            m_SignalAttri = new OutStatAttri();
            m_Header = new HardwareChnHeader();
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_SignalType = (int)E_SignalType.emOutStatType;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = true;
        }

        public OutStatAttri GetOutStatAttri()
        {
            return (OutStatAttri)m_SignalAttri;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override int GetDataIndex()
        {
            return GetOutStatAttri().m_nDataIndex;
        }

        public void SetDataIndex(StaticPosProcess lstIndex)
        {
            m_DataIndexProcess = lstIndex;
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup group, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, group, bUpdate);
            OutStatAttri attri = GetOutStatAttri();
            UpdateHardSignalAttri(attri, (HardwareChnHeader)m_Header, channel, group, bUpdate, (int)E_SignalType.emOutStatType, true);
            // 组文件按通道顺序存放，每条记录的通道数为组的通道数
            attri.m_nNumber = group.GetChannelNumber();
            attri.m_nDataIndex = channel.m_nChannelID - group.GetChannelFirst();
        }

        public override long ReadStatDataFromFile(int nBlockIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime || m_DataIndexProcess == null)
            {
                return base.ReadStatDataFromFile(nBlockIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            lstzdata = new List<float[]>();
            OutStatAttri attri = GetOutStatAttri();
            return ReadStaticFloatFromFile(m_DataIndexProcess, nBlockIndex, iStart, iCount, attri.m_nNumber, attri.m_nDataIndex,
                delegate(float value) { return value; }, out lstYData, out lstXData);
        }
    }
}
