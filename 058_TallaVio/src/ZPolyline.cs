using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    /// <summary>
    /// 以Z为基准的线条：线宽铺在XY平面内，高度为数据点的Z
    /// </summary>
    internal class ZPolyline : D3Shape
    {
        #region OverrideMethod

        public override void Update()
        {
            TraceLog.Trace("正在更新以Z为基准的线条......");
            base.Update();
            if (UnitX == 0 || UnitY == 0 || UnitZ == 0) return;
            UpdateControl();
            TraceLog.Trace("更新以Z为基准的线条成功。");
        }

        #endregion

        #region CreateMethod

        protected virtual void UpdateControl()
        {
            if (DataSeries != null && DataSeries.Points != null)
            {
                ZLine2DVisual3D line = new ZLine2DVisual3D();
                line.Thickness = 2;
                line.Fill = new SolidColorBrush(DataSeries.Color);
                List<Point3D> points = new List<Point3D>();
                foreach (ID3DataPoint point in DataSeries.Points)
                {
                    points.Add(TransformToPoint3D(point));
                }
                line.Points = points;
                line.UpdateModel();
                AddChildren(line);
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
