/*
 * Draws the same box outline as line loops, adds ZParts - 1 horizontal rings between its floor and
 * top, and places X and Y number labels every 100 units. Z labels are taken verbatim from the
 * ZTexts strings, and all labels are black on a transparent background inside one textVisual
 * container. Update compares Origin, Size, Range, Chart and the chart's data-series count with
 * cached values. A change of origin, size, chart or series count clears all children and rebuilds
 * the frame and labels; a range change rewrites the labels. A new ZParts value is drawn once one
 * of these triggers fires or ForceUpdate runs.
 */
using DHModeling.Toolkit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    /// <summary>
    /// 使用自定义文本来表示的网格，边框，左下角原点，带轴显示的3D数据坐标网格。
    /// </summary>
    public class FrameZCustomCoordinateTable : D3CoordinateTable
    {
        private const double Thickness = 1;
        /// <summary>
        /// Spacing between X and Y labels. For example, a Length of 300 gets X labels at offsets 0,
        /// 100, 200 and 300.
        /// </summary>
        private const double DrawingUnit = 100;
        private Brush LineBrush = Brushes.Black;

        /// <summary>
        /// 获取或设置Z轴的文本，可以自定义它的值来替换Z轴原有的文本。
        /// </summary>
        public static readonly DependencyProperty ZTextsProperty = DependencyProperty.Register("ZTexts", typeof(IEnumerable<string>), typeof(FrameZCustomCoordinateTable));

        /// <summary>
        /// 获取或设置Z轴的分段数。
        /// </summary>
        public static readonly DependencyProperty ZPartsProperty = DependencyProperty.Register("ZParts", typeof(int), typeof(FrameZCustomCoordinateTable));

        #region 变量

        /// <summary>
        /// Chart the frame was last built for. It stays null while Chart is null, which makes every
        /// Update clear and rebuild.
        /// </summary>
        protected D3Chart currentChart;

        /// <summary>
        /// Snapshots of Range, Size and Origin from the last label pass, compared by Update to
        /// decide what to redraw.
        /// </summary>
        protected Range3D cachedRange;

        protected Size3D cachedSize;

        protected Point3D cachedOrigin;

        /// <summary>
        /// Holds all label billboards; it is recreated after every full clear of Children.
        /// </summary>
        protected ModelVisual3D textVisual;

        /// <summary>
        /// Per-axis billboard lists reused between passes; null tells AddTexts to create new
        /// billboards.
        /// </summary>
        protected List<BillboardTextVisual3D> xTexts;

        protected List<BillboardTextVisual3D> yTexts;

        protected List<BillboardTextVisual3D> zTexts;

        /// <summary>
        /// Holds the chart's DataSeriesCollection.Count from the last label pass, which Update
        /// compares against the live count.
        /// </summary>
        protected int cachedZParts;

        #endregion

        /// <summary>
        /// 刷新
        /// </summary>
        public override void Update()
        {
            TraceLog.Trace("正在更新坐标网格......");

            base.Update();

            // 缓存每个值发生了变化，则重绘图形。
            if (cachedOrigin != this.Origin 
                || currentChart == null 
                || this.cachedSize != this.Size
                || (this.Chart != null && this.currentChart != this.Chart) || (this.Chart != null && this.cachedZParts != this.Chart.DataSeriesCollection.Count))
            {
                // A full clear drops the frame, the rings and textVisual together, so every label
                // field is reset and CombineTexts builds fresh containers and billboards.
                Children.Clear();
                textVisual = null;
                zTexts = null;
                xTexts = null;
                yTexts = null;
                CombineSurfaces();
                // Set after the rebuild, so the chart test below becomes false. The series-count
                // test stays true until cachedZParts is stored further down.
                currentChart = Chart;
            }

            if (this.cachedRange != this.Range
                || this.cachedOrigin != this.Origin
                || this.currentChart == null
                || this.cachedSize != this.Size
                || (this.Chart != null && this.currentChart != this.Chart) || (this.Chart != null && this.cachedZParts != this.Chart.DataSeriesCollection.Count))
            {
                // 解决：一开始添加一个Series和几个Series差异无法区分。
                if (this.Chart != null && this.cachedZParts != this.Chart.DataSeriesCollection.Count)
                {
                    if (zTexts != null)
                    {
                        foreach (var item in this.zTexts)
                        {
                            Children.Remove(item);
                        }
                    }

                    // A null zTexts makes AddTexts create new Z billboards instead of rewriting
                    // the old ones by index.
                    zTexts = null;
                }
                // 强制更新。
                CombineTexts();
                if (this.Chart != null)
                {
                    // Stored only when a chart is present; with Chart null the series test is
                    // skipped anyway.
                    this.cachedZParts = this.Chart.DataSeriesCollection.Count;
                }
                // The caches are stored after both tests, so a change that triggered the rebuild
                // also triggers this label pass.
                this.cachedOrigin = this.Origin;
                this.cachedSize = this.Size;
                this.cachedRange = this.Range;
            }

            TraceLog.Trace("更新坐标网格数据成功。");
        }

        #region 绘图

        /// <summary>
        /// 添加网格。
        /// </summary>
        protected void CombineSurfaces()
        {
            CombineXYSurface();
            CombineXZSurface();
        }

        /// <summary>
        /// 在XY平面添加网格。
        /// </summary>
        protected void CombineXYSurface()
        {
            var landscapeSurface = new LineVisual3D();
            landscapeSurface.Thickness = Thickness;
            landscapeSurface.Fill = LineBrush;
            List<Point3D> landscapeSurfacePoints = new List<Point3D>();
            landscapeSurfacePoints.Add(new Point3D(0, 0, 0));
            landscapeSurfacePoints.Add(new Point3D(0, this.Size.Width, 0));
            landscapeSurfacePoints.Add(new Point3D(0, this.Size.Width, this.Size.Height));
            landscapeSurfacePoints.Add(new Point3D(0, 0, this.Size.Height));
            landscapeSurfacePoints.Add(new Point3D(0, 0, 0));
            landscapeSurface.Points = landscapeSurfacePoints;
            landscapeSurface.UpdateModel();
            this.Children.Add(landscapeSurface);

            var landscapeSurface2 = new LineVisual3D();
            landscapeSurface2.Thickness = Thickness;
            landscapeSurface2.Fill = LineBrush;
            List<Point3D> landscapeSurface2Points = new List<Point3D>();
            landscapeSurface2Points.Add(new Point3D(Size.Length, 0, 0));
            landscapeSurface2Points.Add(new Point3D(Size.Length, Size.Width, 0));
            landscapeSurface2Points.Add(new Point3D(Size.Length, Size.Width, Size.Height));
            landscapeSurface2Points.Add(new Point3D(Size.Length, 0, Size.Height));
            landscapeSurface2Points.Add(new Point3D(Size.Length, 0, 0));
            landscapeSurface2.Points = landscapeSurface2Points;
            landscapeSurface2.UpdateModel();
            this.Children.Add(landscapeSurface2);
        }

        /// <summary>
        /// 在XZ平面添加网格。
        /// </summary>
        protected void CombineXZSurface()
        {
            var portraitSurface = new LineVisual3D();
            portraitSurface.Thickness = Thickness;
            portraitSurface.Fill = LineBrush;
            List<Point3D> portraitSurfacePoints = new List<Point3D>();
            portraitSurfacePoints.Add(new Point3D(0, 0, 0));
            portraitSurfacePoints.Add(new Point3D(Size.Length, 0, 0));
            portraitSurfacePoints.Add(new Point3D(Size.Length, Size.Width, 0));
            portraitSurfacePoints.Add(new Point3D(0, Size.Width, 0));
            portraitSurfacePoints.Add(new Point3D(0, 0, 0));
            portraitSurface.Points = portraitSurfacePoints;
            portraitSurface.UpdateModel();
            this.Children.Add(portraitSurface);

            var portraitSurface2 = new LineVisual3D();
            portraitSurface2.Thickness = Thickness;
            portraitSurface2.Fill = LineBrush;
            List<Point3D> portraitSurface2Points = new List<Point3D>();
            portraitSurface2Points.Add(new Point3D(0, 0, Size.Height));
            portraitSurface2Points.Add(new Point3D(Size.Length, 0, Size.Height));
            portraitSurface2Points.Add(new Point3D(Size.Length, Size.Width, Size.Height));
            portraitSurface2Points.Add(new Point3D(0, Size.Width, Size.Height));
            portraitSurface2Points.Add(new Point3D(0, 0, Size.Height));
            portraitSurface2.Points = portraitSurface2Points;
            portraitSurface2.UpdateModel();
            this.Children.Add(portraitSurface2);

            // Draws rings at equal heights. For example, Height 300 with ZParts 3 gives a unit of
            // 100 and rings at z = 100 and z = 200. Because the loop starts at 1, a ZParts below 2
            // draws no rings.
            var parts = this.ZParts;
            var unit = this.Size.Height / parts;
            for (int i = 1; i < parts; i++)
            {
                var value = unit * i;
                Point3D point1 = new Point3D(0, 0, value);
                Point3D point2 = new Point3D(this.Size.Length, 0, value);
                Point3D point3 = new Point3D(this.Size.Length, this.Size.Width, value);
                Point3D point4 = new Point3D(0, this.Size.Width, value);
                // point5 repeats point1 to close the ring.
                Point3D point5 = new Point3D(0, 0, value);
                
                var line = CreateLine(point1, point2, point3, point4, point5);
                this.Children.Add(line);
            }
        }

        /// <summary>
        /// 添加一条由多个点组成的线。
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        private LineVisual3D CreateLine(params Point3D[] points)
        {
            var result = new LineVisual3D();
            result.Thickness = Thickness;
            result.Fill = LineBrush;
            result.Points = points;
            result.UpdateModel();
            return result;
        }

        /// <summary>
        /// Creates the label container on first use, then refreshes the X, Y and Z labels in that
        /// order.
        /// </summary>
        protected void CombineTexts()
        {
            if (this.textVisual == null)
            {
                this.textVisual = new ModelVisual3D();
                this.Children.Add(textVisual);
            }

            CombineXTexts();
            CombineYTexts();
            CombineZTexts();
        }

        private void CombineXTexts()
        {
            var dictionary = CreateTexts(Range.XMin, Range.XMax, Size.Length, d => Origin + new Vector3D(d, -30, 0));
            AddTexts(dictionary, Brushes.Transparent, ref xTexts);
        }

        private void CombineYTexts()
        {
            // Y labels here run along y, 30 units toward negative x, on the x = 0 side of the box.
            var dictionary = CreateTexts(Range.YMin, Range.YMax, Size.Width, d => Origin + new Vector3D(-30, d, 0));
            AddTexts(dictionary, Brushes.Transparent, ref yTexts);
        }

        private void CombineZTexts()
        {
            // Z labels come from ZTexts rather than Range, spaced evenly by ZParts over the
            // height.
            var dictionary = CreateTexts(this.ZTexts, this.ZParts, Size.Height, d => Origin + new Vector3D(-30, -30, d));
            AddTexts(dictionary, Brushes.Transparent, ref zTexts);
        }

        private Dictionary<Point3D, string> CreateTexts(double m_min, double m_max, double length, Func<double, Point3D> adjust)
        {
            Dictionary<Point3D, string> dictionary = new Dictionary<Point3D, string>();
            var parts = DrawingUnit;
            var partsLength = length / parts;
            var unit = (m_max - m_min) / partsLength;
            for (int i = 0; i <= partsLength; i++)
            {
                var text = string.Format("{0:N3}", m_min + i * unit);
                var point = adjust(parts * i);
                dictionary[point] = text;
            }
            return dictionary;
        }

        /// <summary>
        /// Places the i-th string at height i * length / parts for i = 0..parts, skipping missing
        /// or blank entries. Example: ZTexts {"low", "", "high"} with ZParts 2 and Height 200 gives
        /// labels at z offsets 0 and 200 only. Entries beyond index parts are ignored, and a null
        /// ZTexts yields no Z labels.
        /// </summary>
        private Dictionary<Point3D, string> CreateTexts(IEnumerable<string> texts, int parts, double length, Func<double, Point3D> adjust)
        {
            if (texts == null)
            {
                return new Dictionary<Point3D, string>();
            }

            var arr = texts.ToArray();
            Dictionary<Point3D, string> dictionary = new Dictionary<Point3D, string>();
            var partsLength = length / parts;
            for (int i = 0; i < parts + 1; i++)
            {
                if (arr.Length > i && !string.IsNullOrWhiteSpace(arr[i]))
                {
                    var text = string.Format("{0}", arr[i]);
                    var point = adjust(partsLength * i);
                    dictionary[point] = text;
                }
            }
            return dictionary;
        }

        private void AddTexts(Dictionary<Point3D, string> dictionary, Brush b, ref List<BillboardTextVisual3D> texts)
        {
            // A different label count, for example after ZTexts gains a non-blank entry, starts a
            // new billboard list that is added to textVisual.
            if (texts != null && dictionary.Count != texts.Count)
            {
                texts = null;
            }

            if (texts == null)
            {
                texts = new List<BillboardTextVisual3D>();
                foreach (var item in dictionary.Keys)
                {
                    var billboard = new BillboardTextVisual3D();
                    billboard.Foreground = Brushes.Black;
                    billboard.Background = b;
                    billboard.Position = item;
                    billboard.Padding = new Thickness(3.0);
                    billboard.Text = dictionary[item];
                    texts.Add(billboard);
                    textVisual.Children.Add(billboard);
                }
            }
            else
            {
                // Only Text is rewritten here; the existing billboards keep the positions they
                // were created with.
                var arr = dictionary.Keys.ToArray();
                for (int i = 0; i < arr.Length; i++)
                {
                    texts[i].Text = dictionary[arr[i]];
                }
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置Z轴的文本。
        /// </summary>
        public IEnumerable<string> ZTexts
        {
            get
            {
                return (IEnumerable<string>)GetValue(ZTextsProperty);
            }
            set
            {
                SetValue(ZTextsProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置z轴的分段数。
        /// </summary>
        public int ZParts
        {
            get
            {
                return (int)GetValue(ZPartsProperty);
            }
            set
            {
                SetValue(ZPartsProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Resets the label fields, clears Children, rebuilds the frame and labels and stores the
        /// Origin, Size and Range caches. cachedZParts keeps its value, so the next Update still
        /// rebuilds if the series count differs from it.
        /// </summary>
        public override void ForceUpdate()
        {
            TraceLog.Trace("正在更新坐标网格......");
            this.textVisual = null;
            this.xTexts = null;
            this.yTexts = null;
            this.zTexts = null;
            this.Children.Clear();
            base.Update();
            CombineSurfaces();
            currentChart = Chart;
            CombineTexts();
            this.cachedOrigin = this.Origin;
            this.cachedSize = this.Size;
            this.cachedRange = this.Range;
            TraceLog.Trace("更新坐标网格数据成功。");
        }
    }
}
