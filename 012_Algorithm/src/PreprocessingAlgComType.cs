namespace Algorithm
{
    public static partial class CommonDefine
    {
        /// <summary>
        /// 本插件的算法类型；与 ExperimentUDPDefine.EXPERIMENTUDP_ALGORITHM 和 CreateDHAlgorithm(0) 一致
        /// </summary>
        public enum PreprocessingAlgComType
        {
            ExperimentUDPAlg = ExperimentUDPDefine.EXPERIMENTUDP_ALGORITHM,
        }
    }
}
