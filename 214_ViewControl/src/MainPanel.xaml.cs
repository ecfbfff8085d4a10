/*
 * Hosts a four-step wizard whose steps are ParamSetup, MeasureSpace, MeasureWrestShake and
 * ResultView. SetParam must run first. It gathers signals from the lookup interface into one
 * shared WpfWrestShake model, configures the shared WrestShakeAlgorithm, builds the step objects
 * and shows the step named by the model's StepType. Every step receives the same model and
 * algorithm instance in InitUIByStep, so values produced in one step are visible to later ones.
 * The Previous and Next buttons ask the model to change StepType and then rebuild the view. A
 * waiting overlay is shown and hidden through StartAnimation and StopAnimation, which the steps
 * can also raise through their events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using Display;
using AnalysisInterface;
using ObdeVio;
using Algorithm;
using FenbeVel;

namespace ViewControl
{
    /// <summary> 摆度的主页面 </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Step objects in wizard order, built in SetParam and looked up by their GetStepType()
        /// result.
        /// </summary>
        List<IStep> m_lstStep;
        ILookupSignal m_ILookupSignal;// <接口
        Func<PreviewInfo> GetPreviewInfo;//<取PreviewInfo方法
        /// <summary>
        /// Shared model holding the signals, the parameters and the current StepType; every step is
        /// handed this same instance.
        /// </summary>
        WpfWrestShake m_WpfWrestShake;
        /// <summary>
        /// Shared algorithm instance; its buffers and result are reset whenever a measuring step is
        /// entered.
        /// </summary>
        WrestShakeAlgorithm m_Alg;
        /// <summary>
        /// Overlay created once, then added to or removed from root on demand instead of being
        /// recreated.
        /// </summary>
        ContentControl m_AnimationControl;//<旋转动画

        public MainPanel()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            m_lstStep = new List<IStep>();
            m_WpfWrestShake = new WpfWrestShake();
            m_Alg = new WrestShakeAlgorithm();
            // Tags link each radio button to its StepType so GetRadioButton can find the button
            // for the current step.
            rbParamSetup.Tag = StepType.ParamSetup;
            rbMeasureSpace.Tag = StepType.MeasureSpace;
            rbMeasureWrestShake.Tag = StepType.MeasureWrestShake;
            rbResultView.Tag = StepType.ResultView;

            InitAnimationControl();
        }

        private void InitAnimationControl()
        {
            m_AnimationControl = new ContentControl();
            m_AnimationControl.Visibility = Visibility.Collapsed;
            m_AnimationControl.Style = this.TryFindResource("WaitingAnimationStyle") as Style;
            // Alpha 51 of 255 gives a tint about 20% opaque, so the content behind stays visible.
            m_AnimationControl.Background = new SolidColorBrush(Color.FromArgb(51, 0, 45, 77));
            m_AnimationControl.Content = ObdeVio.MultiLanguage.GetText(19422);
            // Spans two rows of the root grid so the overlay covers both rows once it is added.
            m_AnimationControl.SetValue(Grid.RowSpanProperty, 2);
        }

        /// <summary>
        /// Reads the stored wheel space values and copies them into the algorithm result. The
        /// returned error is not inspected here because NextStep already ran the same file check
        /// before choosing the route that leads to this call.
        /// </summary>
        private void LoadWheelSpaceFile(string wheelSpaceFile, int wheelCount)
        {
            float[] wheelSpaceData;
            WrestShakeAlgorithm.CheckWheelSpaceData(wheelSpaceFile, wheelCount, out wheelSpaceData);
            this.m_Alg.CopyWheelSpaceFileData(wheelSpaceData);
        }

        ///<summary>设置计算参数</summary>
        public void SetParam(ILookupSignal iLookupSignal, Func<PreviewInfo> getPreViewInfo, bool isAnalysis)
        {
            try
            {
                m_ILookupSignal = iLookupSignal;
                GetPreviewInfo = getPreViewInfo;
                // Detaching first keeps the handlers from being attached twice if SetParam runs
                // again.
                this.RemoveEvent();
                StartAnimation(31431);
                // InitWpfWrestShake must come before SetAlgorithmParam, which takes the sample
                // frequency from the first collected signal.
                InitWpfWrestShake();
                SetAlgorithmParam();

                m_lstStep.Add(new ParamSetup());
                m_lstStep.Add(new MeasureSpace());
                m_lstStep.Add(new MeasureWrestShake());
                m_lstStep.Add(new ResultView());
                foreach (IStep item in m_lstStep)
                {
                    item.m_IsAnalysis = isAnalysis;
                    // Lets each step show or hide this panel's overlay during its own long
                    // operations.
                    item.StartAnimation += StartAnimation;
                    item.StopAnimation += StopAnimation;
                }
                InitUIByStep();
                AddEvent();
            }
            catch { }
            finally
            {
                // Runs even when setup throws, so the overlay is removed once SetParam ends.
                StopAnimation();
            }
        }

        /// <summary>设置图形参数 </summary>
        public void SetStyleParam(StyleParamter styleParamter)
        {
            foreach (IStep iStep in m_lstStep)
            {
                iStep.SetStyleParamter(styleParamter);
            }
        }

        /// <summary> 设置时间区域 </summary>
        public void SetTimeArea(PreviewInfo info)
        {
            // Only the step currently shown receives the new time area; a step that becomes
            // current later gets the preview info from InitUIByStep.
            IStep currentStep = GetIStep(m_WpfWrestShake.StepType);
            if (currentStep != null)
            {
                currentStep.SetTimeArea(info);
            }
        }

        /// <summary>
        /// Takes signals of data type 1 in the order FindSignal returns them. The first becomes the
        /// key phase signal and the second the wheel signal, and any further signals are only added
        /// to AllSignal. With a single signal the wheel signal stays unset; with none, both stay
        /// unset and SetAlgorithmParam falls back to 1000 Hz.
        /// </summary>
        private void InitWpfWrestShake()
        {
            if (m_ILookupSignal == null)
            {
                return;
            }

            List<int> lstDataType = new List<int>() { 1 };
            List<Signal> lstSignal = new List<Signal>();
            m_ILookupSignal.FindSignal(lstDataType, ref lstSignal, true, false);
            foreach (Signal signal in lstSignal)
            {
                m_WpfWrestShake.AllSignal.Add(signal);
            }
            if (lstSignal.Count > 0)
            {
                m_WpfWrestShake.KeyPhaseSignal = lstSignal[0];
            }
            if (lstSignal.Count > 1)
            {
                m_WpfWrestShake.WheelSignal = lstSignal[1];
            }
        }

        /// <summary>
        /// Returns the first step whose type matches, or null when none does.
        /// </summary>
        private IStep GetIStep(StepType stepType)
        {
            IStep iStep = null;
            foreach (IStep item in m_lstStep)
            {
                if (item.GetStepType() == stepType)
                {
                    iStep = item;
                    break;
                }
            }
            return iStep;
        }

        /// <summary>
        /// Scans the radio panel for a RadioButton whose Tag holds the requested StepType and
        /// returns null if none matches.
        /// </summary>
        private RadioButton GetRadioButton(StepType stepType)
        {
            RadioButton radioButton = null;
            foreach (UIElement item in m_RadioPanel.Children)
            {
                if (item is RadioButton)
                {
                    RadioButton temp = item as RadioButton;
                    if (temp.Tag is StepType)
                    {
                        StepType tagStep = (StepType)temp.Tag;
                        if (tagStep == stepType)
                        {
                            radioButton = temp;
                            break;
                        }
                    }
                }
            }
            return radioButton;
        }

        /// <summary> 添加事件 </summary>
        void AddEvent()
        {
            rbParamSetup.PreviewMouseLeftButtonDown += rbParamSetup_PreviewMouseLeftButtonDown;
            rbMeasureSpace.PreviewMouseLeftButtonDown += rbParamSetup_PreviewMouseLeftButtonDown;
            rbMeasureWrestShake.PreviewMouseLeftButtonDown += rbParamSetup_PreviewMouseLeftButtonDown;
            rbResultView.PreviewMouseLeftButtonDown += rbParamSetup_PreviewMouseLeftButtonDown;
            btnPreStep.Click += new RoutedEventHandler(btnPreStep_Click);
            btnNextStep.Click += new RoutedEventHandler(btnNextStep_Click);
        }

        /// <summary> 移除事件 </summary>
        void RemoveEvent()
        {
            rbParamSetup.PreviewMouseLeftButtonDown -= rbParamSetup_PreviewMouseLeftButtonDown;
            rbMeasureSpace.PreviewMouseLeftButtonDown -= rbParamSetup_PreviewMouseLeftButtonDown;
            rbMeasureWrestShake.PreviewMouseLeftButtonDown -= rbParamSetup_PreviewMouseLeftButtonDown;
            rbResultView.PreviewMouseLeftButtonDown -= rbParamSetup_PreviewMouseLeftButtonDown;
            // A new delegate for the same method compares equal to the attached one, so this still
            // detaches the handler.
            btnPreStep.Click -= new RoutedEventHandler(btnPreStep_Click);
            btnNextStep.Click -= new RoutedEventHandler(btnNextStep_Click);
        }

        /// <summary> 根据steps来初始化界面 </summary>
        private void InitUIByStep()
        {
            // Rebuilds the whole view for the model's current StepType: the content, the radio
            // check state and the enabled state of the buttons.
            StepType stepType = m_WpfWrestShake.StepType;

            #region 界面内容初始化
            // Cleared first so the previous step's control is removed even when no step matches.
            this.contentPanel.Child = null;
            IStep iStep = GetIStep(stepType);
            if (iStep != null)
            {
                // Init runs on every entry to the step and hands it the shared model and
                // algorithm.
                iStep.Init(m_WpfWrestShake, m_Alg);
                iStep.SetTimeArea(this.GetPreviewInfo());
                this.contentPanel.Child = iStep.GetUserControl();
            }
            #endregion

            #region 单步按钮初始化
            // Unchecking every radio first leaves at most one checked, the one for the current
            // step.
            foreach (UIElement item in m_RadioPanel.Children)
            {
                if (item is RadioButton)
                {
                    (item as RadioButton).IsChecked = false;
                }
            }
            RadioButton selectRadio = GetRadioButton(stepType);
            if (selectRadio != null)
            {
                selectRadio.IsChecked = true;
            }
            #endregion

            #region 大步按钮初始化
            // Both buttons are enabled, then the first step disables Previous and the last step
            // disables Next. The middle steps keep both.
            btnPreStep.IsEnabled = true;
            btnNextStep.IsEnabled = true;
            if (stepType == StepType.ParamSetup)
            {
                btnPreStep.IsEnabled = false;
                return;
            }
            else if (stepType == StepType.ResultView)
            {
                btnNextStep.IsEnabled = false;
                return;
            }
            #endregion
        }

        void btnNextStep_Click(object sender, RoutedEventArgs e)
        {
            // Remembers the step before NextStep moves the model. The ParamSetup to
            // MeasureWrestShake jump, taken only when a valid wheel space file is used, can then
            // be detected and the file loaded into the algorithm.
            StepType stepType = m_WpfWrestShake.StepType;
            if (!m_WpfWrestShake.NextStep())
            {
                return;
            }
            StepType nextStepType = m_WpfWrestShake.StepType;
            if (stepType == StepType.ParamSetup && nextStepType == StepType.MeasureWrestShake)
            {
                this.LoadWheelSpaceFile(m_WpfWrestShake.WheelSpaceMeasureFile, m_WpfWrestShake.WheelCount);
            }
            // Entering either measuring step clears the algorithm's source buffers and result, so
            // each measurement starts empty.
            if (m_WpfWrestShake.StepType == StepType.MeasureSpace || m_WpfWrestShake.StepType == StepType.MeasureWrestShake)
            {
                m_Alg.Reset();
            }
            InitUIByStep();
        }
        void btnPreStep_Click(object sender, RoutedEventArgs e)
        {
            if (!m_WpfWrestShake.PreStep())
            {
                return;
            }
            // Stepping back into a measuring step also starts from cleared buffers.
            if (m_WpfWrestShake.StepType == StepType.MeasureSpace || m_WpfWrestShake.StepType == StepType.MeasureWrestShake)
            {
                m_Alg.Reset();
            }
            InitUIByStep();
        }

        void rbParamSetup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press as handled keeps the radio buttons from changing on click, so
            // steps change only through Previous and Next.
            e.Handled = true;
        }

        private void StartAnimation(int languageId)
        {
            m_AnimationControl.Visibility = Visibility.Visible;
            m_AnimationControl.Content = ObdeVio.MultiLanguage.GetText(languageId);
            // The Contains checks keep the overlay in root at most once, so repeated start or stop
            // calls do no harm.
            if (!this.root.Children.Contains(m_AnimationControl))
            {
                this.root.Children.Add(m_AnimationControl);
            }
        }

        private void StopAnimation()
        {
            m_AnimationControl.Visibility = Visibility.Collapsed;
            if (this.root.Children.Contains(m_AnimationControl))
            {
                this.root.Children.Remove(m_AnimationControl);
            }
        }

        ///<summary>开始真正的采集数据 更新1 采集N 暂停1 </summary>
        public void PrepareSample()
        {
            // Pushes the model's current wheel count, zero value, spectrum line and sample
            // frequency into the algorithm before sampling.
            SetAlgorithmParam();
        }

        private void SetAlgorithmParam()
        {
            // Default used when no signal was found.
            float sampleFreq = 1000.0f;
            if (this.m_WpfWrestShake.AllSignal.Count > 0)
            {
                sampleFreq = this.m_WpfWrestShake.AllSignal[0].GetSampleFreq();
            }
            m_Alg.SetParam(m_WpfWrestShake.WheelCount, m_WpfWrestShake.ZeroValue, sampleFreq, m_WpfWrestShake.SpectrumLine);
        }

        /// <summary>
        /// Detaches the buttons, hides the overlay and releases the model's signal subscriptions.
        /// It then unhooks and disposes every step and empties the list.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
            StopAnimation();
            if (m_WpfWrestShake != null)
            {
                m_WpfWrestShake.Dispose();
            }
            foreach (IStep item in m_lstStep)
            {
                item.StartAnimation -= StartAnimation;
                item.StopAnimation -= StopAnimation;
                item.Dispose();
            }
            m_lstStep.Clear();
        }
    }
}
