namespace TallaVio
{
	/// <summary>
	/// Data for a 2D Z cloud; unlike ZCloudDataSeries it also carries a scale factor and an
	/// opacity.
	/// </summary>
	public class ZCloud2DDataSeries: D3DataSeries
    {
        public ZCloud2DDataSeries()
        {
            // Fully opaque unless the caller sets otherwise.
            this.Opacity = 1.0;
        }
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
        /// <summary>
        /// Z轴缩放系数
        /// </summary>
        public double ZSignValue { get; set; }
        /// <summary>
        /// 透明度
        /// </summary>
        public double Opacity { get; set; }
    }
}
