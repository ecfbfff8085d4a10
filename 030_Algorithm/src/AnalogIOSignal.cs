namespace Algorithm
{
    /// <summary>
    /// 模拟通道的开关量信号：由模拟量按位拆出的0/1信号，存在AnalogIOAlgorithm的".io"文件里
    /// </summary>
    public class AnalogIOSignal : IOBaseSignal
    {
        public AnalogIOSignal()
        {
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SignalConst.CST_Signal_AnalogIO;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }

        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            return ReadByteSerialFromFile(GetDataIndex(), nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
        }
    }
}
