/*
 * A user control that shows the current project as a checkable tree, with the project node on top
 * and its runs below. It keeps the project node's check state in line with its runs and sends the
 * checked runs to DataView after each user change. It also stores the Yu value and the checked run
 * serials in two XML files in the project's directory, and restores them when a project is loaded.
 * SetParam must be called before use, because it supplies the project, run parameters and DataView
 * that the other methods rely on.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Algorithm;
using System.Xml;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;

namespace MilaRix
{
    /// <summary>
    /// ProjectTree.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectTree : UserControl
    {
        const string XML_ROOT = "root";
        const string VesseleParamFileName = "VesseleParam.xml";
        const string ProjectTreeFileName = "ProjectTree.xml";
        const string XML_RUNITEM = "RunItem";
        const string XML_RunSerial = "RunSerial";
        private IProject m_IProject;
        /// <summary>
        /// Root collection bound to the TreeView. Each node's own Items holds its children.
        /// </summary>
        ObservableCollection<TreeItemData> Items;
        private ProjectRunParam m_ProjectRunParam;
        private DataView m_DataView;

        public ProjectTree()
        {
            InitializeComponent();
            Items = new ObservableCollection<TreeItemData>();
            treeView.ItemsSource = Items;
        }

        /// <summary>
        /// Handlers are removed before they are added, so calling SetParam again does not attach
        /// them twice.
        /// </summary>
        public void SetParam(Common.IMainController mainController,DataView _DataView)
        {
            RemoveEvent();
            var iproject = mainController.GetIProject();
            m_IProject = iproject;
            m_ProjectRunParam = mainController.GetProjectRunParam();
            m_DataView = _DataView;
            ChangeCurrentProject();
            AddEvent();
        }

        private void AddEvent()
        {
            btnCal.Click += btnCal_Click;
            btnFind.Click += btnFind_Click;
            txtYuValue.LostFocus += txtYuValue_LostFocus;
            txtYuValue.KeyDown += txtYuValue_KeyDown;
        }

        private void RemoveEvent()
        {
            btnCal.Click -= btnCal_Click;
            btnFind.Click -= btnFind_Click;
            txtYuValue.LostFocus -= txtYuValue_LostFocus;
            txtYuValue.KeyDown -= txtYuValue_KeyDown;
        }

        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            m_DataView.Cal();
        }

        /// <summary>
        /// The tree is rebuilt before the layout is loaded, because restoring the selection looks
        /// up run nodes in the tree. The text box is filled afterwards, so it shows the Yu value
        /// read from the project's file.
        /// </summary>
        private void ChangeCurrentProject()
        {
            RefreshTree();
            LoadLayOut();
            txtYuValue.Text = StressComParam.Instance.GetYuValue().ToString();
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            m_DataView.FindYuValue();
        }

        private void txtYuValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string strYuValue = txtYuValue.Text;
            // SetYuValue returns an empty string on success. Otherwise it returns a message, which
            // is shown, and the stored value is left unchanged.
            string setMessage = StressComParam.Instance.SetYuValue(strYuValue);
            if (!string.IsNullOrEmpty(setMessage))
            {
                MessageBox.Show(setMessage);
            }
        }

        private void txtYuValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Pressing Enter commits the text the same way as leaving the box. The null arguments
            // are not read by that handler.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtYuValue_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Builds one project node with a child node for each run. Each child's m_Parent points
        /// back to the project node, which SetProjectNodeSelectStatus uses. A project without runs
        /// gets only the root node.
        /// </summary>
        private void RefreshTree()
        {
            DisposeTreeItems();
            ProjectInfo projectInfo = m_IProject.GetProjectInfo();
            TreeItemData root = new TreeItemData();
            root.m_Tag = projectInfo;
            root.TreeItemType = TreeItemType.Project;
            root.Name = projectInfo.strProjectName;
            root.IsExpand = true;
            AddPropertyChangedEvent(root);
            Items.Add(root);
            List<RunInfo> lstRun = m_IProject.GetRunInfo();
            if (lstRun == null || lstRun.Count == 0)
            {
                return;
            }
            TreeItemData itemData;
            foreach (RunInfo runInfo in lstRun)
            {
                itemData = new TreeItemData();
                itemData.m_Tag = runInfo;
                itemData.TreeItemType = TreeItemType.Run;
                itemData.Name = runInfo.Name;
                itemData.m_Parent = root;
                AddPropertyChangedEvent(itemData);
                root.Items.Add(itemData);
            }
        }

        private void AddPropertyChangedEvent(TreeItemData itemData)
        {
            if (itemData != null)
            {
                itemData.PropertyChanged += TreeItemDataPropertyChanged;
            }
        }

        private void RemovePropertyChangedEvent(TreeItemData itemData)
        {
            if (itemData != null)
            {
                itemData.PropertyChanged -= TreeItemDataPropertyChanged;
            }
        }

        /// <summary>
        /// Only IsCheck changes are handled. Checking or unchecking the project node applies the
        /// same state to every run. Toggling a run recomputes its project node. Example: with three
        /// runs and two checked, the project node is unchecked; checking the third run checks it.
        /// In either case, the full list of checked runs is then sent to DataView.
        /// </summary>
        private void TreeItemDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            TreeItemData _TreeItemData = sender as TreeItemData;
            if (_TreeItemData == null)
            {
                return;
            }
            TreeItemType treeItemType = _TreeItemData.TreeItemType;
            switch (e.PropertyName)
            {
                case "IsCheck":
                    if (treeItemType == TreeItemType.Project)
                    {//只处理项目节点
                        //设置项目的子节点状态
                        SelectProject(_TreeItemData, _TreeItemData.IsCheck);
                    }
                    else if (treeItemType == TreeItemType.Run)
                    {
                        SetProjectNodeSelectStatus(_TreeItemData.m_Parent);
                    }
                    m_DataView.ChangeSelectRun(GetSelectRun());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The list follows the tree's order of runs. Each run node's m_Tag holds its RunInfo,
        /// which is set in RefreshTree.
        /// </summary>
        private List<RunInfo> GetSelectRun()
        {
            List<TreeItemData> lstRunItem = FindAllRunItem();
            List<RunInfo> lstSelectRun = new List<RunInfo>();
            foreach (TreeItemData treeItemData in lstRunItem)
            {
                if (treeItemData.IsCheck)
                {
                    lstSelectRun.Add((RunInfo)(treeItemData.m_Tag));
                }
            }
            return lstSelectRun;
        }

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
        /// The handler is detached while IsCheck is set, so a change made from code does not
        /// re-enter TreeItemDataPropertyChanged. That avoids cascades, such as a parent update
        /// triggering child updates again.
        /// </summary>
        private void SetCheck(TreeItemData item, bool isCheck)
        {
            RemovePropertyChangedEvent(item);
            item.IsCheck = isCheck;
            AddPropertyChangedEvent(item);
        }

        private void ResetAllItemStatus(bool isCheck)
        {
            foreach (TreeItemData itemData in Items)
            {
                ResetStatus(itemData, isCheck);
            }
        }

        /// <summary>
        /// 重置节点的状态
        /// </summary>
        /// <remarks>注意去除事件</remarks>
        /// <param name="itemData"></param>
        /// <param name="isCheck"></param>
        private void ResetStatus(TreeItemData itemData, bool isCheck)
        {
            SetCheck(itemData, isCheck);
            foreach (TreeItemData child in itemData.Items)
            {
                ResetStatus(child, isCheck);
            }
        }

        /// <summary>
        /// Restores checks from saved run serials. A null or empty list leaves the tree as it is.
        /// Otherwise all nodes are unchecked, matching runs are checked, and serials with no
        /// matching run are ignored. Because every change goes through SetCheck, DataView is not
        /// notified here.
        /// </summary>
        private void SetSelect(List<string> lstRunSerial)
        {
            if (lstRunSerial == null || lstRunSerial.Count == 0)
            {
                return;
            }
            //重置树状态
            ResetAllItemStatus(false);
            //设置编号对应的Item
            List<TreeItemData> lstRunItem = FindAllRunItem();
            RunInfo runInfo;
            foreach (string strRunSerial in lstRunSerial)
            {
                foreach (var _TreeItemData in lstRunItem)
                {
                    runInfo = (RunInfo)(_TreeItemData.m_Tag);
                    if (runInfo.RunSerialNumber == strRunSerial)
                    {
                        SetCheck(_TreeItemData, true);
                        break;
                    }
                }
            }
            //对项目节点再次进行设置
            List<TreeItemData> lstProjectItem = FindAllProjectItem();
            foreach (TreeItemData projectItem in lstProjectItem)
            {
                SetProjectNodeSelectStatus(projectItem);
            }
        }

        /// <summary>
        /// Depth-first, parent before children: every node of the given type in the subtree is
        /// appended to the list.
        /// </summary>
        private void FindItems(TreeItemData itemData, TreeItemType treeItemType, ref List<TreeItemData> lstRunItem)
        {
            if (itemData.TreeItemType == treeItemType)
            {
                lstRunItem.Add(itemData);
            }
            foreach (TreeItemData child in itemData.Items)
            {
                FindItems(child, treeItemType, ref lstRunItem);
            }
        }

        private List<TreeItemData> FindAllProjectItem()
        {
            List<TreeItemData> lstProjectItem = new List<TreeItemData>();
            foreach (TreeItemData itemData in Items)
            {
                FindItems(itemData, TreeItemType.Project, ref lstProjectItem);
            }
            return lstProjectItem;
        }

        /// <summary>
        /// Children are set through SetCheck, so their change events do not fire back and recompute
        /// this project node in the middle of the loop.
        /// </summary>
        private void SelectProject(TreeItemData projectItem, bool isSelect)
        {
            if (projectItem == null)
            {
                return;
            }
            var items = projectItem.Items;
            if (items == null || items.Count == 0)
            {
                return;
            }
            foreach (var item in items)
            {
                SetCheck(item, isSelect);
            }
        }

        /// <summary>
        /// The project node is checked only when all of its runs are checked; one unchecked run
        /// clears it. A project node with no runs keeps its current state.
        /// </summary>
        private void SetProjectNodeSelectStatus(TreeItemData projectItem)
        {
            if (projectItem == null)
            {
                return;
            }
            var items = projectItem.Items;
            if (items != null && items.Count > 0)
            {
                bool isSelect = true;
                for (int i = 0; i < items.Count; i++)
                {
                    if (!items[i].IsCheck)
                    {
                        isSelect = false;
                        break;
                    }
                }
                SetCheck(projectItem, isSelect);
            }
        }

        /// <summary>
        /// Only project nodes open the popup menu, placed at the mouse position. Right-clicks on
        /// run nodes do nothing.
        /// </summary>
        private void PART_Header_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            TreeItemData _TreeItemData = fe.DataContext as TreeItemData;
            if (_TreeItemData == null)
            {
                return;
            }

            if (_TreeItemData.TreeItemType == TreeItemType.Project)
            {
                PopProject.IsOpen = true;
                PopProject.PlacementTarget = fe;
                PopProject.Placement = PlacementMode.MousePoint;
            }
        }

        private void ItemsProject_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            PopProject.IsOpen = false;
        }


        /// <summary>
        /// After the user confirms and picks a folder, the current project's layout and the
        /// DataView layout are saved first, so they go to the old project's directory. The tree and
        /// DataView reload only if opening succeeds. If the configured start folder is unset or
        /// missing, the desktop is used.
        /// </summary>
        private void ItemsProject_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            if (menuItem == this.openProjectMenuItem)
            {
                var mesBoxResult = MessageBox.Show(ObdeVio.MultiLanguage.GetText(36226), ObdeVio.MultiLanguage.GetText(36227), MessageBoxButton.YesNo);
                if (mesBoxResult == MessageBoxResult.Yes)
                {
                    string strDirectory = m_ProjectRunParam.CreateProjectDir;
                    if (string.IsNullOrEmpty(strDirectory) || !Directory.Exists(strDirectory))
                    {
                        strDirectory = ObdeVio.ValteRio.DesktopDirectory;
                    }
                    FenbeVel.WpfUtil.OpenFile(1009, strDirectory, strDir =>
                    {
                        SaveLayOut();
                        m_DataView.SaveLayOut();
                        if (m_IProject.OpenProject(strDir))
                        {
                            ChangeCurrentProject();
                            m_DataView.ChangeCurrentProject();
                        }
                    }, 1101);
                }
            }
        }

        /// <summary>
        /// The toggle goes through IsCheck with the handler attached, so it runs the full
        /// propagation and notifies DataView.
        /// </summary>
        private void ImageMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            if (img == null || !(img.DataContext is TreeItemData))
            {
                return;
            }
            TreeItemData itemData = img.DataContext as TreeItemData;
            itemData.IsCheck = !itemData.IsCheck;
        }

        private void TextBlockMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBlock tbk = sender as TextBlock;
            if (tbk == null || !(tbk.DataContext is TreeItemData))
            {
                return;
            }
            TreeItemData itemData = tbk.DataContext as TreeItemData;
            // Clicking the label of a project node does not toggle it. Only its image does.
            if (itemData.TreeItemType == TreeItemType.Project)
            {
                return;
            }
            itemData.IsCheck = !itemData.IsCheck;
        }

        /// <summary>
        /// The layout is saved before the tree is cleared, because SaveLayOut reads the checked
        /// runs from the tree nodes.
        /// </summary>
        public void Dispose()
        {
            SaveLayOut();
            DisposeTreeItems();
            RemoveEvent();
        }

        /// <summary>
        /// Every node's PropertyChanged handler is detached, recursively, before the root
        /// collection is emptied.
        /// </summary>
        private void DisposeTreeItems()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                DisposeItem(item);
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
        /// Layout files are written only when the project file exists. They are placed in that
        /// file's directory.
        /// </summary>
        private void SaveLayOut()
        {
            var projectInfo = m_IProject.GetProjectInfo();
            string strFilePath = projectInfo.strProjectPath;
            if (!File.Exists(strFilePath))
            {
                return;
            }
            string strDirectory = Path.GetDirectoryName(strFilePath);
            if (!Directory.Exists(strDirectory))
            {
                return;
            }
            SaveVesseleParam(strDirectory);
            SaveProjectTree(strDirectory);
        }

        private void SaveVesseleParam(string projectDirectory)
        {
            string xmlFileName = Path.Combine(projectDirectory, VesseleParamFileName);
            // Any existing file is deleted and then rewritten in full, under a root element that
            // holds the StressComParam element.
            if (File.Exists(xmlFileName))
            {
                File.Delete(xmlFileName);
            }
            XmlElement root;
            var xmlDoc = ObdeVio.Utility.NewXmlDoc(XML_ROOT, out root);
            var stressComParamEle = xmlDoc.CreateElement(StressComParam.XML_StressComParam);
            StressComParam.Instance.SaveLayOut(stressComParamEle);
            root.AppendChild(stressComParamEle);
            xmlDoc.Save(xmlFileName);
        }

        private void SaveProjectTree(string projectDirectory)
        {
            string xmlFileName = Path.Combine(projectDirectory, ProjectTreeFileName);
            if (File.Exists(xmlFileName))
            {
                File.Delete(xmlFileName);
            }
            XmlElement root;
            var xmlDoc = ObdeVio.Utility.NewXmlDoc(XML_ROOT, out root);
            // One RunItem element is written for each checked run, holding that run's serial.
            // Unchecked runs are not recorded.
            var lstSelectRun = GetSelectRun();
            XmlElement runEle;
            foreach (RunInfo runInfo in lstSelectRun)
            {
                runEle = xmlDoc.CreateElement(XML_RUNITEM);
                ObdeVio.ExtFun.AddChild(runEle, XML_RunSerial, runInfo.RunSerialNumber);
                root.AppendChild(runEle);
            }
            xmlDoc.Save(xmlFileName);
        }

        private void LoadLayOut()
        {
            var projectInfo = m_IProject.GetProjectInfo();
            string strFilePath = projectInfo.strProjectPath;
            if (!File.Exists(strFilePath))
            {
                return;
            }
            string strDirectory = Path.GetDirectoryName(strFilePath);
            if (!Directory.Exists(strDirectory))
            {
                return;
            }
            LoadVesselParam(strDirectory);
            LoadProjectTree(strDirectory);
        }

        private void LoadVesselParam(string projectDirectory)
        {
            string xmlFileName = Path.Combine(projectDirectory, VesseleParamFileName);
            // A missing file or root node leaves the current Yu value unchanged.
            var xmlNode = ObdeVio.Utility.GetXmlNode(xmlFileName, XML_ROOT);
            if (xmlNode == null)
            {
                return;
            }
            var stressComParamNode = xmlNode.SelectSingleNode(StressComParam.XML_StressComParam);
            if (stressComParamNode != null)
            {
                StressComParam.Instance.LoadLayOut(stressComParamNode);
            }
        }

        private void LoadProjectTree(string projectDirectory)
        {
            string xmlFileName = Path.Combine(projectDirectory, ProjectTreeFileName);
            var xmlNode = ObdeVio.Utility.GetXmlNode(xmlFileName, XML_ROOT);
            if (xmlNode == null)
            {
                return;
            }
            XmlNodeList runNodeList = xmlNode.SelectNodes(XML_RUNITEM);
            if (runNodeList != null && runNodeList.Count > 0)
            {
                List<string> lstRunSerial = new List<string>();
                for (int i = 0; i < runNodeList.Count; i++)
                {
                    var runNode = runNodeList[i];
                    string strRunSerial = "";
                    ObdeVio.ExtFun.GetValue(runNode, XML_RunSerial, ref strRunSerial);
                    // Entries with an empty serial are skipped before the selection is restored.
                    if (!string.IsNullOrEmpty(strRunSerial))
                    {
                        lstRunSerial.Add(strRunSerial);
                    }
                }
                //更新树状态
                SetSelect(lstRunSerial);
            }
        }
    }
}
