using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DHWpfChart
{
    /// <summary>
    /// 曲线图：所有曲线共用X范围；IsDisplayAlone时每条曲线占一段高度、各用自己的Y范围，否则共用Y范围
    /// </summary>
    public class ComChart : FrameworkElement
    {
        private readonly List<DataSeries> series = new List<DataSeries>();
        private bool isDisplayAlone;

        /// <summary>独立显示</summary>
        public bool IsDisplayAlone
        {
            get { return isDisplayAlone; }
            set
            {
                isDisplayAlone = value;
                Invalidate();
            }
        }

        public void AddDataSeries(DataSeries ds)
        {
            series.Add(ds);
            Invalidate();
        }

        /// <summary>序号超出范围时返回null</summary>
        public DataSeries GetDataSeries(int index)
        {
            return index >= 0 && index < series.Count ? series[index] : null;
        }

        public void RemoveDataSeries(DataSeries ds)
        {
            series.Remove(ds);
        }

        public void Invalidate()
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            Rect area = new Rect(0, 0, ActualWidth, ActualHeight);
            dc.DrawRectangle(Brushes.Transparent, null, area);
            List<DataPoint> all = series.Where(s => s.DataPoints != null).SelectMany(s => s.DataPoints).ToList();
            if (all.Count == 0 || area.Width <= 0 || area.Height <= 0)
                return;

            double xMin = all.Min(p => p.X), xMax = all.Max(p => p.X);
            double yMin = all.Min(p => p.Y), yMax = all.Max(p => p.Y);
            double bandHeight = isDisplayAlone ? area.Height / series.Count : area.Height;
            for (int i = 0; i < series.Count; i++)
            {
                List<DataPoint> points = series[i].DataPoints;
                if (points == null || points.Count < 2 || series[i].ShapeId != OscilloscopeLines.LinesShapeId)
                    continue;
                double top = isDisplayAlone ? i * bandHeight : 0;
                double lo = yMin, hi = yMax;
                if (isDisplayAlone)
                {
                    lo = points.Min(p => p.Y);
                    hi = points.Max(p => p.Y);
                }
                Pen pen = new Pen(new SolidColorBrush(series[i].Color), 1);
                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    ctx.BeginFigure(ToPoint(points[0], xMin, xMax, lo, hi, top, bandHeight, area.Width), false, false);
                    for (int n = 1; n < points.Count; n++)
                        ctx.LineTo(ToPoint(points[n], xMin, xMax, lo, hi, top, bandHeight, area.Width), true, false);
                }
                dc.DrawGeometry(null, pen, geometry);
            }
        }

        // 数据值换算为像素：X从左到右，Y在[top, top+height]内由下到上；范围为0时画在中间
        private static Point ToPoint(DataPoint p, double xMin, double xMax, double yMin, double yMax, double top, double height, double width)
        {
            double x = xMax > xMin ? (p.X - xMin) / (xMax - xMin) * width : width / 2;
            double y = yMax > yMin ? top + (yMax - p.Y) / (yMax - yMin) * height : top + height / 2;
            return new Point(x, y);
        }
    }
}
