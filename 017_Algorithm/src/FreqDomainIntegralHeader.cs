using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 频域积分信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class FreqDomainIntegralHeader : SignalHeader
    {
        /// <summary>积分类型</summary>
        public int m_nIntegralType;
        /// <summary>低频截止系数</summary>
        public float m_fltCoief;
        /// <summary>加窗参数</summary>
        public WindowParam m_WindowParam = new WindowParam();
    }
}
