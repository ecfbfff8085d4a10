/*
 * Hosts a modal shape comparison view. When loaded, it builds a ModalShapeManager, fills the
 * manager's source and target file lists from the project's parameter folder, and makes the
 * manager the DataContext. Selection flows both ways between the two parameter grids and the
 * manager, and grid focus decides which side is the reference. Other handlers adjust amplitude,
 * take snapshots, record the views to AVI and open phase details. Unloading disposes the manager
 * and stops recording; handlers assume Loaded already created the manager.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.IO;

using DHMedia;
using ZalneBex;
using FenbeVel;
using ObdeVio;
using System.Linq;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// ModelShapeView.xaml 的交互逻辑
    /// </summary>
    public partial class ModelShapeView : UserControl
    {
        #region 私有成员
        /// <summary>
        /// Created in Loaded rather than in the constructor and disposed in Unloaded, so each load
        /// of the control gets a fresh manager.
        /// </summary>
        ModalShapeManager m_ShapeManager;
        #endregion

        #region 构造函数
        public ModelShapeView()
        {
            InitializeComponent();

            Loaded += ModelShapeView_Loaded;
            Unloaded += ModelShapeView_Unloaded;
        }

        void ModelShapeView_Loaded(object sender, RoutedEventArgs e)
        {
            m_ShapeManager = new ModalShapeManager();
            m_ShapeManager.ViewPanel = ugViews;
            m_ShapeManager.LoadParamFilesHandler = LoadFileInfos;
            m_ShapeManager.SelectedSourceParamsChanged += ShapeManager_SelectedSourceParamsChanged;
            m_ShapeManager.SelectedTargetParamsChanged += ShapeManager_SelectedTargetParamsChanged;
            // The manager gets its own collection copied from the global model file list, so
            // adding or removing items in one does not change the other.
            m_ShapeManager.ModalFiles = new ObservableCollection<ModelFile>(MAGlobal.ST.ModelFiles);
            IEnumerable<ModelParamFileInfo> files = LoadParamFiles(MAGlobal.ST.ProjectPath);

            // A missing project path or parameter folder yields null, leaving the manager's file
            // lists as they were.
            if (files != null)
            {
                // Source and target get separate collections over the same loaded file objects, so
                // each side's list can change independently.
                m_ShapeManager.SourceParamFiles = new ObservableCollection<ModelParamFileInfo>(files);
                m_ShapeManager.TargetParamFiles = new ObservableCollection<ModelParamFileInfo>(files);
            }


            DataContext = m_ShapeManager;
        }

        private ModelParamFileInfo LoadFileInfos(string path)
        {
            return ModelParamFile.Load(path);
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Load all modal files from a directory
        /// </summary>
        /// <param name="path">the project path</param>
        /// <returns>The ModelParamFileInfos</returns>
        private IEnumerable<ModelParamFileInfo> LoadParamFiles(string path)
        {
            if (path == null)
                return null;

            // The subfolder name is looked up through MultiLanguage text 4438 rather than fixed in
            // code.
            string containingfolderpath = Path.Combine(path, MultiLanguage.GetText(4438));

            if (!Directory.Exists(containingfolderpath))
                return null;

            List<ModelParamFileInfo> files = new List<ModelParamFileInfo>();
            IEnumerable<BaseFileInfo> result = MAGlobal.ST.GetFiles(containingfolderpath, MAGlobal.ST.MPExt);

            if (result != null)
            {
                // Each entry is reloaded in full from its path. A file that fails to load is
                // skipped and the rest are still returned, so the result can be empty but not
                // null.
                foreach (ModelParamFileInfo item in result)
                {
                    try
                    {
                        ModelParamFileInfo i = ModelParamFile.Load(item.Path);
                        files.Add(i);
                    }
                    catch
                    {
                    }
                }
            }
            return files;
        }
        #endregion

        #region 公共函数
        public bool DisplayMenus
        {
            get { return (bool)GetValue(DisplayMenusProperty); }
            set { SetValue(DisplayMenusProperty, value); }
        }

        /// <summary>
        /// Static callback required by the dependency property; it forwards to the instance
        /// overload. It fires only on a change, so with the default of true the two elements keep
        /// their initial visibility until DisplayMenus becomes false.
        /// </summary>
        private static void DisplayMenusProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ModelShapeView)d).DisplayMenusProperty_Changed(e);
        }

        private void DisplayMenusProperty_Changed(DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                rect1.Visibility = Visibility.Visible;
                smMenus.Visibility = Visibility.Visible;
            }
            else
            {
                rect1.Visibility = Visibility.Collapsed;
                smMenus.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Mirrors the manager's selection into the grid by selecting only its first item; an empty
        /// selection leaves the grid untouched.
        /// </summary>
        private void ShapeManager_SelectedSourceParamsChanged(ModalShapeManager manager)
        {
            if (manager.SelectedSourceParams.Count > 0)
            {
                dgrdSourceParams.SelectedItem = manager.SelectedSourceParams[0];
            }
        }

        private void ShapeManager_SelectedTargetParamsChanged(ModalShapeManager manager)
        {
            if (manager.SelectedTargetParams.Count > 0)
            {
                dgrdTargetParams.SelectedItem = manager.SelectedTargetParams[0];
            }
        }
        #endregion

        #region 事件响应
        public static readonly DependencyProperty DisplayMenusProperty =
            DependencyProperty.Register("DisplayMenus", typeof(bool), typeof(ModelShapeView),
                new PropertyMetadata(true, new PropertyChangedCallback(DisplayMenusProperty_Changed)));


        /// <summary>
        /// A new collection carrying every selected row is built on each change and handed to the
        /// manager; the cast assumes all rows are ModelParam.
        /// </summary>
        private void dgrdSourceParams_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ObservableCollection<ModelParam> parms = new ObservableCollection<ModelParam>();
            foreach (var item in dgrdSourceParams.SelectedItems)
            {
                parms.Add((ModelParam)item);
            }
            m_ShapeManager.SelectedSourceParams = parms;
        }

        private void dgrdTargetParams_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ObservableCollection<ModelParam> parms = new ObservableCollection<ModelParam>();
            foreach (var item in dgrdTargetParams.SelectedItems)
            {
                parms.Add((ModelParam)item);
            }
            m_ShapeManager.SelectedTargetParams = parms;
        }

        private void btnAmplitude_Click(object sender, RoutedEventArgs e)
        {
            Point p = Mouse.GetPosition(this);
            // The input box opens 20 left of and 70 below the pointer: a pointer at (100, 50)
            // places it at (80, 120).
            DoubleBox box = new DoubleBox((int)p.X - 20, (int)p.Y + 70,
                m_ShapeManager.Comparer.Amplitude.ToString(), MultiLanguage.GetText(4459));
            box.ShowDialog();
            // Only a positive value replaces the amplitude; zero or negative input keeps the
            // current one.
            if (box.Value > 0)
            {
                m_ShapeManager.Comparer.Amplitude = box.Value;
            }

            box.Dispose();
            box = null;
        }

        private void cbRecordAvi_Checked(object sender, RoutedEventArgs e)
        {
            RecordAvi(sender as CheckBox);
        }

        private void cbRecordAvi_Unchecked(object sender, RoutedEventArgs e)
        {
            RecordAvi(sender as CheckBox);
        }

        private void btnSnapshot_Click(object sender, RoutedEventArgs e)
        {
            WpfUtil.ExportToPicture(ugViews);
        }

        /// <summary>
        /// Created with the control rather than on Loaded, so its state, including any chosen file
        /// name, outlives unload and reload.
        /// </summary>
        private AviUtil m_AviUtil = new AviUtil();

        private void RecordAvi(CheckBox cb)
        {
            // The save dialog appears only when no recording is running and no file name has been
            // chosen yet; the lambda stores the picked path on m_AviUtil.
            if (!m_AviUtil.IsSaving
                && string.IsNullOrWhiteSpace(m_AviUtil.FileName))
            {
                WpfUtil.SaveFile(4074,
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                    A => m_AviUtil.FileName = A,
                    4030);
            }

            m_AviUtil.Save(cb, ugViews);
        }

        private void dgrdSourceParams_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ShowPhaseView(dgrdSourceParams, m_ShapeManager.SelectedSourceParamFile);
        }

        private void dgrdTargetParams_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ShowPhaseView(dgrdTargetParams, m_ShapeManager.SelectedTargetParamFile);
        }

        /// <summary>
        /// Ignored while an animation is running. Otherwise the selected row index and the file's
        /// mode data go to the phase detail view; nothing happens unless both a row and a file are
        /// selected.
        /// </summary>
        private void ShowPhaseView(DataGrid dgrd, ModelParamFileInfo file)
        {
            if (m_ShapeManager.Comparer.IsAnimationing)
            {
                return;
            }

            ModelParamFileInfo modelParam = file;
            if (dgrd.SelectedItem != null && modelParam != null)
            {
                ControlHelper.ShowPhaseDetial(modelParam.ModeScfcPhase, modelParam.ModelExperMethod,
                    modelParam.Nii, modelParam.Noo, dgrd.SelectedIndex, modelParam.Nm);
            }
        }

        /// <summary>
        /// Focusing a grid makes its side the reference: the source grid sets true, and the target
        /// grid sets false.
        /// </summary>
        private void dgrdSourceParams_GotFocus(object sender, RoutedEventArgs e)
        {
            m_ShapeManager.IsSourceReference = true;
        }

        private void dgrdTargetParams_GotFocus(object sender, RoutedEventArgs e)
        {
            m_ShapeManager.IsSourceReference = false;
        }

        private void ModelShapeView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Guards the case where Unloaded arrives without a prior Loaded; recording is stopped
            // either way.
            if (m_ShapeManager != null)
            {
                m_ShapeManager.Dispose();
            }

            StopAvi();
        }

        /// <summary>
        /// Turning animation off also stops any AVI recording.
        /// </summary>
        private void cbAnimation_Unchecked(object sender, RoutedEventArgs e)
        {
            StopAvi();
        }

        private void StopAvi()
        {
            m_AviUtil.StopSave(cbRecordAvi);
        }
        #endregion
    }
}
