using Algorithm;

namespace AnalysisStable
{
    /// <summary>
    /// The group, algorithm, signal and status codes the stability analysis reads under these names;
    /// each is the code AnalysisInterface or StableDefine holds for it.
    /// </summary>
    public static class DHEnum
    {
        public static class DHGROUPTYPE
        {
            public const int DHGROUPTYPE_ANALYSIS = StableDefine.STABLE_GROUP;
        }

        public static class DHALGORITHMTYPE
        {
            public const int DHALGORITHMTYPE_SINGLE = StableDefine.STABLE_ALGORITHM;
        }

        public static class DHALGORITHMDATASTATUS
        {
            public const int DHALGORITHMDATASTATUS_LOADED = SignalAttri.SIGNAL_STATUS_ON;
        }

        public static class SIGNALTYPE
        {
            public const int SIGNALTYPE_TIME = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
            public const int SIGNALTYPE_DATA_PULSE = SIGNAL_TYPE.SIGNAL_TYPE_PULSE;
            public const int SIGNALTYPE_DATA_GPSSPEED = SIGNAL_TYPE.SIGNAL_TYPE_GPS;
            public const int SIGNALTYPE_CUSTOMDATA_STABLE = SIGNAL_TYPE.SIGNAL_TYPE_RAILWAY_RUN;
        }
    }

    /// <summary>
    /// The stability outputs, one slot of the algorithm's result buffer each (StableDefine.STAT_*).
    /// </summary>
    public enum STABLE_TYPE
    {
        STABLE_TYPE_CAR_SPEED = StableDefine.STAT_STABLE_SPEED,
        STABLE_TYPE_EVALUATE = StableDefine.STAT_STABLE_INDEX,
        STABLE_TYPE_AMAX = StableDefine.STAT_ACCELERATION_MAX,
        STABLE_TYPE_AW = StableDefine.STAT_ACCELERATION_VIR,
    }
}
