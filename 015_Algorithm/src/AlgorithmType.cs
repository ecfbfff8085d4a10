namespace Algorithm
{
    /// <summary>
    /// 算法类型(m_AlgorithmType / CreateDHAlgorithm的类型)，值为TimeDefine中的算法ID；
    /// ValrolorIOGroup为ValrolorIO组的通道样式(Channel.CHANNEL_STYLE.VALROLOR_IO_STYLE，与组ID同为16)。
    /// 整型常量，可直接赋给m_AlgorithmType
    /// </summary>
    public static class AlgorithmType
    {
        public const int ALG_TYPE_GPS = TimeDefine.GPS_ALGORITHM;
        public const int PulseAlogrithm = TimeDefine.PULSE_ALGORITHM;
        public const int AlgExtraCounter = TimeDefine.EXTRA_PULSE_ALGORITHM;
        public const int ValrolorIOAlgo = TimeDefine.VALROLOR_IO_ALGORITHM;
        public const int ValrolorIOGroup = TimeDefine.VALROLOR_IO_GROUP;
        // AnalysisMath's algorithm codes (its ALGORITHM_TYPE), read here under these names
        public const int ALGORITHM_SWEPT = 13;
        public const int SWEPTALGORITHM = 13;
        public const int ALG_RAIN_FLOW = 7;
        public const int ALG_SIGNALANA_HP = 32;
        public const int Alg_CycleCounter = 25;
        public const int EM_FREQ_DOMAIN_INTEGRAL_ALGORITHM = 37;
        public const int EnumDensity = 6;
        public const int FreqDomainDifferentialAlgorithm = 43;
        // AnalysisRainFlow's (023) algorithm code: the rain-flow type the 3D chart tests on its signals
        // (its RainFlowGroup.CreateDHAlgorithm builds it, and type 0 of earlier archives)
        public const int RainFlow = (int)AnalysisType.RainFlow;
        // AnalysisAcoustics' (006) codes: SEGroup.CreateDHAlgorithm builds type 3; SoundMatrixGroup takes any
        public const int SOUNDQUALITY = 3;
        public const int AT_SoundMatrix = (int)AnalysisType.AcstMatrix; // the matrix type the 3D chart tests
    }
}
