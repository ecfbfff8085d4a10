using System.Xml.Serialization;

namespace Algorithm
{
    /// <summary>
    /// Dot is 0 and Second is 1 by declaration order; reordering changes any stored value.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// 点数据
        /// </summary>
        Dot,

        /// <summary>
        /// 秒数据
        /// </summary>
        Second,

        // the FFT results' signal types, as the FFT algorithm reads them here
        DH_DATA_FFT = SIGNAL_TYPE.SIGNAL_TYPE_FFT,
        DH_DATA_AVERAGEFFT = SIGNAL_TYPE.SIGNAL_TYPE_FFT_AVE,
        DH_DATA_ZOOMFFT = SIGNAL_TYPE.SIGNAL_TYPE_ZOOM_FFT,

        // the FFT result kinds (FFTAttri.m_nType) under the names FFTAlgorithmChat's files use (087): amplitude,
        // real, imaginary and phase are 0-3 and complex is 5, as AverageFFTSignal reads them
        TYPE_AUTO = 0, TYPE_REAL = 1, TYPE_IMG = 2, TYPE_PHASE = 3, TYPE_COMPLEX = 5,
    }
}
