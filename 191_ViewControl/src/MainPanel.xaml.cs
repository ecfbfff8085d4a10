/*
 * Hosts a border whose child switches between a parameter-setup view and a result view, following
 * the StressLoadStep of a StressLoadModel, and forwards sampling, style and time-range calls to
 * the result view or the recorder chart. The owner calls InitRecorderControl first and SetParam
 * after it. SetParam stores the controller and project before it assigns the model, so the result
 * view can be built with them. Assigning the model shows the view for its current step and
 * subscribes to its PropertyChanged, so later step changes swap the view. Both views are created
 * lazily and then kept for reuse until Dispose.
 */
using Algorithm;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    public partial class MainPanel : UserControl
    {
        private StressLoadModel model;
        public ParamSetupView paramSetupView = null;
        public ResultView resultView = null;
        private Common.IMainController m_MainController;
        Algorithm.IProject m_Project;
        CommonControl m_RecorderChart;
        /// <summary>
        /// The setter runs SetBorderContentView before it hooks the event, so the first view comes
        /// from the model's current step rather than from a change notification; the model also
        /// becomes the DataContext for bindings.
        /// </summary>
        public StressLoadModel m_StressLoadModel
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
                SetBorderContentView(model);
                this.model.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(loading_PropertyChanged);
                this.DataContext = this.model;
            }
        }

        public MainPanel()
        {
            InitializeComponent();
            
       
        }


        /// <summary>
        /// Only a change of StressLoadStep swaps the view; the sender is the model itself, so it
        /// goes straight to SetBorderContentView.
        /// </summary>
        private void loading_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StressLoadStep")
            {
                SetBorderContentView(sender);
            }
        }

        public void InitRecorderControl(BaseControl fftControl)
        {
            this.m_RecorderChart = fftControl;
        }

        /// <summary>
        /// Anything other than a StressLoadModel is ignored. The result view receives
        /// m_RecorderChart when it is constructed, so InitRecorderControl must run before the
        /// Result step is first shown. On later visits the cached view is only re-initialised with
        /// InitUI and is not given the model again.
        /// </summary>
        private void SetBorderContentView(object sender)
        {
            StressLoadModel StressLoad = sender as StressLoadModel;
            
            if (StressLoad == null)
            {
                return;
            }
            
            switch (StressLoad.StressLoadStep)
            {
                case StressLoadStep.ParamSetup:
                    {
                        if (paramSetupView == null)
                        {
                            paramSetupView = new ParamSetupView(StressLoad);
                        }
                        BorderContent.Child = paramSetupView;
                        break;
                    }
                case StressLoadStep.Result:
                    {
                        if(resultView == null)
                        { 
                            resultView = new ResultView(m_RecorderChart);
                            resultView.SetParam(StressLoad, m_MainController);
                        }
                        else
                        {
                            resultView.InitUI();
                        }
                        BorderContent.Child = resultView;
                        break;
                    }
                default:
                    break;
            }
        }

        public void SetParam(StressLoadModel param, Algorithm.PreviewInfo previewInfo,Common.IMainController mainController,Algorithm.IProject project)
        {
            m_MainController = mainController;
            m_Project = project;
            m_StressLoadModel = param;
        }

        /// <summary>
        /// Expects InitRecorderControl and SetParam to have run, since it dereferences both the
        /// recorder chart and the model; the chart reference is cleared after it is closed.
        /// </summary>
        public void Dispose()
        {
            if (paramSetupView != null)
            {
                paramSetupView.Dispose();
            }

            if (resultView != null)
            {
                resultView.Dispose();
            }
            m_RecorderChart.CloseChat();
            m_RecorderChart = null;
            this.m_StressLoadModel.Dispose();
        }


        /// <summary>
        /// Samples are forwarded only once a result view exists; it is kept after switching back to
        /// setup, so it still receives them then.
        /// </summary>
        public void PrepareSampleInfo(Sample_Info info)
        {
            if (resultView != null)
            {
                resultView.GetChart().PrepareSample(info);
            }
        }

        /// <summary>
        /// The chart is told to end sampling only while the Result step is current, and showing
        /// that step is what creates resultView; the model's signals are reset in every case.
        /// </summary>
        public void EndSample()
        {
            if (this.model.StressLoadStep == StressLoadStep.Result)
            {
                resultView.GetChart().EndSample();
            }
            this.m_StressLoadModel.InitSignal();
        }
        #region 配置信息设置

        /// <summary>
        /// Style settings reach only a result view that already exists; one created later does not
        /// receive this call.
        /// </summary>
        public void SetStyleParam(Display.StyleParamter param)
        {
            if (resultView != null)
            {
                resultView.SetStyleParam(param);
            }
        }
        #endregion
        #region 设置回放的事件区间
        public void SetTimeArea(Algorithm.PreviewInfo info)
        {
            m_RecorderChart.SetTimeArea(info);//设置图表时间轴的刻度
        }

        #endregion
    }
}
