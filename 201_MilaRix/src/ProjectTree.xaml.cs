/*
 * Shows the current project and its runs as a two-level checkable tree and keeps the project and
 * run check states consistent, reporting the checked runs to the DataView. SetParam must run
 * first: it binds the project, run parameters and DataView, rebuilds the tree, and restores vessel
 * parameters and checked runs from XML files beside the project file. User check changes reach
 * TreeItemDataPropertyChanged through each node's PropertyChanged event. Code-driven changes go
 * through SetCheck, which detaches that handler so they do not cascade. Dispose and opening
 * another project write the checked runs and parameters back before the tree is cleared.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using Common;
using System.Xml;
using System.Windows.Markup;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace MilaRix
{
    public partial class ProjectTree : UserControl
    {
        #region 私有成员变量
        /// <summary>
        /// Element names read by LoadLayOut and written by SaveLayOut. Changing any of them leaves
        /// existing files unreadable to this code.
        /// </summary>
        private const string XML_ROOT = "root";
        /// <summary>
        /// Both file names are joined to the folder that holds the project file.
        /// </summary>
        private const string VesseleParamFileName = "VesseleParam.xml";
        private const string ProjectTreeFileName = "ProjectTree.xml";

        private const string XML_RUNITEM = "RunItem";
        private const string XML_RunSerial = "RunSerial";

        private IProject m_IProject;
        private ProjectRunParam m_ProjectRunParam;

        private DataView m_DataView;
        /// <summary>
        /// The treeView displays this collection directly, so the tree is rebuilt by clearing and
        /// refilling it rather than replacing it.
        /// </summary>
        private ObservableCollection<TreeItemData> Items;
        #endregion

        public ProjectTree()
        {
            InitializeComponent();
            Items = new ObservableCollection<TreeItemData>();//注意：需要把该变量定义转移到InitializeComponent方法后面，因为Items被绑定了treeView
            this.treeView.ItemsSource = Items;
        }

        /// <summary>
        /// Detaches the button and text-box handlers before rebinding, so calling SetParam again
        /// still leaves one subscription per event. The handlers are reattached only after the tree
        /// and saved layout are loaded.
        /// </summary>
        public void SetParam(IMainController mainController, DataView _DataView)
        {
            RemoveEvent();

            IProject project = mainController.GetIProject();
            m_IProject = project;
            m_ProjectRunParam = mainController.GetProjectRunParam();
            m_DataView = _DataView;

            ChangeCurrentProject();

            AddEvent();
        }

        private void AddEvent()
        {
            this.btnCal.Click += new RoutedEventHandler(btnCal_Click);
            this.btnFind.Click += new RoutedEventHandler(btnFind_Click);

            this.txtAmpValue.LostFocus += new RoutedEventHandler(txtAmpValue_LostFocus);
            this.txtAmpValue.KeyDown += new KeyEventHandler(txtAmpValue_KeyDown);
            this.txtYuValue.LostFocus += new RoutedEventHandler(txtYuValue_LostFocus);
            this.txtYuValue.KeyDown += new KeyEventHandler(txtYuValue_KeyDown);
        }

    
        /// <summary>
        /// Removal works with new delegate instances because delegates for the same method on the
        /// same target compare equal.
        /// </summary>
        private void RemoveEvent()
        {
            this.btnCal.Click -= new RoutedEventHandler(btnCal_Click);
            this.btnFind.Click -= new RoutedEventHandler(btnFind_Click);

            this.txtAmpValue.LostFocus -= new RoutedEventHandler(txtAmpValue_LostFocus);
            this.txtAmpValue.KeyDown -= new KeyEventHandler(txtAmpValue_KeyDown);
            this.txtYuValue.LostFocus -= new RoutedEventHandler(txtYuValue_LostFocus);
            this.txtYuValue.KeyDown -= new KeyEventHandler(txtYuValue_KeyDown);
        }

        /// <summary>
        /// RefreshTree must run before LoadLayOut, because LoadProjectTree checks runs by serial
        /// number in the rebuilt tree. The text boxes are filled afterwards so they show any values
        /// that LoadVesselParam restored.
        /// </summary>
        private void ChangeCurrentProject()
        {
            RefreshTree();
            LoadLayOut();
            txtAmpValue.Text = VesseleParam.Instance.GetMinAmp().ToString();
            txtYuValue.Text = VesseleParam.Instance.GetYuValue().ToString();
        }

        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            m_DataView.Cal();
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            m_DataView.FindYuValue();
        }

        #region 软阀值处理
        /// <summary>
        /// 软阀值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtYuValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = txtYuValue.Text;
            // A non-empty return is treated as an error message and shown.
            string errStr = VesseleParam.Instance.SetYuValue(strValue); 
            if (!string.IsNullOrEmpty(errStr))
            {
                MessageBox.Show(errStr);
            }
        }

        /// <summary>
        /// 软阀值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtYuValue_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the value the same way leaving the box does; the handler does not use
            // sender or e, so nulls are passed.
            if (e.Key == Key.Return)
            {
                txtYuValue_LostFocus(null, null);
            }
        }
        #endregion

        #region 最小幅度处理
        /// <summary>
        /// 最小幅度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtAmpValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = txtAmpValue.Text;
            string errStr = VesseleParam.Instance.SetMinAmp(strValue);
            if (!string.IsNullOrEmpty(errStr))
            {
                MessageBox.Show(errStr);
            }
        }

        /// <summary>
        /// 最小幅度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtAmpValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtAmpValue_LostFocus(null, null);
            }
        }
        #endregion

        /// <summary>
        /// 刷新树列表
        /// </summary>
        private void RefreshTree()
        {
            DisposeTreeItems();

            ProjectInfo projectInfo = m_IProject.GetProjectInfo();

            TreeItemData projectItemData = new TreeItemData();
            projectItemData.m_Tag = projectInfo;
            projectItemData.TreeItemType = TreeItemType.Project;
            projectItemData.Name = projectInfo.strProjectName;
            projectItemData.IsExpand = true;
            // Every node gets the check-change handler, so clicks on either level are seen.
            AddPropertyChangedEvent(projectItemData);
            Items.Add(projectItemData);

            List<RunInfo> ListRunInfo = m_IProject.GetRunInfo();
            if (ListRunInfo == null || ListRunInfo.Count == 0)
            {
                return;
            }

            foreach (RunInfo runInfo in ListRunInfo)
            {
                TreeItemData runItemData = new TreeItemData();
                runItemData.m_Tag = runInfo;
                runItemData.TreeItemType = TreeItemType.Run;
                runItemData.Name = runInfo.Name;
                runItemData.m_Parent = projectItemData;
                AddPropertyChangedEvent(runItemData);
                projectItemData.Items.Add(runItemData);
            }
        }

        private void AddPropertyChangedEvent(TreeItemData itemData)
        {
            if (itemData != null)
            {
                itemData.PropertyChanged += new PropertyChangedEventHandler(TreeItemDataPropertyChanged);
            }
        }

        private void RemovePropertyChangedEvent(TreeItemData itemData)
        {
            if (itemData != null)
            {
                itemData.PropertyChanged -= new PropertyChangedEventHandler(TreeItemDataPropertyChanged);
            }
        }


        /// <summary>
        /// Reacts only to IsCheck. A project change sets all its runs to the same state; a run
        /// change recomputes its parent, which is checked only when every run is. In both cases the
        /// DataView receives the full list of checked runs. The Name, IsExpand and Icon
        /// notifications fall to default and are ignored.
        /// </summary>
        private void TreeItemDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TreeItemData itemData = sender as TreeItemData;
            if (itemData == null)
            {
                return;
            }

            TreeItemType itemType = itemData.TreeItemType;
            switch (e.PropertyName)
            {
                case "IsCheck":
                    {
                        switch (itemType)
                        {
                            case TreeItemType.Project:
                                {
                                    SelectProject(itemData, itemData.IsCheck);
                                }
                                break;
                            case TreeItemType.Run:
                                {
                                    SetProjectNodeSelectStatus(itemData.m_Parent);
                                }
                                break;
                            default:
                                {
                                    // do nothing
                                }
                                break;
                        }
                        // This is the only place the DataView is told about selection changes, so
                        // code paths that use SetCheck do not reach it.
                        m_DataView.ChangeSelectRun(GetSelectRun());
                    }
                    break;
                default:
                    {
                        // do nothing
                    }
                    break;
            }
        }

        /// <summary>
        /// 获取选中的试验
        /// </summary>
        /// <returns></returns>
        private List<RunInfo> GetSelectRun()
        {
            List<TreeItemData> listRunItem = FindAllRunItem();
            List<RunInfo> listRunInfo = new List<RunInfo>();
            foreach (TreeItemData itemData in listRunItem)
            {
                if (itemData.IsCheck == true)
                {
                    listRunInfo.Add((RunInfo)itemData.m_Tag);
                }
            }

            return listRunInfo;
        }

        /// <summary>
        /// 找到数据中所有试验
        /// </summary>
        /// <returns></returns>
        private List<TreeItemData> FindAllRunItem()
        {
            List<TreeItemData> lstRunItem = new List<TreeItemData>();
            foreach (TreeItemData itemData in Items)
            {
                FindItems(itemData, TreeItemType.Run, ref lstRunItem);
            }

            return lstRunItem;
        }

        /// <summary>
        /// Setting IsCheck raises PropertyChanged. Detaching this control's handler first keeps
        /// TreeItemDataPropertyChanged from reacting, so cascades between a project and its runs do
        /// not recurse or notify the DataView again. Bindings still see the change because only
        /// this one handler is removed.
        /// </summary>
        private void SetCheck(TreeItemData item, bool isCheck)
        {
            RemovePropertyChangedEvent(item);
            item.IsCheck = isCheck;
            AddPropertyChangedEvent(item);
        }

        private void ResetAllItemStatus(bool isCheck)
        {
            foreach (TreeItemData item in Items)
            {
                ResetStatus(item, isCheck);
            }
        }

        /// <summary>
        /// Recursively applies one check state to a node and all its descendants without triggering
        /// the handler.
        /// </summary>
        private void ResetStatus(TreeItemData itemData, bool isCheck)
        {
            SetCheck(itemData, isCheck);

            foreach (TreeItemData item in itemData.Items)
            {
                ResetStatus(item, isCheck);
            }
        }

        /// <summary>
        /// Restores checked runs from saved serial numbers; a null or empty list leaves the current
        /// state untouched. Otherwise every node is unchecked, each serial checks the first run
        /// carrying it, unknown serials are skipped, and each project node is then recomputed from
        /// its runs.
        /// </summary>
        private void SetSelect(List<string> lstRunSerial)
        {
            if (lstRunSerial == null || lstRunSerial.Count == 0)
            {
                return;
            }

            ResetAllItemStatus(false);

            List<TreeItemData> lstRunItem = FindAllRunItem();
            foreach (string strRunSerial in lstRunSerial)
            {
                foreach (TreeItemData itemData in lstRunItem)
                {
                    RunInfo runInfo = (RunInfo)itemData.m_Tag;
                    if (runInfo.RunSerialNumber == strRunSerial)
                    {
                        SetCheck(itemData, true);
                        // Only the first matching run is checked, so a serial listed twice just
                        // checks the same run again.
                        break;
                    }
                }
            }

            List<TreeItemData> lstProjectItem = FindAllProjectItem();
            foreach (TreeItemData projectItem in lstProjectItem)
            {
                SetProjectNodeSelectStatus(projectItem);
            }
        }

        /// <summary>
        /// Depth-first, pre-order collection of every node of the given type, including itemData
        /// itself. Results are appended to the caller's list.
        /// </summary>
        private void FindItems(TreeItemData itemData, TreeItemType treeItemType, ref List<TreeItemData> lstRunItem)
        {
            if (itemData.TreeItemType == treeItemType)
            {
                lstRunItem.Add(itemData);
            }
            foreach (TreeItemData item in itemData.Items)
            {
                FindItems(item, treeItemType, ref lstRunItem);
            }
        }

        private List<TreeItemData> FindAllProjectItem()
        {
            List<TreeItemData> lstRunItem = new List<TreeItemData>();
            foreach (TreeItemData itemData in Items)
            {
                FindItems(itemData, TreeItemType.Project, ref lstRunItem);
            }

            return lstRunItem;
        }

        /// <summary>
        /// Gives every direct child run the project's state. A project with no runs is left as it
        /// is.
        /// </summary>
        private void SelectProject(TreeItemData projectItem, bool isSelect)
        {
            if (projectItem == null)
            {
                return;
            }

            ObservableCollection<TreeItemData> listRunItem = projectItem.Items;
            if (listRunItem == null || listRunItem.Count == 0)
            {
                return;
            }

            foreach (TreeItemData runItem in listRunItem)
            {
                SetCheck(runItem, isSelect);
            }
        }

        /// <summary>
        /// The project is checked only if every run is. For runs [true, false, true], the loop
        /// stops at the second run and the project becomes unchecked. A project with no runs keeps
        /// its current state.
        /// </summary>
        private void SetProjectNodeSelectStatus(TreeItemData projectItem)
        {
            if (projectItem == null)
            {
                return;
            }

            ObservableCollection<TreeItemData> listRunItem = projectItem.Items;
            if (listRunItem != null && listRunItem.Count > 0)
            {
                bool isAllSelected = true;
                for (int i = 0; i < listRunItem.Count; i++)
                {
                    if (listRunItem[i].IsCheck == false)
                    {
                        isAllSelected = false;
                        break;
                    }
                }
                SetCheck(projectItem, isAllSelected);
            }
        }

        /// <summary>
        /// Opens the project context popup at the mouse pointer only when the right-clicked header
        /// is bound to a project node; run nodes get no menu.
        /// </summary>
        private void PART_Header_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            TreeItemData itemData = fe.DataContext as TreeItemData;
            if (itemData == null)
            {
                return;
            }

            if (itemData.TreeItemType == TreeItemType.Project)
            {
                this.PopProject.IsOpen = true;
                this.PopProject.PlacementTarget = fe;
                this.PopProject.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            }
        }

        private void ItemsProject_MouseLeave(object sender, MouseEventArgs e)
        {
            PopProject.IsOpen = false;
        }

        /// <summary>
        /// After a Yes confirmation, shows a file picker that starts in the project-creation
        /// folder, or on the desktop if that folder is unset or missing. Both layouts are saved
        /// before OpenProject, so the outgoing project's checked runs and parameters go to its own
        /// folder. The tree and view are rebuilt only when OpenProject returns true.
        /// </summary>
        private void ItemsProject_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem menuItem = e.OriginalSource as System.Windows.Controls.MenuItem;

            if (menuItem == this.openProjectMenuItem)
            {
                if (MessageBox.Show(ObdeVio.MultiLanguage.GetText(33455), ObdeVio.MultiLanguage.GetText(33456), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    string dirPath = m_ProjectRunParam.CreateProjectDir;
                    if (string.IsNullOrEmpty(dirPath) || !Directory.Exists(dirPath))
                    {
                        dirPath = ObdeVio.ValteRio.DesktopDirectory;
                    }
                    FenbeVel.WpfUtil.OpenFile(1009, dirPath, delegate(string fileName)
                    {
                       SaveLayOut();
                       m_DataView.SaveLayOut();
                       if (m_IProject.OpenProject(fileName) == true)
                       {
                           ChangeCurrentProject();
                           m_DataView.ChangeCurrentProject();
                       }
                    }, 1101
                    );
                }
            }
        }

        private void ImageMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image image = sender as Image;
            if (image == null || (image.DataContext is TreeItemData) == false)
            {
                return;
            }
            TreeItemData itemData = image.DataContext as TreeItemData;
            // Toggling IsCheck fires PropertyChanged, so the normal cascade and DataView update
            // follow.
            itemData.IsCheck = !itemData.IsCheck;
        }

        /// <summary>
        /// Clicking the text toggles run nodes only; a project node is toggled through its icon.
        /// </summary>
        private void TextBlockMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock == null || (textBlock.DataContext is TreeItemData) == false)
            {
                return;
            }
            TreeItemData itemData = textBlock.DataContext as TreeItemData;
            if (itemData.TreeItemType == TreeItemType.Project)
            {
                return;
            }
            itemData.IsCheck = !itemData.IsCheck;
        }

        #region 切换项目需要处理的函数
        /// <summary>
        /// Saves before clearing, because SaveProjectTree reads the checked runs from the current
        /// nodes.
        /// </summary>
        public void Dispose()
        {
            SaveLayOut();

            DisposeTreeItems();

            RemoveEvent();
        }
        
        /// <summary>
        /// Detaches the handler from every node recursively, then empties the root collection. The
        /// child collections themselves are not cleared.
        /// </summary>
        private void DisposeTreeItems()
        {
            for (int i = 0; i < Items.Count; ++i)
            {
                TreeItemData parentItem = Items[i];
                DisposeItem(parentItem);
            }
            Items.Clear();
        }

        private void DisposeItem(TreeItemData parentItem)
        {
            RemovePropertyChangedEvent(parentItem);
            for (int i = 0; i < parentItem.Items.Count; i++)
            {
                DisposeItem(parentItem.Items[i]);
            }
        }

        /// <summary>
        /// Writes nothing when the project file or its folder does not exist. Otherwise both XML
        /// files are written next to the project file.
        /// </summary>
        private void SaveLayOut()
        {
            ProjectInfo projectInfo = m_IProject.GetProjectInfo();
            string projectPath = projectInfo.strProjectPath;
            if (!File.Exists(projectPath))
            {
                return;
            }
            string projectDirectory = Path.GetDirectoryName(projectPath);
            if (!Directory.Exists(projectDirectory))
            {
                return;
            }

            SaveVesseleParam(projectDirectory);

            SaveProjectTree(projectDirectory);
        }

        /// <summary>
        /// Deletes and rewrites VesseleParam.xml as a root element holding one VesseleParam
        /// element, which VesseleParam.Instance fills.
        /// </summary>
        private void SaveVesseleParam(string projectDirectory)
        {
            string filePath = Path.Combine(projectDirectory, VesseleParamFileName);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            XmlElement xmlRootNode;
            XmlDocument xmlDoc = ObdeVio.Utility.NewXmlDoc(XML_ROOT, out xmlRootNode);
            XmlElement xmlNode = xmlDoc.CreateElement("VesseleParam");
            VesseleParam.Instance.SaveLayOut(xmlNode);

            xmlRootNode.AppendChild(xmlNode);

            xmlDoc.Save(filePath);
        }

        /// <summary>
        /// Rewrites ProjectTree.xml with one RunItem per checked run, each holding its RunSerial.
        /// When no run is checked, the root is empty, and loading it later changes no selection.
        /// </summary>
        private void SaveProjectTree(string projectDirectory)
        {
            string filePath = Path.Combine(projectDirectory, ProjectTreeFileName);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            XmlElement xmlRootNode;
            XmlDocument xmlDoc = ObdeVio.Utility.NewXmlDoc(XML_ROOT, out xmlRootNode);

            List<RunInfo> lstRunInfo = GetSelectRun();
            foreach (RunInfo runInfo in lstRunInfo)
            {
                XmlElement xmlNode = xmlDoc.CreateElement(XML_RUNITEM);
                ObdeVio.ExtFun.AddChild(xmlNode, XML_RunSerial, runInfo.RunSerialNumber);

                xmlRootNode.AppendChild(xmlNode);
            }

            xmlDoc.Save(filePath);
        }

        /// <summary>
        /// Loads from the same folder that SaveLayOut writes to, under the same file-existence
        /// conditions.
        /// </summary>
        private void LoadLayOut()
        {
            ProjectInfo projectInfo = m_IProject.GetProjectInfo();
            string projectPath = projectInfo.strProjectPath;
            if (!File.Exists(projectPath))
            {
                return;
            }
            string projectDirectory = Path.GetDirectoryName(projectPath);
            if (!Directory.Exists(projectDirectory))
            {
                return;
            }

            LoadVesselParam(projectDirectory);

            LoadProjectTree(projectDirectory);
        }


        /// <summary>
        /// When no root node is found, VesseleParam.Instance keeps the values it already holds.
        /// </summary>
        private void LoadVesselParam(string projectDirectory)
        {
            string filePath = Path.Combine(projectDirectory, VesseleParamFileName);
            XmlNode rootNode = ObdeVio.Utility.GetXmlNode(filePath, XML_ROOT);
            if (rootNode == null)
            {
                return;
            }

            XmlNode xmlNode = rootNode.SelectSingleNode("VesseleParam");
            if (xmlNode != null)
            {
                VesseleParam.Instance.LoadLayOut(xmlNode);
            }
        }

        /// <summary>
        /// Collects the non-empty RunSerial values from each RunItem and applies them through
        /// SetSelect; entries without a serial are skipped.
        /// </summary>
        private void LoadProjectTree(string projectDirectory)
        {
            string filePath = Path.Combine(projectDirectory, ProjectTreeFileName);
            XmlNode rootNode = ObdeVio.Utility.GetXmlNode(filePath, XML_ROOT);
            if (rootNode == null)
            {
                return;
            }

            XmlNodeList lstRunItemNode = rootNode.SelectNodes(XML_RUNITEM);
            if (lstRunItemNode != null && lstRunItemNode.Count > 0)
            {
                List<string> lstRunSerial = new List<string>();
                for (int i = 0; i < lstRunItemNode.Count; ++i)
                {
                    XmlNode XmlNode = lstRunItemNode[i];
                    string strRunSerialNumber = "";
                    ObdeVio.ExtFun.GetValue(XmlNode, XML_RunSerial, ref strRunSerialNumber);
                    if (!string.IsNullOrEmpty(strRunSerialNumber))
                    {
                        lstRunSerial.Add(strRunSerialNumber);
                    }
                }
                SetSelect(lstRunSerial);
            }
        }
        #endregion
    }

    /// <summary>
    /// Bindable tree node: a project node holds runs in Items, and a run node has no children. Each
    /// property setter raises PropertyChanged for the tree's bindings and for ProjectTree's check
    /// handler.
    /// </summary>
    public class TreeItemData : INotifyPropertyChanged
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        private bool _IsCheck;
        public bool IsCheck
        {
            get { return _IsCheck; }
            // Also raises Icon, because the icon depends on _IsCheck. Notifications fire even when
            // the value does not change.
            set
            {
                _IsCheck = value;
                OnPropertyChanged("IsCheck");
                OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Set only on run nodes; project nodes leave it null.
        /// </summary>
        public TreeItemData m_Parent;
        /// <summary>
        /// Holds the ProjectInfo for a project node or the RunInfo for a run node; the run-handling
        /// code casts it to RunInfo.
        /// </summary>
        public object m_Tag;

        private bool _IsExpand;
        public bool IsExpand
        {
            get { return _IsExpand; }
            set
            {
                _IsExpand = value;
                OnPropertyChanged("IsExpand");
            }
        }

        private const string TestCheckImg = "TestCheckImg.png";
        private const string TestUnCheckImg = "TestUnCheckImg.png";
        private const string ProjectAllCheckImg = "ProjectAllCheckImg.png";
        private const string ProjectNotAllCheckImg = "ProjectNotAllCheckImg.png";
        private const string RootName = "/VesselDataModule;component/Source/Images/";
        /// <summary>
        /// Resource path to an image in the VesselDataModule assembly, chosen by node type and
        /// check state. Any other node type gets an empty string.
        /// </summary>
        public string Icon
        {
            get
            {
                string icon = "";
                switch (this.TreeItemType)
                {
                    case TreeItemType.Project:
                        {
                            if (_IsCheck)
                            {
                                icon = RootName + ProjectAllCheckImg;
                            }
                            else
                            {
                                icon = RootName + ProjectNotAllCheckImg;
                            }
                        }
                        break;
                    case TreeItemType.Run:
                        {
                            if (_IsCheck)
                            {
                                icon = RootName + TestCheckImg;
                            }
                            else
                            {
                                icon = RootName + TestUnCheckImg;
                            }
                        }
                        break;
                }

                return icon;
            }
        }

        public TreeItemType TreeItemType { get; set; }

        public ObservableCollection<TreeItemData> Items { get; set; }
        #region 数据绑定语句
        public TreeItemData()
        {
            Items = new ObservableCollection<TreeItemData>();
        }
        #endregion



        #region INotifyPropertyChanged Members
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
