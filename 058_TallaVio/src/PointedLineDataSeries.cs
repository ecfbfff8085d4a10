using System.Windows.Media;

namespace TallaVio
{
    /// <summary>
    /// 带点的折线数据源
    /// </summary>
    public class PointedLineDataSeries : D3DataSeries
    {
        /// <summary>
        /// 线的颜色
        /// </summary>
        public Color LineColor { get; set; }
        /// <summary>
        /// 点的颜色
        /// </summary>
        public Color PointColor { get; set; }
    }
}
