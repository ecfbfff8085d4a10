using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 倍频程信号：OctaveAlgorithm 建立的输出信号，属性里带一份算法参数(ZalneBex 的 OctaveAlgParam，
    /// 与 OctaveAlgorithm、AlgoUtil 用的同一类型)
    /// </summary>
    public class OctaveSignal : Signal
    {
        public OctaveSignal()
        {
            m_SignalAttri = new OctaveAttri();
            m_Header = new OctaveHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = OCTAVE_SIGNAL;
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
    }

    /// <summary>
    /// 倍频程信号属性
    /// </summary>
    public class OctaveAttri : SignalAttri
    {
        /// <summary>倍频程算法参数</summary>
        public OctaveAlgParam m_AlgParam = new OctaveAlgParam();

        public override SignalAttri Clone()
        {
            OctaveAttri attri = (OctaveAttri)base.Clone();
            if (m_AlgParam != null)
                attri.m_AlgParam = m_AlgParam.Clone();
            return attri;
        }
    }

    /// <summary>
    /// 倍频程信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class OctaveHeader : SignalHeader
    {
    }
}
