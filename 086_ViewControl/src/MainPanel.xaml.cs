/*
 * Switches the fatigue-test screen between a parameter-setup page and a result page according to
 * the model's FatigueTestStep, creating each page on first use and keeping it afterwards. SetParam
 * first builds the YBH child control from the analysis's YBH group, then assigns the model, whose
 * setter shows the current page, subscribes to step changes and makes the model the DataContext.
 * The recorder chart registered through InitRecorderControl is handed to the result page, and
 * sampling, time-area and disposal calls are forwarded to the pages and the chart.
 */
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using Display;
using Algorithm;
using Common;

namespace ViewControl
{
    public partial class MainPanel : UserControl
    {
        private FatigueTestModel model;
        private const string YBH_GUID = "5ac96e7e-f5df-4c16-b46c-52eb229bc7b9";
        /// <summary>
        /// Setting the model shows the page for its current step and shows the matching page again
        /// on every later FatigueTestStep change.
        /// </summary>
        public FatigueTestModel m_FatigueTestModel { get { return model; } set { model = value; SetBorderContentView(model); model.PropertyChanged += loading_PropertyChanged; DataContext = model; } }
        public ParamSetupView paramSetupView;
        public ResultView resultView;
        private IMainController m_MainController;
        private IProject m_Project;
        private CommonControl m_RecorderChart;
        private UserControl m_YBHControl;

        public MainPanel()
        {
            this.InitializeComponent();
        }

        void loading_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FatigueTestStep")
            {
                SetBorderContentView(sender);
            }
        }
        public void InitRecorderControl(BaseControl fftControl)
        {
            m_RecorderChart = fftControl;
        }

        /// <summary>
        /// Pages are cached: ParamSetupView gets the YBH control that exists when it is created,
        /// and ResultView is set up once with SetParam and later only rebuilt with InitUI so its
        /// tree matches the current selection.
        /// </summary>
        private void SetBorderContentView(object sender)
        {
            FatigueTestModel model = sender as FatigueTestModel;
            if (model != null)
            {
                switch(model.FatigueTestStep)
                {
                    case FatigueTestStep.ParamSetup:
                        if (paramSetupView == null)
                        {
                            paramSetupView = new ParamSetupView(model);
                            paramSetupView.SetYBHControl(m_YBHControl);
                        }
                        BorderContent.Child = paramSetupView;
                        break;
                    case FatigueTestStep.Result:
                        if (resultView == null)
                        {
                            // Needs the recorder chart from InitRecorderControl, which
                            // FatigueTestControl calls in its constructor before SetParam.
                            resultView = new ResultView(m_RecorderChart);
                            resultView.SetParam(model,m_MainController);
                        }
                        else
                        {
                            resultView.InitUI();
                        }
                        BorderContent.Child = resultView;
                        break;
                }
            }
        }

        public void SetParam(FatigueTestModel param, PreviewInfo previewInfo, IMainController mainController,IProject project)
        {
            m_MainController = mainController;
            m_Project = project;
            // The YBH control is built before the model is assigned, because the setter may create
            // ParamSetupView and hand it m_YBHControl.
            CreateYBHControl(param);
            m_FatigueTestModel = param;
        }

        public void ResetYBHGroup()
        {
            // Pushes the new YBH control to the setup page only when building it succeeded and
            // that page already exists.
            if (CreateYBHControl(m_FatigueTestModel) && paramSetupView != null)
            {
                paramSetupView.SetYBHControl(m_YBHControl);
            }
        }
        private bool CreateYBHControl(FatigueTestModel model)
        {
            Analysis analysis = null;
            ILookupSignal query = null;
            Group analysisgroup = null;
            bool bret = false;
            // Analysis mode finds the group by the serial number saved in the model; online mode
            // takes the first group named YBH. In analysis mode with no active run, analysis stays
            // null and false is returned.
            if (model.m_IsAnalysis)
            {
                IRun run = m_Project.GetActiveIRun();
                if (run != null)
                {
                    analysis = run.GetAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
                    query = run;
                    foreach (Group group in analysis.GetAllGroup())
                    {
                        if (group.SerialNumber == model.m_YBHGroupSerialNumber)
                        {
                            analysisgroup = group;
                            break;
                        }
                    }
                }
            }
            else
            {
                analysis = m_MainController.GetOnlineAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
                query = m_MainController.GetOnlineQuery();
                foreach (Group group in analysis.GetAllGroup())
                {
                    if (group.GroupName == "YBH")
                    {
                        analysisgroup = group;
                        break;
                    }
                }
            }
            if (analysis != null)
            {
                // analysisgroup may still be null here; on success the ref argument holds the
                // group used, and the model keeps it and its serial number so later lookups find
                // the same group.
                bret = analysis.GetChildConrol(YBH_GUID, query, m_Project, false, ref analysisgroup, out m_YBHControl);
                if (bret)
                {
                    model.m_YBHGroup = analysisgroup;
                    model.m_YBHGroupSerialNumber = analysisgroup.SerialNumber;
                }
            }
            return bret;

        }


        public void Dispose()
        {
            // The result page is disposed before the chart is closed; ResultView.Dispose detaches
            // the chart from its WinForms panel first.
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
            m_RecorderChart.CloseChat();
            m_RecorderChart = null;
            m_FatigueTestModel.Dispose(); 
        }

        public void PrepareSampleInfo(Sample_Info info)
        {
            if (resultView != null)
            {
                resultView.GetChart().PrepareSample(info);
            }
        }

        public void EndSample()
        {
            // In the Result step the result page already exists, since showing that step creates
            // it.
            if (model.FatigueTestStep == FatigueTestStep.Result)
            {
                resultView.GetChart().EndSample();
            }
            // Each end of sampling resets the model's signals and refreshes the YBH view on the
            // setup page if one was created.
            m_FatigueTestModel.InitSignal();
            if (paramSetupView != null)
            {
                paramSetupView.ResetYBHView();
            }
        }

        public void SetStyleParam(StyleParamter param)
        {
            if (resultView != null)
            {
                resultView.SetStyleParam(param);
            }
        }


        public void SetTimeArea(PreviewInfo info)
        {
            m_RecorderChart.SetTimeArea(info);
        }


        public void RefreshYBHView()
        {
            if (paramSetupView != null)
            {
                paramSetupView.ResetYBHView();
            }
        }
    }
}
