/*
 * Hosts the mode-shape comparison view. SetParam receives the project and the parameter view,
 * builds a ModalShapeManager in Init, and makes that manager the data context of both this panel
 * and the view. Init fills the manager from the project's parameter folder: the model file list
 * comes from GetModelFiles, and the source and target shape lists come from LoadParamFiles. Later,
 * the manager reads single shapes back from disk through LoadFileInfos. Selection flows both ways
 * between the view's grid and the manager through the two selection handlers, while the click
 * methods set amplitude, take a screenshot or record an AVI of the views grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Algorithm;
using ZalneBex;
using ObdeVio;
using DHMedia;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Presentation;
using FenbeVel;
using MilaRix;
using PelviFen;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Kept for the panel's lifetime, so its file name and saving state carry over between
        /// AVI_Click calls.
        /// </summary>
        AviUtil m_AviUtil = new AviUtil();

        ModalShapeManager m_ShapeManager;
        ModelParamView m_ModelParamView;

        IProject m_IProject;

        public MainPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Init must run before the data contexts are set, because it creates m_ShapeManager; in
        /// the other order both would bind to null or to the previous manager.
        /// </summary>
        public void SetParam(IProject iProject, ModelParamView modelParamView)
        {
            m_IProject = iProject;
            m_ModelParamView = modelParamView;
            Init();

            modelParamView.m_MainPanel = this;
            modelParamView.DataContext = m_ShapeManager;
            this.DataContext = m_ShapeManager;
        }

        void Init()
        {
            m_ShapeManager = new ModalShapeManager();
            m_ShapeManager.Comparer.IsInContour = true;
            m_ShapeManager.Comparer.IsColorAxisVisible = true;
            m_ShapeManager.ViewPanel = ugViews;
            m_ShapeManager.LoadParamFilesHandler = LoadFileInfos;
            m_ShapeManager.SelectedSourceParamsChanged += new Action<ModalShapeManager>(ShapeManager_SelectedSourceParamsChanged);

            m_ShapeManager.ModalFiles = new ObservableCollection<PelviFen.ModelFile>(GetModelFiles());
            IEnumerable<ModalShape> files = LoadParamFiles();
            if (files != null)
            {
                // Source and target get separate collections filled with the same ModalShape
                // objects. Adding or removing in one list does not touch the other, but a shape
                // changed through one list is changed in both.
                m_ShapeManager.SourceParamFiles = new ObservableCollection<ModalShape>(files);
                m_ShapeManager.TargetParamFiles = new ObservableCollection<ModalShape>(files);
            }
            m_ShapeManager.IsSourceReference = true;
        }

        ObservableCollection<PelviFen.ModelFile> GetModelFiles()
        {
            ObservableCollection<PelviFen.ModelFile> models = new ObservableCollection<PelviFen.ModelFile>();
            string projectDir = m_IProject.GetProjectDir();
            // Without a project folder the list comes back empty rather than null.
            if (projectDir == null) return models;
            string paraPath = Path.Combine(projectDir, MultiLanguage.GetText(4438/*Para*/));
            if (Directory.Exists(paraPath))
            {
                string[] modelPaths = Directory.GetFiles(paraPath, "*" + MultiLanguage.GetText(4402/*.model*/));
                if (modelPaths != null)
                {
                    foreach (string path in modelPaths)
                    {
                        PelviFen.ModelFile model = new PelviFen.ModelFile() { DisplayName = Path.GetFileNameWithoutExtension(path), Path = path };
                        models.Add(model);
                        // The loop stops after the first match, so at most one model file is
                        // listed even when the folder holds several.
                        break;
                    }
                }
            }
            return models;
        }

        /// <summary>
        /// The shape manager asks by shape name: the file of that name is read again from its path.
        /// </summary>
        ModalShape LoadFileInfos(string name)
        {
            // When names repeat, FirstOrDefault takes the first shape with that name; an unknown
            // name yields null without touching the disk.
            ModalShape shape = m_ShapeManager.SourceParamFiles.FirstOrDefault(F => F.ShapeName == name);
            if (shape == null) return null;
            // A new shape is built from the file rather than reusing the one cached in the source
            // list, so changes made to the file since Init are picked up.
            return ParamFile.ToModalShape(ZalneBex.ModelParamFile.Load(shape.Path));
        }

        IEnumerable<ModalShape> LoadParamFiles()
        {
            List<ModalShape> ps = new List<ModalShape>();
            string projectDir = m_IProject.GetProjectDir();
            // Both a missing project folder and a missing parameter folder give an empty list, so
            // Init receives a collection in either case.
            if (projectDir == null) return ps;
            string paraPath = Path.Combine(projectDir, MultiLanguage.GetText(4438/*Para*/));
            if (!Directory.Exists(paraPath)) return ps;
            IEnumerable<string> paths = GetFiles(paraPath, MultiLanguage.GetText(4818/*.model.para*/));
            if (paths != null)
            {
                foreach (string path in paths)
                {
                    // Each matching file is loaded and converted in the order Directory.GetFiles
                    // returns; none is filtered out.
                    ModelParamFileInfo info = ZalneBex.ModelParamFile.Load(path);
                    ps.Add(ParamFile.ToModalShape(info));
                }
            }
            return ps;
        }

        IEnumerable<string> GetFiles(string path, string ext)
        {
            // Directory.GetFiles throws on a missing folder, so the folder is created first, and a
            // new folder yields an empty array.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string[] paths1 = Directory.GetFiles(path, "*" + ext);
            return paths1;
        }

        void ShapeManager_SelectedSourceParamsChanged(ModalShapeManager manager)
        {
            // An empty selection leaves the grid's selection as it is; with several selected, only
            // the first reaches the grid's single SelectedItem.
            if (manager.SelectedSourceParams.Count > 0)
            {
                m_ModelParamView.dgrdSourceParams.SelectedItem = manager.SelectedSourceParams[0];
            }
        }

        /// <summary>
        /// The result keeps the order of SourceParams, not of pas, and grid entries with no
        /// matching mode number are dropped.
        /// </summary>
        public void dgrdSourceParams_SelectionChanged(ObservableCollection<ModelParam> pas)
        {
            // The grid's parameters are matched by mode number to the manager's shapes.
            m_ShapeManager.SelectedSourceParams = new ObservableCollection<ModalSingleShapeModel>(
                m_ShapeManager.SourceParams.Where(F => pas.Any(P => P.Model == F.Model)));
        }

        public void btnAmplitude_Click()
        {
            System.Windows.Point p = System.Windows.Input.Mouse.GetPosition(this);
            // The dialog opens 20 units left of and 70 below the mouse position within this panel,
            // with fractions truncated, and starts from the current amplitude.
            DoubleBox box = new DoubleBox((int)p.X - 20, (int)p.Y + 70, m_ShapeManager.Comparer.Amplitude.ToString(), MultiLanguage.GetText(4459));
            box.ShowDialog();
            // Only a positive entry is applied; entering 0 or -2 keeps the old amplitude.
            if (box.Value > 0)
            {
                m_ShapeManager.Comparer.Amplitude = box.Value;
            }
            box.Dispose();
            box = null;
        }

        public void Screenshot_Click()
        {
            WpfUtil.ExportToPicture(ugViews, true, 1, null);
        }

        public void AVI_Click(CheckBox cb)
        {
            // The file dialog appears only when no recording is running and no name has been
            // chosen yet; after the first choice, later clicks reuse that name.
            if (!m_AviUtil.IsSaving && string.IsNullOrWhiteSpace(m_AviUtil.FileName))
            {
                WpfUtil.SaveFile(4074/*创建AVI文件*/, Environment.GetFolderPath(Environment.SpecialFolder.Desktop), A => m_AviUtil.FileName = A, 4030/*Avi*/, false);
            }
            m_AviUtil.Save(cb, ugViews);
        }

        public void Dispose()
        {
            // The manager is null if SetParam never ran.
            if (m_ShapeManager != null) m_ShapeManager.Dispose();
        }
    }
}
