using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 应变花信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class YBHHeader : SignalHeader
    {
        /// <summary>应变花类型</summary>
        public int m_nYBHType;
        /// <summary>弹性模量</summary>
        public double m_fltE;
        /// <summary>泊松比</summary>
        public double m_fltU;
    }
}
