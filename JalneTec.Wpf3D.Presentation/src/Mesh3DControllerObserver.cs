using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Domain;
using ObdeVio;

namespace JalneTec.Wpf3D.Presentation
{
    /// <summary>
    /// 视图用的三维控制器：在 Mesh3DController 上加文件命令（向宿主要文件名，完成后通知）、
    /// 动画命令、修改标记，以及给视图事件用的简化调用（对所有网格、不带 ref 结果）
    /// </summary>
    public class Mesh3DControllerObserver : Mesh3DController
    {
        public new event Action<Mesh3DControllerObserver, AnimationQueue<AnimationData>> DataQueueEmptyed;
        public event Action<bool> ZoomingRect;
        public event Action<bool> SnapshotVertexChanged;
        public event Action<bool> AnimationStateChanged;

        public event Func<string> NewFile;
        public event Func<string> LoadFile;
        public event Func<string> SaveFile;
        public event Func<string> SaveAsFile;
        public event Func<string> ImportFile;
        public event Func<string> DeleteFile;
        public event Action<string> NewFileFinished;
        public event Action<string> LoadFileFinished;
        public event Action<string> SaveFileFinished;
        public event Action<string> SaveAsFileFinished;
        public event Action<string> ImportFileFinished;
        public event Action<string> DeleteFileFinished;

        private bool isSnapshotVertex;

        public Mesh3DControllerObserver(IEnumerable<MeshViewport3D> vps)
            : base(vps)
        {
            base.DataQueueEmptyed += q =>
            {
                if (DataQueueEmptyed != null)
                    DataQueueEmptyed(this, q);
            };
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsZoomRect" && ZoomingRect != null)
                    ZoomingRect(IsZoomRect);
                else if (e.PropertyName == "IsInAnimation" && AnimationStateChanged != null)
                    AnimationStateChanged(IsInAnimation);
            };
            // 网格集合或任何网格属性变了都算有未保存的修改
            Meshes.CollectionChanged += (s, e) => IsControllerChanged = true;
            PropertyValueChanged += () => IsControllerChanged = true;

            BeginAnimationCommand = new RelayCommand(() => IsInAnimation = true);
            EndAnimationCommand = new RelayCommand(() => IsInAnimation = false);
            ClearMeshesCommand = new RelayCommand(ClearMeshs);
            NewFileCommand = new RelayCommand(() => FileOperation(NewFile, CreateNew, NewFileFinished));
            LoadFileCommand = new RelayCommand(() => FileOperation(LoadFile, LoadMesh, LoadFileFinished));
            SaveFileCommand = new RelayCommand(() => FileOperation(SaveFile, Save, SaveFileFinished));
            SaveAsFileCommand = new RelayCommand(() => FileOperation(SaveAsFile, SaveAs, SaveAsFileFinished));
            ImportFileCommand = new RelayCommand(() => FileOperation(ImportFile, ImportMeshes, ImportFileFinished));
            DeleteFileCommand = new RelayCommand(() => FileOperation(DeleteFile, Delete, DeleteFileFinished));
            ZoomInCommand = new RelayCommand(() => CameraHandler(CameraHandlerType.ZoomIn));
            ZoomOutCommand = new RelayCommand(() => CameraHandler(CameraHandlerType.ZoomOut));
            ZoomExtentsCommand = new RelayCommand(() => CameraHandler(CameraHandlerType.ZoomExtents));
            ResetCameraCommand = new RelayCommand(() => CameraHandler(CameraHandlerType.ResetCamera));
            PreviousFrameCommand = new RelayCommand(ToPreviousFrame);
            NextFrameCommand = new RelayCommand(ToNextFrame);
        }

        /// <summary>
        /// 比较视图用的共享色谱
        /// </summary>
        public static Brush ColorSchemes
        {
            get { return ColorSchema; }
        }

        public Mesh3DController MeshController
        {
            get { return this; }
        }

        /// <summary>
        /// 自上次载入或保存以来是否有修改
        /// </summary>
        public bool IsControllerChanged { get; set; }

        /// <summary>
        /// 动画或定格回看时模型不接受编辑
        /// </summary>
        public bool IsFreezable
        {
            get { return IsInAnimation || IsFreezingFrame; }
        }

        /// <summary>
        /// 捕捉顶点模式
        /// </summary>
        public bool IsSnapshotVertex
        {
            get { return isSnapshotVertex; }
            set
            {
                if (isSnapshotVertex != value)
                {
                    isSnapshotVertex = value;
                    if (SnapshotVertexChanged != null)
                        SnapshotVertexChanged(value);
                }
            }
        }

        public ICommand BeginAnimationCommand { get; private set; }
        public ICommand EndAnimationCommand { get; private set; }
        public ICommand ClearMeshesCommand { get; private set; }
        public ICommand NewFileCommand { get; private set; }
        public ICommand LoadFileCommand { get; private set; }
        public ICommand SaveFileCommand { get; private set; }
        public ICommand SaveAsFileCommand { get; private set; }
        public ICommand ImportFileCommand { get; private set; }
        public ICommand DeleteFileCommand { get; private set; }
        public ICommand ZoomInCommand { get; private set; }
        public ICommand ZoomOutCommand { get; private set; }
        public ICommand ZoomExtentsCommand { get; private set; }
        public ICommand ResetCameraCommand { get; private set; }
        public ICommand PreviousFrameCommand { get; private set; }
        public ICommand NextFrameCommand { get; private set; }

