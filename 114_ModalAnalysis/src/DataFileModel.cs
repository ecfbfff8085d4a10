/*
 * Keeps the list of modal data files found in one directory, the summary entry the user selected,
 * and a freshly loaded full copy of it, and offers new, delete, open, save and save-as commands
 * over them. Commands change Files and then pick a selection through FileAdded or FilesChanged.
 * Assigning SelectedFile loads the file from disk into SelectedDetailFile, whose setter hooks
 * content-change validation and raises SelectedFileChanged. Validation chains the measure model's
 * recognize method, its experiment method and the measure model itself. Saves run on a worker
 * thread that toggles IsSaving and raises the saved events. DirectoryPath and Extension must be
 * set before LoadFiles or the new-file command runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalneBex;
using ObdeVio;
using System.Collections.ObjectModel;
using System.Windows.Input;
using FenbeVel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Diagnostics;
using DHMedia;
using System.Resources;

namespace ModalAnalysis
{
    /// <summary>
    /// 模态数据文件管理
    /// </summary>
    public class DataFileModel : NotifyPropertyChanged
    {
        /// <summary>
        /// 选择文件改变时触发
        /// </summary>
        public Action<DataFileInfo> SelectedFileChanged;
        /// <summary>
        /// 保存文件后触发
        /// </summary>
        public Action<DataFileInfo> SelectedFileSaved;
        /// <summary>
        /// 文件另存为后触发
        /// </summary>
        public Action<DataFileInfo> SelectedFileSaveAsed;

        /// <summary>
        /// 文件集合
        /// </summary>
        protected ObservableCollection<DataFileInfo> files = new ObservableCollection<DataFileInfo>();

        /// <summary>
        /// 默认文件名称
        /// </summary>
        protected readonly string DefaultName = MultiLanguage.GetText(4810);

        /// <summary>
        /// 初始化
        /// </summary>
        public DataFileModel(BaseModel measure)
        {
            // The constructor only stores the measure model and builds the five commands; nothing
            // is loaded until LoadFiles. MeasureModel must not be null, since creating a file
            // reads MeasureModel.Method without a check.
            MeasureModel = measure;
            // Creates a file with the next free default name, writes it to disk, appends it and
            // selects it; any failure is only logged, with no message to the user.
            Action NewFileCommand_ExecuteAction = delegate
            {
                try
                {
                    DataFileInfo file = CreateNewDataFile();
                    Files.Add(file);
                    FileAdded(file);
                }
                catch (System.Exception ex)
                {
                    ObdeVio.Utility.WriteLog(string.Format("DataFile Save Failed\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);

                }
            };
            NewFileCommand = new RelayCmd(NewFileCommand_ExecuteAction);

            Action DeleteFileCommand_ExecuteAction = delegate
            {
                // Works on the summary entry in SelectedFile, not on the loaded detail copy.
                if (SelectedFile == null)
                    return;
                try
                {
                    DataFile.Delete(SelectedFile.Path);
                    if (Files.Contains(SelectedFile))
                        Files.Remove(SelectedFile);
                    // The list is never left empty: deleting the last file creates a fresh default
                    // one. FilesChanged then looks for previewFilepath, which still names the
                    // deleted file, finds nothing, so the selection goes through null and then to
                    // Files[0].
                    if (Files.Count < 1)
                    {
                        var file = CreateNewDataFile();
                        Files.Add(file);
                    }
                    FilesChanged();
                }
                catch (IOException ex)
                {
                    // IOException and other failures show different message boxes; both are
                    // logged.
                    DHMsgBox.ShowDialog(19037, DHMsgBoxIcon.Error, false);
                    ObdeVio.Utility.WriteLog(string.Format("DataFile Delete Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
                }
                catch (System.Exception ex)
                {
                    DHMsgBox.ShowDialog(19038, DHMsgBoxIcon.Error, false);
                    ObdeVio.Utility.WriteLog(string.Format("DataFile Delete Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
                }
            };
            DeleteFileCommand = new RelayCmd(DeleteFileCommand_ExecuteAction);

            Action OpenFileCommand_ExecuteAction = delegate
            {
                try
                {
                    int filter = MeasureModel.FileFilter;
                    string ext = "";
                    // Called with the chosen path. A file already listed under the same path is
                    // replaced in place, keeping its position, instead of being listed twice;
                    // either way it becomes the selection, which loads it again from disk.
                    Action<string> openCB = delegate(string F)
                    {
                        DataFileInfo file = DataFile.Load(F);
                        DataFileInfo old = Files.FirstOrDefault(E => E.Path == F);
                        if (old != null)
                        {
                            Files[Files.IndexOf(old)] = file;
                        }
                        else
                        {
                            Files.Add(file);
                        }
                        FileAdded(file);
                    };
                    WpfUtil.OpenFile(filter, ext, openCB);
                }
                catch (System.Exception ex)
                {
                    ObdeVio.Utility.WriteLog(string.Format("DataFile Load Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
                }

            };
            OpenFileCommand = new RelayCmd(OpenFileCommand_ExecuteAction);

            Action SaveFileCommand_ExecuteAction = delegate
            {
                // There are two gates before writing: ValidateSelectedFile must pass, and the
                // file's ValidateError flag must be clear. The first failure shows an error box,
                // the second a warning.
                if (SelectedDetailFile == null)
                    return;
                if (!ValidateSelectedFile())
                {
                    DHMsgBox.ShowDialog(19484, DHMsgBoxIcon.Error, false);
                    return;
                }
                if (SelectedDetailFile.ValidateError)
                {
                    DHMsgBox.Show(19484, DHMsgBoxIcon.Warning);
                    return;
                }
                try
                {
                    // IsSaving is set before sorting and cleared by the worker thread once the
                    // write finishes or fails.
                    IsSaving = true;
                    //重排tunnel
                    var coll = SelectedDetailFile.Tunnels.OrderBy(item => item.InputTestNumber).ThenBy(item => item.OutputTestNumber).ToList();
                    SelectedDetailFile.Tunnels.Clear();
                    foreach(var item in coll)
                    {
                        SelectedDetailFile.Tunnels.Add(item);
                    }
                    ThreadStart StasksThreadHandle = delegate
                    {
                        // Exceptions thrown inside this thread are not caught by the surrounding
                        // try, which only covers the sorting and the thread start, so they are
                        // caught and logged here.
                        try
                        {
                            // Writes to the file's own path, then asks the DataFile model held in
                            // the global ModelData state to reload its selected file from disk, so
                            // the shown copy reflects what was written.
                            DataFile.Write(SelectedDetailFile.Path, SelectedDetailFile);
                            ModelData.ST.ModelST.RecognizeModel.DataFile.RecoverSelectedFile();
                            IsSaving = false;
                            // SelectedFileSaved runs on this worker thread, after IsSaving has
                            // been cleared; in save-as the order is reversed.
                            if (SelectedFileSaved != null)
                            {
                                SelectedFileSaved.Invoke(SelectedDetailFile);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            IsSaving = false;
                            ObdeVio.Utility.WriteLog(string.Format("DataFile Save Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
                        }
                    };
                    Thread StasksThread = new Thread(StasksThreadHandle);
                    StasksThread.Start();

                }
                catch (IOException ex)
                {
                    DHMsgBox.ShowDialog(19037, DHMsgBoxIcon.Error, false);
                    ObdeVio.Utility.WriteLog(string.Format("DataFile Save Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
                }
                catch (System.Exception ex)
                {
                    DHMsgBox.ShowDialog(19038, DHMsgBoxIcon.Error, false);
                    ObdeVio.Utility.WriteLog(string.Format("DataFile Save Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
                }

            };
            SaveFileCommand = new RelayCmd(SaveFileCommand_ExecuteAction);

            Action SaveAsFileCommand_ExecuteAction = delegate
            {
                if (SelectedDetailFile == null)
                    return;
                // These are the same two validation gates as in save.
                if (!ValidateSelectedFile())
                {
                    DHMsgBox.ShowDialog(19484, DHMsgBoxIcon.Error, false);
                    return;
                }
                if (SelectedDetailFile.ValidateError)
                {
                    DHMsgBox.Show(19484, DHMsgBoxIcon.Warning);
                    return;
                }
                try
                {
                    int filter = MeasureModel.FileFilter;
                    string ext = "";
                    // Called with the path picked in the save dialog. The copy is written there on
                    // a worker thread; this code does not update Files or SelectedDetailFile's
                    // path, so the new file is not listed until LoadFiles or an open picks it up.
                    Action<string> saveCB = delegate(string F)
                    {
                        IsSaving = true;
                        Thread StasksThread = new Thread(new ThreadStart(delegate
                        {
                            try
                            {
                                DataFile.Write(F, SelectedDetailFile);
                                if (SelectedFileSaveAsed != null)
                                {
                                    // The save-as event fires on the worker thread, before
                                    // IsSaving is cleared.
                                    SelectedFileSaveAsed.Invoke(SelectedDetailFile);
                                }
                                IsSaving = false;
                            }
                            catch (System.Exception ex)
                            {
                                IsSaving = false;
                                ObdeVio.Utility.WriteLog(string.Format("DataFile Save Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
                            }
                        }));
                        StasksThread.Start();
                    };
                    WpfUtil.SaveFile(filter, ext, saveCB, 4030, false);
                }
                catch (IOException ex)
                {
                    DHMsgBox.ShowDialog(19037, DHMsgBoxIcon.Error, false);
                    ObdeVio.Utility.WriteLog(string.Format("DataFile Save Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
                }
                catch (System.Exception ex)
                {
                    DHMsgBox.ShowDialog(19038, DHMsgBoxIcon.Error, false);
                    ObdeVio.Utility.WriteLog(string.Format("DataFile Save Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
                }

            };
            SaveAsFileCommand = new RelayCmd(SaveAsFileCommand_ExecuteAction);
        }

        /// <summary>
        /// 模态类方法
        /// </summary>
        protected BaseModel MeasureModel
        {
            get;
            set;
        }

        /// <summary>
        /// 结果文件扩展名
        /// </summary>
        public string Extension
        {
            get;
            set;
        }

        /// <summary>
        /// 目录路径
        /// </summary>
        public string DirectoryPath
        {
            get;
            set;
        }

        /// <summary>
        /// 结果文件集合
        /// </summary>
        public ObservableCollection<DataFileInfo> Files
        {
            get { return files; }
        }
        /// <summary>
        /// new项目
        /// </summary>
        protected ICommand newFileCommand;
        /// <summary>
        ///  新建模态数据文件命令
        /// </summary>
        public ICommand NewFileCommand
        {
            get
            {
                return newFileCommand;
            }
            set
            {
                if (newFileCommand != value)
                {
                    newFileCommand = value;
                    OnPropertyChanged("NewFileCommand");
                }
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        protected ICommand deleteFileCommand;
        /// <summary>
        /// 删除模态数据文件命令
        /// </summary>
        public ICommand DeleteFileCommand
        {
            get
            {
                return deleteFileCommand;
            }
            set
            {
                if (deleteFileCommand != value)
                {
                    deleteFileCommand = value;
                    OnPropertyChanged("DeleteFileCommand");
                }
            }
        }
        /// <summary>
        /// 打开
        /// </summary>
        protected ICommand openFileCommand;
        /// <summary>
        /// 加载模态数据文件命令
        /// </summary>
        public ICommand OpenFileCommand
        {
            get
            {
                return openFileCommand;
            }
            set
            {
                if (openFileCommand != value)
                {
                    openFileCommand = value;
                    OnPropertyChanged("OpenFileCommand");
                }
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        protected ICommand saveFileCommand;
        /// <summary>
        /// 保存模态数据文件命令
        /// </summary>
        public ICommand SaveFileCommand
        {
            get
            {
                return saveFileCommand;
            }
            set
            {
                if (saveFileCommand != value)
                {
                    saveFileCommand = value;
                    OnPropertyChanged("SaveFileCommand");
                }
            }
        }
        /// <summary>
        /// 另存为
        /// </summary>
        protected ICommand saveAsFileCommand;
        /// <summary>
        /// 另存模态数据文件命令
        /// </summary>
        public ICommand SaveAsFileCommand
        {
            get
            {
                return saveAsFileCommand;
            }
            set
            {
                if (saveAsFileCommand != value)
                {
                    saveAsFileCommand = value;
                    OnPropertyChanged("SaveAsFileCommand");
                }
            }
        }

        /// <summary>
        /// 选中的模态数据文件
        /// </summary>
        protected DataFileInfo selectedFile = null;
        /// <summary>
        /// Setting a non-null entry loads the whole file from disk into SelectedDetailFile; the
        /// selection and previewFilepath change only if that load succeeds.
        /// </summary>
        public DataFileInfo SelectedFile
        {
            get
            {
                return selectedFile;
            }
            set
            {
                if (selectedFile != value)
                {
                    if (value != null)
                    {
                        try
                        {
                            SelectedDetailFile = DataFile.Load(value.Path);
                            selectedFile = value;
                            previewFilepath = value.Path;
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        // Clearing the selection also clears the detail copy; previewFilepath is
                        // kept.
                        selectedFile = value;
                        SelectedDetailFile = null;
                    }
                    // The notice is raised even when loading failed and the old selection was
                    // kept.
                    OnPropertyChanged("SelectedFile");
                }
            }
        }

        /// <summary>
        /// 选中文件详细数据
        /// </summary>
        protected DataFileInfo selectedDetailFile;
        /// <summary>
        /// Holds the fully loaded copy that editing, validation and saving work on, separate from
        /// the summary entry in Files.
        /// </summary>
        public DataFileInfo SelectedDetailFile
        {
            get
            {

                return selectedDetailFile;
            }
            set
            {
                if (selectedDetailFile != value)
                {
                    selectedDetailFile = value;
                    if (selectedDetailFile != null)
                    {
                        // Removing before adding keeps a single subscription when an instance is
                        // selected again later; the handler revalidates on every content change.
                        selectedDetailFile.FileContentChanged -= SelectedFile_ContentChanged;
                        selectedDetailFile.FileContentChanged += SelectedFile_ContentChanged;
                        // The first tunnel is selected, so a file with tunnels opens with one
                        // selected.
                        if (selectedDetailFile.Tunnels != null && selectedDetailFile.Tunnels.Count > 0)
                            selectedDetailFile.Tunnels[0].IsSelected = true;
                    }
                    // Listeners see the new file before it is validated; validation runs
                    // afterwards and updates the file's error flags.
                    if (SelectedFileChanged != null)
                    {
                        SelectedFileChanged.Invoke(value);
                    }
                    ValidateSelectedFile();

                    OnPropertyChanged("SelectedDetailFile");
                }
            }
        }

        /// <summary>
        /// Path of the last successfully selected file, also set by RecoverSelectedFile;
        /// FilesChanged uses it to restore the selection after the list is rebuilt.
        /// </summary>
        private string previewFilepath;

        /// <summary>
        /// Also written from save worker threads, so IsSaving notifications can arrive off the UI
        /// thread.
        /// </summary>
        private bool isSaving = false;
        /// <summary>
        /// 正在保存
        /// </summary>
        public bool IsSaving
        {
            get
            {
                return isSaving;
            }
            set
            {
                if (isSaving != value)
                {
                    isSaving = value;
                    OnPropertyChanged("IsSaving");
                }
            }
        }
        private void SelectedFile_ContentChanged()
        {
            ValidateSelectedFile();
        }
        /// <summary>
        /// 验证文件格式
        /// </summary>
        /// <returns></returns>
        public bool ValidateSelectedFile()
        {
            // Returns false when no file is loaded. A present but empty tunnel list marks the file
            // invalid; a null list is not treated as empty and goes on to the method checks.
            if (SelectedDetailFile == null)
                return false;
            if (SelectedDetailFile.Tunnels != null && SelectedDetailFile.Tunnels.Count < 1)
            {
                SelectedDetailFile.ValidateErrorText = null;
                SelectedDetailFile.ValidateError = true;
                return false;
            }
            else
            {
                // Errors on the file and on each tunnel are cleared before the validators run, so
                // flags from an earlier pass do not linger.
                SelectedDetailFile.ValidateErrorText = null;
                SelectedDetailFile.ValidateError = false;
                if (SelectedDetailFile.Tunnels != null)
                {
                    foreach (Tunnel item in SelectedDetailFile.Tunnels)
                    {
                        item.ValidateError = false;
                    }
                }
            }
            // Validators run from most to least specific: recognize method, experiment method,
            // then the measure model. Each runs only if it reports CanValidateFile, and the first
            // failure returns false without running the rest.
            if (MeasureModel != null && MeasureModel.SelectedExperimentMethod != null && MeasureModel.SelectedExperimentMethod.SelectedRecognizeMethod != null)
            {
                RecognizeMethod methodModel = MeasureModel.SelectedExperimentMethod.SelectedRecognizeMethod;
                if (methodModel.CanValidateFile && !methodModel.ValidateFile(SelectedDetailFile))
                {
                    return false;
                }
            }
            if (MeasureModel != null && MeasureModel.SelectedExperimentMethod != null)
            {
                ExperimentMethod methodModel = MeasureModel.SelectedExperimentMethod;
                if (methodModel.CanValidateFile && !methodModel.ValidateFile(SelectedDetailFile))
                {
                    return false;
                }
            }
            if ((MeasureModel != null && MeasureModel.CanValidateFile && !MeasureModel.ValidateFile(SelectedDetailFile)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 重命名
        /// </summary>
        public void RenameSelectedFile(string name, DataFileInfo renameFile)
        {
            // Renames on disk first, then updates the entry; the new path keeps the old directory
            // and extension. Example: a file at dir\Data3.ext renamed to Beam becomes
            // dir\Beam.ext. A null entry is ignored.
            if (renameFile != null)
            {
                DataFile.Rename(renameFile.Path, name);
                renameFile.Name = name;
                renameFile.Path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(renameFile.Path),
                   name + System.IO.Path.GetExtension(renameFile.Path));
            }
        }

        /// <summary>
        /// 获取新建文件的名称
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        private string GetCreateFileName(string directory)
        {
            // Picks DefaultName followed by one more than the largest number found after
            // DefaultName in existing file names, or DefaultName plus 1 when none match. Example,
            // writing DefaultName as D: files D1, D3 and Dx give tails 1, 3 and x; x is skipped,
            // the largest is 3, and the result is D4. Because num starts at 1, a lone D0 still
            // yields D2.
            int num = 1;
            string name = DefaultName + num;
            // Extension is appended verbatim after the wildcard, and the same string is appended
            // to new file names in CreateNewDataFile.
            string[] files = Directory.GetFiles(directory, string.Format("{0}*{1}", DefaultName, Extension));
            if (files.Length > 0)
            {
                int n = 0;
                string tail = null;
                foreach (string item in files)
                {
                    // Matches start with DefaultName, so removing its length leaves only the
                    // suffix before the extension.
                    tail = System.IO.Path.GetFileNameWithoutExtension(item).Remove(0, DefaultName.Length);
                    if (int.TryParse(tail, out n))
                    {
                        num = num > n ? num : n;
                    }
                }
                name = DefaultName + (num + 1);
            }
            files = null;
            return name;
        }
        /// <summary>
        ///  加载结果目录下的所有结果文件
        /// </summary>
        public void LoadFiles()
        {
            // Rebuilds Files from the directory: entries that are not DataFileInfo are skipped, an
            // empty result gets one new default file, and FilesChanged reselects by
            // previewFilepath. Errors are only logged, leaving Files filled only as far as it got.
            try
            {
                Files.Clear();
                IEnumerable<ZalneBex.BaseFileInfo> files = MAGlobal.ST.GetFiles(DirectoryPath, Extension);
                foreach (ZalneBex.BaseFileInfo item in files)
                {
                    DataFileInfo file = item as DataFileInfo;
                    if (file != null)
                    {
                        Files.Add(file);
                    }
                }
                if (Files.Count < 1)
                {
                    var file = CreateNewDataFile();
                    Files.Add(file);
                }
                FilesChanged();

            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(string.Format("DataFiles Get Failed\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Warn);
            }
        }

        /// <summary>
        /// 创建一个新的数据文件
        /// </summary>
        /// <returns></returns>
        private DataFileInfo CreateNewDataFile()
        {
            // Creates the directory if needed, picks a free name, and writes the new file
            // immediately so a later GetCreateFileName counts it.
            if (!System.IO.Directory.Exists(DirectoryPath))
            {
                System.IO.Directory.CreateDirectory(DirectoryPath);
            }
            string name = GetCreateFileName(DirectoryPath);
            string path = System.IO.Path.Combine(DirectoryPath, name + Extension);
            var file = DataFile.Create(path, name);
            // The new file records the method identifiers of the measure model and, when they are
            // set, of its selected experiment and recognize methods.
            file.RecognizeMethod = MeasureModel.Method;
            if (MeasureModel.SelectedExperimentMethod != null)
            {
                file.ModelExperimentMethod = MeasureModel.SelectedExperimentMethod.Method;
                if (MeasureModel.SelectedExperimentMethod.SelectedRecognizeMethod != null)
                    file.ModelRecognizeMethod = MeasureModel.SelectedExperimentMethod.SelectedRecognizeMethod.Method;
            }
            DataFile.Write(file.Path, file);
            return file;
        }
        /// <summary>
        /// 集合改变
        /// </summary>
        private void FilesChanged()
        {
            // Prefers the entry whose path equals previewFilepath; if none matches, the first
            // entry is taken. An empty list clears the selection.
            if (Files.Count > 0)
            {
                if (previewFilepath != null)
                {
                    SelectedFile = Files.FirstOrDefault(F => F.Path == previewFilepath);
                }
                if (SelectedFile == null)
                {
                    SelectedFile = Files[0];
                }

            }
            else
                SelectedFile = null;
        }
        /// <summary>
        /// 增加文件
        /// </summary>
        /// <param name="datafile"></param>
        private void FileAdded(DataFileInfo datafile)
        {
            // Selecting the added entry reloads it from disk into SelectedDetailFile through the
            // SelectedFile setter, unless it is already the selected entry.
            SelectedFile = datafile;
        }

        /// <summary>
        /// 重新加载选中的文件
        /// </summary>
        public void RecoverSelectedFile()
        {
            // Reloads the detail copy of the current selection from disk, discarding unsaved edits
            // in memory. The new instance goes through the SelectedDetailFile setter, so listeners
            // are notified and validation runs again. Load errors are not caught here.
            if (selectedFile != null)
            {
                previewFilepath = selectedFile.Path;
                SelectedDetailFile = DataFile.Load(selectedFile.Path);
            }
        }
    }
}
