namespace DemarcateChat
{
    /// <summary>
    /// Calibration progress of a channel or session.
    /// </summary>
    public enum DemarcateState
    {
        /// <summary>
        /// 校准完成
        /// </summary>
        Demarcated,
        /// <summary>
        /// 正在校准
        /// </summary>
        Demarcating,

        /// <summary>
        /// 未校准
        /// </summary>
        NoDemarcate
    }
}
