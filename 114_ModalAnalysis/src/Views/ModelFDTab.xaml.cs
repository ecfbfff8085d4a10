/*
 * Ribbon tab that shows one modal-analysis view at a time in a shared content panel. It chooses
 * the view from whichever toolbar menu button is checked. The five views are created lazily by
 * their properties and styled with MAGlobal.ST.Style when created. When ModelEvent reports a
 * data-file change, they are disposed and dropped, and the buttons' checks and visibility are
 * rebuilt from the file's ModalID. DisplayView fills the panel, then SetViewDataFileInfo hands the
 * selected data file to every view that exists. Under OPPolyLSCF some views get the file
 * calculated by the spectral-line view instead. Style and refresh calls reach only views already
 * created.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using ObdeVio;
using System.Collections.ObjectModel;
using System.IO;
using DisplayCommon;
using System.Windows.Media.Media3D;
using DH.CustomControls;
using Project;
using AnalysisInterface;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// ModelFDTab.xaml 的交互逻辑
    /// </summary>
    public partial class ModelFDTab : RibbonTabItem, IModelAnalysisTab
    {


        /// <summary>
        /// 加载试验数据
        /// </summary>
        private bool IsLoadData = false;
        private string DataFileDirectory = MultiLanguage.GetText(4438);
        /// <summary>
        /// Shared display panel. It must be set through the Panel constructor or
        /// SetContentContainer before DisplayView runs; otherwise the Container getter throws.
        /// </summary>
        private Panel container;
        private ObservableCollection<DataFileInfo> dataFiles = new ObservableCollection<DataFileInfo>();
        /// <summary>
        /// Cached views. Each is null until first requested through its matching property, and
        /// Dispose sets it back to null.
        /// </summary>
        private PolyLSCFView polyLSCFView;
        private StabileImageView stabileImageView;
        private FRFSView modelValidationView;
        private ModalFDView modalFDView;
        private SpectraLineNumber lineCountView;
        /// <summary>
        /// Last value read from DataFile.SelectedDetailFile of the current model; ResetData and
        /// DisplayView both refresh it.
        /// </summary>
        private DataFileInfo selectedDatafileInfo;

        /// <summary>
        /// Chains to the parameterless constructor first, so the XAML controls exist before the
        /// title text is set.
        /// </summary>
        public ModelFDTab(Panel contentContainer):this()
        {
            this.container = contentContainer;
            this.txtDataFileTitle.Text = MultiLanguage.GetText(4826);

            ModelEvent.ST.CalStatusChanged -= new Action<bool>(ResetStatus);
            ModelEvent.ST.CalStatusChanged += new Action<bool>(ResetStatus);
        }

        /// <summary>
        /// 重置模态试验数据信息：系统更换数据文件，重置视图
        /// </summary>
        /// <param name="action"></param>
        private void ResetData(FileAction action)
        {
            // Runs on every FileChanged, whatever the action. When no detail file is selected, the
            // views are left as they are.
            this.selectedDatafileInfo = ModelData.ST.ModelST.RecognizeModel.DataFile.SelectedDetailFile;
            if (this.selectedDatafileInfo != null)
            {
                // Dispatcher.Invoke runs the rebuild synchronously on the tab's UI thread, so it
                // also works if the event is raised from another thread.
                this.Dispatcher.Invoke(() =>
                {
                    // Set so DisplayView does not re-run the check setup that SetCheckItem has
                    // just done.
                    IsLoadData = true;
                    // Drops every cached view, so the views shown afterwards are new instances
                    // built for the new file.
                    this.Dispose();
                    ModalID method = this.selectedDatafileInfo.ModelRecognizeMethod;
                    // SetCheckItem must run before DisplayView, which shows the first checked
                    // view. For example, a PolyLSCF file checks mbSelectFreq, so PolyLSCFView is
                    // displayed.
                    this.SetCheckItem(method);
                    this.SetDisplayItem(method);
                    if (method == ModalID.PolyLSCF)
                        this.MenuButton_Click(this.mbSelectFreq, null);
                    else if (method == ModalID.OPPolyLSCF || method == ModalID.EFDD)
                        this.MenuButton_Click(this.mbLineCount, null);
                    else
                        this.MenuButton_Click(this.mbModelAlg, null);
                    // The content panel is shared by all tabs, so the view is shown again only
                    // while this tab is the selected one.
                    if (this.IsSelected)
                        this.DisplayView();

                });
            }
        }

        /// <summary>
        /// Turns the frequency-function button on or off as ModelEvent reports the calculation
        /// status.
        /// </summary>
        private void ResetStatus(bool isEnable)
        {
            mbFreqFunc.IsEnabled = isEnable;
        }

        public IEnumerable<ZalneBex.BaseFileInfo> GetDataFiles()
        {
            // Returns null, not an empty sequence, when the data folder does not exist under the
            // project path. Otherwise it returns whatever MAGlobal.ST.GetFiles finds there with
            // the MAExt extension.
            string path = System.IO.Path.Combine(MAGlobal.ST.ProjectPath, this.DataFileDirectory);
            if (!System.IO.Directory.Exists(path))
                return null;
            return  MAGlobal.ST.GetFiles(path,MAGlobal.ST.MAExt);
        }

#region VIEWS

        /// <summary>
        /// 图片稳定视图
        /// </summary>
        protected StabileImageView StabileImageView
        {
            get
            {
                // Created on first access and styled once. Later style changes reach it through
                // ParamChange, the same as for the other lazy views below.
                if (this.stabileImageView == null)
                {
                    this.stabileImageView = new StabileImageView();
                    this.stabileImageView.ParamChange(MAGlobal.ST.Style);
                }
                return this.stabileImageView;
            }
        }

        /// <summary>
        /// PolyLSCF视图
        /// </summary>
        private PolyLSCFView PolyLSCFView
        {
            get
            {
                if (this.polyLSCFView == null)
                {
                    this.polyLSCFView = new PolyLSCFView();
                    // Lets the PolyLSCF view switch the tab to the stabilization image view by
                    // acting as a click on mbImage.
                    this.polyLSCFView.ProcessStabileImageCal = () => { MenuButton_Click(this.mbImage, null); };
                    this.polyLSCFView.ParamChange(MAGlobal.ST.Style);
                }
                return this.polyLSCFView;
            }
        }

        /// <summary>
        /// Model和FRF视图
        /// </summary>
        private FRFSView FRFSView
        {
            get
            {
                if (this.modelValidationView == null)
                {
                    this.modelValidationView = new FRFSView();
                    this.modelValidationView.ParamChange(MAGlobal.ST.Style);
                }

                return this.modelValidationView;
            }
        }

        /// <summary>
        /// 谱线视图
        /// </summary>
        private SpectraLineNumber LineCountView
        {
            get
            {
                if (this.lineCountView == null)
                {
                    this.lineCountView = new SpectraLineNumber();
                    this.lineCountView.ParamChange(MAGlobal.ST.Style);
                }

                return this.lineCountView;
            }
        }

        /// <summary>
        /// 模态分解视图
        /// </summary>
        private ModalFDView ModalFDView
        {
            get
            {
                if (this.modalFDView == null)
                {
                    this.modalFDView = new ModalFDView();
                    this.modalFDView.ParamChange(MAGlobal.ST.Style);
                }
                return this.modalFDView;
            }
        }

        /// <summary>
        /// 显示区
        /// </summary>
        private Panel Container
        {
            get
            {
                // Throws when no panel was supplied, so DisplayView fails loudly instead of
                // showing nothing.
                if (this.container == null)
                {
                    throw new ArgumentNullException();
                }
                return this.container;
            }
        }

#endregion VIEWS


        public void SetContentContainer(Panel panel)
        {
            this.container = panel;
        }

        /// <summary>
        /// Button checks are set from the file's method only on the first display, unless
        /// ResetData has set them already; later calls keep the user's choice.
        /// </summary>
        public void DisplayView()
        {
            this.selectedDatafileInfo = ModelData.ST.ModelST.RecognizeModel.DataFile.SelectedDetailFile;
            // Without a selected detail file the panel is not touched at all.
            if (this.selectedDatafileInfo == null)
                return;
            if (!IsLoadData)
            {
                ModalID method = this.selectedDatafileInfo.ModelRecognizeMethod;
                this.SetCheckItem(method);
                this.SetDisplayItem(method);

                IsLoadData = true;
            }
            // The panel is cleared and refilled on every call. The first checked button wins, in
            // the order SelectFreq, Image, FreqFunc, ModelAlg, LineCount. If none is checked, the
            // panel stays empty.
            this.Container.Children.Clear();

            if (this.mbSelectFreq.IsChecked)
            {
                this.Container.Children.Add(this.PolyLSCFView);
            }
            else if(this.mbImage.IsChecked)
            {
                 this.Container.Children.Add(this.StabileImageView);
            }
            else if(this.mbFreqFunc.IsChecked)
            {
                 this.Container.Children.Add(this.FRFSView);
            }
            else if(this.mbModelAlg.IsChecked)
            {
                 this.Container.Children.Add(this.ModalFDView);
            }
            else if(this.mbLineCount.IsChecked)
            {
                 this.Container.Children.Add(this.LineCountView);
            }

            // Runs after the view is added, so a view created just now by its property also
            // receives the current file.
            this.SetViewDataFileInfo();
        }

        public ModelFDTab()
        {
            InitializeComponent();
            this.GroupsContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

            // The Panel constructor chains here, so every instance subscribes to FileChanged once.
            ModelEvent.ST.FileChanged += new Action<FileAction>(ResetData);
        }


        public bool HiddenToolBar
        {
            get
            {
                // This tab always keeps its toolbar visible.
                return false;
            }
        }


#region CURRENT

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            FenbeVel.MenuButton mb = sender as FenbeVel.MenuButton;
            // Clicking the button that is already checked does nothing. The buttons therefore act
            // like radio buttons that can't be unchecked by clicking.
            if (mb == null || mb.IsChecked)
                return;
            this.UnCheckedAllMenuButtons(mb);
            mb.IsChecked = true;
            this.DisplayView();
        }
        /// <summary>
        /// UnCheck所有菜单按钮
        /// </summary>
        /// <param name="mbChecked"></param>
        private void UnCheckedAllMenuButtons(FenbeVel.MenuButton mbChecked)
        {
            // Every item in toolbarMenuButtons is cast to MenuButton, and all except the given one
            // are unchecked.
            foreach (FenbeVel.MenuButton mb in this.toolbarMenuButtons.Items)
            {
                if (mb != null && mbChecked != mb)
                    mb.IsChecked = false;
            }
        }

        /// <summary>
        /// 强制检查视图文件是正确的文件
        /// </summary>
        private void SetViewDataFileInfo()
        {
            DataFileInfo viewSetDataFile = this.selectedDatafileInfo;
            // Only views that already exist are updated, and only when their file differs by
            // reference. The line-count view goes first because its CalculatedDataFile feeds the
            // other views under OPPolyLSCF.
            if (this.lineCountView != null && this.lineCountView.CurrentDataFile != this.selectedDatafileInfo)
            {
                this.lineCountView.CurrentDataFile = this.selectedDatafileInfo;
            }
            if (ModelData.ST.ModelST.SelectedRecognizeMethod.Method == ModalID.OPPolyLSCF)
            {
                // Under OPPolyLSCF the PolyLSCF, stabilization and FRF views work on the file the
                // line-count view calculated, while the line-count and modal views keep the
                // selected file. Reading LineCountView here creates that view if it doesn't exist
                // yet.
                viewSetDataFile = this.LineCountView.CalculatedDataFile;
            }
            if (this.polyLSCFView != null && this.polyLSCFView.CurrentDataFile != viewSetDataFile)
            {
                // Resets the model data before the PolyLSCF view takes a different file, so the
                // new file starts from a reset state.
                ModelData.ST.Reset();   //重置模型方法和常数
                this.polyLSCFView.CurrentDataFile = viewSetDataFile;
            }
            if (this.stabileImageView != null && this.stabileImageView.CurrentDataFile != viewSetDataFile)
            {
                this.stabileImageView.CurrentDataFile = viewSetDataFile;
            }
            if (this.modalFDView != null && this.modalFDView.CurrentFile != this.selectedDatafileInfo)
            {
                this.modalFDView.CurrentFile = this.selectedDatafileInfo;
            }
            if (this.modelValidationView != null && this.modelValidationView.CurrentDataFile != viewSetDataFile)
            {
                this.modelValidationView.CurrentDataFile = viewSetDataFile;
            }
        }

        /// <summary>
        /// Shows the buttons that fit the file's method. PolyLSCF hides line count and modal
        /// algorithm, and OPPolyLSCF also shows line count. Any other method except EFDD shows only
        /// modal algorithm and frequency function. For EFDD no branch runs, so the buttons keep
        /// their previous visibility. The file name is set in every case, which needs
        /// selectedDatafileInfo to be non-null.
        /// </summary>
        private void SetDisplayItem(ModalID method)
        {
            if (method == ModalID.PolyLSCF)
            {
                this.mbSelectFreq.Visibility = Visibility.Visible;
                this.mbImage.Visibility = Visibility.Visible;
                this.mbFreqFunc.Visibility = Visibility.Visible;
                this.mbLineCount.Visibility = Visibility.Collapsed;
                this.mbModelAlg.Visibility = Visibility.Collapsed;
                this.mbFreqFunc.Content = MultiLanguage.GetText(19025);
            }
            else if (method == ModalID.OPPolyLSCF)
            {
                this.mbSelectFreq.Visibility = Visibility.Visible;
                this.mbImage.Visibility = Visibility.Visible;
                this.mbFreqFunc.Visibility = Visibility.Visible;
                this.mbLineCount.Visibility = Visibility.Visible;
                this.mbModelAlg.Visibility = Visibility.Collapsed;
                this.mbFreqFunc.Content = MultiLanguage.GetText(19048);
            }
            else if (method != ModalID.EFDD)
            {
                this.mbSelectFreq.Visibility = Visibility.Collapsed;
                this.mbImage.Visibility = Visibility.Collapsed;
                this.mbModelAlg.Visibility = Visibility.Visible;
                this.mbFreqFunc.Visibility = Visibility.Visible;
                this.mbLineCount.Visibility = Visibility.Collapsed;

                this.mbFreqFunc.Content = MultiLanguage.GetText(19025);
            }
            this.txtDataFileName.Text = this.selectedDatafileInfo.Name;
        }

        /// <summary>
        /// Image and FreqFunc always start unchecked, and exactly one of SelectFreq, LineCount and
        /// ModelAlg ends up checked. PolyLSCF checks SelectFreq, OPPolyLSCF or EFDD checks
        /// LineCount, and any other method checks ModelAlg.
        /// </summary>
        private void SetCheckItem(ModalID method)
        {
            this.mbImage.IsChecked = false;
            this.mbFreqFunc.IsChecked = false;

            if (method == ModalID.PolyLSCF)
            {
                this.mbSelectFreq.IsChecked = true;
                this.mbModelAlg.IsChecked = false;
                this.mbLineCount.IsChecked = false;
            }
            else if (method == ModalID.OPPolyLSCF || method == ModalID.EFDD)
            {
                this.mbSelectFreq.IsChecked = false;
                this.mbModelAlg.IsChecked = false;
                this.mbLineCount.IsChecked = true;
            }
            else
            {
                this.mbSelectFreq.IsChecked = false;
                this.mbModelAlg.IsChecked = true;
                this.mbLineCount.IsChecked = false;
            }
        }

#endregion CURRENT

        #region IModelAnalysisTab 成员

        /// <summary>
        /// Only the stabilization image view is told before the ribbon selection changes, and only
        /// if it exists. The arguments are not read.
        /// </summary>
        public void BeforeSelectionChanged(RoutedEventArgs e, RibbonTabItem selection)
        {
            if (stabileImageView != null)
            {
                stabileImageView.BeforeSelectionChanged();
            }
        }

        #endregion


        #region IStyleParamter 成员

        /// <summary>
        /// Applies the global MAGlobal.ST.Style to each view that exists, and the styleParam
        /// argument is not read. Views created later get the style in their properties.
        /// </summary>
        public void ParamChange(Display.StyleParamter styleParam)
        {
            if (this.stabileImageView != null)
            {
                this.stabileImageView.ParamChange(MAGlobal.ST.Style);
            }
            if (this.polyLSCFView != null)
            {
                this.polyLSCFView.ParamChange(MAGlobal.ST.Style);
            }
            if (this.modelValidationView != null)
            {
                this.modelValidationView.ParamChange(MAGlobal.ST.Style);
            }
            if (this.lineCountView != null)
            {
                this.lineCountView.ParamChange(MAGlobal.ST.Style);
            }
            if (this.modalFDView != null)
            {
                this.modalFDView.ParamChange(MAGlobal.ST.Style);
            }
        }

        /// <summary>
        /// Passes RefreshParam on to each view that exists.
        /// </summary>
        public void RefreshParam()
        {
            if (this.stabileImageView != null)
            {
                this.stabileImageView.RefreshParam();
            }
            if (this.polyLSCFView != null)
            {
                this.polyLSCFView.RefreshParam();
            }
            if (this.modelValidationView != null)
            {
                this.modelValidationView.RefreshParam();
            }
            if (this.lineCountView != null)
            {
                this.lineCountView.RefreshParam();
            }
            if (this.modalFDView != null)
            {
                this.modalFDView.RefreshParam();
            }
        }
        #endregion


        /// <summary>
        /// 释放缓存和内存
        /// </summary>
        private void Dispose()
        {
            // Disposes each view that exists and clears its field, so the lazy properties build
            // new ones. SetViewDataFileInfo, ParamChange and RefreshParam skip the null fields
            // until then.
            if (this.polyLSCFView != null)
            {
                this.polyLSCFView.Dispose();
                this.polyLSCFView = null;
            }
            if (this.stabileImageView != null)
            {
                this.stabileImageView.Dispose();
                this.stabileImageView = null;
            }
            if (this.modalFDView != null)
            {
                this.modalFDView.Dispose();
                this.modalFDView = null;
            }
            if (this.modelValidationView != null)
            {
                this.modelValidationView.Dispose();
                this.modelValidationView = null;
            }
            if (this.lineCountView != null)
            {
                this.lineCountView.Dispose();
                this.lineCountView = null;
            }
        }
    }
}
