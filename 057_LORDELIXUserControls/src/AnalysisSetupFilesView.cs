/*
 * Provides a WPF control that lists the files of the folder picked in a directory tree, shows them
 * as styled radio buttons or as a list, and previews the recorded channels of the chosen file.
 * Picking a directory rebuilds the buttons and the list, sets SelectedFile and calls LoadAnalysis,
 * which collects time signals per run into dicRunSignal; FillListView turns these into
 * WPFChannelInfoes rows that drive the signal preview. Analysis objects made for runs outside the
 * open project are kept in AnalysisList and closed by CloseAllFile before each reload, on unload
 * and on dispose. SetQuery must run before the control loads, because the Loaded handler and the
 * view-type restore read the parameters it stores, while the load and delete paths also need the
 * separate mainController property. The context menu offers load, rename and delete commands, each
 * enabled only while a file is selected.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using ParamCommonControl;
using Channel;
using FenbeVel;
using Algorithm;
using Project;

namespace LORDELIX.UserControls
{
    /// <summary>
    /// 分析文件浏览界面逻辑
    /// </summary>
    public partial class AnalysisSetupFilesView : UserControl, IDisposable, INotifyPropertyChanged
    {
        private DHFileInfo _selectedFile;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged,
        /// so bound elements always refresh.
        /// </summary>
        public DHFileInfo SelectedFile
        {
            get { return _selectedFile; }
            set
            {
                _selectedFile = value;
                OnPropertyChanged("SelectedFile");
            }
        }
        string Desktop;
        string NetworkShortcuts;
        string MyDocuments;
        string CommonDocuments;
        ContextMenu fileMenu;
        /// <summary>
        /// Button in wpFiles that matches SelectedFile; rename and delete use its position in
        /// wpFiles as the index into the list's file collection, so both must stay in the same
        /// order.
        /// </summary>
        public RadioButton SelectRadioButton { get; set; }
        /// <summary>
        /// Controller passed to SetQuery and used for project creation and parameters; it is held
        /// apart from the public mainController property, which has to be set on its own.
        /// </summary>
        private Common.IMainController m_MainControlQuery = null;
        private ProjectRunParam m_ProjectParam = null;
        private DHSystemParam m_SystemParam = null;
        /// <summary>
        /// Raised with the file's full path when a file is opened in analysis mode; CloseAllFile
        /// runs first, so this control's analyses are closed before the listener opens the
        /// solution.
        /// </summary>
        public event EventHandler<ObdeVio.FileEventArgs> OpenSolution;

        private ObservableCollection<DirectoryRecord> directory;

        //功能菜单
        private ObservableCollection<MenuItem> menuItems;

        /// <summary>
        /// Static, so the chosen file-type filter is shared by every instance and survives when the
        /// control is recreated; it starts as runs only.
        /// </summary>
        private static DHFileTypeEnum m_eFileType = DHFileTypeEnum.Only_Runs;

        public Dictionary<string, FenbeVel.MenuButton> MenuButtons;
        public string DefaultFolder;
        private bool _isAnalysis = false;
        /// <summary>
        /// The setter also copies the value into the static DirectoryRecord.IsAnylsis, which
        /// DefaultView_Loaded and SetQuery set as well; opening a file only raises OpenSolution
        /// while this is true.
        /// </summary>
        public bool IsAnalysis
        {
            get
            {
                return _isAnalysis;
            }
            set
            {
                _isAnalysis = value;
                DirectoryRecord.IsAnylsis = value;
            }
        }

        private Brush projectFileImage;
        private Brush testFileImage;

        ObservableCollection<WPFChannelInfo> _WPFChannelInfoes = new ObservableCollection<WPFChannelInfo>();
        /// <summary>
        /// 文件分析信道信息列表
        /// </summary>
        public ObservableCollection<WPFChannelInfo> WPFChannelInfoes
        {
            get { return _WPFChannelInfoes; }
            set
            {
                _WPFChannelInfoes = value;
                OnPropertyChanged("WPFChannelInfoes");
            }
        }
        public Common.IMainController mainController { get; set; }

        /// <summary>
        /// AnalysisTime objects that AddRunPath creates for runs the project does not hold; they
        /// are owned here until CloseAllFile closes them and empties the list.
        /// </summary>
        private List<Algorithm.AnalysisTime> AnalysisList = new List<Algorithm.AnalysisTime>();

        /// <summary>
        /// One entry per run, holding a display name and its time signals, in the order the runs
        /// are added; LoadAnalysis rebuilds it and FillListView reads it.
        /// </summary>
        private List<NameAndTimeSignal> dicRunSignal = new List<NameAndTimeSignal>();
        #region 初始化
        /// <summary>
        /// Loads the two backgrounds that CreateRadioButton picks between; until this runs, both
        /// fields are null.
        /// </summary>
        private void InitBrush()
        {
            projectFileImage = ImageNameDefine.GetConfigBrush("projectfile.jpg");
            testFileImage = ImageNameDefine.GetConfigBrush("testfile.JPG");
        }

        /// <summary>
        /// Sets the localized captions before calling Init, because Init reads the menu item
        /// headers to fill tbFileType, so the headers must be assigned first.
        /// </summary>
        private void SetDisplay()
        {
            label2.Content = ObdeVio.MultiLanguage.GetText(126);
            tbFileType.Text = ObdeVio.MultiLanguage.GetText(133);
            menuItem0.Header = ObdeVio.MultiLanguage.GetText(133);
            menuItem1.Header = ObdeVio.MultiLanguage.GetText(289);
            menuItem2.Header = ObdeVio.MultiLanguage.GetText(290);
            gridViewColumn0.Header = ObdeVio.MultiLanguage.GetText(138);
            gridViewColumn1.Header = ObdeVio.MultiLanguage.GetText(140);
            Init();
        }

        /// <summary>
        /// 功能函数
        /// </summary>
        private void Init()
        {
            // On unload, any open analyses are closed; Dispose removes this handler and then calls
            // it directly.
            this.Unloaded += new System.Windows.RoutedEventHandler(AnalysisSetupFilesView_Unloaded);

            directory = new ObservableCollection<DirectoryRecord>();

            Desktop = ObdeVio.ValteRio.Desktop;
            NetworkShortcuts = System.Environment.GetFolderPath(Environment.SpecialFolder.NetworkShortcuts);
            MyDocuments = ObdeVio.ValteRio.MyDocuments;
            CommonDocuments = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            menuItems = new ObservableCollection<MenuItem>();
            fileMenu = new ContextMenu();
            // The context menu belongs to the right-hand grid; CutCopyAndPaste fills it at the end
            // of Init.
            gridRight.ContextMenu = fileMenu;
            // The control is its own binding source, so bindings reach SelectedFile and
            // WPFChannelInfoes through PropertyChanged.
            this.DataContext = this;
            leftTreeView.TreeViewSelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(leftTreeView_SelectedItemChanged);
            // Shows the caption of the stored filter; since m_eFileType is static, this reflects a
            // choice made in any earlier instance.
            switch (m_eFileType)
            {
                case DHFileTypeEnum.Only_Project:
                    tbFileType.Text = menuItem0.Header.ToString();
                    break;
                case DHFileTypeEnum.Only_Runs:
                    tbFileType.Text = menuItem1.Header.ToString();
                    break;
                case DHFileTypeEnum.Only_Setup:
                    tbFileType.Text = menuItem2.Header.ToString();
                    break;
                default:
                    break;
            }
            // Loading waits for Loaded because it needs m_ProjectParam, which SetQuery provides.
            this.Loaded += new RoutedEventHandler(DefaultView_Loaded);
            CutCopyAndPaste();
        }
        #endregion

        /// <summary>
        /// Detaches the handlers added in Init, disposes the preview and closes analyses by calling
        /// the unload handler with null arguments, which it does not read. Removing with a new
        /// delegate works because delegates compare equal by target and method.
        /// </summary>
        public void Dispose()
        {
            leftTreeView.TreeViewSelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(leftTreeView_SelectedItemChanged);
            this.Unloaded -= new RoutedEventHandler(AnalysisSetupFilesView_Unloaded);
            dhdataPreview.Dispose();
            AnalysisSetupFilesView_Unloaded(null, null);
            this.Loaded -= new RoutedEventHandler(DefaultView_Loaded);
        }
        void AnalysisSetupFilesView_Unloaded(object sender, RoutedEventArgs e)
        {
            CloseAllFile();
        }

        /// <summary>
        /// Fills the tree from the project creation directory and loads analysis for any file
        /// already selected; m_ProjectParam must already be set by SetQuery.
        /// </summary>
        void DefaultView_Loaded(object sender, RoutedEventArgs e)
        {
            DirectoryRecord.IsAnylsis = this._isAnalysis;
            leftTreeView.SetFileShowTreeView((m_ProjectParam.CreateProjectDir));
            LoadAnalysis();
        }

        /// <summary>
        /// 通过菜单控制子菜单的显示
        /// </summary>
        /// <param name="MenuButtons"></param>
        public void SetMenuButton(Dictionary<string, FenbeVel.MenuButton> MenuButtons)
        {
            this.MenuButtons = MenuButtons;
        }

        /// <summary>
        /// 重命名选中文件
        /// </summary>
        private void ReNameFile()
        {
            if (this.SelectedFile == null)
            {
                DHMsgBox.Show(255);
                return;
            }
            // Files whose names end with the localized text 1073 are refused with a message.
            if (SelectedFile.FileInfo.Name.EndsWith(ObdeVio.MultiLanguage.GetText(1073), StringComparison.CurrentCultureIgnoreCase))
            {
                DHMsgBox.Show(1074);
                return;
            }
            ObservableCollection<DHFileInfo> files = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
            int index = -1;
            // The index comes from whichever view is showing: the button's position in wpFiles in
            // button mode, otherwise the file's position in the list collection. Both orders match
            // because both are built from the same dr.Files sequence.
            if (btnFormat.IsChecked.Value)
                index = wpFiles.Children.IndexOf(SelectRadioButton);
            else
                index = files.IndexOf(SelectedFile);
            if (index == -1)
            {
                DHMsgBox.Show(255);
                return;
            }
            string fileName = "";
            // SaveFile returns the display name and passes the chosen path, without extension,
            // through the callback; an empty returned name stops the rename.
            string showName = FenbeVel.WpfUtil.SaveFile(SelectedFile.FileInfo.DirectoryName, 0, ax => fileName = ax, 190);
            if (showName == "")
                return;
            // The old extension is kept: choosing C:\runs\b for a file a.ext gives C:\runs\b.ext.
            fileName = fileName + SelectedFile.FileInfo.Extension;
            // The compare ignores case, so choosing the current path in any letter case changes
            // nothing.
            if (string.Compare(fileName, SelectedFile.FileInfo.FullName, true) == 0)
                return;
            // A file already existing at the target name is never overwritten.
            if (File.Exists(fileName))
            {
                DHMsgBox.Show(1137);
                return;
            }
            // MoveTo updates newFileInfo to the new path, which is why the new DHFileInfo is built
            // from it, while SelectedFile.FileInfo still holds the old path.
            FileInfo newFileInfo = new FileInfo(SelectedFile.FileInfo.FullName);
            newFileInfo.MoveTo(fileName);
            if (Directory.Exists(SelectedFile.FileInfo.FullName))
            {
                DHMsgBox.Show(189);
                return;
            }
            // If the renamed file is the open project, the project gets its new path; the match
            // uses the old path still held in files[index].
            if (mainController != null)
            {
                Project.DHProject project = mainController.GetIProject() as Project.DHProject;
                if (project != null && project.GetProjectPath() == files[index].FileInfo.FullName)
                    project.ChangeProjectPath(fileName);
            }

            RadioButton rd = wpFiles.Children[index] as RadioButton;
            rd.Content = showName;

            DHFileInfo selectedFile = new DHFileInfo();
            selectedFile.FileInfo = newFileInfo;

            // SelectionChanged is detached while the entry is swapped, so the remove and insert do
            // not start LoadAnalysis midway; it is attached again afterwards.
            lvFiles.SelectionChanged -= new SelectionChangedEventHandler(lvFiles_SelectionChanged);
            files.RemoveAt(index);
            files.Insert(index, selectedFile);
            SelectedFile = selectedFile;
            lvFiles.SelectionChanged += new SelectionChangedEventHandler(lvFiles_SelectionChanged);

            rd.Tag = selectedFile;
            SelectRadioButton = rd;
        }

        /// <summary>
        /// Maps the clicked header back to a filter by comparing captions, and any caption other
        /// than the run and project ones selects Only_Setup. The current directory is then
        /// refreshed with no selection.
        /// </summary>
        private void MenuFileType_Click(object sender, RoutedEventArgs e)
        {
            popFileType.IsOpen = false;
            MenuItem menu = e.OriginalSource as MenuItem;
            tbFileType.Text = menu.Header.ToString();
            if (tbFileType.Text.Equals(menuItem1.Header.ToString()))
            {
                m_eFileType = DHFileTypeEnum.Only_Runs;
            }
            else if (tbFileType.Text.Equals(menuItem0.Header.ToString()))
            {
                m_eFileType = DHFileTypeEnum.Only_Project;
            }
            else
            {
                m_eFileType = DHFileTypeEnum.Only_Setup;
            }
            DirectoryRecord dr = leftTreeView.GetTreeView().SelectedItem as DirectoryRecord;
            if (dr != null)
            {
                dr.FileType = m_eFileType;

            }
            // Clearing the selection makes leftTreeView_SelectedItemChanged pick the first file of
            // the refreshed list.
            SelectedFile = null;
            SelectRadioButton = null;
            leftTreeView_SelectedItemChanged(leftTreeView, new RoutedPropertyChangedEventArgs<object>(null, dr));
            // Also covers the case where no directory is selected: the handler then returns early,
            // SelectedFile is null, and the preview is cleared.
            LoadAnalysis();
        }

        private void btnFileType_Click(object sender, RoutedEventArgs e)
        {
            popFileType.IsOpen = true;
        }
        /// <summary>
        /// 右键菜单
        /// </summary>
        public void CutCopyAndPaste()
        {
            // Ctrl+L and Ctrl+R gestures go with the commands; the bindings sit on this control,
            // so they work while focus is inside it.
            RoutedUICommand loadCmd = new RoutedUICommand("load", "load", GetType(), new InputGestureCollection() { new KeyGesture(Key.L, ModifierKeys.Control) });
            RoutedUICommand reloadCmd = new RoutedUICommand("rename", "rename", GetType(), new InputGestureCollection() { new KeyGesture(Key.R, ModifierKeys.Control) });
            //1:Load
            {
                MenuItem menu = new MenuItem();
                menu.Header = ObdeVio.MultiLanguage.GetText(10);
                menu.Style = (Style)this.FindResource("DHMenuItemStyle");
                menu.Icon = this.FindResource("image51");
                menu.Command = loadCmd;
                this.CommandBindings.Add(new CommandBinding(loadCmd, LoadOnExecute, CommonCanExecute));
                fileMenu.Items.Add(menu);
            }
            //2:Rename
            {
                MenuItem menu = new MenuItem();
                menu.Header = ObdeVio.MultiLanguage.GetText(12);
                menu.Style = (Style)this.FindResource("DHMenuItemStyle");
                menu.Icon = this.FindResource("image52");
                menu.Command = reloadCmd;
                this.CommandBindings.Add(new CommandBinding(reloadCmd, RenameOnExecute, CommonCanExecute));
                fileMenu.Items.Add(menu);
            }
            //3:Delete
            {
                MenuItem menu = new MenuItem();
                menu.Header = ObdeVio.MultiLanguage.GetText(13);
                menu.Style = (Style)this.FindResource("DHMenuItemStyle");
                menu.Icon = this.FindResource("image53");
                // ApplicationCommands.Delete is reused, so its standard Delete key gesture also
                // reaches DeleteOnExecute here.
                menu.Command = ApplicationCommands.Delete;
                this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, DeleteOnExecute, CommonCanExecute));
                fileMenu.Items.Add(menu);
            }
        }
        /// <summary>
        /// All three commands share this check, so they are enabled only while SelectedFile is set.
        /// </summary>
        private void CommonCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = !(SelectedFile == null);
        }
        /// <summary>
        /// 加载菜单命令响应
        /// </summary>
        public void LoadOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Does nothing unless IsAnalysis is true; otherwise it closes this view's analyses and
            // asks the listener to open the selected file.
            if (SelectedFile == null)
                return;
            if (IsAnalysis)
            {
                CloseAllFile();
                OpenSolution(this, new ObdeVio.FileEventArgs(SelectedFile.FileInfo.FullName, true));
            }
        }

        /// <summary>
        /// 重命名菜单命令响应
        /// </summary>
        public void RenameOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ReNameFile();
        }


        /// <summary>
        /// 删除菜单命令响应
        /// </summary>
        public void DeleteOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            DHFileInfo file = SelectedFile;
            if (file == null)
                return;
            // The file at the open project's path is refused; the comparison is plain string
            // equality, so it is case-sensitive.
            string strProjectPath = mainController.GetIProject().GetProjectInfo().strProjectPath;
            if (strProjectPath == file.FileInfo.FullName)
            {
                DHMsgBox.Show(1021);
                return;
            }
            if (DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(142), file.FileInfo.Name), DHMsgBoxIcon.Question))
            {
                try
                {
                    // A non-empty return triggers a notice, but the entry is removed from both
                    // views either way.
                    string delFile = ObdeVio.DeleteAPI.DeleteToRecycled(file.FileInfo.FullName);
                    if (!string.IsNullOrEmpty(delFile))
                        DHMsgBox.Show(1138);
                    ObservableCollection<DHFileInfo> files = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
                    int removeFileIndex = -1;
                    // The removal index comes from the selected button when there is one,
                    // otherwise from the file collection, and the same index is removed from
                    // wpFiles and from files.
                    if (SelectRadioButton != null)
                        removeFileIndex = wpFiles.Children.IndexOf(SelectRadioButton);
                    else
                        removeFileIndex = files.IndexOf(file);
                    wpFiles.Children.RemoveAt(removeFileIndex);
                    SelectRadioButton = null;
                    files.RemoveAt(removeFileIndex);
                }
                catch
                {
                    // Any exception, from the delete call or from the removal, shows the failure
                    // message with the file name.
                    DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(143), file.FileInfo.Name));
                    return;
                }
            }
        }

        /// <summary>
        /// 新建工程
        /// </summary>
        /// <returns></returns>
        public bool NewProject()
        {
            bool isNewPrj = false;
            // The project supplies a target path under the creation directory; a null or empty
            // path returns false with nothing created.
            Algorithm.IProject IIPrj = this.m_MainControlQuery.GetIProject();
            string strProjectPath = IIPrj.GetUseSelectProjectPath(m_ProjectParam.CreateProjectDir);
            if (string.IsNullOrEmpty(strProjectPath))
                return false;
            // When a run is opened directly, the new project is created without closing the
            // current one; otherwise the plain NewProject call is used.
            if (IIPrj.IsDirectOpenRun())
                isNewPrj = IIPrj.NewProjectNotClosePrj(strProjectPath);
            else
                isNewPrj = IIPrj.NewProject(strProjectPath);
            // On success, the current directory is refreshed with no selection so its file list is
            // read again.
            if (isNewPrj)
            {
                SelectedFile = null;
                SelectRadioButton = null;
                DirectoryRecord dr = leftTreeView.GetTreeView().SelectedItem as DirectoryRecord;
                leftTreeView_SelectedItemChanged(leftTreeView, new RoutedPropertyChangedEventArgs<object>(null, dr));
            }
            return isNewPrj;
        }

        #region 属性
        private void btnFormat_Click(object sender, RoutedEventArgs e)
        {
            // Shows the button panel for btnFormat and the list for the other button, and saves
            // the choice, where IsListInAnalysisSetupFilesView is true only for the list.
            // InitFileViewType calls this with null event args, which are never read.
            ToggleButton btn = sender as ToggleButton;
            bool isFormat1 = false;
            if (btn.Name == "btnFormat")
            {
                svFiles.Visibility = Visibility.Visible;
                lvFiles.Visibility = Visibility.Hidden;
                btnFormat.IsChecked = true;
                btnFormat2.IsChecked = false;
            }
            else
            {
                lvFiles.Visibility = Visibility.Visible;
                svFiles.Visibility = Visibility.Hidden;
                isFormat1 = true;
                btnFormat.IsChecked = false;
                btnFormat2.IsChecked = true;
            }
            m_SystemParam.IsListInAnalysisSetupFilesView = isFormat1;
        }

        #endregion

        #region 文件显示
        /// <summary>
        /// 创建独立按钮
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private RadioButton CreateRadioButton(DHFileInfo file)
        {
            // The Tag holds the DHFileInfo so the click handlers can get the file back.
            RadioButton rd = new RadioButton();
            rd.Content = file.Name;
            rd.Tag = file;
            // Names ending with the localized text 1072 get the project background; all others get
            // the test background.
            if (file.FileInfo.Name.EndsWith(ObdeVio.MultiLanguage.GetText(1072), StringComparison.CurrentCultureIgnoreCase))
                rd.Background = projectFileImage;
            else
                rd.Background = testFileImage;
            rd.Style = (Style)this.FindResource("DHFileRadioStyle");
            rd.Click += new RoutedEventHandler(radio_Click);
            rd.MouseDoubleClick += new MouseButtonEventHandler(radio_MouseDoubleClick);
            return rd;
        }
        #endregion

        #region 目录点击选中
        /// <summary>
        /// 工程目录改变刷新文件列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void leftTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Rebuilds the buttons from dr.Files and keeps the earlier choice where it can,
            // matching the selected button's Content by text and falling back to index 0. For
            // example, with b selected and a new list a, b, c, the index becomes 1; if b is
            // missing, or nothing was selected, the first file is chosen.
            DirectoryRecord dr = e.NewValue as DirectoryRecord;
            // Returns without clearing anything, so the previous files stay shown when the item is
            // not a directory record or has no files.
            if (dr == null || dr.Files == null)
                return;
            // The current filter is assigned to the record before its files are read.
            dr.FileType = m_eFileType;

            wpFiles.Children.Clear();
            System.Collections.Generic.IEnumerable<DHFileInfo> listFiles = dr.Files;
            foreach (DHFileInfo file in listFiles)
            {
                RadioButton rd = CreateRadioButton(file);
                wpFiles.Children.Add(rd);
            }
            if (listFiles.Count() > 0)
            {
                int index = 0;
                if (SelectedFile == null)
                    SelectedFile = dr.Files.ToArray()[0];
                else
                {
                    foreach (RadioButton rd in wpFiles.Children)
                    {
                        if (SelectRadioButton != null && rd.Content.Equals(SelectRadioButton.Content))
                        {
                            index = wpFiles.Children.IndexOf(rd);
                            break;
                        }
                    }
                    // ToArray enumerates dr.Files again; the index stays valid only while it
                    // yields the same files as the loop above.
                    SelectedFile = dr.Files.ToArray()[index];
                }

                RadioButton rd1 = wpFiles.Children[index] as RadioButton;
                SelectRadioButton = rd1;
                rd1.IsChecked = true;
                rd1.Focus();
            }
            else
                SelectedFile = null;
            // The list shows the same sequence as the buttons, which keeps their indexes aligned;
            // the view type is then restored and analysis reloaded.
            lvFiles.ItemsSource = listFiles;
            InitFileViewType();
            LoadAnalysis();
        }

        /// <summary>
        /// 鼠标双击打开文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radio_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RadioButton rd = sender as RadioButton;
            if (rd == null)
                return;
            // Selects the double-clicked button's file, then opens it through OpenFile.
            SelectRadioButton = rd;
            SelectedFile = rd.Tag as DHFileInfo;
            OpenFile(SelectedFile);
        }
        /// <summary>
        /// 打开选中文件
        /// </summary>
        /// <param name="file"></param>
        private void OpenFile(DHFileInfo file)
        {
            if (file == null)
                return;
            if (IsAnalysis)
            {
                CloseAllFile();
                OpenSolution(this, new ObdeVio.FileEventArgs(file.FileInfo.FullName, true));
            }
        }
        /// <summary>
        /// 列表框响应双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DHFileInfo file = lvFiles.SelectedItem as DHFileInfo;
            if (file == null)
            {
                if (lvFiles.SelectedItem == null)
                    return;
            }
            OpenFile(file);
        }
        /// <summary>
        /// 文件按钮选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radio_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rd = sender as RadioButton;
            if (rd == null)
            {
                return;
            }
            // Only updates the selection; the channel list is not reloaded on a button click.
            SelectRadioButton = rd;
            SelectedFile = rd.Tag as DHFileInfo;
        }

        #endregion

        /// <summary>
        /// Read by lvChnInfo_SelectionChanged to choose the previewed signal; setting it raises no
        /// change notification.
        /// </summary>
        public WPFChannelInfo SelectedChannelInfo { get; set; }
        #region 通道操作

        /// <summary>
        /// 关闭所有分析
        /// </summary>
        public void CloseAllFile()
        {
            // Null entries are skipped, and the list is cleared afterwards so each analysis is
            // closed only once.
            for (int i = 0; i < AnalysisList.Count; i++)
            {
                if (AnalysisList[i] == null)
                    continue;

                AnalysisList[i].CloseAllFile();
            }
            AnalysisList.Clear();
        }
        /// <summary>
        /// 获取运行的时域信号
        /// </summary>
        private List<TimeSignal> GetRunTimeSignal(Run run)
        {
            // Looks up each SignalInfo of the run's time analysis by type and serial number, and
            // drops lookups that are not TimeSignal; a null run gives an empty list.
            List<TimeSignal> lstTimeSignal = new List<TimeSignal>();
            if (run == null)
                return lstTimeSignal;
            Algorithm.AnalysisTime app = run.GetTimeAnalysis();
            List<SignalInfo> signalList = app.GetSignalInfo();

            TimeSignal aTimeSignal = null;
            foreach (SignalInfo info in signalList)
            {
                aTimeSignal = app.FindSignal(info.SignalType, info.SerialNumber) as TimeSignal;
                if (aTimeSignal != null)
                lstTimeSignal.Add(aTimeSignal);
            }
            return lstTimeSignal;
        }


        private void LoadAnalysis()
        {
            // Picks where the runs come from: the open project's in-memory runs when the path
            // matches it, ignoring case; each parsed run path for names ending with the text 1072;
            // or the file itself for names ending with 1073. Exceptions are only traced, so the
            // channel rows can stay from the last load.
            try
            {
                // With nothing selected, the run data and channel rows are cleared and the preview
                // is reset.
                if (SelectedFile == null)
                {
                    dicRunSignal.Clear();
                    if (this.WPFChannelInfoes != null)
                        this.WPFChannelInfoes.Clear();
                    dhdataPreview.ShowSignal(null, new PreviewControl.CursorInfo(), false, true, null);
                    return;
                }
                // Analyses from the previous selection are closed before new ones are made.
                CloseAllFile();
                string strSelectedFile = SelectedFile.FileInfo.FullName;
                List<string> runs = Project.DHProject.ParseRunsPath(strSelectedFile, mainController);
                dicRunSignal.Clear();
                Project.DHProject project = mainController.GetIProject() as Project.DHProject;
                if (string.Compare(project.GetProjectPath(), strSelectedFile, true) == 0)
                {
                    foreach (Run run in project.Runs)
                    {
                        List<TimeSignal> lstTimeSignal;
                        lstTimeSignal = GetRunTimeSignal(run);
                            dicRunSignal.Add(new NameAndTimeSignal(run.GetShowName(), lstTimeSignal));
                    }
                }
                else if(strSelectedFile.EndsWith(ObdeVio.MultiLanguage.GetText(1072), StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (string run in runs)
                    {
                        AddRunPath(project, run);
                    }
                }
                else if (strSelectedFile.EndsWith(ObdeVio.MultiLanguage.GetText(1073), StringComparison.CurrentCultureIgnoreCase))
                {
                    AddRunPath(project, strSelectedFile);
                }
                FillListView();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        private void AddRunPath(Project.DHProject project, string run)
        {
            // A run the project already holds is reused with its signals; otherwise a separate
            // AnalysisTime is built from the run's files.
            Run tRun = project.GetRunFromPath(run);
            if (tRun != null)
            {
                List<TimeSignal> runTimeSignal = GetRunTimeSignal(tRun);
                dicRunSignal.Add(new NameAndTimeSignal(tRun.GetShowName(), runTimeSignal));
                return;
            }
            // The entry is added before loading, and since it holds this same list object, signals
            // found below still appear in it; a failed load leaves the run with no signals.
            List<TimeSignal> lstTimeSignal = new List<TimeSignal>();
            // Splits the path: for C:\tests\run1.data, index is the last backslash, path becomes
            // C:\tests\ and name becomes run1, and the data file read below is path + name +
            // ".data".
            int index = run.LastIndexOf("\\");
            string path = run.Substring(0, index + 1);
            int dotIndex = run.LastIndexOf(".");
            string name = run.Substring(index + 1, dotIndex - index - 1);
            dicRunSignal.Add(new NameAndTimeSignal(name, lstTimeSignal));
            {
                Algorithm.AnalysisTime app = new Algorithm.AnalysisTime();
                // Registered before loading, so CloseAllFile closes it even when loading fails.
                AnalysisList.Add(app);
                app.SetDir(path);
                SampleDataCollect dataCollect = new SampleDataCollect();
                EventCollect eventCollect = new EventCollect();
                eventCollect.m_SampleDataCollect = dataCollect;
                app.SetCollect(dataCollect, eventCollect);
                app.SetAnalysisOnLineStatus(false);
                Project.Run.ReadEventAndDataInfo(path + name + ".data", dataCollect, eventCollect);
                string xml = app.GetAnalysisPath();
                try
                {
                    // Settings come from the Analysis node of the XML at the path the analysis
                    // object reports; errors here are shown to the user instead of traced.
                    System.Xml.XmlNode node = ObdeVio.Utility.GetXmlNode(xml, "Analysis");
                    app.LoadAnalysis(path, node, false, false);
                    node = null;
                    List<SignalInfo> signels = app.GetSignalInfo();
                    TimeSignal aTimeSignal = null;
                    foreach (SignalInfo info in signels)
                    {
                        aTimeSignal = app.FindSignal(info.SignalType, info.SerialNumber) as TimeSignal;
                        if (aTimeSignal != null)
                            lstTimeSignal.Add(aTimeSignal);
                    }
                }
                catch (Exception ex)
                {
                    DHMsgBox.Show(ex.Message, DHMsgBoxIcon.Error);
                }
            }
        }

        private void FillListView()
        {
            // A new collection replaces the old one, raising PropertyChanged so bindings pick it
            // up; each run's signals are sorted in place, and only switched-on signals get a row.
            this.WPFChannelInfoes = new ObservableCollection<WPFChannelInfo>();
            foreach (NameAndTimeSignal foundRun in dicRunSignal)
            {
                foundRun.lstTimeSignal.Sort(Algorithm.Signal.SortSignal);
                foreach (TimeSignal AChannel in foundRun.lstTimeSignal)
                {
                    if (AChannel.IsSignalStatusON() == false)
                        continue;
                    Algorithm.TimeChnAttri aChnAttri = AChannel.GetTimeAttri();
                    //获取分析通道起始时间
                    DateTime AnalysisStartTime = DateTime.FromBinary(AChannel.GetStartSampleTime(0));
                    //获取通道分析文件采样率
                    float iSampleRate = AChannel.GetSampleFreq();
                    //获取通道分析文件长度(以秒计量)
                    double iChannelLength = AChannel.GetTotalDataCount() / iSampleRate;
                    // The fraction becomes whole milliseconds, dropping anything below 1 ms;
                    // 150.25 s becomes 0:02:30 and 250 ms, shown as 0:02:30.25 because FFF drops
                    // trailing zeros.
                    System.TimeSpan ts = new System.TimeSpan(0, 0, 0, (int)iChannelLength, (int)((iChannelLength - (int)iChannelLength) * 1000));
                    string strTimeShow = ts.ToString(@"h':'mm':'ss'.'FFF");
                    WPFChannelInfo AChInfo = new WPFChannelInfo();
                    // With zero milliseconds FFF leaves a bare trailing dot, so 150 s gives
                    // 0:02:30. and the dot is replaced by a space.
                    AChInfo.RecordTime = strTimeShow.EndsWith(".") ? strTimeShow.Replace('.',' ') : strTimeShow;
                    AChInfo.Signal = AChannel;
                    AChInfo.RunName = foundRun.FileName;
                    AChInfo.ChannelNumber = aChnAttri.GetChannelName();
                    AChInfo.Tag = AChannel.GetSignalDetail();
                    AChInfo.StrMeasureType = Channel.IniCfgQuery.GetMeasureTypeName(aChnAttri.m_MeasureType);
                    AChInfo.Meterage = Channel.IniCfgQuery.GetMeasureMeterageName(aChnAttri.m_MeterageType);
                    AChInfo.Unit = AChannel.GetUnit();
                    AChInfo.SampleFrequency = (ObdeVio.ExtFun.FreqFormat(AChannel.GetSampleFreq())) + "Hz";
                    AChInfo.StartTime = AnalysisStartTime.ToString("yyyy-MM-dd HH:mm:ss");
                    WPFChannelInfoes.Add(AChInfo);
                }
            }
            // Selects the first row when lvChnInfo already holds items, so the preview shows a
            // signal.
            if (lvChnInfo.Items.Count > 0)
                lvChnInfo.SelectedItem = WPFChannelInfoes[0];
        }
        #endregion

        private void lvFiles_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The selection is cleared before the list handles the click.
            SelectedFile = null;
            SelectRadioButton = null;
            lvFiles.InputHitTest(e.GetPosition(this));
        }

        private void lvFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every list selection change reloads the analysis for SelectedFile.
            LoadAnalysis();
        }

        private void wpFiles_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        #region IContorl Interface
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        private void lvChnInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void lvChnInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A fresh CursorInfo is passed each time; a null SelectedChannelInfo clears the
            // preview.
            PreviewControl.CursorInfo sca = new PreviewControl.CursorInfo();
            if (SelectedChannelInfo == null)
                dhdataPreview.ShowSignal(null, sca, false, true, null);
            else
            dhdataPreview.ShowSignal(SelectedChannelInfo.Signal, sca, false, true, null);
        }

        //隐藏-展开
        double downHeight;
        private void MouseDownHide_click(object sender, MouseButtonEventArgs e)
        {
            // Collapsing keeps the row height only if it was a fixed pixel value, else NaN, then
            // shrinks the row to Auto with a 5-pixel minimum.
            if (gridRight.Visibility == Visibility.Visible)
            {
                downSplit.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
                downHeight = downRow.Height.IsAbsolute ? downRow.Height.Value : double.NaN;
                downRow.Height = new GridLength(1, GridUnitType.Auto);
                gridRight.Visibility = Visibility.Collapsed;
                downRow.MinHeight = 5;
                downSplit.TabIndex = 1;
            }
            else
            {
                // Restoring puts back the kept height, or Auto when none was kept, and raises the
                // minimum to 200; the splitter behaviour and TabIndex switch back with it.
                downSplit.ResizeBehavior = GridResizeBehavior.PreviousAndCurrent;
                if (Double.IsNaN(downHeight))
                {
                    if (!downRow.Height.IsAuto)
                        downRow.Height = new GridLength(1, GridUnitType.Auto);
                }
                else
                    downRow.Height = new GridLength(downHeight);
                gridRight.Visibility = Visibility.Visible;
                downRow.MinHeight = 200;
                downSplit.TabIndex = 0;
            }
        }

        public void SetQuery(Common.IMainController query)
        {
            // Must run before the control loads: it stores the controller, reads the project and
            // system parameters that the Loaded handler and InitFileViewType use, and sets up the
            // tree and the preview chart.
            DirectoryRecord.IsAnylsis = true;
            m_MainControlQuery = query;
            m_ProjectParam = m_MainControlQuery.GetProjectRunParam();
            m_SystemParam = m_MainControlQuery.GetSystemParam();
            leftTreeView.SetParam(m_ProjectParam, m_MainControlQuery.GetExportParam());
            dhdataPreview.GetChat().SetStyleParam(query.GetChartStyle().GetStyle());
            dhdataPreview.GetChat().SetAutoScaleCoief(m_MainControlQuery.GetAutoScaleCoief());
        }
        private void InitFileViewType()
        {
            // Restores the saved view by simulating a click on the matching toggle: btnFormat2 for
            // list mode, btnFormat otherwise.
            ToggleButton tbtn = btnFormat;
            if (m_SystemParam.IsListInAnalysisSetupFilesView)
            {
                tbtn = btnFormat2;
            }
            btnFormat_Click(tbtn, null);
        }
    }

}
