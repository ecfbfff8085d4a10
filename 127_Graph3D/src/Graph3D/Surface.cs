/*
 * Builds a WPF 3D mesh for a surface chart by sampling a scattered set of 3D points onto a regular
 * grid. The grid size comes from the XCount and YCount dependency properties and its extent from
 * RenderWidth and RenderHeight; ReRender sets the counts and the point set together. Triangulate,
 * an override of ModelBase, lays out the grid centred on the origin with a ring of z = 0 border
 * vertices. It then lifts each inner vertex to the highest nearby point, joins neighbouring rows
 * into triangles and turns the FillMaterial into the brush held by the base class.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;
using Graph3D;

namespace Graph3D
{
    /// <summary>
    /// 表示三维图形展示界面中加载的曲面图的结构和属性
    /// </summary>
    public class Surface : ModelBase
    {
        #region 声明区

        #region 依赖属性定义区

        /// <summary>
        /// Read on each Triangulate run: when false, every inner vertex is placed at z 0.001
        /// instead of its sampled height, flattening the surface, while texture coordinates still
        /// carry the sampled heights.
        /// </summary>
        public static readonly DependencyProperty IsSolidProperty = DependencyProperty.Register("IsSolid", typeof(bool), typeof(Surface),
          new PropertyMetadata(true));

        /// <summary>
        /// 三角面片的填充材质
        /// </summary>
        private FillMaterial _fill;

        /// <summary>
        /// 指定显示曲面图的行数的依赖属性
        /// </summary>
        public static readonly DependencyProperty XCountProperty = DependencyProperty.Register("XCount", typeof(int), typeof(Surface),
            new PropertyMetadata(2), new ValidateValueCallback(IsBisectrixValidity));

        /// <summary>
        /// 指定显示曲面图的列数的依赖数
        /// </summary>
        public static readonly DependencyProperty YCountProperty = DependencyProperty.Register("YCount", typeof(int), typeof(Surface),
           new PropertyMetadata(2), new ValidateValueCallback(IsBisectrixValidity));

        /// <summary>
        /// 要在三维图形展示界面中加载曲面图的宽度
        /// <remarks>相当于公式化中的x</remarks>
        /// </summary>
        public static readonly DependencyProperty RenderWidthProperty = DependencyProperty.Register("RenderWidth", typeof(double), typeof(Surface),
            new PropertyMetadata(40D, new PropertyChangedCallback(PropertyChanged)), new ValidateValueCallback(IsPositiveValidity));

        /// <summary>
        /// Extent of the grid along Y, the counterpart of RenderWidth: the grid spans
        /// -RenderHeight/2 to +RenderHeight/2, with the same validation and change callback.
        /// </summary>
        public static readonly DependencyProperty RenderHeightProperty = DependencyProperty.Register("RenderHeight", typeof(double), typeof(Surface),
            new PropertyMetadata(40D, new PropertyChangedCallback(PropertyChanged)), new ValidateValueCallback(IsPositiveValidity));


        #region 属性声明区

        /// <summary>
        /// 指定是否绘制顶部和底部曲面图区域
        /// </summary>
        public bool IsSolid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(IsSolidProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IsSolidProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置绘制三角形网格内部填充区域的填充材质
        /// </summary>
        public FillMaterial Fill
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _fill;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A plain field, so assigning it raises no property change; Triangulate
                // dereferences it, so it must be set before the mesh is built.
                _fill = value;
            }
        }

        /// <summary>
        /// 指定曲面图的行数，曲面图将被这些行分为(XCount+1)段曲线图
        /// </summary>
        public int XCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (int)GetValue(XCountProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(XCountProperty, value);
            }
        }

        /// <summary>
        /// 指定曲面图的列数，曲面图将被这些列分为(YCount+1)段曲线图
        /// </summary>
        public int YCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (int)GetValue(YCountProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(YCountProperty, value);
            }
        }

        /// <summary>
        /// 获取或指定交互坐标系的总宽度，默认为40,注意：它必须是一个双精度正浮点数
        /// </summary>
        public double RenderWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (double)GetValue(RenderWidthProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(RenderWidthProperty, value);
            }
        }
        /// <summary>
        /// 获取或指定交互坐标系的总高度，默认为40,注意：它必须是一个双精度正浮点数
        /// </summary>
        public double RenderHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (double)GetValue(RenderHeightProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(RenderHeightProperty, value);
            }
        }

        #endregion

        #endregion

        #endregion



        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReRender(Point3DCollection points, int xCount, int yCount)
        {
            // Counts are stored before the points so that Triangulate, which reads XCount and
            // YCount, sees the new grid size when it runs for the new point set; a count rejected
            // by validation throws before Points changes.
            XCount = xCount;
            YCount = yCount;
            Points = points;
        }
        #region 构建三角形网格
        /// <summary>
        /// 自动创建、索引并标记纹理，三角化曲面
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Triangulate(Point3DCollection vertices, Vector3DCollection normals, Int32Collection indices, PointCollection textures)
        {
            #region 声明与初始化
            // Example: RenderWidth 40 and XCount 5 give xAdd 10, inner x values -20, -10, 0, 10,
            // 20, and xArea 5, the half-width of the window in which input points are matched to a
            // column.
            double xAdd = RenderWidth / (XCount - 1);
            double yAdd = RenderHeight / (YCount - 1);
            double xArea = xAdd / 2;
            double yArea = yAdd / 2;
            double xMax = RenderWidth / 2;
            double yMax = RenderHeight / 2;

            //每层顶点数
            int layerPoint = XCount + 2;

            //节点总数量
            int total = (XCount + 2) * (YCount + 2);

            // Vertices are row-major with layerPoint per row: row 0 is the top border, rows
            // 1..YCount hold a left border vertex, XCount sampled vertices and a right border
            // vertex, and the last row is the bottom border, so vertex (r, c) is at r * layerPoint
            // + c, which the indexing loop relies on.
            _vertices = new Point3DCollection(total);
            _textures = new PointCollection(total);
            _indices = new Int32Collection(4 * (XCount + 1) * (YCount + 1));
            Point texure = new Point(0, 0);
            #endregion

            //创建最外圈点
            #region 创建最外圈点
            Point3D[] outPoints = new Point3D[layerPoint];
            // The bottom border is collected here and appended only after the inner rows, keeping
            // it last in the layout.
            outPoints[0] = new Point3D(-xMax, -yMax, 0);

            // Border vertices repeat the x or y of the outermost inner vertices at z 0, so the
            // outermost triangles drop the surface edge down to the base plane; they all get
            // texture (0,0).
            _vertices.Add(new Point3D(-xMax, yMax, 0));
            _textures.Add(texure);

            for (int i = 0; i < XCount; ++i)
            {
                double xValue = -xMax + i * xAdd;
                _vertices.Add(new Point3D(xValue, yMax, 0));
                _textures.Add(texure);
                outPoints[i + 1] = new Point3D(xValue, -yMax, 0);
            }

            _vertices.Add(new Point3D(xMax, yMax, 0));
            _textures.Add(texure);
            outPoints[layerPoint - 1] = new Point3D(xMax, -yMax, 0);
            #endregion

            var curvePoints = Points.ToArray();

            #region 初始化全部顶点
            for (int j = 0; j < YCount; ++j)
            {
                double yValue = yMax - j * yAdd;

                _vertices.Add(new Point3D(-xMax, yValue, 0));
                _textures.Add(texure);

                // Keeps input points whose Y lies in (yValue - yArea, yValue + yArea]; with yAdd
                // 10 the row at y 0 takes Y in (-5, 5], and adjacent rows' windows touch without
                // overlapping.
                var rowPoints = curvePoints.Where(F => yValue - F.Y < yArea && yValue - F.Y >= -yArea).ToArray();

                for (int i = 0; i < XCount; ++i)
                {
                    double xValue = -xMax + i * xAdd;
                    double zValue = 0;

                    var nearPoints = rowPoints.Where(info => xValue - info.X < xArea && xValue - info.X >= -xArea).ToArray();
                    // Where several points share a cell the highest Z wins; a cell with none stays
                    // at height 0.
                    if (nearPoints.Length > 0)
                        zValue = nearPoints.Max(info => info.Z);

                    Point3D pos = new Point3D(xValue, yValue, IsSolid ? zValue : 0.001);
                    _vertices.Add(pos);
                    _textures.Add(new Point(0, zValue / 10));
                }

                _vertices.Add(new Point3D(xMax, yValue, 0));
                _textures.Add(texure);
            }

            foreach (Point3D item in outPoints)
            {
                _vertices.Add(item);
                _textures.Add(texure);
            }
            #endregion

            //索引三角形
            #region 索引三角形
            int curvePoint = 0;

            // Each pass joins row i - 1 to row i, one quad per column pair, split into triangles
            // (above, current, current+1) and (above, current+1, above+1). Example with XCount 2:
            // layerPoint 4, and i 1, j 1 give curvePoint 4 and triangles (0,4,5) and (0,5,1). In
            // all there are (XCount + 1) * (YCount + 1) quads.
            for (int i = 1; i < YCount + 2; ++i)
            {
                for (int j = 1; j < XCount + 2; ++j)
                {
                    curvePoint = i * layerPoint + j - 1;

                    _indices.Add(curvePoint - layerPoint);
                    _indices.Add(curvePoint);
                    _indices.Add(curvePoint + 1);

                    _indices.Add(curvePoint - layerPoint);
                    _indices.Add(curvePoint + 1);
                    _indices.Add(curvePoint - layerPoint + 1);
                }
            }
            #endregion

            // Points must hold at least one point, as Max over an empty sequence throws
            // InvalidOperationException.
            var maxZ = Points.Max(F => F.Z);

            // base.Fill is the ModelBase member hidden by this class's FillMaterial Fill and
            // receives the built brush; maxZ / 10 uses the same scale as the texture V values, and
            // (0.5,0) to (0.5,1) runs along that V axis.
            base.Fill = Fill.GetBrush(maxZ / 10, new Point(0.5, 0), new Point(0.5, 1));
        }
        #endregion
    }
}
