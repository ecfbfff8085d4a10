using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using DHModeling.Toolkit;

namespace TallaVio
{
    /// <summary>
    /// 带数据点的折线：线条用LineColor，每个数据点画一个PointColor的小方块
    /// </summary>
    internal class PointedLine : D3Shape
    {
        private const double PointSize = 6;

        #region OverrideMethod

        public override void Update()
        {
            TraceLog.Trace("正在更新带点的线条......");
            base.Update();
            if (UnitX == 0 || UnitY == 0 || UnitZ == 0) return;
            UpdateControl();
            TraceLog.Trace("更新带点的线条成功。");
        }

        #endregion

        #region CreateMethod

        protected virtual void UpdateControl()
        {
            if (DataSeries != null && DataSeries.Points != null)
            {
                //未指定分别的颜色时用数据集合的颜色
                Color lineColor = DataSeries.Color;
                Color pointColor = DataSeries.Color;
                PointedLineDataSeries series = DataSeries as PointedLineDataSeries;
                if (series != null)
                {
                    lineColor = series.LineColor;
                    pointColor = series.PointColor;
                }
                List<Point3D> points = new List<Point3D>();
                foreach (ID3DataPoint point in DataSeries.Points)
                {
                    points.Add(TransformToPoint3D(point));
                }
                LineVisual3D line = new LineVisual3D();
                line.Thickness = 2;
                line.Fill = new SolidColorBrush(lineColor);
                line.Points = points;
                line.UpdateModel();
                AddChildren(line);

                Material material = MaterialHelper.CreateMaterial(pointColor, 1.0);
                foreach (Point3D p in points)
                {
                    BoxVisual3D box = new BoxVisual3D();
                    box.Center = p;
                    box.Width = PointSize;
                    box.Length = PointSize;
                    box.Height = PointSize;
                    box.Material = material;
                    Children.Add(box);
                }
            }
        }

        #endregion

        public override void ForceUpdate()
        {
            Children.Clear();
            Update();
        }
    }
}
