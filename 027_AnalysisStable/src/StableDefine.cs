/*
 * Constants for stable analysis. The four STAT_ indices equal the m_nDataType values that
 * StableSignal.GetParamValue tests to report which statistic a signal holds.
 */
namespace AnalysisStable
{
    public class StableDefine
    {
        public const string ANALYSIS_STABLE_TYPE = "0F3EE9B0-9639-484C-9DEB-C100FAAE9FEF";
        public const int ANALYSIS_STABLE_SHOWNAME = 6201;
        public const int STABLE_GROUP = 0;
        public const int STABLE_ALGORITHM = 1;
        public const int STAT_STABLE_SPEED = 0;
        public const int STAT_STABLE_INDEX = 1;
        public const int STAT_ACCELERATION_MAX = 2;
        public const int STAT_ACCELERATION_VIR = 3;
    }
}
