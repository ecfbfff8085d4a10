using System.Collections.Generic;
using System.Windows.Media;

namespace DHWpfChart
{
    /// <summary>
    /// 曲线上的一个数据点
    /// </summary>
    public class DataPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// 一条曲线：图形类型、颜色和数据点
    /// </summary>
    public class DataSeries
    {
        /// <summary>图形类型(如OscilloscopeLines.ShapeId)</summary>
        public int ShapeId { get; set; }
        public Color Color { get; set; }
        public List<DataPoint> DataPoints { get; set; }
    }

    /// <summary>
    /// 示波器折线：按X顺序把相邻点连成线
    /// </summary>
    public class OscilloscopeLines
    {
        public const int LinesShapeId = 1;

        public int ShapeId
        {
            get { return LinesShapeId; }
        }
    }
}
