namespace ParamCommonControl.OutData
{
    /// <summary>
    /// 枚举类型
    /// </summary>
    internal enum BitType
    {
        /// <summary>
        /// Transfer direction from DAS to LCS.
        /// </summary>
        DAStoLCS,
        /// <summary>
        /// Transfer direction from LCS to DAS.
        /// </summary>
        LCStoDAS,
    }
}
