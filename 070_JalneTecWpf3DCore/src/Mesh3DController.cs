/*
 * Coordinates a set of WPF 3D viewports and the mesh elements drawn in them. Meshes are added from
 * domain objects or imported files and kept in an ordered list, with a separate list of anonymous
 * display-only copies; each visibility flag held here is pushed to the elements when it changes
 * and replayed onto new elements by SyncMeshes. Picking calls from the viewports carry a mesh id
 * and three vertex indexes, which are matched against MeshDomain.Id; most of them are forwarded
 * only when that mesh is active. Animation runs off a DispatcherTimer that dequeues AnimationData
 * frames and turns per-node offsets into displaced positions scaled by the amplitude, optionally
 * adding contour texture coordinates and arrow visuals. Shown frames are kept in two history
 * stacks sized to 30 so frames can be stepped back and forth while frozen. Camera, rotation, view
 * layout, editing mode and file operations are exposed as properties and commands that raise
 * PropertyChanged by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Media3D;
using ObdeVio;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Framework;
using HelixToolkit.Wpf;
using JalneTec.Wpf3D.Core;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Reflection;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// Both the frame timer and the rotation timer are DispatcherTimers, so their ticks run on the
    /// dispatcher thread that created them, the same thread that owns the viewport visuals; the
    /// class has no locking of its own.
    /// </summary>
    public class Mesh3DController : IDisposable, INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// Raised with the newly selected element as sender, or with a null sender when no mesh is
        /// selected; the StateArgs argument is always null in the calls made here.
        /// </summary>
        public event StateChangedHandler SelectedMeshChanged;
        /// <summary>
        /// This event and the seven after it re-raise the matching element events unchanged, with
        /// the element's own sender and arguments; AddMesh(MeshElement) rewires only the face, line
        /// and vertex ones.
        /// </summary>
        public event StateChangedHandler FaceUpdated;
        public event StateChangedHandler LineUpdated;
        public event StateChangedHandler VertexUpdated;
        public event StateChangedHandler PositionUpdated;
        public event StateChangedHandler VertexAxisUpdated;
        public event StateChangedHandler MeasureIndexUpdated;
        public event StateChangedHandler MeshCenterUpdated;
        public event StateChangedHandler MeshRotateUpdated;

        /// <summary>
        /// Re-raised, without arguments, whenever an element wired by AddMesh(Mesh3DDomain) reports
        /// PropertyValueChanged.
        /// </summary>
        public event Action PropertyValueChanged;
        #endregion

        #region 网格

        /// <summary>
        /// Elements that take part in selection, picking, syncing and animation; GetNextMeshIndex
        /// numbers new domains from the indexes already held here.
        /// </summary>
        private ObservableCollection<MeshElement> meshList = new ObservableCollection<MeshElement>();
        /// <summary>
        /// Display-only copies built by AddAnonymousMesh; they follow the line, vertex and face
        /// toggles but never selection, index labels, axes or animation.
        /// </summary>
        private ObservableCollection<MeshElement> anonyMeshList = new ObservableCollection<MeshElement>();
        /// <summary>
        /// Factory obtained once in the constructor; every element it creates here is given the
        /// shared viewports collection.
        /// </summary>
        private IocCreator iocCreator;
        /// <summary>
        /// Wrappers for all viewports passed to the constructor; camera actions and the rotation
        /// lookup iterate this list, not the set currently shown.
        /// </summary>
        private ObservableCollection<MeshViewport3D> viewportMesh3Ds;
        /// <summary>
        /// The raw viewports currently in use. The view-type setters clear and refill this same
        /// instance, and it is the collection handed to every new element and used when placing
        /// arrows.
        /// </summary>
        private ObservableCollection<Viewport3D> viewports;

        /// <summary>
        /// These four are looked up by ViewType in the constructor and stay null when no wrapper of
        /// that type was supplied; the view setters dereference them, so a view can only be
        /// selected if its wrapper exists.
        /// </summary>
        private MeshViewport3D frontViewport3D;
        private MeshViewport3D topViewport3D;
        private MeshViewport3D rightViewport3D;
        private MeshViewport3D perspectiveViewport3D;

        public ObservableCollection<MeshViewport3D> Viewport3Ds
        {
            get { return viewportMesh3Ds; }
            set { viewportMesh3Ds = value; }
        }

        /// <summary>
        /// Exposes the live list; an element added to it directly gets no index, no event wiring
        /// and no visibility sync.
        /// </summary>
        public ObservableCollection<MeshElement> Meshes { get { return meshList; } }
        public ObservableCollection<MeshElement> SelectedMeshes { get { return selectedMeshes; } }

        /// <summary>
        /// Nothing in this class adds to this collection; it is read by ClearMeshs and pruned by
        /// RemoveMesh and RemoveSelectedMeshes.
        /// </summary>
        private ObservableCollection<MeshElement> selectedMeshes = new ObservableCollection<MeshElement>();

        /// <summary>
        /// Last list passed to RelationToMeasureIndexes; RelationData replays it, and it stays null
        /// until that first call.
        /// </summary>
        private IEnumerable<string> measureIndexes;
        //指示当前数据对应的场变量的标识符，如果没有焦点标识符对应，则为null

        #region Join

        protected MeshElement joinedLineMesh;
        /// <summary>
        /// joinedLineMesh and joinedFaceMesh remember the mesh found by the last join selection,
        /// even when it was inactive or not found (null), so later UpdateJoin and CancelJoin calls
        /// go to that mesh until the next selection.
        /// </summary>
        protected MeshElement joinedFaceMesh;

        #endregion

        #endregion

        #region 动画
        /// <summary>
        /// Frames waiting to be shown; each animation tick or ToNextFrame with no stepped-back
        /// frames dequeues one, and its QueueEmptyed event is forwarded as DataQueueEmptyed.
        /// </summary>
        protected AnimationQueue<AnimationData> dataQueue = new AnimationQueue<AnimationData>();
        /// <summary>
        /// Static, so one frozen gradient is shared by every controller; built lazily by
        /// ColorSchema.
        /// </summary>
        protected static Brush colorScheme;
        /// <summary>
        /// colorAxisMin and colorAxisMax bound the displacement lengths that ShowContour maps onto
        /// the 0 to 1 colour range; with the defaults 0 and 100, a displacement of length 25 maps
        /// to 0.25.
        /// </summary>
        protected double colorAxisMin = 0;
        protected double colorAxisMax = 100;
        protected double colorAxisStep = 20;
        /// <summary>
        /// Converts a pseudo-colour into a coordinate on the contour texture inside ShowContour.
        /// </summary>
        protected TextureMapping textureMapping = new TextureMapping();
        /// <summary>
        /// Multiplier on every displacement; at 1 offsets are drawn at their own size, and the
        /// amplitude commands double or halve it.
        /// </summary>
        protected double amplitude = 1;
        /// <summary>
        /// Frame timer; null before the first BeginAnimation and after EndAnimation, and merely
        /// stopped while a frame is frozen.
        /// </summary>
        protected DispatcherTimer timer;
        /// <summary>
        /// Tick interval, used as milliseconds; the setter keeps it between defaultAnimationSeconds
        /// divided and multiplied by animationDiv to the 8th power.
        /// </summary>
        protected double animationSeconds = 40;
        protected double defaultAnimationSeconds = 40;
        /// <summary>
        /// Factor used by the accelerate and decelerate commands: from the default 40, one
        /// accelerate gives 40 / 1.5, about 26.7 ms per frame.
        /// </summary>
        protected double animationDiv = 1.5;
        protected bool isInAnimation;
        protected bool isStaticModelVisible;
        protected bool isInContour;
        protected bool isColorAxisVisible;
        protected bool isInIndicated;
        /// <summary>
        /// Anonymous copies created by ShowStaticModel, kept so HiddenStaticModel removes exactly
        /// those and no other anonymous mesh.
        /// </summary>
        protected List<MeshElement> staticMeshes = new List<MeshElement>();
        /// <summary>
        /// Arrows added by ShowIndicated, grouped by the viewport they were added to, so
        /// UnShowIndicated can remove them even after the shown viewport set has changed.
        /// </summary>
        protected Dictionary<Viewport3D, List<Visual3D>> indicatedVisuals = new Dictionary<Viewport3D, List<Visual3D>>();

        #region Commands
        /// <summary>
        /// Created once by InitializeAnimationCommands from the constructor and exposed read-only;
        /// each wraps a property setter so clamping, redraws and timer updates still apply.
        /// </summary>
        protected ICommand accelerateCommand;
        protected ICommand decelerateCommand;
        protected ICommand defaultSpeedCommand;
        protected ICommand upAmplitudeCommand;
        protected ICommand downAmplitudeCommand;
        protected ICommand rotateLeftCommand;
        protected ICommand rotateRightCommand;
        protected ICommand stopRotateCommand;

        /// <summary>
        /// Direction of automatic rotation; RotateLeft and RotateRight choose a direction only
        /// while the speed is 1, otherwise they speed up or slow down in the current direction.
        /// </summary>
        protected bool isRotateLeft;
        /// <summary>
        /// Multiplier where 1 means stopped: Rotate turns the timer off at 1, and otherwise the
        /// tick interval is rotateTime divided by this value.
        /// </summary>
        protected double rotateSpeed = 1;
        protected double defaultRotateSpeed = 1;
        protected DispatcherTimer rotateTimer;
        /// <summary>
        /// Base interval in milliseconds: speed 2 ticks every 100 ms and speed 4 every 50 ms.
        /// </summary>
        protected double rotateTime = 200;
        protected double rotateDiv = 2;
        protected bool isRotating;
        /// <summary>
        /// Refreshed on each Rotate call to the first perspective wrapper; the rotate tick does
        /// nothing while it is null.
        /// </summary>
        protected MeshViewport3D prespectiveViewport;
        #endregion

        #region Review
        /// <summary>
        /// Stores the last value given to IsFreezingFrame; the setter acts on every assignment
        /// without checking for a change.
        /// </summary>
        protected bool isFreezingFrame = false;
        /// <summary>
        /// Frames already shown, most recent on top; RedrawAnimationData re-renders the top entry.
        /// Both stacks are given a limit of 30 in InitializeAnimationCommands.
        /// </summary>
        protected LimitedStack<AnimationData> previousFrames = new LimitedStack<AnimationData>();
        /// <summary>
        /// Frames stepped back over while reviewing; ToNextFrame replays these before taking
        /// anything new from the queue.
        /// </summary>
        protected LimitedStack<AnimationData> nextFrames = new LimitedStack<AnimationData>();
        /// <summary>
        /// False until the first ToPreviousFrame after an unfreeze; that first step back also has
        /// to move past the frame currently on screen.
        /// </summary>
        private bool isReview;
        #endregion
        #endregion

        #region 摄像机
        private bool isMovePan;
        private bool isZoomRect;
        /// <summary>
        /// Pan gestures saved when pan mode is turned on, one per wrapper in Viewport3Ds order, and
        /// read back by that position when it is turned off.
        /// </summary>
        List<MouseGesture> mgs = new List<MouseGesture>();

        /// <summary>
        /// A real change reconfigures every viewport's pan gesture through CameraHandler before
        /// PropertyChanged is raised; assigning the current value does nothing.
        /// </summary>
        public bool IsMovePan
        {
            get { return isMovePan; }
            set
            {
                if (isMovePan != value)
                {
                    isMovePan = value;
                    CameraHandler(CameraHandlerType.IsMovePan);

                    NotifyPropertyChanged("IsMovePan");
                }
            }
        }

        /// <summary>
        /// A real change switches every viewport's zoom-rectangle gesture through CameraHandler,
        /// then notifies.
        /// </summary>
        public bool IsZoomRect
        {
            get { return isZoomRect; }
            set
            {
                if (isZoomRect != value)
                {
                    isZoomRect = value;
                    CameraHandler(CameraHandlerType.IsZoomRect);

                    NotifyPropertyChanged("IsZoomRect");
                }
            }
        }
        #endregion

        #region View

        /// <summary>
        /// Raised by ChangedViewType after every element has been told of the change.
        /// </summary>
        public event ViewTypeChangedHandler ViewTypeChanged;
        #endregion

        /// <summary>
        /// vps is enumerated twice, once for the wrappers and once for their Viewport values, so it
        /// must yield the same items each time; both collections start with every viewport
        /// supplied, in the same order.
        /// </summary>
        public Mesh3DController(IEnumerable<MeshViewport3D> vps)
        {
            this.viewportMesh3Ds = new ObservableCollection<MeshViewport3D>(vps);
            this.viewports = new ObservableCollection<Viewport3D>(vps.Select(F => F.Viewport));

            frontViewport3D = viewportMesh3Ds.FirstOrDefault(F => F.ViewType == ViewType.Front);
            topViewport3D = viewportMesh3Ds.FirstOrDefault(F => F.ViewType == ViewType.Top);
            rightViewport3D = viewportMesh3Ds.FirstOrDefault(F => F.ViewType == ViewType.Right);
            perspectiveViewport3D = viewportMesh3Ds.FirstOrDefault(F => F.ViewType == ViewType.Perspective);
            iocCreator = IocCreator.GetInstance();

            // Creates the speed, amplitude and rotation commands, limits both frame stacks and
            // subscribes to the queue's empty event; the queue itself comes from its field
            // initializer.
            InitializeAnimationCommands();
        }

        public MeshElement AddMesh(Mesh3DDomain v)
        {

            // New meshes start inactive; becoming active later goes through the domain's
            // ActiveStateChanged handler, which deactivates the others.
            v.IsActive = false;
            // Takes the smallest index from 1 upward that no regular mesh uses.
            v.Index = GetNextMeshIndex();

            // Detaching before attaching keeps the handlers from being subscribed twice if this
            // domain was attached before.
            AttachMeshDomainEvents(v);

            // The element is created with the shared viewports collection rather than a copy of
            // it.
            MeshElement me = iocCreator.CreateMeshElement(viewports);
            me.MeshDomain = v;



            // All eight element events plus PropertyValueChanged are routed to the controller's
            // forwarders, which re-raise them only when someone has subscribed.
            me.FaceUpdated += new StateChangedHandler(mesh_FaceUpdated);
            me.LineUpdated += new StateChangedHandler(mesh_LineUpdated);
            me.VertexUpdated += new StateChangedHandler(mesh_VertexUpdated);
            me.PositionUpdated += new StateChangedHandler(mesh_PositionUpdated);
            me.MeasureIndexUpdated += new StateChangedHandler(mesh_MeasureIndexUpdated);
            me.MeshCenterUpdated += new StateChangedHandler(mesh_MeshCenterUpdated);
            me.MeshRotateUpdated += new StateChangedHandler(mesh_MeshRotateUpdated);
            me.VertexAxisUpdated += new StateChangedHandler(mesh_VertexAxisUpdated);
            me.PropertyValueChanged += new Action(mesh_PropertyValueChanged);

            // The element joins meshList before SyncMeshes, whose vertex-varied branch calls
            // RelationData over meshList and so also re-marks this element's measure data.
            meshList.Add(me);

            SyncMeshes(me);

            return me;
        }

        /// <summary>
        /// Re-adds an existing element: it is made inactive, only its face, line and vertex events
        /// are rewired, and its index and domain handlers are left as they are. Each removal before
        /// adding keeps a single subscription.
        /// </summary>
        public MeshElement AddMesh(MeshElement mesh)
        {
            mesh.MeshDomain.IsActive = false;

            mesh.FaceUpdated -= new StateChangedHandler(mesh_FaceUpdated);
            mesh.FaceUpdated += new StateChangedHandler(mesh_FaceUpdated);
            mesh.LineUpdated -= new StateChangedHandler(mesh_LineUpdated);
            mesh.LineUpdated += new StateChangedHandler(mesh_LineUpdated);
            mesh.VertexUpdated -= new StateChangedHandler(mesh_VertexUpdated);
            mesh.VertexUpdated += new StateChangedHandler(mesh_VertexUpdated);

            // Here the sync runs before the element joins meshList, so a RelationData call made
            // inside SyncMeshes does not cover it.
            SyncMeshes(mesh);

            meshList.Add(mesh);

            return mesh;
        }

        /// <summary>
        /// 匿名网格
        /// 用于显示动画时的基础模型
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public MeshElement AddAnonymousMesh(Mesh3DDomain v)
        {
            // The passed domain is marked anonymous, stripped of its node, measure and vertex-axis
            // entries, and given the anonymous line, vertex and face colours before the element is
            // built from it.
            v.IsAnonymous = true;
            v.NodeIndex.NodeIndexes.Clear();
            v.MeasureIndex.MeasureIndexes.Clear();
            v.VertexAxis.VertexAxises.Clear();
            v.Line.Color = MaterialManager.AnonymousLineColor;
            v.Vertex.Color = MaterialManager.AnonymousVertexColor;
            v.Face.Color = MaterialManager.AnonymousFaceColor;

            MeshElement me = iocCreator.CreateMeshElement(viewports);
            me.MeshDomain = v;

            // Only the layers currently switched on are rendered; the element is then kept in
            // anonyMeshList, outside selection and animation.
            SyncAnonymousMeshes(me);

            anonyMeshList.Add(me);

            return me;
        }

        /// <summary>
        /// The element's visuals are removed even when it is not in anonyMeshList; the list removal
        /// is skipped in that case.
        /// </summary>
        public void RemoveAnonymousMesh(MeshElement mesh)
        {
            mesh.RemoveMesh();

            if (anonyMeshList.Contains(mesh))
                anonyMeshList.Remove(mesh);
        }

        /// <summary>
        /// 显示边界线
        /// </summary>
        public void ShowLines()
        {
            // Applies to regular and anonymous meshes alike and records the flag that SyncMeshes
            // and SyncAnonymousMeshes replay onto meshes added later. The LineVisible setter calls
            // this after setting the same field, so a direct call also changes what LineVisible
            // reports, without a PropertyChanged notification.
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.RenderLines();
            }
            if (anonyMeshList != null)
                foreach (MeshElement mesh in anonyMeshList)
                {
                    if (mesh != null)
                        mesh.RenderLines();                    
                }
            isLineVisible = true;
        }

        /// <summary>
        /// Mirror of ShowLines over both lists; the cleared flag makes later SyncMeshes calls
        /// un-render lines on new elements.
        /// </summary>
        public void UnshowLines()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.UnRenderLines();
            }
            if (anonyMeshList != null)
                foreach (MeshElement mesh in anonyMeshList)
                {
                    if (mesh != null)
                        mesh.UnRenderLines();
                }
            isLineVisible = false;
        }

        /// <summary>
        /// 显示点
        /// </summary>
        public void ShowVertexes()
        {
            // Same pattern as ShowLines for vertex markers, across both regular and anonymous
            // meshes.
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.RenderVertexes();
            }
            if (anonyMeshList != null)
                foreach (MeshElement mesh in anonyMeshList)
                {
                    if (mesh != null)
                        mesh.RenderVertexes();                    
                }
            isVertexVisible = true;
        }

        public void UnshowVertexes()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.UnRenderVertexes();
            }
            if (anonyMeshList != null)
                foreach (MeshElement mesh in anonyMeshList)
                {
                    if (mesh != null)
                        mesh.UnRenderVertexes();
                }
            isVertexVisible = false;
        }

        /// <summary>
        /// 显示面
        /// </summary>
        public void ShowFaces()
        {
            // Same pattern as ShowLines for faces, across both regular and anonymous meshes.
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.RenderFaces();
            }

            if (anonyMeshList != null)
                foreach (MeshElement mesh in anonyMeshList)
                {
                    if (mesh != null)
                        mesh.RenderFaces();
                    
                }

            isFaceVisible = true;
        }

        public void UnshowFaces()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.UnRenderFaces();
            }

            if (anonyMeshList != null)
                foreach (MeshElement mesh in anonyMeshList)
                {
                    if (mesh != null)
                        mesh.UnRenderFaces();
                }

            isFaceVisible = false;
        }

        /// <summary>
        /// Node index labels, measure indexes, vertex axes and varied vertices are toggled on
        /// regular meshes only; anonymous meshes never show them.
        /// </summary>
        public void ShowNodeIndexes()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.RenderNodeIndexes();
            }

            isNodeIndexVisible = true;
        }

        public void UnshowNodeIndexes()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.UnRenderNodeIndexes();
            }

            isNodeIndexVisible = false;
        }

        public void ShowMeasureNodeIndexes()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.RenderMeasureIndexes();
            }

            isMeasureNodeIndexVisible = true;
        }

        public void UnshowMeasureNodeIndexes()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.UnRenderMeasureIndexes();
            }

            isMeasureNodeIndexVisible = false;
        }

        public void ShowVertexAxises()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.RenderVertexAxises();
            }

            isVertexAxisVisible = true;
        }

        public void UnshowVertexAxises()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.UnRenderVertexAxises();
            }

            isVertexAxisVisible = false;
        }

        /// <summary>
        /// Renders varied vertices without calling RelationData first, unlike SyncMeshes, so the
        /// HasData marks are whatever the last relation call left.
        /// </summary>
        public void ShowVertexVaried()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.RenderVertexVaried();
            }

            isVertexVaried = true;
        }

        public void UnshowVertexVaried()
        {
            foreach (MeshElement mesh in meshList)
            {
                if (mesh != null)
                    mesh.UnRenderVertexVaried();
            }

            isVertexVaried = false;
        }


        /// <summary>
        /// 清空绘制的立方体
        /// </summary>
        public void ClearMeshs()
        {
            // Removes every regular element's visuals and empties meshList; anonymous meshes are
            // untouched, and SelectedMeshes is left as it is, so the event that follows reports
            // its first entry if any remain, otherwise null.
            if (meshList != null)
            {
                foreach (MeshElement meshElement in meshList)
                {
                    meshElement.RemoveMesh();
                }
            }
            meshList.Clear();
            if (SelectedMeshes != null && SelectedMeshChanged != null)
                if (SelectedMeshes.Count == 0)
                {
                    SelectedMeshChanged(null, null);
                }
                else
                {
                    SelectedMeshChanged(SelectedMeshes[0], null);
                }
        }

        /// <summary>
        /// A null mesh skips the visual removal but still passes through the list checks.
        /// Afterwards SelectedMeshChanged reports the first remaining selected mesh, or null when
        /// none is left, if anyone has subscribed.
        /// </summary>
        public void RemoveMesh(MeshElement mesh)
        {
            if (mesh != null)
                mesh.RemoveMesh();

            if (Meshes.Contains(mesh))
                Meshes.Remove(mesh);

            if (SelectedMeshes != null && SelectedMeshes.Contains(mesh))
                SelectedMeshes.Remove(mesh);

            if (SelectedMeshes != null && SelectedMeshChanged != null)
                if (SelectedMeshes.Count == 0)
                {
                    SelectedMeshChanged(null, null);
                }
                else
                {
                    SelectedMeshChanged(SelectedMeshes[0], null);
                }
        }

        /// <summary>
        /// SelectedMeshes is copied with ToList because RemoveMesh removes from it during the loop;
        /// enumerating the collection itself would throw once it changed.
        /// </summary>
        public void RemoveSelectedMeshes()
        {
            if (SelectedMeshes != null)
            {
                foreach (MeshElement mesh in SelectedMeshes.ToList())
                {
                    RemoveMesh(mesh);
                }
                SelectedMeshes.Clear();
            }
        }

        /// <summary>
        /// 同步显示所有网格
        /// </summary>
        /// <param name="meshes"></param>
        public void SyncMeshes(params MeshElement[] meshes)
        {
            // Brings the given elements in line with the seven visibility flags, calling Render or
            // UnRender for each flag so a layer an element showed before is also cleared. A null
            // array returns at once, but a null element inside it is dereferenced.
            if (meshes == null) return;

            if (isLineVisible)
            {
                foreach (MeshElement mesh in meshes)
                    mesh.RenderLines();
            }
            else
            {
                foreach (MeshElement mesh in meshes)
                    mesh.UnRenderLines();
            }

            if (isVertexVisible)
            {
                foreach (MeshElement mesh in meshes)
                    mesh.RenderVertexes();
            }
            else
            {
                foreach (MeshElement mesh in meshes)
                    mesh.UnRenderVertexes();
            }

            if (isFaceVisible)
            {
                foreach (MeshElement mesh in meshes)
                    mesh.RenderFaces();
            }
            else
            {
                foreach (MeshElement mesh in meshes)
                    mesh.UnRenderFaces();
            }

            if (isNodeIndexVisible)
            {
                foreach (MeshElement mesh in meshes)
                    mesh.RenderNodeIndexes();
            }
            else
            {
                foreach (MeshElement mesh in meshes)
                    mesh.UnRenderNodeIndexes();
            }

            if (isMeasureNodeIndexVisible)
            {
                foreach (MeshElement mesh in meshes)
                    mesh.RenderMeasureIndexes();
            }
            else
            {
                foreach (MeshElement mesh in meshes)
                    mesh.UnRenderMeasureIndexes();
            }

            if (isVertexAxisVisible)
            {
                foreach (MeshElement mesh in meshes)
                    mesh.RenderVertexAxises();
            }
            else
            {
                foreach (MeshElement mesh in meshes)
                    mesh.UnRenderVertexAxises();
            }

            if (IsVertexVaried)
            {
                // RelationData runs first so the measure HasData marks reflect the current measure
                // list; it re-marks every mesh in meshList, not only those passed in.
                RelationData();
                foreach (MeshElement mesh in meshes)
                    mesh.RenderVertexVaried();
            }
            else
            {
                foreach (MeshElement mesh in meshes)
                    mesh.UnRenderVertexVaried();
            }
        }
        private void SyncAnonymousMeshes(params MeshElement[] meshes)
        {
            // Only renders, never un-renders; the only caller passes a freshly created element.
            foreach (MeshElement mesh in meshes)
            {
                if (isFaceVisible)
                    mesh.RenderFaces();

                if (isLineVisible)
                    mesh.RenderLines();

                if (isVertexVisible)
                    mesh.RenderVertexes();
            }
        }


        /// <summary>
        /// 在3D面上显示绑定的物理量场数据
        /// </summary>
        /// <param name="ms"></param>
        public void RelationToMeasureIndexes(IEnumerable<string> ms)
        {
            // Every measure entry on each mesh is first set to no data, then entries whose
            // MeasureIndex equals a string in the list are set to have data, and the mesh is
            // transformed. With entries A, B and C and the list {A, C}, A and C end true and B
            // false. The list is kept for RelationData; a null list throws on the first mesh.
            measureIndexes = ms;

            foreach (MeshElement mesh in meshList)
            {
                foreach (MeasureIndex3D mi in mesh.MeshDomain.MeasureIndex.MeasureIndexes)
                {
                    mi.HasData = false;
                }

                foreach (string index in measureIndexes)
                {
                    List<MeasureIndex3D> ms2 = mesh.MeshDomain.MeasureIndex.MeasureIndexes
                        .Where(F => F.MeasureIndex == index).ToList();

                    ms2.ForEach(F => F.HasData = true);
                }

                mesh.TransformMesh();
            }
        }

        /// <summary>
        /// Does nothing until RelationToMeasureIndexes has been called once with a list.
        /// </summary>
        public void RelationData()
        {
            if (this.measureIndexes != null)
            {
                RelationToMeasureIndexes(this.measureIndexes);
            }
        }

        /// <summary>
        /// Re-runs TransformMesh on regular meshes only; anonymous copies are not transformed.
        /// </summary>
        public void Transform()
        {
            foreach (MeshElement mesh in meshList)
            {
                mesh.TransformMesh();
            }
        }

        /// <summary>
        /// Only ends the animation: the frame timer is stopped and dropped and each regular mesh
        /// ends its animation.
        /// </summary>
        public void Dispose()
        {
            EndAnimation();
        }

        /// <summary>
        /// Returns the smallest index from 1 that no mesh uses: with indexes 1, 2 and 4 the maximum
        /// is 4, the loop tries 1 to 5 and returns 3; with 1, 2 and 3 it returns 4. Because
        /// maxIndex + 1 is never in use, the loop returns whenever the maximum is 0 or more; -1
        /// comes back only when every index is negative.
        /// </summary>
        private int GetNextMeshIndex()
        {
            if (Meshes.Count > 0)
            {
                int maxIndex = Meshes.Max(F => F.MeshDomain.Index);

                for (int i = 1; i <= maxIndex + 1; i++)
                {
                    var m = Meshes.FirstOrDefault(F => F.MeshDomain.Index == i);
                    if (m == null)
                    {
                        return i;
                    }
                }
            }
            else
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Removing before adding leaves exactly one subscription per handler, so repeated calls,
        /// such as the one in UpdateSelectedMesh, do not duplicate handlers.
        /// </summary>
        private void AttachMeshDomainEvents(Mesh3DDomain meshDomain)
        {
            meshDomain.ActiveStateChanged -= new StateChangedHandler(meshDomain_ActiveStateChanged);
            meshDomain.VisibleStateChanged -= new StateChangedHandler(meshDomain_VisibleStateChanged);
            meshDomain.CoordinateSystemChanged -= new StateChangedHandler(meshDomain_CoordinateSystemChanged);

            meshDomain.ActiveStateChanged += new StateChangedHandler(meshDomain_ActiveStateChanged);
            meshDomain.VisibleStateChanged += new StateChangedHandler(meshDomain_VisibleStateChanged);
            meshDomain.CoordinateSystemChanged += new StateChangedHandler(meshDomain_CoordinateSystemChanged);
        }

        #region EventHandler Methods

        /// <summary>
        /// Activating a mesh selects it and sets IsActive false on every other regular mesh,
        /// iterating a copy so the loop does not depend on meshList staying unchanged while those
        /// setters run. SelectedMeshChanged is raised with the new mesh, and again with null if
        /// afterwards no element reports isActive. Senders not found in meshList are ignored.
        /// </summary>
        void meshDomain_ActiveStateChanged(object sender, StateArgs e)
        {
            Mesh3DDomain meshDomain = sender as Mesh3DDomain;
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain == meshDomain);
            if (mesh == null) return;

            // NewValue must be a boxed bool; the cast throws otherwise.
            if ((bool)e.NewValue)
            {
                mesh.SelectMesh();
                List<MeshElement> ms = new List<MeshElement>(meshList);
                foreach (MeshElement m in ms)
                {
                    if (m == mesh)
                    {
                        continue;
                    }
                    m.MeshDomain.IsActive = false;
                }

                if (SelectedMeshChanged != null)
                    SelectedMeshChanged(mesh, null);
            }
            else
            {
                mesh.UnselectMesh();
            }

            if (SelectedMeshChanged != null)
                if (meshList.Count(F => F.isActive == true) == 0)
                {
                    SelectedMeshChanged(null, null);
                }
        }

        /// <summary>
        /// Looks the element up by its domain and lets it react; domains not found in meshList are
        /// ignored.
        /// </summary>
        void meshDomain_VisibleStateChanged(object sender, StateArgs e)
        {
            Mesh3DDomain meshDomain = sender as Mesh3DDomain;
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain == meshDomain);
            if (mesh == null) return;

            mesh.VisibleChanged();
        }

        void meshDomain_CoordinateSystemChanged(object sender, StateArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Clears element-level selections on regular meshes; each editing-mode setter calls this
        /// whenever its flag changes.
        /// </summary>
        private void ClearSelections()
        {
            if (Meshes != null)
                foreach (MeshElement mesh in Meshes)
                {
                    mesh.ClearSelections();
                }
        }

        #region DomainEvents

        /// <summary>
        /// Each forwarder in this region re-raises the element event under the controller event of
        /// the same name, keeping sender and arguments, and only when it has subscribers.
        /// </summary>
        void mesh_FaceUpdated(object sender, StateArgs e)
        {
            if (FaceUpdated != null)
                FaceUpdated(sender, e);
        }

        void mesh_LineUpdated(object sender, StateArgs e)
        {
            if (LineUpdated != null)
                LineUpdated(sender, e);
        }

        void mesh_VertexUpdated(object sender, StateArgs e)
        {
            if (VertexUpdated != null)
                VertexUpdated(sender, e);
        }

        void mesh_PositionUpdated(object sender, StateArgs e)
        {
            if (PositionUpdated != null)
                PositionUpdated(sender, e);
        }

        void mesh_VertexAxisUpdated(object sender, StateArgs e)
        {
            if (VertexAxisUpdated != null)
                VertexAxisUpdated(sender, e);
        }

        void mesh_MeasureIndexUpdated(object sender, StateArgs e)
        {
            if (MeasureIndexUpdated != null)
                MeasureIndexUpdated(sender, e);
        }

        void mesh_MeshCenterUpdated(object sender, StateArgs e)
        {
            if (MeshCenterUpdated != null)
                MeshCenterUpdated(sender, e);
        }

        void mesh_MeshRotateUpdated(object sender, StateArgs e)
        {
            if (MeshRotateUpdated != null)
                MeshRotateUpdated(sender, e);
        }

        void mesh_PropertyValueChanged()
        {
            if (PropertyValueChanged != null)
                PropertyValueChanged();
        }
        #endregion

        #region 3d面板事件

        /// <summary>
        /// 网格被单击时
        /// 激活场元
        /// </summary>
        /// <param name="id">网格Id</param>
        public void MeshSelected(string id)
        {
            // Unlike the domain-driven path, this calls SelectMesh without setting IsActive, so
            // other meshes keep their state and no SelectedMeshChanged is raised; an unknown id is
            // ignored.
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null)
            {
                mesh.SelectMesh();
            }
        }

        /// <summary>
        /// 网格点选后高亮
        /// </summary>
        /// <param name="id"></param>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public object VertexHovered(string id, int vertex1, int vertex2, int vertex3)
        {
            // The result is whatever the element's HoverVertex returns, or null when the id
            // matches no mesh or the mesh is inactive.
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                return mesh.HoverVertex(vertex1, vertex2, vertex3);
            }

            return null;
        }

        /// <summary>
        /// Differs from VertexHovered in not requiring the mesh to be active and in passing
        /// visualid through.
        /// </summary>
        public object MeshVertexHovered(string id, int vertex1, int vertex2, int vertex3, string visualid = null)
        {
            var mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null)
            {
                return mesh.HoverVertex(vertex1, vertex2, vertex3, visualid);
            }

            return null;
        }

        /// <summary>
        /// This and the two following cancel methods clear hover state on the matching mesh whether
        /// or not it is active; an unknown id is ignored.
        /// </summary>
        public void MeshVertexHoveredCancelled(string id)
        {
            var mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null)
            {
                mesh.VertexHoveredCancelled();
            }

        }

        public void MeshLineHoveredCancelled(string id)
        {
            var mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null)
            {
                mesh.LineHoveredCancelled();
            }

        }

        public void MeshFaceHoveredCancelled(string id)
        {
            var mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null)
            {
                mesh.FaceHoveredCancelled();
            }

        }

        /// <summary>
        /// 选择一条线，用于连接线
        /// </summary>
        public bool JoinLineVertexSelected(string id, int vertex1, int vertex2, int vertex3, ref Line3D line)
        {
            // joinedLineMesh is replaced before the activity check, so a lookup of an unknown or
            // inactive mesh still redirects later UpdateJoinLine and CancelJoinLine calls, to
            // nothing in the unknown case. When the mesh is skipped, false is returned and line is
            // left untouched.
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            joinedLineMesh = mesh;
            if (mesh != null && mesh.isActive)
            {
                return mesh.JoinLineVertexSelected(vertex1, vertex2, vertex3, ref line);
            }
            return false;
        }

        /// <summary>
        /// Same remembering rule as JoinLineVertexSelected, forwarding to the element's hovered
        /// variant.
        /// </summary>
        public bool HoveredJoinLineVertexSelected(string id, int vertex1, int vertex2, int vertex3, ref Line3D line)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            joinedLineMesh = mesh;
            if (mesh != null && mesh.isActive)
            {
                return mesh.HoveredJoinLineVertexSelected(vertex1, vertex2, vertex3, ref line);
            }
            return false;
        }

        #region 边界线

        /// <summary>
        /// 选择一条线时高亮
        /// </summary>
        /// <param name="id"></param>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public void LineHovered(string id, int vertex1, int vertex2, int vertex3)
        {
            // The line, face and vertex pick methods in the regions below share one rule: find the
            // element whose MeshDomain.Id equals id and forward the three vertex indexes only when
            // it is active; otherwise the call is silently dropped.
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.HoverLine(vertex1, vertex2, vertex3);
            }
        }

        /// <summary>
        /// 选择某条边界线后设置当前被选择线状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public void LineSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.SelectLine(vertex1, vertex2, vertex3);
            }
        }

        public void HoveredLineSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.SelectHoveredLine(vertex1, vertex2, vertex3);
            }
        }

        /// <summary>
        /// Rectangle selection goes to the first active mesh in Meshes regardless of the
        /// rectangle's content; with no active mesh nothing happens.
        /// </summary>
        public void SelectLinesByRect(Viewport3D vp, Rect rect)
        {
            MeshElement mesh = Meshes.FirstOrDefault(F => F.isActive);

            if (mesh != null)
            {
                mesh.SelectLinesByRect(vp, rect);
            }
        }
        #endregion

        #region 网格面

        /// <summary>
        /// 选择一个网格面时高亮
        /// </summary>
        /// <param name="vertex1"></param>
        /// <param name="vertex2"></param>
        /// <param name="vertex3"></param>
        public void FaceHovered(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.HoverFace(vertex1, vertex2, vertex3);
            }
        }

        public void HoveredFaceSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.SelectHoveredFace(vertex1, vertex2, vertex3);
            }
        }

        public void FaceSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.SelectFace(vertex1, vertex2, vertex3);
            }
        }

        /// <summary>
        /// 选择一个网格面功能
        /// </summary>
        public void OneFaceSelected(string id, int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            // isMultiSelected is passed unchanged; how it combines with the existing selection is
            // left to the element.
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.OneFaceSelected(vertex1, vertex2, vertex3, isMultiSelected);
            }
        }

        public void OneHoveredFaceSelected(string id, int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.OneHoveredFaceSelected(vertex1, vertex2, vertex3, isMultiSelected);
            }
        }

        public void OneLineSelected(string id, int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.OneLineSelected(vertex1, vertex2, vertex3, isMultiSelected);
            }
        }

        public void OneHoveredLineSelected(string id, int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.OneHoveredLineSelected(vertex1, vertex2, vertex3, isMultiSelected);
            }
        }

        public void OneVertexSelected(string id, int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.OneVertexSelected(vertex1, vertex2, vertex3, isMultiSelected);
            }
        }

        public void OneHoveredVertexSelected(string id, int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.OneHoveredVertexSelected(vertex1, vertex2, vertex3, isMultiSelected);
            }
        }

        /// <summary>
        /// The cancel methods use the same active-mesh rule as the select methods, passing
        /// isMultiSelected along.
        /// </summary>
        public void SelectedFaceCanceled(string id, int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.CancelSelectedFace(vertex1, vertex2, vertex3, isMultiSelected);
            }
        }

        public void SelectedLineCanceled(string id, int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.CancelSelectedLine(vertex1, vertex2, vertex3, isMultiSelected);
            }
        }



        #endregion

        #region 网格点
        /// <summary>
        /// Forwards to SelectVertex on the active mesh with that id; the hovered variant below
        /// forwards to SelectHoveredVertex instead.
        /// </summary>
        public void VertexSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.SelectVertex(vertex1, vertex2, vertex3);
            }
        }

        public void HoveredVertexSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.SelectHoveredVertex(vertex1, vertex2, vertex3);
            }
        }

        public void SelectedVertexCanceled(string id, int vertex1, int vertex2, int vertex3, bool isMultiSelected)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.CancelSelectedVertex(vertex1, vertex2, vertex3, isMultiSelected);
            }
        }

        /// <summary>
        /// Same first-active-mesh rule as SelectLinesByRect, for vertices.
        /// </summary>
        public void SelectVertexesByRect(Viewport3D vp, Rect rect)
        {
            MeshElement mesh = Meshes.FirstOrDefault(F => F.isActive);

            if (mesh != null)
            {
                mesh.SelectVertexesByRect(vp, rect);
            }
        }
        #endregion

        #region Join
        /// <summary>
        /// 更新连接线、面
        /// </summary>
        /// <param name="point3D"></param>
        public void UpdateJoinLine(Point3D point3D)
        {
            // Forwards the moving end point to the mesh remembered by the last join-line
            // selection, whether or not it is still active.
            if (joinedLineMesh != null)
            {
                joinedLineMesh.UpdateJoinLine(point3D);
            }
        }

        public void CancelJoinLine()
        {
            if (joinedLineMesh != null)
            {
                joinedLineMesh.CancelJoinLine();
            }
        }

        /// <summary>
        /// Same remembering rule as the line version, using joinedFaceMesh; faces and lines are
        /// passed through by reference and left untouched when the mesh is skipped.
        /// </summary>
        public bool JoinFaceVertexSelected(string id, int vertex1, int vertex2, int vertex3, ref List<Face3D> faces, ref List<Line3D> lines)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            joinedFaceMesh = mesh;
            if (mesh != null && mesh.isActive)
            {
                return mesh.JoinFaceVertexSelected(vertex1, vertex2, vertex3, ref faces, ref lines);
            }
            return false;
        }

        /// <summary>
        /// The three bulk cancel methods clear all selected faces, lines or vertices on the
        /// matching mesh, only when it is active.
        /// </summary>
        public void CancelSelectedFaces(string id)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.CancelSelectedFaces();
            }
        }

        public void CancelSelectedLines(string id)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.CancelAllSelectedLines();
            }
        }

        public void CancelSelectedVertexes(string id)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                mesh.CancelSelectedVertexes();
            }
        }



        public bool HoveredJoinFaceVertexSelected(string id, int vertex1, int vertex2, int vertex3, ref List<Face3D> faces, ref List<Line3D> lines)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            joinedFaceMesh = mesh;
            if (mesh != null && mesh.isActive)
            {
                return mesh.HoveredJoinFaceVertexSelected(vertex1, vertex2, vertex3, ref faces, ref lines);
            }
            return false;
        }

        public void UpdateJoinFace(Point3D point3D)
        {
            if (joinedFaceMesh != null)
            {
                joinedFaceMesh.UpdateJoinFace(point3D);
            }
        }

        public void CancelJoinFace()
        {
            if (joinedFaceMesh != null)
            {
                joinedFaceMesh.CancelJoinFace();
            }
        }

        /// <summary>
        /// Same first-active-mesh rule as SelectLinesByRect, for faces.
        /// </summary>
        public void SelectFacesByRect(Viewport3D vp, Rect rect)
        {
            MeshElement mesh = Meshes.FirstOrDefault(F => F.isActive);

            if (mesh != null)
            {
                mesh.SelectFacesByRect(vp, rect);
            }
        }

        #endregion

        /// <summary>
        /// Returns the element's snapped point, or a default Point3D (0, 0, 0) when the mesh is
        /// unknown or inactive, which a caller cannot tell apart from a real vertex at the origin.
        /// </summary>
        public Point3D SnapshotVertexSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                return mesh.SnapshotSelectVertex(vertex1, vertex2, vertex3);
            }
            return new Point3D();
        }

        public Point3D SnapshotHoveredVertexSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                return mesh.SnapshotSelectHoveredVertex(vertex1, vertex2, vertex3);
            }
            return new Point3D();
        }

        /// <summary>
        /// Same pattern as the two methods above, forwarding to SnapshotSelectSelectedVertex.
        /// </summary>
        public Point3D SnapsshotSelectedVertexSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            MeshElement mesh = meshList.FirstOrDefault(F => F.MeshDomain.Id == id);
            if (mesh != null && mesh.isActive)
            {
                return mesh.SnapshotSelectSelectedVertex(vertex1, vertex2, vertex3);
            }
            return new Point3D();
        }

        public void PrepareRectSelect(ObserverViewport3D vp)
        {
        }

        #endregion


        #region 页面逻辑


        /// <summary>
        /// Only stores the flag and notifies on a real change.
        /// </summary>
        public bool HelmVisible
        {
            get { return helmVisible; }
            set
            {
                if (helmVisible != value)
                {
                    helmVisible = value;
                    NotifyPropertyChanged("HelmVisible");
                }
            }
        }

        private bool isLineVisible;
        /// <summary>
        /// The field is set before ShowLines or UnshowLines runs, and those set it again;
        /// PropertyChanged follows the redraw, so listeners see the new state already drawn.
        /// </summary>
        public bool LineVisible
        {
            get { return isLineVisible; }
            set
            {
                if (isLineVisible != value)
                {
                    isLineVisible = value;
                    if (isLineVisible)
                    {
                        ShowLines();
                    }
                    else
                    {
                        UnshowLines();
                    }

                    NotifyPropertyChanged("LineVisible");
                }
            }
        }

        private bool isVertexVisible;
        /// <summary>
        /// Same pattern as LineVisible for vertex markers, routed through ShowVertexes and
        /// UnshowVertexes.
        /// </summary>
        public bool VertexVisible
        {
            get { return isVertexVisible; }
            set
            {
                if (isVertexVisible != value)
                {
                    isVertexVisible = value;
                    if (isVertexVisible)
                    {
                        ShowVertexes();
                    }
                    else
                    {
                        UnshowVertexes();
                    }

                    NotifyPropertyChanged("PointVisible");
                }
            }
        }

        private bool isFaceVisible;
        public bool FaceVisible
        {
            get { return isFaceVisible; }
            set
            {
                if (isFaceVisible != value)
                {
                    isFaceVisible = value;
                    if (isFaceVisible)
                    {
                        ShowFaces();
                    }
                    else
                    {
                        UnshowFaces();
                    }

                    NotifyPropertyChanged("FaceVisible");
                }
            }
        }

        private bool isNodeIndexVisible;
        public bool NodeIndexVisible
        {
            get { return isNodeIndexVisible; }
            set
            {
                if (isNodeIndexVisible != value)
                {
                    isNodeIndexVisible = value;
                    if (isNodeIndexVisible)
                    {
                        ShowNodeIndexes();
                    }
                    else
                    {
                        UnshowNodeIndexes();
                    }

                    NotifyPropertyChanged("NodeIndexVisible");
                }
            }
        }


        private bool isMeasureNodeIndexVisible;
        public bool MeasureNodeIndexVisible
        {
            get { return isMeasureNodeIndexVisible; }
            set
            {
                if (isMeasureNodeIndexVisible != value)
                {
                    isMeasureNodeIndexVisible = value;
                    if (isMeasureNodeIndexVisible)
                    {
                        ShowMeasureNodeIndexes();
                    }
                    else
                    {
                        UnshowMeasureNodeIndexes();
                    }

                    NotifyPropertyChanged("MeasureNodeIndexVisible");
                }
            }
        }

        private bool isVertexAxisVisible;
        public bool VertexAxisVisible
        {
            get { return isVertexAxisVisible; }
            set
            {
                if (isVertexAxisVisible != value)
                {
                    isVertexAxisVisible = value;
                    if (isVertexAxisVisible)
                    {
                        ShowVertexAxises();
                    }
                    else
                    {
                        UnshowVertexAxises();
                    }

                    NotifyPropertyChanged("VertexAxisVisible");
                }
            }
        }

        private bool isVertexVaried;
        /// <summary>
        /// Turning this on renders varied vertices on regular meshes and makes later SyncMeshes
        /// calls run RelationData before rendering them.
        /// </summary>
        public bool IsVertexVaried
        {
            get { return isVertexVaried; }
            set
            {
                if (isVertexVaried != value)
                {
                    isVertexVaried = value;
                    if (isVertexVaried)
                    {
                        ShowVertexVaried();
                    }
                    else
                    {
                        UnshowVertexVaried();
                    }

                    NotifyPropertyChanged("IsVertexVaried");
                }
            }
        }

        #region Editing

        private bool isEditingMesh;
        private bool isEditingFace;
        private bool isEditingLine;
        private bool isEditingVertex;
        private bool helmVisible;

        public event EditingTypeChangedHandler EditingTypeChanged;
        public event Action<MeshElement> SelectedMeshUpdated;

        /// <summary>
        /// The editing flags are independent: setting one does not clear the others. Every real
        /// change clears selections on all meshes, but EditingTypeChanged is raised only when a
        /// flag turns on; for the mesh flag it comes before ClearSelections, for face, line and
        /// vertex after it.
        /// </summary>
        public bool IsEditingMesh
        {
            get { return isEditingMesh; }
            set
            {

                if (isEditingMesh != value)
                {
                    isEditingMesh = value;
                    if (isEditingMesh && EditingTypeChanged != null)
                    {
                        EditingTypeChanged(EditingType.Mesh);
                    }

                    ClearSelections();
                    NotifyPropertyChanged("IsEditingMesh");
                }
            }
        }

        public bool IsEditingFace
        {
            get { return isEditingFace; }
            set
            {
                if (isEditingFace != value)
                {
                    isEditingFace = value;


                    ClearSelections();
                    if (isEditingFace && EditingTypeChanged != null)
                    {
                        EditingTypeChanged(EditingType.Face);
                    }
                    NotifyPropertyChanged("IsEditingFace");
                }
            }
        }

        public bool IsEditingLine
        {
            get { return isEditingLine; }
            set
            {
                if (isEditingLine != value)
                {
                    isEditingLine = value;
                    ClearSelections();
                    if (isEditingLine && EditingTypeChanged != null)
                    {
                        EditingTypeChanged(EditingType.Line);
                    }
                    NotifyPropertyChanged("IsEditingLine");
                }
            }
        }

        public bool IsEditingVertex
        {
            get { return isEditingVertex; }
            set
            {
                if (isEditingVertex != value)
                {
                    isEditingVertex = value;

                    ClearSelections();
                    if (isEditingVertex && EditingTypeChanged != null)
                    {
                        EditingTypeChanged(EditingType.Vertex);
                    }
                    NotifyPropertyChanged("IsEditingVertex");
                }
            }
        }

        #endregion

        #region Update Handler

        /// <summary>
        /// Re-attaches the domain handlers to the element's current MeshDomain, then raises
        /// SelectedMeshUpdated if anyone has subscribed.
        /// </summary>
        public void UpdateSelectedMesh(MeshElement mesh)
        {
            AttachMeshDomainEvents(mesh.MeshDomain);
            if (SelectedMeshUpdated != null)
                SelectedMeshUpdated(mesh);
        }
        #endregion
        #endregion

        #region 动画

        #region 动画数据队列

        public event Action<AnimationQueue<AnimationData>> DataQueueEmptyed;

        private void InitializeAnimationCommands()
        {
            InitializeSpeedCommands();
            InitializeAmplitudeCommands();
            InitializeRotateCommands();
            // Both history stacks are given a limit of 30 frames.
            previousFrames.LimitedSize = 30;
            nextFrames.LimitedSize = 30;
            DataQueue.QueueEmptyed += new Action<AnimationQueue<AnimationData>>(DataQueue_QueueEmptyed);
        }

        private void DataQueue_QueueEmptyed(AnimationQueue<AnimationData> obj)
        {
            if (DataQueueEmptyed != null)
                DataQueueEmptyed(obj);
        }

        /// <summary>
        /// Frames are enqueued here from outside; the controller only dequeues them, on ticks or in
        /// ToNextFrame.
        /// </summary>
        public AnimationQueue<AnimationData> DataQueue
        {
            get { return dataQueue; }
        }
        #endregion

        #region 动画常用属性

        /// <summary>
        /// 开始暂停动画
        /// </summary>
        public bool IsInAnimation
        {
            // Starting restarts the timer from scratch; stopping drops the timer and ends the mesh
            // animations, after which freezing and unfreezing have no timer to stop or start.
            get { return isInAnimation; }
            set
            {
                if (isInAnimation != value)
                {
                    isInAnimation = value;
                    if (value)
                        BeginAnimation();
                    else
                        EndAnimation();

                    NotifyPropertyChanged("IsInAnimation");
                }
            }
        }

        /// <summary>
        /// EndAnimation runs first, so repeated calls never leave a second timer ticking. Calling
        /// this directly leaves IsInAnimation unchanged.
        /// </summary>
        public void BeginAnimation()
        {
            EndAnimation();
            timer = new System.Windows.Threading.DispatcherTimer(DispatcherPriority.Render);
            timer.Interval = TimeSpan.FromMilliseconds(animationSeconds); // 动画帧间隔，单位毫秒
            timer.Tick += (s, e) =>
            {
                Animation();
            };
            timer.Start();
        }


        /// <summary>
        /// Also ends each regular mesh's own animation; the rotation timer is not touched.
        /// </summary>
        public void EndAnimation()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }

            foreach (var m in Meshes)
            {
                m.EndAnimation();
            }
        }

        /// <summary>
        /// One tick: a null from Dequeue draws nothing; otherwise the frame is pushed onto
        /// previousFrames before being drawn, so RedrawAnimationData and stepping back can find it.
        /// </summary>
        private void Animation()
        {
            var next = dataQueue.Dequeue();
            if (next != null)
            {
                previousFrames.Push(next);
                Animation(next);
            }
        }

        private void Animation(AnimationData data)
        {
            // Positions with a MeshId go only to the element with that Id; positions with a null
            // MeshId are applied to every element. Each element in Meshes gets a dictionary entry,
            // even an empty one, so each is redrawn. If any MeshId matches no element, the method
            // returns and nothing of the frame is drawn.
            if (data == null || data.AnimationPositions == null)
                return;

            Dictionary<MeshElement, List<Position3D>> dict = new Dictionary<MeshElement, List<Position3D>>();

            var animatingPositions = data.AnimationPositions.Where(F => F.MeshId != null).ToList();
            var animatingAllPositions = data.AnimationPositions.Where(F => F.MeshId == null).ToList();

            foreach (var ap in animatingPositions)
            {
                MeshElement mesh = Meshes.FirstOrDefault(F => F.Id == ap.MeshId);
                if (mesh == null)
                    return;

                List<Position3D> ps = GetAmplitudedPositions(mesh, new AnimationPosition[] { ap });

                AppendToDictionary(dict, mesh, ps);
            }

            foreach (MeshElement mesh in Meshes)
            {
                List<Position3D> ps = GetAmplitudedPositions(mesh, animatingAllPositions);

                AppendToDictionary(dict, mesh, ps);
            }



            Animation(dict);
        }

        /// <summary>
        /// Lets one element gather positions from its own entries and from the shared ones into a
        /// single list.
        /// </summary>
        private void AppendToDictionary(Dictionary<MeshElement, List<Position3D>> dict, MeshElement m, List<Position3D> ps)
        {
            if (!dict.ContainsKey(m))
            {
                dict[m] = new List<Position3D>();
            }
            dict[m].AddRange(ps);
        }

        /// <summary>
        /// Every arrow is removed first because ShowIndicated only adds. Contour and arrows are
        /// then decided per mesh from the current flags before the element animates to its
        /// positions; with contour off, the texture is cleared on each frame.
        /// </summary>
        private void Animation(Dictionary<MeshElement, List<Position3D>> dict)
        {
            UnShowIndicated();
            foreach (MeshElement mesh in dict.Keys)
            {
                List<Position3D> ps = dict[mesh];

                if (IsInContour)
                {
                    ShowContour(mesh, ps);
                }
                else
                {
                    UnShowContour(mesh);
                }

                if (IsInIndicated)
                {
                    ShowIndicated(mesh, ps);
                }
                mesh.BeginAnimation(ps);
            }
        }

        /// <summary>
        /// 根据振幅系数获取显示的位置
        /// </summary>
        /// <returns></returns>
        private List<Position3D> GetAmplitudedPositions(MeshElement mesh, IEnumerable<AnimationPosition> ps)
        {
            // Builds displaced copies of rest positions. For a measured point, NodeNo is matched
            // against each measure entry's measureIndex and those entries' Ids are used; for an
            // interpolated point, NodeNo must itself be a node index Id. Rest positions come from
            // MeshSourceDomain.PositionDict, and ids missing there are skipped, so the result may
            // be shorter than the input or empty.
            List<Position3D> a = new List<Position3D>();

            if (mesh != null && mesh.MeshSourceDomain != null && ps != null)
            {
                List<string> allIds = null;

                foreach (AnimationPosition ap in ps)
                {
                    allIds = null;
                    if (!ap.IsInterpolation)
                    {
                        //分析数据
                        allIds = mesh.MeshDomain.MeasureIndex.MeasureIndexes.Where(F => F.measureIndex == ap.NodeNo)
                                 .Select(F => F.Id).ToList();
                    }
                    else
                    {
                        allIds = mesh.MeshDomain.NodeIndex.NodeIndexes.Where(F => F.Id == ap.NodeNo).Select(F => F.Id).ToList();
                    }

                    if (allIds != null)
                        foreach (string id in allIds)
                        {
                            if (mesh.MeshSourceDomain.PositionDict.ContainsKey(id))
                            {
                                Position3D p = mesh.MeshSourceDomain.PositionDict[id];

                                Point3D p2;
                                Vector3D colorOffset;

                                GetAmplitudedPosition(p, ap, amplitude, out p2, out colorOffset);

                                // The clone keeps the rest position's other data; point3D gets the
                                // amplitude-scaled location and ColorPoint3D the unscaled one, so
                                // contour colours do not change with amplitude.
                                var np = p.Clone() as Position3D;
                                np.ColorPoint3D = p.point3D + colorOffset;
                                np.point3D = p2;

                                a.Add(np);
                            }
                        }
                }
            }

            return a;
        }

        /// <summary>
        /// 获取静止位置的动态振幅的位置
        /// </summary>
        /// <param name="p"></param>
        /// <param name="ap"></param>
        /// <param name="amplitude"></param>
        /// <param name="position"></param>
        /// <param name="colorOffset"></param>
        private void GetAmplitudedPosition(Position3D p, AnimationPosition ap, double amplitude, out Point3D position, out Vector3D colorOffset)
        {
            // If the offset's coordinate system is none of the three handled, the position stays
            // (0, 0, 0) and the colour offset zero.
            position = new Point3D();
            colorOffset = new Vector3D();

            // The rest point is converted, the radial and Z offsets are added, and the angular
            // offset is multiplied by 180/π before adding, so Theta = π/2 shifts the second
            // component by 90; the sum is converted back. The same sum without the amplitude gives
            // p4, whose difference from the rest point is the colour offset.
            if (ap.Offset.CoordinateSystem == CoordSystem.Cylindrical)
            {
                //圆柱坐标系，不考虑theta变化后，位移的变化
                Point3D p1 = CoordTransform.ConvertCubeToColumn(p.X, p.Y, p.Z);

                Point3D p2 = p1;
                p2.X = p2.X + amplitude * ap.Offset.R;
                p2.Y = p2.Y + amplitude * (ap.Offset.Theta * 180 / Math.PI);
                p2.Z = p2.Z + amplitude * ap.Offset.Z;

                position = CoordTransform.ConvertColumnToCube(p2.X, p2.Y, p2.Z);

                Point3D p3 = p1;
                p3.X = p3.X + ap.Offset.R;
                p3.Y = p3.Y + (ap.Offset.Theta * 180 / Math.PI);
                p3.Z = p3.Z + ap.Offset.Z;

                Point3D p4 = CoordTransform.ConvertColumnToCube(p3.X, p3.Y, p3.Z);

                colorOffset = p4 - p.point3D;
            }
            else if (ap.Offset.CoordinateSystem == CoordSystem.Spherical)
            {
                // Same as the cylindrical case with the spherical conversions, and Phi also
                // multiplied by 180/π before being added to the third component.
                Point3D p1 = CoordTransform.ConvertCubeToSphere(p.X, p.Y, p.Z);

                Point3D p2 = p1;
                p2.X = p2.X + amplitude * ap.Offset.R;
                p2.Y = p2.Y + amplitude * (ap.Offset.Theta * 180 / Math.PI);
                p2.Z = p2.Z + amplitude * (ap.Offset.Phi * 180 / Math.PI);

                position = CoordTransform.ConvertSphereToCube(p2.X, p2.Y, p2.Z);

                Point3D p3 = p1;
                p3.X = p3.X + ap.Offset.R;
                p3.Y = p3.Y + (ap.Offset.Theta * 180 / Math.PI);
                p3.Z = p3.Z + (ap.Offset.Phi * 180 / Math.PI);

                Point3D p4 = CoordTransform.ConvertSphereToCube(p3.X, p3.Y, p3.Z);
                colorOffset = p4 - p.point3D;
            }
            else if (ap.Offset.CoordinateSystem == CoordSystem.Rectangular)
            {
                // Offsets are added directly: an offset of (3, 4, 0) at amplitude 2 moves the
                // point by (6, 8, 0), while the colour offset stays (3, 4, 0), of length 5.
                Point3D p2 = p.Point3D;
                p2.X = p2.X + amplitude * ap.Offset.X;
                p2.Y = p2.Y + amplitude * ap.Offset.Y;
                p2.Z = p2.Z + amplitude * ap.Offset.Z;

                position = p2;
                colorOffset = new Vector3D(ap.Offset.X, ap.Offset.Y, ap.Offset.Z);
            }
        }

        #endregion

        #region 云图显示

        /// <summary>
        /// Redraws the last shown frame so the change appears without waiting for the next tick.
        /// </summary>
        public bool IsInContour
        {
            get { return isInContour; }
            set
            {
                if (isInContour != value)
                {
                    isInContour = value;

                    RedrawAnimationData();

                    NotifyPropertyChanged("IsInContour");
                }
            }
        }

        /// <summary>
        /// Writes one texture coordinate per source position, in MeshSourceDomain.Positions order,
        /// so the count matches Positions; positions with no animated counterpart get (0, 0). The
        /// colour value is the displacement length normalised to the colour axis: with the default
        /// 0 to 100 axis, a ColorPoint3D offset of length 5 gives 0.05.
        /// </summary>
        public void ShowContour(MeshElement mesh, IEnumerable<Position3D> ps)
        {
            if (mesh == null || mesh.MeshDomain == null || ps == null)
                return;

            // The palette image is loaded from an application resource on every call.
            BitmapImage basePainImage = new BitmapImage(new Uri("pack://application:,,,/QuaneVo;component/Source/color.png", UriKind.RelativeOrAbsolute));

            ImageBrush brush = new ImageBrush(basePainImage);
            brush.ViewportUnits = BrushMappingMode.Absolute;

            //写入着色贴图
            mesh.MeshDomain.ContourMaterial = new DiffuseMaterial(brush); ;

            mesh.MeshDomain.TextureCoordinates.Clear();

            foreach (Position3D p in mesh.MeshSourceDomain.Positions)
            {
                double v = 0;
                Position3D p2 = ps.FirstOrDefault(F => F.Id == p.Id);

                if (p2 != null && p != null)
                {
                    // GetAmplitudedPositions always sets ColorPoint3D, so its positions take the
                    // second branch; in this branch the raw displacement is also divided by the
                    // amplitude, so 50 at amplitude 2 gives 0.25.
                    if (p2.ColorPoint3D == null)
                    {
                        Vector3D colorOffset = p2.point3D - p.point3D;
                        v = (colorOffset.Length - colorAxisMin) / amplitude / (colorAxisMax - colorAxisMin);
                    }
                    else
                    {
                        v = ((p2.ColorPoint3D.Value - p.point3D).Length - colorAxisMin) / (colorAxisMax - colorAxisMin);
                    }

                    // v is not clamped here; PseudoColor receives it exactly as computed.
                    Color c = TextureMapping.PseudoColor(v);

                    Point tp = textureMapping.GetMappingPosition(c);

                    mesh.MeshDomain.TextureCoordinates.Add(new Point(tp.X, tp.Y));
                }
                else
                {
                    mesh.MeshDomain.TextureCoordinates.Add(new Point(0, 0));
                }
            }
        }

        /// <summary>
        /// Clears the material and texture coordinates that ShowContour wrote.
        /// </summary>
        public void UnShowContour(MeshElement mesh)
        {
            if (mesh != null && mesh.MeshDomain != null)
            {
                mesh.MeshDomain.ContourMaterial = null;
                mesh.MeshDomain.TextureCoordinates.Clear();
            }
        }
        #endregion

        #region 云图条显示

        /// <summary>
        /// A real change redraws the last frame and notifies.
        /// </summary>
        public bool IsColorAxisVisible
        {
            get { return isColorAxisVisible; }
            set
            {
                if (isColorAxisVisible != value)
                {
                    isColorAxisVisible = value;
                    RedrawAnimationData();
                    NotifyPropertyChanged("IsColorAxisVisible");
                }
            }
        }

        /// <summary>
        /// Instance access to the shared static brush.
        /// </summary>
        public Brush ColorScheme
        {
            get { return ColorSchema; }
        }

        public static Brush ColorSchema
        {
            get
            {
                // Built on first use and frozen when possible, which makes the single static brush
                // read-only and usable from any thread.
                if (colorScheme == null)
                {
                    colorScheme = BrushHelper.CreateGradientBrush(new List<Color> { Colors.Red, Colors.Yellow, Colors.Lime, Colors.Cyan, Colors.Blue }, false);

                    if (colorScheme.CanFreeze)
                    {
                        colorScheme.Freeze();
                    }
                }

                return colorScheme;
            }
        }

        /// <summary>
        /// Changing the colour range only notifies; the contour picks it up on the next drawn
        /// frame.
        /// </summary>
        public double ColorAxisMax
        {
            get { return colorAxisMax; }
            set
            {
                if (colorAxisMax != value)
                {
                    colorAxisMax = value;

                    NotifyPropertyChanged("ColorAxisMax");
                }
            }
        }

        public double ColorAxisMin
        {
            get { return colorAxisMin; }
            set
            {
                if (colorAxisMin != value)
                {
                    colorAxisMin = value;

                    NotifyPropertyChanged("ColorAxisMin");
                }
            }
        }

        public double ColorAxisStep
        {
            get { return colorAxisStep; }
            set
            {
                if (colorAxisStep != value)
                {
                    colorAxisStep = value;
                    NotifyPropertyChanged("ColorAxisStep");
                }
            }
        }
        #endregion

        #region 调整动画每帧时间
        /// <summary>
        /// Clamps to defaultAnimationSeconds times or divided by animationDiv to the 8th: with 40
        /// and 1.5 that is about 1.56 to 1025 ms, eight accelerate or decelerate steps from the
        /// default. A running timer takes the new interval at once. The change check compares the
        /// requested value, so a request beyond a limit still notifies even when the stored value
        /// stays at that limit.
        /// </summary>
        public double AnimationSeconds
        {
            get { return animationSeconds; }
            set
            {
                if (animationSeconds != value)
                {
                    animationSeconds = value;

                    double maxValue = defaultAnimationSeconds * Math.Pow(animationDiv, 8);
                    double minValue = defaultAnimationSeconds / Math.Pow(animationDiv, 8);

                    if (animationSeconds <= minValue)
                        animationSeconds = minValue;

                    if (animationSeconds >= maxValue)
                        animationSeconds = maxValue;

                    if (timer != null)
                        timer.Interval = TimeSpan.FromMilliseconds(animationSeconds);

                    NotifyPropertyChanged("AnimationSeconds");
                }
            }
        }

        public ICommand AccelerateCommand
        {
            get { return accelerateCommand; }
        }

        public ICommand DefaultSpeedCommand
        {
            get { return defaultSpeedCommand; }
        }

        public ICommand DecelerateCommand
        {
            get { return decelerateCommand; }
        }

        /// <summary>
        /// Each command goes through the AnimationSeconds setter, so clamping and the live timer
        /// update apply; the default command restores 40.
        /// </summary>
        private void InitializeSpeedCommands()
        {
            accelerateCommand = new RelayCommand(delegate
            {
                AnimationSeconds = AnimationSeconds / animationDiv;
            });
            decelerateCommand = new RelayCommand(delegate
            {
                AnimationSeconds = AnimationSeconds * animationDiv;
            });
            defaultSpeedCommand = new RelayCommand(delegate
            {
                AnimationSeconds = defaultAnimationSeconds;
            });
        }
        #endregion

        #region 控制左右旋转的快捷
        public ICommand RotateLeftCommand
        {
            get { return rotateLeftCommand; }
        }

        public ICommand RotateRightCommand
        {
            get { return rotateRightCommand; }
        }

        public ICommand StopRotateCommand
        {
            get { return stopRotateCommand; }
        }

        /// <summary>
        /// The stop command sets RotateSpeed to 1, which Rotate treats as off.
        /// </summary>
        private void InitializeRotateCommands()
        {
            rotateLeftCommand = new RelayCommand(delegate
            {
                RotateLeft();
            });
            rotateRightCommand = new RelayCommand(delegate
            {
                RotateRight();
            });
            stopRotateCommand = new RelayCommand(delegate
            {
                RotateSpeed = 1;
            });
        }
        #endregion

        /// <summary>
        /// Clamped between 1/256 and 256 (rotateDiv 2 to the 8th); every real change calls Rotate.
        /// No PropertyChanged is raised.
        /// </summary>
        public double RotateSpeed
        {
            get { return rotateSpeed; }
            set
            {
                if (rotateSpeed != value)
                {
                    rotateSpeed = value;

                    double maxValue = defaultRotateSpeed * Math.Pow(rotateDiv, 8);
                    double minValue = defaultRotateSpeed / Math.Pow(rotateDiv, 8);

                    if (rotateSpeed <= minValue)
                        rotateSpeed = minValue;

                    if (rotateSpeed >= maxValue)
                        rotateSpeed = maxValue;

                    Rotate();
                }
            }
        }

        public bool IsRotateLeft
        {
            get { return isRotateLeft; }
            set
            {
                if (isRotateLeft != value)
                {
                    isRotateLeft = value;
                }
            }
        }
        /// <summary>
        /// From rest the direction becomes left and the speed 2. Further presses while turning left
        /// double it (4, 8, and so on); a press while turning right halves it, so from right at
        /// speed 2 one press returns to 1 and stops.
        /// </summary>
        private void RotateLeft()
        {
            if (rotateSpeed == 1)
                isRotateLeft = true;

            if (isRotateLeft)
                RotateSpeed = rotateSpeed * 2;
            else
                RotateSpeed = rotateSpeed / 2;
        }
        /// <summary>
        /// Mirror of RotateLeft: from rest it turns right at speed 2, presses while turning right
        /// double the speed, and presses while turning left halve it.
        /// </summary>
        private void RotateRight()
        {
            if (rotateSpeed == 1)
                isRotateLeft = false;

            if (isRotateLeft)
                RotateSpeed = rotateSpeed / 2;
            else
                RotateSpeed = rotateSpeed * 2;
        }
        /// <summary>
        /// At speed 1 an existing timer is stopped and dropped. Otherwise the perspective wrapper
        /// is looked up again, a timer is created once with its tick handler, and the interval
        /// becomes rotateTime / speed, for example 200 / 4 = 50 ms.
        /// </summary>
        private void Rotate()
        {
            if (rotateSpeed == 1 && rotateTimer != null)
            {
                rotateTimer.Stop();
                rotateTimer = null;

                return;
            }

            if (viewportMesh3Ds != null)
            {
                prespectiveViewport = viewportMesh3Ds.FirstOrDefault(F => F.ViewType == ViewType.Perspective);
            }

            if (rotateTimer == null)
            {
                rotateTimer = new DispatcherTimer();
                rotateTimer.Tick += rotateTimer_Tick;
            }

            rotateTimer.Interval = TimeSpan.FromMilliseconds(rotateTime / Math.Abs(rotateSpeed));
            rotateTimer.Start();
        }

        /// <summary>
        /// Each tick turns only the perspective viewport one step in the chosen direction.
        /// </summary>
        void rotateTimer_Tick(object sender, EventArgs e)
        {
            if (prespectiveViewport != null && prespectiveViewport.HelixViewport != null)
            {
                if (isRotateLeft)
                {
                    prespectiveViewport.HelixViewport.RotateLeft();
                }
                else
                {
                    prespectiveViewport.HelixViewport.RotateRight();
                }
            }
        }


        #region 动画振幅

        /// <summary>
        /// Re-renders the frame on top of previousFrames without pushing it again, so display
        /// toggles and amplitude changes show immediately, even while frozen.
        /// </summary>
        private void RedrawAnimationData()
        {
            if (previousFrames.Count > 0)
            {
                var data = previousFrames.Peek();
                if (data != null)
                    Animation(data);
            }
        }

        /// <summary>
        /// A real change redraws the last frame but raises no PropertyChanged. The commands halve
        /// or double it: 1, 2, 4 or 1, 0.5, 0.25.
        /// </summary>
        public double Amplitude
        {
            get { return amplitude; }
            set
            {
                if (amplitude != value)
                {
                    amplitude = value;
                    RedrawAnimationData();
                }
            }
        }

        public ICommand DownAmplitudeCommand
        {
            get { return downAmplitudeCommand; }
        }

        public ICommand UpAmplitudeCommand
        {
            get { return upAmplitudeCommand; }
        }

        private void InitializeAmplitudeCommands()
        {
            downAmplitudeCommand = new RelayCommand(delegate
            {
                Amplitude = Amplitude / 2;
            });
            upAmplitudeCommand = new RelayCommand(delegate
            {
                Amplitude = Amplitude * 2;
            });
        }
        #endregion

        #region 丢弃的动画设置

        /// <summary>
        /// Shows the rest shape as anonymous copies of each mesh's source domain, added or removed
        /// on each real change.
        /// </summary>
        public bool IsStaticModelVisible
        {
            get { return isStaticModelVisible; }
            set
            {
                if (isStaticModelVisible != value)
                {
                    isStaticModelVisible = value;
                    if (value)
                    {
                        ShowStaticModel();
                    }
                    else
                    {
                        HiddenStaticModel();
                    }
                    NotifyPropertyChanged("IsStaticModelVisible");
                }
            }
        }

        private void ShowStaticModel()
        {
            // Old copies are removed first so repeated calls do not stack them; one copy per
            // regular mesh is then built from its MeshSourceDomain.
            HiddenStaticModel();
            if (Meshes != null)
                foreach (MeshElement m in Meshes)
                {
                    MeshElement m2 = AddAnonymousMesh(m.MeshSourceDomain);
                    staticMeshes.Add(m2);
                }
        }

        /// <summary>
        /// Removes only the copies this controller created for the static model, then forgets them.
        /// </summary>
        private void HiddenStaticModel()
        {
            if (staticMeshes != null)
                foreach (MeshElement m in staticMeshes)
                {
                    RemoveAnonymousMesh(m);
                }
            staticMeshes.Clear();
        }

        /// <summary>
        /// Calling this after the regular meshes change rebuilds the copies for the current list,
        /// or removes them when the flag is off.
        /// </summary>
        public void SynchStaticModel()
        {
            if (IsStaticModelVisible)
            {
                ShowStaticModel();
            }
            else
            {
                HiddenStaticModel();
            }
        }


        /// <summary>
        /// Redraws the last frame so arrows appear or disappear at once.
        /// </summary>
        public bool IsInIndicated
        {
            get { return isInIndicated; }
            set
            {
                if (isInIndicated != value)
                {
                    isInIndicated = value;

                    RedrawAnimationData();

                    NotifyPropertyChanged("IsInIndicated");
                }
            }
        }

        public void ShowIndicated(MeshElement mesh, IEnumerable<Position3D> ps)
        {
            // Draws the arrows for this mesh; arrows already drawn for other meshes are kept.
            if (mesh == null || mesh.MeshDomain == null || ps == null)
                return;


            // One frozen black material is shared by all arrows of this call.
            DiffuseMaterial material = new DiffuseMaterial(new SolidColorBrush(Colors.Black));
            if (material.CanFreeze)
                material.Freeze();

            // For each displaced position found in the rest dictionary, one arrow per viewport in
            // the current viewports collection runs from the rest point to the displaced point and
            // is recorded under that viewport; positions whose Id is not in PositionDict get no
            // arrow.
            foreach (Position3D p in ps)
            {
                if (mesh.MeshSourceDomain.PositionDict.ContainsKey(p.Id))
                {
                    Position3D p2 = mesh.MeshSourceDomain.PositionDict[p.Id];

                    if (this.viewports != null)
                        foreach (Viewport3D viewport in this.viewports)
                        {
                            ArrowVisual3D arrowVisual3D = new ArrowVisual3D();
                            arrowVisual3D.Material = material;
                            arrowVisual3D.ThetaDiv = 5;
                            arrowVisual3D.Point1 = p2.point3D;
                            arrowVisual3D.Point2 = p.point3D;
                            arrowVisual3D.HeadLength = 6;
                            arrowVisual3D.Diameter = 2;

                            viewport.Children.Add(arrowVisual3D);

                            if (!indicatedVisuals.ContainsKey(viewport))
                            {
                                indicatedVisuals[viewport] = new List<Visual3D>();
                            }
                            indicatedVisuals[viewport].Add(arrowVisual3D);
                        }
                }
            }
        }

        /// <summary>
        /// Removes each recorded arrow only if its viewport still holds it, then forgets every
        /// record.
        /// </summary>
        public void UnShowIndicated()
        {
            if (indicatedVisuals != null)
            {
                foreach (var d in indicatedVisuals)
                {
                    if (d.Value != null)
                    {
                        foreach (Visual3D v in d.Value)
                        {
                            if (d.Key.Children.Contains(v))
                            {
                                d.Key.Children.Remove(v);
                            }
                        }
                    }
                }
            }

            indicatedVisuals.Clear();
        }
        #endregion

        #region Animation

        /// <summary>
        /// 冻结动画背景
        /// </summary>
        public bool IsFreezingFrame
        {
            // Acts on every assignment, even of the same value: true stops the timer, false first
            // moves stepped-back frames back and then restarts it.
            get { return isFreezingFrame; }
            set
            {
                isFreezingFrame = value;

                if (value)
                {
                    Freezing();
                }
                else
                {

                    UnFreezing();
                }
            }
        }

        /// <summary>
        /// With previousFrames holding A then B (B shown last), the first call moves B to
        /// nextFrames, pops A, draws A and pushes A onto nextFrames too, leaving previousFrames
        /// empty and nextFrames B then A. Later calls just pop, draw and push onto nextFrames. The
        /// first call enters review mode even when fewer than two frames were available.
        /// </summary>
        public void ToPreviousFrame()
        {
            if (!isReview)
            {
                if (previousFrames.Count > 1)
                {
                    var current = previousFrames.Pop();
                    nextFrames.Push(current);

                    var previous = previousFrames.Pop();
                    Animation(previous);

                    nextFrames.Push(previous);
                }
                isReview = true;
            }
            else
            {
                if (previousFrames.Count > 0)
                {
                    var previous = previousFrames.Pop();

                    Animation(previous);
                    nextFrames.Push(previous);
                }
            }
        }

        /// <summary>
        /// Replays stepped-back frames first, pushing each back onto previousFrames; with none left
        /// it takes a new frame from the queue as a tick would. Continuing the example, it pops A,
        /// draws it and pushes it onto previousFrames.
        /// </summary>
        public void ToNextFrame()
        {
            if (nextFrames.Count > 0)
            {
                var next = nextFrames.Pop();

                Animation(next);
                previousFrames.Push(next);
            }
            else
            {
                Animation();
            }
        }

        /// <summary>
        /// Drops both histories; RedrawAnimationData then has nothing to redraw until a new frame
        /// is shown.
        /// </summary>
        public void StopFreezing()
        {
            nextFrames.Clear();

            previousFrames.Clear();
        }

        /// <summary>
        /// Only stops the timer and keeps it, so UnFreezing can restart it; after EndAnimation
        /// there is no timer and neither call changes timing.
        /// </summary>
        private void Freezing()
        {
            if (timer != null)
                timer.Stop();
        }

        /// <summary>
        /// Popping nextFrames onto previousFrames restores their order: in the example, nextFrames
        /// B then A yields previousFrames A then B. isReview is reset so the next step back again
        /// skips the frame on screen.
        /// </summary>
        private void UnFreezing()
        {
            while (nextFrames.Count > 0)
            {
                var next = nextFrames.Pop();
                previousFrames.Push(next);
            }

            if (timer != null)
                timer.Start();

            isReview = false;
        }
        #endregion
        #endregion

        #region 摄像机
        /// <summary>
        /// Applies one camera action to every wrapper in Viewport3Ds, skipping those without a
        /// HelixViewport, whether or not that view is currently shown.
        /// </summary>
        public void CameraHandler(CameraHandlerType type)
        {
            if (Viewport3Ds != null)
            {
                foreach (MeshViewport3D hvp in Viewport3Ds)
                {
                    if (hvp.HelixViewport == null)
                        continue;

                    switch (type)
                    {
                        case CameraHandlerType.ZoomIn:
                            hvp.HelixViewport.ZoomIn();
                            break;
                        case CameraHandlerType.ZoomOut:
                            hvp.HelixViewport.ZoomOut();
                            break;
                        case CameraHandlerType.ZoomExtents:
                            hvp.HelixViewport.ResetCamera();
                            hvp.HelixViewport.ZoomExtents(200);
                            break;
                        case CameraHandlerType.ResetCamera:
                            hvp.HelixViewport.ResetCamera();
                            break;
                        case CameraHandlerType.MoveLeft:
                            hvp.HelixViewport.MoveLeft();
                            break;
                        case CameraHandlerType.MoveRight:
                            hvp.HelixViewport.MoveRight();
                            break;
                        case CameraHandlerType.MoveUp:
                            hvp.HelixViewport.MoveUp();
                            break;
                        case CameraHandlerType.MoveDown:
                            hvp.HelixViewport.MoveDown();
                            break;
                        case CameraHandlerType.RotateLeft:
                            hvp.HelixViewport.RotateLeft();
                            break;
                        case CameraHandlerType.RotateRight:
                            hvp.HelixViewport.RotateRight();
                            break;
                        case CameraHandlerType.RotateUp:
                            hvp.HelixViewport.RotateUp();
                            break;
                        case CameraHandlerType.RotateDown:
                            hvp.HelixViewport.RotateDown();
                            break;
                        case CameraHandlerType.IsMovePan:
                            // Turning pan on saves each viewport's current pan gesture in mgs and
                            // makes the plain left button pan with a hand cursor; turning it off
                            // restores the gesture saved at the viewport's position in
                            // Viewport3Ds, so it relies on mgs having been filled in that order by
                            // a preceding turn-on.
                            if (isMovePan)
                            {
                                mgs.Add(hvp.HelixViewport.PanGesture);

                                hvp.HelixViewport.PanCursor = System.Windows.Input.Cursors.Hand;
                                hvp.HelixViewport.PanGesture = new System.Windows.Input.MouseGesture(System.Windows.Input.MouseAction.LeftClick);
                            }
                            else
                            {
                                hvp.HelixViewport.PanCursor = System.Windows.Input.Cursors.Arrow;
                                hvp.HelixViewport.PanGesture = mgs[Viewport3Ds.IndexOf(hvp)];
                            }
                            break;
                        case CameraHandlerType.IsZoomRect:
                            // Turning zoom-rectangle on binds it to the plain left button; turning
                            // it off binds it to Ctrl+Shift with the right button.
                            if (isZoomRect)
                            {
                                hvp.HelixViewport.ZoomRectangleGesture = new MouseGesture(MouseAction.LeftClick);
                            }
                            else
                            {
                                hvp.HelixViewport.ZoomRectangleGesture = new MouseGesture(MouseAction.RightClick, ModifierKeys.Control | ModifierKeys.Shift);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion

        #region 网格类型的变换


        /// <summary>
        /// Turning any of the five view flags on sets the other four to false through their
        /// setters, which then only update and notify because their new value is false.
        /// </summary>
        private bool inFourView;
        private bool inTopView;
        private bool inPerspectiveView;
        private bool inFrontView;
        private bool inRightView;

        /// <summary>
        /// 四视图
        /// </summary>
        public bool InFourView
        {
            // Turning four-view on fills the shared viewports collection in the order front,
            // perspective, top, right; turning any view flag off changes nothing but the flag.
            get { return inFourView; }
            set
            {
                if (inFourView != value)
                {
                    inFourView = value;
                    if (value)
                    {

                        InTopView = false;
                        InPerspectiveView = false;
                        InFrontView = false;
                        InRightView = false;

                        // The collection is cleared and refilled in place, not replaced, so the
                        // instance passed to each element at creation now holds the new set.
                        viewports.Clear();
                        viewports.Add(frontViewport3D.Viewport);
                        viewports.Add(perspectiveViewport3D.Viewport);
                        viewports.Add(topViewport3D.Viewport);
                        viewports.Add(rightViewport3D.Viewport);

                        ChangedViewType(ViewType.Four);
                    }

                    NotifyPropertyChanged("InFourView");
                }
            }
        }
        /// <summary>
        /// 顶视图
        /// </summary>
        public bool InTopView
        {
            get { return inTopView; }
            set
            {
                if (inTopView != value)
                {
                    inTopView = value;
                    if (value)
                    {

                        InFourView = false;
                        InPerspectiveView = false;
                        InFrontView = false;
                        InRightView = false;

                        viewports.Clear();
                        viewports.Add(topViewport3D.Viewport);

                        ChangedViewType(ViewType.Top);
                    }

                    NotifyPropertyChanged("InTopView");
                }
            }
        }
        //透视图
        public bool InPerspectiveView
        {
            get { return inPerspectiveView; }
            set
            {
                if (inPerspectiveView != value)
                {
                    inPerspectiveView = value;
                    if (value)
                    {
                        InFourView = false;
                        InTopView = false;
                        InFrontView = false;
                        InRightView = false;

                        viewports.Clear();
                        viewports.Add(perspectiveViewport3D.Viewport);

                        ChangedViewType(ViewType.Perspective);
                    }

                    NotifyPropertyChanged("InPerspectiveView");
                }
            }
        }
        /// <summary>
        /// 正视图
        /// </summary>
        public bool InFrontView
        {
            get { return inFrontView; }
            set
            {
                if (inFrontView != value)
                {
                    inFrontView = value;
                    if (value)
                    {

                        InFourView = false;
                        InTopView = false;
                        InPerspectiveView = false;
                        InRightView = false;

                        viewports.Clear();
                        viewports.Add(frontViewport3D.Viewport);

                        ChangedViewType(ViewType.Front);
                    }

                    NotifyPropertyChanged("InFrontView");
                }
            }
        }
        /// <summary>
        /// 右视图
        /// </summary>
        public bool InRightView
        {
            get { return inRightView; }
            set
            {
                if (inRightView != value)
                {
                    inRightView = value;
                    if (value)
                    {

                        InFourView = false;
                        InTopView = false;
                        InPerspectiveView = false;
                        InFrontView = false;

                        viewports.Clear();
                        viewports.Add(rightViewport3D.Viewport);

                        ChangedViewType(ViewType.Right);
                    }

                    NotifyPropertyChanged("InRightView");
                }
            }
        }

        /// <summary>
        /// Every regular element is told of the change before ViewTypeChanged is raised.
        /// </summary>
        private void ChangedViewType(ViewType vt)
        {
            if (meshList != null)
            {
                foreach (MeshElement m in meshList)
                {
                    m.ChangedViewType();
                }
            }

            if (ViewTypeChanged != null)
            {
                ViewTypeChanged(vt);
            }
        }
        #endregion

        #region Property

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this controller as sender and the given name only when
        /// someone has subscribed.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region File Operations

        /// <summary>
        /// File operations pass this controller to Model3DFile; CreateNew, Load and Delete then
        /// switch mesh editing on, which clears selections and raises EditingTypeChanged only if
        /// mesh editing was off.
        /// </summary>
        public void CreateNew(string path)
        {
            Model3DFile.CreateNew(path, this);
            IsEditingMesh = true;
        }

        public void Load(string filename)
        {
            Model3DFile.Load(filename, this);
            IsEditingMesh = true;
        }

        public void Save(string filename)
        {
            Model3DFile.Save(filename, this);
        }

        public void SaveAs(string filename)
        {
            Model3DFile.SaveAs(filename, this);
        }

        #endregion

        #region Import


        /// <summary>
        /// Finds readers by reflection: every type in the assembly that defines Mesh3D and is
        /// assignable to IMeshReader is instantiated through its parameterless constructor. Readers
        /// whose Extension list contains the file's lowercase extension import meshes.
        /// Path.GetExtension keeps the leading dot, so entries must have the form ".ext" in
        /// lowercase. Every matching reader runs, and each mesh goes through AddMesh and gets the
        /// next free index.
        /// </summary>
        public void ImportMeshes(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                return;

            string strExtension = Path.GetExtension(fileName);

            //得到Mesh3D所在的程序集
            Type type = typeof(Mesh3D);
            Assembly assembly = System.Reflection.Assembly.GetAssembly(type);
            Type[] types = assembly.GetTypes();//得到程序集中的所有类  
            if (types != null)
            {
                foreach (Type tempType in types)
                {
                    if (typeof(IMeshReader).IsAssignableFrom(tempType))
                    {
                        object o = Activator.CreateInstance(tempType);
                        IMeshReader reader = o as IMeshReader;
                        string[] extesions = reader.Extension;

                        if (Array.Exists(extesions, delegate(string F) { return F == strExtension.ToLower(); }))
                        {

                            IEnumerable<Mesh3DDomain> meshes = reader.GetMeshes(fileName);

                            if (meshes != null)
                            {
                                foreach (Mesh3DDomain mesh in meshes)
                                {
                                    this.AddMesh(mesh);
                                }
                            }
                        }
                    }
                }
            }
            // Mesh editing is switched on even when no reader matched; a blank file name returns
            // earlier without this.
            IsEditingMesh = true;
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes through Model3DFile and then switches mesh editing on, as Load does.
        /// </summary>
        public void Delete(string filename)
        {
            Model3DFile.Delete(filename);
            IsEditingMesh = true;
        }
        #endregion

    }
}
