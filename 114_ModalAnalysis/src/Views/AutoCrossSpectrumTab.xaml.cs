/*
 * Hosts a ribbon tab that shows one of two views, a spectrum view or a frequency-setting view, in
 * a panel supplied from outside. It picks the view whose toolbar menu button is checked. Both
 * views are created lazily and bound to the same SpectrumXProxy held as the tab's DataContext, so
 * they share the loaded data file and its results. When the selected data file changes, ResetData
 * switches back to the first view for the AutoCrossSpectrum and PipelineSpectrum methods and
 * redraws only if the tab is selected. A container panel must be set before DisplayView runs, or
 * the Container getter throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DH.CustomControls;
using FenbeVel;
namespace ModalAnalysis.Views
{
    /// <summary>
    /// 模态分析 - 模态定阶Tab
    /// </summary>
    public partial class AutoCrossSpectrumTab : RibbonTabItem, IModelAnalysisTab
    {
        private Panel container;
        FFTSpectrumView fftSpectrumView;
        FreqSettingView freqSettingView;

        public AutoCrossSpectrumTab() 
        {
            InitializeComponent();
            // The proxy created here is the one shared data object; Proxy and both lazy views read
            // it from DataContext when they are created, so replacing DataContext later would
            // leave views created earlier bound to the old proxy.
            DataContext = new SpectrumXProxy() { Algorithm=0};
            Loaded += Tab_Loaded;

            GroupsContainer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
        }
        public AutoCrossSpectrumTab( System.Windows.Controls.Panel contentContainer) : this()
        {
            container = contentContainer;
            // trick: Language
            txtDataFileTitle.Text = ObdeVio.MultiLanguage.GetText(4826);
            ModelEvent.ST.FileChanged += ResetData;//数据文件选择改变时,窗口变为显示时域数据界面
        }

        internal SpectrumXProxy Proxy { get { return DataContext as SpectrumXProxy; } }
        #region 数据获取与配置

        private void ResetData(FileAction action)
        {
            // WPF controls may only be touched on the dispatcher thread, so a call from another
            // thread is re-run there synchronously by Invoke, and the original call returns
            // without doing anything.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => ResetData(action)));
                return;
            }
            // Assigning through the property clears the proxy's data only when the selected file
            // differs from the current one, so a repeated event for the same file keeps computed
            // results.
            SelectedDatafileInfo = ModelData.ST.ModelST.RecognizeModel.DataFile.SelectedDetailFile;
            if (SelectedDatafileInfo != null)
            {
                var rg = SelectedDatafileInfo.ModelRecognizeMethod;
                // Files of other recognize methods still replace the proxy's file above, but leave
                // the menu state and the shown view untouched.
                if (rg == ModalID.AutoCrossSpectrum || rg == ModalID.PipelineSpectrum)
                {
                    UncheckMenusExcept(mbLineAnalysis);
                    mbLineAnalysis.IsChecked = true;
                    // The content panel is shared by all tabs, so the view is shown again only
                    // while this tab is the selected one.
                    if (IsSelected)
                        DisplayView();
                }
            }
        }

        private DataFileInfo SelectedDatafileInfo
        {
            get
            {
                return Proxy.CurrentDataFile;
            }
            set
            {
                // The old results are cleared before the new file is assigned, so the proxy never
                // holds results of one file next to another file.
                if (value != this.Proxy.CurrentDataFile)
                {
                    Proxy.ClearData();
                    Proxy.CurrentDataFile = value;
                }
            }
        }

        #endregion

        private void Tab_Loaded(object sender, RoutedEventArgs e)
        {
            // On load the first view is selected; checking it and unchecking the others leaves
            // mbLineAnalysis as the only checked menu button.
            this.mbLineAnalysis.IsChecked = true;
            MenuButton_Click(this.mbLineAnalysis, null);
            UncheckMenusExcept(this.mbLineAnalysis);
        }

        private void ClearChart()
        {
        }
        public void  SetContentContainer(Panel panel)
        {
            container = panel;
        }
        public bool HiddenToolBar
        {
            get { return false; }
        }
        public void BeforeSelectionChanged(RoutedEventArgs e, RibbonTabItem selection)
        {
            selection.Equals(this);
        }



        #region 界面切换
        public void DisplayView()
        {
            // Without a data file nothing is shown and the panel keeps its current children;
            // SetViewDataFileInfo below reads the file's Name and would otherwise dereference
            // null.
            if (SelectedDatafileInfo == null)
                return;
            // The panel is emptied before the chosen view is added; if neither menu button is
            // checked it stays empty, but the file name is still written.
            Container.Children.Clear();
            if (mbLineAnalysis.IsChecked)
            {
                Container.Children.Add(Step1);
            }
            else if (mbModelRecognize.IsChecked)
            {
                Container.Children.Add(Step2);
            }
            SetViewDataFileInfo();

        }

        private void SetViewDataFileInfo()
        {
            txtDataFileName.Text = SelectedDatafileInfo.Name;
        }

        Panel Container
        {
            get
            {
                // Throws when neither the panel constructor nor SetContentContainer has supplied a
                // panel, so DisplayView fails instead of drawing into nothing.
                if (container == null)
                    throw new ArgumentNullException();
                return container;
            }
        }
        /// <summary>
        /// 切换工具列表按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {

            MenuButton button = sender as MenuButton;
            // Ignoring a button that is already checked keeps a repeated click from rebuilding the
            // panel.
            if (button == null || button.IsChecked)
                return;

            UncheckMenusExcept(button);

            button.IsChecked = true;

            DisplayView();
        }
        private void UncheckMenusExcept(MenuButton menu)
        {
            // Every item of toolbarMenuButtons is cast to MenuButton by the foreach, so an item of
            // another type throws InvalidCastException here.
            foreach (MenuButton button in toolbarMenuButtons.Items)
            {
                if (button != menu)
                    button.IsChecked = false;
            }
        }

        FFTSpectrumView Step1
        {
            get
            {
                // Created once on first access and then reused, so switching views keeps each
                // view's state; ParamChange receives the global style only at creation.
                if (fftSpectrumView == null)
                {
                    fftSpectrumView = new FFTSpectrumView();
                    fftSpectrumView.DataContext = this.Proxy;
                    fftSpectrumView.ParamChange(MAGlobal.ST.Style);
                }
                return fftSpectrumView;
            }
        }
        FreqSettingView Step2
        {
            get
            {
                if (freqSettingView == null)
                {
                    freqSettingView = new FreqSettingView();
                    freqSettingView.DataContext = this.Proxy;
                    freqSettingView.ParamChange(MAGlobal.ST.Style);
                }
                return freqSettingView;
            }
        }
        #endregion
    }
}
