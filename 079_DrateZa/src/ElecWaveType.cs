namespace DrateZa
{
    /// <summary>
    /// A相类型
    /// </summary>
    public enum ElecWaveType
    {
        Non,
        /// <summary>
        /// 电位方波
        /// </summary>
        Potentiostatic,
        /// <summary>
        /// 电流方波
        /// </summary>
        Galvanostaic,
        /// <summary>
        /// 电位阶梯
        /// </summary>
        Staircase,
        /// <summary>
        /// 线性波
        /// </summary>
        Line,
        Other
    }
}
