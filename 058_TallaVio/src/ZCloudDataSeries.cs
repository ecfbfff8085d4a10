namespace TallaVio
{
    /// <summary>
    /// Data for a 3D Z cloud laid out in Columns columns, with a Z baseline and range.
    /// </summary>
    public class ZCloudDataSeries : D3DataSeries
    {
        /// <summary>
        /// 列数
        /// </summary>
        public int Columns { get; set; }
        /// <summary>
        /// Z轴基线
        /// </summary>
        public double ZBaseValue { get; set; }
        /// <summary>
        /// Z轴最大值
        /// </summary>
        public double ZMax { get; set; }
        /// <summary>
        /// Z轴最小值
        /// </summary>
        public double ZMin { get; set; }
    }
}
