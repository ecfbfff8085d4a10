/*
 * A WPF control that browses parameter files: a folder tree on the left and, on the right, the
 * selected folder's files shown either as styled radio buttons in a wrap panel or as a list view
 * bound to the folder's file collection. Choosing a tree node rebuilds the radio buttons and
 * rebinds the list. Clicking an entry sets SelectedFile and enables the menu buttons, and
 * double-clicking raises OpenParam. A context menu of routed commands (load, rename, delete, copy,
 * cut, paste) acts on SelectedFile, using the clipboard and the cut-state fields to copy or move
 * files into the current folder. SetMenuButton must run before Loaded fires, and SetQuery before a
 * folder is selected, because those paths read MenuButtons and m_SystemParam without null checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;

namespace LORDELIX.UserControls
{
    /// <summary>
    /// 参数设置文件视图
    /// </summary>
    public partial class ParamsSetupFilesView : UserControl, INotifyPropertyChanged, IDisposable
    {
        #region 字段

        /// <summary>
        /// Resource key looked up with FindResource for every file radio button, so the style must
        /// be reachable from this control or FindResource throws.
        /// </summary>
        public const string DHRADIO_BUTTON_STYLE = "DHFileRadioStyle";

        /// <summary>
        /// Supplied by SetMenuButton. EnableButton skips names that are absent, but the cut, copy
        /// and paste handlers index "setupfilespaste" directly, so that key must be present.
        /// </summary>
        public Dictionary<string, MenuButton> MenuButtons;
        public string DefaultFolder;

        private DHFileInfo _selectedFile;
        private bool _isAnalysis;
        private ContextMenu fileMenu = new ContextMenu();
        private ObservableCollection<DirectoryRecord> directory = new ObservableCollection<DirectoryRecord>();
        /// <summary>
        /// Menu buttons toggled together when a file is selected or deselected; "setupfilespaste"
        /// is handled separately because its state follows the cut/copy state instead.
        /// </summary>
        private string[] Names = new string[] { "setupfilesload", "setupfilesicon", "setupfilescopy", "setupfilescut", "setupfilesdelete", "setupfilesrename" };
        /// <summary>
        /// Holds the clipboard data format name, not a file extension, once Cut or Copy has run:
        /// both store the FileInfo under the file's name and set this field to that name. For
        /// example, copying "a.txt" stores it under format "a.txt", and PasteCanExecute and
        /// PasteOnExecute then read the clipboard with the same key.
        /// </summary>
        private string Extension = ".txt";
        private DHSystemParam m_SystemParam;
        private ProjectRunParam m_ProjectParam;
        /// <summary>
        /// Folder whose files are shown; set only when a tree node with a file collection is
        /// selected, and used as the paste target and by GetCurrentFolderPath.
        /// </summary>
        private DirectoryRecord CurrentDirectoryRecord;
        private string Desktop;
        private string NetworkShortcuts;
        private string MyDocuments;
        private string CommonDocuments;
        /// <summary>
        /// True after Cut and false after Copy; chooses the move or copy branch in PasteCanExecute
        /// and PasteOnExecute.
        /// </summary>
        private bool isCut;
        /// <summary>
        /// File captured by Cut; cleared by Copy and after every cut paste, so one cut moves the
        /// file at most once.
        /// </summary>
        private DHFileInfo CutFile;
        /// <summary>
        /// The list collection that was showing when Cut ran, so the moved entry can be removed
        /// from the source folder's list even after the user switches folders.
        /// </summary>
        private ObservableCollection<DHFileInfo> CutFiles;
        private IMainController m_MainControlQuery;
        /// <summary>
        /// GetFileBrush gives the xml brush to any file whose full path contains xmlSuffix or
        /// paramsuffix.
        /// </summary>
        private string xmlSuffix = MultiLanguage.GetText(1061);
        private string exceleSuffix = MultiLanguage.GetText(1062);
        private string paramsuffix = ".xml";
        private Brush xmlBrush;
        private Brush excelBrush;
        private RadioButton selectRadioButton;

        #endregion

        #region 属性与事件

        /// <summary>
        /// The setter raises PropertyChanged so bindings against this control, which is its own
        /// DataContext, see selection changes.
        /// </summary>
        public DHFileInfo SelectedFile
        {
            get
            {
                return _selectedFile;
            }
            set
            {
                _selectedFile = value;
                NotifyPropertyChanged("SelectedFile");
            }
        }

        public RadioButton SelectRadioButton
        {
            get
            {
                return selectRadioButton;
            }
            set
            {
                selectRadioButton = value;
            }
        }

        public event EventHandler<FileEventArgs> OpenParam;

        public bool IsAnalysis
        {
            get
            {
                return _isAnalysis;
            }
            set
            {
                _isAnalysis = value;
                // DirectoryRecord.IsAnylsis is static and shared by all records;
                // DefaultView_Loaded reapplies _isAnalysis, so the view that loads last sets the
                // shared value.
                DirectoryRecord.IsAnylsis = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region 构造

        public ParamsSetupFilesView()
        {
            InitializeComponent();
            // Both brushes are shared by every radio button this control builds; GetFileBrush
            // chooses between them per file.
            xmlBrush = ImageNameDefine.GetConfigBrush("Animationparamfile.jpg");
            excelBrush = ImageNameDefine.GetConfigBrush("AnimationParamExcel.JPG");
            SetDisplay();
        }

        private void SetDisplay()
        {
            Init();
            label2.Content = MultiLanguage.GetText(126);
            tbFileType.Text = MultiLanguage.GetText(133);
            menuItem0.Header = MultiLanguage.GetText(133);
            menuItem1.Header = MultiLanguage.GetText(134);
            gridViewColumn0.Header = MultiLanguage.GetText(138);
            gridViewColumn2.Header = MultiLanguage.GetText(141);
            gridViewColumn3.Header = MultiLanguage.GetText(140);
        }

        private void Init()
        {
            // Builds the context menu items and command bindings, then attaches the same menu to
            // the right-hand grid.
            CutCopyAndPaste();
            Loaded += DefaultView_Loaded;
            DefaultFolder = string.Format("{0}{1}{2}", AppDomain.CurrentDomain.BaseDirectory, "Projects", "\\");
            gridRight.ContextMenu = fileMenu;
            // Lets XAML bindings resolve against this control's own properties, such as
            // SelectedFile.
            DataContext = this;
            Desktop = ValteRio.Desktop;
            NetworkShortcuts = Environment.GetFolderPath(Environment.SpecialFolder.NetworkShortcuts);
            MyDocuments = ValteRio.MyDocuments;
            CommonDocuments = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            leftTreeView.TreeViewSelectedItemChanged += directoryTreeView_SelectedItemChanged;
        }

        /// <summary>
        /// Detaches only the two handlers subscribed in Init; command bindings and per-radio
        /// handlers stay attached.
        /// </summary>
        public void Dispose()
        {
            Loaded -= DefaultView_Loaded;
            leftTreeView.TreeViewSelectedItemChanged -= directoryTreeView_SelectedItemChanged;
        }

        #endregion

        #region 初始化

        public void SetQuery(IMainController query)
        {
            // Sets the shared IsAnylsis flag to true while SetParam fills the tree, then sets it
            // back to false; DefaultView_Loaded later sets it from _isAnalysis.
            DirectoryRecord.IsAnylsis = true;
            m_MainControlQuery = query;
            m_SystemParam = m_MainControlQuery.GetSystemParam();
            m_ProjectParam = m_MainControlQuery.GetProjectRunParam();
            leftTreeView.SetParam(m_MainControlQuery.GetProjectRunParam(), m_MainControlQuery.GetExportParam());
            DirectoryRecord.IsAnylsis = false;
        }

        private void DefaultView_Loaded(object sender, RoutedEventArgs e)
        {
            DirectoryRecord.IsAnylsis = _isAnalysis;
            // No file is selected and nothing has been cut or copied in this view yet, so the file
            // buttons and paste start disabled.
            EnableButton(false, Names);
            EnableButton(false, "setupfilespaste");
            if (leftTreeView.CurrentDirectoryRecord != null)
            {
                // Reuses the tree's load handler with null arguments; that handler reads neither
                // argument.
                directoryTreeView_Loaded(null, null);
            }
            if (m_ProjectParam != null)
            {
                leftTreeView.SetFileShowTreeView(m_ProjectParam.CreateParamDir);
            }
        }

        private void directoryTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            object firstItem = leftTreeView.GetTreeView().Items[0];
            // Uses the last selected folder rather than the tree's own current record, and returns
            // without touching wpFiles until a folder with files has been chosen.
            DirectoryRecord record = CurrentDirectoryRecord;
            if (record == null || record.Files == null)
            {
                return;
            }
            // Rebuilds only the radio buttons; unlike directoryTreeView_SelectedItemChanged, it
            // does not rebind lvFiles.
            wpFiles.Children.Clear();
            foreach (DHFileInfo file in record.Files)
            {
                RadioButton radio = new RadioButton();
                radio.Content = file.Name;
                radio.Style = (Style)FindResource(DHRADIO_BUTTON_STYLE);
                radio.Tag = file;
                radio.Background = GetFileBrush(file);
                radio.MouseDown += radio_MouseDown;
                radio.MouseDoubleClick += radio_MouseDoubleClick;
                radio.Click += radio_Click;
                wpFiles.Children.Add(radio);
            }
        }

        /// <summary>
        /// Matches substrings anywhere in the full path, not only the extension. For example,
        /// "C:\p\a.xml.bak" contains ".xml" and gets the xml brush; everything else gets the excel
        /// brush.
        /// </summary>
        private Brush GetFileBrush(DHFileInfo file)
        {
            if (file.FileInfo.FullName.Contains(xmlSuffix) || file.FileInfo.FullName.Contains(paramsuffix))
            {
                return xmlBrush;
            }
            return excelBrush;
        }

        public string GetCurrentFolderPath()
        {
            // Returns an empty string rather than null when no folder has been selected.
            if (CurrentDirectoryRecord == null)
            {
                return "";
            }
            return CurrentDirectoryRecord.Info.FullName;
        }

        public void SetMenuButton(Dictionary<string, MenuButton> MenuButtons)
        {
            this.MenuButtons = MenuButtons;
        }

        #endregion

        #region 文件操作

        private void ReNameFile()
        {
            string fileName = "";
            if (SelectedFile == null)
            {
                DHMsgBox.Show(255, DHMsgBoxIcon.Information, null, false, 9);
                return;
            }
            // SaveFile reports the name in two ways. An empty return value means the dialog was
            // cancelled; otherwise the return becomes the radio button text, and the callback's
            // value becomes the move target.
            string newName = WpfUtil.SaveFile(SelectedFile.FileInfo.DirectoryName, 0, name => fileName = name, 190);
            if (newName == "")
            {
                return;
            }
            // The original extension is appended; for example, a callback value "new" and a
            // selected "a.txt" give the target "new.txt".
            fileName += SelectedFile.FileInfo.Extension;
            if (File.Exists(fileName))
            {
                DHMsgBox.Show(1137, DHMsgBoxIcon.Information, null, false, 9);
                return;
            }
            // FileInfo.MoveTo also updates renamedFile to the new path, so it then describes the
            // renamed file.
            FileInfo renamedFile = new FileInfo(SelectedFile.FileInfo.FullName);
            renamedFile.MoveTo(fileName);
            if (Directory.Exists(SelectedFile.FileInfo.FullName))
            {
                DHMsgBox.Show(189, DHMsgBoxIcon.Information, null, false, 9);
                return;
            }
            ObservableCollection<DHFileInfo> files = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
            int index = -1;
            // The position comes from the wrap panel in icon view and from the list collection in
            // list view. Both are built from the same record.Files, so the same index is used for
            // both below.
            if (btnFormat.IsSelected)
            {
                index = wpFiles.Children.IndexOf(SelectRadioButton);
            }
            else
            {
                index = files.IndexOf(SelectedFile);
            }
            if (index == -1)
            {
                DHMsgBox.Show(255, DHMsgBoxIcon.Information, null, false, 9);
                return;
            }
            RadioButton radio = wpFiles.Children[index] as RadioButton;
            radio.Content = newName;
            DHFileInfo renamedInfo = new DHFileInfo();
            renamedInfo.FileInfo = renamedFile;
            radio.Tag = renamedInfo;
            // Replacing the entry in place with RemoveAt and Insert keeps its position in the list
            // and raises collection change notifications.
            files.RemoveAt(index);
            files.Insert(index, renamedInfo);
            SelectedFile = renamedInfo;
        }

        private void MenuFileType_Click(object sender, RoutedEventArgs e)
        {
            // Closes the popup and shows the chosen header in tbFileType; no filtering happens
            // here.
            popFileType.IsOpen = false;
            MenuItem item = e.OriginalSource as MenuItem;
            tbFileType.Text = item.Header.ToString();
        }

        private void btnFileType_Click(object sender, RoutedEventArgs e)
        {
            popFileType.IsOpen = true;
        }

        public void CutCopyAndPaste()
        {
            // Load (Ctrl+L) and rename (Ctrl+R) are custom routed commands owned by this type,
            // while delete, copy, cut and paste reuse ApplicationCommands and their standard
            // gestures. The order of the AddMenuItem calls sets the menu order.
            RoutedUICommand loadCommand = new RoutedUICommand("load", "load", GetType(), new InputGestureCollection { new KeyGesture(Key.L, ModifierKeys.Control) });
            AddMenuItem("image51", 10, loadCommand, LoadOnExecute, CommonCanExecute);

            RoutedUICommand renameCommand = new RoutedUICommand("rename", "rename", GetType(), new InputGestureCollection { new KeyGesture(Key.R, ModifierKeys.Control) });
            AddMenuItem("image52", 12, renameCommand, RenameOnExecute, CommonCanExecute);

            AddMenuItem("image53", 13, ApplicationCommands.Delete, DeleteOnExecute, CommonCanExecute);
            AddMenuItem("image54", 14, ApplicationCommands.Copy, CopyOnExecute, CommonCanExecute);
            AddMenuItem("image55", 15, ApplicationCommands.Cut, CutOnExecute, CommonCanExecute);
            AddMenuItem("image56", 16, ApplicationCommands.Paste, PasteOnExecute, PasteCanExecute);
        }

        private void AddMenuItem(string iconKey, int textId, ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            MenuItem item = new MenuItem();
            item.Icon = FindResource(iconKey);
            item.Style = (Style)FindResource("DHMenuItemStyle");
            item.Header = MultiLanguage.GetText(textId);
            item.Command = command;
            fileMenu.Items.Add(item);
            // The binding is registered on this control, so the command's handlers run when the
            // command routes through this control.
            CommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        private void CommonCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Load, rename, delete, copy and cut are available only while a file is selected.
            args.CanExecute = SelectedFile != null;
        }

        public void LoadOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            if (SelectedFile != null && SelectedFile.FileInfo != null && OpenParam != null)
            {
                OpenParam(this, new FileEventArgs(SelectedFile.FileInfo.FullName, true));
            }
        }

        public void RenameOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ReNameFile();
        }

        public void CutOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            DHFileInfo file = SelectedFile;
            if (file == null || file.FileInfo == null)
            {
                return;
            }
            CutFile = file;
            // Stores the FileInfo object on the clipboard under a format named after the file;
            // Extension records that name for the paste side.
            Clipboard.SetData(file.FileInfo.Name, file.FileInfo);
            Extension = file.FileInfo.Name;
            MenuButton pasteButton = MenuButtons["setupfilespaste"];
            pasteButton.IsEnabled = true;
            isCut = true;
            // Captured so PasteOnExecute can remove the moved entry from the folder it came from.
            CutFiles = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
        }

        public void CopyOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            DHFileInfo file = SelectedFile;
            if (file == null || file.FileInfo == null)
            {
                return;
            }
            // Clearing CutFile together with isCut = false makes a later paste copy instead of
            // move.
            CutFile = null;
            Clipboard.SetData(file.FileInfo.Name, file.FileInfo);
            Extension = file.FileInfo.Name;
            MenuButton pasteButton = MenuButtons["setupfilespaste"];
            pasteButton.IsEnabled = true;
            isCut = false;
        }

        public void DeleteOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            DHFileInfo file = SelectedFile;
            if (file == null || file.FileInfo == null)
            {
                return;
            }
            // Asks for confirmation using text 142 formatted with the file name; declining leaves
            // everything unchanged.
            if (!WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(142), file.FileInfo.Name), DHMsgBoxIcon.Question))
            {
                return;
            }
            try
            {
                // The file is deleted from disk first, then from the wrap panel and the list,
                // using one index for both.
                File.Delete(file.FileInfo.FullName);
                ObservableCollection<DHFileInfo> files = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
                int index = -1;
                // The index comes from the selected radio button if there is one, otherwise from
                // the file's position in the list.
                if (SelectRadioButton != null)
                {
                    index = wpFiles.Children.IndexOf(SelectRadioButton);
                }
                else
                {
                    index = files.IndexOf(file);
                }
                wpFiles.Children.RemoveAt(index);
                SelectRadioButton = null;
                SelectedFile = null;
                EnableButton(false, Names);
                if (files.Count > 0)
                {
                    files.RemoveAt(index);
                }
            }
            catch
            {
                // Any exception from the delete or the UI removal shows text 143; if the failure
                // came after File.Delete, the file is already gone from disk.
                WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(143), file.FileInfo.Name), DHMsgBoxIcon.Error);
            }
        }

        /// <summary>
        /// Besides answering CanExecute, this keeps the paste menu button in step: enabled when
        /// paste is possible, otherwise unchecked and disabled. For a cut, only CutFile matters;
        /// for a copy, the clipboard must still hold data under the Extension format, so if another
        /// application replaces the clipboard, paste becomes disabled.
        /// </summary>
        private void PasteCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            bool canPaste = false;
            if (isCut)
            {
                if (CutFile != null)
                {
                    canPaste = true;
                }
            }
            else
            {
                canPaste = Clipboard.ContainsData(Extension);
            }
            args.CanExecute = canPaste;
            MenuButton pasteButton = MenuButtons["setupfilespaste"];
            if (canPaste)
            {
                pasteButton.IsEnabled = true;
            }
            else
            {
                pasteButton.IsChecked = false;
                pasteButton.IsEnabled = false;
            }
        }

        public void PasteOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Read before the folder check; only the copy branch uses this value, because the cut
            // branch works from CutFile.
            FileInfo source = (FileInfo)Clipboard.GetData(Extension);
            if (CurrentDirectoryRecord == null)
            {
                return;
            }
            FileInfo target = null;
            bool skipDisplay = false;
            if (isCut)
            {
                if (CutFile == null)
                {
                    return;
                }
                bool moveFile = false;
                // The move target keeps the file's name and is placed in the current folder.
                target = new FileInfo(Path.Combine(CurrentDirectoryRecord.Info.FullName, CutFile.FileInfo.Name));
                // Cutting and pasting into the same folder moves nothing and adds no new entry.
                if (target.Directory.FullName.Equals(CutFile.FileInfo.Directory.FullName))
                {
                    skipDisplay = true;
                }
                else if (!File.Exists(target.FullName))
                {
                    moveFile = true;
                }
                else
                {
                    // On a name clash the user is asked with text 261. Either way no new entry is
                    // added, because one with that name is already shown.
                    if (WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(261), CutFile.FileInfo.Name), DHMsgBoxIcon.Question))
                    {
                        moveFile = true;
                    }
                    skipDisplay = true;
                }
                if (moveFile)
                {
                    // File.Delete does not throw when the path does not exist, so this also works
                    // when nothing was at the target path.
                    File.Delete(target.FullName);
                    File.Move(CutFile.FileInfo.FullName, target.FullName);
                    CutFiles.Remove(CutFile);
                }
                // Cleared whether or not the move happened, so each cut is pasted at most once.
                CutFile = null;
            }
            else
            {
                // Snapshot of full paths already in the target folder, used to detect clashes.
                List<string> existingFiles = CurrentDirectoryRecord.Info.GetFiles().Select(f => f.FullName).ToList();
                string folder = CurrentDirectoryRecord.Info.FullName;
                // Adds a trailing backslash so names can be concatenated; it is stripped again for
                // the comparison below, because FileInfo.DirectoryName has no trailing separator.
                if (!folder.EndsWith("\\"))
                {
                    folder = folder + "\\";
                }
                string targetName = folder + source.Name;
                if (source.DirectoryName.Equals(folder.Remove(folder.Length - 1, 1)))
                {
                    // A copy into its own folder gets the first free name: "a.txt", then "Copy of
                    // a.txt", then "Copy (1) of a.txt", "Copy (2) of a.txt", and so on.
                    if (existingFiles.Contains(targetName))
                    {
                        targetName = folder + "Copy of " + source.Name;
                        if (existingFiles.Contains(targetName))
                        {
                            int copyIndex = 1;
                            do
                            {
                                targetName = string.Format("{0}Copy ({1}) of {2}", folder, copyIndex, source.Name);
                                copyIndex++;
                            }
                            while (existingFiles.Contains(targetName));
                        }
                    }
                    target = new FileInfo(targetName);
                    // Checks the disk again in case the snapshot is out of date; in that case the
                    // old file is replaced and no second entry is shown.
                    if (File.Exists(target.FullName))
                    {
                        skipDisplay = true;
                        File.Delete(target.FullName);
                    }
                    source.CopyTo(target.FullName);
                }
                else if (!existingFiles.Contains(targetName))
                {
                    target = new FileInfo(folder + source.Name);
                    source.CopyTo(targetName, true);
                }
                else
                {
                    // Clash in a different folder: overwritten only if the user confirms, and
                    // never shown twice.
                    skipDisplay = true;
                    if (WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(261), source.Name), DHMsgBoxIcon.Question))
                    {
                        target = new FileInfo(targetName);
                        File.Delete(targetName);
                        source.CopyTo(targetName, true);
                    }
                }
            }
            if (skipDisplay)
            {
                return;
            }

            // The new entry is appended both to the collection bound to lvFiles and to the end of
            // wpFiles, which keeps the two in the same order for later index-based rename and
            // delete.
            ObservableCollection<DHFileInfo> files = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
            DHFileInfo pastedFile = new DHFileInfo();
            pastedFile.FileInfo = target;
            files.Add(pastedFile);

            RadioButton radio = new RadioButton();
            // String.Replace removes every occurrence of the extension text, so "a.txt" becomes
            // "a".
            radio.Content = target.Name.Replace(target.Extension, "");
            radio.Style = (Style)FindResource(DHRADIO_BUTTON_STYLE);
            radio.Tag = pastedFile;
            radio.Background = GetFileBrush(pastedFile);
            radio.MouseDown += radio_MouseDown;
            radio.MouseDoubleClick += radio_MouseDoubleClick;
            radio.Click += radio_Click;
            wpFiles.Children.Add(radio);
        }

        /// <summary>
        /// Disabling also unchecks each button. Names missing from MenuButtons are skipped, but
        /// MenuButtons itself must be set.
        /// </summary>
        private void EnableButton(bool isEnable, params string[] names)
        {
            foreach (string name in names)
            {
                if (!MenuButtons.ContainsKey(name))
                {
                    continue;
                }
                MenuButton button = MenuButtons[name];
                if (!isEnable)
                {
                    button.IsChecked = false;
                }
                button.IsEnabled = isEnable;
            }
        }

        #endregion

        #region 视图切换与选择

        private void btnFormat_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton button = sender as DHImageButton;
            bool isList = true;
            // The sender's name decides the view: "btnFormat" shows the icon wrap panel, and any
            // other sender shows the list. The event args are never read, so InitFileViewType
            // passes null.
            if (button.Name == "btnFormat")
            {
                wpFiles.Visibility = Visibility.Visible;
                lvFiles.Visibility = Visibility.Hidden;
                btnFormat.IsSelected = true;
                btnFormat2.IsSelected = false;
                isList = false;
            }
            else
            {
                wpFiles.Visibility = Visibility.Hidden;
                lvFiles.Visibility = Visibility.Visible;
                btnFormat.IsSelected = false;
                btnFormat2.IsSelected = true;
            }
            // Saved so InitFileViewType restores the same view the next time a folder is selected.
            m_SystemParam.IsListInParamsSetupFilesView = isList;
        }

        private void directoryTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Style radioStyle = (Style)FindResource(DHRADIO_BUTTON_STYLE);
            // The panel is cleared before the new node is checked, so a node without files leaves
            // the panel empty, while lvFiles and CurrentDirectoryRecord keep the previous folder.
            wpFiles.Children.Clear();
            DirectoryRecord record = e.NewValue as DirectoryRecord;
            if (record == null)
            {
                return;
            }
            IEnumerable<DHFileInfo> files = record.Files;
            if (files == null)
            {
                return;
            }
            CurrentDirectoryRecord = record;
            foreach (DHFileInfo file in files)
            {
                RadioButton radio = new RadioButton() { Content = file.Name, Style = radioStyle, Tag = file };
                radio.Background = GetFileBrush(file);
                radio.MouseDown += radio_MouseDown;
                radio.MouseDoubleClick += radio_MouseDoubleClick;
                radio.Click += radio_Click;
                wpFiles.Children.Add(radio);
            }
            // Rename, delete and paste cast ItemsSource back to ObservableCollection<DHFileInfo>,
            // so their edits go to this same collection.
            lvFiles.ItemsSource = files;
            InitFileViewType();
        }

        private void InitFileViewType()
        {
            DHImageButton button;
            if (m_SystemParam.IsListInParamsSetupFilesView)
            {
                button = btnFormat2;
            }
            else
            {
                button = btnFormat;
            }
            btnFormat_Click(button, null);
        }

        private void radio_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio == null)
            {
                return;
            }
            // The file comes from the radio's Tag, which is set when each button is built.
            SelectedFile = radio.Tag as DHFileInfo;
            if (OpenParam != null)
            {
                OpenParam(this, new FileEventArgs(SelectedFile.FileInfo.FullName, true));
            }
        }

        private void radio_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio == null)
            {
                return;
            }
            SelectRadioButton = radio;
            // Gives the radio keyboard focus, so key gestures such as Ctrl+L are raised within
            // this control.
            radio.Focus();
            SelectedFile = radio.Tag as DHFileInfo;
            EnableButton(true, Names);
        }

        private void radio_Click(object sender, RoutedEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio == null)
            {
                return;
            }
            SelectRadioButton = radio;
            SelectedFile = radio.Tag as DHFileInfo;
            EnableButton(true, Names);
        }

        private void lvFiles_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the list clears any wrap-panel selection and disables the file buttons.
            SelectedFile = null;
            SelectRadioButton = null;
            EnableButton(false, Names);
            lvFiles.InputHitTest(e.GetPosition(this));
        }

        private void lvFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only re-enables the buttons; SelectedFile is not set here.
            EnableButton(true, Names);
        }

        private void wpFiles_MouseDown(object sender, MouseButtonEventArgs e)
        {
            object source = e.Source;
            // A press on a radio button selects it without changing the button states; a press on
            // empty space clears the selection and disables the buttons.
            if (source is RadioButton)
            {
                SelectRadioButton = source as RadioButton;
                SelectedFile = SelectRadioButton.Tag as DHFileInfo;
                return;
            }
            SelectedFile = null;
            SelectRadioButton = null;
            EnableButton(false, Names);
        }

        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        private void lvFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Takes the list's selected item; when nothing is selected, OpenParam is not raised.
            SelectedFile = lvFiles.SelectedItem as DHFileInfo;
            if (SelectedFile != null && OpenParam != null)
            {
                OpenParam(this, new FileEventArgs(SelectedFile.FileInfo.FullName, true));
            }
        }

        #endregion
    }
}
