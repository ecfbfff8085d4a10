namespace Algorithm
{
    /// <summary>
    /// 本部件(数学计算)所产生/支持的信号类型编号，值取 SIGNAL_TYPE 中同义的编号。
    /// 与 AnalysisInterface 的 Algorithm.SignalType(硬件信号类型)同名而各属一个程序集，本部件内用此类。
    /// 用 const int 以便既能直接赋给 m_SignalType，也能写成 (int)SignalType.X。
    /// 只在本部件内可见，引用本部件的部件(如 AnalysisAcoustics)见到的是 AnalysisInterface 的那个。
    /// </summary>
    internal static class SignalType
    {
        public const int SRS = SIGNAL_TYPE.SIGNAL_TYPE_SRS_MAX;
        public const int PSR = SIGNAL_TYPE.SIGNAL_TYPE_SRS_POSITIVE;
        public const int NSR = SIGNAL_TYPE.SIGNAL_TYPE_SRS_NEGATIVE;
        public const int MSR = SIGNAL_TYPE.SIGNAL_TYPE_SRS_MAIN;
        public const int RSR = SIGNAL_TYPE.SIGNAL_TYPE_SRS_REMAIN;
        public const int EnumDensity = SIGNAL_TYPE.SIGNAL_TYPE_DENSITY;
        public const int EnumDensityStat = SIGNAL_TYPE.SIGNAL_TYPE_DENSITY_STAT;
        public const int SIGNAL_RAIN_FLOW = SIGNAL_TYPE.SIGNAL_RAINFLOW;
        public const int SIGNAL_RAIN_FLOW_RANGE = SIGNAL_TYPE.SIGNAL_RAINFLOWRANGE;
        public const int SIGNAL_RAIN_FLOW_MEAN = SIGNAL_TYPE.SIGNAL_RAINFLOWMEAN;
        public const int ShaftPowerDiv = SIGNAL_TYPE.SIGNAL_TYPE_SHAFTPOWER_DIV;
        public const int ST_SHAFTPOWERSIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_SHAFTPOWER;
        public const int ST_TORQUESIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE;
        public const int TUN_WAVE_TYPE = SIGNAL_TYPE.SIGNAL_TYPE_TUNNEL;
        public const int SIGNAL_CycleCounter = SIGNAL_TYPE.SIGNAL_TYPE_CYCLE_COUNTER;
        public const int PulseSignal = SIGNAL_TYPE.SIGNAL_TYPE_PULSE;
        public const int THREEDIR = SIGNAL_TYPE.SIGNAL_TYPE_THREEDIRECTIONCOMPOSITION;
        public const int THREEDIRECTIONCOMPOSITION = SIGNAL_TYPE.SIGNAL_TYPE_THREEDIRECTIONCOMPOSITION;
        public const int THREEDIRECTIONSTAT = SIGNAL_TYPE.SIGNAL_TYPE_THREEDIRECTIONSTAT;
        public const int ST_Physio_NTH_Direction_Statistics = SIGNAL_TYPE.SIGNAL_TYPE_THREEDIRECTIONSTAT;
        public const int SIGNAL_ZOOM_FFT = SIGNAL_TYPE.SIGNAL_TYPE_ZOOM_FFT;
        public const int FallFilterSignal = SIGNAL_TYPE.SIGNAL_TYPE_FALL_FILTER;
        public const int FORCE_SIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_FORCE_SIGNAL;
        public const int AudioSignal = SIGNAL_TYPE.SIGNAL_TYPE_AUDIO;
        public const int SIGNALTYPE_TIME = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
        /// <summary>频域微分的时域结果</summary>
        public const int NO_WAVE_TYPE = SIGNAL_TYPE.SIGNAL_TYPE_FREQDOMAINDIFFERENTIAL;
        /// <summary>频域微分的频谱结果</summary>
        public const int NO_UNIFORM_LINE_TYPE = SIGNAL_TYPE.SIGNAL_TYPE_FREQDOMAINDIFFAL_FFT;
        public const int DHGB = SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER;
        public const int DHS_ALGORITHM_TIME_FFT_AMPLITUDE_ANGLE = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG;
        public const int DHS_ALGORITHM_TIME_FFT_AMPLITUDE_DEG = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG_S;
        public const int SIGNALTYPE_COMPDATA = SIGNAL_TYPE.SIGNAL_TYPE_VIR_TIME;
        public const int SIGNALTYPE_MULTICHECK = SIGNAL_TYPE.SIGNAL_TYPE_REMEASURE_TIME;
    }
}
