namespace Algorithm
{
    /// <summary>
    /// 倍频程信号
    /// </summary>
    public class OctaveSignal : Signal
    {
        public OctaveSignal()
        {
            m_SignalAttri = new OctaveAttri();
            m_Header = new OctaveHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public OctaveAttri GetOctaveAttri()
        {
            return (OctaveAttri)m_SignalAttri;
        }

        public OctaveHeader GetOctaveHeader()
        {
            return (OctaveHeader)m_Header;
        }

        /// <summary>
        /// 横坐标为属性中倍频程参数的各频带中心频率(声学频带表),末位为总值标记
        /// </summary>
        public override long CalXData(long start, long count, ref float[] lstXData)
        {
            OctaveAlgParam param = GetOctaveAttri().m_AlgParam;
            lstXData = new float[count];
            AcousticsConst.GetOctaveXValue((int)param.m_OctaveType, param.m_StartPos, (int)count, lstXData);
            return count;
        }
    }
}
