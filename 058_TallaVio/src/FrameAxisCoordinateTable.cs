/*
 * Draws a chart's coordinate frame as 3D visuals: wireframe edges of the Size box, three axis
 * arrows and coloured billboard labels along each axis. Update and ForceUpdate both run
 * base.Update first, then build the frame through CombineXYSurface and CombineXZSurface and the
 * labels through CombineTexts. Update rebuilds the frame only when a different Chart is attached,
 * but rebuilds the labels on every call. ForceUpdate clears Children and rebuilds everything. The
 * labels field tracks the label visuals, so they can be swapped without touching the frame.
 */
using System;
using System.Windows.Media;
using DHModeling.Toolkit;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using System.Windows;

namespace TallaVio
{
    public class FrameAxisCoordinateTable : D3CoordinateTable
    {
        /// <summary>
        /// Every frame line and arrow uses this brush; each axis's labels use their own background
        /// colour instead.
        /// </summary>
        private Brush LineBrush = Brushes.Black;
        private const double Thickness = 1;
        private const double ArrowThickness = 4;
        /// <summary>
        /// Scene distance between neighbouring axis labels, used by CreateTexts.
        /// </summary>
        private const double DrawingUnit = 50;

        /// <summary>
        /// The chart the frame was last built for; Update compares it with Chart to decide whether
        /// to build the frame again.
        /// </summary>
        private D3Chart currentChart;

        /// <summary>
        /// Label visuals now in Children, recorded so CombineTexts can remove exactly these and
        /// leave the frame in place.
        /// </summary>
        private readonly List<BillboardTextVisual3D> labels = new List<BillboardTextVisual3D>();

        public override void Update()
        {
            TraceLog.Trace("正在更新坐标网格......");
            base.Update();

            // Runs on the first update and whenever a different chart is attached, so repeated
            // updates for one chart do not add the frame lines and arrows again.
            if (currentChart == null || (Chart != null && currentChart != Chart))
            {
                CombineXYSurface();
                CombineXZSurface();
                currentChart = Chart;
            }
            // Labels are rebuilt on every update; CombineTexts removes the previous set first.
            CombineTexts();
            TraceLog.Trace("更新坐标网格数据成功。");
        }

        /// <summary>
        /// Draws the edge at x = 0, y = Width, the rectangle in the plane x = Length, and the Z and
        /// Y arrows. A subclass that overrides it replaces this part of the frame.
        /// </summary>
        protected virtual void CombineXYSurface()
        {
            //x=0平面
            LineVisual3D y_line = new LineVisual3D();
            y_line.Thickness = Thickness;
            y_line.Fill = LineBrush;
            List<Point3D> yposition = new List<Point3D>();
            yposition.Add(new Point3D(0, Size.Width, 0));
            yposition.Add(new Point3D(0, Size.Width, Size.Height));
            y_line.Points = yposition;
            y_line.UpdateModel();
            this.Children.Add(y_line);

            //x=length平面
            LineVisual3D x_line = new LineVisual3D();
            x_line.Thickness = Thickness;
            x_line.Fill = LineBrush;
            List<Point3D> xposition = new List<Point3D>();
            xposition.Add(new Point3D(Size.Length, 0, 0));
            xposition.Add(new Point3D(Size.Length, Size.Width, 0));
            xposition.Add(new Point3D(Size.Length, Size.Width, Size.Height));
            xposition.Add(new Point3D(Size.Length, 0, Size.Height));
            // Repeating the first point closes the rectangle.
            xposition.Add(new Point3D(Size.Length, 0, 0));
            x_line.Points = xposition;
            x_line.UpdateModel();
            this.Children.Add(x_line);

            ArrowVisual3D zarrow = new ArrowVisual3D();
            zarrow.Fill = LineBrush;
            zarrow.Diameter = ArrowThickness;
            // The Z arrow is shifted ArrowThickness along negative Y, and both arrows run 20 units
            // past the box.
            zarrow.Point1 = new Point3D(0, -ArrowThickness, 0);
            zarrow.Point2 = new Point3D(0, -ArrowThickness, Size.Height + 20);
            this.Children.Add(zarrow);

            ArrowVisual3D yarrow = new ArrowVisual3D();
            yarrow.Fill = LineBrush;
            yarrow.Diameter = ArrowThickness;
            yarrow.Point1 = new Point3D(0, 0, -ArrowThickness);
            yarrow.Point2 = new Point3D(0, Size.Width + 20, 0);
            this.Children.Add(yarrow);
        }

