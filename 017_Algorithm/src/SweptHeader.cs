using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 扫频分析信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class SweptHeader : SignalHeader
    {
        /// <summary>起始频率</summary>
        public float m_fltStartFreq;
        /// <summary>终止频率</summary>
        public float m_fltEndFreq;
        /// <summary>谱线数</summary>
        public int m_nSpectrumLines;
    }
}
