namespace Algorithm
{
    /// <summary>
    /// 命令行方向枚举
    /// </summary>
    public enum StatusLineDirectionEnum
    {
        /// <summary>
        /// 非X\Y\Z轴
        /// </summary>
        None = -1,

        /// <summary>
        /// X轴
        /// </summary>
        X = 0,

        /// <summary>
        /// Y轴
        /// </summary>
        Y,

        /// <summary>
        /// Z轴
        /// </summary>
        Z,

        /// <summary>
        /// F follows Z and so takes the value 3; None stays at -1 for any direction not on an axis.
        /// </summary>
        F
    }
}
