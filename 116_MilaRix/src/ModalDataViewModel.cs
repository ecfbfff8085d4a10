/*
 * Backs a WPF modal-data page: it holds the signal list, axis filters, force types, modal methods,
 * file list and signal tree that the view binds to, and routes commands to DataService,
 * FileService, ModelFileService and ValidateService. Picking a force type writes it into
 * PelviFen.ModelService.ST.ModelParam, rebuilds the signal tree and the method list, and reloads
 * the files; picking a method writes it there too and revalidates. Signal edits set
 * IsDataContentChanged and run Validate, and EnsureDataContentSaved asks to save or revert before
 * the file or force type changes. The Is...Allowed flags must be set before Initialize, because
 * they decide which options are listed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Input;
using FenbeVel;

namespace MilaRix
{
    /// <summary>
    /// 模态数据视图模型子类
    /// </summary>
    public class ModalDataViewModel : ObdeVio.NotifyPropertyChanged
    {
        #region 成员

        ObservableCollection<SignalModel> m_Signals = null; //开放幅面信号集

        ObservableCollection<FilterModel> m_Filters = null; //过滤器信号集     

        ObservableCollection<ForceTypeModel> m_ForceTypes = null; //力锤类型集

        ObservableCollection<ModalMethodModel> m_ModalMethods = null; //模态方法

        ObservableCollection<string> m_Files = null; //文件名称集

        ForceTypeModel m_SelectedForceType = null; //选定的力锤类型

        ModalMethodModel m_SelectedModalMethod = null; //选定的模态方法

        string m_SelectedFile = null; //选中的文件名

        ObservableCollection<TreeNodeModel> m_SignalTree = null; //原始信号树数据集

        ICommand m_InsertSignalsCommand = null; //开关信号集增加子项命令

        ICommand m_RemoveSignalsCommand = null; //开关信号集删除子项命令

        ICommand m_ClearSignalsCommand = null; //开关信号集清空子项命令

        ICommand m_InsertFileCommand = null; //文件集插入文件命令

        ICommand m_RemoveFileCommand = null; //文件集移队菜单命令

        ICommand m_OpenFileCommand = null; //从文件集打开文件命令

        ICommand m_SaveFileCommand = null; //保存模态文件命令

        ICommand m_SaveAsFileCommand = null; //模态文件另存命令

        DataService m_DataService = null; //数据处理服务

        FileService m_FileService = null; //文件处理服务

        ModelFileService m_ModelService = null; //模型文件处理服务

        ValidateService m_ValidateService = null; //数据校验服务

        Func<Algorithm.IProject> m_GetProject = null; //获取工程信息委托

        bool m_IsValidateFailed; //校验是否有误

        string m_ValidateMessage; //校验消息

        bool m_IsDataContentChanged; //数据文档是否已经发生变更

        Action<IEnumerable<Algorithm.Signal>> m_UpdateChart = null; //更新图委托

        SignalModel _SelectModel;                       //选中的信号

        #endregion

        #region 构造

        /// <summary>
        /// 实例化ModalDataViewModel的新实例
        /// </summary>
        public ModalDataViewModel(Func<Algorithm.IProject> getProject) : this(getProject, null) { }

        /// <summary>
        /// 实例化ModalDataViewModel的新实例
        /// </summary>
        public ModalDataViewModel(Func<Algorithm.IProject> getProject, Action<IEnumerable<Algorithm.Signal>> updateChart)
        {
            m_GetProject = getProject;
            m_UpdateChart = updateChart;

            // Only the signal list is created here. Filters, force types, modal methods and the
            // tree stay null until Initialize and the selection changes it sets off.
            Signals = new ObservableCollection<SignalModel>();

            // The data and file services are handed this view model along with the project
            // delegate, so they act on the same instance the view binds to.
            m_DataService = new DataService(this, m_GetProject);
            m_FileService = new FileService(this, m_GetProject);
            m_ModelService = new ModelFileService(m_GetProject);
            m_ValidateService = new ValidateService();

            // Each command wraps a private method of this class; the commands are built once and
            // exposed through read-only properties.
            m_InsertSignalsCommand = new RelayCmd(InsertSignals);
            m_RemoveSignalsCommand = new RelayCmd(RemoveSignals);
            m_ClearSignalsCommand = new RelayCmd(ClearSignals);
            m_InsertFileCommand = new RelayCmd(InsertFile);
            m_RemoveFileCommand = new RelayCmd(RemoveFile);
            m_OpenFileCommand = new RelayCmd(OpenFile);
            m_SaveFileCommand = new RelayCmd(SaveFile);
            m_SaveAsFileCommand = new RelayCmd(SaveAsFile);

            _SelectModel = null;
        }

        #endregion

        #region 命令属性

        /// <summary>
        /// 过滤器信号集增加子项命令
        /// </summary>
        public ICommand InsertSignalsCommand
        {
            get { return m_InsertSignalsCommand; }
        }

        /// <summary>
        /// 过滤器信号集删除子项命令
        /// </summary>
        public ICommand RemoveSignalsCommand
        {
            get { return m_RemoveSignalsCommand; }
        }

        /// <summary>
        /// 过滤器信号集清空子项命令
        /// </summary>
        public ICommand ClearSignalsCommand
        {
            get { return m_ClearSignalsCommand; }
        }

        #endregion

        #region 数据属性

        /// <summary>
        /// 文件集
        /// </summary>
        public ObservableCollection<string> Files
        {
            get { return m_Files; }
            set
            {
                if (m_Files != value)
                {
                    m_Files = value;
                    OnPropertyChanged("Files");
                }
            }
        }

        /// <summary>
        /// 选中的文件名
        /// </summary>
        public string SelectedFile
        {
            get { return m_SelectedFile; }
            set
            {
                if (m_SelectedFile != value)
                {
                    // The save-or-revert prompt runs before the field changes, so it acts on the
                    // file that is being left, not the new one.
                    EnsureDataContentSaved();
                    m_SelectedFile = value;
                    OnPropertyChanged("SelectedFile");
                    // The file service is told only after the new name is stored and announced, so
                    // it sees the new selection; the loaded content is then validated.
                    m_FileService.ChangeSelectedFile();
                    Validate();
                }
            }
        }

        /// <summary>
        /// 文件集插入文件命令
        /// </summary>
        public ICommand InsertFileCommand
        {
            get { return m_InsertFileCommand; }
        }

        /// <summary>
        /// 文件集移队菜单命令
        /// </summary>
        public ICommand RemoveFileCommand
        {
            get { return m_RemoveFileCommand; }
        }

        /// <summary>
        /// 从文件集打开文件命令
        /// </summary>
        public ICommand OpenFileCommand
        {
            get { return m_OpenFileCommand; }
        }

        /// <summary>
        /// 保存模态文件命令
        /// </summary>
        public ICommand SaveFileCommand
        {
            get { return m_SaveFileCommand; }
        }

        /// <summary>
        /// 模态文件另存命令
        /// </summary>
        public ICommand SaveAsFileCommand
        {
            get { return m_SaveAsFileCommand; }
        }



        /// <summary>
        /// 开关信号集
        /// </summary>
        public ObservableCollection<SignalModel> Signals
        {
            get { return m_Signals; }
            set
            {
                if (m_Signals != value)
                {
                    m_Signals = value;
                    OnPropertyChanged("Signals");
                }
            }
        }
        /// <summary>
        /// 选中的信号
        /// </summary>
        public SignalModel SelectModel
        {
            get { return _SelectModel; }
            set
            {
                // There is no equality check here, so assigning the same signal again still reruns
                // the empty-data check and raises the notification.
                _SelectModel = value;
                CheckDataIsEmpty();
                OnPropertyChanged("SelectModel");
            }
        }


        private void CheckDataIsEmpty()
        {
            // With no force type, or with ForceType.NOMEASURE_FORCE, the per-signal empty check is skipped.
            if(SelectedForceType == null ||SelectedForceType.ForceType == PelviFen.ForceType.NOMEASURE_FORCE)
            {
                return;
            }
            if(m_Signals == null || m_Signals.Count == 0)
            {
                return;
            }
            foreach(var item in m_Signals)
            {
                item.CheckDataIsEmpty();
            }
        }

        /// <summary>
        /// 过滤器信号集
        /// </summary>
        public ObservableCollection<FilterModel> Filters
        {
            get { return m_Filters; }
            set
            {
                if (m_Filters != value)
                {
                    m_Filters = value;
                    OnPropertyChanged("Filters");
                }
            }
        }

        /// <summary>
        /// 原始引号树数据集
        /// </summary>
        public ObservableCollection<TreeNodeModel> SignalTree
        {
            get { return m_SignalTree; }
            set
            {
                if (m_SignalTree != value)
                {
                    m_SignalTree = value;
                    OnPropertyChanged("SignalTree");
                }
            }
        }

        /// <summary>
        /// 获取工程
        /// </summary>
        public Algorithm.IProject Project
        {
            get
            {
                if (m_GetProject != null)
                {
                    // The delegate is called on every access, so the current project is fetched
                    // each time rather than cached.
                    return m_GetProject();
                }
                return null;
            }
        }

        /// <summary>
        /// 力锤类型集
        /// </summary>
        public ObservableCollection<ForceTypeModel> ForceTypes
        {
            get { return m_ForceTypes; }
            set
            {
                if (m_ForceTypes != value)
                {
                    m_ForceTypes = value;
                    OnPropertyChanged("ForceTypes");
                }
            }
        }

        /// <summary>
        /// 模态方法
        /// </summary>
        public ObservableCollection<ModalMethodModel> ModalMethods
        {
            get { return m_ModalMethods; }
            set
            {
                if (m_ModalMethods != value)
                {
                    m_ModalMethods = value;
                    OnPropertyChanged("ModalMethods");
                }
            }
        }

        /// <summary>
        /// 选定的力锤类型
        /// </summary>
        public ForceTypeModel SelectedForceType
        {
            get { return m_SelectedForceType; }
            set
            {
                if (m_SelectedForceType != value)
                {
                    m_SelectedForceType = value;
                    OnPropertyChanged("SelectedForceType");
                    // A user pick goes through ChangeForceType, which prompts for unsaved edits,
                    // rebuilds the tree and method list, and clears and reloads the files.
                    ChangeForceType(value.ForceType);
                }
            }
        }

        /// <summary>
        /// 选定的模态方法
        /// </summary>
        public ModalMethodModel SelectedModalMethod
        {
            get { return m_SelectedModalMethod; }
            set
            {
                if (m_SelectedModalMethod != value)
                {
                    m_SelectedModalMethod = value;
                    OnPropertyChanged("SelectedModalMethod");
                    // Unlike the internal setter below, this path marks the document as changed
                    // before validating.
                    ChangeModalMethod(value.Method);
                }
            }
        }

        #endregion

        #region 校验与状态

        /// <summary>
        /// 数据校验状态
        /// </summary>
        public bool IsValidateFailed
        {
            get { return m_IsValidateFailed; }
            private set
            {
                if (m_IsValidateFailed != value)
                {
                    m_IsValidateFailed = value;

                    // The data service gets the inverse flag (true when validation passed) and is
                    // called only when the state actually flips.
                    m_DataService.ChangeValidateState(!value);

                    OnPropertyChanged("IsValidateFailed");
                }
            }
        }

        /// <summary>
        /// 数据校验消息
        /// </summary>
        public string ValidateMessage
        {
            get { return m_ValidateMessage; }
            private set
            {
                if (m_ValidateMessage != value)
                {
                    m_ValidateMessage = value;
                    OnPropertyChanged("ValidateMessage");
                }
            }
        }

        /// <summary>
        /// 数据文档是否已发生变更
        /// </summary>
        public bool IsDataContentChanged
        {
            get { return m_IsDataContentChanged; }
            private set
            {
                if (m_IsDataContentChanged != value)
                {
                    m_IsDataContentChanged = value;
                    OnPropertyChanged("IsDataContentChanged");
                }
            }
        }

        #endregion

        #region 初始化方法

        /// <summary>
        /// 是否允许SIMO
        /// </summary>
        public bool IsSIMOAllowed { get; set; }

        /// <summary>
        /// 是否允许MISO
        /// </summary>
        public bool IsMISOAllowed { get; set; }

        /// <summary>
        /// 是否允许MIMO
        /// </summary>
        public bool IsMIMOAllowed { get; set; }

        /// <summary>
        /// 是否允许有力锤
        /// </summary>
        public bool IsForceTypeAllowed { get; set; }

        /// <summary>
        /// 是否允许无力锤
        /// </summary>
        public bool IsNoForceTypeAllowed { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // Filters must exist before the force types are built, because selecting the initial
            // force type rebuilds the tree from the selected filters.
            InitializeFilters();
            InitializeForceTypes();
        }

        /// <summary>
        /// 加载模型文件
        /// </summary>
        /// <param name="p">容器控件</param>
        public void LoadModelFiles(System.Windows.Controls.Panel p)
        {
            if (p == null)
            {
                throw new ArgumentNullException("Panel p can not be null!");
            }

            // The panel is cleared first, so repeated calls replace its controls instead of
            // appending duplicates.
            p.Children.Clear();

            var modelFiles = m_ModelService.LoadCurrentModelFiles();

            // If the service returns null, the panel stays empty.
            if (modelFiles != null)
            {
                foreach (var file in modelFiles)
                {
                    var control = m_ModelService.CreateModelControl(file);
                    p.Children.Add(control);
                }
            }
        }

        #endregion

        #region 更新方法

        /// <summary>
        /// 更新图
        /// </summary>
        public void UpdateChart()
        {
            if (Signals != null)
            {
                // Only ticked signals are charted; if none is ticked, the callback receives an
                // empty array, and without a callback nothing happens.
                var selectedS = Signals.Where(r => r.IsSelected).ToList();
                var signals = selectedS.Select(r => r.Signal).ToArray();
                if (m_UpdateChart != null)
                {
                    m_UpdateChart(signals);
                }
            }
        }

        #endregion

        #region 保存处理

        /// <summary>
        /// 确保数据文档已保存
        /// </summary>
        public void EnsureDataContentSaved()
        {
            if (IsDataContentChanged)
            {
                // The returned flag chooses between resaving the current file (true) and reverting
                // it (false).
                var isSaveFile = DHMsgBox.Show(19040, DHMsgBoxIcon.Warning, null, false, 9);

                // The changed flag is cleared before either branch runs, so it ends up false
                // whether the user saves or reverts.
                AcceptDataContentChanged();

                if (isSaveFile)
                {
                    m_FileService.ResaveFile();
                }
                else
                {
                    RevertFile();
                }
            }
        }

        /// <summary>
        /// 更改文件名
        /// </summary>
        /// <param name="srcName">源文件名</param>
        /// <param name="targetName">目标文件名</param>
        public void RenameFile(string srcName, string targetName)
        {
            m_FileService.RenameFile(srcName, targetName);
        }

        #endregion

        #region 更改力锤类型和模态方法

        /// <summary>
        /// 获取或设置选定的力锤类型
        /// </summary>
        internal ForceTypeModel InternalSelectedForceType
        {
            get { return m_SelectedForceType; }
            set
            {
                if (m_SelectedForceType != value)
                {
                    m_SelectedForceType = value;
                    OnPropertyChanged("SelectedForceType");
                    // The internal path only updates the model parameter, tree and method list; it
                    // skips the save prompt and the file reload that the public setter triggers.
                    ChangeInternalForceType(value.ForceType);
                }
            }
        }

        /// <summary>
        /// 获取或设置选定的模态方法
        /// </summary>
        internal ModalMethodModel InternalSelectedModalMethod
        {
            get { return m_SelectedModalMethod; }
            set
            {
                if (m_SelectedModalMethod != value)
                {
                    m_SelectedModalMethod = value;
                    OnPropertyChanged("SelectedModalMethod");
                    // A method set here revalidates but does not mark the document as changed,
                    // unlike SelectedModalMethod.
                    ChangeInternalModalMethod(value.Method);
                }
            }
        }

        #endregion

        #region 初始化方法实现

        /// <summary>
        /// 初始化过滤器
        /// </summary>
        void InitializeFilters()
        {
            // Six axis filters are created, and X, Y and Z start ticked, so a fresh tree shows the
            // Cartesian directions only.
            string[] names = { "X", "Y", "Z", "R", "θ", "φ" };

            string[] selectedNames = { "X", "Y", "Z" };

            Filters = new ObservableCollection<FilterModel>();

            foreach (var name in names)
            {
                bool selected = false;
                if (selectedNames.Contains(name))
                {
                    selected = true;
                }
                // Ticking or unticking a filter calls ChangeFilter, which refilters the current
                // tree.
                Filters.Add(new FilterModel(ChangeFilter, name, selected));
            }
        }

        /// <summary>
        /// 初始化力锤类型
        /// </summary>
        void InitializeForceTypes()
        {
            ForceTypes = new ObservableCollection<ForceTypeModel>();


            // Only allowed force types are offered.
            if (IsForceTypeAllowed)
            {
                ForceTypes.Add(new ForceTypeModel(ObdeVio.MultiLanguage.GetText(27613), PelviFen.ForceType.MEASUER_FORCE, false, ChangeSelectedForceType));
            }

            if (IsNoForceTypeAllowed)
            {
                ForceTypes.Add(new ForceTypeModel(ObdeVio.MultiLanguage.GetText(27614), PelviFen.ForceType.NOMEASURE_FORCE, false, ChangeSelectedForceType));
            }

            // If neither type is allowed, the measured-force type is added anyway so the list is
            // never empty.
            if (ForceTypes.Count < 1)
            {
                ForceTypes.Add(new ForceTypeModel(ObdeVio.MultiLanguage.GetText(27613), PelviFen.ForceType.MEASUER_FORCE, false, ChangeSelectedForceType));
            }

            // The type already stored in the model parameter is preferred, so a reopened project
            // keeps its force type; otherwise the first listed type is chosen. Either assignment
            // runs the full ChangeForceType chain.
            var selectedForceType = ForceTypes.FirstOrDefault(r => r.ForceType == PelviFen.ModelService.ST.ModelParam.MeasureForceType);

            if (selectedForceType != null)
            {
                SelectedForceType = selectedForceType;
                return;
            }

            if (ForceTypes.Count > 0)
            {
                SelectedForceType = ForceTypes[0];
            }
        }

        /// <summary>
        /// 初始化模态方法
        /// </summary>
        /// <param name="forceType">选定的力锤类型</param>
        void InitializeModalMethods(PelviFen.ForceType forceType)
        {
            ModalMethods = new ObservableCollection<ModalMethodModel>();

            // Without a force hammer no modal method applies, so the list is left empty and
            // SelectedModalMethod is not touched.
            if (forceType == PelviFen.ForceType.NOMEASURE_FORCE)
            {
                OnPropertyChanged("ModalMethods");
                return;
            }

            // Items are added in the order MISO, MIMO, SIMO, whichever are allowed.
            if (IsMISOAllowed)
            {
                ModalMethods.Add(new ModalMethodModel(ObdeVio.MultiLanguage.GetText(27616), PelviFen.ModalMethod.MISO, false, ChangeSelectedModalMethod));
            }

            if (IsMIMOAllowed)
            {
                ModalMethods.Add(new ModalMethodModel(ObdeVio.MultiLanguage.GetText(27617), PelviFen.ModalMethod.MIMO, false, ChangeSelectedModalMethod));
            }

            if (IsSIMOAllowed)
            {
                ModalMethods.Add(new ModalMethodModel(ObdeVio.MultiLanguage.GetText(27615), PelviFen.ModalMethod.SIMO, false, ChangeSelectedModalMethod));
            }

            // With no method allowed, MISO is added so that measured force still has one choice.
            if (ModalMethods.Count < 1)
            {
                ModalMethods.Add(new ModalMethodModel(ObdeVio.MultiLanguage.GetText(27616), PelviFen.ModalMethod.MISO, false, ChangeSelectedModalMethod));
            }

            OnPropertyChanged("ModalMethods");
        }

        #endregion

        #region 数据处理方法

        /// <summary>
        /// 插入信号
        /// </summary>
        void InsertSignals()
        {
            // Nothing is inserted until a tree exists, because signals are taken from its root.
            if (SignalTreeRoot != null)
            {
                // ChangeSignal and SelectSignal are passed as callbacks, so signal edits mark the
                // document changed and selection changes redraw the chart.
                m_DataService.InsertSignals(SignalTreeRoot, Signals, ChangeSignal, SelectSignal);
                OnPropertyChanged("Signals");
                ChangeDataContent();
            }

        }

        /// <summary>
        /// 删除信号
        /// </summary>
        void RemoveSignals()
        {
            m_DataService.RemoveSignals(Signals);
            OnPropertyChanged("Signals");
            ChangeDataContent();
        }

        /// <summary>
        /// 清除信号
        /// </summary>
        void ClearSignals()
        {
            m_DataService.ClearSignals(Signals);
            OnPropertyChanged("Signals");
            ChangeDataContent();
        }

        /// <summary>
        /// 更改力锤
        /// </summary>
        /// <param name="forceType">力锤类型</param>
        void ChangeSelectedForceType(ForceTypeModel forceType)
        {
            SelectedForceType = forceType;
        }

        /// <summary>
        /// 更改模态方法
        /// </summary>
        /// <param name="modalMethod">模态方法</param>
        void ChangeSelectedModalMethod(ModalMethodModel modalMethod)
        {
            SelectedModalMethod = modalMethod;
            // The tree depends on the method, so it is rebuilt after the setter has written the
            // new method into the model parameter.
            ResetTreeNodeModel();
        }

        /// <summary>
        /// 更改力锤
        /// </summary>
        /// <param name="forceType"></param>
        void ChangeForceType(PelviFen.ForceType forceType)
        {
            // Order matters: unsaved edits are settled first, then the parameter, tree and methods
            // are updated, the selected file is cleared, and the file list is reloaded with no
            // signals loaded.
            EnsureDataContentSaved();
            ChangeInternalForceType(forceType);
            // Clearing through the property also resets the file service's selection, unless no
            // file was selected, in which case the setter does nothing.
            SelectedFile = null;
            m_FileService.GetFiles();
            m_FileService.LoadSignals(null);
        }

        /// <summary>
        /// 更改力锤
        /// </summary>
        /// <param name="forceType">力锤类型</param>
        void ChangeInternalForceType(PelviFen.ForceType forceType)
        {
            // Without a project nothing is stored, and the tree and method list are not rebuilt.
            if (Project == null)
            {
                return;
            }

            // The shared model parameter holds the force type that ResetTreeNodeModel and
            // InitializeForceTypes read back.
            PelviFen.ModelService.ST.ModelParam.MeasureForceType = forceType;
            ResetTreeNodeModel();
            InitializeModalMethods(forceType);
        }

        void ResetTreeNodeModel()
        {
            // The force type is read from the model parameter, not from SelectedForceType, so it
            // reflects the value just stored by ChangeInternalForceType.
            var forceType = PelviFen.ModelService.ST.ModelParam.MeasureForceType;
            // When no method is selected, for example under ForceType.NOMEASURE_FORCE, the tree is built as
            // for MISO.
            PelviFen.ModalMethod method = PelviFen.ModalMethod.MISO;
            if (SelectedModalMethod != null)
            {
                method = SelectedModalMethod.Method;
            }

            var selectedFilters = Filters.Where(r => r.IsSelected);
            List<string> filters = selectedFilters.Select(r => r.TypeName).ToList();
            var treeNodeModel = m_DataService.GetSignalTree(forceType, method, filters);

 
            // Wrapping the root in a new collection gives the SignalTree setter a new reference,
            // so it raises its change notification.
            SignalTree = new ObservableCollection<TreeNodeModel>() { treeNodeModel };
        }

        /// <summary>
        /// 更改模态方法
        /// </summary>
        /// <param name="method">模态方法</param>
        void ChangeModalMethod(PelviFen.ModalMethod method)
        {
            PelviFen.ModelService.ST.ModelParam.Method = method;
            m_DataService.ChangeModalMethod();

            ChangeDataContent();
        }

        void ChangeInternalModalMethod(PelviFen.ModalMethod method)
        {
            PelviFen.ModelService.ST.ModelParam.Method = method;
            m_DataService.ChangeModalMethod();
            Validate();

        }

        /// <summary>
        /// 更改过滤方式
        /// </summary>
        /// <param name="filter">过滤器模型</param>
        void ChangeFilter(FilterModel filter)
        {
            // Without a tree there is nothing to filter; the new filter state is applied the next
            // time the tree is built.
            if (SignalTreeRoot != null)
            {
                List<string> filters;
                var selectedFilters = Filters.Where(r => r.IsSelected);
                filters = selectedFilters.Select(r => r.TypeName).ToList();

                // Without a force hammer no method is selected; the tree is filtered as for MISO,
                // as ResetTreeNodeModel builds it.
                var method = SelectedModalMethod != null ? SelectedModalMethod.Method : PelviFen.ModalMethod.MISO;
                // This filters the existing root instead of rebuilding it from the project as
                // ResetTreeNodeModel does.
                var treeNodeModel = m_DataService.FilterSignalTree(SelectedForceType.ForceType, method, SignalTreeRoot, filters);

                SignalTree = new ObservableCollection<TreeNodeModel>() { treeNodeModel };
            }
        }

        /// <summary>
        /// 更改某个信号
        /// </summary>
        /// <param name="s">开关信号模型</param>
        internal void ChangeSignal(SignalModel s)
        {
            ChangeDataContent();
        }

        /// <summary>
        /// 选择某个信号
        /// </summary>
        /// <param name="s">开关信号模型</param>
        internal void SelectSignal(SignalModel s)
        {
            UpdateChart();
        }

        /// <summary>
        /// 获取信号树根节点
        /// </summary>
        TreeNodeModel SignalTreeRoot
        {
            get
            {
                // The tree collection holds one root, the node built by the data service, and the
                // root is null while no tree exists.
                if (SignalTree != null && SignalTree.Count > 0)
                {
                    return SignalTree[0];
                }
                return null;
            }
        }

        #endregion

        #region 文件处理方法

        /// <summary>
        /// 插入文件
        /// </summary>
        void InsertFile()
        {
            EnsureDataContentSaved();

            string filename = "";
            // The dialog reports the chosen name through the callback; if SaveFile itself returns
            // an empty string, that name is discarded.
            if (WpfUtil.SaveFile("", 0, A =>
            {
                filename = A;
            }
            , 4066
       ) == "")
            {
                filename = "";
            }


            // A cancelled or empty choice leaves the file list unchanged.
            if (!string.IsNullOrEmpty(filename))
            {
                m_FileService.InsertFile(filename);
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        void RemoveFile()
        {
            m_FileService.RemoveFile();
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        void OpenFile()
        {
            EnsureDataContentSaved();
            m_FileService.OpenFile();
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        void SaveFile()
        {
            // The changed flag is cleared only after the file service has saved.
            m_FileService.SaveFile();
            AcceptDataContentChanged();
        }

        /// <summary>
        /// 文件另存
        /// </summary>
        void SaveAsFile()
        {
            m_FileService.SaveAsFile();
        }

        /// <summary>
        /// 文件回滚
        /// </summary>
        void RevertFile()
        {
            m_FileService.RevertFile();
        }

        #endregion

        #region 校验和状态

        /// <summary>
        /// 更改
        /// </summary>
        void ChangeDataContent()
        {
            // Every signal or method edit comes through here, so the document is marked dirty and
            // then revalidated.
            IsDataContentChanged = true;

            Validate();
        }

        /// <summary>
        /// 校验
        /// </summary>
        void Validate()
        {
            // An empty list counts as valid and clears any earlier message and failure state.
            if (Signals.Count < 1)
            {
                ValidateMessage = null;
                IsValidateFailed = false;
                return;
            }

            try
            {
                // Measured force is checked against the selected method; any other force type is
                // checked with no method. If no force type is chosen, or measured force has no
                // method yet, no check runs and the state is reset to valid.
                if (SelectedForceType != null)
                {
                    if (SelectedForceType.ForceType == PelviFen.ForceType.MEASUER_FORCE)
                    {
                        if (SelectedModalMethod != null)
                        {
                            m_ValidateService.Validate(SelectedForceType.ForceType, SelectedModalMethod.Method, Signals);
                        }
                    }
                    else
                    {
                        m_ValidateService.Validate(SelectedForceType.ForceType, null, Signals);
                    }
                }

                // Reaching this line means the validator did not throw, so any earlier failure is
                // cleared.
                ValidateMessage = null;
                IsValidateFailed = false;
            }
            catch (ValidationErrorException ex)
            {
                // Validation errors carry a localized ErrorMessage, which is shown in place of the
                // exception text.
                ValidateMessage = ex.ErrorMessage;
                IsValidateFailed = true;
            }
            catch (Exception ex)
            {
                // Any other exception also fails validation, using its plain message, so a failing
                // validator cannot escape this method.
                ValidateMessage = ex.Message;
                IsValidateFailed = true;
            }
        }

        void AcceptDataContentChanged()
        {
            IsDataContentChanged = false;
        }

        /// <summary>
        /// 设置开关信号的默认选项
        /// </summary>
        internal void SetDefaultSelectedSignal()
        {
            if (m_Signals != null && m_Signals.Count > 0)
            {
                // Only the first signal is ticked; no other signal is unticked here.
                m_Signals[0].IsSelected = true;
            }
            else
            {
                UpdateChart();//传空数组 
            }
        }


        #endregion
    }
}
