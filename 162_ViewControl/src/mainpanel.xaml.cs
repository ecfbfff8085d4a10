/*
 * Hosts the rigidity-curve workflow, switching the central area between the parameter setup view
 * and the result view to follow the model's RigitidyCurvesStep. Assigning the model shows the view
 * for its current step and subscribes to step changes. On entering Result, the panel shows the
 * splitter and the BottomTable, refreshes the table and starts its timer. The ratio between the
 * upper and lower rows is saved to the model when leaving Result and restored when coming back.
 * PrepareSampleInfo and EndSample forward sampling start and end to the table and the result view.
 */
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Common;


namespace ViewControl
{
    /// <summary>
    /// Interaction logic for Mainpanel.xaml
    /// </summary>
    public partial class MainPanel : UserControl
    {
        #region 属性
        private RigitidyCurvesModel model;
        /// <summary>
        /// Setting the model immediately shows the view for its current step. It then listens for
        /// later step changes and becomes the binding context.
        /// </summary>
        public RigitidyCurvesModel m_RigitidyCurvesModel
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
                SetBorderContentView(value);
                model.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(loading_PropertyChanged);
                DataContext = model;
            }
        }
        #endregion

        public MainPanel()
        {
            InitializeComponent();
        }

        private void loading_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RigitidyCurvesStep")
            {
                SetBorderContentView(sender);
            }
        }

        public ParamSetupView paramSetupView;
        public ResultView resultView;
        /// <summary>
        /// Both views are created lazily the first time their step is entered, then kept and reused
        /// for later switches.
        /// </summary>
        private void SetBorderContentView(object sender)
        {
            RigitidyCurvesModel model = sender as RigitidyCurvesModel;
            if (model == null)
            {
                return;
            }
            switch (model.RigitidyCurvesStep)
            {
                case RigitidyCurvesStep.ParamSetup:
                    if (paramSetupView == null)
                    {
                        paramSetupView = new ParamSetupView(model);
                    }
                    else
                    {
                        // Runs while the rows still hold their Result-mode star heights, because
                        // SetGridSplitter(false) is only called afterwards. It saves the
                        // upper-to-lower ratio, so a split the user dragged to 2* and 1* is stored
                        // as 2 and restored as 2* on the next Result.
                        m_RigitidyCurvesModel.m_ShowLineHeight = m_FirstRow.Height.Value / m_ThirdRow.Height.Value;
                    }
                    BorderContent.Child = paramSetupView;
                    SetGridSplitter(false);
                    m_BottomTable.Visibility = Visibility.Collapsed;
                    break;
                case RigitidyCurvesStep.Result:
                    SetGridSplitter(true);
                    m_BottomTable.Visibility = Visibility.Visible;
                    // The table is refilled and its timer restarted on every entry into Result, so
                    // it reflects the current parameters.
                    m_BottomTable.InitUI();
                    m_BottomTable.StartTimer();
                    if (resultView == null)
                    {
                        resultView = new ResultView();
                        resultView.SetParam(model, m_MainController);
                    }
                    else
                    {
                        resultView.InitUI();
                    }
                    BorderContent.Child = resultView;
                    break;
                default:
                    break;
            }
        }

        private void SetGridSplitter(bool IsResultView)
        {
            if (IsResultView)
            {
                // The lower row becomes 1* and the upper row gets the saved ratio in star units,
                // which restores the split the user last chose.
                m_FirstRow.Height = new GridLength(m_RigitidyCurvesModel.m_ShowLineHeight, GridUnitType.Star);
                m_ThirdRow.Height = new GridLength(1, GridUnitType.Star);
                m_GridSplitter.Visibility = Visibility.Visible;
            }
            else
            {
                m_FirstRow.Height = new GridLength(1, GridUnitType.Star);
                // In setup mode the lower row is sized to its content, since the table is
                // collapsed, and the upper row takes all remaining space.
                m_ThirdRow.Height = new GridLength(1, GridUnitType.Auto);
                m_GridSplitter.Visibility = Visibility.Collapsed;
            }
        }

        private IMainController m_MainController;
        private IProject m_Project;
        /// <summary>
        /// The controller is stored before the model is assigned, because the model setter may
        /// immediately build a ResultView that needs it.
        /// </summary>
        public void SetParam(RigitidyCurvesModel param, PreviewInfo previewInfo, IMainController mainController, IProject project)
        {
            m_MainController = mainController;
            m_Project = project;
            m_RigitidyCurvesModel = param;
            m_BottomTable.SetParam(param, mainController);
        }

        public void Dispose()
        {
            if (paramSetupView != null) 
            {
                paramSetupView.Dispose(); 
                paramSetupView = null;
            }
            if (resultView != null) 
            {
                resultView.Dispose(); 
                resultView = null;
            }
            m_BottomTable.Dispose();
            m_BottomTable = null;
            m_RigitidyCurvesModel.Dispose();
        }

        /// <summary>
        /// Restarts the table's timer, which also resets its read position and data for the new
        /// sample, before forwarding the sample info to the result view if one exists.
        /// </summary>
        public void PrepareSampleInfo(Sample_Info info)
        {
            m_BottomTable.StartTimer();
            if (resultView != null)
            {
                resultView.PrepareSample(info);
            }
        }
        public void EndSample()
        {
            if(model.RigitidyCurvesStep == RigitidyCurvesStep.Result)
            {
                resultView.EndSample();
            }
            m_BottomTable.StopTimer();
            // Reinitializes the model's signals once sampling has finished, to restore the state
            // they had before sampling started.
            m_RigitidyCurvesModel.InitSignal();//结束采样后，重新启动采样前
        }

    }
}
