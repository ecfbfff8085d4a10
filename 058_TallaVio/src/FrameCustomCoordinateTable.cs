/*
 * Draws the twelve edges of a box from (0,0,0) to (Size.Length, Size.Width, Size.Height) as black
 * lines, and places number labels along the X, Y and Z axes as billboards offset from Origin.
 * Update compares Origin, Size, Range and Chart with cached copies. A change of origin, size or
 * chart rebuilds the outline visuals, and a change of origin, size or range rewrites the labels in
 * place. The outlines sit directly in Children and are tracked in a list, so they can be swapped
 * without touching the labels, which all live in one textVisual container. ForceUpdate clears
 * everything and builds both again.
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
    /// 使用自定义文本来表示的网格，边框，左下角原点，带轴显示的坐标网格。
    /// </summary>
    public class FrameCustomCoordinateTable : D3CoordinateTable
    {
        /// <summary>
        /// Line thickness given to every outline LineVisual3D.
        /// </summary>
        private const double Thickness = 1;

        /// <summary>
        /// Distance in drawing units between neighbouring X and Y labels; the first CreateTexts
        /// steps by it.
        /// </summary>
        private const double DrawingUnit = 50;

        private Brush LineBrush = Brushes.Black;

        /// <summary>
        /// 获取或设置z轴的分段数。
        /// </summary>
        public static readonly DependencyProperty ZPartsProperty = DependencyProperty.Register("ZParts", typeof(int), typeof(FrameCustomCoordinateTable));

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

        /// <summary>
        /// Chart the outlines were last built for. While Chart is null this stays null too, so
        /// every Update rebuilds both the outlines and the labels.
        /// </summary>
        protected D3Chart currentChart;

        /// <summary>
        /// Snapshots of Range, Size and Origin, stored after the last label pass; Update compares
        /// against them to decide what to redraw.
        /// </summary>
        protected Range3D cachedRange;

        protected Size3D cachedSize;

        protected Point3D cachedOrigin;

        /// <summary>
        /// Holds every label billboard. It is created by the first CombineTexts and added once to
        /// Children, below the outline index, so RebuildSurfaces leaves it in place.
        /// </summary>
        protected ModelVisual3D textVisual;

        /// <summary>
        /// Billboards for each axis, kept between updates so later passes can rewrite them instead
        /// of recreating them; null means build anew.
        /// </summary>
        protected List<BillboardTextVisual3D> xTexts;

        protected List<BillboardTextVisual3D> yTexts;

        protected List<BillboardTextVisual3D> zTexts;

        /// <summary>
        /// The visuals that the last CombineSurfaces appended to Children, so RebuildSurfaces can
        /// remove exactly those and nothing else.
        /// </summary>
        private readonly List<Visual3D> outlines = new List<Visual3D>();

        /// <summary>
        /// 刷新
        /// </summary>
        public override void Update()
        {
            TraceLog.Trace("正在更新坐标网格......");

            base.Update();

            // 缓存每个值发生了变化，则重绘图形。
            if (cachedOrigin != this.Origin || currentChart == null || this.cachedSize != this.Size || this.Chart != null && this.currentChart != this.Chart)
            {
                // Removes the outline visuals added earlier before adding new ones.
                RebuildSurfaces();
                // This is assigned after the rebuild, so the chart test in the next condition is
                // already false. The label pass then runs on origin, size or range changes, or
                // while Chart is null.
                currentChart = Chart;
            }

            if (this.cachedRange != this.Range || this.cachedOrigin != this.Origin || this.currentChart == null || this.cachedSize != this.Size || this.Chart != null && this.currentChart != this.Chart)
            {
                CombineTexts();
                // The caches are stored only here, after both tests, so an origin or size change
                // seen by the outline test is still seen by the label test.
                this.cachedOrigin = this.Origin;
                this.cachedSize = this.Size;
                this.cachedRange = this.Range;
            }
        }

        /// <summary>
        /// Removes the outlines recorded last time, then treats every child that CombineSurfaces
        /// appends as the new outline set. This needs CombineSurfaces and its overrides to only
        /// append to Children; a visual inserted before the start index would not be tracked.
        /// </summary>
        private void RebuildSurfaces()
        {
            foreach (var outline in outlines)
            {
                this.Children.Remove(outline);
            }
            outlines.Clear();
            // Index where the new outlines begin; textVisual and any earlier children stay below
            // it.
            int start = this.Children.Count;
            CombineSurfaces();
            for (int i = start; i < this.Children.Count; i++)
            {
                outlines.Add(this.Children[i]);
            }
        }

        /// <summary>
        /// Overridable hook. An override must add its visuals to Children so that RebuildSurfaces
        /// records them and removes them on the next rebuild.
        /// </summary>
        protected virtual void CombineSurfaces()
        {
            CombineXYSurface();
            CombineXZSurface();
        }

        /// <summary>
        /// Draws two closed five-point loops in the planes x = 0 and x = Size.Length, each spanning
        /// 0..Width in y and 0..Height in z. The fifth point repeats the first to close each loop.
        /// </summary>
        protected virtual void CombineXYSurface()
        {
            var landscapeSurface = new LineVisual3D();
            landscapeSurface.Thickness = Thickness;
            landscapeSurface.Fill = LineBrush;
            List<Point3D> landscapeSurfacePoints = new List<Point3D>();
            landscapeSurfacePoints.Add(new Point3D(0, 0, 0));
            landscapeSurfacePoints.Add(new Point3D(0, Size.Width, 0));
            landscapeSurfacePoints.Add(new Point3D(0, Size.Width, Size.Height));
            landscapeSurfacePoints.Add(new Point3D(0, 0, Size.Height));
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
        /// Draws two closed loops in the planes z = 0 and z = Size.Height, spanning 0..Length in x
        /// and 0..Width in y. Together with the two x-end loops this covers all twelve box edges.
        /// These points are absolute, while the labels are offset from Origin.
        /// </summary>
        protected virtual void CombineXZSurface()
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
        }

        /// <summary>
        /// Creates the label container on first use, then refreshes the three axes in turn; each
        /// axis keeps its own billboard list.
        /// </summary>
        protected virtual void CombineTexts()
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
            // X labels run along x from Origin, shifted 30 units toward negative y.
            var dictionary = CreateTexts(Range.XMin, Range.XMax, Size.Length, d => Origin + new Vector3D(d, -30, 0));
            AddTexts(dictionary, Brushes.DarkRed, ref xTexts);
        }

        private void CombineYTexts()
        {
            // Y labels run along y at 30 units beyond the far x end of the box (Length + 30).
            var dictionary = CreateTexts(Range.YMin, Range.YMax, Size.Width, d => Origin + new Vector3D(Size.Length + 30, d, 0));
            AddTexts(dictionary, Brushes.DarkGreen, ref yTexts);
        }

        private void CombineZTexts()
        {
            // Z labels use the ZParts overload, so their count follows ZParts rather than
            // DrawingUnit. They sit at (-30, -30) off Origin.
            var dictionary = CreateTexts(Range.ZMin, Range.ZMax, this.ZParts, Size.Height, d => Origin + new Vector3D(-30, -30, d));
            AddTexts(dictionary, Brushes.DarkBlue, ref zTexts);
        }

        /// <summary>
        /// Labels are spaced every DrawingUnit along the axis. For example, length 200 gives 200 /
        /// 50 = 4 segments and a step of (max - min) / 4, producing 5 labels at 0, 50, 100, 150 and
        /// 200. A length that is not a multiple of 50 ends with the last whole step, short of the end.
        /// </summary>
        private Dictionary<Point3D, string> CreateTexts(double m_min, double m_max, double length, Func<double, Point3D> adjust)
        {
            Dictionary<Point3D, string> dictionary = new Dictionary<Point3D, string>();
            var parts = DrawingUnit;
            var partsLength = length / parts;
            var unit = (m_max - m_min) / partsLength;
            for (int i = 0; i <= partsLength; i++)
            {
                // N3 formats with three decimals and group separators in the current culture.
                var text = string.Format("{0:N3}", m_min + i * unit);
                var point = adjust(parts * i);
                dictionary[point] = text;
            }
            return dictionary;
        }

        /// <summary>
        /// Splits both the length and the value range into the same number of parts and emits parts
        /// + 1 labels. Example: ZMin 0, ZMax 10, ZParts 4 and Height 200 give a spacing of 50 and a
        /// step of 2.5. That yields labels 0.000, 2.500, 5.000, 7.500 and 10.000 (with a period
        /// decimal separator) at z offsets 0 to 200. ZParts must be positive for the spacing to be
        /// finite.
        /// </summary>
        private Dictionary<Point3D, string> CreateTexts(double m_min, double m_max, int parts, double length, Func<double, Point3D> adjust)
        {
            Dictionary<Point3D, string> dictionary = new Dictionary<Point3D, string>();
            var partsLength = length / parts;
            var unit = (m_max - m_min) / parts;
            for (int i = 0; i < parts + 1; i++)
            {
                var text = string.Format("{0:N3}", m_min + i * unit);
                var point = adjust(partsLength * i);
                dictionary[point] = text;
            }
            return dictionary;
        }

        /// <summary>
        /// The first call creates one billboard per key. Later calls rewrite the text and position
        /// by index in the dictionary's key order, recreating the billboards if the count changed.
        /// </summary>
        private void AddTexts(Dictionary<Point3D, string> dictionary, Brush b, ref List<BillboardTextVisual3D> texts)
        {
            if (texts != null && texts.Count != dictionary.Count)
            {
                foreach (var old in texts)
                {
                    textVisual.Children.Remove(old);
                }
                texts = null;
            }
            if (texts == null)
            {
                // New billboards get white text on the axis brush: DarkRed for X, DarkGreen for Y
                // and DarkBlue for Z.
                texts = new List<BillboardTextVisual3D>();
                foreach (var item in dictionary.Keys)
                {
                    var billboard = new BillboardTextVisual3D();
                    billboard.Foreground = Brushes.White;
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
                // Each key is matched to an existing billboard by index, so the i-th key in key
                // order updates the i-th billboard that was created in that order.
                var arr = dictionary.Keys.ToArray();
                for (int i = 0; i < arr.Length; i++)
                {
                    texts[i].Position = arr[i];
                    texts[i].Text = dictionary[arr[i]];
                }
            }
        }

        public override void ForceUpdate()
        {
            TraceLog.Trace("正在更新坐标网格......");
            // Clearing Children drops the outlines and the textVisual, so the label fields are reset
            // and CombineTexts builds them again.
            this.Children.Clear();
            this.textVisual = null;
            this.xTexts = null;
            this.yTexts = null;
            this.zTexts = null;
            base.Update();
            RebuildSurfaces();
            currentChart = Chart;
            CombineTexts();
            // The caches are stored after the rebuild, so the next Update finds no difference and
            // redraws nothing until a value changes or while Chart is null.
            this.cachedOrigin = this.Origin;
            this.cachedSize = this.Size;
            this.cachedRange = this.Range;
            TraceLog.Trace("更新坐标网格数据成功。");
        }
    }
}
