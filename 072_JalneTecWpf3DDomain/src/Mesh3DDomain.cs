/*
 * Holds a 3D mesh as a list of positions plus per-point and per-element collections (vertices,
 * node indexes, measure indexes, vertex axes, lines and faces), along with its placement (center,
 * rotations, coordinate system, unit) and display state (visible, active). ImportMesh loads data
 * and must load points first, because the line and face importers resolve triangle index triples
 * by looking up Positions by index. Each per-point record built on import reuses its position's
 * Id, and the extension methods at the end match on that shared Id. Setters raise typed state
 * events, a parameterless value-changed callback and binding notifications, and Freeze suppresses
 * the first two for Center only.
 */
namespace JalneTec.Wpf3D.Domain
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    using ObdeVio;

    /// <summary>
    /// Each sub-domain gets a back-link to this mesh through its property setter, and each item
    /// inside a sub-domain carries its own ParentMeshDomain link.
    /// </summary>
    public class Mesh3DDomain : NotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Raised with the sender and a StateArgs holding old and new values; ActiveStateChanged
        /// and VisibleStateChanged leave PropertyName unset, while CoordinateSystemChanged and
        /// PropertyStateChanged fill it in.
        /// </summary>
        public event StateChangedHandler ActiveStateChanged;
        public event StateChangedHandler PropertyStateChanged;
        public event StateChangedHandler VisibleStateChanged;
        public event StateChangedHandler CoordinateSystemChanged;
        /// <summary>
        /// Raised through ChangePropertyValue when Name, CoordinateSystem, UnitType, Center or any
        /// rotation changes through its setter; changes to Index, Visible and IsActive do not raise
        /// it.
        /// </summary>
        public event Action PropertyValueChanged;

        #region fields
        /// <summary>
        /// Sub-domains start as new instances, so a fresh mesh can be read without null checks
        /// until a setter assigns null.
        /// </summary>
        protected Face3DDomain face = new Face3DDomain();
        protected Line3DDomain line = new Line3DDomain();
        protected Vertex3DDomain vertex = new Vertex3DDomain();
        protected MeasureIndex3DDomain measureIndex = new MeasureIndex3DDomain();
        protected NodeIndex3DDomain nodeIndex = new NodeIndex3DDomain();
        protected VertexAxis3DDomain vertexAxis = new VertexAxis3DDomain();
        /// <summary>
        /// The Positions setter is the only code here that rebuilds positionDict from this
        /// collection; calling Add or Remove on the collection in place does not update the
        /// dictionary.
        /// </summary>
        protected ObservableCollection<Position3D> positions = new ObservableCollection<Position3D>();
        protected Dictionary<string, Position3D> positionDict = new Dictionary<string, Position3D>();
        protected string name;
        /// <summary>
        /// Each instance draws a fresh id when it is constructed, so a copy made by Clone gets a
        /// new Id instead of the source's.
        /// </summary>
        protected string id = IdCreator.CreateId();
        protected bool isActive = false;
        protected bool visible = true;
        protected bool isAnonymous = false;
        protected int index = 0;
        protected CoordSystem coordinateSystem;
        protected System.Windows.Media.Media3D.Point3D center;
        protected double rotateX;
        protected double rotateY;
        protected double rotateZ;
        protected UnitType unitType = UnitType.mm;
        protected PointCollection textureCoordinates = new PointCollection();
        /// <summary>
        /// Set by Freeze, cleared by UnFreeze, and read only by the Center setter.
        /// </summary>
        private bool isFreezing = false;
        #endregion

        #region Properties
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public Face3DDomain Face
        {
            get { return this.face; }
            // Also sets the back-link so the new face domain knows its owning mesh; null is
            // accepted and stored with no back-link. The other five sub-domain properties follow
            // the same pattern.
            set
            {
                this.face = value;
                if (face != null)
                {
                    this.face.MeshDomain = this;
                }
            }
        }

        public Line3DDomain Line
        {
            get { return this.line; }
            set
            {
                this.line = value;
                if (this.line != null)
                {
                    this.line.MeshDomain = this;
                }
            }
        }

        public Vertex3DDomain Vertex
        {
            get { return this.vertex; }
            set
            {
                this.vertex = value;
                if (this.vertex != null)
                {
                    this.vertex.MeshDomain = this;
                }
            }
        }

        public MeasureIndex3DDomain MeasureIndex
        {
            get { return this.measureIndex; }
            set
            {
                this.measureIndex = value;
                if (this.measureIndex != null)
                {
                    this.measureIndex.MeshDomain = this;
                }
            }
        }

        public NodeIndex3DDomain NodeIndex
        {
            get { return this.nodeIndex; }
            set
            {
                this.nodeIndex = value;
                if (this.nodeIndex != null)
                {
                    this.nodeIndex.MeshDomain = this;
                }
            }
        }

        public VertexAxis3DDomain VertexAxis
        {
            get { return this.vertexAxis; }
            set
            {
                this.vertexAxis = value;
                if (this.vertexAxis != null)
                {
                    this.vertexAxis.MeshDomain = this;
                }
            }
        }

        public ObservableCollection<Position3D> Positions
        {
            get { return this.positions; }
            // Replacing the collection rebuilds the Id lookup from scratch. If two positions share
            // an Id, the later one wins in the dictionary while both stay in the list. Assigning
            // null clears the dictionary and stores null.
            set
            {
                this.positions = value;
                this.positionDict.Clear();
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        this.positionDict[item.Id] = item;
                    }
                }
                this.OnPropertyChanged("Positions");
            }
        }

        public Dictionary<string, Position3D> PositionDict
        {
            get { return this.positionDict; }
            set
            {
                // Replaces the lookup without touching Positions, so after this call the two can
                // hold different contents.
                if (this.positionDict != value)
                {
                    this.positionDict = value;
                }
            }
        }

        public Material ContourMaterial { get; set; }
        #endregion

        /// <summary>
        /// Copies Index, Name, each position and each sub-domain through their own Clone methods.
        /// Assigning through the properties rebuilds the position lookup and sets the sub-domain
        /// back-links. Center, rotations, coordinate system, unit, visibility and event handlers
        /// are not copied and keep their constructor defaults.
        /// </summary>
        public object Clone()
        {
            var tempMesh = new Mesh3DDomain();
            tempMesh.Index = this.Index;
            tempMesh.Name = this.Name;
            tempMesh.Positions = new ObservableCollection<Position3D>(
                this.Positions.Select(
                    F => F.Clone() as Position3D));

            tempMesh.Face = this.Face.Clone() as Face3DDomain;
            tempMesh.Vertex = this.Vertex.Clone() as Vertex3DDomain;
            tempMesh.Line = this.Line.Clone() as Line3DDomain;
            tempMesh.NodeIndex = this.NodeIndex.Clone() as NodeIndex3DDomain;
            tempMesh.MeasureIndex = this.MeasureIndex.Clone() as MeasureIndex3DDomain;
            tempMesh.VertexAxis = this.VertexAxis.Clone() as VertexAxis3DDomain;

            // Runs after every sub-domain is assigned, so whatever parent link each sub-domain
            // Clone left on its items is overwritten with the copy.
            foreach (var item in tempMesh.Face.Faces)
            {
                item.ParentMeshDomain = tempMesh;
            }

            foreach (var item in tempMesh.Vertex.Vertexes)
            {
                item.ParentMeshDomain = tempMesh;
            }

            foreach (var item in tempMesh.Line.Lines)
            {
                item.ParentMeshDomain = tempMesh;
            }

            foreach (var item in tempMesh.NodeIndex.NodeIndexes)
            {
                item.ParentMeshDomain = tempMesh;
            }

            foreach (var item in tempMesh.MeasureIndex.MeasureIndexes)
            {
                item.ParentMeshDomain = tempMesh;
            }

            foreach (var item in tempMesh.VertexAxis.VertexAxises)
            {
                item.ParentMeshDomain = tempMesh;
            }


            return tempMesh;
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                // The field is updated and VisibleStateChanged is raised before IsActive is
                // touched, so the IsActive setter already sees the new visibility.
                if (this.visible != value)
                {
                    var tempState = new StateArgs();
                    tempState.OldValue = this.visible;
                    tempState.NewValue = value;
                    this.visible = value;
                    if (this.VisibleStateChanged != null)
                    {
                        this.VisibleStateChanged(this, tempState);
                    }

                    // When hiding, IsActive takes its hidden branch: it forces false and raises
                    // only PropertyChanged, so ActiveStateChanged does not fire. When showing,
                    // IsActive becomes true and fires ActiveStateChanged if the mesh was inactive,
                    // so making a mesh visible also activates it.
                    if (value == false)
                    {
                        this.IsActive = false;
                    }
                    else
                    {
                        this.IsActive = true;
                    }
                    this.OnPropertyChanged("Visible");
                }
            }
        }

        public int Index
        {
            get { return this.index; }
            set
            {
                if (this.index != value)
                {
                    this.index = value;
                    this.OnPropertyChanged("Index");
                }
            }
        }

        public bool IsAnonymous
        {
            get { return this.isAnonymous; }
            set { this.isAnonymous = value; }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Strings compare by value, so assigning an equal name raises nothing.
                if (this.name != value)
                {
                    this.name = value;
                    this.ChangePropertyValue();
                    this.OnPropertyChanged("Name");
                }
            }
        }

        public CoordSystem CoordinateSystem
        {
            get
            {
                return this.coordinateSystem;
            }
            set
            {
                // CoordinateSystemChanged fires after the field is updated, so handlers reading
                // the property see the new system. PropertyValueChanged follows, then the binding
                // notification.
                if (this.coordinateSystem != value)
                {
                    var tempState = new StateArgs();
                    tempState.NewValue = value;
                    tempState.OldValue = this.coordinateSystem;
                    tempState.PropertyName = "CoordinateSystem";
                    this.coordinateSystem = value;
                    if (this.CoordinateSystemChanged != null)
                    {
                        this.CoordinateSystemChanged(this, tempState);
                    }

                    this.ChangePropertyValue();
                    this.OnPropertyChanged("CoordinateSystem");
                }
            }
        }

        public UnitType UnitType
        {
            get
            {
                return this.unitType;
            }
            set
            {
                if (this.unitType != value)
                {
                    this.unitType = value;
                    this.ChangePropertyValue();
                    this.OnPropertyChanged("UnitType");
                }
            }
        }

        public System.Windows.Media.Media3D.Point3D Center
        {
            get
            {
                return this.center;
            }
            set
            {
                if (this.center != value)
                {
                    // While frozen, PropertyStateChanged and PropertyValueChanged are skipped, but
                    // the value is still stored and all four binding notifications still fire.
                    // When not frozen, both events run before the field changes, so handlers
                    // reading Center see the old point and find the new one only in
                    // StateArgs.NewValue.
                    if (!this.isFreezing)
                    {
                        var tempState = new StateArgs();
                        tempState.NewValue = value;
                        tempState.OldValue = this.center;
                        tempState.PropertyName = "Center";
                        if (this.PropertyStateChanged != null)
                        {
                            this.PropertyStateChanged(this, tempState);
                        }

                        this.ChangePropertyValue();
                    }
                    this.center = value;

                    // The component properties are notified here because CenterX, CenterY and
                    // CenterZ read straight from center and raise no notifications of their own.
                    this.OnPropertyChanged("Center");
                    this.OnPropertyChanged("CenterX");
                    this.OnPropertyChanged("CenterY");
                    this.OnPropertyChanged("CenterZ");
                }
            }
        }

        public double CenterX
        {
            get
            {
                return this.center.X;
            }
            set
            {
                // Goes through Center so a component edit gets the same events and freeze
                // handling; for example, with center (1,2,3), setting CenterX to 5 assigns
                // (5,2,3).
                if (this.center.X != value)
                {
                    var tempPoint = new System.Windows.Media.Media3D.Point3D(value, this.center.Y, this.center.Z);
                    this.Center = tempPoint;
                }
            }
        }

        public double CenterY
        {
            get
            {
                return this.center.Y;
            }
            set
            {
                if (this.center.Y != value)
                {
                    var tempPoint = new System.Windows.Media.Media3D.Point3D(this.center.X, value, this.center.Z);
                    this.Center = tempPoint;
                }
            }
        }

        public double CenterZ
        {
            get
            {
                return this.center.Z;
            }
            set
            {
                if (this.center.Z != value)
                {
                    var tempPoint = new System.Windows.Media.Media3D.Point3D(this.center.X, this.center.Y, value);
                    this.Center = tempPoint;
                }
            }
        }

        public double RotateX
        {
            get
            {
                return this.rotateX;
            }
            set
            {
                // Both events run before rotateX is assigned, so a handler reading RotateX sees
                // the old angle and must take the new one from StateArgs.NewValue.
                if (this.rotateX != value)
                {
                    var tempState = new StateArgs();
                    tempState.NewValue = value;
                    tempState.OldValue = this.rotateX;
                    tempState.PropertyName = "RotateX";
                    if (this.PropertyStateChanged != null)
                    {
                        this.PropertyStateChanged(this, tempState);
                    }

                    this.ChangePropertyValue();

                    this.rotateX = value;

                    this.OnPropertyChanged("RotateX");
                }
            }
        }

        public double RotateY
        {
            get
            {
                return this.rotateY;
            }
            set
            {
                // Same ordering as RotateX: handlers run while the property still returns the old
                // angle.
                if (this.rotateY != value)
                {
                    var tempState = new StateArgs();
                    tempState.NewValue = value;
                    tempState.OldValue = this.rotateY;
                    tempState.PropertyName = "RotateY";
                    if (this.PropertyStateChanged != null)
                    {
                        this.PropertyStateChanged(this, tempState);
                    }

                    this.ChangePropertyValue();

                    this.rotateY = value;

                    this.OnPropertyChanged("RotateY");
                }
            }
        }

        public double RotateZ
        {
            get
            {
                return this.rotateZ;
            }
            set
            {
                // Same ordering as RotateX and RotateY.
                if (this.rotateZ != value)
                {
                    var tempState = new StateArgs();
                    tempState.NewValue = value;
                    tempState.OldValue = this.rotateZ;
                    tempState.PropertyName = "RotateZ";
                    if (this.PropertyStateChanged != null)
                    {
                        this.PropertyStateChanged(this, tempState);
                    }

                    this.ChangePropertyValue();

                    this.rotateZ = value;

                    this.OnPropertyChanged("RotateZ");
                }
            }
        }

        /// <summary>
        /// Skips the equality check, PropertyStateChanged and PropertyValueChanged, and updates
        /// only the field and the binding; the RotateX setter is the path that raises the events.
        /// SetRotateY and SetRotateZ behave the same way.
        /// </summary>
        public void SetRotateX(double degree)
        {
            this.rotateX = degree;
            this.OnPropertyChanged("RotateX");
        }

        public void SetRotateY(double degree)
        {
            this.rotateY = degree;
            this.OnPropertyChanged("RotateY");
        }

        public void SetRotateZ(double degree)
        {
            this.rotateZ = degree;
            this.OnPropertyChanged("RotateZ");
        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                // While the mesh is hidden, any assignment, true or false, forces false and raises
                // PropertyChanged even if the value was already false, and never raises
                // ActiveStateChanged.
                if (!this.Visible)
                {
                    this.isActive = false;
                    OnPropertyChanged("IsActive");
                    return;
                }

                // For a visible mesh, only a real change is recorded: it is announced first
                // through ActiveStateChanged with old and new values, then to bindings.
                if (this.isActive != value)
                {
                    var tempState = new StateArgs();
                    tempState.OldValue = this.isActive;
                    tempState.NewValue = value;
                    this.isActive = value;
                    if (this.ActiveStateChanged != null)
                    {
                        this.ActiveStateChanged(this, tempState);
                    }

                    this.OnPropertyChanged("IsActive");
                }
            }
        }

        /// <summary>
        /// IsFreezing = true。
        /// When the center is changed, no property state change is raised
        /// </summary>
        public void Freeze()
        {
            // Lasts until UnFreeze. Calls do not nest, so a single UnFreeze after two Freeze calls
            // already turns the events back on.
            this.isFreezing = true;
        }

        /// <summary>
        /// IsFreezing = false。
        /// When the center is changed, a property state change is raised
        /// </summary>
        public void UnFreeze()
        {
            this.isFreezing = false;
        }

        /// <summary>
        /// Returns the same instance every time and has no setter, so callers change coordinates by
        /// editing this collection in place.
        /// </summary>
        public PointCollection TextureCoordinates
        {
            get
            {
                return this.textureCoordinates;
            }
        }

        #region public methods

        /// <summary>
        /// Points must be imported first, because both triangle importers resolve trias entries
        /// against the Positions this call sets. Each group of three entries is one triangle's
        /// indices into ps; for example, four points with trias {0,1,2, 2,1,3} give four positions
        /// and two faces, and the lines LineBuilder derives keep one copy of any lines the comparer
        /// judges equal.
        /// </summary>
        public void ImportMesh(IEnumerable<Point3D> ps, Int32Collection trias)
        {
            ImportPoint3DCollection(ps);
            ImportLine3DCollection(trias);
            ImportFace3DCollection(trias);

        }

        /// <summary>
        /// 导入点
        /// </summary>
        /// <param name="ps">点集合。此参数不能为空。</param>
        /// <returns>导入的Position3D集合</returns>
        /// <exception cref="ArgumentNullException">当ps参数为空时，引发此异常</exception>
        public IList<Position3D> ImportPoint3DCollection(IEnumerable<Point3D> ps)
        {
            if (ps == null)
            {
                throw new ArgumentNullException();
            }

            // Results are built into local collections and assigned only after the loop, so an
            // exception while enumerating ps leaves the mesh's current data untouched.
            var positions = new ObservableCollection<Position3D>();
            var vertexs = new ObservableCollection<Vertex3D>();
            var nodeindexs = new ObservableCollection<NodeIndex3D>();
            var measureindexs = new ObservableCollection<MeasureIndex3D>();
            var vertexaxises = new ObservableCollection<VertexAxis3D>();

            // Node indexes are 1-based strings in input order: the first point gets "1" and the
            // third gets "3".
            int nodeIdNumber = 1;

            Position3D currentPosition3D;
            Vertex3D vertex;
            NodeIndex3D nodeIndex;
            MeasureIndex3D measureIndex;
            VertexAxis3D vertexAixs;
            foreach (var item in ps)
            {
                currentPosition3D = new Position3D() { point3D = item };
                positions.Add(currentPosition3D);

                // Each per-point record takes the new position's Id, which is the key that
                // GetNodeID and GetMeasureIndex match on later.
                vertex = new Vertex3D() { Id = currentPosition3D.Id, ParentMeshDomain = this };
                vertexs.Add(vertex);

                nodeIndex = new NodeIndex3D() { Id = currentPosition3D.Id, NodeIndex = (nodeIdNumber++).ToString(), ParentMeshDomain = this };
                nodeindexs.Add(nodeIndex);

                measureIndex = new MeasureIndex3D() { Id = currentPosition3D.Id, MeasureIndex = string.Empty, ParentMeshDomain = this };
                measureindexs.Add(measureIndex);

                vertexAixs = new VertexAxis3D() { Id = currentPosition3D.Id, ParentMeshDomain = this };
                vertexaxises.Add(vertexAixs);
            }

            // Goes through the Positions setter so positionDict is rebuilt for the new points; the
            // four assignments after it replace those sub-domains' collections wholesale.
            this.Positions = positions;
            this.Vertex.Vertexes = vertexs;
            this.NodeIndex.NodeIndexes = nodeindexs;
            this.MeasureIndex.MeasureIndexes = measureindexs;
            this.VertexAxis.VertexAxises = vertexaxises;
            // The returned list is the same object now held in Positions, so edits to it change
            // the mesh's positions.
            return positions;
        }

        /// <summary>
        /// 导入线集合
        ///
        /// 1.验证集合是否为空
        /// 2.设置线的所属网格
        /// 3.创建一个  线领域=》线ObservableCollection
        /// </summary>
        /// <param name="ls"></param>
        public void ImportLine3DCollection(IEnumerable<Line3D> ls)
        {
            if (ls == null)
            {
                throw new ArgumentNullException();
            }

            // 设置线的所属网格
            foreach (var item in ls)
            {
                // Parent links are set on the caller's items before the copy, so the stored
                // collection holds those same objects, not copies of them.
                item.ParentMeshDomain = this;
            }

            //3
            var lines = new ObservableCollection<Line3D>(ls);
            // Replaces all previous lines.
            this.Line.Lines = lines;
        }

        /// <summary>
        /// 根据线交点关系集合导入线
        /// </summary>
        /// <param name="trias">
        /// 三角形的点索引，每三个为一组。重复的线只导入一次。
        /// </param>
        public void ImportLine3DCollection(Int32Collection trias)
        {
            // 创建LineBase的线段集合
            var ls = new HashSet<Line3D>(new Line3DEqualityComparer());

            // 创建所有LineBase的线段集合
            for (int i = 0; i < trias.Count; i = i + 3)
            {
                // 构造点关系
                var tempPid = new int[] { trias[i], trias[i + 1], trias[i + 2] };

                // Each triple of point indices is passed to LineBuilder with the current
                // Positions, and lines are added to the shared set, whose Line3DEqualityComparer
                // drops lines it judges equal. trias.Count must be a multiple of three; otherwise
                // trias[i + 1] or trias[i + 2] reads past the end and throws.
                LineBuilder.GetLines(this.Positions, tempPid, ls);
            }
            foreach (var item in ls)
            {
                item.ParentMeshDomain = this;
            }

            // 导入线集合
            this.ImportLine3DCollection(ls);
        }

        /// <summary>
        /// 导入面集合
        /// </summary>
        /// <param name="fs"></param>
        public void ImportFace3DCollection(IEnumerable<Face3D> fs)
        {
            if (fs == null)
            {
                throw new ArgumentNullException();
            }

            foreach (var item in fs)
            {
                item.ParentMeshDomain = this;
            }

            // Replaces all previous faces; the stored collection holds the caller's Face3D
            // objects.
            var faces = new ObservableCollection<Face3D>(fs);
            this.Face.Faces = faces;
        }

        /// <summary>
        /// Builds one Face3D per triple and stores position Ids, not numeric indices; for example,
        /// trias {0,2,3} with position Ids a,b,c,d gives a face whose TriangleIndices are a, c, d.
        /// Each entry must be a valid index into Positions, so points must already be imported.
        /// </summary>
        public void ImportFace3DCollection(Int32Collection trias)
        {
            var faces = new List<Face3D>();
            for (int i = 0; i < trias.Count; i = i + 3)
            {
                var face3D = new Face3D();
                face3D.ParentMeshDomain = this;
                face3D.TriangleIndices.Add(this.Positions[trias[i]].Id);
                face3D.TriangleIndices.Add(this.Positions[trias[i + 1]].Id);
                face3D.TriangleIndices.Add(this.Positions[trias[i + 2]].Id);

                faces.Add(face3D);
            }
            // 导入面集合
            this.ImportFace3DCollection(faces);
        }

        private void ChangePropertyValue()
        {
            if (this.PropertyValueChanged != null)
            {
                this.PropertyValueChanged();
            }
        }
        #endregion

    }

    /// <summary>
    /// Looks up a vertex's per-point index records by the Id that each record has shared with its
    /// position since import.
    /// </summary>
    public static class Mesh3DDomainEx
    {
        public static string GetNodeID(this Mesh3DDomain domain, Vertex3D node)
        {
            // First throws InvalidOperationException when no node index has this vertex's Id; if
            // several records share the Id, the earliest one wins.
            var nodeIndex = domain.NodeIndex.NodeIndexes.First(F => F.Id == node.Id);
            return nodeIndex.NodeIndex;
        }

        public static string GetMeasureIndex(this Mesh3DDomain domain, Vertex3D node)
        {
            // Uses the same lookup rule as GetNodeID, but over measure indexes, and returns the
            // measure index string stored for that vertex.
            var meaIndex = domain.MeasureIndex.MeasureIndexes.First(F => F.Id == node.Id);
            return meaIndex.MeasureIndex;
        }
    }
}
