using System;
using System.Collections.Generic;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// 原始转速信号：转速算法计算出的转速值，按属性的系数换算（curdata*m_ACoief + m_OffsetCoief）
    /// </summary>
    public class OriRotateSignal : HardWareSignal
    {
        protected StaticPosProcess m_DataIndexProcess;

        public OriRotateSignal()
        {
            m_SignalAttri = new RenneliaChnAttri();
            m_Header = new HardwareChnHeader();
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_SignalType = (int)DHSignalType.SignalType_Rennelia;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = true;
        }

        public RenneliaChnAttri GetRenneliaAttri()
        {
            return (RenneliaChnAttri)m_SignalAttri;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override int GetDataIndex()
        {
            return GetRenneliaAttri().m_nDataIndex;
        }

        public void SetDataIndex(StaticPosProcess lstIndex)
        {
            m_DataIndexProcess = lstIndex;
        }

        /// <summary>
        /// 设置信号在记录中的序号和每条记录的信号数
        /// </summary>
        public void SetNumberIndex(int nDataIndex, int nNumber)
        {
            GetRenneliaAttri().m_nDataIndex = nDataIndex;
            GetRenneliaAttri().m_nNumber = nNumber;
        }

        public int ReadBytesDataFromFile(int nBlockIndex, long iStart, long iCount, out byte[] aData)
        {
            return ReadStaticBytes(m_DataIndexProcess, nBlockIndex, iStart, iCount, out aData);
        }

        /// <summary>
        /// 原始转速换算为信号值
        /// </summary>
        public float CalData(float fltValue)
        {
            return fltValue * m_SignalAttri.m_ACoief + m_SignalAttri.m_OffsetCoief;
        }

        /// <summary>
        /// 就地换算lstdata从nOffset开始的nCount个值
        /// </summary>
        public void CalData(float[] lstdata, int nOffset, int nCount)
        {
            for (int i = nOffset; i < nOffset + nCount && i < lstdata.Length; i++)
            {
                lstdata[i] = CalData(lstdata[i]);
            }
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup group, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, group, bUpdate);
            UpdateHardSignalAttri(GetRenneliaAttri(), (HardwareChnHeader)m_Header, channel, group, bUpdate,
                (int)DHSignalType.SignalType_Rennelia, channel.IsExtraRotateChn());
            RenneliaChnParam param = channel.m_MeasureInfo as RenneliaChnParam;
            if (param != null)
            {
                GetRenneliaAttri().m_fltDiameter = param.m_fltDiameter;
                GetRenneliaAttri().m_fltTrigValue = param.m_fltTrigValue;
            }
        }

        /// <summary>
        /// 转速通道的直径(毫米)和启动触发值，如速度里程由转速换算车速
        /// </summary>
        public override bool GetParamValue(string paramName, object param, out object value)
        {
            switch (paramName)
            {
                case QueryParamName.ROTATE_METER:
                    value = GetRenneliaAttri().m_fltDiameter;
                    return true;
                case QueryParamName.ROTATE_TRIGVALUE:
                    value = GetRenneliaAttri().m_fltTrigValue;
                    return true;
            }
            return base.GetParamValue(paramName, param, out value);
        }

        /// <summary>
        /// 回放额外转速时从文件读（8字节位置+每个信号一个float的记录），按系数换算
        /// </summary>
        public override long ReadStatDataFromFile(int nBlockIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime || m_DataIndexProcess == null)
            {
                return base.ReadStatDataFromFile(nBlockIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            lstzdata = new List<float[]>();
            RenneliaChnAttri attri = GetRenneliaAttri();
            return ReadStaticFloatFromFile(m_DataIndexProcess, nBlockIndex, iStart, iCount, attri.m_nNumber, attri.m_nDataIndex,
                CalData, out lstYData, out lstXData);
        }
    }
}