        /// <summary>
        /// Draws the z = 0 outline as one four-point line, the closed rectangle at z = Height and
        /// the X arrow.
        /// </summary>
        protected virtual void CombineXZSurface()
        {
            //z=0平面
            LineVisual3D y_line = new LineVisual3D();
            y_line.Thickness = Thickness;
            y_line.Fill = LineBrush;
            List<Point3D> yposition = new List<Point3D>();
            yposition.Add(new Point3D(Size.Length, 0, 0));
            yposition.Add(new Point3D(Size.Length, Size.Width, 0));
            yposition.Add(new Point3D(0, Size.Width, 0));
            yposition.Add(new Point3D(0, 0, 0));
            y_line.Points = yposition;
            y_line.UpdateModel();
            this.Children.Add(y_line);

            //z=height平面
            LineVisual3D z_line = new LineVisual3D();
            z_line.Thickness = Thickness;
            z_line.Fill = LineBrush;
            List<Point3D> zposition = new List<Point3D>();
            zposition.Add(new Point3D(0, 0, Size.Height));
            zposition.Add(new Point3D(Size.Length, 0, Size.Height));
            zposition.Add(new Point3D(Size.Length, Size.Width, Size.Height));
            zposition.Add(new Point3D(0, Size.Width, Size.Height));
            zposition.Add(new Point3D(0, 0, Size.Height));
            z_line.Points = zposition;
            z_line.UpdateModel();
            this.Children.Add(z_line);

            ArrowVisual3D xarrow = new ArrowVisual3D();
            xarrow.Fill = LineBrush;
            xarrow.Diameter = ArrowThickness;
            xarrow.Point1 = new Point3D(0, -ArrowThickness, 0);
            xarrow.Point2 = new Point3D(Size.Length + 20, -ArrowThickness, 0);
            this.Children.Add(xarrow);
        }

        /// <summary>
        /// Old labels are removed before new ones are made; otherwise each Update would stack
        /// another set on top of the previous one.
        /// </summary>
        private void CombineTexts()
        {
            foreach (BillboardTextVisual3D old in labels)
                this.Children.Remove(old);
            labels.Clear();
            CombineXTexts();
            CombineYTexts();
            CombineZTexts();
        }

        private void CombineXTexts()
        {
            // X labels sit 30 units toward negative Y, next to the x axis.
            Dictionary<Point3D, String> xtexts = CreateTexts(
                Range.XMin, Range.XMax, Size.Length,
                d => Origin + new Vector3D(d, -30, 0));
            AddTexts(xtexts, Brushes.DarkRed);
        }

        private void CombineYTexts()
        {
            Dictionary<Point3D, String> ytexts = CreateTexts(
                Range.YMin, Range.YMax, Size.Width,
                d => Origin + new Vector3D(Size.Length + 30, d, 0));
            AddTexts(ytexts, Brushes.DarkGreen);
        }

        private void CombineZTexts()
        {
            Dictionary<Point3D, String> ztexts = CreateTexts(
                Range.ZMin, Range.ZMax, Size.Height,
                d => Origin + new Vector3D(-30, -30, d));
            AddTexts(ztexts, Brushes.DarkBlue);
        }

        /// <summary>
        /// Spreads the data range m_min..m_max evenly over the scene length, one label every 50
        /// units; adjust turns each scene offset into a label position. Example: length 120 with
        /// range 0 to 12 gives count 2.4 and mweight 5, so i = 0, 1, 2 yields 0.000, 5.000 and
        /// 10.000 at offsets 0, 50 and 100.
        /// </summary>
        private Dictionary<Point3D, String> CreateTexts(double m_min, double m_max, double length,
            Func<double, Point3D> adjust)
        {
            Dictionary<Point3D, String> result = new Dictionary<Point3D, String>();
            double unit = DrawingUnit;
            // A length that is not a multiple of 50 leaves a fractional count; the loop runs
            // up to the last integer at or below count, so the last label can fall short of the
            // end.
            double count = length / unit;
            double mweight = (m_max - m_min) / count;
            for (int i = 0; i <= count; i++)
            {
                // N3 gives three decimals with group separators, following the current culture.
                String text = String.Format("{0:N3}", (m_min + i * mweight));
                Point3D point = adjust(unit * i);
                // Results are keyed by position, so if two labels land on the same point, only the
                // later text is kept.
                result[point] = text;
            }
            return result;
        }

        /// <summary>
        /// Each label goes into Children and is also recorded in labels, so the next CombineTexts
        /// can remove it.
        /// </summary>
        private void AddTexts(Dictionary<Point3D, String> dictionary, Brush b)
        {
            foreach (Point3D point in dictionary.Keys)
            {
                BillboardTextVisual3D tv = new BillboardTextVisual3D();
                tv.Foreground = Brushes.White;
                tv.Background = b;
                tv.Position = point;
                tv.Padding = new Thickness(3);
                tv.Text = dictionary[point];
                this.Children.Add(tv);
                labels.Add(tv);
            }
        }

        public override void ForceUpdate()
        {
            TraceLog.Trace("正在更新坐标网格......");
            // Clearing Children drops the frame and the labels together, so the frame is rebuilt
            // without duplicates, whatever currentChart holds.
            this.Children.Clear();
            base.Update();

            CombineXYSurface();
            CombineXZSurface();
            currentChart = Chart;

            CombineTexts();
            TraceLog.Trace("更新坐标网格数据成功。");
        }
    }
}
