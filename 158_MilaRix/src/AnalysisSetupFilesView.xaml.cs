/*
 * A WPF control for browsing project folders, choosing a project or run file, and previewing the
 * time signals that file holds. Choosing a folder in the left tree rebuilds the file list as
 * radio-button tiles and as a list view, both built from one sorted list, then selects a file and
 * calls LoadAnalysis. LoadAnalysis gathers each run's signals into dicRunSignal, and FillListView
 * turns them into the channel rows whose selected signal goes to dhdataPreview. SetQuery has to
 * run before the control loads, because the Loaded handler and the file commands read the
 * parameters and controller it stores. AnalysisTime objects built for runs outside the open
 * project are kept in AnalysisList, and CloseAllFile closes them before each reload, open, delete
 * and unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Collections.ObjectModel;
using Channel;
using Project;

using Common;
using FenbeVel;
using ParamCommonControl;
using ObdeVio;
using Algorithm;
using PreviewControl;

namespace MilaRix
{
    public partial class AnalysisSetupFilesView : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Each constant is both the name and the text of a RoutedUICommand built in
        /// CutCopyAndPaste.
        /// </summary>
        public const string LOAD = "Load";
        public const string RENAME = "ReName";

        //弹出菜单
        private ContextMenu fileMenu;

        /// <summary>
        /// The setter raises PropertyChanged. CommonCanExecute reads this value, so null disables
        /// the load, rename and delete commands.
        /// </summary>
        public FenbeVel.DHFileInfo SelectedFile
        {
            get { return _selectedFile; }
            set
            {
                _selectedFile = value;
                OnPropertyChanged("SelectedFile");
            }
        }

        /// <summary>
        /// This is the tile in wpFiles for the selected file. ReNameFile and DeleteOnExecute use
        /// its index in wpFiles as the file's index in the list view, so both views must stay in
        /// the same order.
        /// </summary>
        public System.Windows.Controls.RadioButton SelectRadioButton { get; set; }

        /// <summary>
        /// LoadOnExecute and OpenFile raise this with the file's full path and without a null
        /// check, so a handler must be attached whenever IsAnalysis is true.
        /// </summary>
        public event EventHandler<FileEventArgs> OpenSolution;
        /// <summary>
        /// The value is also written to the static DirectoryRecord.IsAnylsis, which every record
        /// shares. Files are only opened through OpenSolution when this is true.
        /// </summary>
        public bool IsAnalysis
        {
            get { return _isAnalysis; }
            set
            {
                _isAnalysis = value;
                FenbeVel.DirectoryRecord.IsAnylsis = value;
            }
        }


        /// <summary>
        /// SetQuery assigns this and mainController to the same object.
        /// </summary>
        private IMainController m_MainControlQuery;
        private ProjectRunParam m_ProjectParam;
        private DHSystemParam m_SystemParam;



        ObservableCollection<DirectoryRecord> directory = new ObservableCollection<DirectoryRecord>();
        /// <summary>
        /// Holds the analyses that AddRunPath builds from disk for runs the project does not hold.
        /// This view owns them, and CloseAllFile closes and drops them.
        /// </summary>
        List<AnalysisTime> AnalysisList = new List<AnalysisTime>();
        ObservableCollection<MenuItem> menuItems;
        public IMainController mainController { get; set; }
        public string DefaultFolder;
        private DHFileInfo _selectedFile;
        private bool _isAnalysis;
        /// <summary>
        /// This is static, so the chosen file type outlives an instance and is shared by all of
        /// them. It defaults to GY201Time and is stamped onto each DirectoryRecord the tree
        /// selects.
        /// </summary>
        private static FenbeVel.DHFileTypeEnum m_eFileType = FenbeVel.DHFileTypeEnum.GY201Time;
        /// <summary>
        /// Holds one entry per run: its display name, a map from each signal to its hardware
        /// channel, and its analysis. LoadAnalysis rebuilds it and FillListView reads it.
        /// </summary>
        private List<NameAndTimeSignal> dicRunSignal = new List<NameAndTimeSignal>();
        private System.Windows.Media.Brush projectFileImage;
        private System.Windows.Media.Brush testFileImage;

        /// <summary>
        /// InitializeComponent must come first because every later step uses named elements. The
        /// brushes are loaded before any tile is created, and SetDisplay ends by calling Init.
        /// </summary>
        public AnalysisSetupFilesView()
        {
            this.InitializeComponent();
            InitBrush();
            dhdataPreview.InitDataPreview(null);
            SetDisplay();

        }
        /// <summary>
        /// The file-type text set here is overwritten by Init's switch whenever m_eFileType matches
        /// one of its three cases.
        /// </summary>
        private void SetDisplay()
        {
            label2.Content = MultiLanguage.GetText(126);
            
            tbFileType.Text = MultiLanguage.GetText(133);
            menuItem0.Header = MultiLanguage.GetText(133);
            menuItem1.Header = MultiLanguage.GetText(289);
            menuItem2.Header = MultiLanguage.GetText(290);

            gridViewColumn0.Header = MultiLanguage.GetText(138);
            gridViewColumn1.Header = MultiLanguage.GetText(140);
            Init();
        }

        private void InitBrush()
        {
            projectFileImage = ImageNameDefine.GetConfigBrush("projectfile.jpg");
            testFileImage = ImageNameDefine.GetConfigBrush("testfile.JPG");
        }


        /// <summary>
        /// Hooks the Loaded, Unloaded and tree-selection handlers, attaches the context menu to
        /// gridRight, and makes the control its own DataContext so XAML bindings resolve against
        /// its properties. The switch shows the menu label of the static file type. Any other enum
        /// value keeps the text from SetDisplay.
        /// </summary>
        private void Init()
	    {
             fileMenu = new ContextMenu();           
             directory = new ObservableCollection<DirectoryRecord>();
             menuItems = new ObservableCollection<MenuItem>();
             CutCopyAndPaste();

            this.Loaded += DefaultView_Loaded;
            this.Unloaded += AnalysisSetupFilesView_Unloaded;
            
            leftTreeView.TreeViewSelectedItemChanged += leftTreeView_SelectedItemChanged;
            this.gridRight.ContextMenu = fileMenu;
            this.DataContext = this;
            switch (m_eFileType)
            {
                case DHFileTypeEnum.DHData71:
                    tbFileType.Text = menuItem0.Header as string;
                    break;
                case DHFileTypeEnum.GY201Time:
                    tbFileType.Text = menuItem1.Header as string;
                    break;
                case DHFileTypeEnum.GY201Freq:
                    tbFileType.Text = menuItem2.Header as string;
                    break;
            }
	    }

        /// <summary>
        /// After unhooking the handlers, the Unloaded handler is called directly with nulls,
        /// because it will no longer fire on its own. This closes the analyses this view opened.
        /// </summary>
        public void Dispose()
        {
            rightGrid.Children.Clear();

            this.Loaded -= DefaultView_Loaded;
            this.Unloaded -= AnalysisSetupFilesView_Unloaded;

            leftTreeView.TreeViewSelectedItemChanged -= leftTreeView_SelectedItemChanged;

            this.dhdataPreview.Dispose();
            AnalysisSetupFilesView_Unloaded(null, null);
        }
        private void AnalysisSetupFilesView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.CloseAllFile();
        }

        /// <summary>
        /// Writes this instance's flag back into the shared static before the tree is built,
        /// because SetQuery sets that static to true. A null m_ProjectParam (SetQuery not yet
        /// called) fails here.
        /// </summary>
        void DefaultView_Loaded(object sender, RoutedEventArgs e)
        {
            DirectoryRecord.IsAnylsis = _isAnalysis;

            leftTreeView.SetFileShowTreeView(m_ProjectParam.CreateProjectDir);

            LoadAnalysis();
        }

        public void SetMenuButton(Dictionary<string, MenuButton> MenuButtons)
        {
        }

        /// <summary>
        /// Renames the selected file in place and updates both views. A name ending in localized
        /// text 1073, the suffix LoadAnalysis treats as a single run, is refused. The index comes
        /// from the list view or from the tiles, depending on which view btnFormat shows.
        /// </summary>
        void ReNameFile()
        {
            if (SelectedFile == null)
            {
                DHMsgBox.Show(255);
                return;
            }
            if (SelectedFile.FileInfo.Name.EndsWith(MultiLanguage.GetText(1073), StringComparison.CurrentCultureIgnoreCase))
            {
                DHMsgBox.Show(1074);
                return;
            }
            IList<DHFileInfo> ls = lvFiles.ItemsSource as IList<DHFileInfo>;
            int index = -1;
            if (!btnFormat.IsChecked.Value)
            {
                index = ls.IndexOf(this.SelectedFile);
            }
            else
            {
                index = wpFiles.Children.IndexOf(this.SelectRadioButton);
            }
            if (index == -1)
            {
                DHMsgBox.Show(255);
                return;
            }
            string fileName = "";

            // An empty return means the dialog was cancelled. The callback's value is used as a
            // path: the old extension is appended, it is compared with the old full name, checked
            // for existence and passed to MoveTo.
            string newName = WpfUtil.SaveFile(this.SelectedFile.FileInfo.DirectoryName, 0, (name) => { fileName = name; }, 190);
            if (newName != "")
            {
                fileName += this.SelectedFile.FileInfo.Extension;
                // Renaming to the same path, ignoring case, does nothing.
                if (string.Compare(fileName, this.SelectedFile.FileInfo.FullName, true) == 0)
                {
                    return;
                }
                if (System.IO.File.Exists(fileName))
                {
                    DHMsgBox.Show(1137);
                    return;
                }
                System.IO.FileInfo file = new System.IO.FileInfo(this.SelectedFile.FileInfo.FullName);
                // MoveTo updates this FileInfo to the new path, so the DHFileInfo built from it
                // below points at the renamed file. SelectedFile still holds the old path.
                file.MoveTo(fileName);
                // For an ordinary file the old path is not a directory, so the views are updated.
                // Otherwise message 189 is shown.
                if (!System.IO.Directory.Exists(this.SelectedFile.FileInfo.FullName))
                {
                    if (mainController != null)
                    {
                        DHProject project = mainController.GetIProject()as DHProject;
                        if (project != null)
                        {
                            // When the renamed file is the open project, the project is told its
                            // new path.
                            if (project.GetProjectPath() == ls[index].FileInfo.FullName)
                            {
                                project.ChangeProjectPath(fileName);
                            }
                        }

                    }

                    // Using the same index for the tiles and the list relies on both coming from
                    // one sorted list in leftTreeView_SelectedItemChanged.
                    var rd = wpFiles.Children[index] as RadioButton;
                    rd.Content = newName;
                    DHFileInfo info = new DHFileInfo { FileInfo = file };
                    // The handler is detached while the entry is swapped and reselected, so
                    // lvFiles_SelectionChanged does not run LoadAnalysis in the middle of the
                    // update.
                    lvFiles.SelectionChanged -= lvFiles_SelectionChanged;
                    ls.RemoveAt(index);
                    ls.Insert(index, info);
                    this.SelectedFile = info;
                    lvFiles.SelectionChanged += lvFiles_SelectionChanged;
                    rd.Tag = info;
                    this.SelectRadioButton = rd; 
                }
                else
                {
                    DHMsgBox.Show(189);
                }
            }
        }

        /// <summary>
        /// Maps the clicked header to a file type by comparing text. Anything that is not the first
        /// or second item becomes GY201Freq. Clearing the selection makes the refreshed list select
        /// its first file.
        /// </summary>
        private void MenuFileType_Click(object sender, RoutedEventArgs e)
        {
            popFileType.IsOpen = false;
            MenuItem mItem = e.OriginalSource as MenuItem;
            tbFileType.Text = mItem.Header as string;
            DirectoryRecord selectedItem = this.leftTreeView.GetTreeView().SelectedItem as DirectoryRecord;
            if (mItem.Header.ToString().Equals(this.menuItem0.Header.ToString()))
            {
                m_eFileType = FenbeVel.DHFileTypeEnum.DHData71;
            }
            else if (mItem.Header.ToString().Equals(this.menuItem1.Header.ToString()))
            {
                m_eFileType = FenbeVel.DHFileTypeEnum.GY201Time;
            }
            else
            {
                m_eFileType = FenbeVel.DHFileTypeEnum.GY201Freq;
            }
            if (selectedItem != null)
            {
                selectedItem.FileType = m_eFileType;
            }
            SelectedFile = null;
            SelectRadioButton = null;
            // Replays the tree selection with the current record so the file list is rebuilt for
            // the new type. That handler already calls LoadAnalysis, and the extra call below
            // covers the case where it returns early for a null record or null Files.
            leftTreeView_SelectedItemChanged(leftTreeView, new RoutedPropertyChangedEventArgs<object>(null, selectedItem));
            
            LoadAnalysis();
        }

        private void btnFileType_Click(object sender, RoutedEventArgs e)
        {
            popFileType.IsOpen = true;
        }



        /// <summary>
        /// Builds the three context-menu entries: Load (Ctrl+L), Rename (Ctrl+R) and the standard
        /// Delete command. All of them share CommonCanExecute. The bindings live on this control,
        /// so the shortcuts act while focus is inside it.
        /// </summary>
        public void CutCopyAndPaste()
        {
            var LoadCmd = new RoutedUICommand(LOAD,
                          LOAD,
                          this.GetType(),
                          new InputGestureCollection{
                    new KeyGesture(Key.L, ModifierKeys.Control
                    )});


            MenuItem loadItem = new MenuItem
             {
                 Icon = FindResource("image51"),
                 Style = (Style)FindResource("DHMenuItemStyle")
             };

            loadItem.Header = MultiLanguage.GetText(10);

            loadItem.Command = LoadCmd;
            fileMenu.Items.Add(loadItem);

            CommandBindings.Add(new CommandBinding
            (LoadCmd,
              new ExecutedRoutedEventHandler(LoadOnExecute),
              new CanExecuteRoutedEventHandler(CommonCanExecute)));

             var ReNameCmd = new RoutedUICommand(RENAME,
                   RENAME,
                   this.GetType(),
                   new InputGestureCollection{
                    new KeyGesture(Key.R, ModifierKeys.Control
                    )});

               MenuItem renameItem = new MenuItem
               {
                   Icon = FindResource("image52"),
                   Style = (Style)FindResource("DHMenuItemStyle")
               };

             renameItem.Header = MultiLanguage.GetText(12);

             renameItem.Command = ReNameCmd;
             
             fileMenu.Items.Add(renameItem);

             CommandBindings.Add(new CommandBinding
                (ReNameCmd,
                  new ExecutedRoutedEventHandler(RenameOnExecute),
                  new CanExecuteRoutedEventHandler(CommonCanExecute)));

             MenuItem deleteItem = new MenuItem
             {
                 Icon = FindResource("image53"),
                 Style = (Style)FindResource("DHMenuItemStyle")
             };

             deleteItem.Header = MultiLanguage.GetText(13);

             deleteItem.Command = ApplicationCommands.Delete;

             fileMenu.Items.Add(deleteItem);

             CommandBindings.Add(new CommandBinding
                 (ApplicationCommands.Delete,
                   new ExecutedRoutedEventHandler(DeleteOnExecute),
                   new CanExecuteRoutedEventHandler(CommonCanExecute)));

        }

        void CommonCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = ( SelectedFile != null);
        }

        /// <summary>
        /// Does the same as OpenFile for the current selection, closing the analyses this view
        /// opened before raising OpenSolution.
        /// </summary>
        public void LoadOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            if (SelectedFile == null)
            {
                return;
            }
            if (this.IsAnalysis)
            {
                this.CloseAllFile();
                OpenSolution(this, new FileEventArgs(SelectedFile.FileInfo.FullName, true));
            }
        }

        public void RenameOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ReNameFile();
        }

        /// <summary>
        /// Deletes the selected file and every run directory that the project reports for it, after
        /// a confirmation listing those runs. The open project's own file is refused with message
        /// 1021.
        /// </summary>
        public void DeleteOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            DHFileInfo info = SelectedFile;
            if (info == null)
            {
                return;
            }
            FileInfo file = info.FileInfo;

            string proPath = mainController.GetIProject().GetProjectInfo().strProjectPath;
            if (proPath == file.FullName)
            {
                DHMsgBox.Show(1021);
                return;
            }

            List<string> strRunNames = mainController.GetIProject().GetAllRunFullPath(file.FullName, false);

            string strRuns = MultiLanguage.GetText(1407);

            // Each run is added quoted with a trailing comma. After the twentieth name (i reaches
            // 19) an ellipsis is added and the loop stops, so 25 runs show 20 names followed by
            // "...".
            for (int i = 0; i < strRunNames.Count; i++)
            {
                strRuns += Environment.NewLine + "\"" + strRunNames[i] + "\",";
                if (i > 18)
                {
                    strRuns += Environment.NewLine + "...";
                    break;
                }
            }
            if (strRunNames.Count > 0)
            {
                // Drops the last comma, which is the one after the final name shown, even when an
                // ellipsis follows it.
                strRuns = strRuns.Remove(strRuns.LastIndexOf(','), 1);
            }
            // A false answer means the user declined, and nothing is deleted.
            if (!DHMsgBox.Show(strRuns, DHMsgBoxIcon.Question))
            {
                return;
            }
            try
            {
                // Closes the analyses this view opened before their directories are removed.
                CloseAllFile();
                for (int i = 0; i < strRunNames.Count; i++)
                {
                    // Run directories are deleted permanently and recursively. Only the selected
                    // file goes to the recycle bin.
                    Directory.Delete(strRunNames[i], true);
                }
                
                // A non-empty return is error text. The message is shown, but the entry is still
                // removed from the views below.
                string error = DeleteAPI.DeleteToRecycled(info.FileInfo.FullName);
                if (!string.IsNullOrEmpty(error))
                {
                    DHMsgBox.Show(1138);
                }

                // ItemsSource is the List<DHFileInfo> assigned in
                // leftTreeView_SelectedItemChanged. With no tile selected, the list index is used.
                // Otherwise the tile's index is used, and the same index is removed from both
                // views.
                var ls = lvFiles.ItemsSource as List<DHFileInfo>;
                int index = -1;
                if (SelectRadioButton == null)
                {
                    index = ls.IndexOf(info);
                }
                else
                {
                    index = wpFiles.Children.IndexOf(this.SelectRadioButton);
                }
                wpFiles.Children.RemoveAt(index);
                SelectRadioButton = null;
                ls.RemoveAt(index);

                // The file's folder goes too, but only once nothing else is left in it.
                if (Directory.GetFileSystemEntries(file.DirectoryName).Length == 0)
                {
                    // The recursive flag has no effect here because the folder is already empty.
                    Directory.Delete(file.DirectoryName, true);
                }
                // Rebuilds the tree so the deleted file, and a removed folder, disappear.
                FreshTreeView();
            }
            catch (Exception ex)
            {
                DHMsgBox.Show(string.Format(MultiLanguage.GetText(143), info.FileInfo.Name));
            }

        }

        /// <summary>
        /// Rebuilds the tree from the project directory.
        /// </summary>
        private void FreshTreeView()
        {
            leftTreeView.SetFileShowTreeView(m_ProjectParam.CreateProjectDir);

        }

        /// <summary>
        /// Returns true only when the user chose a folder and project creation succeeded. If a run
        /// is opened directly, the variant that keeps the current project open is used. On success
        /// the selection is cleared and the tree selection is replayed so the list shows the new
        /// file.
        /// </summary>
        public bool NewProject()
        {
            IProject project = m_MainControlQuery.GetIProject();
            string selectDir = project.GetUseSelectProjectPath(m_ProjectParam.CreateProjectDir);
            bool bOk = false;
            if (!string.IsNullOrEmpty(selectDir))
            {
                
                if (project.IsDirectOpenRun())                
                {
                    bOk = project.NewProjectNotClosePrj(selectDir);
                }
                else
                {
                    bOk = project.NewProject(selectDir);
                }                
                if (bOk)
                {
                    SelectedFile = null;
                    SelectRadioButton = null;
                    DirectoryRecord selectionRecord = this.leftTreeView.GetTreeView().SelectedItem as DirectoryRecord;
                    leftTreeView_SelectedItemChanged(leftTreeView, new RoutedPropertyChangedEventArgs<object>(null, selectionRecord));
                }
                                
            }
            return bOk;
        }

        /// <summary>
        /// btnFormat switches to tiles (svFiles) and the other button switches to the list view.
        /// The saved flag is true for the list view. InitFileViewType calls this with a null event
        /// argument.
        /// </summary>
        private void btnFormat_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            bool isShowFileTreeView = true;
            if (toggleButton.Name == "btnFormat")
            {
                svFiles.Visibility = System.Windows.Visibility.Visible;
                lvFiles.Visibility = Visibility.Hidden;
                btnFormat.IsChecked = true;
                btnFormat2.IsChecked = false;
                isShowFileTreeView = false;
            }
            else
            {
                svFiles.Visibility = System.Windows.Visibility.Hidden;
                lvFiles.Visibility = Visibility.Visible;
                btnFormat.IsChecked = false;
                btnFormat2.IsChecked = true;
            }
            m_SystemParam.IsListInAnalysisSetupFilesView = isShowFileTreeView;
        }

        /// <summary>
        /// A name ending in localized text 1072, the suffix LoadAnalysis treats as a project, gets
        /// the project image. Any other name gets the test-file image. Tag holds the DHFileInfo so
        /// the click handlers can recover it.
        /// </summary>
        private RadioButton CreateRadioButton(DHFileInfo file)
        {
            RadioButton rd = new System.Windows.Controls.RadioButton
            {
                Content = file.Name,
                Background = (file.FileInfo.Name.EndsWith(MultiLanguage.GetText(1072), StringComparison.CurrentCultureIgnoreCase)) ? projectFileImage : testFileImage,
                Style = (Style)FindResource("DHFileRadioStyle"),
                Tag = file
            };
            rd.MouseDoubleClick += radio_MouseDoubleClick;
            rd.Click += radio_Click;
            return rd;
        }

        /// <summary>
        /// Rebuilds both file views for the chosen folder, sorted oldest first. A record with null
        /// Files leaves the views untouched. If a file was already selected, the tile whose text
        /// matches the previous tile is reselected. Otherwise, or when no tile matches, the first
        /// file is selected.
        /// </summary>
        private void leftTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var record = e.NewValue as DirectoryRecord;
            if (record == null || record.Files == null)
            {
                return;
            }
            record.FileType = m_eFileType;
            List<DHFileInfo> ls1 = new List<DHFileInfo>(record.Files);
            if (ls1.Count > 0)
                ls1.Sort(OrderByTime);
            wpFiles.Children.Clear();
            RadioButton rd;
            foreach (var ls in ls1)
            {
                rd = CreateRadioButton(ls);

                wpFiles.Children.Add(rd);

            }
            if (ls1.Count() > 0)
            {
                int index = 0;
                // With no previous file the first one is taken. When SelectedFile is set but
                // SelectRadioButton is null, index stays 0 as well.
                if (SelectedFile == null)
                {
                    SelectedFile = ls1[0];
                }
                else
                {
                    if (SelectRadioButton != null)
                    {
                        foreach (RadioButton btn in wpFiles.Children)
                        {
                            // Matching uses the displayed name and stops at the first match.
                            if (btn.Content.Equals(SelectRadioButton.Content))
                            {
                                index = wpFiles.Children.IndexOf(btn);
                                break;
                            }
                        }                      
                    }
                    SelectedFile = ls1[index];
                }
                RadioButton selectedRd = wpFiles.Children[index] as RadioButton;
                SelectRadioButton = selectedRd;
                selectedRd.IsChecked = true;
            }
            else
            {
                SelectedFile = null;
            }
            // Both views share ls1, which keeps list indexes and tile indexes aligned.
            lvFiles.ItemsSource = ls1;

            // Restores the saved view mode before the signals are loaded.
            InitFileViewType();

            LoadAnalysis();
        }

        /// <summary>
        /// Sorts oldest first by parsing the LastWriteTime strings with the current culture. A
        /// string that cannot be parsed throws FormatException out of Sort.
        /// </summary>
        private static int OrderByTime(DHFileInfo info1, DHFileInfo info2)
        {
            DateTime date1 = DateTime.Parse(info1.LastWriteTime);
            DateTime date2 = DateTime.Parse(info2.LastWriteTime);
            if (date1 > date2)
            {
                return 1;
            }
            else if (date1 < date2)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Selects the tile's file and then opens it.
        /// </summary>
        private void radio_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio == null)
            {
                return;
            }
            SelectRadioButton = radio;
            SelectedFile = radio.Tag as DHFileInfo;
            OpenFile(this.SelectedFile);
        }
        /// <summary>
        /// 打开一个文件
        /// </summary>
        /// <param name="file"></param>
        private void OpenFile(DHFileInfo file)
        {
            if (file == null)
            {
                return;
            }
            // Outside analysis mode nothing is opened.
            if (this.IsAnalysis)
            {
                this.CloseAllFile();
                OpenSolution(this, new FileEventArgs(file.FileInfo.FullName, true));
            }
        }

        private void lvFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.lvFiles.SelectedItem == null)
            {
                return;
            }
            DHFileInfo info = this.lvFiles.SelectedItem as DHFileInfo;
            OpenFile(info);
        }

        /// <summary>
        /// Only records the selection. The tile's Tag supplies the file.
        /// </summary>
        private void radio_Click(object sender, RoutedEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio == null)
            {
                return;
            }
            SelectRadioButton = radio;
            SelectedFile = radio.Tag as DHFileInfo; 
        }

        /// <summary>
        /// lvChnInfo_SelectionChanged reads this to choose the signal to preview. The setter raises
        /// no change notification.
        /// </summary>
        public WPFChannelInfo SelectedChannelInfo { get; set; }

        private ObservableCollection<WPFChannelInfo> _WPFChannelInfoes;
        /// <summary>
        /// FillListView replaces the whole collection on each load, and the setter raises the
        /// change notification.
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


        /// <summary>
        /// Closes each analysis that AddRunPath created and empties the list. A second call finds
        /// the list empty and does nothing.
        /// </summary>
        public void CloseAllFile()
        {
            for (int i = 0; i < AnalysisList.Count; i++)
            {
                if (AnalysisList[i] != null)
                {
                    AnalysisList[i].CloseAllFile();
                }
            }
            AnalysisList.Clear();
        }

        /// <summary>
        /// Collects the TimeSignals of a run's time analysis. Signals that do not resolve to a
        /// TimeSignal are skipped, and a null run gives an empty list.
        /// </summary>
        private List<TimeSignal> GetRunTimeSignal(Run run)
        {
            List<TimeSignal> ls = new List<TimeSignal>();
            if (run == null)
            {
                return ls;
            }
            AnalysisTime analysis = run.GetTimeAnalysis();
            List<SignalInfo> lsSignalInfo = analysis.GetSignalInfo();
            TimeSignal timeSignal = null;
            foreach (SignalInfo info in lsSignalInfo)
            {
                timeSignal = analysis.FindSignal(info.SignalType, info.SerialNumber) as TimeSignal;
                if (timeSignal != null)
                {
                    ls.Add(timeSignal);
                }
            }
            return ls;
        }


        /// <summary>
        /// With no selected file, clears the signal data and blanks the preview. Otherwise it
        /// closes earlier analyses and picks one of three cases. The open project's own path uses
        /// its loaded runs. A path ending in text 1072 loads each run path parsed from it. A path
        /// ending in text 1073 loads that single run. Any exception is traced and swallowed,
        /// leaving whatever was gathered so far.
        /// </summary>
        private void LoadAnalysis()
        {
            try
            {
                if (SelectedFile == null)
                {
                    dicRunSignal.Clear();
                    if (this.WPFChannelInfoes != null)
                    {
                        this.WPFChannelInfoes.Clear();
                    }
                    dhdataPreview.ShowSignal(null, new CursorInfo(), false, true, null);
                    return;
                }

                this.CloseAllFile();

                string path = SelectedFile.FileInfo.FullName;
                // The parsed run paths are only used in the project-file case below.
                List<string> runs = DHProject.ParseRunsPath(path, mainController);

                dicRunSignal.Clear();
                DHProject project = mainController.GetIProject() as DHProject;
                var prjPath = project.GetProjectPath();
                // The comparison ignores case.
                if (string.Compare(prjPath, path, true) == 0)
                {
                    foreach (Run run in project.Runs)
                    {
                        var runSignal = GetRunTimeSignalhanrdChannel(run);
                        dicRunSignal.Add(new NameAndTimeSignal(run.GetShowName(), runSignal, run.GetITimeAnalysis() as AnalysisTime));
                    }
                }
                else if (path.EndsWith(MultiLanguage.GetText(1072), StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (string run in runs)
                    {
                        AddRunPath(project, run);
                    }
                }
                else if (path.EndsWith(MultiLanguage.GetText(1073), StringComparison.CurrentCultureIgnoreCase))
                {
                    AddRunPath(project, path);
                }
                FillListView();
            }
            catch (System.Exception Exp)
            {
                System.Diagnostics.Trace.WriteLine(Exp.Message);
            }
        }
        /// <summary>
        /// 添加Run路径到字典
        /// </summary>
        /// <param name="project"></param>
        /// <param name="run"></param>
        private void AddRunPath(DHProject project, string run)
        {
            // A run the project already holds reuses its loaded analysis. Any other run gets a new
            // AnalysisTime read from disk and tracked in AnalysisList.
            Run pRun = project.GetRunFromPath(run);
            Dictionary<TimeSignal, HardChannel> runSignal;
            if (pRun != null)
            {
                runSignal = GetRunTimeSignalhanrdChannel(pRun);
                dicRunSignal.Add(new NameAndTimeSignal(pRun.GetShowName(), runSignal, pRun.GetITimeAnalysis() as AnalysisTime));
                return;
            }
            runSignal = new Dictionary<TimeSignal, HardChannel>();
            // For example, "a\b\Run1.ext" gives strDir "a\b\" and fileName "Run1". A path with no
            // '.' after its last backslash makes Substring throw, which LoadAnalysis catches.
            int iSplit = run.LastIndexOf("\\");
            string strDir = run.Substring(0, iSplit + 1);
            int i = run.LastIndexOf(".");
            string fileName = run.Substring(iSplit + 1, i - iSplit - 1);
            AnalysisTime analysis = new AnalysisTime();
            // The entry is added before loading. If a later step fails, the run stays listed with
            // an empty signal map and contributes no rows.
            dicRunSignal.Add(new NameAndTimeSignal(fileName, runSignal, analysis));           
            AnalysisList.Add(analysis);
            analysis.SetDir(strDir);

            SampleDataCollect dataCollect = new SampleDataCollect();
            EventCollect eventCollect = new EventCollect();
            eventCollect.m_SampleDataCollect = dataCollect;
            // The collections are wired into the analysis before ReadEventAndDataInfo fills them
            // from the run's .data file.
            analysis.SetCollect(dataCollect, eventCollect);
            analysis.SetAnalysisOnLineStatus(false);//分析文件
            Run.ReadEventAndDataInfo(strDir + fileName + ".data", dataCollect, eventCollect);
            string analysisPath = analysis.GetAnalysisPath();
            // Failures while loading or mapping channels are shown in an error box and not
            // rethrown.
            try
            {
                var channelGroup = Utility.GetXmlNode(analysisPath, "Analysis");
                analysis.LoadAnalysis(strDir, channelGroup, false, false);
                channelGroup = null;

                var channels = GetChannelManage(run);
                foreach (var channel in channels)
                {
                    var innersignals = analysis.GetSignalsBaseHardChannel(channel);
                    foreach (var s in innersignals)
                    {
                        // Dictionary.Add throws when the same signal comes back for a second
                        // channel, or when a signal is not a TimeSignal, because the key is then
                        // null.
                        runSignal.Add(s as TimeSignal, channel);
                    }
                }
            }
            catch (System.Exception Exp)
            {
                FenbeVel.DHMsgBox.Show(Exp.Message, DHMsgBoxIcon.Error);
            }
            
        }

        /// <summary>
        /// 获取run文件中的TimeSignal
        /// </summary>
        /// <param name="run"></param>
        /// <returns></returns>
        private Dictionary<TimeSignal, HardChannel> GetRunTimeSignalhanrdChannel(Run run)
        {
            Dictionary<TimeSignal, HardChannel> Ls_DicSignalChannel= new Dictionary<TimeSignal,HardChannel>();
            if (run == null)
            {
                return Ls_DicSignalChannel;
            }
            AnalysisTime analysis = run.GetTimeAnalysis();
            // Only analog channels are mapped, and each signal found for a channel is keyed to
            // that channel.
            var channels = run.GetChannelGroupManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            foreach (var channel in channels)
            {
                var innersignals = analysis.GetSignalsBaseHardChannel(channel);
                foreach (var s in innersignals)
                {
                    Ls_DicSignalChannel.Add(s as TimeSignal, channel);
                }
            }               
            return Ls_DicSignalChannel;
        }

        /// <summary>
        /// Reads the channel groups from the run file's "Run" node. Each GroupChannelManage child
        /// clears the manager before reading, so the last one wins. The null check below is always
        /// true because channelGroup is never reassigned.
        /// </summary>
        private List<HardChannel> GetChannelManage(string strRunPath)
        {
            List<HardChannel> ls = new List<HardChannel>();
            GroupChannelManage channelGroup = new GroupChannelManage();
            XmlNode node = Utility.GetXmlNode(strRunPath, "Run");
            if (node != null)
            {
                if (node.ChildNodes != null)
                {
                    for (int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        if (node.ChildNodes[i].Name == "GroupChannelManage")
                        {
                            channelGroup.ClearAllGroupChannel();
                            channelGroup.Read(node.ChildNodes[i]);
                        }
                    }
                }
            }
            if (channelGroup != null)
            {
                ls = channelGroup.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            }
            
            return ls;
        }


        /// <summary>
        /// 将信号放到ListView中显示
        /// </summary>
        private void FillListView()
        {
            // A new collection is assigned on each fill, so bound views pick up the replacement.
            WPFChannelInfoes = new ObservableCollection<WPFChannelInfo>();
            foreach (var info in dicRunSignal)
            {
                List<TimeSignal> TimeSignals = GetSignalFromDic(info.mDic);
                // Signals are sorted within each run, and runs keep their dicRunSignal order.
                TimeSignals.Sort(Signal.SortSignal);
                foreach (TimeSignal signal in TimeSignals)
                {
                     // Only signals whose status is on become rows.
                     if (signal.IsSignalStatusON())
                     {
                        // The start sample time is stored in DateTime binary form.
                        DateTime dateTime = DateTime.FromBinary(signal.GetStartSampleTime(0));
                         var attri = signal.GetTimeAttri();
                         float freq = signal.GetSampleFreq();
                         // The duration in seconds is the sample count divided by the sample rate.
                         // For example, 2500 samples at 1000 Hz give 2.5 s, which formats as
                         // "0:00:02.5".
                         double length = signal.GetTotalDataCount() / freq;
                         TimeSpan timeSpan = new TimeSpan(0, 0, 0, (int)length, (int)((length - (int)length) * 1000));
                         string timeStr = timeSpan.ToString(@"h\:mm\:ss\.FFF");
                         WPFChannelInfo item = new WPFChannelInfo()
                         {
                             RunName=info.FileName,
                             ChannelNumber = attri.GetChannelName(),                            
                             Tag = signal.GetSignalDetail(),
                             StrMeasureType = Channel.IniCfgQuery.GetMeasureTypeName(attri.m_MeasureType),
                             Meterage= Channel.IniCfgQuery.GetMeasureMeterageName(attri.m_MeterageType),
                             Unit = signal.GetUnit(),
                             SampleFrequency = ObdeVio.ExtFun.FreqFormat(signal.GetSampleFreq()) + "Hz",
                             StartTime = dateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                             RecordTime = timeStr.EndsWith(".")?timeStr.Replace('.',' '):timeStr,
                             Signal = signal,
                             m_AnalysisTime = info.mAnalysisTime,
                             m_IHardWareCtrl = mainController.GetHardWareCtrl(),
                             m_HardChannel = GetChannelFromDic(info.mDic, signal),
                             TransFactor = GetChannelFromDic(info.mDic, signal).m_fltTransFactor
                         };
                        WPFChannelInfoes.Add(item);
                     
                     }
                   
                }
            }
          
            // When the list shows rows, the first one is selected.
            if (this.lvChnInfo.Items.Count>0)
            {
                this.lvChnInfo.SelectedItem = WPFChannelInfoes[0];
            }
        }

        /// <summary>
        /// TryGetValue overwrites the new HardChannel, so a missing key returns null.
        /// </summary>
        private HardChannel GetChannelFromDic(Dictionary<TimeSignal, HardChannel> ls_DicSignalChannel, TimeSignal timeSignal)
        {
            HardChannel result = new HardChannel();
           
            ls_DicSignalChannel.TryGetValue(timeSignal, out result);
            return result;
        }

        /// <summary>
        /// Returns the keys in dictionary enumeration order. FillListView sorts them afterwards.
        /// </summary>
        private List<TimeSignal> GetSignalFromDic(Dictionary<TimeSignal, HardChannel> ls_DicSignalChannel)
        {
            List<TimeSignal> result = new List<TimeSignal>();
            foreach (KeyValuePair<TimeSignal, HardChannel> item in ls_DicSignalChannel)
            {
                result.Add(item.Key);
            }
            return result;
                     
        }

        /// <summary>
        /// A press on the list view clears the current file selection first.
        /// </summary>
        private void lvFiles_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SelectedFile = null;
            SelectRadioButton = null;
            lvFiles.InputHitTest(e.GetPosition(this));
        }

        /// <summary>
        /// Every selection change in the file list reloads the signals.
        /// </summary>
        private void lvFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadAnalysis();
        }

        private void wpFiles_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        private void lvChnInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Shows the chosen row's signal with a fresh CursorInfo, or blanks the preview when no row
        /// is chosen.
        /// </summary>
        private void lvChnInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CursorInfo cursorInfo = new CursorInfo();
            if (SelectedChannelInfo != null)
            {
                dhdataPreview.ShowSignal(SelectedChannelInfo.Signal, cursorInfo, false, true, null);
            }
            else
            {
                dhdataPreview.ShowSignal(null, cursorInfo, false, true, null);
            }
           
        }
        /// <summary>
        /// Remembers downRow's absolute height before the panel collapses, or NaN when the height
        /// was not absolute.
        /// </summary>
        private double downHeight;
        /// <summary>
        /// Toggles gridRight. Hiding it makes downRow auto-sized with a 5-pixel minimum so the
        /// splitter stays reachable. Showing it restores the remembered height, or auto size, with
        /// a 200-pixel minimum. The splitter's resize behaviour changes to match each state.
        /// </summary>
        void MouseDownHide_click(object sender, MouseButtonEventArgs e)
        {
            if (gridRight.Visibility == System.Windows.Visibility.Visible)
            {
                this.downSplit.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
                downHeight = downRow.Height.IsAbsolute ? downRow.Height.Value : double.NaN;
                downRow.Height = new GridLength(1, GridUnitType.Auto);
                gridRight.Visibility = System.Windows.Visibility.Collapsed;
                downRow.MinHeight = 5;
                downSplit.TabIndex = 1;

            }
            else
            {
                this.downSplit.ResizeBehavior = GridResizeBehavior.PreviousAndCurrent;
                if (!double.IsNaN(downHeight))
                {
                    downRow.Height = new GridLength(downHeight);
                }
                else if (!downRow.Height.IsAuto)
                {
                    downRow.Height = new GridLength(1, GridUnitType.Auto);
                }
                gridRight.Visibility = System.Windows.Visibility.Visible;
                downRow.MinHeight = 200;
                downSplit.TabIndex = 0;
            }
        }

        /// <summary>
        /// Stores the controller and the project and system parameters that the Loaded handler and
        /// the file commands need, so it must run before the control loads. It also sets the shared
        /// static analysis flag to true.
        /// </summary>
        public void SetQuery(Common.IMainController query)
        {
            FenbeVel.DirectoryRecord.IsAnylsis = true;
            this.m_MainControlQuery = query;
            this.mainController = query;

            this.m_ProjectParam = m_MainControlQuery.GetProjectRunParam();
            this.m_SystemParam = m_MainControlQuery.GetSystemParam();

            this.leftTreeView.SetParam(m_ProjectParam, m_MainControlQuery.GetExportParam());
            this.dhdataPreview.GetChat().SetStyleParam(query.GetChartStyle().GetStyle());
            this.dhdataPreview.GetChat().SetAutoScaleCoief(m_MainControlQuery.GetAutoScaleCoief());
        }

        /// <summary>
        /// Replays the button click for the saved mode, which also writes the same value back to
        /// the system parameter.
        /// </summary>
        private void InitFileViewType()
        {
            ToggleButton toggleButton;
            if (m_SystemParam.IsListInAnalysisSetupFilesView)
            {
                toggleButton = btnFormat2;
            }
            else
            {
                toggleButton = btnFormat;
            }
            btnFormat_Click(toggleButton, null);
        }

        /// <summary>
        /// A click on a list text block selects the file it is bound to. A DataContext that is not
        /// a DHFileInfo sets the selection to null.
        /// </summary>
        private void ListViewTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = e.OriginalSource as TextBlock;
            if (tb == null || tb.DataContext == null)
            {
                return;
            }
            DHFileInfo item = tb.DataContext as DHFileInfo;
            SelectedFile = item;
        }

   

    }


}
