using System.Collections.Generic;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// RS422通道按拆分数分成的信号之一：记录为8字节位置加m_nSplitCount个float，本信号取第m_nDataIndex个
    /// </summary>
    public class RS422Signal : HardWareSignal
    {
        protected StaticPosProcess m_DataIndexProcess;

        public RS422Signal()
        {
            m_SignalAttri = new RS422ChnAttri();
            m_Header = new HardwareChnHeader();
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_RS422;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = true;
        }

        public RS422ChnAttri GetRS422Attri()
        {
            return (RS422ChnAttri)m_SignalAttri;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public void SetDataIndex(StaticPosProcess lstIndex)
        {
            m_DataIndexProcess = lstIndex;
        }

        /// <summary>
        /// 本信号在每条记录中的序号
        /// </summary>
        public int GetSaveDataIndex()
        {
            return GetRS422Attri().m_nDataIndex;
        }

        public override int GetDataIndex()
        {
            return GetRS422Attri().m_nDataIndex;
        }

        /// <summary>
        /// 按通道的第nIndex个拆分值更新属性；通道已不是RS422通道或拆分数不够时返回false（需重建算法）
        /// </summary>
        public bool Update422SignalAttri(HardChannel channel, ChannelGroup group, int nIndex)
        {
            RS422Param param = channel.m_MeasureInfo as RS422Param;
            if (param == null || nIndex >= param.GetSplitCount())
            {
                return false;
            }
            RS422ChnAttri attri = GetRS422Attri();
            bool bUpdate = !string.IsNullOrEmpty(GetName());
            string strOldName = GetName();
            base.UpdateSignalAttri(channel, group, bUpdate);
            UpdateHardSignalAttri(attri, (HardwareChnHeader)m_Header, channel, group, bUpdate, SIGNAL_TYPE.SIGNAL_TYPE_RS422, false);
            string strDefault = GetName();
            if (!bUpdate || !strOldName.StartsWith(strDefault))
            {
                // 同一通道的各拆分信号用序号区分
                ChangeSignalName(bUpdate ? strOldName : strDefault + "_" + (nIndex + 1).ToString());
            }
            attri.m_nDataIndex = nIndex;
            attri.m_nSplitCount = param.GetSplitCount();
            attri.m_IsInside = false;
            return true;
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup group, bool bUpdate = true)
        {
            Update422SignalAttri(channel, group, GetRS422Attri().m_nDataIndex);
        }

        public override long ReadStatDataFromFile(int nBlockIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime || m_DataIndexProcess == null)
            {
                return base.ReadStatDataFromFile(nBlockIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            lstzdata = new List<float[]>();
            RS422ChnAttri attri = GetRS422Attri();
            return ReadStaticFloatFromFile(m_DataIndexProcess, nBlockIndex, iStart, iCount, attri.m_nSplitCount, attri.m_nDataIndex,
                delegate(float value) { return value; }, out lstYData, out lstXData);
        }
    }
}
