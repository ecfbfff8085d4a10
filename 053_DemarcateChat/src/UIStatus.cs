namespace DemarcateChat
{
    /// <summary>
    /// 标定界面状态
    /// </summary>
    public enum UIStatus
    {
        /// <summary>
        /// 设置校准参数
        /// </summary>
        SetParam,
        /// <summary>
        /// 采样记录标准阈值和测量值
        /// </summary>
        DemarcateGetValue,
        /// <summary>
        /// 校准结果界面
        /// </summary>
        DemarcateResult,
      
    }
}
