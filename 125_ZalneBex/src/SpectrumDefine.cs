namespace ZalneBex
{
    /// <summary>
    /// 频谱分析组中的算法类型
    /// </summary>
    public enum ENUM_ALGORITHM_TYPE
    {
        /// <summary>
        /// 触发时域算法
        /// </summary>
        N_TRIG_ALGORITHM = 0,
        /// <summary>
        /// 传递函数算法
        /// </summary>
        N_FRF_ALGORITHM = 1,
    }

    /// <summary>
    /// 分析流程(组)类型，与AnalysisSpectrum.CreateGroup的组类型一致
    /// </summary>
    public enum ENUM_ALG_FLOW_MODE
    {
        /// <summary>
        /// 模态频谱分析组
        /// </summary>
        N_MODEL_SPECTRUM_FLOW = 1,
    }

    /// <summary>
    /// 存储类型：0为时间窗(有重叠)，其它不重叠
    /// </summary>
    public enum STORE_TYPE
    {
        /// <summary>
        /// 线循缓存，重叠为0
        /// </summary>
        N_CIRCULAR_BUFFER = 1,
    }
}
