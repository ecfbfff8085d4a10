namespace Algorithm
{
    /// <summary>
    /// 频域积分用到的常量
    /// </summary>
    public static class DHDefConst
    {
        public const int INTERGRAL_ONE = 1;     //一次积分
        public const int INTERGRAL_TWO = 2;     //二次积分
        public const int ST_FREQ_INTEGRAL = SIGNAL_TYPE.SIGNAL_TYPE_FREQDOMAININTEGRAL;
        public const int ST_FREQ_INTEGRAL_FFT = SIGNAL_TYPE.SIGNAL_TYPE_FREQDOMAININTEGRAL_FFT;
    }
}
