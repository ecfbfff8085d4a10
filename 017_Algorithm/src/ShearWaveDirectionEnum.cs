namespace Algorithm
{
    /// <summary>
    /// First is 0 and Second is 1; inserting a member shifts these values.
    /// </summary>
    public enum ShearWaveDirectionEnum
    {
        /// <summary>
        /// 第一个剪切波(S1)
        /// </summary>
        First,

        /// <summary>
        /// 第二个剪切波(S2)
        /// </summary>
        Second
    }
}
