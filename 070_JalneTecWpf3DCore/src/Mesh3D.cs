/*
 * Presents one mesh domain in a set of WPF 3D viewports by passing each operation to six layers
 * (faces, lines, vertices, node indexes, measure indexes and vertex axes), which all share one
 * viewport collection and one domain. Setting MeshDomain hands the domain to every layer, builds
 * ObserverVertex3D wrappers that group a position with its vertex, node index, measure index and
 * vertex axis through a shared Id, and subscribes to change events on the domain and its items.
 * The item handlers write each change into the item, push it to the layers and re-raise it through
 * this class's own events with cloned before and after values. Joining lines and faces is a small
 * click-driven state machine that draws temporary preview visuals in each viewport. Animation
 * overwrites domain positions frame by frame, while a cloned source domain keeps the originals
 * until EndAnimation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JalneTec.Wpf3D.Framework;
using HelixToolkit.Wpf;
using JalneTec.Wpf3D.Domain;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows.Input;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// Base MeshElement supplies the viewports and id fields, Viewports, Id and
    /// NotifyPropertyChanged used here; apart from the constructor, Visible and
    /// AttachStateChangedEvents, the public members override base members.
    /// </summary>
    public class Mesh3D : MeshElement
    {
        /// <summary>
        /// Domain being shown; BuildLine, BuildFace, BuildObserverVertexes and the Snapshot methods
        /// read this field directly, and the rest go through MeshDomain.
        /// </summary>
        protected Mesh3DDomain meshDomain;
        /// <summary>
        /// Join-line state: lineVertex1 is the start of the next segment, isConcatingLine says
        /// whether a start has been picked, and lineVertex2 is the last end picked.
        /// </summary>
        protected Vertex3D lineVertex1, lineVertex2;
        protected bool isConcatingLine;
        /// <summary>
        /// Join-face state: isConcatingFace1 means faceVertex1 is picked and isConcatingFace2 means
        /// faceVertex2 is picked too; both false means no face is in progress, and faceVertex3
        /// holds the last completed corner.
        /// </summary>
        protected Vertex3D faceVertex1, faceVertex2, faceVertex3;
        protected bool isConcatingFace1, isConcatingFace2;

        /// <summary>
        /// Six layers, each drawing one aspect of the same domain into every viewport; most
        /// operations below repeat the same call on each of them.
        /// </summary>
        protected FaceLayer facelayer = new FaceLayer();
        protected LineLayer linelayer = new LineLayer();
        protected VertexLayer vertexlayer = new VertexLayer();
        protected NodeIndexLayer nodeIndexlayer = new NodeIndexLayer();
        protected MeasureNodeIndexLayer measureIndexlayer = new MeasureNodeIndexLayer();
        protected VertexAxisLayer vertexAxislayer = new VertexAxisLayer();

        /// <summary>
        /// Preview visuals added to each viewport while joining, recorded so that the cancel
        /// methods can remove exactly what was added; lineVisual3Ds holds the line previews of both
        /// line joining and face joining.
        /// </summary>
        private Dictionary<Viewport3D, List<MyLinesVisual3D>> lineVisual3Ds = new Dictionary<Viewport3D, List<MyLinesVisual3D>>();
        private Dictionary<Viewport3D, List<ModelVisual3D>> faceVisual3Ds = new Dictionary<Viewport3D, List<ModelVisual3D>>();
        /// <summary>
        /// Clone of the domain taken on first read of MeshSourceDomain; during animation it holds
        /// the unanimated positions that BeginAnimation measures from and EndAnimation restores.
        /// </summary>
        protected Mesh3DDomain meshSourceDomain;
        /// <summary>
        /// Wrapper list with one ObserverVertex3D per domain vertex, created lazily by the Vertexes
        /// getter.
        /// </summary>
        protected ObservableCollection<ObserverVertex3D> vertexes;
        /// <summary>
        /// Result collections reused by the Selected* getters, which clear and refill them on each
        /// read.
        /// </summary>
        protected ObservableCollection<ObserverVertex3D> selectedVertexes = new ObservableCollection<ObserverVertex3D>();
        protected ObservableCollection<Line3D> selectedLines = new ObservableCollection<Line3D>();
        protected ObservableCollection<Face3D> selectedFaces = new ObservableCollection<Face3D>();
        /// <summary>
        /// Copies of domain positions taken just before the current animation frame overwrote them;
        /// the next BeginAnimation call writes them back first.
        /// </summary>
        protected List<Position3D> mementoPositions = new List<Position3D>();
        /// <summary>
        /// Vertex axes keyed by Id, built once when an animation starts so that each frame finds a
        /// vertex's axis with a dictionary lookup.
        /// </summary>
        protected Dictionary<string, VertexAxis3D> vertexAxisDict;
        /// <summary>
        /// Set by the first BeginAnimation and cleared by EndAnimation; while set, later frames
        /// reuse vertexAxisDict instead of rebuilding it.
        /// </summary>
        protected bool isAnimating;

        /// <summary>
        /// Every layer receives the same vps collection instance that this mesh keeps in viewports,
        /// so the mesh and its layers refer to one shared set of viewports.
        /// </summary>
        public Mesh3D(ObservableCollection<Viewport3D> vps)
            : base(vps)
        {
            viewports = vps;
            facelayer = new FaceLayer();
            facelayer.Viewports = vps;
            linelayer = new LineLayer();
            linelayer.Viewports = vps;
            vertexlayer = new VertexLayer();
            vertexlayer.Viewports = vps;
            nodeIndexlayer = new NodeIndexLayer();
            nodeIndexlayer.Viewports = vps;
            measureIndexlayer = new MeasureNodeIndexLayer();
            measureIndexlayer.Viewports = vps;
            vertexAxislayer = new VertexAxisLayer();
            vertexAxislayer.Viewports = vps;
        }
        /// <summary>
        /// Setting a different instance, compared by reference, hands it to all six layers before
        /// the observer wrappers are built and events attached; setting the current instance again
        /// does nothing.
        /// </summary>
        public override Mesh3DDomain MeshDomain
        {
            get
            {
                return meshDomain;
            }
            set
            {
                if (meshDomain != value)
                {
                    meshDomain = value;
                    // id follows the domain's Id; FinalizeUp later matches viewport visuals
                    // against this mesh's Id.
                    id = meshDomain.Id;
                    facelayer.MeshDomain = meshDomain;
                    linelayer.MeshDomain = meshDomain;
                    vertexlayer.MeshDomain = meshDomain;
                    nodeIndexlayer.MeshDomain = meshDomain;
                    measureIndexlayer.MeshDomain = meshDomain;
                    vertexAxislayer.MeshDomain = meshDomain;
                    // Wrappers and event subscriptions are built only for a non-null domain.
                    if (meshDomain != null)
                    {
                        BuildObserverVertexes(meshDomain);
                        AttachStateChangedEvents(meshDomain);
                    }
                    // FaceColor and LineColor read their values from the domain, so anything bound
                    // to them is told to refresh along with MeshDomain.
                    NotifyPropertyChanged("FaceColor");
                    NotifyPropertyChanged("LineColor");
                    NotifyPropertyChanged("MeshDomain");
                }
            }
        }

        /// <summary>
        /// False when no domain is set; VisibleChanged uses this to choose between Show and Hidden.
        /// </summary>
        public bool Visible
        {
            get
            {
                return (this.MeshDomain != null && this.MeshDomain.Visible);
            }
        }

        /// <summary>
        /// Each Render and UnRender method hands the call to exactly one layer, and that layer
        /// decides what is drawn or removed.
        /// </summary>
        public override void RenderLines()
        {
            this.linelayer.Render();
        }

        public override void RenderVertexes()
        {
            this.vertexlayer.Render();
        }

        public override void RenderFaces()
        {
            this.facelayer.Render();
        }
        public override void RenderNodeIndexes()
        {
            this.nodeIndexlayer.Render();
        }
        public override void RenderMeasureIndexes()
        {
            this.measureIndexlayer.Render();
        }

        public override void RenderVertexAxises()
        {
            this.vertexAxislayer.Render();
        }


        /// <summary>
        /// UnRender counterparts of the Render methods above, again one layer each.
        /// </summary>
        public override void UnRenderLines()
        {
            this.linelayer.UnRender();
        }

        public override void UnRenderVertexes()
        {
            this.vertexlayer.UnRender();
        }
        public override void UnRenderFaces()
        {
            this.facelayer.UnRender();
        }

        public override void UnRenderNodeIndexes()
        {
            this.nodeIndexlayer.UnRender();
        }
        public override void UnRenderMeasureIndexes()
        {
            this.measureIndexlayer.UnRender();
        }

        public override void UnRenderVertexAxises()
        {
            this.vertexAxislayer.UnRender();
        }

        /// <summary>
        /// Varied rendering exists only on the vertex layer, so these two calls touch no other
        /// layer.
        /// </summary>
        public override void RenderVertexVaried()
        {
            this.vertexlayer.RenderVaried();
        }

        public override void UnRenderVertexVaried()
        {
            this.vertexlayer.UnRenderVaried();
        }

        /// <summary>
        /// Creates one new vertex at (x, y, z) and registers it everywhere. The position goes into
        /// the domain's Positions and PositionDict and then to each layer as a new point. The
        /// vertex, node index, measure index and vertex axis records are then created with the
        /// position's Id so each can be found from the others. Returns an object array whose single
        /// element is a list holding the new ObserverVertex3D.
        /// </summary>
        public override object AddObserverVertex(double x, double y, double z)
        {
            List<ObserverVertex3D> outputObserverVertexes = new List<ObserverVertex3D>();
            ObserverVertex3D observerVertex = new ObserverVertex3D();
            outputObserverVertexes.Add(observerVertex);
            observerVertex.MeshDomain = this.MeshDomain;
            Position3D position = new Position3D();
            position.Point3D = new Point3D(x, y, z);
            observerVertex.Position = position;
            // PositionDict.Add throws when a position with this Id is already present, which stops
            // the call before any layer hears of the point.
            this.MeshDomain.Positions.Add(position);
            this.MeshDomain.PositionDict.Add(position.Id, position);
            List<Position3D> positions = new List<Position3D>();
            // The layers take points as a sequence, so the single new position is wrapped in a
            // one-item list.
            positions.Add(position);
            this.vertexlayer.AddPoints(positions);
            this.linelayer.AddPoints(positions);
            this.facelayer.AddPoints(positions);
            this.nodeIndexlayer.AddPoints(positions);
            this.measureIndexlayer.AddPoints(positions);
            this.vertexAxislayer.AddPoints(positions);
            Vertex3D vertex = new Vertex3D();
            // The shared Id is the key that BuildObserverVertexes, HoverVertex and the Update
            // methods use to match the records of one vertex.
            vertex.Id = position.Id;
            vertex.ParentMeshDomain = this.MeshDomain;
            this.vertexlayer.AddVertexes(new Vertex3D[] { vertex });
            observerVertex.Vertex = vertex;
            NodeIndex3D nodeIndex3D = new NodeIndex3D();
            nodeIndex3D.Id = position.Id;
            nodeIndex3D.ParentMeshDomain = this.MeshDomain;
            // Takes the smallest unused positive number as text; with existing node indexes "1",
            // "2" and "4" this vertex gets "3".
            nodeIndex3D.NodeIndex = GetNextNodeIndex().ToString();
            this.nodeIndexlayer.AddIndexes(new NodeIndex3D[] { nodeIndex3D });
            observerVertex.NodeIndex = nodeIndex3D;
            MeasureIndex3D measureIndex = new MeasureIndex3D();
            measureIndex.Id = position.Id;
            measureIndex.ParentMeshDomain = this.MeshDomain;
            this.measureIndexlayer.AddIndexes(new MeasureIndex3D[] { measureIndex });
            observerVertex.MeasureIndex = measureIndex;
            VertexAxis3D vertexAxis = new VertexAxis3D();
            vertexAxis.Id = position.Id;
            vertexAxis.ParentMeshDomain = this.MeshDomain;
            this.vertexAxislayer.AddVertexAxises(new VertexAxis3D[] { vertexAxis });
            observerVertex.VertexAxis = vertexAxis;
            // The wrapper joins Vertexes only after every layer knows the point, and handlers are
            // attached last so later edits to any of its parts reach the layers.
            Vertexes.Add(observerVertex);
            AttachObserverVertexStateChangedEvents(observerVertex);
            return new Object[] { outputObserverVertexes };
        }

        /// <summary>
        /// Pushes the wrapper's position to all six layers first, then refreshes its vertex, node
        /// index, measure index and axis records in their layers; VertexPropertyChanged uses this
        /// whenever a vertex property changes.
        /// </summary>
        public override void UpdateObserverVertex(ObserverVertex3D v)
        {
            vertexlayer.UpdatePoint(v.Position);
            linelayer.UpdatePoint(v.Position);
            facelayer.UpdatePoint(v.Position);
            nodeIndexlayer.UpdatePoint(v.Position);
            measureIndexlayer.UpdatePoint(v.Position);
            vertexAxislayer.UpdatePoint(v.Position);

            vertexlayer.UpdateVertex(v.Vertex);
            nodeIndexlayer.UpdateIndex(v.NodeIndex);
            measureIndexlayer.UpdateIndex(v.MeasureIndex);
            vertexAxislayer.UpdateVertexAxis(v.VertexAxis);
        }

        /// <summary>
        /// Only adds existing wrappers to Vertexes and clears their selected flag. Unlike
        /// AddObserverVertex it sends nothing to the layers or the domain, so points and records
        /// have to be registered separately, for example through AddPoints and AddVertexes.
        /// </summary>
        public override void AddObserverVertexes(IEnumerable<ObserverVertex3D> vs)
        {
            foreach (var v in vs)
            {
                v.Vertex.IsActive = false;
                Vertexes.Add(v);
            }
        }

        /// <summary>
        /// Removes the given vertices from every layer and from the domain's Positions. Returns an
        /// object array in a fixed order: the removed positions, then what the vertex, line, face,
        /// node index, measure index and vertex axis layers each reported as removed. Callers read
        /// it by index, so the order must stay as it is.
        /// </summary>
        public override object RemoveObserverVertexes(IEnumerable<ObserverVertex3D> vs)
        {
            List<Position3D> positions = new List<Position3D>();
            List<Vertex3D> vertexes = new List<Vertex3D>();
            List<NodeIndex3D> nodeIndexs = new List<NodeIndex3D>();
            List<MeasureIndex3D> measureIndexs = new List<MeasureIndex3D>();
            List<VertexAxis3D> vertexAxises = new List<VertexAxis3D>();
            foreach (var observerVertex in vs)
            {
                positions.Add(observerVertex.Position);
                vertexes.Add(observerVertex.Vertex);
                nodeIndexs.Add(observerVertex.NodeIndex);
                measureIndexs.Add(observerVertex.MeasureIndex);
                vertexAxises.Add(observerVertex.VertexAxis);
            }

            // Each layer is given the same position list and reports what it removed, so lines and
            // faces are handled through their layers' RemovePoints rather than by this method.
            var removedVertexes = vertexlayer.RemovePoints(positions);
            var removedLines = linelayer.RemovePoints(positions);
            var removedFaces = facelayer.RemovePoints(positions);

            var removedNodeIndexs = nodeIndexlayer.RemovePoints(positions);
            var removedMeasureIndexs = measureIndexlayer.RemovePoints(positions);
            var removedVertexAxis = vertexAxislayer.RemovePoints(positions);

            // Snapshot of vs, so the loop still works when vs is Vertexes itself or a query over
            // it; removing from a collection while enumerating it throws.
            var tempVs = vs.ToList();
            foreach (var observerVertex in tempVs)
            {
                Vertexes.Remove(observerVertex);
            }
            // The domain's Positions is rebuilt without these points only after every layer has
            // finished with them.
            RemovePoints(positions);

            return new object[] { positions, removedVertexes, removedLines, removedFaces, removedNodeIndexs, removedMeasureIndexs, removedVertexAxis };
        }
        /// <summary>
        /// Needs a domain with at least two positions; the line layer creates the line, which then
        /// gets this mesh's handlers. Returns null when there is no domain or too few positions.
        /// </summary>
        public override Line3D AddLine()
        {
            if (this.MeshDomain != null && this.MeshDomain.Positions.Count > 1)
            {
                Line3D tempLine = linelayer.AddLine();

                AttachLineStateChangedEvents(tempLine);
                return tempLine;
            }
            else
                return null;
        }
        /// <summary>
        /// Hands the lines to the layer, then marks each one unselected, sets its parent domain and
        /// attaches handlers. The handlers are removed before being added, so a line that already
        /// had them keeps a single subscription.
        /// </summary>
        public override void AddLines(IEnumerable<Line3D> lines)
        {
            linelayer.AddLines(lines);
            foreach (var line in lines)
            {
                line.IsActive = false;
                line.ParentMeshDomain = this.MeshDomain;
                AttachLineStateChangedEvents(line);
            }
        }
        /// <summary>
        /// With generateIndex, each line gets the smallest free line index and is handed to
        /// AddLines before the next number is computed; with existing indexes 1 and 3 the first new
        /// line gets 2.
        /// </summary>
        public override void AddLines(IEnumerable<Line3D> lines, bool generateIndex)
        {
            if (generateIndex)
            {
                foreach (var line in lines)
                {
                    line.Index = GetNextLineIndex();
                    AddLines(new Line3D[] { line });
                }
            }
            else
                AddLines(lines);
        }
        /// <summary>
        /// Every endpoint Id must already be a key in PositionDict; otherwise ArgumentNullException
        /// is thrown before the layer is touched.
        /// </summary>
        public override void UpdateLine(Line3D line)
        {
            foreach (string s in line.LineVertexes)
            {
                if (!MeshDomain.PositionDict.ContainsKey(s))
                {
                    throw new ArgumentNullException();
                }
            }
            linelayer.UpdateLine(line);
        }
        /// <summary>
        /// Returns null for null input; otherwise returns an object array with the line layer's
        /// removal result first and the face layer's second.
        /// </summary>
        public override object RemoveLines(IEnumerable<Line3D> lines)
        {
            if (lines == null)
                return null;
            var removedLines = linelayer.RemoveLines(lines);
            var removedFaces = facelayer.RemoveLines(lines);
            return new Object[] { removedLines, removedFaces };
        }

        /// <summary>
        /// Needs at least three positions. Builds a starter face on the first three entries of
        /// Positions with the next free face index and registers it through AddFaces; attaching the
        /// handlers again afterwards still leaves one subscription. Returns null when there is no
        /// domain or too few positions.
        /// </summary>
        public override Face3D AddFace()
        {
            if (this.MeshDomain != null && this.MeshDomain.Positions.Count > 2)
            {
                Face3D tempFace = new Face3D();
                tempFace.ParentMeshDomain = this.MeshDomain;
                tempFace.Index = GetNextFaceIndex();
                tempFace.TriangleIndices = new ObservableCollection<string>();
                tempFace.TriangleIndices.Add(this.MeshDomain.Positions[0].Id);
                tempFace.TriangleIndices.Add(this.MeshDomain.Positions[1].Id);
                tempFace.TriangleIndices.Add(this.MeshDomain.Positions[2].Id);
                AddFaces(new Face3D[] { tempFace });
                AttachFaceStateChangedEvents(tempFace);
                return tempFace;
            }
            else
                return null;
        }
        /// <summary>
        /// Null input is ignored. Faces go to the layer first, then each one is marked unselected
        /// and gets handlers; unlike AddLines, each face keeps the parent domain the caller gave
        /// it.
        /// </summary>
        public override void AddFaces(IEnumerable<Face3D> faces)
        {
            if (faces == null)
                return;
            facelayer.AddFaces(faces);
            foreach (var face in faces)
            {
                face.IsActive = false;
                AttachFaceStateChangedEvents(face);
            }
        }
        /// <summary>
        /// Same numbering scheme as AddLines with generateIndex, applied to face indexes.
        /// </summary>
        public override void AddFaces(IEnumerable<Face3D> faces, bool generateIndex)
        {
            if (generateIndex)
            {
                foreach (var face in faces)
                {
                    face.Index = GetNextFaceIndex();
                    AddFaces(new Face3D[] { face });
                }
            }
            else
                AddFaces(faces);
        }
        /// <summary>
        /// All corner Ids must be keys in PositionDict; otherwise ArgumentNullException is thrown
        /// before the face layer is updated.
        /// </summary>
        public override void UpdateFace(Face3D face)
        {
            foreach (string s in face.TriangleIndices)
            {
                if (!MeshDomain.PositionDict.ContainsKey(s))
                {
                    throw new ArgumentNullException();
                }
            }
            facelayer.UpdateFace(face);
        }
        /// <summary>
        /// Null is ignored; only the face layer is told, and nothing is returned to the caller.
        /// </summary>
        public override void RemoveFaces(IEnumerable<Face3D> faces)
        {
            if (faces == null)
                return;
            facelayer.RemoveFaces(faces);
        }

        /// <summary>
        /// The One*Selected and OneHovered*Selected methods first point the layer's domain
        /// Positions at this mesh's current collection, which AddPoints, RemovePoints and
        /// EndAnimation replace instead of editing, then pass on the three vertex numbers and the
        /// multi-select flag.
        /// </summary>
        public override void OneFaceSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            facelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            facelayer.OneFaceSelected(vertex1, vertex2, vertex3, isMultiSelected);
        }
        public override void OneHoveredFaceSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            facelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            facelayer.OneHoveredFaceSelected(vertex1, vertex2, vertex3, isMultiSelected);
        }

        /// <summary>
        /// Same pattern on the line layer.
        /// </summary>
        public override void OneLineSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            linelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            linelayer.OneLineSelected(vertex1, vertex2, vertex3, isMultiSelected);
        }
        public override void OneHoveredLineSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            linelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            linelayer.OneHoveredLineSelected(vertex1, vertex2, vertex3, isMultiSelected);
        }

        /// <summary>
        /// Same pattern on the vertex layer.
        /// </summary>
        public override void OneVertexSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            vertexlayer.OneVertexSelected(vertex1, vertex2, vertex3, isMultiSelected);
        }
        public override void OneHoveredVertexSelected(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            vertexlayer.OneHoveredVertexSelected(vertex1, vertex2, vertex3, isMultiSelected);
        }

        /// <summary>
        /// Tears the mesh down: clears any join previews, removes and disposes each layer in turn,
        /// then FinalizeUp drops the remaining MeshObserverVisual3D children carrying this mesh's
        /// Id from every viewport. The layers are disposed and not recreated here.
        /// </summary>
        public override void RemoveMesh()
        {
            CancelJoinFace();
            CancelJoinLine();
            this.vertexlayer.RemoveLayer();
            this.vertexlayer.Dispose();
            this.linelayer.RemoveLayer();
            this.linelayer.Dispose();

            this.facelayer.RemoveLayer();
            this.facelayer.Dispose();

            this.nodeIndexlayer.RemoveLayer();
            this.nodeIndexlayer.Dispose();

            this.measureIndexlayer.RemoveLayer();
            this.measureIndexlayer.Dispose();

            this.vertexAxislayer.RemoveLayer();
            this.vertexAxislayer.Dispose();

            FinalizeUp();
        }

        /// <summary>
        /// Builds a new Positions collection instead of adding in place, then tells each layer
        /// about ps only.
        /// </summary>
        public override void AddPoints(IEnumerable<Position3D> ps)
        {
            // Example: Positions [a, b] and ps [c] give the new collection [a, b, c]; anything
            // still holding the old collection keeps seeing [a, b].
            var tempPositions = new ObservableCollection<Position3D>(this.MeshDomain.Positions.Concat(ps));
            this.MeshDomain.Positions = tempPositions;
            this.vertexlayer.AddPoints(ps);
            this.linelayer.AddPoints(ps);
            this.facelayer.AddPoints(ps);
            this.nodeIndexlayer.AddPoints(ps);
            this.measureIndexlayer.AddPoints(ps);
            this.vertexAxislayer.AddPoints(ps);
        }

        /// <summary>
        /// Replaces Positions with a new collection of the positions not in ps. Except uses default
        /// equality and also drops duplicates, so [a, b, a] minus [b] becomes [a].
        /// </summary>
        public override void RemovePoints(IEnumerable<Position3D> ps)
        {
            var tempPositions = new ObservableCollection<Position3D>(this.MeshDomain.Positions.Except(ps));
            this.MeshDomain.Positions = tempPositions;
        }
        /// <summary>
        /// Ids that are not in PositionDict are ignored. The stored position's PointShow3D takes
        /// p's point, and p itself is what the six layers receive.
        /// </summary>
        public override void UpdatePoint(Position3D p)
        {
            if (MeshDomain.PositionDict.ContainsKey(p.id))
            {
                Position3D tempP3 = MeshDomain.PositionDict[p.id];
                tempP3.PointShow3D = p.point3D;
                vertexlayer.UpdatePoint(p);
                linelayer.UpdatePoint(p);
                facelayer.UpdatePoint(p);
                nodeIndexlayer.UpdatePoint(p);
                measureIndexlayer.UpdatePoint(p);
                vertexAxislayer.UpdatePoint(p);
            }
        }

        /// <summary>
        /// Null is ignored; the vertices go to the vertex layer and then get select, visibility and
        /// property handlers.
        /// </summary>
        public override void AddVertexes(IEnumerable<Vertex3D> vs)
        {
            if (vs != null)
            {
                vertexlayer.AddVertexes(vs);
                foreach (var v in vs)
                {
                    AttachVertexStateChangedEvents(v);
                }
            }
        }
        /// <summary>
        /// Node indexes go to their layer without handlers; AttachNodeIndexStateChangedEvents
        /// subscribes nothing.
        /// </summary>
        public override void AddNodeIndexes(IEnumerable<NodeIndex3D> ns)
        {
            nodeIndexlayer.AddIndexes(ns);
        }
        public override void UpdateNodeIndexes(IEnumerable<NodeIndex3D> indexes)
        {
            nodeIndexlayer.UpdateIndexes(indexes);
        }
        /// <summary>
        /// Measure indexes go to their layer only; handlers for them are attached elsewhere,
        /// through AttachStateChangedEvents or AttachObserverVertexStateChangedEvents.
        /// </summary>
        public override void AddMeasureIndexes(IEnumerable<MeasureIndex3D> ms)
        {
            measureIndexlayer.AddIndexes(ms);
        }

        /// <summary>
        /// Null is ignored; each axis goes to its layer and then gets the property handler.
        /// </summary>
        public override void AddVertexAxises(IEnumerable<VertexAxis3D> vs)
        {
            if (vs != null)
            {
                vertexAxislayer.AddVertexAxises(vs);
                foreach (var v in vs)
                {
                    AttachVertexAxisStateChangedEvents(v);
                }
            }
        }

        /// <summary>
        /// Finds the domain's own measure index record with the same Id, copies m's MeasureIndex
        /// into its MeasureShowIndex and only then updates the layer; an unknown Id does nothing.
        /// </summary>
        public override void UpdateMeasureIndex(MeasureIndex3D m)
        {
            var m3d = MeshDomain.MeasureIndex.MeasureIndexes.FirstOrDefault(F => F.Id == m.Id);
            if (m3d != null)
            {
                m3d.MeasureShowIndex = m.MeasureIndex;
                this.measureIndexlayer.UpdateIndex(m);
            }
        }

        /// <summary>
        /// Copies the three angles into the domain record with the same Id, raises that record's
        /// change notifications, then updates the layer; an unknown Id does nothing.
        /// </summary>
        public override void UpdateVertexAxis(VertexAxis3D v)
        {
            var ww = MeshDomain.VertexAxis.VertexAxises.FirstOrDefault(F => F.Id == v.Id);
            if (ww != null)
            {
                ww.thetaX = v.thetaX;
                ww.thetaY = v.thetaY;
                ww.thetaZ = v.thetaZ;
                ww.NotifyProperties();
                this.vertexAxislayer.UpdateVertexAxis(v);
            }
        }

        /// <summary>
        /// Passes a view type change on to all six layers.
        /// </summary>
        public override void ChangedViewType()
        {
            vertexlayer.ChangeViewType();
            linelayer.ChangeViewType();
            facelayer.ChangeViewType();
            nodeIndexlayer.ChangeViewType();
            measureIndexlayer.ChangeViewType();
            vertexAxislayer.ChangeViewType();
        }

        /// <summary>
        /// Re-applies each layer's transform, then reapplies the mesh selection look from isActive;
        /// the colour setters and EndAnimation use this as their redraw.
        /// </summary>
        public override void TransformMesh()
        {
            vertexlayer.Transform();
            linelayer.Transform();
            facelayer.Transform();
            nodeIndexlayer.Transform();
            measureIndexlayer.Transform();
            vertexAxislayer.Transform();

            if (this.isActive)
            {
                SelectMesh();
            }
            else
            {
                UnselectMesh();
            }
        }

        /// <summary>
        /// Shows one animation frame. The previous frame is undone first from mementoPositions, so
        /// frames never build on each other, and a null list stops there and only restores. A
        /// position with a vertex axis has its offset from the source point rotated about X, then
        /// Y, then Z by that axis's angles and added back to the source point. The result goes into
        /// both the passed position and the domain's position, whose previous value is saved, and
        /// the list then goes to every layer.
        /// </summary>
        public override void BeginAnimation(IList<Position3D> positions)
        {
            // First frame of an animation: index the domain's vertex axes by Id once; later frames
            // reuse this dictionary until EndAnimation.
            if (!isAnimating)
            {
                isAnimating = true;
                vertexAxisDict = new Dictionary<string, VertexAxis3D>();
                if (MeshDomain != null && MeshDomain.VertexAxis != null && MeshDomain.VertexAxis.VertexAxises != null)
                {
                    foreach (var vertex1 in MeshDomain.VertexAxis.VertexAxises)
                    {
                        vertexAxisDict[vertex1.Id] = vertex1;
                    }
                }
            }
            // Puts back the points saved by the previous frame; on the first frame the list is
            // empty.
            foreach (var m in this.mementoPositions)
            {
                MeshDomain.PositionDict[m.id].point3D = m.point3D;
            }
            this.mementoPositions.Clear();
            if (positions == null)
                return;
            // The MeshSourceDomain getter clones the domain itself when none is held, so the
            // source snapshot comes from that first access, before this frame writes any point.
            if (MeshSourceDomain == null)
                MeshSourceDomain = MeshDomain.Clone() as Mesh3DDomain;
            foreach (var p in positions)
            {
                VertexAxis3D va = null;
                Point3D newPoint = p.point3D;
                if (vertexAxisDict.ContainsKey(p.Id))
                {
                    va = vertexAxisDict[p.Id];
                }
                if (va != null)
                {
                    if (MeshSourceDomain.PositionDict.ContainsKey(p.Id))
                    {
                        var sourcePoint = MeshSourceDomain.PositionDict[p.Id].point3D;

                        // Example: source point (1, 0, 0) and frame point (1, 1, 0) give dv (0, 1,
                        // 0); the rotated dv is added back to (1, 0, 0), so the vertex turns about
                        // its own source position.
                        Vector3D dv = (newPoint - sourcePoint);

                        var rotateMath = Math3D.CreateRotateVector3DMath();

                        // Applied in X, Y, Z order; rotations about different axes do not commute,
                        // so changing the order changes the result.
                        dv = rotateMath.RotateX(dv, va.ThetaX);
                        dv = rotateMath.RotateY(dv, va.ThetaY);
                        dv = rotateMath.RotateZ(dv, va.ThetaZ);
                        newPoint = sourcePoint + dv;
                    }
                }
                // A position unknown to the domain is neither saved nor rewritten and reaches the
                // layers with its point unchanged.
                if (MeshDomain.PositionDict.ContainsKey(p.id))
                {

                    var domainP = MeshDomain.PositionDict[p.id];
                    // The clone is taken before the write so that the next BeginAnimation can
                    // restore the value from before this frame.
                    var m = domainP.Clone() as Position3D;
                    this.mementoPositions.Add(m);
                    // The caller's Position3D is changed too, so the list handed to the layers
                    // carries the rotated point.
                    p.point3D = newPoint;
                    domainP.point3D = newPoint;
                }
            }

            vertexlayer.BeginAnimation(positions);
            linelayer.BeginAnimation(positions);
            facelayer.BeginAnimation(positions);
            nodeIndexlayer.BeginAnimation(positions);
            measureIndexlayer.BeginAnimation(positions);
            vertexAxislayer.BeginAnimation(positions);
        }
        /// <summary>
        /// Makes the source clone's Positions the domain's Positions, drops the clone so that the
        /// next MeshSourceDomain read takes a fresh one, and redraws through TransformMesh;
        /// mementoPositions is not replayed here.
        /// </summary>
        public override void EndAnimation()
        {
            if (isAnimating)
            {
                isAnimating = false;
            }

            this.MeshDomain.Positions = MeshSourceDomain.Positions;
            this.MeshSourceDomain = null;
            TransformMesh();
        }




        /// <summary>
        /// Marks the domain active and gives the selected look to the vertex, line, face, node
        /// index and measure index layers.
        /// </summary>
        public override void SelectMesh()
        {
            this.MeshDomain.IsActive = true;

            vertexlayer.SelectMesh();
            linelayer.SelectMesh();
            facelayer.SelectMesh();
            nodeIndexlayer.SelectMesh();
            measureIndexlayer.SelectMesh();
        }
        /// <summary>
        /// The domain flag is cleared only when a domain is set, while the same five layers are
        /// told in either case.
        /// </summary>
        public override void UnselectMesh()
        {
            if (this.MeshDomain != null)
                this.MeshDomain.IsActive = false;

            vertexlayer.UnselectedMesh();
            linelayer.UnselectedMesh();
            facelayer.UnselectedMesh();
            nodeIndexlayer.UnselectedMesh();
            measureIndexlayer.UnselectedMesh();
        }

        /// <summary>
        /// Lets the vertex layer mark the hovered vertex, then maps it back to the ObserverVertex3D
        /// whose position has the same Id; returns null when nothing is hovered or no wrapper
        /// matches.
        /// </summary>
        public override object HoverVertex(int vertex1, int vertex2, int vertex3, string id = null)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            var v = vertexlayer.HoverVertex(vertex1, vertex2, vertex3, id) as Vertex3D;
            if (v != null && Vertexes != null)
            {
                return Vertexes.FirstOrDefault(F => F.Position.Id == v.Id);
            }
            return null;
        }

        /// <summary>
        /// Syncs the layer's Positions, then selects this vertex object in the vertex layer;
        /// vertex_ActiveStateChanged calls this when a vertex becomes active.
        /// </summary>
        public override void SelectVertex(Vertex3D v)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            vertexlayer.SelectVertex(v);
        }

        /// <summary>
        /// Counterpart of SelectVertex, called by vertex_ActiveStateChanged when a vertex becomes
        /// inactive.
        /// </summary>
        public override void UnselectVertex(Vertex3D v)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            vertexlayer.UnselectVertex(v);
        }

        /// <summary>
        /// Line counterparts of the vertex select and unselect calls, reached from
        /// line_ActiveStateChanged.
        /// </summary>
        public override void SelectLine(Line3D line)
        {
            linelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            linelayer.SelectLine(line);
        }

        public override void UnselectLine(Line3D line)
        {
            linelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            linelayer.UnselectLine(line);
        }
        /// <summary>
        /// Face counterparts, reached from face_ActiveStateChanged.
        /// </summary>
        public override void SelectFace(Face3D f)
        {
            facelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            facelayer.SelectFace(f);
        }
        public override void UnselectFace(Face3D f)
        {
            facelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            facelayer.UnselectFace(f);
        }

        /// <summary>
        /// Resolves the clicked vertex from its three numbers and advances the join-line state;
        /// line is reset to null and is set only when a segment is completed.
        /// </summary>
        public override bool JoinLineVertexSelected(int vertex1, int vertex2, int vertex3, ref Line3D line)
        {
            line = null;
            Vertex3D v = vertexlayer.GetVertex(vertex1, vertex2, vertex3);
            return JoinLine(v, out line);
        }
        /// <summary>
        /// As above, but uses the vertex the layer reports as hovered.
        /// </summary>
        public override bool HoveredJoinLineVertexSelected(int vertex1, int vertex2, int vertex3, ref Line3D line)
        {
            line = null;
            Vertex3D v = vertexlayer.GetHoveredVertex(vertex1, vertex2, vertex3);
            return JoinLine(v, out line);
        }

        /// <summary>
        /// Syncs the line layer's Positions before it resolves which line the three numbers hover.
        /// </summary>
        public override void HoverLine(int vertex1, int vertex2, int vertex3)
        {
            linelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            linelayer.HoverLine(vertex1, vertex2, vertex3);
        }
        public override void SelectLine(int vertex1, int vertex2, int vertex3)
        {
            linelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            linelayer.SelectLine(vertex1, vertex2, vertex3);
        }

        public override void SelectHoveredLine(int vertex1, int vertex2, int vertex3)
        {
            linelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            linelayer.SelectHoveredLine(vertex1, vertex2, vertex3);
        }

        public override void HoverFace(int vertex1, int vertex2, int vertex3)
        {
            facelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            facelayer.HoverFace(vertex1, vertex2, vertex3);
        }
        /// <summary>
        /// Calls facelayer.SelectFace with the three numbers, the same call that SelectFace(int,
        /// int, int) makes.
        /// </summary>
        public override void SelectHoveredFace(int vertex1, int vertex2, int vertex3)
        {
            facelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            facelayer.SelectFace(vertex1, vertex2, vertex3);
        }
        public override void SelectFace(int vertex1, int vertex2, int vertex3)
        {
            facelayer.MeshDomain.Positions = this.MeshDomain.Positions;
            facelayer.SelectFace(vertex1, vertex2, vertex3);
        }
        /// <summary>
        /// The Cancel* methods go straight to their layer without syncing Positions first.
        /// </summary>
        public override void CancelSelectedFace(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            facelayer.CancelSelectedFace(vertex1, vertex2, vertex3, isMultiSelected);
        }
        public override void CancelSelectedLine(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            linelayer.CancelSelectedLine(vertex1, vertex2, vertex3, isMultiSelected);
        }
        public override void SelectVertex(int vertex1, int vertex2, int vertex3)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            vertexlayer.SelectVertex(vertex1, vertex2, vertex3);
        }

        public override void SelectHoveredVertex(int vertex1, int vertex2, int vertex3)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            vertexlayer.SelectHoveredVertex(vertex1, vertex2, vertex3);
        }

        public override void CancelSelectedVertex(int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            vertexlayer.CancelSelectedPoint(vertex1, vertex2, vertex3, isMultiSelected);
        }

        /// <summary>
        /// Redraws the preview line from the picked start vertex to point3D. lineVertex1 must be
        /// set and its Id must be in PositionDict, so this only works after the first JoinLine
        /// pick.
        /// </summary>
        public override void UpdateJoinLine(Point3D point3D)
        {

            var lineVertex1Position = this.MeshDomain.PositionDict[lineVertex1.Id];
            Point3D p2 = lineVertex1Position.Point3D;
            this.OnJoinLineChanged(p2, point3D);
        }

        /// <summary>
        /// Removes the preview and drops the started line, so the next pick begins a new chain.
        /// </summary>
        public override void CancelJoinLine()
        {
            OnJoinLineCancelled();
            isConcatingLine = false;
        }

        /// <summary>
        /// Face counterpart of JoinLineVertexSelected; faces and lines are reset to null and then
        /// receive the lists JoinFace builds.
        /// </summary>
        public override bool JoinFaceVertexSelected(int vertex1, int vertex2, int vertex3, ref List<Face3D> faces, ref List<Line3D> lines)
        {
            faces = null;
            lines = null;
            Vertex3D v = vertexlayer.GetVertex(vertex1, vertex2, vertex3);
            return JoinFace(v, out faces, out lines);
        }
        /// <summary>
        /// As above, but uses the vertex the layer reports as hovered.
        /// </summary>
        public override bool HoveredJoinFaceVertexSelected(int vertex1, int vertex2, int vertex3, ref List<Face3D> faces, ref List<Line3D> lines)
        {
            faces = null;
            lines = null;
            Vertex3D v = vertexlayer.GetHoveredVertex(vertex1, vertex2, vertex3);
            return JoinFace(v, out faces, out lines);
        }

        /// <summary>
        /// Redraws the face preview for the current join step. With one corner picked it draws a
        /// line from it to point3D; with two, a see-through triangle of both corners and point3D.
        /// With none picked it draws nothing, and in both drawing cases the old previews are
        /// removed first.
        /// </summary>
        public override void UpdateJoinFace(Point3D point3D)
        {
            if (isConcatingFace1 && !isConcatingFace2)
            {
                OnJoinFaceCancelled();
                var faceVertex1Position = this.MeshDomain.PositionDict[faceVertex1.Id];
                Point3D p2 = faceVertex1Position.Point3D;
                this.OnJoinFaceChangedOfLine(p2, point3D);
            }
            else if (isConcatingFace1 && isConcatingFace2)
            {
                OnJoinFaceCancelled();
                var faceVertex1Position = this.MeshDomain.PositionDict[faceVertex1.Id];
                var faceVertex2Position = this.MeshDomain.PositionDict[faceVertex2.Id];
                Point3D p2 = faceVertex1Position.Point3D;
                Point3D p3 = faceVertex2Position.Point3D;
                this.OnJoinFaceChangedOfFace(p2, p3, point3D);
            }
        }

        /// <summary>
        /// Removes all face previews and resets both corner flags, so the next pick starts a new
        /// face.
        /// </summary>
        public override void CancelJoinFace()
        {
            OnJoinFaceCancelled();
            isConcatingFace1 = false;
            isConcatingFace2 = false;
        }

        /// <summary>
        /// Rebuilt on every read from the vertices' IsActive flags. The same collection instance is
        /// returned each time, so a held reference changes content whenever anyone reads the
        /// property again.
        /// </summary>
        public override ObservableCollection<ObserverVertex3D> SelectedVertexes
        {
            get
            {
                selectedVertexes.Clear();
                foreach (ObserverVertex3D v in Vertexes)
                {
                    if (v.Vertex.IsActive)
                    {
                        selectedVertexes.Add(v);
                    }
                }
                return selectedVertexes;
            }
        }

        /// <summary>
        /// Same scheme as SelectedVertexes over the domain's lines; the result is empty when no
        /// domain is set.
        /// </summary>
        public override ObservableCollection<Line3D> SelectedLines
        {
            get
            {
                selectedLines.Clear();
                if (this.MeshDomain != null)
                {
                    foreach (Line3D line1 in MeshDomain.Line.Lines)
                    {
                        if (line1.IsActive)
                        {
                            selectedLines.Add(line1);
                        }
                    }
                }
                return selectedLines;
            }
        }

        /// <summary>
        /// Same scheme over the domain's faces.
        /// </summary>
        public override ObservableCollection<Face3D> SelectedFaces
        {
            get
            {
                selectedFaces.Clear();
                if (this.MeshDomain != null)
                {
                    foreach (Face3D face3D in MeshDomain.Face.Faces)
                    {
                        if (face3D.IsActive)
                        {
                            selectedFaces.Add(face3D);
                        }
                    }
                }
                return selectedFaces;
            }
        }

        /// <summary>
        /// Subscribes to the domain's own events and to each item collection the domain holds. The
        /// domain-level subscriptions use += alone, so a second call for the same domain doubles
        /// them; the item-level ones are removed before being added, so they stay single.
        /// </summary>
        public void AttachStateChangedEvents(Mesh3DDomain meshDomain)
        {
            // A null domain is rejected; the MeshDomain setter only calls this for a non-null
            // domain.
            if (meshDomain == null)
            {
                throw new ArgumentNullException();
            }

            meshDomain.PropertyStateChanged += new StateChangedHandler(meshDomain_PropertyStateChanged);
            meshDomain.CoordinateSystemChanged += new StateChangedHandler(meshDomain_CoordinateSystemChanged);
            meshDomain.PropertyValueChanged += new Action(meshDomain_PropertyValueChanged);
            if (meshDomain.Positions != null)
            {
                foreach (Position3D p in meshDomain.Positions)
                {
                    AttachPositionStateChangeEvents(p);
                }
            }
            if (meshDomain.Vertex.Vertexes != null)
            {
                foreach (Vertex3D v in meshDomain.Vertex.Vertexes)
                {
                    AttachVertexStateChangedEvents(v);
                }
            }
            if (meshDomain.Line != null)
            {

                foreach (Line3D l in meshDomain.Line.Lines)
                {
                    AttachLineStateChangedEvents(l);
                }
            }
            if (meshDomain.Face != null)
            {
                foreach (Face3D f in meshDomain.Face.Faces)
                {
                    AttachFaceStateChangedEvents(f);
                }
            }
            if (meshDomain.NodeIndex != null)
            {
                foreach (NodeIndex3D n in meshDomain.NodeIndex.NodeIndexes)
                {
                    AttachNodeIndexStateChangedEvents(n);
                }
            }
            if (meshDomain.MeasureIndex != null)
            {
                foreach (MeasureIndex3D n in meshDomain.MeasureIndex.MeasureIndexes)
                {
                    AttachMeasureIndexStateChangedEvents(n);
                }
            }

            if (meshDomain.VertexAxis != null)
            {
                foreach (VertexAxis3D n in meshDomain.VertexAxis.VertexAxises)
                {
                    AttachVertexAxisStateChangedEvents(n);
                }
            }
        }

        /// <summary>
        /// Re-raises the domain's PropertyValueChanged to this mesh's subscribers.
        /// </summary>
        void meshDomain_PropertyValueChanged()
        {
            if (propertyValueChanged != null)
            {
                propertyValueChanged();
            }
        }

        /// <summary>
        /// Passes coordinate system changes on, with this mesh as sender and the original
        /// arguments.
        /// </summary>
        void meshDomain_CoordinateSystemChanged(object sender, StateArgs e)
        {
            if (coordinateSystemChanged != null)
            {
                coordinateSystemChanged(this, e);
            }
        }

        /// <summary>
        /// Turns domain property changes into mesh events: "Center" raises MeshCenterUpdated and
        /// any name starting with "Rotate" raises MeshRotateUpdated, while other names are ignored.
        /// The incoming StateArgs is reused, with Source set to this mesh.
        /// </summary>
        void meshDomain_PropertyStateChanged(object sender, StateArgs e)
        {
            if (e.PropertyName == "Center")
            {
                if (meshCenterUpdated != null)
                {
                    e.Source = this;
                    meshCenterUpdated(this, e);
                }
            }
            else if (e.PropertyName.StartsWith("Rotate"))
            {
                if (meshRotateUpdated != null)
                {
                    e.Source = this;
                    meshRotateUpdated(this, e);
                }
            }
        }

        /// <summary>
        /// Backing delegates for the public events below; this class raises them directly after a
        /// null check.
        /// </summary>
        private event StateChangedHandler faceUpdated = null;
        private event StateChangedHandler lineUpdated = null;
        private event StateChangedHandler vertexUpdated = null;
        private event StateChangedHandler positionUpdated = null;
        private event StateChangedHandler measureIndexUpdated = null;
        private event StateChangedHandler meshCenterUpdated = null;
        private event StateChangedHandler meshRotateUpdated = null;
        private event StateChangedHandler vertexAxisUpdated = null;

        private event StateChangedHandler coordinateSystemChanged = null;
        private event Action propertyValueChanged;

        /// <summary>
        /// The custom accessors update the backing delegate without a lock. They read it, build the
        /// combined delegate, and swap it in with CompareExchange only if the field still holds the
        /// value read; if another thread changed it in between, they loop with the newer value.
        /// Delegates are immutable, so a failed attempt leaves nothing to undo.
        /// </summary>
        public override event StateChangedHandler FaceUpdated
        {
            add
            {
                StateChangedHandler tempHandler = faceUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref faceUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            // Same loop using Delegate.Remove; removing a handler that was never added leaves the
            // delegate unchanged.
            remove
            {
                StateChangedHandler tempHandler = faceUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref faceUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap add and remove on lineUpdated, which the LineColor setter and
        /// line_PropertyStateChanged raise.
        /// </summary>
        public override event StateChangedHandler LineUpdated
        {
            add
            {
                StateChangedHandler tempHandler = lineUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref lineUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            remove
            {
                StateChangedHandler tempHandler = lineUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref lineUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }

        /// <summary>
        /// Same pattern on vertexUpdated, raised by vertex_PropertyStateChanged.
        /// </summary>
        public override event StateChangedHandler VertexUpdated
        {
            add
            {
                StateChangedHandler tempHandler = vertexUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref vertexUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            remove
            {
                StateChangedHandler tempHandler = vertexUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref vertexUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }

        /// <summary>
        /// Same pattern on positionUpdated, raised by position_PropertyStateChanged with clones of
        /// the position before and after.
        /// </summary>
        public override event StateChangedHandler PositionUpdated
        {
            add
            {
                StateChangedHandler tempHandler = positionUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref positionUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            remove
            {
                StateChangedHandler tempHandler = positionUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref positionUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }

        /// <summary>
        /// Same pattern on measureIndexUpdated, raised by measureIndex_PropertyStateChanged.
        /// </summary>
        public override event StateChangedHandler MeasureIndexUpdated
        {
            add
            {
                StateChangedHandler tempHandler = measureIndexUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref measureIndexUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            remove
            {
                StateChangedHandler tempHandler = measureIndexUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref measureIndexUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }

        /// <summary>
        /// Same pattern on meshCenterUpdated, raised when the domain reports a "Center" change.
        /// </summary>
        public override event StateChangedHandler MeshCenterUpdated
        {
            add
            {
                StateChangedHandler tempHandler = meshCenterUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref meshCenterUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            remove
            {
                StateChangedHandler tempHandler = meshCenterUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref meshCenterUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }

        /// <summary>
        /// Same pattern on meshRotateUpdated, raised for domain property names starting with
        /// "Rotate".
        /// </summary>
        public override event StateChangedHandler MeshRotateUpdated
        {
            add
            {
                StateChangedHandler tempHandler = meshRotateUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref meshRotateUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            remove
            {
                StateChangedHandler tempHandler = meshRotateUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref meshRotateUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }

        /// <summary>
        /// Same pattern on vertexAxisUpdated, raised by vertexAxis_PropertyStateChanged.
        /// </summary>
        public override event StateChangedHandler VertexAxisUpdated
        {
            add
            {
                StateChangedHandler tempHandler = vertexAxisUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref vertexAxisUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            remove
            {
                StateChangedHandler tempHandler = vertexAxisUpdated;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref vertexAxisUpdated, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }
        /// <summary>
        /// Same pattern on coordinateSystemChanged, raised by meshDomain_CoordinateSystemChanged.
        /// </summary>
        public override event StateChangedHandler CoordinateSystemChanged
        {
            add
            {
                StateChangedHandler tempHandler = coordinateSystemChanged;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref coordinateSystemChanged, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            remove
            {
                StateChangedHandler tempHandler = coordinateSystemChanged;
                StateChangedHandler assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref coordinateSystemChanged, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }
        /// <summary>
        /// Same pattern for the parameterless Action delegate, raised by
        /// meshDomain_PropertyValueChanged.
        /// </summary>
        public override event Action PropertyValueChanged
        {
            add
            {
                Action tempHandler = propertyValueChanged;
                Action assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    Action newHandler = (Action)Delegate.Combine(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref propertyValueChanged, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
            remove
            {
                Action tempHandler = propertyValueChanged;
                Action assumedHandler;
                do
                {
                    assumedHandler = tempHandler;
                    Action newHandler = (Action)Delegate.Remove(assumedHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref propertyValueChanged, newHandler, assumedHandler);
                } while (tempHandler != assumedHandler);
            }
        }


        /// <summary>
        /// Returns the held source clone and creates it from meshDomain on first read, so a domain
        /// must be set by then. The protected setter lets EndAnimation drop the clone so that the
        /// next read clones afresh.
        /// </summary>
        public override Mesh3DDomain MeshSourceDomain
        {
            get
            {
                if (meshSourceDomain == null)
                {
                    meshSourceDomain = meshDomain.Clone() as Mesh3DDomain;
                }
                return meshSourceDomain;
            }
            protected set
            {
                meshSourceDomain = value;
            }
        }

        /// <summary>
        /// Created on first read and then filled by BuildObserverVertexes, which does nothing while
        /// the field is null; so when the MeshDomain setter runs before any read, the wrappers come
        /// into being here.
        /// </summary>
        public override ObservableCollection<ObserverVertex3D> Vertexes
        {
            get
            {
                if (vertexes == null)
                {
                    vertexes = new ObservableCollection<ObserverVertex3D>();
                    BuildObserverVertexes(meshDomain);
                }
                return vertexes;
            }
        }

        /// <summary>
        /// Only clears the line layer's selection; the lines' IsActive flags are left alone, unlike
        /// in CancelAllSelectedLines.
        /// </summary>
        public override void CancelSelectedLines()
        {
            this.linelayer.ClearSelections();
        }

        /// <summary>
        /// Reads Black when no domain is set. A new colour first raises LineUpdated with old value,
        /// new value and property name "LineColor", then is stored and redrawn through
        /// TransformMesh; setting the current colour, or setting with no domain, does nothing.
        /// </summary>
        public override System.Windows.Media.Color LineColor
        {
            get
            {
                if (this.MeshDomain != null)
                {
                    return this.MeshDomain.Line.Color;
                }
                return Colors.Black;
            }
            set
            {
                if (this.MeshDomain != null && this.MeshDomain.Line.Color != value)
                {
                    if (lineUpdated != null)
                    {
                        StateArgs args = new StateArgs();
                        args.NewValue = value;
                        args.OldValue = this.MeshDomain.Line.Color;
                        args.PropertyName = "LineColor";
                        lineUpdated(this, args);
                    }
                    this.MeshDomain.Line.Color = value;
                    TransformMesh();
                    NotifyPropertyChanged("LineColor");
                }
            }
        }

        /// <summary>
        /// Same as LineColor for faces: Blue when no domain is set, and changes are reported
        /// through FaceUpdated as "FaceColor".
        /// </summary>
        public override System.Windows.Media.Color FaceColor
        {
            get
            {
                if (this.MeshDomain != null)
                {
                    return this.MeshDomain.Face.Color;
                }
                return Colors.Blue;
            }
            set
            {
                if (this.MeshDomain != null && this.MeshDomain.Face.Color != value)
                {
                    if (faceUpdated != null)
                    {
                        StateArgs args = new StateArgs();
                        args.NewValue = value;
                        args.OldValue = this.MeshDomain.Face.Color;
                        args.PropertyName = "FaceColor";
                        faceUpdated(this, args);
                    }
                    this.MeshDomain.Face.Color = value;
                    TransformMesh();
                    NotifyPropertyChanged("FaceColor");
                }
            }
        }
        #region Select By Rect
        /// <summary>
        /// Makes the vertex selection match a screen rectangle. A vertex counts as inside when one
        /// of its drawn positions projects into rect and the topmost hit at that screen point is a
        /// points visual, so vertices covered by other geometry are left out. Inside vertices are
        /// selected and outside ones unselected, replacing the earlier selection. Any exception is
        /// caught and ignored, so the vertices handled before it keep their changes.
        /// </summary>
        public override void SelectVertexesByRect(Viewport3D vp, Rect rect)
        {
            try
            {
                // Grows the rectangle one pixel up and to the left while its right and bottom
                // edges stay put: (10, 10, 5, 5) becomes (9, 9, 6, 6), still ending at 15.
                rect = new Rect(rect.X - 1, rect.Y - 1, rect.Width + 1, rect.Height + 1);
                foreach (ObserverVertex3D item in this.Vertexes)
                {
                    Point3D p = item.Position.Point3D;
                    // The layer may return more than one drawn position for a point; any one of
                    // them inside the rectangle is enough.
                    Point3D[] pps = vertexlayer.GetPositions(vp, p).ToArray();
                    bool isIn = false;
                    foreach (var pp in pps)
                    {
                        var p2 = Transform3DTo2DHelper.Transform(vp, pp);
                        // VisualTreeHelper.HitTest reports the topmost hit at that point; misses
                        // and hits that are not on a mesh are skipped.
                        HitTestResult hitTestResult = VisualTreeHelper.HitTest(vp, p2);

                        var rayHit = hitTestResult as RayMeshGeometry3DHitTestResult;
                        if (rayHit == null)
                        {
                            continue;
                        }

                        if (rayHit.VisualHit is MyPointsVisual3D)
                        {
                            // Projected coordinates are rounded to whole pixels before the
                            // containment test, so (9.5, 12.4) is tested as (10, 12).
                            Point pt = new Point(Math.Round(p2.X), Math.Round(p2.Y));
                            if (rect.Contains(pt))
                            {
                                isIn = true;
                                break;
                            }
                        }
                    }
                    if (isIn)
                    {
                        if (item.Vertex.IsActive==false)
                        {
                            vertexlayer.SelectVertex(item.Vertex);
                        }
                    }
                    else
                    {
                        if (item.Vertex.IsActive)
                        {
                            vertexlayer.UnselectVertex(item.Vertex);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears every line's IsActive, then for each domain position that projects inside rect
        /// with a points visual topmost there, activates each line that has it as either endpoint,
        /// so one endpoint inside is enough. Unlike the vertex version, the rectangle is not
        /// widened and exceptions are not caught.
        /// </summary>
        public override void SelectLinesByRect(Viewport3D vp, Rect rect)
        {
            foreach (Line3D tempLine in MeshDomain.Line.Lines)
            {
                if (tempLine.IsActive)
                    tempLine.IsActive = false;
            }
            foreach (Position3D pPosition in MeshDomain.Positions)
            {
                Point3D p = pPosition.Point3D;
                var p2 = Transform3DTo2DHelper.Transform(vp, p);
                HitTestResult hitTestResult = VisualTreeHelper.HitTest(vp, p2);

                var rayHit = hitTestResult as RayMeshGeometry3DHitTestResult;
                if (rayHit == null)
                {
                    continue;
                }

                if (rayHit.VisualHit is MyPointsVisual3D)
                {
                    Point pt = new Point(Math.Round(p2.X), Math.Round(p2.Y));
                    if (rect.Contains(pt))
                    {
                        // Reads the first two LineVertexes of each line, so every line needs at
                        // least two entries.
                        var l = MeshDomain.Line.Lines.Where(F => F.LineVertexes[0] == pPosition.Id || F.LineVertexes[1] == pPosition.Id).ToList();
                        foreach (var li in l)
                        {
                            if (!li.IsActive)
                                li.IsActive = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Face version of SelectLinesByRect: every face is cleared first, and a face is activated
        /// when any of its three corners projects inside rect.
        /// </summary>
        public override void SelectFacesByRect(Viewport3D vp, Rect rect)
        {
            foreach (Face3D tempFace in MeshDomain.Face.Faces)
            {
                if (tempFace.IsActive)
                    tempFace.IsActive = false;
            }
            foreach (Position3D pPosition in MeshDomain.Positions)
            {
                Point3D p = pPosition.Point3D;
                var p2 = Transform3DTo2DHelper.Transform(vp, p);
                HitTestResult hitTestResult = VisualTreeHelper.HitTest(vp, p2);

                var rayHit = hitTestResult as RayMeshGeometry3DHitTestResult;
                if (rayHit == null)
                {
                    continue;
                }

                if (rayHit.VisualHit is MyPointsVisual3D)
                {
                    Point pt = new Point(Math.Round(p2.X), Math.Round(p2.Y));
                    if (rect.Contains(pt))
                    {
                        var l = MeshDomain.Face.Faces.Where(F => F.TriangleIndices[0] == pPosition.Id ||
                            F.TriangleIndices[1] == pPosition.Id || F.TriangleIndices[2] == pPosition.Id).ToList();
                        foreach (var li in l)
                        {
                            if (!li.IsActive)
                                li.IsActive = true;
                        }
                    }
                }
            }
        }


        #endregion
        /// <summary>
        /// Asks the layer for the vertex given by the three numbers and returns the point stored in
        /// PositionDict for its Id. The layer has to find a vertex, because a null result throws
        /// when v.Id is read.
        /// </summary>
        public override Point3D SnapshotSelectVertex(int vertex1, int vertex2, int vertex3)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            Vertex3D v = vertexlayer.SnapshotVertex(vertex1, vertex2, vertex3);
            return this.meshDomain.PositionDict[v.Id].Point3D;
        }
        /// <summary>
        /// Same, for the vertex the layer reports as hovered.
        /// </summary>
        public override Point3D SnapshotSelectHoveredVertex(int vertex1, int vertex2, int vertex3)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            Vertex3D v = vertexlayer.SnapshotHoveredVertex(vertex1, vertex2, vertex3);
            return this.meshDomain.PositionDict[v.Id].Point3D;
        }
        /// <summary>
        /// Same, for a vertex the layer reports as already selected.
        /// </summary>
        public override Point3D SnapshotSelectSelectedVertex(int vertex1, int vertex2, int vertex3)
        {
            vertexlayer.MeshDomain.Positions = this.MeshDomain.Positions;
            Vertex3D v = vertexlayer.SnapshotSelectedVertex(vertex1, vertex2, vertex3);
            return this.meshDomain.PositionDict[v.Id].Point3D;
        }
        /// <summary>
        /// Clears the flag on each face through SetActive and then redraws the face layer once.
        /// </summary>
        public override void CancelSelectedFaces()
        {
            foreach (Face3D line1 in MeshDomain.Face.Faces)
            {
                line1.SetActive(false);
            }
            facelayer.Transform();
        }
        /// <summary>
        /// Clears the flag on each line and redraws the line layer, unlike CancelSelectedLines,
        /// which only clears the layer's selection.
        /// </summary>
        public override void CancelAllSelectedLines()
        {
            foreach (Line3D line1 in MeshDomain.Line.Lines)
            {
                line1.SetActive(false);
            }
            linelayer.Transform();
        }
        /// <summary>
        /// Clears the flag on each wrapped vertex and redraws the vertex layer.
        /// </summary>
        public override void CancelSelectedVertexes()
        {
            foreach (ObserverVertex3D v13 in this.Vertexes)
            {
                v13.Vertex.SetActive(false);
            }
            vertexlayer.Transform();
        }



        /// <summary>
        /// The three HoveredCancelled methods only clear their own layer's hover state.
        /// </summary>
        public override void VertexHoveredCancelled()
        {
            vertexlayer.CancelHovers();
        }

        public override void LineHoveredCancelled()
        {
            linelayer.CancelHovers();
        }

        public override void FaceHoveredCancelled()
        {
            facelayer.CancelHovers();
        }

        /// <summary>
        /// Join-line state machine. The first pick stores the start and returns true with no line.
        /// Picking the start again cancels the preview and the chain and returns false. Any other
        /// pick builds a line from the start to it and makes it the new start, so picks A, B, C
        /// yield lines A-B and B-C. The line is only handed back through line; it is not added to
        /// the mesh here.
        /// </summary>
        private bool JoinLine(Vertex3D v, out Line3D line)
        {
            line = null;
            if (!isConcatingLine)
            {
                lineVertex1 = v;
                isConcatingLine = true;
                return true;
            }
            // Compared by reference: picking the same Vertex3D object again ends the chain.
            if (lineVertex1 == v)
            {
                OnJoinLineCancelled();
                isConcatingLine = false;
                return false;
            }
            lineVertex2 = v;
            line = BuildLine(lineVertex1, lineVertex2);
            lineVertex1 = lineVertex2;
            return true;
        }

        /// <summary>
        /// Creates a line between the two vertices' Ids with the next free line index, without
        /// registering it with any layer.
        /// </summary>
        private Line3D BuildLine(Vertex3D vertex1, Vertex3D vertex2)
        {
            Line3D line = new Line3D();
            line.ParentMeshDomain = this.meshDomain;
            line.Index = GetNextLineIndex();
            line.LineVertexes = new ObservableCollection<string>();
            line.LineVertexes.Add(vertex1.Id);
            line.LineVertexes.Add(vertex2.Id);
            return line;
        }

        /// <summary>
        /// Replaces the preview: removes the existing previews, then adds a blue line of thickness
        /// 2 from p1 to p2 to every viewport. A separate clone goes into each viewport, since a WPF
        /// Visual3D can have only one parent, and each clone is recorded for later removal.
        /// </summary>
        private void OnJoinLineChanged(Point3D p1, Point3D p2)
        {
            OnJoinLineCancelled();

            MyLinesVisual3D lineVisual3 = new MyLinesVisual3D();
            lineVisual3.Color = Colors.Blue;
            lineVisual3.Thickness = 2;
            lineVisual3.Points.Add(p1);
            lineVisual3.Points.Add(p2);
            foreach (var viewport in this.Viewports)
            {
                var ss = lineVisual3.Clone() as MyLinesVisual3D;
                viewport.Children.Add(ss);
                if (!lineVisual3Ds.ContainsKey(viewport))
                {
                    lineVisual3Ds[viewport] = new List<MyLinesVisual3D>();
                }
                lineVisual3Ds[viewport].Add(ss);
            }

        }

        /// <summary>
        /// Removes each recorded preview line from the viewport it was added to, skipping ones
        /// already gone, then forgets all of them; triangle previews are left alone.
        /// </summary>
        private void OnJoinLineCancelled()
        {
            foreach (var kv in lineVisual3Ds)
            {
                if (kv.Value != null)
                {
                    foreach (var ss in kv.Value)
                    {
                        if (kv.Key.Children.Contains(ss))
                        {
                            kv.Key.Children.Remove(ss);
                        }
                    }
                }
            }
            lineVisual3Ds.Clear();
        }

        /// <summary>
        /// Join-face state machine. The first pick stores corner 1 and the second stores corner 2,
        /// where picking corner 1 again cancels. The third completes a face unless it repeats a
        /// corner or lies on one line with the first two, which cancels everything and returns
        /// false. After a face, the third corner becomes corner 1 and the next pick is a new corner
        /// 2, so picks A, B, C, D, E give faces A-B-C and C-D-E.
        /// </summary>
        private bool JoinFace(Vertex3D v, out List<Face3D> faces, out List<Line3D> lines)
        {
            faces = new List<Face3D>();
            lines = new List<Line3D>();
            if (!isConcatingFace1)
            {
                faceVertex1 = v;
                isConcatingFace1 = true;
                return true;
            }
            if (!isConcatingFace2)
            {
                if (faceVertex1 == v)
                {
                    OnJoinFaceCancelled();
                    isConcatingFace1 = false;
                    isConcatingFace2 = false;
                    return false;
                }
                faceVertex2 = v;
                isConcatingFace2 = true;
                return true;
            }
            // A third pick that repeats a corner or lines up with the first two would give a
            // degenerate triangle, so the whole face attempt is abandoned.
            if (faceVertex2 == v || faceVertex1 == v || IsVertexesInOneLine(new Vertex3D[] { faceVertex1, faceVertex2, v }))
            {
                OnJoinFaceCancelled();
                isConcatingFace1 = false;
                isConcatingFace2 = false;
                return false;
            }
            faceVertex3 = v;
            Face3D face = BuildFace(faceVertex1, faceVertex2, faceVertex3);
            if (face != null)
            {
                faces.Add(face);
            }
            // Chaining: the last corner starts the next face, which needs just one more pick for
            // its second corner.
            faceVertex1 = faceVertex3;
            isConcatingFace2 = false;
            return true;
        }

        /// <summary>
        /// Creates a triangle with the vertices' Ids in pick order and the next free face index,
        /// without registering it with any layer.
        /// </summary>
        private Face3D BuildFace(Vertex3D vertex1, Vertex3D vertex2, Vertex3D vertex3)
        {
            Face3D face3D = new Face3D();
            face3D.ParentMeshDomain = this.meshDomain;
            face3D.Index = GetNextFaceIndex();
            face3D.TriangleIndices = new ObservableCollection<string>();
            face3D.TriangleIndices.Add(vertex1.Id);
            face3D.TriangleIndices.Add(vertex2.Id);
            face3D.TriangleIndices.Add(vertex3.Id);
            return face3D;
        }

        /// <summary>
        /// Adds a blue line preview from p1 to p2 to every viewport, one clone per viewport,
        /// recorded in lineVisual3Ds. It clears no old previews itself; UpdateJoinFace does that
        /// before calling it.
        /// </summary>
        private void OnJoinFaceChangedOfLine(Point3D p1, Point3D p2)
        {
            MyLinesVisual3D lineVisual3 = new MyLinesVisual3D();
            lineVisual3.Color = Colors.Blue;
            lineVisual3.Thickness = 2;
            lineVisual3.Points.Add(p1);
            lineVisual3.Points.Add(p2);
            foreach (var viewport in this.Viewports)
            {
                var ss = lineVisual3.Clone() as MyLinesVisual3D;
                viewport.Children.Add(ss);
                if (!lineVisual3Ds.ContainsKey(viewport))
                {
                    lineVisual3Ds[viewport] = new List<MyLinesVisual3D>();
                }
                lineVisual3Ds[viewport].Add(ss);
            }
        }

        /// <summary>
        /// Builds a one-triangle HelixToolkit mesh with normals but no texture coordinates and
        /// gives it a partly transparent red material (alpha 119 of 255) on both sides, so it shows
        /// from either side. A cloned model in a new ModelVisual3D goes into each viewport and is
        /// recorded for removal.
        /// </summary>
        private void OnJoinFaceChangedOfFace(Point3D p1, Point3D p2, Point3D p3)
        {
            MeshBuilder meshBuilder = new MeshBuilder(true, false);
            meshBuilder.AddTriangle(p1, p2, p3);

            var meshGeometry = meshBuilder.ToMesh(false);

            GeometryModel3D geometryModel3D = new GeometryModel3D();
            geometryModel3D.Geometry = meshGeometry;

            var myCoral = new SolidColorBrush(Color.FromArgb(119, 153, 0, 0));
            DiffuseMaterial diffuseMaterial = new DiffuseMaterial(myCoral);
            // Freezing makes the material unchangeable, which lets the model clones in every
            // viewport share one material.
            diffuseMaterial.Freeze();
            geometryModel3D.Material = diffuseMaterial;
            geometryModel3D.BackMaterial = diffuseMaterial;

            ModelVisual3D modelVisual3 = null;

            foreach (var viewport in this.Viewports)
            {
                modelVisual3 = new ModelVisual3D();
                modelVisual3.Content = geometryModel3D.Clone();
                if (!viewport.Children.Contains(modelVisual3))
                {
                    viewport.Children.Add(modelVisual3);
                }
                if (!faceVisual3Ds.ContainsKey(viewport))
                {
                    faceVisual3Ds[viewport] = new List<ModelVisual3D>();
                }
                faceVisual3Ds[viewport].Add(modelVisual3);
            }
        }

        /// <summary>
        /// Removes all recorded line and triangle previews from their viewports and clears both
        /// records; UpdateJoinFace also calls it before each redraw.
        /// </summary>
        private void OnJoinFaceCancelled()
        {
            foreach (var kv in lineVisual3Ds)
            {
                if (kv.Value != null)
                {
                    foreach (var ss in kv.Value)
                    {
                        if (kv.Key.Children.Contains(ss))
                        {
                            kv.Key.Children.Remove(ss);
                        }
                    }
                }
            }
            lineVisual3Ds.Clear();

            foreach (var kv in faceVisual3Ds)
            {
                if (kv.Value != null)
                {
                    foreach (var ss in kv.Value)
                    {
                        if (kv.Key.Children.Contains(ss))
                        {
                            kv.Key.Children.Remove(ss);
                        }
                    }
                }
            }
            faceVisual3Ds.Clear();
        }

        /// <summary>
        /// Fills a new vertexes collection with one wrapper per domain vertex, matching position,
        /// node index, measure index and vertex axis by the vertex's Id. Does nothing while
        /// vertexes is null. The position lookup throws KeyNotFoundException for an Id missing from
        /// PositionDict, while the other three parts are left null when no record matches.
        /// </summary>
        private void BuildObserverVertexes(Mesh3DDomain meshDomain)
        {
            if (vertexes != null)
            {
                vertexes = new ObservableCollection<ObserverVertex3D>();
                foreach (Vertex3D v1 in meshDomain.Vertex.Vertexes)
                {
                    ObserverVertex3D v2 = new ObserverVertex3D();
                    v2.Vertex = v1;
                    v2.Position = meshDomain.PositionDict[v1.Id];
                    v2.NodeIndex = meshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.Id == v1.Id);
                    v2.MeasureIndex = meshDomain.MeasureIndex.MeasureIndexes.FirstOrDefault(F => F.Id == v1.Id);
                    v2.VertexAxis = meshDomain.VertexAxis.VertexAxises.FirstOrDefault(F => F.Id == v1.Id);
                    v2.MeshDomain = this.MeshDomain;
                    vertexes.Add(v2);
                }
            }
        }

        /// <summary>
        /// Removes from every viewport the MeshObserverVisual3D children whose Id equals this
        /// mesh's Id. The children are copied into a list first, because removing from a collection
        /// while iterating it would throw.
        /// </summary>
        private void FinalizeUp()
        {
            if (viewports != null)
            {
                foreach (var vp in viewports)
                {
                    if (vp.Children != null)
                    {
                        List<Visual3D> visual3ds = new List<Visual3D>(vp.Children);
                        foreach (Visual3D visual3D in visual3ds)
                        {
                            if (visual3D is MeshObserverVisual3D)
                            {
                                var observerVisual = (visual3D as MeshObserverVisual3D);
                                if (observerVisual.Id == this.Id)
                                {
                                    vp.Children.Remove(observerVisual);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when every segment between consecutive vertices has exactly the same normalised
        /// direction as the first. The test is exact and depends on direction: (0,0,0), (1,0,0),
        /// (2,0,0) give true, but (0,0,0), (1,0,0), (0.5,0,0) give segments (1,0,0) and (-1,0,0),
        /// so false. A null array or fewer than three vertices throws.
        /// </summary>
        private bool IsVertexesInOneLine(params Vertex3D[] vertexes)
        {
            if (vertexes == null)
            {
                throw new ArgumentNullException("vertexes can not be null");
            }
            if (vertexes.Length < 3)
            {
                throw new ArgumentNullException("vertexes count must be larger than 3");
            }
            Vector3D direction = default(Vector3D);
            for (int i = 0; i < vertexes.Length - 1; i++)
            {
                Vector3D segment = vertexes[i + 1].Point3D - vertexes[i].Point3D;
                segment.Normalize();
                if (i == 0)
                {
                    direction = segment;
                }
                else if (segment != direction)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Attaches the handler set for each part of the wrapper that is not null; node index parts
        /// get none.
        /// </summary>
        private void AttachObserverVertexStateChangedEvents(ObserverVertex3D vertex)
        {
            if (vertex != null)
            {
                if (vertex.Position != null)
                {
                    AttachPositionStateChangeEvents(vertex.Position);
                }
                if (vertex.Vertex != null)
                {
                    AttachVertexStateChangedEvents(vertex.Vertex);
                }
                if (vertex.NodeIndex != null)
                {
                    AttachNodeIndexStateChangedEvents(vertex.NodeIndex);
                }
                if (vertex.MeasureIndex != null)
                {
                    AttachMeasureIndexStateChangedEvents(vertex.MeasureIndex);
                }
                if (vertex.VertexAxis != null)
                {
                    AttachVertexAxisStateChangedEvents(vertex.VertexAxis);
                }
            }
        }

        /// <summary>
        /// Unsubscribes before subscribing so a repeated call leaves one subscription; delegates
        /// for the same method on the same object compare equal.
        /// </summary>
        private void AttachPositionStateChangeEvents(Position3D p)
        {
            p.PropertyStateChanged -= new StateChangedHandler(position_PropertyStateChanged);
            p.PropertyStateChanged += new StateChangedHandler(position_PropertyStateChanged);
        }

        /// <summary>
        /// Handles a position edit: e.NewValue must be a Point3D. It is written to the raw point3D
        /// field and pushed through UpdatePoint to every layer, then PositionUpdated receives
        /// clones of the position from before and after.
        /// </summary>
        private void position_PropertyStateChanged(object sender, StateArgs e)
        {
            Position3D p1 = sender as Position3D;
            Position3D oldPosition = p1.Clone() as Position3D;
            p1.point3D = (Point3D)e.NewValue;
            PositionPropertyChanged(p1);
            if (positionUpdated != null)
            {
                StateArgs newArgs = new StateArgs();
                newArgs.NewValue = p1.Clone() as Position3D;
                newArgs.OldValue = oldPosition;
                positionUpdated(this, newArgs);
            }
        }

        private void PositionPropertyChanged(Position3D p)
        {
            if (p != null)
            {
                UpdatePoint(p);
            }
        }

        /// <summary>
        /// Removes and re-adds the three vertex handlers, so repeated calls keep one subscription
        /// each.
        /// </summary>
        private void AttachVertexStateChangedEvents(Vertex3D v)
        {
            v.ActiveStateChanged -= new StateChangedHandler(vertex_ActiveStateChanged);
            v.VisibleStateChanged -= new StateChangedHandler(vertex_VisibleStateChanged);
            v.PropertyStateChanged -= new StateChangedHandler(vertex_PropertyStateChanged);
            v.ActiveStateChanged += new StateChangedHandler(vertex_ActiveStateChanged);
            v.VisibleStateChanged += new StateChangedHandler(vertex_VisibleStateChanged);
            v.PropertyStateChanged += new StateChangedHandler(vertex_PropertyStateChanged);
        }

        /// <summary>
        /// Refreshes the vertex's wrapper across the layers, then raises VertexUpdated with the
        /// clone taken before the refresh as OldValue.
        /// </summary>
        private void vertex_PropertyStateChanged(object sender, StateArgs e)
        {
            Vertex3D v1 = sender as Vertex3D;
            Vertex3D oldVertex = v1.Clone() as Vertex3D;
            VertexPropertyChanged(v1);
            if (vertexUpdated != null)
            {
                StateArgs newArgs = new StateArgs();
                newArgs.NewValue = v1.Clone() as Position3D;
                newArgs.OldValue = oldVertex;
                vertexUpdated(this, newArgs);
            }
        }

        /// <summary>
        /// Finds the wrapper by vertex Id; a vertex without a wrapper is ignored.
        /// </summary>
        private void VertexPropertyChanged(Vertex3D v)
        {
            ObserverVertex3D observerVertex1 = Vertexes.FirstOrDefault(F => F.Vertex.Id == v.Id);
            if (observerVertex1 != null)
            {
                UpdateObserverVertex(observerVertex1);
            }
        }

        private void vertex_VisibleStateChanged(object sender, StateArgs e)
        {
            Vertex3D v = sender as Vertex3D;
            VertexVisibleChanged(v);
        }

        /// <summary>
        /// Passes a single vertex's visibility change to the vertex layer.
        /// </summary>
        private void VertexVisibleChanged(Vertex3D v)
        {
            if (this.vertexlayer != null)
            {
                this.vertexlayer.VisibleChanged(v);
            }
        }

        /// <summary>
        /// e.NewValue must be a boxed bool: true selects the vertex in the layer and false
        /// unselects it.
        /// </summary>
        private void vertex_ActiveStateChanged(object sender, StateArgs e)
        {
            Vertex3D v = sender as Vertex3D;
            ObserverVertex3D v2 = Vertexes.FirstOrDefault(F => F.Vertex.Id == v.Id);
            if ((bool)e.NewValue)
            {
                SelectVertex(v);
            }
            else
            {
                UnselectVertex(v);
            }
        }

        /// <summary>
        /// Returns the smallest positive integer not yet used as a node index, comparing each
        /// candidate's text against the stored strings. "1", "2", "4" give 3; "1", "2" give 3
        /// through the max + 1 step; no indexes give 1. Every existing index must parse with
        /// Convert.ToInt32, or this throws.
        /// </summary>
        private int GetNextNodeIndex()
        {
            if (MeshDomain.NodeIndex.NodeIndexes.Count == 0)
            {
                return 1;
            }
            int max = MeshDomain.NodeIndex.NodeIndexes.Max(F => Convert.ToInt32(F.NodeIndex));
            for (int i = 1; i <= (max + 1); i++)
            {
                NodeIndex3D tempNode = MeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.NodeIndex == i.ToString());
                if (tempNode == null)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Removes and re-adds both line handlers, so repeated calls keep one subscription each.
        /// </summary>
        private void AttachLineStateChangedEvents(Line3D l)
        {
            l.ActiveStateChanged -= new StateChangedHandler(line_ActiveStateChanged);
            l.PropertyStateChanged -= new StateChangedHandler(line_PropertyStateChanged);
            l.ActiveStateChanged += new StateChangedHandler(line_ActiveStateChanged);
            l.PropertyStateChanged += new StateChangedHandler(line_PropertyStateChanged);
        }

        /// <summary>
        /// "Vertex1" replaces the first endpoint Id and any other property name replaces the
        /// second. No layer is updated here; LineUpdated hands subscribers clones from before and
        /// after.
        /// </summary>
        private void line_PropertyStateChanged(object sender, StateArgs e)
        {

            Line3D l1 = sender as Line3D;
            Line3D oldLine = l1.Clone() as Line3D;
            if (e.PropertyName == "Vertex1")
            {
                l1.LineVertexes[0] = e.NewValue.ToString();
            }
            else
            {
                l1.LineVertexes[1] = e.NewValue.ToString();
            }
            if (lineUpdated != null)
            {
                StateArgs newArgs = new StateArgs();
                newArgs.NewValue = l1.Clone() as Line3D;
                newArgs.OldValue = oldLine;
                lineUpdated(this, newArgs);
            }
        }

        /// <summary>
        /// Routes a line through UpdateLine, with its endpoint checks.
        /// </summary>
        private void LinePropertyChanged(Line3D l)
        {
            UpdateLine(l);
        }

        /// <summary>
        /// e.NewValue must be a boxed bool: true selects the line in the layer, false unselects it.
        /// </summary>
        private void line_ActiveStateChanged(object sender, StateArgs e)
        {
            Line3D l = sender as Line3D;
            if ((bool)e.NewValue)
            {
                SelectLine(l);
            }
            else
            {
                UnselectLine(l);
            }
        }

        /// <summary>
        /// Removes and re-adds both face handlers, so repeated calls keep one subscription each.
        /// </summary>
        private void AttachFaceStateChangedEvents(Face3D f)
        {
            f.ActiveStateChanged -= new StateChangedHandler(face_ActiveStateChanged);
            f.PropertyStateChanged -= new StateChangedHandler(face_PropertyStateChanged);
            f.ActiveStateChanged += new StateChangedHandler(face_ActiveStateChanged);
            f.PropertyStateChanged += new StateChangedHandler(face_PropertyStateChanged);
        }

        /// <summary>
        /// Same as line_ActiveStateChanged, for faces.
        /// </summary>
        private void face_ActiveStateChanged(object sender, StateArgs e)
        {
            Face3D f = sender as Face3D;
            if ((bool)e.NewValue)
            {
                SelectFace(f);
            }
            else
            {
                UnselectFace(f);
            }
        }

        /// <summary>
        /// "TriangleIndice1" and "TriangleIndice2" replace the first and second corner Ids, and any
        /// other name replaces the third; only FaceUpdated is raised, no layer is told.
        /// </summary>
        private void face_PropertyStateChanged(object sender, StateArgs e)
        {

            Face3D f1 = sender as Face3D;
            Face3D oldFace = f1.Clone() as Face3D;
            if (e.PropertyName == "TriangleIndice1")
            {
                f1.TriangleIndices[0] = e.NewValue.ToString();
            }
            else if (e.PropertyName == "TriangleIndice2")
            {
                f1.TriangleIndices[1] = e.NewValue.ToString();
            }
            else
            {
                f1.TriangleIndices[2] = e.NewValue.ToString();
            }
            if (faceUpdated != null)
            {
                StateArgs newArgs = new StateArgs();
                newArgs.NewValue = f1.Clone() as Face3D;
                newArgs.OldValue = oldFace;
                faceUpdated(this, newArgs);
            }
        }

        /// <summary>
        /// Routes a face through UpdateFace, with its corner checks.
        /// </summary>
        private void FacePropertyChanged(Face3D f)
        {
            UpdateFace(f);
        }

        /// <summary>
        /// Smallest positive face Index not in use: 1, 2, 5 give 3, and no faces give 1. Each
        /// candidate scans all faces, so the cost grows with the square of the face count.
        /// </summary>
        private int GetNextFaceIndex()
        {
            if (MeshDomain.Face.Faces.Count == 0)
            {
                return 1;
            }
            int max = MeshDomain.Face.Faces.Max(F => F.Index);
            for (int i = 1; i <= (max + 1); i++)
            {
                Face3D tempFace = MeshDomain.Face.Faces.FirstOrDefault(F => F.Index == i);
                if (tempFace == null)
                {
                    return i;
                }
            }
            return -1;
        }
        private int GetNextLineIndex()
        {
            if (MeshDomain.Line.Lines.Count == 0)
            {
                return 1;
            }
            int max = MeshDomain.Line.Lines.Max(F => F.Index);
            for (int i = 1; i <= (max + 1); i++)
            {
                Line3D tempLine = MeshDomain.Line.Lines.FirstOrDefault(F => F.Index == i);
                if (tempLine == null)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Called for node index records but subscribes nothing, so node index edits are not picked
        /// up by this class.
        /// </summary>
        private void AttachNodeIndexStateChangedEvents(NodeIndex3D n)
        {
            
        }

        /// <summary>
        /// Removes and re-adds the handler, so repeated calls keep one subscription.
        /// </summary>
        private void AttachMeasureIndexStateChangedEvents(MeasureIndex3D m)
        {
            m.PropertyStateChanged -= new StateChangedHandler(measureIndex_PropertyStateChanged);
            m.PropertyStateChanged += new StateChangedHandler(measureIndex_PropertyStateChanged);
        }

        /// <summary>
        /// e.NewValue is stored as text in the raw field, copied to the domain record and the layer
        /// through UpdateMeasureIndex, and then MeasureIndexUpdated gets clones from before and
        /// after.
        /// </summary>
        private void measureIndex_PropertyStateChanged(object sender, StateArgs e)
        {
            MeasureIndex3D m1 = sender as MeasureIndex3D;
            MeasureIndex3D oldMeasureIndex = m1.Clone() as MeasureIndex3D;
            m1.measureIndex = e.NewValue.ToString();
            MeasureIndexPropertyChanged(m1);
            if (measureIndexUpdated != null)
            {
                StateArgs newArgs = new StateArgs();
                newArgs.NewValue = m1.Clone() as MeasureIndex3D;
                newArgs.OldValue = oldMeasureIndex;
                measureIndexUpdated(this, newArgs);
            }
        }

        private void MeasureIndexPropertyChanged(MeasureIndex3D m)
        {
            if (m != null)
            {
                UpdateMeasureIndex(m);
            }
        }

        /// <summary>
        /// Removes and re-adds the handler, so repeated calls keep one subscription.
        /// </summary>
        private void AttachVertexAxisStateChangedEvents(VertexAxis3D va)
        {
            va.PropertyStateChanged -= new StateChangedHandler(vertexAxis_PropertyStateChanged);
            va.PropertyStateChanged += new StateChangedHandler(vertexAxis_PropertyStateChanged);
        }

        /// <summary>
        /// "ThetaX" and "ThetaY" set their angle and any other name sets thetaZ. e.NewValue must be
        /// a boxed double, because unboxing a boxed int as double throws. Only the record changes
        /// and VertexAxisUpdated is raised; no layer is told here.
        /// </summary>
        private void vertexAxis_PropertyStateChanged(object sender, StateArgs e)
        {
            VertexAxis3D v1 = sender as VertexAxis3D;
            VertexAxis3D oldVertexAxis = v1.Clone() as VertexAxis3D;

            if (e.PropertyName == "ThetaX")
            {
                v1.thetaX = (double)e.NewValue;
            }
            else if (e.PropertyName == "ThetaY")
            {
                v1.thetaY = (double)e.NewValue;
            }
            else
            {
                v1.thetaZ = (double)e.NewValue;
            }

            if (vertexAxisUpdated != null)
            {
                StateArgs newArgs = new StateArgs();
                newArgs.NewValue = v1.Clone() as VertexAxis3D;
                newArgs.OldValue = oldVertexAxis;
                vertexAxisUpdated(this, newArgs);
            }
        }


        /// <summary>
        /// Shows all six layers when Visible is true and hides them otherwise, including when no
        /// domain is set.
        /// </summary>
        public override void VisibleChanged()
        {
            if (Visible)
            {
                Show();
            }
            else
            {
                Hidden();
            }
        }

        /// <summary>
        /// Shows the layers in order: faces, vertices, lines, node indexes, measure indexes, then
        /// axes.
        /// </summary>
        void Show()
        {
            this.VisibleFaces();

            this.VisibleVertexes();

            this.VisibleLines();

            this.VisibleNodeIndexes();

            this.VisibleMeasureIndexes();

            this.VisibleVertexAxises();

        }

        /// <summary>
        /// Hides the layers in the same order as Show.
        /// </summary>
        void Hidden()
        {
            this.HiddenFaces();

            this.HiddenVertexes();

            this.HiddenLines();

            this.HiddenNodeIndexes();

            this.HiddenMeasureIndexes();

            this.HiddenVertexAxises();
        }

        /// <summary>
        /// Each Visible* and Hidden* helper sets the layer's IsVisible flag before calling Show or
        /// Hidden on it.
        /// </summary>
        void VisibleLines()
        {
            linelayer.IsVisible = true;
            linelayer.Show();
        }

        void VisibleVertexes()
        {
            vertexlayer.IsVisible = true;
            vertexlayer.Show();
        }

        void VisibleFaces()
        {
            facelayer.IsVisible = true;
            facelayer.Show();
        }

        void VisibleNodeIndexes()
        {
            nodeIndexlayer.IsVisible = true;
            nodeIndexlayer.Show();
        }
        void VisibleMeasureIndexes()
        {
            measureIndexlayer.IsVisible = true;
            measureIndexlayer.Show();
        }
        void VisibleVertexAxises()
        {
            vertexAxislayer.IsVisible = true;
            vertexAxislayer.Show();
        }

        void HiddenLines()
        {
            linelayer.IsVisible = false;
            linelayer.Hidden();
        }

        void HiddenVertexes()
        {
            vertexlayer.IsVisible = false;
            vertexlayer.Hidden();
        }

        void HiddenFaces()
        {
            facelayer.IsVisible = false;
            facelayer.Hidden();
        }

        void HiddenNodeIndexes()
        {
            nodeIndexlayer.IsVisible = false;
            nodeIndexlayer.Hidden();
        }

        void HiddenMeasureIndexes()
        {
            measureIndexlayer.IsVisible = false;
            measureIndexlayer.Hidden();
        }
        void HiddenVertexAxises()
        {
            vertexAxislayer.IsVisible = false;
            vertexAxislayer.Hidden();
        }

        /// <summary>
        /// Derived from the domain rather than stored; false when no domain is set.
        /// </summary>
        public override bool isActive
        {
            get
            {
                return this.MeshDomain != null && this.MeshDomain.IsActive;
            }
        }

        /// <summary>
        /// Clears the selected flag on every face, line and vertex of the domain, then has the
        /// face, line and vertex layers clear their selection visuals; a domain must be set.
        /// </summary>
        public override void ClearSelections()
        {
            foreach (Face3D tempFace in MeshDomain.Face.Faces)
            {
                tempFace.SetActive(false);
            }
            foreach (Line3D tempLine in MeshDomain.Line.Lines)
            {
                tempLine.SetActive(false);
            }
            foreach (Vertex3D v in MeshDomain.Vertex.Vertexes)
            {
                v.SetActive(false);
            }
            facelayer.ClearSelections();
            linelayer.ClearSelections();
            vertexlayer.ClearSelections();
        }
    }
}