        /// <summary>
        /// 事件都接好后调用：进入网格编辑，清掉修改标记
        /// </summary>
        public void Initialization()
        {
            IsEditingMesh = true;
            IsControllerChanged = false;
        }

        /// <summary>
        /// 动画结束时回到默认显示：不画等值色、不显示颜色轴
        /// </summary>
        public void ReturnDefaults()
        {
            IsInContour = false;
            IsColorAxisVisible = false;
        }

        public int GetMeshCount()
        {
            return Meshes.Count;
        }

        public void LoadMesh(string fileName)
        {
            Load(fileName);
            IsControllerChanged = false;
        }

        public void SaveMesh(string fileName)
        {
            Save(fileName);
            IsControllerChanged = false;
        }

        /// <summary>
        /// 向宿主要文件名，取消（空）时什么也不做
        /// </summary>
        private void FileOperation(Func<string> ask, Action<string> operation, Action<string> finished)
        {
            string fileName = ask == null ? null : ask();
            if (string.IsNullOrWhiteSpace(fileName))
                return;
            operation(fileName);
            if (finished != null)
                finished(fileName);
        }

        /// <summary>
        /// 有插值公式的顶点：onlyOutputVertexes 为 true 时只取没有测点号的顶点
        /// </summary>
        public List<InterpolationPoint> GetInterpolationExpressions(bool onlyOutputVertexes)
        {
            List<InterpolationPoint> result = new List<InterpolationPoint>();
            foreach (MeshElement mesh in Meshes)
            {
                var vertexes = onlyOutputVertexes ? mesh.OutputVertexes : mesh.Vertexes;
                if (vertexes == null)
                    continue;
                foreach (ObserverVertex3D v in vertexes)
                {
                    Vertex3D vertex = v.Vertex;
                    if (string.IsNullOrWhiteSpace(vertex.ExpressionX) && string.IsNullOrWhiteSpace(vertex.ExpressionY) && string.IsNullOrWhiteSpace(vertex.ExpressionZ))
                        continue;
                    result.Add(new InterpolationPoint
                    {
                        Coord = vertex.CoordinateSystem,
                        NodeId = vertex.Id,
                        NodeIndex = v.NodeIndex == null ? null : v.NodeIndex.NodeIndex,
                        ExpressionX = vertex.ExpressionX,
                        ExpressionY = vertex.ExpressionY,
                        ExpressionZ = vertex.ExpressionZ
                    });
                }
            }
            return result;
        }

        #region 视图事件的简化调用

        public bool JoinLineVertexSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            Line3D line = null;
            return JoinLineVertexSelected(id, vertex1, vertex2, vertex3, ref line);
        }

        public bool HoveredJoinLineVertexSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            Line3D line = null;
            return HoveredJoinLineVertexSelected(id, vertex1, vertex2, vertex3, ref line);
        }

        public bool JoinFaceVertexSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            List<Face3D> faces = null;
            List<Line3D> lines = null;
            return JoinFaceVertexSelected(id, vertex1, vertex2, vertex3, ref faces, ref lines);
        }

        public bool HoveredJoinFaceVertexSelected(string id, int vertex1, int vertex2, int vertex3)
        {
            List<Face3D> faces = null;
            List<Line3D> lines = null;
            return HoveredJoinFaceVertexSelected(id, vertex1, vertex2, vertex3, ref faces, ref lines);
        }

        public new bool UpdateJoinLine(Point3D point3D)
        {
            base.UpdateJoinLine(point3D);
            return true;
        }

        public new bool CancelJoinLine()
        {
            base.CancelJoinLine();
            return true;
        }

        public new bool UpdateJoinFace(Point3D point3D)
        {
            base.UpdateJoinFace(point3D);
            return true;
        }

        public new bool CancelJoinFace()
        {
            base.CancelJoinFace();
            return true;
        }

        public void MeshVertexHoveredCancelled()
        {
            ForEachMesh(MeshVertexHoveredCancelled);
        }

        public void MeshLineHoveredCancelled()
        {
            ForEachMesh(MeshLineHoveredCancelled);
        }

        public void MeshFaceHoveredCancelled()
        {
            ForEachMesh(MeshFaceHoveredCancelled);
        }

        public void CancelSelectedFaces()
        {
            ForEachMesh(CancelSelectedFaces);
        }

        public void CancelSelectedLines()
        {
            ForEachMesh(CancelSelectedLines);
        }

        public void CancelSelectedVertexes()
        {
            ForEachMesh(CancelSelectedVertexes);
        }

        private void ForEachMesh(Action<string> action)
        {
            foreach (var id in Meshes.Select(F => F.Id).ToList())
            {
                action(id);
            }
        }

        #endregion
    }
}
