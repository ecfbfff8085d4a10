namespace DrateZa
{
    /// <summary>
    /// x轴数值信息类
    /// </summary>
    public struct XValue
    {
        /// <summary>
        /// 数据点索引
        /// </summary>
        public long DataIndex;
        /// <summary>
        /// 在磁盘中的位置
        /// </summary>
        public long Pos;
        /// <summary>
        /// 时间
        /// </summary>
        public float Time;
    }
}
