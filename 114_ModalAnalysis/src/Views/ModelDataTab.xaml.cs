/*
 * Runs the model-data ribbon tab of modal analysis. It binds itself and its view to the shared
 * ModelData.ST.ModelST model and shows the parameter tab for the selected recognize method. The
 * polyLSCF tab serves most methods, and separate EFDD, ACSD and PPSD tabs are created on demand
 * and cached in MAGlobal.ST.TabItems. Model and data-file change events set flags.
 * BeforeSelectionChanged reads these flags when the user leaves the tab: it offers to save unsaved
 * data, and it fires a Reopen file event when the model changed on its own. DisplayView needs a
 * container panel, and it builds its view once and reuses it.
 */
using System;
using System.Windows;
using DH.CustomControls;
using System.Windows.Controls;
using Display;
using ObdeVio;
using FenbeVel;
using ZalneBex;
using MainController;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// ModelDataTab.xaml 的交互逻辑
    /// </summary>
    public partial class ModelDataTab : RibbonTabItem, IModelAnalysisTab, IStyleParamter
    {
        /// <summary>
        /// Panel that receives the view; set by the constructor or by SetContentContainer.
        /// </summary>
        private Panel container;
        /// <summary>
        /// Created on the first DisplayView and reused after that.
        /// </summary>
        private ModelDataView view;
        /// <summary>
        /// Kept so that a view created later still gets the last style passed to ParamChange.
        /// </summary>
        private StyleParamter styleParam;
        /// <summary>
        /// Selection_Changed selects this tab again once a save started from the prompt has
        /// finished.
        /// </summary>
        private RibbonTabItem selectedItem; //经过检测的前一个选项卡。 
        /// <summary>
        /// Data file that was selected when typing began in the file combo box; RenameSelectedFile
        /// receives it when Enter is pressed.
        /// </summary>
        private DataFileInfo renameFile;
        /// <summary>
        /// True from the first non-Enter key of an edit until a non-null data file is selected, so
        /// renameFile keeps the file the edit started on.
        /// </summary>
        private bool isRenaming;
        /// <summary>
        /// Set when the recognize model changes without a data-file change just before it;
        /// BeforeSelectionChanged uses it and clears it.
        /// </summary>
        private bool isDataChanged;
        //当选择了工况下，从数据下选择一个不同模型数据时，设置IsSelectionChanged
        private bool isDataFileChanged;
        /// <summary>
        /// Supplied through SetParam and passed on to the batch analysis window.
        /// </summary>
        private MainControl m_MainControl;

        /// <summary>
        /// Called by the data sampling button; if it is null the click only sets
        /// MAGlobal.ST.IsSampling.
        /// </summary>
        public Action SamplingDataAction;

        public ModelDataTab(Panel contentContainer)
        {
            this.InitializeComponent();

            this.GroupsContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            container = contentContainer;

            // Every binding on this tab points at the one shared model instance.
            this.DataContext = ModelData.ST.ModelST;

            // Unsubscribing first keeps this instance's handler attached only once.
            ModelData.ST.ModelST.SelectedRecognizeModelChanged -= RecognizeModel_Changed;
            ModelData.ST.ModelST.SelectedRecognizeModelChanged += RecognizeModel_Changed;
            this.Loaded += new RoutedEventHandler(ModelDataTab_Loaded);
            // LayoutUpdated fires on every layout pass, so groupBoxFile keeps picking up whatever
            // DataContext the tab has at that moment.
            this.LayoutUpdated += ModelDataTab_LayoutUpdated;
        }

        private void ModelDataTab_LayoutUpdated(object sender, EventArgs e)
        {
            groupBoxFile.DataContext = DataContext;
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);

            // Each time the tab is selected it binds to the model again, reloads the configuration
            // and shows the tab for the current method.
            this.DataContext = ModelData.ST.ModelST;
            ModelData.ST.ModelST.ReloadConfig();
            ShowRecognizeMethodTab(ModelData.ST.ModelST.SelectedRecognizeMethod);
        }

        private void SetAutoMA(bool isVisible)
        {
            // The automatic analysis toolbar is shown only when asked for and the IsAutoMA setting
            // is exactly "1"; batch analysis additionally needs SybevanOnline=1 in the hardware
            // config, and it defaults to 0 when absent.
            string isAutoMA = ObdeVio.AppCfg.Setting["IsAutoMA"];
            if (isVisible && "1".Equals(isAutoMA))
            {
                tbAutoMA.Visibility = Visibility.Visible;
                // The setting is read again from the hardware INI file every time the toolbar is
                // shown.
                CommonIniFile file = new CommonIniFile(ValteRio.HardWareCfgPath);
                int isSybevanPreject = 0;
                isSybevanPreject = file.ReadInt("SystemParameter", "SybevanOnline", isSybevanPreject);
                if (isSybevanPreject == 1)
                {
                    batchModal.Visibility = Visibility.Visible;
                }
                else
                {
                    batchModal.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                tbAutoMA.Visibility = Visibility.Collapsed;
            }
        }

        private void ModelDataTab_Loaded(object sender, RoutedEventArgs e)
        {
            // The automatic toolbar starts hidden; ModalAnalysis_SelectdRecognizeModalChanged can
            // show it later.
            SetAutoMA(false);
            ModelData.ST.ModelST.SelectedRecognizeModelChanged += (ModalAnalysis_SelectdRecognizeModalChanged);
            //工况更改 切换方法标签页
            ModelData.ST.ModelST.SelectedRecognizeMethodChanged = ShowRecognizeMethodTab;
            //方法参数 保存
            ModelData.ST.ModelST.DataFileSaved = (F) =>
                {
                    // Dispatcher.Invoke runs this on the tab's UI thread and returns only after
                    // the modal message box closes, so the code that raised the save waits for it.
                    this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Listeners get the Update notice before the confirmation dialog
                            // appears.
                            ModelEvent.ST.FireFileChangedEvent(FileAction.Update); 
                            DHMsgBox.ShowDialog(19410, DHMsgBoxIcon.Information, false, null);
                        } 
                        )
                   );
                };
            //数据 另存为
            ModelData.ST.ModelST.DataFileSaveAsed = (F) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                        {
                            DHMsgBox.ShowDialog(19035, DHMsgBoxIcon.Information, false, null);
                        }
                        )
                   );
                };
            
            // Removing first keeps this handler attached once.
            ModelData.ST.ModelST.SelectedRecognizeModelChanged -= this.SelectedRecognizeModelChanged;
            ModelData.ST.ModelST.SelectedRecognizeModelChanged += this.SelectedRecognizeModelChanged;
            // SelectedDataFileChanged marks the next model change as one caused by switching data
            // files.
            ModelData.ST.ModelST.SelectedDataFileChanged += new Action<DataFileInfo>(SelectedDataFileChanged);
        }

        private void ModalAnalysis_SelectdRecognizeModalChanged()
        {
            // The automatic toolbar is offered only for models with IsNotMeasurePressure set.
            if (ModelData.ST.ModelST.IsNotMeasurePressure)
            {
                SetAutoMA(true);
            }
            else
            {
                SetAutoMA(false);
            }
        }

        /// <summary>
        /// Works together with SelectedDataFileChanged. A data-file switch followed by a model
        /// change gives isDataChanged false. A model change with no file switch before it gives
        /// isDataChanged true, so the next BeforeSelectionChanged fires Reopen.
        /// </summary>
        private void SelectedRecognizeModelChanged()
        {
            //数据下数据源切换的情况
            if (!isDataFileChanged)
            {
                //证明不是在选择数据下数据源修改为其他方法的情况
                isDataChanged = true;
            }
            else
            {
                //选择数据下数据源的情况
                //修改数据后方法数据一起切换情况
                isDataChanged = false;
            }
            // Cleared so that only the first model change after a file switch is exempt.
            isDataFileChanged = false;
        }

        /// <summary>
        /// 数据集 Select 和 数据切换信号
        /// </summary>
        /// <param name="dfi"></param>
        public void SelectedDataFileChanged(DataFileInfo dfi)
        {
            // Read by the next SelectedRecognizeModelChanged.
            isDataFileChanged = true;
            // A null selection leaves isRenaming set, so renameFile keeps the file captured when
            // the edit began.
            if (dfi != null)
            {
                isRenaming = false;
            }
        }

        /// <summary>
        /// 根据不同的识别方法 显示不同的参数页面 如PolyLSCF或EFDD
        /// </summary>
        /// <param name="method"></param>
        private void ShowRecognizeMethodTab(RecognizeMethod method)
        {
            // A null method leaves every tab as it is.
            if (method == null)
            {
                return;
            }
            // Any method other than EFDD, AutoCrossSpectrum and PipelineSpectrum uses the shared
            // polyLSCF tab, retitled with the method name. The spectrum tabs are removed through
            // the RemoveRibbonItem hook, and nothing is removed if that hook is not set.
            if (method.Method != ModalID.EFDD && method.Method != ModalID.AutoCrossSpectrum
                && method.Method != ModalID.PipelineSpectrum)
            {
                //显示PolyLSCF选项卡
                MAGlobal.ST.TabItems["polyLSCF"].Visibility = Visibility.Visible;
                //修改Header
                MAGlobal.ST.TabItems["polyLSCF"].Header = method.Name;

                //删除其它的选项卡
                if (null != MAGlobal.ST.RemoveRibbonItem)
                {
                    // Each spectrum tab exists only after its method has been selected once, so
                    // every lookup is guarded.
                    if (MAGlobal.ST.TabItems.ContainsKey("EFDD"))
                    {
                        MAGlobal.ST.RemoveRibbonItem(MAGlobal.ST.TabItems["EFDD"]);
                    }
                    if (MAGlobal.ST.TabItems.ContainsKey("ACSD"))
                    {
                        MAGlobal.ST.RemoveRibbonItem(MAGlobal.ST.TabItems["ACSD"]);
                    }
                    if (MAGlobal.ST.TabItems.ContainsKey("PPSD"))
                    {
                        MAGlobal.ST.RemoveRibbonItem(MAGlobal.ST.TabItems["PPSD"]);
                    }
                }
            }
            else
            {
                //隐藏PolyLSCF选项卡
                MAGlobal.ST.TabItems["polyLSCF"].Visibility = Visibility.Collapsed;
                // The EFDD tab is built once and cached under its key, and its header is set only
                // when it is built. It is then moved to just after this tab and shown, and the
                // ACSD and PPSD tabs are collapsed.
                if (method.Method == ModalID.EFDD)
                {
                    if (!MAGlobal.ST.TabItems.ContainsKey("EFDD"))
                    {
                        var efddTab = new EFDDTab(container);
                        efddTab.Tag = "EFDD";
                        efddTab.Header = method.Name;
                        MAGlobal.ST.TabItems["EFDD"] = efddTab;
                    }
                    //移动选项卡位置 执行前要先有复制EFDD到位置
                    if (MAGlobal.ST.InsertAfterModelAnalysisTab != null)
                    {
                        // The tab is read from the dictionary, so it has to be cached before this
                        // call.
                        MAGlobal.ST.InsertAfterModelAnalysisTab(MAGlobal.ST.TabItems["EFDD"], this);
                    }
                    MAGlobal.ST.TabItems["EFDD"].Visibility = Visibility.Visible;
                    if (MAGlobal.ST.TabItems.ContainsKey("ACSD"))
                    {
                        MAGlobal.ST.TabItems["ACSD"].Visibility = Visibility.Collapsed;
                    }
                    if (MAGlobal.ST.TabItems.ContainsKey("PPSD"))
                    {
                        MAGlobal.ST.TabItems["PPSD"].Visibility = Visibility.Collapsed;
                    }
                }
                else if (method.Method == ModalID.AutoCrossSpectrum)
                {
                    // Same pattern as EFDD: build and cache ACSD once, move it after this tab,
                    // show it, and collapse the EFDD and PPSD tabs.
                    if (!MAGlobal.ST.TabItems.ContainsKey("ACSD"))
                    {
                        var acsdTab = new AutoCrossSpectrumTab(container);
                        acsdTab.Tag = "ACSD";
                        acsdTab.Header = method.Name;
                        MAGlobal.ST.TabItems["ACSD"] = acsdTab;
                    }
                    //移动选项卡位置 执行前要先有复制EFDD到位置
                    if (MAGlobal.ST.InsertAfterModelAnalysisTab != null)
                    {
                        MAGlobal.ST.InsertAfterModelAnalysisTab(MAGlobal.ST.TabItems["ACSD"], this);
                    }
                    MAGlobal.ST.TabItems["ACSD"].Visibility = Visibility.Visible;
                    if (MAGlobal.ST.TabItems.ContainsKey("EFDD"))
                    {
                        MAGlobal.ST.TabItems["EFDD"].Visibility = Visibility.Collapsed;
                    }
                    if (MAGlobal.ST.TabItems.ContainsKey("PPSD"))
                    {
                        MAGlobal.ST.TabItems["PPSD"].Visibility = Visibility.Collapsed;
                    }
                }
                else if (method.Method == ModalID.PipelineSpectrum)
                {
                    // Same pattern again for PPSD, collapsing the EFDD and ACSD tabs.
                    if (!MAGlobal.ST.TabItems.ContainsKey("PPSD"))
                    {
                        var ppsdTab = new PipelineSpectrumTab(container);
                        ppsdTab.Tag = "PPSD";
                        ppsdTab.Header = method.Name;
                        MAGlobal.ST.TabItems["PPSD"] = ppsdTab;
                    }
                    //移动选项卡位置 执行前要先有复制EFDD到位置
                    if (MAGlobal.ST.InsertAfterModelAnalysisTab != null)
                    {
                        MAGlobal.ST.InsertAfterModelAnalysisTab(MAGlobal.ST.TabItems["PPSD"], this);
                    }
                    MAGlobal.ST.TabItems["PPSD"].Visibility = Visibility.Visible;
                    if (MAGlobal.ST.TabItems.ContainsKey("EFDD"))
                    {
                        MAGlobal.ST.TabItems["EFDD"].Visibility = Visibility.Collapsed;
                    }
                    if (MAGlobal.ST.TabItems.ContainsKey("ACSD"))
                    {
                        MAGlobal.ST.TabItems["ACSD"].Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        #region IModelAnalysisStyle Members

        /// <param name="styleParam"></param>
        public void ParamChange(StyleParamter styleParam)
        {
            // Stored even when no view exists yet, so that DisplayView can apply it later.
            this.styleParam = styleParam;

            if (view != null)
            {
                view.ParamChange(styleParam);
            }
        }

        public void RefreshParam()
        {
            if (view != null)
            {
                view.RefreshParam();
            }
        }

        #endregion IModelAnalysisStyle Members

        /// <summary>
        /// Throws ArgumentNullException if no panel has been supplied.
        /// </summary>
        private Panel Container
        {
            get
            {
                if (container == null)
                {
                    throw new ArgumentNullException();
                }
                return container;
            }
        }

        #region IModelAnalysisTab Members

        public void SetContentContainer(Panel panel)
        {
            // The view moves to the new panel at the next DisplayView.
            container = panel;
        }

        public void DisplayView()
        {
            //重新执行读取方法
            ModelData.ST.ModelST.RecognizeModel.LoadCommand.Execute(null);
            // First call only: bind the new view to the shared model and give it the stored style.
            if (view == null)
            {
                view = new ModelDataView();
                view.DataContext = ModelData.ST.ModelST;
                view.ParamChange(styleParam);
            }
            // The container is shared, so whatever another tab left there is removed before this
            // view is added.
            container.Children.Clear();
            container.Children.Add(view);
        }

        public bool HiddenToolBar
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// 数据采集的Tab
        /// </summary>
        private void mbtnDataSample_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before the callback runs, and it is set even when no callback is
            // attached.
            MAGlobal.ST.IsSampling = true;
            if (this.SamplingDataAction != null)
            {
                this.SamplingDataAction();
            }
        }

        #region IModelAnalysisTab Members
        /// <param name="selection">切换前样本数据</param>
        public void BeforeSelectionChanged(RoutedEventArgs e, RibbonTabItem selection)
        {
            // The tab passed in is remembered so that Selection_Changed can select it again after
            // a save. Passing this tab returns at once, because changing data can reselect it.
            selectedItem = selection;
            if (selection == this)
            {   //防止切换数据时当前tabItem切换，再次收到选择信号
                return;
            }
            //判断当前的数据切换是否完成
            DataFileInfo dfi = ModelData.ST.ModelST.RecognizeModel.DataFile.SelectedDetailFile;
            if (dfi != null && dfi.IsUpdated)
            {
                // A true answer saves the data; any other answer throws away the edits to the
                // selected file.
                if (DHMsgBox.Show(19040, DHMsgBoxIcon.Question, null, false, 9))
                {
                    // Removing first means the save triggers only one reselection.
                    ModelData.ST.ModelST.RecognizeModel.DataFile.SelectedFileSaved -= Selection_Changed;
                    ModelData.ST.ModelST.RecognizeModel.DataFile.SelectedFileSaved += Selection_Changed;
                    ModelData.ST.ModelST.RecognizeModel.DataFile.SaveFileCommand.Execute(null);
                }
                else
                {
                    // After the edits are thrown away, the tab passed in is selected straight
                    // away.
                    ModelData.ST.ModelST.RecognizeModel.DataFile.RecoverSelectedFile();
                    selection.IsSelected = true;
                }
            }

            // Runs after the save prompt whatever the answer was, and fires Reopen at most once
            // for each model-only change.
            if (isDataChanged)
            {
                ModelEvent.ST.FireFileChangedEvent(FileAction.Reopen);
                isDataChanged = false;
            }
        }

        private void Selection_Changed(DataFileInfo obj)
        {
            // The selection is switched on the tab's UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = true;
                }
            }));
        }

        private void btnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            // A manual save detaches the reselect handler, so a handler left over from an earlier
            // prompt cannot switch tabs after this save.
            ModelData.ST.ModelST.RecognizeModel.DataFile.SelectedFileSaved -= Selection_Changed;
            ModelData.ST.ModelST.RecognizeModel.DataFile.SaveFileCommand.Execute(null);
        }

        public void RecognizeModel_Changed()
        {
            // Every change of recognize model fires Reopen at once, through the handler attached
            // in the constructor.
            ModelEvent.ST.FireFileChangedEvent(FileAction.Reopen);
        }

        private void cbFile_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // Enter renames the remembered file to the trimmed text. Empty or blank text is
            // ignored, and a failed rename shows message 19575.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                string name = cb.Text.Trim();
                if (!string.IsNullOrEmpty(name))
                {
                    try
                    {
                        ModelData.ST.ModelST.RecognizeModel.DataFile.RenameSelectedFile(name, renameFile);
                    }
                    catch
                    {
                        DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(19575), DHMsgBoxIcon.Error, false, null);
                    }
                }
            }
            else
            {
                if (!isRenaming)
                {
                    // Captured once per edit; cb.SelectedItem may be null or may not be a
                    // DataFileInfo, in which case renameFile is null.
                    renameFile = cb.SelectedItem as DataFileInfo;
                    isRenaming = true;
                }
            }
        }

        /// <summary>
        /// 设置无人值守工况的参数。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSettup_Click(object sender, RoutedEventArgs e)
        {
            // Modal dialog owned by the main window.
            AutoModalParamWindow window = new AutoModalParamWindow();
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }

        private void btnUILessCaculate_Click(object sender, RoutedEventArgs e)
        {
            // Runs the UI-less computation with the current time and the selected detail file. A
            // non-null result moves to the shape tab, and a null result shows message 19043.
            ModelParamFileInfo modelParamFileInfo =
                FFTParametersForUILess.Instance.Execute(DateTime.Now,
                ModelData.ST.ModelST.RecognizeModel.DataFile.SelectedDetailFile, 0);
            if (modelParamFileInfo != null)
            {
                NavigateToShapeTab();
            }
            else
            {
                DHMsgBox.Show(19043, DHMsgBoxIcon.Information, null, false, 9);
            }
        }

        /// <summary>
        /// 批量模态分析
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBatchModal_Click(object sender, RoutedEventArgs e)
        {
            // m_MainControl is whatever SetParam last stored, and null if SetParam was never
            // called.
            var project = MAGlobal.ST.CurProject.GetProjectDir();
            BatchModalView window = new BatchModalView();
            window.Owner = Application.Current.MainWindow;
            window.SetParam(project, this.m_MainControl);
            window.ShowDialog();
        }

        private void NavigateToShapeTab()
        {
            // Does nothing if the tab dictionary is missing, has no entry for this tag, or holds a
            // null tab there.
            string tag = "shakeType";
            if (MAGlobal.ST.TabItems == null || !MAGlobal.ST.TabItems.ContainsKey(tag))
            {
                return;
            }
            RibbonTabItem tabItem = MAGlobal.ST.TabItems[tag];
            if (tabItem != null)
            {
                tabItem.IsSelected = true;
            }
        }

        #endregion
        
        #region IStyleParamter Members

        public void SetParam(MainControl mainControl)
        {
            // Only the batch modal window uses it.
            m_MainControl = mainControl;
        }

        #endregion
    }
}
