namespace Algorithm
{
    /// <summary>
    /// Constants that identify this analysis routine; group and category are both 0.
    /// </summary>
    class AlgorithmDefine
    {
        /// <summary>
        /// 算法程序标识
        /// </summary>
        public const string AnalysisStrainAlarmLogGuid = "18DB772A-E78D-414D-B1A9-F94E82E8333A";

        /// <summary>
        /// 算法所属组
        /// </summary>
        public const int StrainAlarmLogGroupType = 0;

        /// <summary>
        /// 算法所属分类
        /// </summary>
        public const int StrainAlarmLogAlgorithmType = 0;
    }
}
