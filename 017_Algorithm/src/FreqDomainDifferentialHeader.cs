using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 频域微分信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class FreqDomainDifferentialHeader : SignalHeader
    {
        /// <summary>微分类型</summary>
        public int m_nDifferentialType;
        /// <summary>低频截止系数</summary>
        public float m_fltCoief;
        /// <summary>加窗参数</summary>
        public WindowParam m_WindowParam = new WindowParam();
    }
}
