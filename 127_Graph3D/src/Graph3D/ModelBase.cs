/*
 * Provides a base 3D visual whose mesh is rebuilt by a subclass's triangulation whenever its
 * Points or IsVisible dependency properties change. The constructor builds one GeometryModel3D
 * that holds an empty mesh and a single diffuse material. A change to Fill only swaps that
 * material's brush. A change to Points or IsVisible goes through the static callback to the
 * virtual instance handler. That handler clears the four shared buffers, calls Triangulate when
 * visible with at least one point, and assigns the buffers to the mesh.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Graph3D
{
    public abstract class ModelBase : ModelVisual3D
    {
        /// <summary>
        /// Buffers reused across every rebuild; the handler clears them, Triangulate fills them,
        /// and the handler then assigns them to the mesh.
        /// </summary>
        protected Point3DCollection _vertices;
        protected Vector3DCollection _normals;
        protected Int32Collection _indices;
        protected PointCollection _textures;

        /// <summary>
        /// One material serves both faces, so a Fill change recolours front and back together.
        /// </summary>
        private DiffuseMaterial _diff;
        private MeshGeometry3D _mesh;
        
        #region プロパティ

        public static readonly DependencyProperty NameProperty;
        public static readonly DependencyProperty FillProperty;
        public static readonly DependencyProperty PointsProperty;
        public static readonly DependencyProperty IsVisibleProperty;

        static ModelBase()
        {
            NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(ModelBase));
            FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(ModelBase),
                new PropertyMetadata(Brushes.Black, new PropertyChangedCallback(FillPropertyChanged)));
            PointsProperty = DependencyProperty.Register("Points", typeof(Point3DCollection), typeof(ModelBase),
                new PropertyMetadata(null, new PropertyChangedCallback(PropertyChanged)));
            IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(ModelBase),
                new PropertyMetadata(true, new PropertyChangedCallback(PropertyChanged)));
        }

        public string Name
        {
            get { return base.GetValue(NameProperty) as string; }
            set { base.SetValue(NameProperty, value); }
        }

        public Brush Fill
        {
            get { return GetValue(FillProperty) as Brush; }
            set { SetValue(FillProperty, value); }
        }

        public Point3DCollection Points
        {
            get { return base.GetValue(PointsProperty) as Point3DCollection; }
            set { base.SetValue(PointsProperty, value); }
        }
        public bool IsVisible
        {
            get { return (bool)base.GetValue(IsVisibleProperty); }
            set { base.SetValue(IsVisibleProperty, value); }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ModelBase()
        {
            _vertices = new Point3DCollection();
            _normals  = new Vector3DCollection();
            _indices  = new Int32Collection();
            _textures = new PointCollection();

            var model = new GeometryModel3D();

            _diff = new DiffuseMaterial()
            {
                Brush = Brushes.Black,
            };
            _mesh = new MeshGeometry3D();
            // Using the same material for the back keeps triangles drawn when viewed from behind,
            // whatever their winding.
            model.BackMaterial = _diff;
            model.Material = _diff;
            model.Geometry = _mesh;
            this.Content = model;
        }

        #region メソッド

        protected static void FillPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var model = obj as ModelBase;
            // The value is cast with as, so a new value that is not a Brush, such as null, leaves
            // the material with a null brush.
            model._diff.Brush = args.NewValue as Brush;
        }

        protected static void PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as ModelBase).PropertyChanged(args);
        }

        protected virtual void PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Clearing before the check means a hidden model or an empty or null Points ends with
            // an empty mesh, so nothing is drawn.
            _vertices.Clear();
            _normals.Clear();
            _indices.Clear();
            _textures.Clear();
            if (IsVisible && Points != null && Points.Count > 0)
            {
                Triangulate(_vertices, _normals, _indices, _textures);
            }

            _mesh.Positions = _vertices;
            _mesh.TextureCoordinates = _textures;
            _mesh.Normals = _normals;
            _mesh.TriangleIndices = _indices;
        }

        /// <summary>
        /// 三角形分割を実行します
        /// </summary>
        /// <param name="vertices">三角形ポリゴン作成に使用した頂点リストの出力先(ローカル空間)</param>
        /// <param name="normals">法線ベクトルリストの出力先(ローカル空間)</param>
        /// <param name="indices">三角形ポリゴン作成に使用した頂点リストのインデックスリスト出力先</param>
        protected abstract void Triangulate(Point3DCollection vertices, Vector3DCollection normals, Int32Collection indices, PointCollection textures);

        #endregion

        #region バリデーション

        /// <summary>
        /// Only a boxed int of 2 or more passes; for example 1 fails, and so does a double 3.0
        /// because it is not an int.
        /// </summary>
        protected static bool IsBisectrixValidity(object value) { return value is int && ((int)value >= 2); }
        protected static bool IsPositiveValidity(object value)
        {
            double d;
            // The value is checked through its string form, so "0.5" passes while 0, -1 or "abc"
            // fail; a null value makes ToString throw.
            return double.TryParse(value.ToString(), out d) && d > 0;
        }
        #endregion
    }
}
