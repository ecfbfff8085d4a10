using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 积分信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class IntergralHeader : SignalHeader
    {
        /// <summary>积分系数</summary>
        public float m_fltCoief;
        /// <summary>积分类型 1-一次积分 2-二次积分</summary>
        public int m_nIntegralType;
    }
}
