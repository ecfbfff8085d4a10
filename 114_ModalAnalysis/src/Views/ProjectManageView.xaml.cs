/*
 * Browses project files. A folder picked in the left tree becomes a set of file tiles in
 * wpProjects, and the same files become the list source of lvProjects. The model files of the
 * selected project are shown in stkpModels. selectedFile and selectedRadioButton are the selection
 * shared by clicks, the list, the rename and delete commands, and project opening. Creating,
 * opening and closing go through MAGlobal.ST.CurProject, and afterwards MAGlobal.ST state such as
 * ProjectPath, ModelFiles and IsModeChanged is updated. Dispose detaches the handlers added in the
 * constructor.
 */
using ObdeVio;
using FenbeVel;
using ParamCommonControl;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// ProjectManageView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectManageView : IDisposable
    {
        const string RENAME = "rename";
        public ProjectManageView()
        {
            InitializeComponent();
            InitBrush();
            // The tree gets its parameters here, but its folders are filled only in the Loaded
            // handler.
            leftTreeView.SetParam(MAGlobal.ST.ProjectParam, MAGlobal.ST.Exportparam);
            InitPopup();
            Loaded += ProjectManageView_Loaded;
            leftTreeView.TreeViewSelectedItemChanged += leftTreeView_SelectedItemChanged;
        }
        private void InitBrush()
        {
            projectFileImage = ImageNameDefine.GetConfigBrush("projectfile.jpg");
            testFileImage = ImageNameDefine.GetConfigBrush("testfile.JPG");
        }
        private void InitPopup()
        {
            // The command is owned by this view type and bound to Ctrl+R. The CommandBinding below
            // links it to RenameOnExecute.
            RoutedUICommand cmd = new RoutedUICommand(RENAME, RENAME, GetType(), new InputGestureCollection()
            {
                new KeyGesture(Key.R, ModifierKeys.Control)
            });
            MenuItem mnuRename = new MenuItem()
            {
                Icon = FindResource("image52"),
                Style = (Style)FindResource("DHMenuItemStyle"),
            };
            mnuRename.Header = ObdeVio.MultiLanguage.GetText(12);
            mnuRename.Command = cmd;
            ctxMenu.Items.Add(mnuRename);
            // Rename and Delete share one CanExecute, so both menu items are disabled while no
            // file is selected.
            CommandBindings.Add(new CommandBinding(cmd, RenameOnExecute, CommonCanExecute));

            MenuItem mnuDelete = new MenuItem()
            {
                Icon = FindResource("image53"),
                Style = (Style)FindResource("DHMenuItemStyle"),
            };
            mnuDelete.Header = ObdeVio.MultiLanguage.GetText(13);
            mnuDelete.Command = ApplicationCommands.Delete;
            ctxMenu.Items.Add(mnuDelete);
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, DeleteOnExecute, CommonCanExecute));

            // The menu is attached only to the tile panel, not to lvProjects.
            wpProjects.ContextMenu = ctxMenu;
        }
        public void DeleteOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            DeleteProject();
        }

        public void RenameOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            RenameProject();
        }

        private void CommonCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = args.CanExecute = (selectedFile != null);
        }

        public void NewProject()
        {
            string path = "";
            // The dialog helper returns the entered name and passes a path through the callback.
            // That path becomes the new project's own folder.
            var strFileName = WpfUtil.SaveFile(leftTreeView.DefaultFolder, 0, (A) => { path = A; }, 4853);
            if (!string.IsNullOrEmpty(strFileName))
            {
                // An existing folder is refused with an error, and nothing is created.
                if (Directory.Exists(path))
                {
                    DHMsgBox.Show(4854, DHMsgBoxIcon.Error);
                    return;
                }
                Directory.CreateDirectory(path);
                // A new project has no models, so the shared model list is emptied before
                // switching projects.
                MAGlobal.ST.ModelFiles.Clear();
                MAGlobal.ST.ProjectPath = path;
                // The project file sits inside the new folder and is named by the entered name
                // plus the extension text 1072.
                path = Path.Combine(path, strFileName + ObdeVio.MultiLanguage.GetText(1072));
                selectedFile = new DHFileInfo();
                selectedFile.FileInfo = new FileInfo(path);
                // The project is created and then opened, and the model tab is selected so models
                // can be added.
                MAGlobal.ST.CurProject.NewProject(path);
                MAGlobal.ST.CurProject.OpenProject(path);
                MAGlobal.ST.TabItems["model"].IsSelected = true;
            }
        }

        /// <summary>
        /// With no argument the current selection is opened; otherwise the given path becomes the
        /// selection. It returns false when nothing is selected, when closing another project is
        /// refused, or after it switches to the model or data tab, and true otherwise.
        /// </summary>
        public bool OpenProject(string fileName = null)
        {
            if (fileName == null)
            {
                if (selectedFile == null)
                {
                    DHMsgBox.Show(286, DHMsgBoxIcon.Info);
                    return false;
                }
            }
            else
            {
                selectedFile = new DHFileInfo();
                selectedFile.FileInfo = new FileInfo(fileName);
            }

            // At first this means the selected file is already open. After the open call it means
            // the project is now open.
            bool isSameProject = false;
            if (MAGlobal.ST.CurProject.IsOpenProject())
            {
                // Paths are compared ignoring case, so "C:\A.prj" and "c:\a.PRJ" count as the same
                // project.
                if (string.Compare(MAGlobal.ST.CurProject.GetProjectPath(), selectedFile.FileInfo.FullName, true) == 0)
                {
                    isSameProject = true;
                }
                else if (!MAGlobal.ST.CurProject.CloseProject())
                {
                    return false;
                }
            }
            if (!isSameProject)
                isSameProject = MAGlobal.ST.CurProject.OpenProject(selectedFile.FileInfo.FullName);
            if (isSameProject)
            {
                MAGlobal.ST.ProjectPath = Path.GetDirectoryName(selectedFile.FileInfo.FullName);
                if (MAGlobal.ST.CurProject.Runs.Count > 0)
                {
                    // The reopen event is raised only when the project already has runs.
                    ModelEvent.ST.FireFileChangedEvent(FileAction.Reopen);
                }
                // Passing true rebuilds MAGlobal.ST.ModelFiles from the project's model folder.
                ShowModels(true);
                // A project without models is sent to the model tab, and one with models is sent
                // to the data tab.
                if (MAGlobal.ST.ModelFiles == null || MAGlobal.ST.ModelFiles.Count == 0)
                {
                    if (MAGlobal.ST.TabItems["model"] != null)
                    {
                        MAGlobal.ST.TabItems["model"].IsSelected = true;
                        return false;
                    }
                }
                else if (MAGlobal.ST.TabItems["data"] != null)
                {
                    MAGlobal.ST.TabItems["data"].IsSelected = true;
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// In tile mode the index is the selected tile's position among the tiles. In list mode it
        /// is selectedFile's position in the list source. -1 means not found.
        /// </summary>
        private int GetIndex()
        {
            int nIndex = -1;
            if (btnFormat.IsChecked.Value)
            {
                nIndex = wpProjects.Children.IndexOf(selectedRadioButton);
            }
            else
            {
                ObservableCollection<DHFileInfo> oCol = lvProjects.ItemsSource as ObservableCollection<DHFileInfo>;
                nIndex = oCol.IndexOf(selectedFile);
            }
            return nIndex;
        }

        public void RenameProject()
        {
            int nIndex = GetIndex();
            if (nIndex == -1)
            {
                DHMsgBox.Show(255, DHMsgBoxIcon.Info);
                return;
            }

            string fileName = "";
            // The dialog opens in the file's own folder. The path from the callback gets the
            // original extension appended before it is compared.
            var strFileName = WpfUtil.SaveFile(selectedFile.FileInfo.DirectoryName, 0, (A) => { fileName = A; }, 4853);
            if (!string.IsNullOrEmpty(strFileName))
            {
                fileName += selectedFile.FileInfo.Extension;
                // A name that matches the current path, ignoring case, leaves everything as it is.
                if (string.Compare(fileName, selectedFile.FileInfo.FullName, true) == 0)
                    return;

                if (File.Exists(fileName))
                {
                    DHMsgBox.Show(1137, DHMsgBoxIcon.Info);
                    return;
                }

                // A separate FileInfo is moved, so selectedFile still holds the old path for the
                // checks below.
                FileInfo fi = new FileInfo(selectedFile.FileInfo.FullName);
                fi.MoveTo(fileName);
                if (!Directory.Exists(selectedFile.FileInfo.FullName))
                {
                    // The open project, when it is this file, is told of the new path, and the tile
                    // and list entry are updated in place so that selection and focus are kept.
                    if (MAGlobal.ST.CurProject.IsOpenProject() && string.Compare(MAGlobal.ST.CurProject.GetProjectPath(), selectedFile.FileInfo.FullName, true) == 0)
                        MAGlobal.ST.CurProject.ChangeProjectPath(fileName);
                    // The same index is used for the tile and the list entry. This holds because
                    // both are built from record.Files in the same order.
                    RadioButton radio = wpProjects.Children[nIndex] as RadioButton;
                    radio.Content = strFileName;
                    DHFileInfo file = new DHFileInfo() { FileInfo = fi };
                    radio.Tag = file;
                    ObservableCollection<DHFileInfo> col = lvProjects.ItemsSource as ObservableCollection<DHFileInfo>;
                    col[nIndex] = file;
                    selectedFile = file;
                    selectedRadioButton = radio;
                }
                else DHMsgBox.Show(189, DHMsgBoxIcon.Info);
            }
        }

        /// <summary>
        /// Asks for confirmation with the file name in text 142, then recycles the file and removes
        /// its tile and list entry.
        /// </summary>
        public void DeleteProject()
        {
            if (selectedFile == null)
            {
                DHMsgBox.Show(285, DHMsgBoxIcon.Info);
                return;
            }

            string fileName = selectedFile.FileInfo.FullName;

            if (DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(142), Path.GetFileNameWithoutExtension(fileName)), DHMsgBoxIcon.Question))
            {
                try
                {
                    // The index is read before the file is recycled. It is found by path, because
                    // the tiles and the list each hold their own DHFileInfo objects.
                    ObservableCollection<DHFileInfo> col = lvProjects.ItemsSource as ObservableCollection<DHFileInfo>;
                    int nIndex = col.ToList().FindIndex(F => string.Compare(F.FileInfo.FullName, fileName, true) == 0);
                    if (nIndex == -1)
                    {
                        DHMsgBox.Show(285, DHMsgBoxIcon.Info);
                        return;
                    }
                    // A non-empty result shows message 1138, but the entries are still removed.
                    string rstStr = DeleteAPI.DeleteToRecycled(fileName);
                    if (!string.IsNullOrEmpty(rstStr))
                    {
                        DHMsgBox.Show(1138);
                    }
                    // The tile and list entry at the same index are removed, the selection is
                    // cleared and the model panel is emptied.
                    wpProjects.Children.RemoveAt(nIndex);
                    selectedFile = null;
                    selectedRadioButton = null;
                    col.RemoveAt(nIndex);
                    stkpModels.Children.Clear();
                }
                catch
                {
                    // Any exception during removal shows text 143 with the file name.
                    DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(143), Path.GetFileNameWithoutExtension(fileName)));
                }
            }
        }

        void ProjectManageView_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is set on DirectoryRecord before the tree is built from the project folder.
            DirectoryRecord.IsAnylsis = true;
            leftTreeView.SetFileShowTreeView(MAGlobal.ST.ProjectParam.CreateProjectDir);
        }

        /// <summary>
        /// Only the Loaded and tree handlers are detached here. The tile handlers go with the tiles
        /// when wpProjects is cleared.
        /// </summary>
        public void Dispose()
        {
            Loaded -= ProjectManageView_Loaded;
            leftTreeView.TreeViewSelectedItemChanged -= leftTreeView_SelectedItemChanged;
        }

        #region 事件响应

        /// <summary>
        /// Rebuilds the tiles for the chosen folder. The same folder is skipped unless
        /// IsModeChanged is set, and that flag is reset at the end.
        /// </summary>
        private void leftTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DirectoryRecord record = e.NewValue as DirectoryRecord;
            if (record == null || record.Files == null) return;
            if (string.Compare(currentPath, record.Info.FullName, true) == 0 && MAGlobal.ST.IsModeChanged == false)
                return;
            currentPath = record.Info.FullName;
            wpProjects.Children.Clear();
            stkpModels.Children.Clear();

            // Outside a mode change, the open project's file is selected when nothing is selected,
            // and any other selection is dropped. During a mode change the selection is kept.
            if (MAGlobal.ST.IsModeChanged == false)
            {
                if (selectedFile == null && MAGlobal.ST.CurProject.IsOpenProject())
                {
                    selectedFile = new DHFileInfo() { FileInfo = new FileInfo(MAGlobal.ST.CurProject.GetProjectPath()) };
                }
                else selectedFile = null;
            }
            foreach (var item in record.Files)
            {
                RadioButton radio = new RadioButton()
                {
                    Content = item.Name,
                    Background = item.FileInfo.Name.EndsWith(ObdeVio.MultiLanguage.GetText(1072), StringComparison.CurrentCultureIgnoreCase) ? projectFileImage : testFileImage,
                    Style = (Style)this.FindResource("DHFileRadioStyle"),
                    Tag = item
                };
                radio.MouseDoubleClick += radio_MouseDoubleClick;
                radio.Click += radio_Click;
                wpProjects.Children.Add(radio);
            }

            if (record.Files.Count() > 0)
            {
                int selectedIndex = 0;
                // With no selection the first file is used. Otherwise the tile whose text matches
                // selectedFile.Name, ignoring case, is used. If none matches, selectedIndex stays
                // 0 and the first tile is chosen.
                if (selectedFile == null) selectedFile = record.Files.ToArray()[0];
                else
                {
                    foreach (RadioButton radio in wpProjects.Children)
                    {
                        if (string.Compare(radio.Content.ToString(), selectedFile.Name, true) == 0)
                        {
                            selectedIndex = wpProjects.Children.IndexOf(radio);
                            break;
                        }
                    }
                }

                if (selectedIndex > -1)
                {
                    RadioButton radio = wpProjects.Children[selectedIndex] as RadioButton;
                    selectedRadioButton = radio;
                    // The selection becomes the tile's own record object, so later checks compare
                    // against the folder's entries.
                    selectedFile = radio.Tag as DHFileInfo;
                    radio.IsChecked = true;
                    radio.Focus();
                    ShowModels();
                }
            }

            // The list gets the same sequence as the tiles, so index positions match between the
            // two views.
            lvProjects.ItemsSource = record.Files;

            MAGlobal.ST.IsModeChanged = false;
        }
        #endregion

        /// <summary>
        /// Double-click opens the project, and a single click only previews its models.
        /// </summary>
        private void radio_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RadioButton rdo = sender as RadioButton;
            if (rdo == null)
                return;
            selectedRadioButton = rdo;
            selectedFile = rdo.Tag as DHFileInfo;
            OpenProject(null);
        }

        private void radio_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rdo = sender as RadioButton;
            if (rdo == null)
                return;
            selectedRadioButton = rdo;
            selectedFile = rdo.Tag as DHFileInfo;
            ShowModels();
        }

        /// <summary>
        /// 模型显示
        /// </summary>
        /// <param name="isUpdateModelFiles"></param>
        private void ShowModels(bool isUpdateModelFiles = false)
        {
            // With true, MAGlobal.ST.ModelFiles is cleared and refilled. Otherwise the call
            // returns early when the same file is shown again without a mode change, or when the
            // file is missing.
            if (isUpdateModelFiles)
            {
                MAGlobal.ST.ModelFiles.Clear();
            }
            else
            {
                if (selectedFile.Equals(currentFile) && MAGlobal.ST.IsModeChanged == false)
                    return;
                // currentFile is set before the existence check, so a missing file is not checked
                // again until another file is selected.
                currentFile = selectedFile;
                if (!File.Exists(selectedFile.FileInfo.FullName))
                    return;
            }

            // Models are looked up in a subfolder (text 4438) next to the project file, matching
            // the extension text 4402.
            string strModelDir = Path.Combine(selectedFile.FileInfo.DirectoryName, ObdeVio.MultiLanguage.GetText(4438));
            if (!Directory.Exists(strModelDir))
                return;

            string[] models = Directory.GetFiles(strModelDir, "*" + ObdeVio.MultiLanguage.GetText(4402));
            if (models == null || models.Length == 0) return;
            // The panel is cleared only when at least one model file is found, so an empty folder
            // leaves the previous models shown.
            stkpModels.Children.Clear();
            foreach (string path in models)
            {
                // Each file is loaded into a UI element for the panel. In update mode it is also
                // recorded by display name and path.
                stkpModels.Children.Add(MAGlobal.ST.LoadModel(path));
                if (isUpdateModelFiles)
                {
                    ModelFile model = new ModelFile()
                    {
                        DisplayName = Path.GetFileNameWithoutExtension(path),
                        Path = path
                    };
                    MAGlobal.ST.ModelFiles.Add(model);
                }
            }
            models = null;
        }
        /// <summary>
        /// 视图显示切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFormat_Click(object sender, RoutedEventArgs e)
        {
            // Both toggle buttons use this handler and are told apart by name. displayMode is true
            // only when the list view is chosen, and that choice is saved in the system
            // parameters.
            ToggleButton btn = sender as ToggleButton;
            bool displayMode = true;
            if (btn.Name == "btnFormat")
            {
                projectScroller.Visibility = Visibility.Visible;
                lvProjects.Visibility = Visibility.Hidden;
                btnFormat.IsChecked = true;
                btnFormat2.IsChecked = false;
                displayMode = false;
            }
            else
            {
                projectScroller.Visibility = Visibility.Hidden;
                lvProjects.Visibility = Visibility.Visible;
                btnFormat.IsChecked = false;
                btnFormat2.IsChecked = true;
            }
            MAGlobal.ST.SystemParam.IsListInAnalysisSetupFilesView = displayMode;

        }

        /// <summary>
        /// 列表选项改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvProjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection becomes null when the list selection is cleared, and the models are
            // then left as they are.
            selectedFile = lvProjects.SelectedItem as DHFileInfo;
            if (selectedFile != null)
                ShowModels();
        }

        private void lvProjects_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lvProjects.SelectedItem == null)
                return;
            selectedFile = lvProjects.SelectedItem as DHFileInfo;
            // Called without a path, so the project is opened from the list's selection.
            OpenProject();
        }

        #region 成员变量

        /// <summary>
        /// The folder shown last. It starts empty so the first tree selection always builds the
        /// tiles.
        /// </summary>
        private string currentPath = "";
        private DHFileInfo selectedFile = null;
        /// <summary>
        /// The tile chosen last. GetIndex uses it in tile mode.
        /// </summary>
        private RadioButton selectedRadioButton = null;
        private Brush projectFileImage;
        private Brush testFileImage;
        ContextMenu ctxMenu = new ContextMenu();
        /// <summary>
        /// The file whose models were shown last, used to skip reloading the same file.
        /// </summary>
        private DHFileInfo currentFile;
        #endregion
    }
}
