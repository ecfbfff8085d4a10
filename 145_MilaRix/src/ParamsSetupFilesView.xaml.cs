/*
 * Shows the parameter files of the directory picked in the left tree, either as a wrap panel of
 * styled radio buttons or as a list view, and lets the user load, rename, delete, copy, cut and
 * paste them through a context menu and routed commands. Selecting a tree node fills both views
 * from that record's Files, and clicking a button or row sets SelectedFile, which gates every
 * command except paste. Loading a file raises OpenParam with its full path and remembers it in a
 * static field, so that file is preselected when a directory is shown again. SetQuery supplies the
 * system and project parameters that Loaded and the view switch read, and m_MenuInfo is
 * dereferenced on load, so both are needed before the control is loaded.
 */
using System;
using System.CodeDom.Compiler;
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
using ParamCommonControl;

namespace MilaRix
{
    /// <summary>
    /// ParamsSetupFilesView.xaml 的交互逻辑
    /// </summary>
    public partial class ParamsSetupFilesView : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Resource key of the radio button style; every file button is built with FindResource on
        /// this key, so the style has to be reachable from this control's resources.
        /// </summary>
        public const string DHRADIO_BUTTON_STYLE = "DHFileRadioStyle";

        protected const int MEASURE_SETUP_INDEX = 2;
        /// <summary>
        /// Static, so it is shared by every instance: the full path of the last file loaded or
        /// opened, used by directoryTreeView_SelectedItemChanged to check the matching button again
        /// when a directory is shown.
        /// </summary>
        private static string LastSelectFile = "";
        private string m_nowParamFilePath;
        public string NowParamFilePath
        {
            get
            {
                return m_nowParamFilePath;
            }
            set
            {
                m_nowParamFilePath = value;
            }
        }
        /// <summary>
        /// Looked up by button name ("LoadParamFunc", "PasteParamFunc" and so on); EnableButton,
        /// the cut and copy handlers and PasteCanExecute use it without a null check, so it must be
        /// assigned before the control loads.
        /// </summary>
        public MenuInfo m_MenuInfo;
        /// <summary>
        /// Set in Init to the application base directory followed by "Projects\".
        /// </summary>
        public string DefaultFolder;
        private DHFileInfo _selectedFile;
        /// <summary>
        /// The file every command works on; raising PropertyChanged lets bindings against the
        /// DataContext (the control itself) follow it, and CommonCanExecute enables the commands
        /// only while it is non-null.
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
                this.NotifyPropertyChanged("SelectedFile");
            }
        }

        public event EventHandler<FileEventArgs> OpenParam;

        /// <summary>
        /// The wrap panel button last clicked; rename and delete use its position in wpFiles as the
        /// index of the file.
        /// </summary>
        public RadioButton SelectRadioButton{get; set;}
        bool _isAnalysis;
        /// <summary>
        /// Also written into the static DirectoryRecord.IsAnylsis, which all records share;
        /// DefaultView_Loaded writes the stored value there again because SetQuery leaves it false.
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

        DHSystemParam m_SystemParam;
        ProjectRunParam m_ProjectParam;
        /// <summary>
        /// Builds the commands and handlers through Init, then fills the label, the file type text,
        /// both menu items and three column headers with text looked up by id.
        /// </summary>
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

        /// <summary>
        /// Context menu of the right grid; CutCopyAndPaste adds six items to it.
        /// </summary>
        ContextMenu fileMenu = new ContextMenu();
        ObservableCollection<DirectoryRecord> directory = new ObservableCollection<DirectoryRecord>();
        /// <summary>
        /// Menu buttons that EnableButton turns on when a file is selected and off when the
        /// selection is cleared; the paste button is handled on its own.
        /// </summary>
        string[] Names = new string[] { "LoadParamFunc", "CopyParamFunc", "CutParamFunc", "DelParamFunc", "RenameParamFunc" };
        /// <summary>
        /// Whatever the initial value, this serves as the clipboard format name: copy and cut set
        /// it to the file's name, and PasteCanExecute and PasteOnExecute read clipboard data under
        /// that same name.
        /// </summary>
        string Extension = ".txt";
        /// <summary>
        /// Localized text; a file whose full path contains it, or contains ".xml", gets xmlBrush,
        /// and every other file gets excelBrush.
        /// </summary>
        private string xmlSuffix = MultiLanguage.GetText(1061);
        private string exceleSuffix =MultiLanguage.GetText(1062);
        private string paramsuffix = ".xml";

        public ParamsSetupFilesView()
        {
            // InitializeComponent has to run first because SetDisplay and Init touch named
            // elements such as label2, gridRight and leftTreeView.
            InitializeComponent();
            xmlBrush = ImageNameDefine.GetConfigBrush("Animationparamfile.jpg");
            excelBrush = ImageNameDefine.GetConfigBrush("AnimationParamExcel.JPG");
            SetDisplay();
        }

        /// <summary>
        /// Runs once per instance from the constructor through SetDisplay, so the menu items,
        /// command bindings and handlers are attached only once.
        /// </summary>
        private void Init()
        {
            CutCopyAndPaste();
            this.Loaded += new System.Windows.RoutedEventHandler(DefaultView_Loaded);

            //默认参数文件夹
            DefaultFolder = string.Format("{0}{1}{2}", AppDomain.CurrentDomain.BaseDirectory, "Projects", "\\");

            //绑定右键
            gridRight.ContextMenu = fileMenu;

            // The control is its own DataContext, so XAML bindings reach SelectedFile and the
            // other public members directly.
            this.DataContext = this;

            leftTreeView.TreeViewSelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(directoryTreeView_SelectedItemChanged);
        }

        /// <summary>
        /// Detaches the Loaded and tree handlers and the MouseEnter handler of each button that is
        /// in the wrap panel at this moment.
        /// </summary>
        public void Dispose()
        {
            this.Loaded -= new System.Windows.RoutedEventHandler(DefaultView_Loaded);

            foreach (RadioButton rb in wpFiles.Children)
            {
                if (rb == null)
                    continue;
                rb.MouseEnter -= new MouseEventHandler(radio_MouseEnter);
            }

            leftTreeView.TreeViewSelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(directoryTreeView_SelectedItemChanged);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="query"></param>
        public void SetQuery(IMainController query, ParamModule paramModule)
        {
            // IsAnylsis is forced to true while the tree receives the project and export
            // parameters and reset to false afterwards, whatever the IsAnalysis property holds.
            DirectoryRecord.IsAnylsis = true;
            
            // Kept for later calls: the system parameter stores the chosen view mode and the
            // parameter operator provides button tooltips.
            m_MainControlQuery = query;
            m_SystemParam = m_MainControlQuery.GetSystemParam();
            m_ProjectParam = m_MainControlQuery.GetProjectRunParam();

            leftTreeView.SetParam(m_MainControlQuery.GetProjectRunParam(), m_MainControlQuery.GetExportParam());
            DirectoryRecord.IsAnylsis = false;
        }

        /// <summary>
        /// Directory whose files are shown; only the tree selection handler sets it, and paste
        /// writes into its folder.
        /// </summary>
        DirectoryRecord CurrentDirectoryRecord;
        /// <summary>
        /// True after a cut and false after a copy; PasteCanExecute and PasteOnExecute choose their
        /// branch by it.
        /// </summary>
        bool isCut = false;
        DHFileInfo CutFile;
        /// <summary>
        /// The collection the cut file was listed in, kept so a move can remove the entry from it
        /// even after another directory is shown.
        /// </summary>
        ObservableCollection<DHFileInfo> CutFiles;
        /// <summary>
        /// On every load all file buttons and paste are disabled, the buttons are rebuilt if a
        /// directory was already chosen, and the tree is pointed at the project's CreateParamDir.
        /// </summary>
        private void DefaultView_Loaded(object sender, RoutedEventArgs e)
        {
            DirectoryRecord.IsAnylsis = _isAnalysis;
            EnableButton(false, Names);
            EnableButton(false, new string[] {"PasteParamFunc" });
            if (leftTreeView.CurrentDirectoryRecord != null)
            {
                // directoryTreeView_Loaded reads this control's CurrentDirectoryRecord, so nothing
                // is rebuilt until a tree selection has set it.
                directoryTreeView_Loaded(null, null);
            }
            if (m_ProjectParam != null)
            {
                leftTreeView.SetFileShowTreeView(m_ProjectParam.CreateParamDir);
            }
        }

        /// <summary>
        /// 选中一个目录需要操作的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void directoryTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            TreeViewItem ss = leftTreeView.GetTreeView().Items[0] as TreeViewItem;

            DirectoryRecord directoryRecord = CurrentDirectoryRecord;
            // With no directory or no file list the buttons already in the panel stay as they are.
            if (directoryRecord == null || directoryRecord.Files == null)
            {
                return;
            }
            // Rebuilds the buttons for the current directory; these get no MouseEnter handler, so
            // they show no parameter tooltip.
            wpFiles.Children.Clear();

            foreach (var p in directoryRecord.Files)
            {
                RadioButton radio = new RadioButton()
                {
                    Content = p.Name,
                    Style = (Style)this.FindResource(DHRADIO_BUTTON_STYLE),
                    Tag = p                    
                };

                // Chosen by substring, for example "C:\Projects\a.xml" contains ".xml" and gets
                // xmlBrush, while "C:\Projects\a.xlsx" gets excelBrush unless its path contains
                // the xmlSuffix text.
                if (p.FileInfo.FullName.Contains(xmlSuffix) || p.FileInfo.FullName.Contains(paramsuffix))
                {
                    radio.Background = xmlBrush;
                }
                else
                    radio.Background = excelBrush;

                radio.MouseDown += new MouseButtonEventHandler(radio_MouseDown);
                radio.MouseDoubleClick += new MouseButtonEventHandler(radio_MouseDoubleClick);
                radio.Click += new System.Windows.RoutedEventHandler(radio_Click);
                wpFiles.Children.Add(radio);
            }
        }

        #region  具体功能
        /// <summary>
        /// Asks for a new name with a save dialog opened in the file's folder, whose callback
        /// writes the chosen name into fileName; an empty returned path means the dialog was
        /// cancelled and nothing changes.
        /// </summary>
        private void ReNameFile()
        {
            if (SelectedFile == null)
            {
                DHMsgBox.Show(255, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }
            string fileName = "";

            string path = WpfUtil.SaveFile(SelectedFile.FileInfo.DirectoryName, 0, A => fileName = A, 190);
            if (path != "")
            {
                // The original extension is kept: entering "b" for "a.xml" gives "b.xml".
                fileName += SelectedFile.FileInfo.Extension;

                // If a file with the new name exists, a warning is shown and the file is left as
                // it is.
                if (File.Exists(fileName) == true)
                {
                    DHMsgBox.Show(1137, DHMsgBoxIcon.Warning, null, false, 9);
                    return;
                }

                FileInfo newFileInfo = new FileInfo(SelectedFile.FileInfo.FullName);
                newFileInfo.MoveTo(fileName);
                if (!Directory.Exists(SelectedFile.FileInfo.FullName))
                {
                    ObservableCollection<DHFileInfo> dd = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
                    int index = -1;
                    // In list mode the index comes from the list, in button mode from the selected
                    // button's place in the panel; that one index is then used for both, relying
                    // on buttons and list items sharing one order.
                    if (!btnFormat.IsSelected)
                    {
                        index = dd.IndexOf(SelectedFile);
                    }
                    else
                    {
                        index = wpFiles.Children.IndexOf(SelectRadioButton);
                    }
                    if (index == -1)
                    {
                        DHMsgBox.Show(255, DHMsgBoxIcon.Warning, null, false, 9);
                        return;
                    }
                    RadioButton rb = wpFiles.Children[index] as RadioButton;
                    rb.Content = path;

                    DHFileInfo agvResultEx = new DHFileInfo() { FileInfo = newFileInfo };
                    rb.Tag = agvResultEx;

                    // Removing and inserting at the same index keeps the order and makes the
                    // ObservableCollection report the new entry to the list view.
                    dd.RemoveAt(index);
                    dd.Insert(index, agvResultEx);
                    SelectedFile = agvResultEx;
                }
                else
                {
                    DHMsgBox.Show(189, DHMsgBoxIcon.Warning, null, false, 9);
                }
            }
        }
        #endregion

        #region 绑定右键菜单

        private void MenuFileType_Click(object sender, RoutedEventArgs e)
        {
            // Closes the file type popup and shows the clicked item's header as the selected file
            // type.
            popFileType.IsOpen = false;
            MenuItem item = e.OriginalSource as MenuItem;
            tbFileType.Text = item.Header.ToString();
        }

        private void btnFileType_Click(object sender, RoutedEventArgs e)
        {
            popFileType.IsOpen = true;
        }

        private IMainController m_MainControlQuery = null;
        /// <summary>
        /// Builds the six context menu items and binds each to its handler: Load and ReName are
        /// routed commands with Ctrl+L and Ctrl+R gestures, and Delete, Copy, Cut and Paste reuse
        /// ApplicationCommands. All but paste are enabled by CommonCanExecute; paste uses
        /// PasteCanExecute.
        /// </summary>
        public void CutCopyAndPaste()
        {
            //图像，操作，函数
            RoutedUICommand Load = new RoutedUICommand("Load", "Load", this.GetType(), new InputGestureCollection() { new KeyGesture(Key.L, ModifierKeys.Control) });
            MenuItem loadItem = new MenuItem() { Icon = FindResource("image51"), Style = (Style)this.FindResource("DHMenuItemStyle") };
            loadItem.Header = MultiLanguage.GetText(10);
            loadItem.Command = Load;
            fileMenu.Items.Add(loadItem);
            // Bindings go on this control's CommandBindings, so the commands run only when routed
            // from the control or an element inside it.
            this.CommandBindings.Add(new CommandBinding(Load, LoadOnExecute, CommonCanExecute));

            RoutedUICommand ReName = new RoutedUICommand("ReName", "ReName", this.GetType(), new InputGestureCollection() { new KeyGesture(Key.R, ModifierKeys.Control) });
            MenuItem reNameItem = new MenuItem() { Icon = FindResource("image52"), Style = (Style)this.FindResource("DHMenuItemStyle") };
            reNameItem.Header = MultiLanguage.GetText(12);
            reNameItem.Command = ReName;
            fileMenu.Items.Add(reNameItem);
            this.CommandBindings.Add(new CommandBinding(ReName, RenameOnExecute, CommonCanExecute));

            MenuItem deleteItem = new MenuItem() { Icon = FindResource("image53"), Style = (Style)this.FindResource("DHMenuItemStyle") };
            deleteItem.Header = MultiLanguage.GetText(13);
            deleteItem.Command = ApplicationCommands.Delete;
            fileMenu.Items.Add(deleteItem);
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, DeleteOnExecute, CommonCanExecute));

            MenuItem copyItem = new MenuItem() { Icon = FindResource("image54"), Style = (Style)this.FindResource("DHMenuItemStyle") };
            copyItem.Header = MultiLanguage.GetText(14);
            copyItem.Command = ApplicationCommands.Copy;
            fileMenu.Items.Add(copyItem);
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, CopyOnExecute, CommonCanExecute));

            MenuItem cutItem = new MenuItem() { Icon = FindResource("image55"), Style = (Style)this.FindResource("DHMenuItemStyle") };
            cutItem.Header = MultiLanguage.GetText(15);
            cutItem.Command = ApplicationCommands.Cut;
            fileMenu.Items.Add(cutItem);
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, CutOnExecute, CommonCanExecute));

            MenuItem pateItem = new MenuItem() { Icon = FindResource("image56"), Style = (Style)this.FindResource("DHMenuItemStyle") };
            pateItem.Header = MultiLanguage.GetText(16);
            pateItem.Command = ApplicationCommands.Paste;
            fileMenu.Items.Add(pateItem);
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, PasteOnExecute, PasteCanExecute));
        }

        #region Command有关操作

        private void CommonCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = (SelectedFile != null);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void LoadOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Raises OpenParam with the full path and then records the path in LastSelectFile,
            // even when nothing handles the event.
            if ((SelectedFile != null) && (SelectedFile.FileInfo != null))
            {
                if (OpenParam != null)
                {
                    OpenParam(this, new FileEventArgs(SelectedFile.FileInfo.FullName, true));
                }
                LastSelectFile = SelectedFile.FileInfo.FullName;
            }
        }

        /// <summary>
        /// 重命名文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void RenameOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ReNameFile();
        }

        /// <summary>
        /// 文件移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void CutOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // A cut only records the file and its collection and puts the FileInfo on the
            // clipboard; the file is moved when paste runs.
            DHFileInfo selectFile = SelectedFile;
            if ((selectFile != null) && (selectFile.FileInfo != null))
            {
                CutFile = selectFile;
                // The file's name is used as the clipboard format name and saved in Extension, so
                // paste reads back the same format.
                System.Windows.Clipboard.SetData(selectFile.FileInfo.Name, selectFile.FileInfo);
                Extension = selectFile.FileInfo.Name;
                // Enables the paste menu button as soon as something has been cut.
                Control control = m_MenuInfo.GetChildControl("PasteParamFunc");
                if (control != null)
                {
                    control.IsEnabled = true;
                }
                isCut = true;
                CutFiles = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
            }
        }

        /// <summary>
        /// 文件复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void CopyOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            DHFileInfo selectFile = SelectedFile;
            if ((selectFile != null) && (selectFile.FileInfo != null))
            {
                // Clearing CutFile drops an earlier cut, and isCut false sends the next paste down
                // the copy branch, which reads the clipboard.
                CutFile = null;
                System.Windows.Clipboard.SetData(selectFile.FileInfo.Name, selectFile.FileInfo);
                Extension = selectFile.FileInfo.Name;
                Control control = m_MenuInfo.GetChildControl("PasteParamFunc");
                if (control != null)
                {
                    control.IsEnabled = true;
                }
                isCut = false;
            }
        }
        /// <summary>
        /// 文件删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void DeleteOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // After the user confirms, the file is deleted and its button and list entry removed,
            // the selection is cleared and the file buttons are disabled; any exception in these
            // steps shows an error message naming the file.
            DHFileInfo fileInfoEx = SelectedFile;
            if ((fileInfoEx != null) && (fileInfoEx.FileInfo != null))
            {
                if (WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(142), fileInfoEx.FileInfo.Name), DHMsgBoxIcon.Question) == true)
                {
                    try
                    {
                        File.Delete(fileInfoEx.FileInfo.FullName);

                        ObservableCollection<DHFileInfo> dd = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
                        int index = -1;
                        // With no button selected, as after a list view selection, the index is
                        // looked up in the list; otherwise it is the button's place in the panel.
                        if (SelectRadioButton == null)
                        {
                            index = dd.IndexOf(fileInfoEx);
                        }
                        else
                        {
                            index = wpFiles.Children.IndexOf(SelectRadioButton);
                        }
                        wpFiles.Children.RemoveAt(index);
                        SelectRadioButton = null;
                        SelectedFile = null;
                        EnableButton(false, Names);
                        // The list entry goes at the same index as the removed button.
                        if (dd.Count > 0)
                            dd.RemoveAt(index);
                    }
                    catch
                    {
                        WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(143), fileInfoEx.FileInfo.Name), DHMsgBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// 粘贴时比较
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void PasteCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // After a cut, paste is possible while CutFile is set; after a copy, while the
            // clipboard holds data under the format name in Extension. The paste menu button is
            // kept in step, and it is unchecked when disabled.
            bool isPast = false;
            if (isCut)
            {
                if (CutFile != null)
                {
                    isPast = true;
                }
            }
            else
            {
                isPast = System.Windows.Clipboard.ContainsData(Extension);
            }
            args.CanExecute = isPast;
            MenuButton control = m_MenuInfo.GetChildControl("PasteParamFunc") as MenuButton;
            if (control != null)
            {
                if (isPast)
                {
                    control.IsEnabled = true;
                    return;
                }
                control.IsChecked = false;
                control.IsEnabled = false;
            }
        }
        /// <summary>
        /// 粘贴
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void PasteOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Read before the directory check; only the copy branch uses it.
            FileInfo data = (FileInfo)System.Windows.Clipboard.GetData(Extension);
            if (CurrentDirectoryRecord == null)
            {
                return;
            }
            // isPaste true makes the method return before adding a button or list entry; isDelete
            // true makes the cut branch move the file.
            FileInfo destFile = null;
            bool isPaste = false;
            bool isDelete = false;
            if (isCut)
            {
                if (CutFile == null)
                {
                    return;
                }
                // The target path is the current directory plus the cut file's name.
                destFile = new FileInfo(Path.Combine(CurrentDirectoryRecord.Info.FullName, CutFile.FileInfo.Name));
                // Cases for a cut: if the target exists in another folder and the user confirms,
                // the file is moved but no new entry is added; if the target does not exist, it is
                // moved and an entry is added; in the same folder nothing is moved.
                if (!destFile.Directory.FullName.Equals(CutFile.FileInfo.Directory.FullName))
                {
                    if (File.Exists(destFile.FullName))
                    {
                        if (WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(261), CutFile.FileInfo.Name), DHMsgBoxIcon.Question))
                        {
                            isDelete = true;
                        }
                        isPaste = true;
                    }
                    else
                    {
                        isDelete = true;
                    }
                }
                else
                {
                    isPaste = true;
                }
                if (isDelete)
                {
                    // File.Delete does not throw for a missing file, so this step is harmless when
                    // the target does not exist yet.
                    File.Delete(destFile.FullName);
                    File.Move(CutFile.FileInfo.FullName, destFile.FullName);
                    // Removes the entry from the collection captured at cut time.
                    CutFiles.Remove(CutFile);
                }
                // A cut is pasted only once: with CutFile null, PasteCanExecute disables paste
                // until the next cut or copy.
                CutFile = null;
            }
            else
            {
                // Full paths already in the target folder, used for the name collision checks
                // below.
                List<string> currFoldFiles = CurrentDirectoryRecord.Info.GetFiles().Select(F => F.FullName).ToList();
                string str = CurrentDirectoryRecord.Info.FullName;
                // A trailing backslash lets str plus a file name form a path; removing the last
                // character gives the folder path that is compared with the source folder.
                if (!str.EndsWith("\\"))
                {
                    str = str + "\\";
                }
                string destPath = str + data.Name;
                if (!data.DirectoryName.Equals(str.Remove(str.Length - 1, 1)))
                {
                    // The name already exists: after confirmation the file is overwritten, and
                    // isPaste is set either way because an entry for this name is already listed.
                    if (currFoldFiles.Contains(destPath))
                    {
                        isPaste = true;
                        if (WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(261), data.Name), DHMsgBoxIcon.Question))
                        {
                            destFile = new FileInfo(destPath);
                            File.Delete(destPath);
                            data.CopyTo(destPath, true);
                        }
                    }
                    else
                    {
                        destFile = new FileInfo(str + data.Name);
                        data.CopyTo(destPath, true);
                    }
                }
                else
                {
                    // Pasting into the source folder never overwrites the original; it takes the
                    // first free name of "Copy of a.xml", "Copy (1) of a.xml", "Copy (2) of a.xml"
                    // and so on, so if a.xml and Copy of a.xml exist, Copy (1) of a.xml is tried
                    // next.
                    if (currFoldFiles.Contains(destPath))
                    {
                        destPath = str + "Copy of " + data.Name;
                        if (currFoldFiles.Contains(destPath))
                        {
                            int index = 1;
                            do
                            {
                                destPath = string.Format("{0}Copy ({1}) of {2}", str, index, data.Name);
                                index = index + 1;
                            } while (currFoldFiles.Contains(destPath));
                        }
                        destFile = new FileInfo(destPath);
                    }
                    else
                    {
                        destFile = new FileInfo(destPath);
                    }
                    // A file on disk under the chosen name but missing from the earlier listing is
                    // deleted first, and isPaste stops a new entry being added for it.
                    if (File.Exists(destFile.FullName))
                    {
                        isPaste = true;
                        File.Delete(destFile.FullName);
                    }
                    data.CopyTo(destFile.FullName);
                }
            }
            if (isPaste)
            {
                return;
            }

            // Adds the pasted file to the list and as a button with the same click handlers; the
            // button text drops the extension, so "a.xml" shows as "a".
            ObservableCollection<DHFileInfo> dd = lvFiles.ItemsSource as ObservableCollection<DHFileInfo>;
            DHFileInfo agvResultEx = new DHFileInfo() { FileInfo = destFile };
            dd.Add(agvResultEx);

            RadioButton radio = new RadioButton()
            {
                Content = destFile.Name.Replace(destFile.Extension, ""),
                Style = (Style)this.FindResource(DHRADIO_BUTTON_STYLE),
                Tag = agvResultEx
            };
            if (agvResultEx.FileInfo.FullName.Contains(xmlSuffix) || agvResultEx.FileInfo.FullName.Contains(paramsuffix))
            {
                radio.Background = xmlBrush;
            }
            else
                radio.Background = excelBrush;
            radio.MouseDown += new MouseButtonEventHandler(radio_MouseDown);
            radio.MouseDoubleClick += new MouseButtonEventHandler(radio_MouseDoubleClick);
            radio.Click += new System.Windows.RoutedEventHandler(radio_Click);
            wpFiles.Children.Add(radio);
        }

        #endregion

        #endregion

        #region 图标

        /// <summary>
        /// For each name, the menu button is looked up and enabled or disabled; disabling also
        /// unchecks it, and names not found as a MenuButton are skipped.
        /// </summary>
        private void EnableButton(bool isEnable, params string[] names)
        {
            foreach (string str in names)
            {
                MenuButton control = m_MenuInfo.GetChildControl(str) as MenuButton;
                if (control != null)
                {
                    if (!isEnable)
                    {
                        control.IsChecked = false;
                    }
                    control.IsEnabled = isEnable;
                }
            }
        }

        /// <summary>
        /// The sender named btnFormat shows the button panel, and any other sender shows the list;
        /// InitFileViewType calls this with a null event argument.
        /// </summary>
        private void btnFormat_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton rdio = sender as DHImageButton;
            bool isRadio = true;
            if (rdio.Name == "btnFormat")
            {
                wpFiles.Visibility = Visibility.Visible;
                lvFiles.Visibility = Visibility.Hidden;
                btnFormat.IsSelected = true;
                btnFormat2.IsSelected = false;
                isRadio = false;
            }
            else
            {
                wpFiles.Visibility = Visibility.Hidden;
                lvFiles.Visibility = Visibility.Visible;
                btnFormat.IsSelected = false;
                btnFormat2.IsSelected = true;
            }

            // Stored as true for list view and false for button view, and read back by
            // InitFileViewType.
            m_SystemParam.IsListInParamsSetupFilesView = isRadio;
        }
        #endregion

        #region  目录文件显示

        /// <summary>
        /// Clears the panel first; if the new node is not a DirectoryRecord or has no file list,
        /// the panel stays empty and the current directory and list source keep their earlier
        /// values.
        /// </summary>
        private void directoryTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Style style = (Style)this.FindResource(DHRADIO_BUTTON_STYLE);

            wpFiles.Children.Clear();

            DirectoryRecord directoryRecord = e.NewValue as DirectoryRecord;
            if (directoryRecord == null)
            {
                return;
            }
            IEnumerable<DHFileInfo> cc = directoryRecord.Files;
            if (cc == null)
            {
                return;
            }
            // From here on this directory is the paste target and the source of the rebuilt views.
            CurrentDirectoryRecord = directoryRecord;

            foreach (var p in cc)
            {
                RadioButton radio = new RadioButton()
                {
                    Content = p.Name,
                    Style = style,
                    Tag = p
                };
                if (p.FileInfo.FullName.Contains(xmlSuffix) || p.FileInfo.FullName.Contains(paramsuffix))
                {
                    radio.Background = xmlBrush;
                }
                else
                    radio.Background = excelBrush;

                radio.MouseDown += new MouseButtonEventHandler(radio_MouseDown);

                radio.MouseDoubleClick += new MouseButtonEventHandler(radio_MouseDoubleClick);

                radio.Click += new System.Windows.RoutedEventHandler(radio_Click);

                radio.MouseEnter += new MouseEventHandler(radio_MouseEnter);

                wpFiles.Children.Add(radio);
            }

            // Looks for the button whose file is LastSelectFile and then indexes cc.ToArray() with
            // that button's position, which relies on Files returning the same order each time it
            // is enumerated.
            if (cc.ToArray().Length > 0 && !string.IsNullOrEmpty(LastSelectFile))
            {
                int index = -1;
                foreach (RadioButton rb in wpFiles.Children)
                {
                    DHFileInfo dhFile = rb.Tag as DHFileInfo;
                    if (dhFile.FileInfo.FullName.Equals(LastSelectFile))
                    {
                        index = wpFiles.Children.IndexOf(rb);
                        break;
                    }
                }
                if (index != -1)
                {
                    SelectedFile = cc.ToArray()[index];
                    RadioButton ccc = wpFiles.Children[index] as RadioButton;
                    SelectRadioButton = ccc;
                    ccc.IsChecked = true;
                }
            }

            // The list uses the same file collection as the buttons, so both views show the same
            // files in the same order.
            lvFiles.ItemsSource = cc;
            InitFileViewType();
        }

        /// <summary>
        /// Restores the saved view mode by replaying the click handler with the matching image
        /// button.
        /// </summary>
        private void InitFileViewType()
        {
            DHImageButton btn;
            if (m_SystemParam.IsListInParamsSetupFilesView)
            {
                btn = this.btnFormat2;
            }
            else
            {
                btn = this.btnFormat;
            }
            this.btnFormat_Click(btn, null);
        }

        /// <summary>
        /// A double click selects the file, raises OpenParam with its path and records it in
        /// LastSelectFile.
        /// </summary>
        private void radio_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio == null)
            {
                return;
            }
            SelectedFile = radio.Tag as DHFileInfo;

            if (OpenParam != null)
            {
                OpenParam(this, new FileEventArgs(SelectedFile.FileInfo.FullName, true));
            }
            if (SelectedFile != null)
                LastSelectFile = SelectedFile.FileInfo.FullName;
        }

        /// <summary>
        /// Selects the button and its file and enables the file buttons; focusing the button keeps
        /// keyboard focus inside this control, so gestures such as Ctrl+L reach its command
        /// bindings.
        /// </summary>
        private void radio_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio == null)
            {
                return;
            }
            SelectRadioButton = radio;
            radio.Focus();
            SelectedFile = radio.Tag as DHFileInfo;
            EnableButton(true, Names);
        }

        /// <summary>
        /// Handles selection by click as well, for example through the keyboard, with the same
        /// effect as MouseDown apart from focus.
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
            EnableButton(true, Names);
        }

        /// <summary>
        /// The tooltip is fetched once per button: the first hover asks the parameter operator for
        /// the file's base information and keeps a non-empty result, and later hovers return early;
        /// an empty result is asked for again on the next hover.
        /// </summary>
        private void radio_MouseEnter(object sender, MouseEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            DHFileInfo dhFile = radio.Tag as DHFileInfo;
            if (radio == null || dhFile == null)
            {
                return;
            }
            if (radio.ToolTip != null)
                return;
            string des = m_MainControlQuery.GetParamOperator().GetAllParamBaseInfo(dhFile.FileInfo.FullName);
            if (!string.IsNullOrEmpty(des))
                radio.ToolTip = des;
        }

        #endregion

        #region ListView

        /// <summary>
        /// A click on the list clears the current selection and disables the file buttons;
        /// SelectionChanged then enables them again.
        /// </summary>
        private void lvFiles_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SelectedFile = null;
            SelectRadioButton = null;
            EnableButton(false, Names);

            lvFiles.InputHitTest(e.GetPosition(this));
        }

        private void lvFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EnableButton(true, Names);
        }

        #endregion

        /// <summary>
        /// A click on a button selects its file without touching the menu buttons, and a click on
        /// empty panel space clears the selection and disables them.
        /// </summary>
        private void wpFiles_MouseDown(object sender, MouseButtonEventArgs e)
        {
            object obj = e.Source;
            if (obj is RadioButton)
            {
                SelectRadioButton = obj as RadioButton;
                SelectedFile = SelectRadioButton.Tag as DHFileInfo;
                return;
            }
            SelectedFile = null;
            SelectRadioButton = null;
            EnableButton(false, Names);
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when something is subscribed.
        /// </summary>
        void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Opens the list's selected item the same way as a button double click and records it in
        /// LastSelectFile.
        /// </summary>
        void lvFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SelectedFile = lvFiles.SelectedItem as DHFileInfo;
            if (SelectedFile != null)
            {
                if (OpenParam != null)
                {
                    OpenParam(this, new FileEventArgs(SelectedFile.FileInfo.FullName, true));
                }
                LastSelectFile = SelectedFile.FileInfo.FullName;
            }
        }
        #endregion
        /// <summary>
        /// Backgrounds for the file buttons, loaded from configuration images in the constructor.
        /// </summary>
        Brush xmlBrush;
        Brush excelBrush;
    }
}
