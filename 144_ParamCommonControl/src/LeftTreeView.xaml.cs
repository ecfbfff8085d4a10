/*
 * A WPF user control that shows a folder tree beside an editable path box and keeps a pair of
 * project parameter objects pointed at the folder the user picks. The tree always holds a single
 * root record in the shared `directory` collection; SelectFolder, SetFileShowTreeView and the path
 * box each rebuild that root and then try to select it. Selecting a node writes its path into the
 * text box and, through SetCreateDir, into the param property chosen by FolderType, then raises
 * TreeViewSelectedItemChanged. SetParam must be called before the default-folder actions, because
 * they read the param objects, which start as null. A small converter turns null into Collapsed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Algorithm;
using ObdeVio;
using FenbeVel;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace ParamCommonControl
{
    /// <summary>
    /// LeftTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class LeftTreeView : UserControl
    {
        #region 构造函数

        /// <summary>
        /// Image name used for ordinary folders; the other icons are chosen inline from fixed names
        /// under the same theming path.
        /// </summary>
        public const string FILE_ICON = "4-1-4";

        /// <summary>
        /// Last path handed to SetCreateDir or SetFileShowTreeView, kept apart from the tree's
        /// selection.
        /// </summary>
        public string DefaultFolder;
        /// <summary>
        /// Backs FolderType with a default of 0; the switches below read 0 as the work (param)
        /// folder, 1 as the project folder and 2 as the export folder.
        /// </summary>
        public static readonly DependencyProperty FolderTypeProperty = DependencyProperty.Register("FolderType", typeof(int), typeof(LeftTreeView), new FrameworkPropertyMetadata(0));
        public DirectoryRecord CurrentDirectoryRecord { get; set; }
        string Desktop;
        string MyDocuments;
        /// <summary>
        /// Popup entries, whose order fixes the Tag that MenuUp_Click passes to SelectFolder.
        /// </summary>
        private ObservableCollection<MenuItem> menuItems = new ObservableCollection<MenuItem>();
        /// <summary>
        /// Single-root collection reused as the tree's ItemsSource; every rebuild clears it and
        /// adds one record.
        /// </summary>
        private ObservableCollection<DirectoryRecord> directory = new ObservableCollection<DirectoryRecord>();
        /// <summary>
        /// Root record most recently built by SelectFolder, SetFileShowTreeView or the path box.
        /// </summary>
        DirectoryRecord record;
        Algorithm.ProjectRunParam m_ProjectRunParam = null;
        private Algorithm.ExportParam m_ExportParam = null;
        private string InputStr = MultiLanguage.GetText(LangResource.Str_InputFolderName);

        public LeftTreeView()
        {
            InitializeComponent();

            // Index 1 builds the computer root, which reads neither param object, so it can run
            // before SetParam.
            SelectFolder(1);
            // Needs txtPath, so it must follow InitializeComponent.
            SetTextBoxToolTip();
            Desktop = ObdeVio.ValteRio.Desktop;
            MyDocuments = ObdeVio.ValteRio.MyDocuments;
            this.Loaded += LeftTreeView_Loaded;
        }

        /// <summary>
        /// Item containers exist only after layout, so a selection attempted during construction
        /// may have found no container; this retries it once the control is loaded.
        /// </summary>
        void LeftTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            if (directoryTreeView.SelectedItem == null)
            {
                SetFirstTreeViewItemAsSelect();
            }
        }

        #endregion

        #region 事件监听

        /// <summary>
        /// 当左侧文件树形列表中的目录发生变更后触发的事件
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> TreeViewSelectedItemChanged;

        #endregion

        #region 成员方法

        /// <summary>
        /// 设置当前类的成员属性
        /// </summary>
        /// <param name="param">包含项目默认组态文件、项目默认工作文件路径的参数类</param>
        public void SetParam(Algorithm.ProjectRunParam param, Algorithm.ExportParam exportparam)
        {
            // Both objects are read and written by the default-folder and create-path methods,
            // which depend on this call.
            this.m_ProjectRunParam = param;
            this.m_ExportParam = exportparam;
            InitPOP();
        }
        /// <summary>
        /// 定义当前UserControl对应哪一种默认文件的路径显示
        /// </summary>
        public int FolderType
        {
            get { return (int)GetValue(FolderTypeProperty); }
            set { SetValue(FolderTypeProperty, value); }
        }

        /// <summary>
        /// Fills the location popup with localized entries and tags each with its position, which
        /// doubles as the SelectFolder index: 0 desktop, 1 this PC, 2 documents, 3 application
        /// folder, 4 default work folder.
        /// </summary>
        private void InitPOP()
        {
            Style itemStyle = (Style)this.FindResource("DHMenuItemStyle");
            menuItems.Add(new MenuItem() { Style = itemStyle, Icon = this.FindResource("image411"), Header = MultiLanguage.GetText(LangResource.Str_Desktop) });
            menuItems.Add(new MenuItem() { Style = itemStyle, Icon = this.FindResource("image412"), Header = MultiLanguage.GetText(LangResource.Str_ThisPC) });
            menuItems.Add(new MenuItem() { Style = itemStyle, Icon = this.FindResource("image414"), Header = MultiLanguage.GetText(LangResource.Str_MyDocuments) });

            string filename = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory ends with a separator, so the last character is dropped before the
            // last folder name is cut out.
            filename = filename.Remove(filename.Length - 1);//删除最后一个字符
            int position = filename.LastIndexOf(@"\");
            string softName = filename.Substring(position + 1, filename.Length - position - 1);
            {
                menuItems.Add(new MenuItem() { Style = itemStyle, Icon = this.FindResource("image415"), Header = MultiLanguage.GetText(LangResource.Str_DeviceHoldFolder) });
                filename = GetDefaultDir();
                menuItems.Add(new MenuItem() { Style = itemStyle, Icon = this.FindResource("image416"), Header = MultiLanguage.GetText(LangResource.Str_DefaultWorkFolder) });
            }

            int i = 0;
            foreach (MenuItem item in menuItems)
            {
                // The tag is the item's index in the popup and is read back by MenuUp_Click.
                item.Tag = i++;///////////////用来查找
                spPopUp.Children.Add(item);
            }
        }
        #endregion

        #region 点击实现文件夹切换

        /// <summary>
        /// 显示文件夹切换下拉的事件
        /// </summary>
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            popUp.IsOpen = true;
        }

        /// <summary>
        /// The same settings popup also opens on right-click; from the button it drops below the
        /// button and shows setingMenu2 and setingMenu3.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            popSetting.PlacementTarget = this.btnSetting;
            popSetting.Placement = PlacementMode.Bottom;
            setingMenu2.Visibility = System.Windows.Visibility.Visible;
            setingMenu3.Visibility = System.Windows.Visibility.Visible;
            popSetting.IsOpen = true;
        }

        /// <summary>
        /// 显示平铺菜单的事件
        /// </summary>
        private void directoryTreeView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // From the tree the popup appears at the mouse, with setingMenu2 and setingMenu3
            // hidden.
            popSetting.PlacementTarget = this.directoryTreeView;
            popSetting.Placement = PlacementMode.MousePoint;
            setingMenu2.Visibility = System.Windows.Visibility.Collapsed;
            setingMenu3.Visibility = System.Windows.Visibility.Collapsed;
            popSetting.IsOpen = true;
        }

        private void directoryTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var newValue = e.NewValue as DirectoryRecord;
            // Records whose Files is null are ignored, so CurrentDirectoryRecord, the create path
            // and the text box stay on the previous folder.
            if (newValue == null || newValue.Files == null)
            {
                return;
            }

            CurrentDirectoryRecord = newValue;

            // Keeps the param's create directory in step with every new selection.
            SetCreateDir(newValue.Info.FullName);
            //更新工作组态路径
            ResetPath(newValue.Info.FullName);
            if (TreeViewSelectedItemChanged != null)
                TreeViewSelectedItemChanged(sender, e);
        }

        private void MenuSetting_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = e.OriginalSource as MenuItem;
            // Dispatch is on TabIndex, set on the menu items, not on Tag as in the location popup.
            switch (menuItem.TabIndex)
            {
                case 0://设置默认工作
                    SetDefaultFolder();
                    break;
                case 1://返回默认工作
                    GoToDefaultFolder();
                    break;
                case 2://浏览
                    BroswerFolder();
                    break;
                case 3://新建文件夹
                    CreateFolder();
                    break;
                case 4://重命名
                    ReNameFolder();
                    break;
                case 5://打开文件位置
                    OpenFolder();
                    break;

            }
            // The popup is closed whatever action ran, including an unmatched index.
            popSetting.IsOpen = false;
        }
        /// <summary>
        /// 打开文件夹位置
        /// </summary>
        private void OpenFolder()
        {
            // Acts on the selected node, or on the root when nothing is selected.
            var record = GetCurrentTreeItem();
            if (record != null)
            {
                // Virtual roots built without Info, such as the computer node, open a fixed shell
                // string instead of a path.
                if (record.Info != null)
                {
                    if (Directory.Exists(record.Info.FullName))
                    {
                        Process.Start(record.Info.FullName);
                    }
                }
                else
                {
                    Process.Start("::{20d04fe0-3aea-1069-a2d8-08002b30309d}");
                }
            }
        }
        /// <summary>
        /// 设置默认的文件夹路径
        /// </summary>
        private void SetDefaultFolder()
        {
            // Copies the selected folder into the default property that matches FolderType; a
            // FolderType outside 0 to 2 changes nothing.
            if (CurrentDirectoryRecord == null)
            {
                return;
            }
            // Nodes without Info are virtual, like the computer node, and have no path to store.
            if (CurrentDirectoryRecord.Info == null)
            {
                WpfUtil.WinMsgBox(LangResource.Str_CannotSetThisFolderAsDefault, DHMsgBoxIcon.Information);
                return;
            }

            switch (FolderType)
            {
                //工作
                case 0:
                    m_ProjectRunParam.DefaultParamDir = CurrentDirectoryRecord.Info.FullName;
                    break;
                //项目
                case 1:
                    m_ProjectRunParam.DefaultProjectDir = CurrentDirectoryRecord.Info.FullName;
                    break;
                //导出
                case 2:
                    m_ExportParam.DefaultExportDir = CurrentDirectoryRecord.Info.FullName;
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// 跳转到默认文件夹位置
        /// </summary>
        private void GoToDefaultFolder()
        {
            // An empty default leaves the tree unchanged; otherwise the default becomes both the
            // create path and the single tree root.
            string newDefaultFolder = GetDefaultDir();
            if (newDefaultFolder != "")
            {
                SetCreateDir(newDefaultFolder);
                SetFileShowTreeView(newDefaultFolder);
            }
        }

        /// <summary>
        /// Returns the default folder stored for the current FolderType, or an empty string for any
        /// other value.
        /// </summary>
        private string GetDefaultDir()
        {
            string newDefaultDir = "";
            switch (FolderType)
            {
                case 0:
                    newDefaultDir = m_ProjectRunParam.DefaultParamDir;
                    break;
                case 1:
                    newDefaultDir = m_ProjectRunParam.DefaultProjectDir;
                    break;
                case 2:
                    newDefaultDir = m_ExportParam.DefaultExportDir;
                    break;
                default:
                    break;
            }
            return newDefaultDir;
        }

        /// <summary>
        /// Stores the path in the create property that matches FolderType; DefaultFolder is updated
        /// even when FolderType matches no case.
        /// </summary>
        public void SetCreateDir(string path)
        {
            switch (FolderType)
            {
                case 0:
                    m_ProjectRunParam.CreateParamDir = path;
                    break;
                case 1:
                    m_ProjectRunParam.CreateProjectDir = path;
                    break;
                case 2:
                    m_ExportParam.CreateExportDir = path;
                    break;
            }
            DefaultFolder = path;
        }

        /// <summary>
        /// 当前文件夹重命名
        /// </summary>
        private void ReNameFolder()
        {
            // Renames the selected folder in place and swaps its tree record for a new one at the
            // same position, so siblings keep their order.
            var record = GetCurrentTreeItem();

            // Roots, records without a path or a parent, and the desktop itself cannot be renamed.
            if (record == null || record.Info == null || record.Info.FullName == Desktop || record.ParentDirectory == null)
            {
                DHMsgBox.Show(LangResource.Str_UnableToRenameThisFolder, DHMsgBoxIcon.Information, null, countDown: 9);
                return;
            }
            string fileName = "";
            string newName = WpfUtil.SaveFile("", 0, A => fileName = A, LangResource.Str_RenameFolder);
            if (newName != "")
            {
                // A name equal to the current one, ignoring case, is treated as no change.
                if (string.Compare(record.DirectoryName, newName, true) == 0)
                {
                    return;
                }
                // For example, parent D:\Data and the name New give D:\Data\New.
                newName = Path.Combine(record.ParentDirectory.Info.FullName, newName);
                if (Directory.Exists(newName))
                {
                    DHMsgBox.Show(LangResource.Str_FolderAlreadyExists, DHMsgBoxIcon.Information, null, countDown: 9);
                    return;
                }

                var parent = record.ParentDirectory;
                int index = parent._directories.IndexOf(record);
                // A separate DirectoryInfo is moved, so the old record keeps its path if the move
                // fails.
                DirectoryInfo newDirectory = new DirectoryInfo(record.Info.FullName);
                try
                {
                    // On success MoveTo updates this DirectoryInfo to the new location, which the
                    // replacement record then uses.
                    newDirectory.MoveTo(newName);
                }
                catch
                {
                    DHMsgBox.Show(LangResource.Str_RenameFolderFailed, DHMsgBoxIcon.Error, null, countDown: 9);
                    return;
                }
                parent._directories.Remove(record);

                parent._directories.Insert(index, new DirectoryRecord { Info = newDirectory, ParentDirectory = parent, Icon = "/LORDELIX.Theming;Component/Source/Images/4-1-5.png" });
            }
        }
        /// <summary>
        /// 当前文件夹下创建新的文件夹
        /// </summary>
        private void CreateFolder()
        {
            // Creates a subfolder of the selected folder and appends its record to that folder's
            // children.
            var record = GetCurrentTreeItem();
            if (record == null || record.Info == null)
            {
                DHMsgBox.Show(LangResource.Str_UnableToCreateFolderInCurrentDirectory, DHMsgBoxIcon.Information, null, countDown: 9);
                return;
            }
            string dirName = "";
            // The path passed through the callback is the one created on disk, while the returned
            // value only becomes the node's display name.
            string newDirName = WpfUtil.SaveFile(record.Info.FullName, 0,
                                                    A => dirName = A, LangResource.Str_NewFolder);
            if (newDirName != "")
            {
                if (Directory.Exists(dirName))
                {
                    DHMsgBox.Show(LangResource.Str_FolderAlreadyExists, DHMsgBoxIcon.Information, null, countDown: 9);
                    return;
                }
                DirectoryInfo MyDir = Directory.CreateDirectory(dirName);
                var records = record._directories;
                records.Add(new DirectoryRecord { Info = MyDir, DirectoryName = newDirName, ParentDirectory = record, Icon = string.Format("/LORDELIX.Theming;Component/Source/Images/{0}.png", FILE_ICON) });
                record.Directories = records;
            }
        }
        /// <summary>
        /// Returns the selection, falling back to the first root item when nothing is selected.
        /// </summary>
        private DirectoryRecord GetCurrentTreeItem()
        {
            var record = directoryTreeView.SelectedItem as DirectoryRecord;
            if (record == null)
            {
                record = directoryTreeView.Items[0] as DirectoryRecord;
            }
            return record;
        }
        /// <summary>
        /// 用浏览目录的对话框选择路径
        /// </summary>
        private void BroswerFolder()
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string newDir = dialog.SelectedPath;

                // The tree is rebuilt before the create path is set, and SetFileShowTreeView also
                // overwrites DefaultFolder with the chosen path.
                SetFileShowTreeView(newDir);
                SetCreateDir(newDir);
            }
        }
        /// <summary>
        /// 获取当前LeftTreeView内部的TreeView
        /// </summary>
        /// <returns>当前LeftTreeView内部的TreeView</returns>
        public TreeView GetTreeView()
        {
            return this.directoryTreeView;
        }
        /// <summary>
        /// 在目录列表内显示对应文件路径的树形显示列表
        /// </summary>
        /// <param name="path">文件夹路径</param>
        public void SetFileShowTreeView(string path)
        {
            // Rebuilds the tree with the given folder as its only root, picking an icon by what
            // the path is; a missing folder falls back to the desktop.
            DriveInfo[] drives = ObdeVio.DHDriveInfo.GetDrives();
            List<String> listDrives = new List<string>();

            foreach (DriveInfo d0 in drives)
            {
                // Drives that fail to report a root directory are skipped, so they cannot break
                // the list.
                try
                {
                    string name = d0.RootDirectory.Name;
                    if (name != null)
                        listDrives.Add(name);
                }
                catch
                {

                }
            }

            {
                string str;
                // Checks run in order: desktop, then a drive root such as C:\ (exact text match),
                // then documents, and any other folder gets the plain folder icon.
                if (Desktop.Equals(path))
                    str = "4-1-1";
                else if (listDrives.Contains(path))
                    str = "4-1-3";
                else if (!string.IsNullOrEmpty(MyDocuments) && MyDocuments.Equals(path))
                    str = "4-1-6";
                else
                    str = FILE_ICON;

                if (!Directory.Exists(path))
                {
                    str = "4-1-1";
                    path = Desktop;
                }

                record = new DirectoryRecord { Icon = string.Format(@"/LORDELIX.Theming;Component/Source/Images/{0}.png", str), Info = new DirectoryInfo(path) };
                directory.Clear();
                if (record != null)
                    directory.Add(record);
                directoryTreeView.ItemsSource = directory;

                // The container may not be generated yet right after ItemsSource is set, in which
                // case nothing is selected here.
                TreeViewItem item = directoryTreeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                if (item != null)
                {
                    item.IsSelected = true;
                }
                DefaultFolder = path;///////////////////////////////////////这里需要设置一份DefaultFolder
                // Set directly so the current record is correct even when no container could be
                // selected.
                CurrentDirectoryRecord = record;
            }
        }
        /// <summary>
        /// 跳转到UP的列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuUp_Click(object sender, RoutedEventArgs e)
        {
            var menuitem = e.OriginalSource as MenuItem;
            // The Tag given in InitPOP is the index SelectFolder expects.
            SelectFolder((int)menuitem.Tag);
            popUp.IsOpen = false;
        }
        /// <summary>
        /// 选择文件列表项
        /// </summary>
        /// <param name="SelectedIndex">文件列表项（0:桌面 1:此电脑 2:我的文档 3:工程 4:转储目录）</param>
        private void SelectFolder(int SelectedIndex)
        {
            // Builds the root for the chosen location, places it as the only tree item and selects
            // it.
            directory.Clear();
            ObservableCollection<DirectoryRecord> root = new ObservableCollection<DirectoryRecord>();
            DirectoryRecord myDoct = CreateMyDocumentsRecord();
            switch (SelectedIndex)
            {
                case 0:
                    {
                        ObservableCollection<DirectoryRecord> dics = new ObservableCollection<DirectoryRecord>();
                        foreach (DriveInfo d in ObdeVio.DHDriveInfo.GetDrives())
                        {
                            try
                            {
                                // For a drive with label Data and root D:\ this yields Data(D:),
                                // because every backslash is removed.
                                string str = string.Format("{0}({1})", d.VolumeLabel, d.RootDirectory.Name).Replace(@"\", "");
                                if (str != null)
                                    dics.Add(new DirectoryRecord { Icon = @"/LORDELIX.Theming;Component/Source/Images/4-1-3.png", DirectoryName = str, Info = new DirectoryInfo(d.RootDirectory.Name) });
                            }
                            catch
                            {
                            }
                        }
                        // Desktop view: the desktop is the root, with a computer node holding the
                        // drives and, if present, documents below it.
                        root.Add(new DirectoryRecord { Icon = @"/LORDELIX.Theming;Component/Source/Images/4-1-2.png", Directories = dics, DirectoryName = MultiLanguage.GetText(LangResource.Str_ThisComputer) });
                        if (myDoct != null)
                        {
                            root.Add(myDoct);
                        }
                        record = new DirectoryRecord { Icon = @"/LORDELIX.Theming;Component/Source/Images/4-1-1.png", Directories = root, Info = new DirectoryInfo(ValteRio.Desktop) };
                    }
                    break;
                case 1:
                    {
                        if (myDoct != null)
                        {
                            root.Add(myDoct);
                        }
                        foreach (DriveInfo d in ObdeVio.DHDriveInfo.GetDrives())
                        {
                            try
                            {
                                string str = string.Format("{0}({1})", d.VolumeLabel, d.RootDirectory.Name).Replace(@"\", "");
                                if (str != null)
                                {
                                    root.Add(new DirectoryRecord { Icon = @"/LORDELIX.Theming;Component/Source/Images/4-1-3.png", DirectoryName = str, Info = new DirectoryInfo(d.RootDirectory.Name) });
                                }
                            }
                            catch
                            {
                            }
                        }
                        // Computer view: a virtual root with no Info, holding documents first and
                        // then the drives.
                        record = new DirectoryRecord { Icon = @"/LORDELIX.Theming;Component/Source/Images/4-1-2.png", Directories = root, DirectoryName = MultiLanguage.GetText(LangResource.Str_ThisComputer) };
                    }
                    break;
                case 2:
                    record = myDoct;
                    break;
                case 3:
                    record = new DirectoryRecord { Icon = string.Format(@"/LORDELIX.Theming;Component/Source/Images/{0}.png", FILE_ICON), Info = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory) };
                    break;
                case 4:
                    // An empty default path adds no root, as a missing documents folder does, because a
                    // DirectoryInfo cannot be built from an empty string. SetParam must have been called first.
                    string defaultDir = GetDefaultDir();
                    if (!string.IsNullOrEmpty(defaultDir))
                        record = new DirectoryRecord { Icon = string.Format(@"/LORDELIX.Theming;Component/Source/Images/{0}.png", FILE_ICON), Info = new DirectoryInfo(defaultDir) };
                    break;
            }
            if (record != null)
                directory.Add(record);
            directoryTreeView.ItemsSource = directory;
            SetFirstTreeViewItemAsSelect();
        }

        /// <summary>
        /// Returns null when the documents path is unset or does not exist, so callers can leave
        /// that node out.
        /// </summary>
        DirectoryRecord CreateMyDocumentsRecord()
        {
            if (string.IsNullOrEmpty(MyDocuments) || !Directory.Exists(MyDocuments))
            {
                return null;
            }

            DirectoryRecord result = new DirectoryRecord { Icon = @"/LORDELIX.Theming;Component/Source/Images/4-1-4.png", Info = new DirectoryInfo(MyDocuments), DirectoryName = MultiLanguage.GetText(LangResource.Str_MyDocumentsFolder) };
            return result;
        }

        /// <summary>
        /// Expands, selects and focuses the first root, then reads the current record back from the
        /// tree; if no container exists yet, nothing changes.
        /// </summary>
        private void SetFirstTreeViewItemAsSelect()
        {
            TreeViewItem item = directoryTreeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
            if (item != null)
            {
                item.IsExpanded = true;
                item.IsSelected = true;
                item.Focus();

                CurrentDirectoryRecord = directoryTreeView.SelectedItem as DirectoryRecord;
            }
        }
        #endregion

        #region 自动更新文本框和目录列表的显示
        /// <summary>
        /// 更新PathTextBox对目录列列表的views
        /// </summary>
        /// <param name="para_sender">文本框</param>
        /// <param name="para_e">键盘事件</param>
        private void txtPath_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same path check as leaving the box, so both end in the same tree
            // rebuild.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtPath_LostFocus(sender, null);
            }
        }
        /// <summary>
        /// 路径框失去焦点事件
        /// </summary>
        private void txtPath_LostFocus(object sender, RoutedEventArgs e)
        {
            /*
             * 1.目录不存在则向上迭代寻找直到找到目录存在的为止
             * 2.判断是目录不是文件类型
             */
            TextBox txt_sender = sender as TextBox;
            if (txt_sender == null)
                return;
            string Parh_Text = txt_sender.Text;
            // For a missing path the user may create it; if declined, the last segment is trimmed
            // until an existing folder is found or no backslash remains, so D:\a\b\c with only
            // D:\a present ends at D:\a.
            if (!Directory.Exists(Parh_Text))
            {
                if (WpfUtil.WinMsgBox(InputStr, DHMsgBoxIcon.Question))
                {
                    //创建文件夹
                    try
                    {
                        Directory.CreateDirectory(Parh_Text);
                    }
                    catch
                    {
                        // After a failed create the path still does not exist, so the text box is
                        // reset from the tree below.
                        WpfUtil.WinMsgBox(LangResource.Str_FolderOpenFailed, DHMsgBoxIcon.Information);
                    }
                }
                else
                {
                    while (!Directory.Exists(Parh_Text))
                    {
                        if (!Parh_Text.Contains(@"\"))
                        {
                            break;
                        }

                        Parh_Text = Parh_Text.Substring(0, Parh_Text.LastIndexOf(@"\"));
                    }
                }
            }

            if (Directory.Exists(Parh_Text))
            {//目录匹配成功
                // A trailing separator is added, so D:\a becomes D:\a\ before it becomes the
                // single root.
                if (!Parh_Text.EndsWith("\\"))
                {
                    Parh_Text = Parh_Text + "\\";
                }
                record = new DirectoryRecord { Icon = @"/LORDELIX.Theming;Component/Source/Images/4-1-7.png", Info = new DirectoryInfo(Parh_Text) };
                directory.Clear();
                directory.Add(record);
                directoryTreeView.ItemsSource = directory;

                SetFirstTreeViewItemAsSelect();
            }
            else
            {//目录匹配失败，需要重置TreeView的选择项以及重置TextBox的文本
                SetTreeViewSelectItemAsPathTextBoxText();
            }
        }
        /// <summary>
        /// 将pathTextBox中的文本与TreeView中被选中的项的FullPath属性的文本保持一致
        /// <remarks>当TreeView对PathTextBox属性发生影响后，将调用本方法</remarks>
        /// </summary>
        private void SetTreeViewSelectItemAsPathTextBoxText()
        {
            // Virtual roots have no Info, so the text is left as typed when one of them is
            // selected.
            DirectoryRecord target = directoryTreeView.SelectedItem as DirectoryRecord;
            if (target != null && target.Info != null)
            {
                string path = target.Info.FullName;
                ResetPath(path);
            }
        }

        /// <summary>
        /// 重置path路径
        /// </summary>
        private void ResetPath(string dirPath)
        {
            txtPath.Text = dirPath;
        }

        /// <summary>
        /// 设置textbox的ToolTip
        /// </summary>
        private void SetTextBoxToolTip()
        {
            // The second tooltip line is bound to the box's own Text, so the tooltip shows the
            // whole current path as it changes.
            Binding binding = new Binding("Text");
            binding.Source = txtPath;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            ToolTip toolTip = new ToolTip();
            toolTip.FontFamily = new System.Windows.Media.FontFamily("Microsoft YaHei");
            toolTip.Style = (Style)this.TryFindResource("toolTipNormalStyle1");

            StackPanel panel = new StackPanel();

            TextBlock tb1 = new TextBlock();
            tb1.Text = MultiLanguage.GetText(LangResource.Str_PathBoxNote);
            tb1.Margin = new Thickness(0, 0, 0, 7);
            tb1.FontSize = 13;
            tb1.FontWeight = FontWeights.Bold;

            TextBlock tb2 = new TextBlock();
            tb2.FontSize = 12;
            tb2.TextWrapping = TextWrapping.Wrap;
            tb2.SetBinding(TextBlock.TextProperty, binding);

            panel.Children.Add(tb1);
            panel.Children.Add(tb2);

            toolTip.Content = panel;

            ToolTipService.SetPlacement(txtPath, PlacementMode.Bottom);
            // A zero delay shows the tooltip as soon as the pointer enters the box.
            ToolTipService.SetInitialShowDelay(txtPath, 0);
            txtPath.ToolTip = toolTip;
        }
        #endregion

        #region 上一级目录切换
        /// <summary>
        /// 响应btnUpFolder的button点击事件
        /// <remarks>
        /// 响应当左侧文件树形图生成路径显示文本框中文本只有一个斜线存在(如D:\)时显示的前进图标的按钮的点击事件
        /// 此时将单击按钮，以将左侧文件列表切换到计算机中的盘符列表
        /// </remarks>
        /// </summary>
        private void btnUpFolder_Click(object sender, RoutedEventArgs e)
        {
            // Moves the box to the parent folder: D:\a\b gains a separator, the trailing one is
            // cut to give D:\a\b, then everything after its last separator is cut, giving D:\a\.
            // At D:\ the cut leaves D:, which has no separator, so nothing happens.
            string currentPath = txtPath.Text;
            if (String.IsNullOrEmpty(currentPath))
                return;

            //保证path路径的最后一位一定以文件分隔符结尾
            if (!currentPath.EndsWith(@"\"))
            {
                currentPath = currentPath + @"\";
            }

            string upPath = currentPath.Substring(0, currentPath.LastIndexOf(@"\"));//获取上一级文件路径

            if (string.IsNullOrEmpty(upPath))
                return;

            if (!upPath.Contains(@"\"))
            {
                return;
            }

            string upAddOnePath = upPath.Substring(0, upPath.LastIndexOf(@"\") + 1);//为了将"D:"转变为"D:\"使用

            if (string.IsNullOrEmpty(upAddOnePath))
                return;

            if (!Directory.Exists(upAddOnePath))
                return;

            // Sets the text and reuses the path-box logic to rebuild the tree on the parent.
            txtPath.Text = upAddOnePath;
            txtPath_LostFocus(txtPath, null);
        }
        #endregion
    }
}

namespace ParamCommonControl.StoreRule
{
    /// <summary>
    /// Image和文件夹打开状态的样式转换
    /// </summary>
    class VisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Any non-null value shows the element, and null hides it without keeping its layout
        /// space.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotImplementedException();
        }
    }
}
