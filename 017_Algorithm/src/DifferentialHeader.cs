using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 微分信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class DifferentialHeader : SignalHeader
    {
        /// <summary>微分类型</summary>
        public int m_nDifferentialType;
        /// <summary>微分系数</summary>
        public float m_fltCoief;
    }
}
