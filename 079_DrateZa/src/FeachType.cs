namespace DrateZa
{
    /// <summary>
    /// 数据类型
    /// 电流，电量，电位
    /// </summary>
    public enum FeachType
    {
        None,
        /// <summary>
        /// 电流
        /// </summary>
        I,
        /// <summary>
        /// 电位
        /// </summary>
        E,
        /// <summary>
        /// 电量
        /// </summary>
        Q
    }

}
