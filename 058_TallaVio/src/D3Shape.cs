/*
 * Turns a data series into 3D content. D3Shape adds the DataSeries binding and a helper that
 * attaches child visuals. ZCloud2D draws a flat colour map: its Update first lets D3Control
 * compute origin, size, range and per-axis units and add the shape to the viewport. It then maps
 * each point to view coordinates and flattens them to Z = 0. Next it triangulates them as a grid
 * with the series' column count, drops triangles that have a corner inside a Z band, and textures
 * the mesh so each vertex colour follows its unflattened Z.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    #region D3Shape

    /// <summary>
    /// Provides an abstract class for 3d graphics.
    /// </summary>
    public abstract class D3Shape : D3Control
    {
        /// <summary>
        /// Identifies the DataSeries dependency property.
        /// </summary>
        public static readonly DependencyProperty DataSeriesProperty
            = DependencyProperty.Register("DataSeries", typeof(ID3DataSeries), typeof(D3Shape), new FrameworkPropertyMetadata(null));

        #region Property

        /// <summary>
        /// 获取或设置数据序列
        /// </summary>
        public ID3DataSeries DataSeries
        {
            get { return (ID3DataSeries)GetValue(DataSeriesProperty); }
            set { SetValue(DataSeriesProperty, value); }
        }

        #endregion Property

        #region Methods

        /// <summary>
        /// Links both ways: the visual becomes a child of this shape, and its ParentVisual points
        /// back here.
        /// </summary>
        protected virtual void AddChildren(ExtendedVisual3D visual)
        {
            Children.Add(visual);
            visual.ParentVisual = this;
        }

        #endregion Methods
    }

    #endregion D3Shape

    #region ZCloud2D

    /// <summary>
    /// Z值相关平面图
    /// </summary>
    internal class ZCloud2D : D3Shape
    {
        #region D3Shape Member

        public override void Update()
        {
            TraceLog.Trace("正在更新云图......");
            base.Update();
            // A zero unit means an axis whose max equals its min, which would make
            // TransformToPoint3D divide by zero. On a new shape the units also stay zero when
            // base.Update returned early because a component was missing.
            if (UnitX == 0 || UnitY == 0 || UnitZ == 0)
            {
                return;
            }
            //创建控件
            UpdateControl();
            TraceLog.Trace("更新云图成功。");
        }

        protected virtual void UpdateControl()
        {
            // Both checks run before anything is built, so an unsuitable series throws and Content
            // keeps its previous value. The column count sets how the flat point list is split
            // into grid rows.
            if (!(DataSeries is ZCloud2DDataSeries))
            {
                throw new ArgumentNullException("Cloud Shape DataSeries must be typeof CloudDataSeries");
            }
            ZCloud2DDataSeries dataseries = DataSeries as ZCloud2DDataSeries;
            if (dataseries.Columns < 1)
            {
                throw new ArgumentException("CloudDataSeries's Columns must be larger than 0");
            }
            if (dataseries != null && dataseries.Points != null)
            {
                //把数据转化为平面坐标点
                List<Point3D> points3D = new List<Point3D>();
                // Each coordinate becomes (value − axis min) / unit + origin. Example with
                // CommonUIComponent, which has origin 0 and length 500, and an X range of 0 to
                // 100: unitX = 0.2, so X = 25 maps to 125.
                foreach (ID3DataPoint p in dataseries.Points)
                {
                    Point3D point3D = TransformToPoint3D(p);
                    points3D.Add(point3D);
                }
                //创建贴图的坐标数据
                List<Point3D> points3DZero = points3D.Select(r => new Point3D(r.X, r.Y, 0)).ToList();
                //创建网格数据
                MeshGeometry3D meshGeometry3D = CreateGeometry3D(points3DZero, dataseries.Columns);
                //创建模型
                GeometryModel3D geometryModel3D = CreateModel3D(meshGeometry3D, points3D, dataseries.ZBaseValue, dataseries.ZMax, dataseries.ZMin, dataseries.Opacity);
                //添加模型
                Content = geometryModel3D;
            }
        }

        /// <summary>
        /// Triangulates the flattened points as a grid with columns points per row. It then removes
        /// filtered triangles and builds the mesh from what remains.
        /// </summary>
        protected virtual MeshGeometry3D CreateGeometry3D(IList<Point3D> points, int columns)
        {
            DHModeling.Toolkit.MeshBuilder builder = new DHModeling.Toolkit.MeshBuilder();
            //将数据点使用三角面连接起来
            builder.AddRectangularMesh(points, columns);
            ZCloud2DDataSeries dataseries = DataSeries as ZCloud2DDataSeries;
            // The filter looks up Z in the raw series points by triangle vertex index, so it
            // relies on the mesh vertex order matching dataseries.Points.
            FilterMeshTriangleIndices(builder, dataseries.Points, dataseries.Columns, dataseries.ZSignValue, dataseries.ZMin);
            MeshGeometry3D meshGeometry3D = builder.ToMesh(false);
            return meshGeometry3D;
        }

        /// <summary>
        /// Walks TriangleIndices three at a time. A triangle is removed when any of its corners has
        /// raw Z in [min, max), where min is ZMin and max is ZSignValue at the call site. After the
        /// three indices at i are removed, i steps back by 3, so the same position is checked again
        /// with the next triangle now in it. Example: with min 0, max 10 and corner Z values 12, 5
        /// and 20, the 5 lies in the band and the triangle is dropped.
        /// </summary>
        private void FilterMeshTriangleIndices(DHModeling.Toolkit.MeshBuilder mesh, List<ID3DataPoint> points, int columns, double max, double min)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            int removed = 0;
            int rows = points.Count / columns;
            for (int i = 0; i < mesh.TriangleIndices.Count; i = i + 3)
            {
                bool remove = false;
                for (int j = 0; j < 3; j++)
                {
                    if (points[mesh.TriangleIndices[i + j]].Z >= min && points[mesh.TriangleIndices[i + j]].Z < max)
                    {
                        remove = true;
                    }
                }
                if (remove)
                {
                    removed = removed + 3;
                    for (int j = 0; j < 3; j++)
                    {
                        mesh.TriangleIndices.RemoveAt(i);
                    }
                    i = i - 3;
                }
            }
        }

        /// <summary>
        /// Uses one image brush, loaded from the assembly's resources with the series opacity, on
        /// both faces. It then writes one texture coordinate per input point.
        /// </summary>
        protected virtual GeometryModel3D CreateModel3D(MeshGeometry3D meshGeo, IList<System.Windows.Media.Media3D.Point3D> points, double basevalue, double zmax, double zmin, double opacity)
        {
            GeometryModel3D geometryModel3D = new GeometryModel3D();
            geometryModel3D.Geometry = meshGeo;
            BitmapImage bitmapImage = new BitmapImage(new Uri(@"pack://application:,,,/TallaVio;component/Resources/brush.png", UriKind.RelativeOrAbsolute));
            ImageBrush imageBrush = new ImageBrush(bitmapImage);
            imageBrush.ViewportUnits = BrushMappingMode.Absolute;
            imageBrush.Opacity = opacity;
            //DiffuseMaterial
            Material material4Back = new DiffuseMaterial(imageBrush);
            Material material = material4Back;
            geometryModel3D.Material = material;
            geometryModel3D.BackMaterial = material4Back;
            //以下仅仅为了生成材质坐标点集合
            ID3DataPoint p1 = new D3DataPoint(0.0, 0.0, basevalue);
            Point3D po1 = TransformToPoint3D(p1);
            ID3DataPoint p2 = new D3DataPoint(0.0, 0.0, zmax);
            Point3D po2 = TransformToPoint3D(p2);
            ID3DataPoint p3 = new D3DataPoint(0.0, 0.0, zmin);
            Point3D po3 = TransformToPoint3D(p3);
            List<Point> textureCoordinates = CalculateTextureCoordinates(points, po1.Z, po2.Z, po3.Z);
            // Clearing first leaves only the new coordinates in the list. Freezing afterwards
            // makes the mesh read-only.
            meshGeo.TextureCoordinates.Clear();
            foreach (Point point in textureCoordinates)
            {
                meshGeo.TextureCoordinates.Add(point);
            }
            if (meshGeo.CanFreeze)
            {
                meshGeo.Freeze();
            }
            return geometryModel3D;
        }

        /// <summary>
        /// 计算贴图的顶点坐标，返回0到1之间的浮点值集合，表示贴图的位置
        /// </summary>
        /// <param name="points"></param>
        /// <param name="zbase"></param>
        /// <param name="zmax"></param>
        /// <param name="zmin"></param>
        /// <returns></returns>
        protected virtual List<Point> CalculateTextureCoordinates(IList<System.Windows.Media.Media3D.Point3D> points, double zbase, double zmax, double zmin)
        {
            DHModeling.Toolkit.TextureMapping mapping = new DHModeling.Toolkit.TextureMapping();
            mapping.SetPseudoMaping();
            List<Point> list = new List<Point>();
            foreach (System.Windows.Media.Media3D.Point3D point in points)
            {
                // d is the height above the base, scaled by the whole min-to-max span, so it can
                // fall below 0 or above 1 when the base is not at min. Example: zbase 0, zmax 100,
                // zmin −100 and point Z 50 give d = 0.25.
                double d = (point.Z - zbase) / (zmax - zmin);
                // d becomes a colour on the library's pseudo-colour scale, and that colour is
                // looked up in the mapping prepared by SetPseudoMaping to give the texture
                // position.
                System.Windows.Media.Color cr = DHModeling.Toolkit.TextureMapping.PseudoColor(d);
                Point pos = mapping.GetMappingPosition(cr);
                list.Add(pos);
            }
            return list;
        }

        /// <summary>
        /// Clears attached child visuals before rebuilding. Content is reassigned by UpdateControl.
        /// </summary>
        public override void ForceUpdate()
        {
            Children.Clear();
            Update();
        }

        #endregion D3Shape Member
    }

    #endregion ZCloud2D
}
