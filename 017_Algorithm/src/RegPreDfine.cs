namespace Algorithm
{
    /// <summary>
    /// FFT 相关的预定义值：结果类型(FFTAttri.m_nType，按 FFT_SEL 的选项顺序，选定)和 FFT 信号类型
    /// </summary>
    public static class RegPreDfine
    {
        public const int AMPTYPE = 0;           //幅值
        public const int REALTYPE = 1;          //实部
        public const int IMGTYPE = 2;           //虚部
        public const int PHASETYPE = 3;         //相位
        public const int COMPLETETYPE = 4;      //复数
        public const int UNPHASETYPE = 5;       //展开相位

        public const int FFTSIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_FFT;
        public const int AVERAGE = SIGNAL_TYPE.SIGNAL_TYPE_FFT_AVE;
        public const int ZOOMFFT = SIGNAL_TYPE.SIGNAL_TYPE_ZOOMFFT;
    }
}
