/*
 * Loads a mesh file into a comparer and animates selected vibration shapes on it in one 3D view,
 * or in two side by side views when comparison is on. Assigning a file collection picks a file,
 * which builds a list of shape models, which picks its first shape, which rebuilds that side's
 * mesh controllers and the remark text. Each controller is registered with the comparer and with a
 * ShapeDataManager that refills its animation queue whenever it runs empty. Source and target
 * sides each keep their own dictionary, view and cached selection, and the same helpers serve
 * both. ViewPanel must be set before IsComparing changes, and LoadParamFilesHandler and
 * SelectedModalFile must be set before shapes are selected, or no controllers are built or their
 * creation throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelviFen;
using DHModel3D;
using JalneTec.Wpf3D.Presentation;
using FenbeVel;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObdeVio;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Controls;
using System.Windows;

namespace MilaRix
{
    /// <summary>
    /// 模态振型管理.
    /// </summary>
    public class ModalShapeManager : NotifyPropertyChanged
    {
        /// <summary>
        /// The only source of shape data: given the selected file's ShapeName it returns the
        /// ModalShape handed to the data manager. While it is null, selecting shapes removes the
        /// old controllers but creates none.
        /// </summary>
        private Func<string, ModalShape> m_LoadParamFilesHandler;
        /// <summary>
        /// 选择变化的事件
        /// </summary>
        public event Action<ModalShapeManager> SelectedSourceParamsChanged;
        /// <summary>
        /// 选择变化的事件
        /// </summary>
        public event Action<ModalShapeManager> SelectedTargetParamsChanged;

        /// <summary>
        /// 构造一个模态振型管理. 
        /// </summary>
        public ModalShapeManager()
        {
            // Each dictionary maps a selected shape to the controller built for it, one dictionary
            // per side, so a rebuild can find and remove every controller it added.
            m_SourceParamDictionary = new Dictionary<ModalSingleShapeModel, Mesh3DControllerObserver>();
            m_TargetParamDictionary = new Dictionary<ModalSingleShapeModel, Mesh3DControllerObserver>();
            m_DataManager = new ShapeDataManager();
            this.Comparer = new MultiViewComparer();
            // An animation start clears the data manager, so controllers begin from fresh data.
            this.Comparer.AnimationBegined += new Action(Comparer_AnimationBegined);
            m_SourceView = new MeshObserverView();
            // The field is already false, so ChangeComparing does not run here; it would need
            // ViewPanel, which is not set yet.
            this.IsComparing = false;
            // InitializeMeshView reads the Comparer's view flags, so the Comparer must be assigned
            // before this call.
            this.InitializeMeshView(m_SourceView);
            this.SaveParamsCommand = new RelayCommand(SaveParamFiles);
            this.DeleteParamsCommand = new RelayCommand(DeleteParamFiles);
        }        
        /// <summary>
        /// 是否处于对比状态.
        /// </summary>
        public bool IsComparing
        {
            get { return m_IsComparing; }
            set
            {
                // ChangeComparing reads ViewPanel.Children, so changing this value before
                // ViewPanel is assigned throws.
                if (m_IsComparing != value)
                {
                    m_IsComparing = value;
                    this.ChangeComparing();
                    OnPropertyChanged("IsComparing");
                }
            }
        }
        /// <summary>
        /// 3D视图的容器Grid.
        /// </summary>
        public Panel ViewPanel
        {
            get { return m_ViewPanel; }
            set
            {
                // There is no equality check: each assignment clears the panel, which also drops a
                // target view added in comparing mode, and puts back only the source view.
                m_ViewPanel = value;
                ChangeViewPanel();
            }
        }
        /// <summary>
        /// 加载振型文件的处理函数.
        /// </summary>
        public Func<string, ModalShape> LoadParamFilesHandler
        {
            get { return m_LoadParamFilesHandler; }
            set { m_LoadParamFilesHandler = value; }
        }
        /// <summary>
        /// 对比类.
        /// </summary>
        public MeshControllerComparer Comparer
        {
            get { return m_Comparer; }
            set
            {
                if (m_Comparer != value)
                {
                    m_Comparer = value;
                    OnPropertyChanged("Comparer");
                }
            }
        }

        /// <summary>
        /// 模态文件集合.
        /// </summary>
        public ObservableCollection<ModelFile> ModalFiles
        {
            get { return m_ModalFiles; }
            set
            {
                // Only replacing the collection triggers a new selection; adding to or removing
                // from the same collection does not.
                if (m_ModalFiles != value)
                {
                    m_ModalFiles = value;
                    this.ChangeModalFiles();
                    OnPropertyChanged("ModalFiles");
                }
            }
        }
        /// <summary>
        /// 源振型文件集合.
        /// </summary>
        public ObservableCollection<ModalShape> SourceParamFiles
        {
            get { return m_SourceParamFiles; }
            set
            {
                if (m_SourceParamFiles != value)
                {
                    m_SourceParamFiles = value;

                    ChangeSourceParamFiles();
                    OnPropertyChanged("SourceParamFiles");
                }
            }
        }
        /// <summary>
        /// 目标振型文件集合.
        /// </summary>
        public ObservableCollection<ModalShape> TargetParamFiles
        {
            get { return m_TargetParamFiles; }
            set
            {
                if (m_TargetParamFiles != value)
                {
                    m_TargetParamFiles = value;
                    // Outside comparing mode this selects nothing; ChangeComparing calls it again
                    // when comparison is turned on.
                    ChangeTargetParamFiles();
                    OnPropertyChanged("TargetParamFiles");
                }
            }
        }
        /// <summary>
        /// 源振型集合.
        /// </summary>
        public ObservableCollection<ModalSingleShapeModel> SourceParams
        {
            get { return m_SourceParams; }
            set
            {
                if (m_SourceParams != value)
                {
                    m_SourceParams = value;
                    // A new list selects its first shape, which rebuilds the source controllers.
                    ChangeSourceParams();
                    OnPropertyChanged("SourceParams");
                }
            }
        }
        /// <summary>
        /// 目标振型集合.
        /// </summary>
        public ObservableCollection<ModalSingleShapeModel> TargetParams
        {
            get { return m_TargetParams; }
            set
            {
                if (m_TargetParams != value)
                {
                    m_TargetParams = value;
                    ChangeTargetParams();
                    OnPropertyChanged("TargetParams");
                }
            }
        }
        /// <summary>
        /// 选中的模态文件.
        /// </summary>
        public ModelFile SelectedModalFile
        {
            get { return m_SelectedModalFile; }
            set
            {
                if (m_SelectedModalFile != value)
                {
                    m_SelectedModalFile = value;

                    // A non-null file is loaded into the comparer; null clears the comparer's
                    // controllers.
                    ChangeModalFile(value);
                    OnPropertyChanged("SelectedModalFile");
                }
            }
        }
        /// <summary>
        /// 选中的源振型文件.
        /// </summary>
        public ModalShape SelectedSourceParamFile
        {
            get { return m_SelectedSourceParamFile; }
            set
            {
                if (m_SelectedSourceParamFile != value)
                {
                    // Emptying the selection here runs while m_SelectedSourceParamFile still holds
                    // the old file. Through the public setter it caches the old selection, removes
                    // every source controller and blanks the remark, before the new file's shapes
                    // are built.
                    SelectedSourceParams = new ObservableCollection<ModalSingleShapeModel>();
                    m_SelectedSourceParamFile = value;

                    ChangeSourceParamFile(value);
                    OnPropertyChanged("SelectedSourceParamFile");
                }
            }
        }
        /// <summary>
        /// 选中的目标振型文件.
        /// </summary>
        public ModalShape SelectedTargetParamFile
        {
            get { return m_SelectedTargetParamFile; }
            set
            {
                if (m_SelectedTargetParamFile != value)
                {
                    // The target side has no such emptying step; its controllers are replaced only
                    // when ChangeTargetParams selects a shape from the new list.
                    m_SelectedTargetParamFile = value;

                    ChangeTargetParamFile(value);
                    OnPropertyChanged("SelectedTargetParamFile");
                }
            }
        }

        /// <summary>
        /// 保存振型文件命令.
        /// </summary>
        public ICommand SaveParamsCommand
        {
            get { return m_SaveParamsCommand; }
            set
            {
                if (m_SaveParamsCommand != value)
                {
                    m_SaveParamsCommand = value;
                    OnPropertyChanged("SaveParamsCommand");
                }
            }
        }
        /// <summary>
        /// 删除振型文件的命令.
        /// </summary>
        public ICommand DeleteParamsCommand
        {
            get { return m_DeleteParamsCommand; }
            set
            {
                if (m_DeleteParamsCommand != value)
                {
                    m_DeleteParamsCommand = value;
                    OnPropertyChanged("DeleteParamsCommand");
                }
            }
        }
        /// <summary>
        /// 表示是否为源振型为参考振型
        /// </summary>
        public bool IsSourceReference 
        {
            get { return m_IsSourceReference;}
            set
            {
                if (m_IsSourceReference != value)
                {
                    // Read only by DeleteParamFiles in comparing mode, to choose whose selection
                    // decides which shape numbers are deleted from both lists.
                    m_IsSourceReference = value;
                    OnPropertyChanged("IsSourceReference");
                }
            }
        }
        /// <summary>
        /// 选中的源振型.
        /// </summary>
        public ObservableCollection<ModalSingleShapeModel> SelectedSourceParams
        {
            get { return m_SelectedSourceParams; }
            set
            {
                if (m_SelectedSourceParams != value)
                {
                    // The previous selection is cached as a list before it is replaced. This path
                    // does not raise SelectedSourceParamsChanged.
                    if (m_SelectedSourceParams != null)
                    {
                        m_CachedSelectedSourceParams = m_SelectedSourceParams.ToList();
                    }
                    m_SelectedSourceParams = value;
                    ChangeSelectedSourceParams();
                    OnPropertyChanged("SelectedSourceParams");
                }
            }
        }
        /// <summary>
        /// 选中的目标振型.
        /// </summary>
        public ObservableCollection<ModalSingleShapeModel> SelectedTargetParams
        {
            get { return m_SelectedTargetParams; }
            set
            {
                if (m_SelectedTargetParams != value)
                {
                    if (m_SelectedTargetParams != null)
                    {
                        m_CachedSelectedTargetParams = m_SelectedTargetParams.ToList();
                    }
                    m_SelectedTargetParams = value;
                    ChangeSelectedTargetParams();
                    OnPropertyChanged("SelectedTargetParams");
                }
            }
        }

        /// <summary>
        /// Used for the default one-shape selection. Unlike the public setter it caches the new
        /// selection after the controllers are rebuilt, raises SelectedSourceParamsChanged, and
        /// reports the change under the public name so bindings refresh.
        /// </summary>
        internal ObservableCollection<ModalSingleShapeModel> InternalSelectedSourceParams
        {
            get { return m_SelectedSourceParams; }
            set
            {
                if (m_SelectedSourceParams != value)
                {
                    m_SelectedSourceParams = value;
                    ChangeSelectedSourceParams();
                    
                    if (m_SelectedSourceParams != null)
                    {
                        m_CachedSelectedSourceParams = m_SelectedSourceParams.ToList();
                    }
                    if (SelectedSourceParamsChanged != null)
                    {
                        SelectedSourceParamsChanged(this);
                    }
                    OnPropertyChanged("SelectedSourceParams");
                }
            }
        }
        /// <summary>
        /// Same as InternalSelectedSourceParams, for the target side and
        /// SelectedTargetParamsChanged.
        /// </summary>
        internal ObservableCollection<ModalSingleShapeModel> InternalSelectedTargetParams
        {
            get { return m_SelectedTargetParams; }
            set
            {
                if (m_SelectedTargetParams != value)
                {
                    m_SelectedTargetParams = value;
                    ChangeSelectedTargetParams();
                    if (m_SelectedTargetParams != null)
                    {
                        m_CachedSelectedTargetParams = m_SelectedTargetParams.ToList();
                    }
                    if (SelectedTargetParamsChanged != null)
                    {
                        SelectedTargetParamsChanged(this);
                    }
                    OnPropertyChanged("SelectedTargetParams");
                }
            }
        }

        private MeshControllerComparer m_Comparer;

        private ObservableCollection<ModelFile> m_ModalFiles;
        private ObservableCollection<ModalShape> m_SourceParamFiles;
        private ObservableCollection<ModalShape> m_TargetParamFiles;
        private ObservableCollection<ModalSingleShapeModel> m_SourceParams;
        private ObservableCollection<ModalSingleShapeModel> m_TargetParams;
        private ModelFile m_SelectedModalFile;
        private ModalShape m_SelectedSourceParamFile;
        private ModalShape m_SelectedTargetParamFile;
        private ObservableCollection<ModalSingleShapeModel> m_SelectedSourceParams;
        private ObservableCollection<ModalSingleShapeModel> m_SelectedTargetParams;

        private void ChangeModalFiles()
        {
            if (ModalFiles != null && ModalFiles.Count > 0)
            {
                var first = ModalFiles[0];
                // The current model's name is matched against DisplayName. For example, with files
                // "A" and "B" and current model "B", "B" is selected; if the name is empty or
                // matches no file, "A" is selected.
                var currentModal = ModelService.ST.ModalModel.GetCurrentModel();
                if (!string.IsNullOrEmpty(currentModal))
                {
                    var f = ModalFiles.FirstOrDefault(r => r.DisplayName == ModelService.ST.ModalModel.GetCurrentModel());
                    if (f != null)
                    {
                        first = f;
                    }
                }
                this.SelectedModalFile = first;
            }
        }

        private void ChangeModalFile(ModelFile file)
        {
            if (this.Comparer != null)
            {
                if (file != null)
                {
                    Comparer.LoadFile(file.Path);
                }
                else
                {
                    Comparer.ClearControllers();
                }
            }
        }

        /// <summary>
        /// Selects the first source file whenever a non-empty collection is assigned; an empty or
        /// null collection leaves the selection as it is.
        /// </summary>
        private void ChangeSourceParamFiles()
        {
            if (SourceParamFiles != null && SourceParamFiles.Count > 0)
            {
                this.SelectedSourceParamFile = SourceParamFiles[0];
            }
        }

        private void ChangeTargetParamFiles()
        {
            if (!this.IsComparing)
            {
                return;
            }
            if (TargetParamFiles != null && TargetParamFiles.Count > 0)
            {
                this.SelectedTargetParamFile = TargetParamFiles[0];
            }
        }

        private void ChangeSourceParamFile(ModalShape file)
        {
            ObservableCollection<ModalSingleShapeModel> modalSingleShapes = null;
            // ChangeParamFile returns its list through the ref argument, and assigning
            // SourceParams starts the next step of the cascade.
            ChangeParamFile(file, ref modalSingleShapes);
            this.SourceParams = modalSingleShapes;
        }

        private void ChangeTargetParamFile(ModalShape file)
        {
            ObservableCollection<ModalSingleShapeModel> modalSingleShapes = null;
            ChangeParamFile(file, ref modalSingleShapes);
            this.TargetParams = modalSingleShapes;
        }

        /// <summary>
        /// Yields null when the file or its shape list is null; SourceParams or TargetParams then
        /// becomes null, and the current shape selection and its controllers stay in place.
        /// </summary>
        private void ChangeParamFile(ModalShape file, ref ObservableCollection<ModalSingleShapeModel> ModalSingleShapeModels)
        {
            if (file != null && file.ModalSingleShapes != null)
            {
                var ms = file.ModalSingleShapes;
                var cc = new ObservableCollection<ModalSingleShapeModel>();
                if (ms != null)
                {
                    foreach (var item in ms)
                    {
                        // Every shape of the file is wrapped with its file, so a list holds one
                        // model per shape in file order.
                        cc.Add(new ModalSingleShapeModel(item, file));
                    }
                }
                ModalSingleShapeModels = cc;
            }
            else
            {
                ModalSingleShapeModels = null;
            }
        }

        private void ChangeSourceParams()
        {
            if (SourceParams == null)
            {
                return;
            }
            // An empty list selects nothing, so the previous selection and its controllers remain.
            if (SourceParams.Count > 0)
            {
                // The default selection is a new one-item collection holding the first shape. It
                // goes through the internal setter, so the change event fires and the cache holds
                // this selection.
                var shapes = new ObservableCollection<ModalSingleShapeModel>();
                shapes.Add(SourceParams[0]);
                this.InternalSelectedSourceParams = shapes;
            }
        }

        private void ChangeTargetParams()
        {
            if (TargetParams == null)
            {
                return;
            }
            if (TargetParams.Count > 0)
            {
                var shapes = new ObservableCollection<ModalSingleShapeModel>();
                shapes.Add(TargetParams[0]);
                this.InternalSelectedTargetParams = shapes;
            }

        }

        private void ChangeSelectedSourceParams()
        {
            // m_SourceView always exists, so the remark is always written on the source side.
            ChangeSelectedParams(m_CachedSelectedSourceParams, SelectedSourceParams, m_SourceParamDictionary, SelectedSourceParamFile, m_SourceView);
        }

        private void ChangeSelectedTargetParams()
        {
            // m_TargetView is null outside comparing mode; ChangeRemark then keeps no text.
            ChangeSelectedParams(m_CachedSelectedTargetParams, SelectedTargetParams, m_TargetParamDictionary, SelectedTargetParamFile, m_TargetView);
        }

        /// <summary>
        /// Rebuilds one side from scratch: every existing controller is removed, one controller is
        /// added per selected shape, and then the remark and the animation data are reset.
        /// </summary>
        private void ChangeSelectedParams(IEnumerable<ModalSingleShapeModel> cachedParams, IEnumerable<ModalSingleShapeModel> selectedParams,
            Dictionary<ModalSingleShapeModel, Mesh3DControllerObserver> paramDictionary, ModalShape selectedParamFile, MeshObserverView view)
        {
            // The selection is copied before the dictionary is emptied, so the loop below works on
            // a fixed list of shapes.
            var psb = new List<ModalSingleShapeModel>();

            if (selectedParams != null)
            {
                foreach (var item in selectedParams)
                {
                    psb.Add(item);
                }
            }

            // The keys are copied first, because RemoveController deletes entries from the
            // dictionary being walked.
            foreach (var item in paramDictionary.Keys.ToList())
            {
                RemoveController(item, paramDictionary);
            }

            foreach (var p in psb)
            {
                if (LoadParamFilesHandler != null)
                {
                    // Each selected shape triggers a lookup of the same ShapeName. Each controller
                    // gets the loaded ModalShape together with its own SingleShape; a null result
                    // skips that shape.
                    var fileInfo = LoadParamFilesHandler(selectedParamFile.ShapeName);
                    if (fileInfo != null)
                    {
                        AddController(p, fileInfo, paramDictionary, view);
                    }
                }
            }

            this.ChangeRemark(view, selectedParams);
            // Clears the data manager, so the rebuilt controllers request fresh animation data.
            ResetAnimation();
        }

        private void ChangeComparing()
        {
            if (IsComparing)
            {
                // A new target view is made each time comparison turns on and set up like the
                // source view.
                m_TargetView = new MeshObserverView();
                this.InitializeMeshView(m_TargetView);

                if (!this.ViewPanel.Children.Contains(m_TargetView))
                {
                    this.ViewPanel.Children.Add(m_TargetView);
                }

                // Selects the first target file now, since ChangeTargetParamFiles did nothing
                // while comparing was off.
                this.ChangeTargetParamFiles();
            }
            else
            {
                // Turning comparison off removes the view and every target controller before the
                // view reference is dropped.
                if (this.ViewPanel.Children.Contains(m_TargetView))
                {
                    this.ViewPanel.Children.Remove(m_TargetView);
                }
                foreach (var item in m_TargetParamDictionary.Keys.ToList())
                {
                    RemoveController(item, m_TargetParamDictionary);
                }
                m_TargetView = null;
                // Clearing the file sets TargetParams to null through ChangeTargetParamFile, and
                // ChangeTargetParams then returns early.
                this.SelectedTargetParamFile = null;
            }
        }

        private void ChangeViewPanel()
        {
            // Clear also removes anything the panel held before, so after this call the panel
            // holds only the source view.
            this.ViewPanel.Children.Clear();
            if (!this.ViewPanel.Children.Contains(m_SourceView))
            {
                this.ViewPanel.Children.Add(m_SourceView);
            }
        }

        private Panel m_ViewPanel;
        /// <summary>
        /// Holds animation data per controller. AddController fills it, Controller_DataQueueEmptyed
        /// reads from it, and animation start or selection change resets it.
        /// </summary>
        private ShapeDataManager m_DataManager;

        private Dictionary<ModalSingleShapeModel, Mesh3DControllerObserver> m_SourceParamDictionary;
        private Dictionary<ModalSingleShapeModel, Mesh3DControllerObserver> m_TargetParamDictionary;

        private MeshObserverView m_SourceView;
        private MeshObserverView m_TargetView;

        /// <summary>
        /// Snapshots of the previous or current selection, written by the selection setters and
        /// passed to ChangeSelectedParams.
        /// </summary>
        private List<ModalSingleShapeModel> m_CachedSelectedSourceParams;
        private List<ModalSingleShapeModel> m_CachedSelectedTargetParams;

        private ICommand m_SaveParamsCommand;
        private ICommand m_DeleteParamsCommand;

        private bool m_IsSourceReference;
        private bool m_IsComparing;

        /// <summary>
        /// 动画开始时清除数据管理器的数据.
        /// </summary>
        private void Comparer_AnimationBegined()
        {
            // ResetAnimation does the same after every controller rebuild.
            m_DataManager.Reset();
        }
        /// <summary>
        /// 添加数据到数据队列里面.
        /// </summary>
        private void Controller_DataQueueEmptyed(Mesh3DControllerObserver controller, AnimationQueue<AnimationData> queue)
        {
            try
            {
                // Runs each time a controller's animation queue empties. The controller's next
                // data comes from the data manager; null means nothing is queued this time.
                var data = m_DataManager.GetData(controller);
                if (data != null)
                {
                    queue.Enqueue(data);
                }
            }
            catch (Exception)
            {
            }
        }

        private void InitializeMeshView(MeshObserverView view)
        {
            // Blue border, RGB 0, 122, 204, one unit thick.
            view.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 122, 204));
            view.BorderThickness = new System.Windows.Thickness(1);
            // These bindings use string paths, so they resolve against the view's DataContext.
            view.SetBinding(MeshObserverView.MaximumProperty, "ColorAxisMax");
            view.SetBinding(MeshObserverView.MinimumProperty, "ColorAxisMin");
            view.SetBinding(MeshObserverView.IsHelmDisplayProperty, "HelmVisible");
            view.SetBinding(MeshObserverView.StepProperty, "ColorAxisStep");
            view.SetBinding(MeshObserverView.ColorSchemeProperty, "ColorScheme");
            view.SetBinding(MeshObserverView.IsDisplayProperty, "IsColorAxisVisible");
            // The first matching Comparer flag wins, in the order four, front, perspective, right;
            // if none is set, the top view is used.
            if (this.Comparer.InFourView)
            {
                view.InFourView();
            }
            else if (Comparer.InFrontView)
            {
                view.InFrontView();
            }
            else if (Comparer.InPerspectiveView)
            {
                view.InPerspectiveView();
            }
            else if (Comparer.InRightView)
            {
                view.InRightView();
            }
            else
            {
                view.InTopView();
            }
        }

        void View_MaxMinChanged(double max, double min)
        {
            // A change of the colour range in a view is pushed to the comparer, which also
            // supplies the starting range for new controllers.
            Comparer.ColorAxisMax = max;
            Comparer.ColorAxisMin = min;
        }

        private void AddController(ModalSingleShapeModel p, ModalShape fileInfo, Dictionary<ModalSingleShapeModel, Mesh3DControllerObserver> dictionary, MeshObserverView view)
        {
            var mesh = CreateMesh3DController(view);
            // The mesh comes from the currently selected modal file, so SelectedModalFile must be
            // non-null here.
            mesh.LoadMesh(this.SelectedModalFile.Path);
            mesh.DataQueueEmptyed += new Action<Mesh3DControllerObserver, AnimationQueue<AnimationData>>(Controller_DataQueueEmptyed);
            // Assigning through the indexer replaces any existing entry for the same shape instead
            // of throwing.
            dictionary[p] = mesh;
            // Registers the controller with the data manager, so its queue can be refilled from
            // this shape and file.
            m_DataManager.Add(mesh, p.SingleShape, fileInfo);
            this.Comparer.AddController(mesh);
        }

        private void RemoveController(ModalSingleShapeModel p, Dictionary<ModalSingleShapeModel, Mesh3DControllerObserver> dictionary)
        {
            // A shape with no controller is ignored, so calling this for every key is harmless.
            if (dictionary.ContainsKey(p))
            {
                var mesh = dictionary[p];
                // A new delegate instance still removes the earlier subscription, because delegate
                // equality compares target and method.
                mesh.DataQueueEmptyed -= new Action<Mesh3DControllerObserver, AnimationQueue<AnimationData>>(Controller_DataQueueEmptyed);
                dictionary.Remove(p);
                m_DataManager.Remove(mesh);
                // Reverses AddController step by step: the handler, the dictionary entry, the data
                // manager entry and the comparer registration are each removed.
                this.Comparer.RemoveController(mesh);
            }
        }

        private Mesh3DControllerObserver CreateMesh3DController(MeshObserverView view)
        {
            var binder = new ViewEventsBinder();
            // Unsubscribing before subscribing keeps exactly one View_MaxMinChanged handler on a
            // view, even when several controllers are created for the same view.
            view.MaxMinChanged -= new Action<double, double>(View_MaxMinChanged);
            binder.SetBinder(view, view.ViewBinder, true);
            var result = binder.GetMesh3DController();
            // A new controller starts with the comparer's current colour range.
            result.ColorAxisMax = Comparer.ColorAxisMax;
            result.ColorAxisMin = Comparer.ColorAxisMin;
            view.MaxMinChanged += new Action<double, double>(View_MaxMinChanged);
            return result;
        }

        private void ResetAnimation()
        {
            // Called after every selection rebuild, so controllers start over with fresh data.
            m_DataManager.Reset();
        }

        private void SaveParamFiles()
        {
            // Saving is refused with a warning while the comparer is animating.
            if (this.Comparer.IsAnimationing)
            {
                DHMsgBox.Show(19533, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }

            // Both files are saved only after the confirmation message returns true; the target
            // file is saved only in comparing mode.
            if (DHMsgBox.Show(19464, DHMsgBoxIcon.Question, null, false, 9))
            {
                SaveParamFile(this.SourceParams, this.SelectedSourceParamFile);
                if (this.IsComparing)
                {
                    SaveParamFile(this.TargetParams, this.SelectedTargetParamFile);
                }
            }
        }

        private void SaveParamFile(IEnumerable<ModalSingleShapeModel> ps, ModalShape file)
        {
            // A null file is skipped. A SaveShape failure shows an error message and is not
            // rethrown, so the target save is still attempted after a failed source save.
            if (file != null)
            {
                try
                {
                    file.SaveShape();
                }
                catch
                {
                    DHMsgBox.Show(19463, DHMsgBoxIcon.Error, null, false, 9);
                }
            }
        }

        /// <summary>
        /// 删除振型文件.
        /// </summary>
        private void DeleteParamFiles()
        {
            // Deleting is refused with a warning while an animation runs.
            if (this.Comparer.IsAnimationing)
            {
                DHMsgBox.Show(19533, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }
            if (!this.IsComparing)
            {
                // Wrapping the result in a new collection changes the reference, so the
                // SourceParams setter runs and selects the first remaining shape.
                this.SourceParams = new ObservableCollection<ModalSingleShapeModel>(DeleteParamFile(this.SelectedSourceParams, this.SourceParams));
            }
            else
            {
                IEnumerable<ModalSingleShapeModel> ps = null;

                // In comparing mode the reference side's selection decides which shape numbers are
                // deleted from both lists.
                if (this.IsSourceReference)
                {
                    ps = this.SelectedSourceParams;
                }
                else
                {
                    ps = this.SelectedTargetParams;
                }

                // Deleted by Model number, so the same numbers go from the source and the target
                // lists even when they belong to different files.
                this.SourceParams = new ObservableCollection<ModalSingleShapeModel>(DeleteParamFile(ps, this.SourceParams));
                if (this.TargetParams != null)
                {
                    this.TargetParams = new ObservableCollection<ModalSingleShapeModel>(DeleteParamFile(ps, this.TargetParams));
                }
            }
        }

        private IEnumerable<ModalSingleShapeModel> DeleteParamFile(IEnumerable<ModalSingleShapeModel> deleteParams, ICollection<ModalSingleShapeModel> sourceParams)
        {
            // Items are handled from the highest Model down. For example, deleting Models 2 and 4
            // from 1 to 5 passes 3 and then 1 to DelShape. Each Model - 1 is taken before any
            // lower entry is removed.
            foreach (var item in deleteParams.OrderByDescending(r => r.Model).ToList())
            {
                // Matched by Model number, not by reference, so a selection from one list can
                // delete entries from the other.
                var match = sourceParams.FirstOrDefault(r => r.Model == item.Model);
                if (match != null)
                {
                    match.Shape.DelShape(item.Model - 1);
                    sourceParams.Remove(match);
                }
            }
            // After removal the survivors are renumbered from 1 in list order; in the example
            // above, Models 1, 3 and 5 become 1, 2 and 3.
            var @params = sourceParams.ToArray();
            for (int i = 0; i < sourceParams.Count; i++)
            {
                @params[i].Model = i + 1;
            }

            // Returns the same collection it changed; callers copy it into a new collection so the
            // setter sees a different reference.
            return sourceParams;
        }

        private void ChangeRemark(MeshObserverView view, IEnumerable<ModalSingleShapeModel> ps)
        {
            var sb = new StringBuilder();
            foreach (var item in ps)
            {
                // One line per shape holding two localized labels with the frequency and the
                // damping ratio in N3 format. With en-US culture, 1234.5 prints as 1,234.500.
                sb.AppendFormat("{0}:{1:N3} {2}:{3:N3} \n",
                    ObdeVio.MultiLanguage.GetText(2752),
                    item.Frequency,
                    ObdeVio.MultiLanguage.GetText(2753),
                    item.DampingRatio);
            }
            // With a null view the text is built and then discarded.
            if (view != null)
            {
                view.Remark = sb.ToString();
                sb = null;
            }
        }

        #region Dispose
        /// <summary>
        /// 释放.
        /// </summary>
        public void Dispose()
        {
            // Only the comparer is disposed here.
            this.Comparer.Dispose();
        }
        #endregion
    }

    
}
