using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// FFT信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class FFTHeader : SignalHeader
    {
        /// <summary>频谱类型</summary>
        public int m_nSpectrumType;
        /// <summary>平均方式</summary>
        public AVERAGE_TYPE m_nAverageType;
        /// <summary>平均次数</summary>
        public int m_nAverageCount;
        /// <summary>重叠度</summary>
        public int m_nOverlap;
        /// <summary>谱线分辨力</summary>
        public float m_fltGeZhi;
        /// <summary>加窗参数</summary>
        public WindowParam m_WindowParam = new WindowParam();
        /// <summary>ZoomFFT是否平均后插值</summary>
        public int m_bZoomFFTAve;
        /// <summary>zoomfft起始频率</summary>
        public float m_ZoomFFTStartFreq;
        /// <summary>zoomfft终止频率</summary>
        public float m_ZoomFFTEndFreq;
        /// <summary>zoomfft放大倍数</summary>
        public int m_ZoomFFTZoomInNum;
    }
}
