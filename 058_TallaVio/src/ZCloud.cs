using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using DHModeling.Toolkit;

namespace TallaVio
{
    /// <summary>
    /// 以Z为高度的云图：数据点按行连成曲面，颜色按Z相对基准值的位置取伪彩色
    /// </summary>
    internal class ZCloud : ZCloud2D
    {
        protected override void UpdateControl()
        {
            if (!(DataSeries is ZCloudDataSeries))
            {
                throw new ArgumentNullException("Cloud Shape DataSeries must be typeof ZCloudDataSeries");
            }
            ZCloudDataSeries dataseries = DataSeries as ZCloudDataSeries;
            if (dataseries.Columns < 1)
            {
                throw new ArgumentException("ZCloudDataSeries's Columns must be larger than 0");
            }
            if (dataseries.Points != null)
            {
                List<Point3D> points3D = dataseries.Points.Select(p => TransformToPoint3D(p)).ToList();
                MeshGeometry3D meshGeometry3D = CreateGeometry3D(points3D, dataseries.Columns);
                Content = CreateModel3D(meshGeometry3D, points3D, dataseries.ZBaseValue, dataseries.ZMax, dataseries.ZMin, 1.0);
            }
        }

        protected override MeshGeometry3D CreateGeometry3D(IList<Point3D> points, int columns)
        {
            MeshBuilder builder = new MeshBuilder();
            builder.AddRectangularMesh(points, columns);
            return builder.ToMesh(false);
        }
    }
}
