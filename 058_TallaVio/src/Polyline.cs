/*
 * Draws a data series as one connected line. After the base update, and only if all three axis
 * units are non-zero, each data point is converted with TransformToPoint3D in list order. The
 * resulting points go to a single LineVisual3D with the series color and thickness 2.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    /// <summary>
    /// 以X为基准绘制线条。
    /// </summary>
    internal class Polyline : D3Shape
    {
        #region OverrideMethod

        /// <summary>
        /// 更新数据内容。
        /// </summary>
        public override void Update()
        {
            TraceLog.Trace("正在更新以Y为基准的线条......");
            base.Update();
            // A zero unit on any axis ends the update with nothing drawn.
            if (UnitX == 0 || UnitY == 0 || UnitZ == 0) return;
            UpdateControl();
            TraceLog.Trace("更新以Y为基准的线条成功。");
        }
 
        #endregion

        #region CreateMethod

        /// <summary>
        /// 创建折线。
        /// </summary>
        protected virtual void UpdateControl()
        {
            if (DataSeries != null && DataSeries.Points != null)
            {
                LineVisual3D line = new LineVisual3D();
                line.Thickness = 2;
                line.Fill = new SolidColorBrush(DataSeries.Color);
                List<Point3D> points = new List<Point3D>();
                foreach (ID3DataPoint point in DataSeries.Points)
                {
                    Point3D aPoint = TransformToPoint3D(point);
                    points.Add(aPoint);
                }
                line.Points = points;
                // Called after Points and the style are set, so the model is built from them
                // before the visual is added.
                line.UpdateModel();
                AddChildren(line);
            }
        }
        #endregion

        public override void ForceUpdate()
        {
            // Clearing first stops the rebuilt line from being added next to the old one.
            this.Children.Clear();
            this.Update();
        }
    }
}
