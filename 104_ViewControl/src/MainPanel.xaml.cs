/*
 * A WPF panel that hosts the load-deviation screens and swaps between them according to the
 * model's step. Assigning the model shows the view for its current step, subscribes to
 * PropertyChanged and makes the model the DataContext, so later LoadDeviationStep changes swap the
 * border content. The parameter view and the result view are each created once on first use and
 * then reused. The grid rows are resized and the bottom table is shown and timed only in the
 * result step. InitRecorderControl and SetParam must run before the result step is first shown,
 * because the result view takes the recorder chart and controller when it is created.
 */
using System.Windows.Controls;
using Common;
using Algorithm;
using Display;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : System.Windows.Controls.UserControl
    {
        private LoadDeviationModel model;
        /// <summary>
        /// 界面形态切换操作器
        /// </summary>
        public LoadDeviationModel m_LoadDeviationModel
        {
            get { return model; }
            set
            {
                model = value;

                // The view for the current step is shown before the handler is attached, so the
                // panel is filled immediately, not only on the next step change.
                SetBorderContentView(model);
   
                model.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(loading_PropertyChanged);
                this.DataContext = model;
            }
        }

        public ParamSetupView paramSetupView;//参数界面
        public ResultView resultView;//曲线界面
        private IMainController m_MainController;
        private IProject m_Project;

        public MainPanel()
        {
            InitializeComponent();
        }

        void loading_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only step changes swap the content; IsFirst and IsLast notifications are ignored
            // here.
            if (e.PropertyName == "LoadDeviationStep")
                SetBorderContentView(sender);
        }

        private CommonControl m_RecorderChart;

        /// <summary>
        /// Must be called before the first switch to the Result step, because ResultView receives
        /// this chart in its constructor.
        /// </summary>
        public void InitRecorderControl(BaseControl recorderControl)
        {
            this.m_RecorderChart = recorderControl;
        }
        private void SetBorderContentView(object sender)
        {

            LoadDeviationModel model = sender as LoadDeviationModel;
            if (model == null) return;

            switch (model.LoadDeviationStep)
            {
                case LoadDeviationStep.ParamSetup:
                    if (paramSetupView == null)
                    {
                        paramSetupView = new ParamSetupView(model);
                    }
                    else//从hub返回到参数设置界面把行高参数保存
                    {
                        // Runs on every return to ParamSetup once the view exists, while the rows
                        // still have the result-view heights. For example, a first row of 2* over
                        // a third row of 1* stores 2. SetGridSplitter(false) then resets the rows,
                        // so this must come first.
                        m_LoadDeviationModel.m_ShowLineHeight = this.m_FirstRow.Height.Value / m_ThirdRow.Height.Value;
                    }
                    BorderContent.Child = paramSetupView;
                    SetGridSplitter(false);
                    this.m_BottomTable.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case LoadDeviationStep.Result:
                    if (resultView == null)
                    {
                        // Created once with the recorder chart and then given the model and
                        // controller; later visits only reinitialise its UI.
                        resultView = new ResultView(this.m_RecorderChart);
                        resultView.SetParam(model, m_MainController);
                    }
                    else
                        resultView.InitUI();
                    BorderContent.Child = resultView;
                    SetGridSplitter(true);
                    this.m_BottomTable.Visibility = System.Windows.Visibility.Visible;
                     // The bottom table is reinitialised and its timer restarted every time the
                     // Result step is shown.
                     this.m_BottomTable.InitUI();
                     this.m_BottomTable.StartTimer();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// In the result view, the first row is weighted by m_ShowLineHeight against a third row of
        /// 1*, so a ratio of 2 gives the top two thirds of the height. In setup, the third row
        /// sizes to its content and the splitter is hidden.
        /// </summary>
        private void SetGridSplitter(bool IsResultView)
        {
            if (IsResultView)
            {
                this.m_FirstRow.Height = new System.Windows.GridLength(m_LoadDeviationModel.m_ShowLineHeight, System.Windows.GridUnitType.Star);
                this.m_ThirdRow.Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                this.m_GridSplitter.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.m_FirstRow.Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                this.m_ThirdRow.Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Auto);
                this.m_GridSplitter.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        public void SetParam( LoadDeviationModel param, PreviewInfo previewInfo, IMainController mainController, IProject project)
        {
            // Controller and project are stored before the model is assigned, because that
            // assignment may create the ResultView immediately using m_MainController.
            this.m_MainController = mainController;
            this.m_Project = project;
            this.m_LoadDeviationModel = param;

            this.m_BottomTable.SetParam(param,mainController);
        }
      public void Dispose()
      {
          // Disposes the views, the bottom table and the recorder chart before the model, which
          // then unhooks its signal events. The bottom table and recorder chart are set to null,
          // so sampling and time-area calls can no longer be made afterwards.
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

          m_RecorderChart.CloseChat();
          m_RecorderChart = null;

          m_LoadDeviationModel.Dispose();
      }

      public void PrepareSampleInfo(Sample_Info info)
      {
          // The result chart is prepared only if the result view has been created; the bottom
          // table timer starts either way.
          if (resultView != null)
          {
              resultView.GetChart().PrepareSample(info);
          }

          m_BottomTable.StartTimer();
      }

      public void EndSample()
      {
          // Relies on resultView existing whenever the step is Result, which holds when that step
          // was shown through SetBorderContentView.
          if (model.LoadDeviationStep == LoadDeviationStep.Result)
          {
              resultView.GetChart().EndSample();
          }

          m_BottomTable.StopTimer();
          // After sampling ends, the model rebuilds its displacement signal list through the
          // stored lookup.
          m_LoadDeviationModel.InitSignal();
      }

      public void SetStyleParam(StyleParamter param)
      {
          // Only an already-created result view is restyled here.
          if (resultView != null)
          {
              resultView.SetStyleParam(param);
          }
      }

      public void SetTimeArea(PreviewInfo info)
      {
          // Needs InitRecorderControl to have supplied the chart first.
          this.m_RecorderChart.SetTimeArea(info);
      }
    }
}
