using System.Collections.Generic;

namespace ThreeDGraph
{
    /// <summary>
    /// 切片图上的一个点，Z为附带值
    /// </summary>
    public class PointPair
    {
        public PointPair(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>
    /// 切片图的点集
    /// </summary>
    public class PointPairList : List<PointPair>
    {
        public void Add(double x, double y, double z)
        {
            Add(new PointPair(x, y, z));
        }
    }
}
