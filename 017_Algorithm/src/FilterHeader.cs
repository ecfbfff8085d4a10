using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 滤波信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class FilterHeader : SignalHeader
    {
        /// <summary>设计方法</summary>
        public int m_nDesignType;
        /// <summary>滤波方式</summary>
        public int m_nFilterMode;
        /// <summary>滤波类型</summary>
        public int m_nFilterType;
        /// <summary>阶数</summary>
        public int m_nRank;
        /// <summary>窗类型</summary>
        public WIN_TYPE m_nWinType;
        /// <summary>通带上限频率</summary>
        public float m_fltPassUpFreq;
        /// <summary>通带下限频率</summary>
        public float m_fltPassLowFreq;
        /// <summary>阻带上限频率</summary>
        public float m_fltBandUpFreq;
        /// <summary>阻带下限频率</summary>
        public float m_fltBandLowFreq;
        /// <summary>通带波纹(dB)</summary>
        public float m_fltApass;
        /// <summary>阻带衰减(dB)</summary>
        public float m_fltAstop;
    }
}
