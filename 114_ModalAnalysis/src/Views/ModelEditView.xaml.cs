/*
 * Hosts a 3D mesh edit panel next to a list of model files and answers the panel's file requests.
 * The panel's EventsBinder calls the Func callbacks to get a file name for new, load, save,
 * save-as, delete and import, and later reports the outcome through the Finished callbacks. The
 * view keeps the current file name, an edited flag and the shared Files collection, and raises the
 * ChangeModalState routed event when a save or delete changes the model state. Selecting a file in
 * the list loads its mesh, so most operations end by changing the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using ObdeVio;
using DHModel3D;
using FenbeVel;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// Interaction logic for ModelEditView.xaml
    /// </summary>
    public partial class ModelEditView : UserControl
    {
        /// <summary>
        /// Set by new, import and load flows and cleared after a save; SaveBeforeOp reads it to
        /// decide whether to ask about saving.
        /// </summary>
        private bool m_IsEdited = false;
        private bool m_IsModelStateChanged;
        /// <summary>
        /// Path of the mesh now in the panel; empty or null means no file is bound yet.
        /// </summary>
        private string m_ModelFileName = "";
        private MeshFileView m_FileView;
        /// <summary>
        /// Model file extension, compared case-insensitively as a file-name suffix.
        /// </summary>
        private string m_FileExt = MultiLanguage.GetText(4402);
        /// <summary>
        /// Folder for model files, set through ProjectPath; null switches off the automatic first
        /// file.
        /// </summary>
        private string m_RootPath;
        private ICollection<ModelFile> m_Files;

        /// <summary>
        /// Creates the file list view before any callback is bound, since the handlers all reach
        /// m_FileView.
        /// </summary>
        public ModelEditView()
        {
            this.InitializeComponent();

            FileView = new MeshFileView();
            this.Loaded += new RoutedEventHandler(ModelEditView_Loaded);
            // Each Func callback returns the chosen file name, or an empty string to cancel the
            // panel's operation.
            editPanel.EventsBinder.NewFile += new Func<string>(eventsBinder_NewFile);
            editPanel.EventsBinder.LoadFile += new Func<string>(eventsBinder_LoadFile);
            editPanel.EventsBinder.SaveFile += new Func<string>(eventsBinder_SaveFile);
            editPanel.EventsBinder.SaveAsFile += new Func<string>(eventsBinder_SaveAsFile);
            editPanel.EventsBinder.DeleteFile += new Func<string>(eventsBinder_DeleteFile);
            editPanel.EventsBinder.ImportFile += new Func<string>(eventsBinder_ImportFile);

            // Finished callbacks get the name the panel actually used.
            editPanel.EventsBinder.NewFileFinished += new Action<string>(EventsBinder_NewFileFinished);
            editPanel.EventsBinder.LoadFileFinished += new Action<string>(EventsBinder_LoadFileFinished);
            editPanel.EventsBinder.DeleteFileFinished += new Action<string>(EventsBinder_DeleteFileFinished);
            editPanel.EventsBinder.SaveFileFinished += new Action<string>(EventsBinder_SaveFileFinished);

        }
        /// <summary>
        /// Chains to the parameterless constructor first, so m_FileView exists when the Files
        /// setter binds the list.
        /// </summary>
        public ModelEditView(string projectPath, ICollection<ModelFile> files)
            : this()
        {
            this.ProjectPath = projectPath;
            this.Files = files;
        }
        #region DisplayMenus

        public bool DisplayMenus
        {
            get { return (bool)this.GetValue(DisplayMenusProperty); }
            set { this.SetValue(DisplayMenusProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DisplayMenus.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DisplayMenusProperty =
            DependencyProperty.Register("DisplayMenus", typeof(bool), typeof(ModelEditView), new PropertyMetadata(true, new PropertyChangedCallback(DisplayMenusProperty_Changed)));
        private static void DisplayMenusProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ModelEditView).DisplayMenusProperty_Changed(e);
        }
        private void DisplayMenusProperty_Changed(DependencyPropertyChangedEventArgs e)
        {
            // Forwards the menu visibility to the edit panel; the default is true.
            editPanel.DisplayMenus = (bool)e.NewValue;
        }
        #endregion

        #region EditIsEnabled
        #region 改变事件

        /// <summary>
        /// Direct routing raises the event only on this element, so parents must attach the handler
        /// to it.
        /// </summary>
        public static readonly RoutedEvent ChangeModalStateEvent = EventManager.RegisterRoutedEvent(
           "ChangeModalState", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ModelEditView));

        public event RoutedEventHandler ChangeModalState
        {
            add { AddHandler(ChangeModalStateEvent, value); }
            remove { RemoveHandler(ChangeModalStateEvent, value); }
        }

        #endregion
        #endregion
        #region private method
        /// <summary>
        /// Files must be set before the view loads, because CreateNewFile reads Files.Count.
        /// </summary>
        private void ModelEditView_Loaded(object sender, RoutedEventArgs e)
        {
            CreateNewFile();
        }

        /// <summary>
        /// Loads the chosen file's mesh and makes it the current file; list items must be
        /// ModelFile.
        /// </summary>
        private void FilesControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var mesh3DController = editPanel.EventsBinder.GetMesh3DController();
            if (mesh3DController != null && m_FileView.FilesControl.SelectedItem != null)
            {
                var model = m_FileView.FilesControl.SelectedItem as ModelFile;
                m_ModelFileName = model.Path;
                mesh3DController.LoadMesh(model.Path);
            }
        }

        /// <summary>
        /// An empty project with a root folder starts a new mesh; when files exist, the first is
        /// selected and loaded.
        /// </summary>
        private void CreateNewFile()
        {
            if (m_RootPath != null && Files.Count == 0)
            {
                var mesh3DController = editPanel.EventsBinder.GetMesh3DController();
                try
                {
                    // Any failure shows a message and skips the selection below.
                    mesh3DController.NewFileCommand.Execute(null);
                }
                catch
                {
                    FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(19576), DHMsgBoxIcon.Information, null);
                    return;
                }
            }
            if (Files.Count > 0)
                m_FileView.FilesControl.SelectedIndex = 0;
        }

        #endregion
        public ICollection<ModelFile> Files
        {
            get { return m_Files; }
            set
            {
                m_Files = value;
                // Rebinds the list when the file view already exists; otherwise the FileView
                // setter binds it later.
                if (m_FileView != null)
                    m_FileView.FilesControl.ItemsSource = value;
            }
        }

        #region New,Load,Save,Import,Delete,Save As

        /// <summary>
        /// Returns the name for a new mesh, after offering to save a named current file.
        /// </summary>
        private string eventsBinder_NewFile()
        {
            if (!string.IsNullOrWhiteSpace(m_ModelFileName))
            {
                SaveBeforeOp();
                m_ModelFileName = null;
                m_IsEdited = true;
            }
            string filename = null;
            // The first file of a project gets a fixed localized name in the root folder without a
            // dialog; later files go through a save dialog, and cancelling gives an empty string.
            if (m_RootPath != null && Files.Count == 0)
            {
                filename = Path.Combine(m_RootPath, MultiLanguage.GetText(19577) + m_FileExt);
            }
            else
            {
                var destFilePath = m_RootPath;
                var filter = 4402;
                Action<string> doWithFile = (A) => { filename = A; };
                if (WpfUtil.SaveFile(destFilePath, filter, doWithFile) == "")
                {
                    filename = "";
                }
            }
            return filename;
        }

        private void EventsBinder_NewFileFinished(string filename)
        {
            if (!string.IsNullOrWhiteSpace(filename))
            {
                // Adds the new file to the list and selects it, which loads it through the
                // selection handler.
                m_FileView.FilesControl.SelectedItem = CreateModelFile(filename);
            }
        }

        /// <summary>
        /// Offers to save first, then opens a file dialog that writes the choice straight into the
        /// current file name.
        /// </summary>
        private string eventsBinder_LoadFile()
        {
            SaveBeforeOp();
            var selectedFilter = 4403;
            var destFilePath = Path.Combine(m_RootPath);
            Action<string> doWithFile = (A) => { m_ModelFileName = A; };
            if (WpfUtil.OpenFile(selectedFilter, destFilePath, doWithFile))
            {
                return m_ModelFileName;
            }
            // Cancelling returns an empty string and leaves the current name as it was.
            return "";
        }

        private void EventsBinder_LoadFileFinished(string filename)
        {
            if (!string.IsNullOrWhiteSpace(filename))
            {
                m_FileView.FilesControl.SelectedItem = CreateModelFile(filename);
            }
        }
        /// <summary>
        /// Reuses the current name when it already ends with the model extension; otherwise asks
        /// for one.
        /// </summary>
        private string eventsBinder_SaveFile()
        {
            if (string.IsNullOrWhiteSpace(m_ModelFileName) || (!string.IsNullOrWhiteSpace(m_ModelFileName) &&
                !m_ModelFileName.EndsWith(m_FileExt, StringComparison.CurrentCultureIgnoreCase)))
            {
                string fn = "";
                var destFilePath = m_RootPath;
                var selectedFilter = 4402;
                Action<string> doWithFile = (A) => { fn = A; };

                if (WpfUtil.SaveFile(destFilePath, selectedFilter, doWithFile) != "")
                {
                    // A name rejected by CanNewFile cancels the save with an empty string.
                    if (WpfUtil.CanNewFile(fn))
                    {
                        // Creates the root folder on first save so the mesh can be written there.
                        if (!System.IO.Directory.Exists(destFilePath))
                            System.IO.Directory.CreateDirectory(destFilePath);
                        m_ModelFileName = fn;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            // A cancelled dialog still returns the old name, which may be empty or carry another
            // extension.
            return m_ModelFileName;
        }
        private void EventsBinder_SaveFileFinished(string filename)
        {
            if (!string.IsNullOrWhiteSpace(filename))
            {
                m_IsEdited = false;
                // A finished save raises ChangeModalState.
                IsModelStateChanged = true;
            }
        }
        private string eventsBinder_SaveAsFile()
        {
            string fn = null;
            var destFileName = 4403;
            var defaultFileName = ObdeVio.ValteRio.Desktop;
            var selectedFilter = 4030;
            Action<string> doWithFile = (A) => { fn = A; };
            // The current file name stays unchanged. The edited flag is cleared only when a name
            // was chosen.
            WpfUtil.SaveFile(destFileName, defaultFileName, doWithFile, selectedFilter, false);

            if (!string.IsNullOrWhiteSpace(fn))
            {
                m_IsEdited = false;
            }
            return fn;
        }
        /// <summary>
        /// Opens a dialog with no starting folder; only an accepted file marks the model as edited.
        /// </summary>
        private string eventsBinder_ImportFile()
        {
            string importFileName = null;
            var selectedFilter = 4430;
            var destFilePath = (string)null;
            Action<string> doWithFile = (A) => { importFileName = A; };
            if (WpfUtil.OpenFile(selectedFilter, destFilePath, doWithFile))
            {
                m_IsEdited = true;
                return importFileName;
            }
            return "";
        }
        /// <summary>
        /// Clears the current name and hands the old one to the panel to delete, raising
        /// ChangeModalState before the deletion completes.
        /// </summary>
        private string eventsBinder_DeleteFile()
        {
            IsModelStateChanged = true;
            var m_DeletedFile = m_ModelFileName;
            m_ModelFileName = "";
            return m_DeletedFile;
        }
        private void EventsBinder_DeleteFileFinished(string filename)
        {
            // Finds the entry by a case-sensitive path comparison; an unknown name removes
            // nothing.
            var model = Files.FirstOrDefault(F => 0 == string.Compare(filename, F.Path));
            if (model != null)
            {
                Files.Remove(model);
            }
            // An empty list starts a new file again; otherwise the first remaining file is loaded.
            if (Files.Count == 0)
            {
                CreateNewFile();
            }
            else
            {
                m_FileView.FilesControl.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Asks about saving only when this view, the formula or the mesh controller has unsaved
        /// changes.
        /// </summary>
        public void SaveBeforeOp()
        {
            if (m_IsEdited || editPanel.IsFormulaChanged || editPanel.EventsBinder.IsControllerChanged())
            {
                int saveFile = 4445;
                int saveFileMsgIcon = 1;
                if (FenbeVel.DHMsgBox.Show(saveFile, (FenbeVel.DHMsgBoxIcon)saveFileMsgIcon))
                {
                    // Used only for its name choice; the mesh itself is written below.
                    eventsBinder_SaveFile();
                    // Saves the mesh only under a name with the model extension, so a cancelled or
                    // rejected name leaves the edited flag set; this path does not raise
                    // ChangeModalState.
                    if (!string.IsNullOrWhiteSpace(m_ModelFileName) && m_ModelFileName.EndsWith(m_FileExt, StringComparison.CurrentCultureIgnoreCase))
                    {
                        editPanel.EventsBinder.SaveMesh(m_ModelFileName);
                        m_IsEdited = false;
                    }
                }
            }
        }

        /// <summary>
        /// Appends without a duplicate check, so loading one path twice lists it twice; the display
        /// name is the file name without its extension.
        /// </summary>
        private ModelFile CreateModelFile(string filename)
        {
            var model = new ModelFile() { Path = filename, DisplayName = Path.GetFileNameWithoutExtension(filename) };
            Files.Add(model);
            return model;
        }
        #endregion
        public bool IsModelStateChanged
        {
            get { return m_IsModelStateChanged; }
            set 
            { 
                m_IsModelStateChanged = value;
                // Every assignment of true raises the event, even when the value was already true;
                // false is only stored.
                if (value)
                {
                    RoutedEventArgs routedEventArg = new RoutedEventArgs(ChangeModalStateEvent, this);
                    RaiseEvent(routedEventArg);
                }
            }
        }
        /// <summary>
        /// Hands the view to the edit panel and binds it to the current Files.
        /// </summary>
        public MeshFileView FileView
        {
            get { return m_FileView; }
            set
            {
                if (m_FileView != value)
                {
                    m_FileView = value;
                    editPanel.ChangedFileManagerControl(m_FileView);
                    m_FileView.FilesControl.ItemsSource = Files;

                    // Removing before adding keeps a single subscription when the same list
                    // control is assigned again.
                    m_FileView.FilesControl.SelectionChanged -= new SelectionChangedEventHandler(FilesControl_SelectionChanged);
                    m_FileView.FilesControl.SelectionChanged += new SelectionChangedEventHandler(FilesControl_SelectionChanged);
                }
            }
        }
        /// <summary>
        /// Write-only; the root folder is a localized subfolder of the project path.
        /// </summary>
        public string ProjectPath
        {
            set 
            {
                if (value != null)
                {
                    m_RootPath = Path.Combine(value, MultiLanguage.GetText(4438));
                }
                else
                {
                    m_RootPath = null;
                }
            }
        }
        /// <summary>
        /// Exposes the edit panel's DataContext as is.
        /// </summary>
        public object DataSource
        {
            get
            {
                return editPanel.DataContext;
            }
        }
    }
}
