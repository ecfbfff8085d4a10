namespace DrateZa
{
    /// <summary>
    /// 跃迁类型
    /// </summary>
    public enum JumpType
    {
        None,
        /// <summary>
        /// 有A相的通用类型
        /// </summary>
        Common,
        /// <summary>
        /// 线性波
        /// </summary>
        Line,
        /// <summary>
        /// 阶梯波
        /// </summary>
        Staircase
    }
}
