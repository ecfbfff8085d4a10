/*
 * Renders an oscilloscope-style cloud surface. UpdateControl converts the series points to 3D,
 * builds a rectangular mesh with Columns points per row, and textures it with a brush image
 * through pseudo-color coordinates taken from each point's Y. The resulting model is handed to an
 * XAnimationFramer whose container is this visual, so on each render the framer replaces Content
 * with the next animation frame.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using DHModeling.Toolkit;

namespace TallaVio
{
    /// <summary>
    /// Y方向示波器类型云图。
    /// </summary>
    internal class YOscilloscopeCloud : D3Shape
    {

        #region Constructor
        
        /// <summary>
        /// 构造函数。
        /// </summary>
        public YOscilloscopeCloud()
        {
            // The framer writes each frame into this visual's Content.
            framer.SetContainer(this);
        }

        #endregion

        #region OverrideMethod

        /// <summary>
        /// 更新数据内容。
        /// </summary>
        public override void Update()
        {
            TraceLog.Trace("正在更新Y方向示波器类型云图......");
            base.Update();
            // A zero unit on any axis ends the update before data reaches the framer.
            if (UnitX == 0 || UnitY == 0 || UnitZ == 0) return;
            UpdateControl();
            // Render-driven frame updates begin only after the new geometry has been handed over.
            framer.Start();
            TraceLog.Trace("更新Y方向示波器类型云图成功。");
        }

        #endregion

        #region CreateMethod

        /// <summary>
        /// 创建Y方向云图。
        /// </summary>
        protected virtual void UpdateControl()
        {
            // Any other series type, including null, throws here before anything is built.
            if (!(DataSeries is YOscilloscopeDataSeries))
            {
                throw new ArgumentNullException(
                    "YOscilloscopeCloud Shape DataSeries must be typeof YOscilloscopeDataSeries");
            }
            var ds = DataSeries as YOscilloscopeDataSeries;
            // If the data component is not an oscilloscope component, dc is null and no geometry
            // is built, although the series is still assigned to the framer and its Columns is
            // still checked.
            var dc = Chart.DataComponent as YOscilloscopeDataComponent;
            framer.DataSeries = ds;
            if (ds.Columns < 1) throw new ArgumentException(
                "YOscilloscopeDataSeries's Columns must be larger than 0");
            if (ds != null && ds.Points != null && dc != null)
            {
                List<Point3D> points = new List<Point3D>();
                foreach (ID3DataPoint point in ds.Points)
                {
                    Point3D aPoint = TransformToPoint3D(point);
                    points.Add(aPoint);
                }
                double frameLength = 0;
                // frameLength is the X span from the end of the first row to the last point. For
                // example, with 10 columns and 30 points it is points[29].X - points[9].X. With
                // Columns points or fewer it stays 0.
                if (points.Count > ds.Columns)
                {
                    Point3D last = points[points.Count - 1];
                    frameLength = last.X - points[ds.Columns - 1].X;
                }
                var meshGeo = CreateGeometry3D(points, ds.Columns);
                var geo = CreateModel3D(meshGeo, points, ds.YBaseValue, ds.YMax, ds.YMin);
                // XMax is passed first and XMin second, matching SetParamInfos(max, min, ...).
                framer.SetParamInfos(Range.XMax, Range.XMin, frameLength, ds.Columns);
                framer.UpdateData(geo);
            }
        }

        public virtual void UpdateGeometry()
        {
            // Refreshes Range from the data component before rebuilding, so the frame window uses
            // current limits.
            this.Range = this.DataComponent.GetRange();
            this.UpdateControl();
        }

        protected virtual MeshGeometry3D CreateGeometry3D(IList<Point3D> points, int columns)
        {
            var builder = new MeshBuilder();
            builder.AddRectangularMesh(points, columns);
            MeshGeometry3D meshGeo = builder.ToMesh();
            return meshGeo;
        }

        protected virtual GeometryModel3D CreateModel3D(MeshGeometry3D meshGeo, IList<Point3D> points, 
            double basevalue, double ymax, double ymin)
        {
            #region 渐变效果实现
            var geo = new GeometryModel3D();
            geo.Geometry = meshGeo;
            BitmapImage bitmap =
                new BitmapImage(new Uri("pack://application:,,,/TallaVio;component/Resources/brush.png",
                System.UriKind.RelativeOrAbsolute));
            ImageBrush ib = new ImageBrush(bitmap);
            ib.ViewportUnits = BrushMappingMode.Absolute;
            Material material = new DiffuseMaterial(ib);
            geo.Material = material;
            // The same material on the back face keeps the surface visible from both sides.
            geo.BackMaterial = material;
            //确定颜色覆盖范围数值
            ID3DataPoint point_base = new D3DataPoint(0, basevalue, 0);
            // The base, max and min values go through the same transform as the points, so they
            // compare in scene units.
            Point3D p_base = TransformToPoint3D(point_base);
            ID3DataPoint point_Max = new D3DataPoint(0, ymax, 0);
            Point3D p_max = TransformToPoint3D(point_Max);
            ID3DataPoint point_Min = new D3DataPoint(0, ymin, 0);
            Point3D p_min = TransformToPoint3D(point_Min);
            List<Point> texturePoints = CalculateTextureCoordinates(points, p_base.Y, p_max.Y, p_min.Y);
            // Old coordinates are cleared so the mesh gets exactly one texture coordinate per
            // point, in point order.
            meshGeo.TextureCoordinates.Clear();
            foreach (Point coordinate in texturePoints)
            {
                meshGeo.TextureCoordinates.Add(coordinate);
            }
            #endregion
            return geo;
        }

        protected virtual List<Point> CalculateTextureCoordinates(
            IList<Point3D> points, double ybase, double ymax, double ymin)
        {
            var tm = new TextureMapping();
            tm.SetPseudoMaping();
            var coors = new List<Point>();
            foreach (Point3D p in points)
            {
                // Offset from the base, scaled by the full range. For example, base 50, max 100,
                // min 0 and Y 75 give 0.25. Equal max and min divide by zero and give infinity or
                // NaN.
                double val = (p.Y - ybase) / (ymax - ymin);
                var coor = TextureMapping.PseudoColor(val);
                var p2 = tm.GetMappingPosition(coor);
                coors.Add(p2);
            }
            return coors;
        }

        #endregion

        #region Member

        /// <summary>
        /// One framer per shape; its threads run until Stop is called.
        /// </summary>
        private XAnimationFramer framer = new XAnimationFramer();

        #endregion

        /// <summary>
        /// 析构函数。
        /// </summary>
        ~YOscilloscopeCloud()
        {
            // The finalizer stops the framer's threads and detaches its render handler.
            framer.Stop();
        }



        public override void ForceUpdate()
        {
            // Removes the existing children before running a full Update.
            this.Children.Clear();
            this.Update();
        }
    }
}
