namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// 参数类型
    /// </summary>
    public enum ParamType
    {
        /// <summary>
        /// 起始电平
        /// </summary>
        TrigLevel,
        /// <summary>
        /// 通道值
        /// </summary>
        TrigValue,
        /// <summary>
        /// 高低电平
        /// </summary>
        HighLowPolarity
    }
}
