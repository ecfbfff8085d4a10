using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 热流信号
    /// </summary>
    public class HeatFlowSignal : SerialSignal
    {
        public HeatFlowSignal()
        {
            m_SignalAttri = new HeatFlowAttri();
            m_Header = new HeatFlowHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_HEATFLOW;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            return GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
        }

        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            return GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
        }

        public HeatFlowAttri GetHeatFlowAttri()
        {
            return (HeatFlowAttri)m_SignalAttri;
        }

        public HeatFlowHeader GetHeatFlowHeader()
        {
            return (HeatFlowHeader)m_Header;
        }
    }
}
