namespace TallaVio
{
    /// <summary>
    /// 3D数据范围类，各个坐标轴的最大值和最小值
    /// </summary>
    public struct Range3D
    {
        public Range3D(double xmax, double xmin, double ymax, double ymin, double zmax, double zmin)
            : this()
        {
            XMax = xmax;
            XMin = xmin;
            YMax = ymax;
            YMin = ymin;
            ZMax = zmax;
            ZMin = zmin;
        }

        public double XMax { get; set; }

        public double XMin { get; set; }

        public double YMax { get; set; }

        public double YMin { get; set; }

        public double ZMax { get; set; }

        public double ZMin { get; set; }

        public static bool operator !=(Range3D range1, Range3D range2)
        {
            return range1.XMax != range2.XMax || range1.XMin != range2.XMin
                || range1.YMax != range2.YMax || range1.YMin != range2.YMin
                || range1.ZMax != range2.ZMax || range1.ZMin != range2.ZMin;
        }

        public static bool operator ==(Range3D range1, Range3D range2)
        {
            return !(range1 != range2);
        }
    }
}
