/*
 * Drives a WPF panel that configures the signal-source output channels through IMainController and
 * IHardWareCtrl. Once SetParam supplies the controller, FillSignalSourceChannelList builds one
 * radio button per signal-source channel. Checking a button asks SignalSourceHelper for a
 * SignalSourceParam, which becomes CurrentParam and feeds the parameter controls, the waveform
 * image and the set of visible fields. Each edit writes the value into CurrentParam and then
 * reloads every control, with the change handlers detached during the reload. The start/stop
 * button and the output-type combo act on the hardware directly, stopping and restarting scope
 * sampling where needed, while arrow keys turn a dial on the canvas in 14.4-degree steps.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using Common;
using Channel;
using Algorithm;
using ObdeVio;
using System.ComponentModel;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    /// SignalSourceSetupView.xaml 的交互逻辑
    /// </summary>
    public partial class SignalSourceSetupView : UserControl,IDisposable
    {
        /// <summary>
        /// Set in SetParam from the main controller and null until then; most members here use them
        /// without a null check, so SetParam must run before the view is filled or used.
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController maincontroller;
        /// <summary>
        /// Obtained with an "as" cast, so it stays null when the controller returns some other
        /// type, and FillSignalSourceChannelList then adds no channels at all.
        /// </summary>
        private AnalysisTime m_AnalysisTime;
        private IOnLineQuery m_OnLineQuery;
        //已信号源  帮助类
        private SignalSourceHelper m_SignalSourceHelper;

        //当前选中的信号源参数
        private SignalSourceParam CurrentParam;
        //是否存在新信号源
        private bool m_IsExistNewSignalSource = false;
        //当前单选按钮样式
        private Style radioButtonStyle;
        //最好选定的索引
        private int lastIndex = 0;
        /// <summary>
        /// Builds the dial scale on the canvas and hooks the keyboard and mouse handlers. It then
        /// collapses every parameter field, so nothing shows until a channel is selected and its
        /// wave type is known.
        /// </summary>
        public SignalSourceSetupView()
        {
            this.InitializeComponent();

            // Created here, before SetParam, so SetParam can hand it the hardware and controller
            // and btn_Checked can create parameters from it.
            m_SignalSourceHelper = new SignalSourceHelper();

            //根据WPF映射Window资源的机制,首先是在当前控件的Resource找,如果没有就爬树. 
            radioButtonStyle = (Style)Application.Current.FindResource("CmmCheckBtnStyle");

            // The Loaded handler does nothing; work that needs the controller happens in SetParam
            // and FillSignalSourceChannelList.
            Loaded += new RoutedEventHandler(SignalSourceSetupView_Loaded);

            KeyDown += new KeyEventHandler(SignalSourceSetupView_KeyDown);

            // The first pass draws the minor ticks. i runs from -10 to 10 (21 positions), and
            // every i that is not a multiple of 5 gets an 8-high bar, giving 16 bars; the
            // multiples -10, -5, 0, 5 and 10 are left for the second pass.
            for (int i = -10; i < 11; i++)
            {
                if (i % 5 != 0)
                {
                    Rectangle r = new Rectangle
                    {
                        Width = 2,
                        Height = 8,
                        Fill = Brushes.DarkRed
                    };

                    // Neighbouring ticks are 14.4 degrees apart, so i = -10 lands at -144 and i =
                    // 10 at 144, a 288-degree sweep. With Top -95 and a pivot 94 below the bar's
                    // top, the pivot sits at (-2, -1), close to the canvas origin, so the bars fan
                    // out on a circle around it.
                    r.RenderTransform = new RotateTransform
                    {
                        Angle = 14.4 * i,
                        CenterX = 0,
                        CenterY = 94.0
                    };

                    r.SetValue(Canvas.TopProperty, -95.0);
                    r.SetValue(Canvas.LeftProperty, -2.0);

                    canvas.Children.Add(r);
                }
            }

            // The second pass draws the five bars at -144, -72, 0, 72 and 144 degrees. They are 3
            // high and pivoted at 92 instead of 94, so they sit at a different radius from the
            // minor ticks.
            for (int i = -10; i < 11; i++)
            {
                if (i % 5 == 0)
                {
                    Rectangle r = new Rectangle
                    {
                        Width = 2,
                        Height = 3,
                        Fill = Brushes.DarkRed
                    };

                    r.RenderTransform = new RotateTransform
                    {
                        Angle = 14.4 * i,
                        CenterX = 0,
                        CenterY = 92.0
                    };

                    r.SetValue(Canvas.TopProperty, -95.0);
                    r.SetValue(Canvas.LeftProperty, -2.0);

                    canvas.Children.Add(r);
                }
            }
            // Clicking anywhere in the view focuses it, so the arrow-key handlers can receive
            // keys.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(SignalSourceSetupView_MouseLeftButtonDown);
            // The canvas gets its own arrow-key handler in addition to the view's KeyDown; both
            // step the same dial transforms.
            canvas.KeyDown += new KeyEventHandler(SignalSourceSetupView_PreviewKeyDown);

            HideAllParamUI();
        }

        void SignalSourceSetupView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 设置公共接口
        /// </summary>
        /// <param name="maincontroller">主控制器</param>
        public void SetParam(IMainController maincontroller)
        {
            // Must be called before FillSignalSourceChannelList, SetIsExistNewSignalSource or any
            // user interaction. It caches the controller services, hands them to the helper and
            // the disk-wave item, and disables the whole view when the controller says parameters
            // may not be changed.
            this.maincontroller = maincontroller;
            m_HardWareCtrl = maincontroller.GetHardWareCtrl();
            m_OnLineQuery = maincontroller.GetOnlineQuery();
            m_AnalysisTime = maincontroller.GetOnlineAnalysisTime() as AnalysisTime;

            m_SignalSourceHelper.SetParam(m_HardWareCtrl, maincontroller);
            itemDisk1.SetParam(maincontroller, m_SignalSourceHelper, m_HardWareCtrl);

            IsEnabled = maincontroller.IsCSCanModifyParam();
        }

        /// <summary>
        /// Reads a flag stored as integer text: "1" gives true, and any other integer gives false.
        /// Null, empty or non-numeric text returns defaultVaue unchanged.
        /// </summary>
        private bool GetBoolValue(string str, bool defaultVaue)
        {
            bool value = defaultVaue;
            int intValue;
            if (!string.IsNullOrEmpty(str) && int.TryParse(str, out intValue))
            {
                value = intValue == 1;
            }

            return value;
        }

        //设置是否存在新信号源
        public void SetIsExistNewSignalSource()
        {
            // Asks the hardware whether a new signal source is present and shares the answer with
            // the helper. When it is present, start/stop no longer restarts sampling and
            // parameters stay editable during sampling. SetIsCanEdit then reapplies the grid
            // enable states.
            m_IsExistNewSignalSource = m_HardWareCtrl.IsExistNewSignalSource();
            m_SignalSourceHelper.SetIsExistNewSignalSource(m_IsExistNewSignalSource);
            SetIsCanEdit();
        }

        //启动停止点击事件
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // The button text doubles as its state. SignalSourceChangeState writes GetText(1516)
            // whenever state is not 1, so matching that text means this click starts the source,
            // and any other text means it stops the source.
            bool isStart = btnStart.Content.ToString() == MultiLanguage.GetText(1516);
            if (!m_IsExistNewSignalSource)  //信号源需要重启采样
            {
                // Without a new signal source, a click during a non-scope sampling run is ignored.
                // Otherwise sampling is stopped, the source is toggled and scope sampling is
                // started again.
                if (maincontroller.IsSampling() && !maincontroller.IsScopeSample())
                {
                    return;
                }

                maincontroller.StopSample(false);

                if (isStart)
                {
                    m_HardWareCtrl.StartSignalSource();
                }
                else
                {
                    m_HardWareCtrl.StopSignalSource();
                }

                maincontroller.ScopSample();
            }
            else                           //信号源不需要重启启动采样
            {
                // With a new signal source, the source is toggled directly and sampling is left
                // running.
                if (isStart)
                {
                    m_HardWareCtrl.StartSignalSource();
                }
                else
                {
                    m_HardWareCtrl.StopSignalSource();
                }
            }

            // Re-reads the hardware so the button's checked state, text and tooltip follow what
            // the hardware now reports.
            SignalSourceChangeState();
        }

        /// <summary>
        ///  填充信号源的通道列表到UniformGrid，再界面上显示
        /// </summary>
        public void FillSignalSourceChannelList(bool isSampleStartStop = true)
        {
            // The list is rebuilt from scratch on every call, and the start button stays disabled
            // unless SignalSourceChangeState enables it below.
            ufSignals.Children.Clear();
            btnStart.IsEnabled = false;

            //没有信号源，直接返回
            if (maincontroller == null || !maincontroller.GetOnLineGroupChannelManage().IsExistSignalSource())
            {
                return;
            }

            // When called with isSampleStartStop false while the view is hidden, the rebuild is
            // skipped and the list stays empty.
            bool isVisible = this.IsVisible;

            //目前是采样线程执行，此时不用填充探测列表
            if (!isSampleStartStop && !isVisible)
            {
                return;
            }

            // The output-type combo and the start button are refreshed before channels are listed,
            // so they match the hardware even when no channel qualifies.
            SetOutPutType();

            SignalSourceChangeState();

            RadioButton defaultRb = null;
            List<ChannelGroup> allGrp = maincontroller.GetOnLineGroupChannelManage().GetAllChannelGroup();
            // index counts only the buttons actually added, so it equals each button's position in
            // ufSignals and can be compared with lastIndex, which btn_Checked stores as that
            // position.
            int index = 0;
            foreach (ChannelGroup grp in allGrp)
            {
                if (grp == null)
                {
                    continue;
                }

                // 获取该组里面是信号源的通道
                List<HardChannel> signalSourcechannelList = grp.GetChannelBaseChannelStyle(CHANNEL_STYLE.OUT_CHANNEL_STYLE);
                // Groups with no out-style channels are skipped.
                if (signalSourcechannelList == null || signalSourcechannelList.Count == 0)
                {
                    continue;
                }

                foreach (HardChannel hardChn in signalSourcechannelList)
                {
                    // A button is added only for an out-style channel that reports itself as a
                    // signal source and has a Signal in the analysis time. Any other channel is
                    // skipped without advancing index.
                    if (!hardChn.IsSignalSource())
                    {
                        continue;
                    }
                    Channel_Key key = new Channel_Key(hardChn);

                    if (m_AnalysisTime == null)
                    {
                        continue;
                    }

                    Signal signal = m_AnalysisTime.GetSignalBaseHardChannel(hardChn);
                    if (signal == null)
                    {
                        continue;
                    }

                    // The tag carries the channel and its group, so btn_Checked can build the
                    // parameter without searching again.
                    RadioButtonTag rdbTag = new RadioButtonTag()
                    {
                        m_HardChannel = hardChn,
                        m_ChannelGroup = grp
                    };

                    RadioButton rdb = new RadioButton()
                    {
                        Height = 22,
                        Content = signal.GetName(),
                        Tag = rdbTag
                    };

                    // The shared group name makes the buttons mutually exclusive, so checking one
                    // unchecks the one checked before.
                    rdb.GroupName = "rb1";

                    if (radioButtonStyle != null)
                    {
                        rdb.Style = radioButtonStyle;
                    }

                    // Hooked before the default button is checked below, so that check already
                    // loads the parameters.
                    rdb.Checked += new RoutedEventHandler(btn_Checked);

                    ufSignals.Children.Add(rdb);

                    if (index == lastIndex)
                    {
                        defaultRb = rdb;
                    }

                    index++;
                }
            }

            // Restores the previous selection by position. If the list has shrunk, for example
            // lastIndex is 5 but only 3 buttons were added, the first button is checked instead.
            if (defaultRb == null && ufSignals.Children.Count > 0)
            {
                defaultRb = ufSignals.Children[0] as RadioButton;
            }

            if (defaultRb != null)
            {
                // Checking the button raises Checked, so btn_Checked runs at once and loads that
                // channel's parameters into the controls.
                defaultRb.IsChecked = true;
            }
        }

        //决定选中哪一个信号源，如果是选中的信号源发送了改变，选中批次改变
        void btn_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdbSignalSource = sender as RadioButton;
            if (ufSignals.Children != null && ufSignals.Children.Count > 0)
            {
                // Records the button's position so a later FillSignalSourceChannelList can check
                // the same one again.
                lastIndex = ufSignals.Children.IndexOf(rdbSignalSource);
            }

            RadioButtonTag rdbTag = rdbSignalSource.Tag as RadioButtonTag;
            HardChannel hardChn = rdbTag.m_HardChannel;
            ChannelGroup grp = rdbTag.m_ChannelGroup;
            Channel_Key key = new Channel_Key(hardChn);
            // Needs m_AnalysisTime to be set. A channel without a Signal leaves the current
            // parameter and controls as they were.
            Signal signal = m_AnalysisTime.GetSignalBaseHardChannel(hardChn);

            if (signal == null)
            {
                return;
            }

            // The helper is disposed and the old parameter's handler removed before CurrentParam
            // is replaced. RemovePropertyChangeEvent acts on CurrentParam, so doing it after the
            // assignment would unhook the new parameter and leave the old one still calling back.
            m_SignalSourceHelper.Dispose();
            RemovePropertyChangeEvent();

            CurrentParam = m_SignalSourceHelper.CreateSignalSourceParam(signal, hardChn, grp);
            AddPropertyChangeEvent();
            // InitSignalSourceParamUI fills the values and also chooses the visible fields for the
            // parameter's wave type; the waveform image is fetched after it.
            InitSignalSourceParamUI();
            GetImage(CurrentParam);
        }

        private void AddPropertyChangeEvent()
        {
            // Any property change on the selected parameter runs SignalSourceChangeState, so the
            // start button follows edits.
            if (CurrentParam != null)
            {
                CurrentParam.PropertyChanged += new PropertyChangedEventHandler(CurrentParam_PropertyChanged);
            }
        }

        private void RemovePropertyChangeEvent()
        {
            if (CurrentParam != null)
            {
                // Removing a newly created delegate works because delegate equality compares
                // target and method, so the handler added in AddPropertyChangeEvent is found.
                CurrentParam.PropertyChanged -= new PropertyChangedEventHandler(CurrentParam_PropertyChanged);
            }
        }

        void CurrentParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SignalSourceChangeState();
        }

        private void SignalSourceChangeState()
        {
            // The hardware returns two integers through out parameters: outputType from
            // IsSignalSourceHandle and state from IsSignalSourceStart; state 1 is shown as a
            // checked button.
            int outputType = 0;
            int state = 0;
            m_HardWareCtrl.IsSignalSourceHandle(out outputType);
            m_HardWareCtrl.IsSignalSourceStart(out state);

            bool isCanEdit = false;
            // Start/stop is enabled only for outputType 1, and even then it stays disabled during
            // a non-scope sampling run unless a new signal source exists. Example: outputType 1,
            // no new source, sampling with IsScopeSample false gives false; the same while scope
            // sampling gives true.
            if (outputType == 1)
            {
                if (m_IsExistNewSignalSource)
                {
                    isCanEdit = true;
                }
                else
                {
                    if (maincontroller.IsSampling() && !maincontroller.IsScopeSample())
                    {
                        isCanEdit = false;
                    }
                    else
                    {
                        isCanEdit = true;
                    }
                }
            }
            else
            {
                isCanEdit = false;
            }

            btnStart.IsEnabled = isCanEdit;
            btnStart.IsChecked = state == 1;

            string btnInfo = "";
            string toolTip = "";
            // btnStart_Click compares against this text pair, so changing these keys changes how a
            // click is read.
            if (state == 1)
            {
                btnInfo = MultiLanguage.GetText(1514);
                toolTip = MultiLanguage.GetText(1515);
            }
            else
            {
                btnInfo = MultiLanguage.GetText(1516);
                toolTip = MultiLanguage.GetText(1517);
            }

            this.btnStart.Content = btnInfo;
            this.btnStart.ToolTip = toolTip;
        }

        //设置输出类型
        private void SetOutPutType()
        {
            // The handler is detached while SelectedIndex is set from the hardware. Otherwise the
            // assignment would run cmbOutput_SelectionChanged and write the same value back, with
            // a sample stop and restart.
            cmbOutput.SelectionChanged -= new SelectionChangedEventHandler(cmbOutput_SelectionChanged);
            int outputType;
            m_HardWareCtrl.IsSignalSourceHandle(out outputType);
            // The hardware value is used directly as the combo index, so the combo's item order
            // must match the output-type numbering.
            this.cmbOutput.SelectedIndex = outputType;
            cmbOutput.SelectionChanged += new SelectionChangedEventHandler(cmbOutput_SelectionChanged);
        }

        //改变输出类型事件
        private void cmbOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sampling is stopped first, with the helper told whether index 0 was chosen, and then
            // the hardware output type is changed. The button state is refreshed before scope
            // sampling starts again, so it reflects the new type.
            int index = cmbOutput.SelectedIndex;
            m_SignalSourceHelper.StopSample(index == 0);
            m_HardWareCtrl.SetSignalSourceHandle(index);
            SignalSourceChangeState();
            m_SignalSourceHelper.ScopeSample();
        }

        private void InitSignalSourceParamUI()
        {
            if (CurrentParam == null)
            {
                return;
            }

            // All change handlers are detached while the controls are loaded. Each handler writes
            // to CurrentParam and calls this method, so leaving them attached could re-enter this
            // method from inside itself on every assignment.
            RemoveEvent();
            comBoType.ItemsSource = CurrentParam.ChannelTypeList;
            comBoSweptType.ItemsSource = CurrentParam.SweptWayList;
            comBoType.SelectedItem = CurrentParam.ChannelType;
            comBoSweptType.SelectedItem = CurrentParam.StrSweptType;

            txtBreadth.Value = CurrentParam.Breadth;
            txtPhasic.Value = CurrentParam.Phasic;
            txtFreq.Value = SignalSourceParam.ToDoubleByPropertyName("Frequency", CurrentParam.Frequency);

            float srcStartFreq = CurrentParam.StartFrequency;
            txtStartFreq.Value = SignalSourceParam.ToDoubleByPropertyName("StartFrequency", srcStartFreq);

            float srcEndFreq = CurrentParam.EndFrequency;
            txtEndFreq.Value = SignalSourceParam.ToDoubleByPropertyName("EndFrequency", srcEndFreq);

            double srcRate = CurrentParam.SweptRate;
            // SweptRate is converted only for the LINE sweep type; for any other sweep type the
            // stored rate is shown as is.
            if (CurrentParam.StrSweptType == SignalSourceParam.LINE)
            {
                srcRate = SignalSourceParam.ToDoubleByPropertyName("SweptRate", CurrentParam.SweptRate);
            }
            txtSweptRate.Value = srcRate;
            txtPeriod.Value = SignalSourceParam.ToDoubleByPropertyName("Period", CurrentParam.Period);
            txtHoldSpace.Value = SignalSourceParam.ToDoubleByPropertyName("HoldSpace", CurrentParam.HoldSpace);
            txtSweptRateUnit.Text = CurrentParam.SweptUnit;

            txtUpTime.Value = SignalSourceParam.ToDoubleByPropertyName("UpTime", CurrentParam.UpTime);
            txtDownTime.Value = SignalSourceParam.ToDoubleByPropertyName("DownTime", CurrentParam.DownTime);

            tbBreadthTip.Text = CurrentParam.BreadthTip;
            tbPhasicTip.Text = CurrentParam.PhasicTip;
            tbFrequencyTip.Text = CurrentParam.FrequencyTip;
            tbStartFrequencyTip.Text = CurrentParam.StartFrequencyTip;
            tbEndFrequencyTip.Text = CurrentParam.EndFrequencyTip;
            tbSweptRateTip.Text = CurrentParam.SweptRateTip;
            tbPeriodTip.Text = CurrentParam.PeriodTip;
            tbHoldSpaceTip.Text = CurrentParam.HoldSpaceTip;
            tbUpTimeTip.Text = CurrentParam.UpTimeTip;
            tbDownTimeTip.Text = CurrentParam.DownTimeTip;
            // The disk, feedback and sweep-way sections bind to CurrentParam through DataContext
            // instead of being filled one by one.
            itemDisk1.DataContext = CurrentParam;
            itemsFeedBack.DataContext = CurrentParam;
            cmbSweptWay.DataContext = CurrentParam;

            cmbChn.ItemsSource = CurrentParam.WPFChannelList;
            txtA.Text = CurrentParam.A.ToString();
            txtB.Text = CurrentParam.B.ToString();

            // Without a custom signal, the channel combo keeps its previous selection and tbXUnit
            // is not updated.
            if (CurrentParam.CustomSignal != null)
            {
                cmbChn.SelectedItem = CurrentParam.CustomSignal;
                tbXUnit.Text = CurrentParam.CustomSignal.TransFactorUnit;
            }

            // Visibility and enabled states are applied after the values, and handlers are
            // reattached last so none of the assignments above counts as an edit.
            ChangeControlStatusByWaveType(CurrentParam.WareType);
            SetIsCanEdit();
            AddEvent();
        }

        private void SetIsCanEdit()
        {
            //采样状态是否能编辑参数
            if (!SignalSourceHelper.m_IsSignalSourceNeedStartStopSample)
            {
                // When the helper's static flag says the source needs no sampling start/stop,
                // every parameter grid is enabled regardless of sampling state.
                channelTypeGrid.IsEnabled = otherParamGrid.IsEnabled = breadthGrid.IsEnabled = true;
                return;
            }
            bool isCanEdit = false;

            // Otherwise channel-type and other parameters are editable when a new signal source
            // exists, when nothing is sampling, or during scope sampling. A normal sampling run
            // locks them.
            if ((m_IsExistNewSignalSource) ||
                (!maincontroller.IsSampling()) ||
                (maincontroller.IsSampling() && maincontroller.IsScopeSample()))
            {
                isCanEdit = true;
            }
            else
            {
                isCanEdit = false;
            }

            channelTypeGrid.IsEnabled = otherParamGrid.IsEnabled = isCanEdit;

            bool isBreadthCanEdit = false;
            // Amplitude has its own rule. If the hardware can change the waveform voltage online,
            // amplitude stays editable even while other parameters are locked; otherwise it
            // follows isCanEdit.
            bool isSupport = m_HardWareCtrl.IsSupportWaveFormVltOnlineChange();

            if (isSupport)
            {
                isBreadthCanEdit = true;
            }
            else
            {
                isBreadthCanEdit = isCanEdit;
            }

            breadthGrid.IsEnabled = isBreadthCanEdit;
        }

        /// <summary>
        ///  先隐藏界面上的所有参数输入框
        /// </summary>
        private void HideAllParamUI()
        {
            // Collapses every per-type field; ChangeControlStatusByWaveType calls this first and
            // then shows the fields the wave type uses.
            this.comBoType.Visibility = Visibility.Collapsed;
            this.txtBreadth.Visibility = Visibility.Collapsed;
            this.txtPhasic.Visibility = Visibility.Collapsed;
            this.txtFreq.Visibility = Visibility.Collapsed;

            this.txtStartFreq.Visibility = Visibility.Collapsed;
            this.txtEndFreq.Visibility = Visibility.Collapsed;
            this.comBoSweptType.Visibility = Visibility.Collapsed;
            this.txtSweptRate.Visibility = Visibility.Collapsed;

            this.txtPeriod.Visibility = Visibility.Collapsed;
            this.txtHoldSpace.Visibility = Visibility.Collapsed;
            this.itemDisk1.Visibility = Visibility.Collapsed;
            this.itemsFeedBack.Visibility = Visibility.Collapsed;
            this.txtUpTime.Visibility = Visibility.Collapsed;
            this.txtDownTime.Visibility = Visibility.Collapsed;
            this.customGrid.Visibility = Visibility.Collapsed;
        }

        //根据输出波形的类型改变控件显示
        private void ChangeControlStatusByWaveType(int waveType)
        {
            // WOBBLE_LOG_NOISE labels the start and end frequency fields with a different text
            // pair from the other wave types, which share the same fields.
            this.tbStartFreq.Text = waveType == (int)WareType.WOBBLE_LOG_NOISE ? MultiLanguage.GetText(7654) : MultiLanguage.GetText(7608);
            this.tbEndFreq.Text = waveType == (int)WareType.WOBBLE_LOG_NOISE ? MultiLanguage.GetText(7653) : MultiLanguage.GetText(7609);
            HideAllParamUI();

            // The channel-type combo is shown for every wave type, and the switch adds the fields
            // each type uses.
            comBoType.Visibility = Visibility.Visible;

            switch (waveType)
            {
                // Noise and Sweet also show the feedback section, but only when the helper's
                // static m_bSupportFeadBack flag is set.
                case (int)WareType.Noise:     /*幅值 */
                    {
                        this.txtBreadth.Visibility = this.txtPhasic.Visibility = this.txtFreq.Visibility = Visibility.Visible;

                        if (SignalSourceHelper.m_bSupportFeadBack)
                        {
                            this.itemsFeedBack.Visibility = Visibility.Visible;
                        }
                    }
                    break;
                case (int)WareType.Triangular: /*幅值 */
                    {
                        this.txtBreadth.Visibility = this.txtPhasic.Visibility = this.txtFreq.Visibility = Visibility.Visible;
                    }
                    break;
                case (int)WareType.Sweet:     /* 扫频, 按线性、对数不同显示起止频率、速率*/
                    {
                        this.txtBreadth.Visibility = this.txtStartFreq.Visibility = this.txtEndFreq.Visibility = this.comBoSweptType.Visibility = this.txtSweptRate.Visibility = Visibility.Visible;
                        if (SignalSourceHelper.m_bSupportFeadBack)
                        {
                            this.itemsFeedBack.Visibility = Visibility.Visible;
                        }
                    }
                    break;
                // Square, Pulsewide and W_Rectangle show the same three fields: amplitude, period
                // and hold space.
                case (int)WareType.Square:    /* 方波：幅值、周期 */
                    {
                        this.txtBreadth.Visibility = this.txtPeriod.Visibility = this.txtHoldSpace.Visibility = Visibility.Visible;
                    }
                    break;
                case (int)WareType.Pulsewide: /* 脉宽调制波: 幅值、频率、周期 */
                    {
                        this.txtBreadth.Visibility = this.txtPeriod.Visibility = this.txtHoldSpace.Visibility = Visibility.Visible;
                    }
                    break;
                case (int)WareType.Sinsweet: /* 正弦信号: 幅值、频率、间隔 */
                    {
                        this.txtBreadth.Visibility = this.txtPeriod.Visibility = this.txtFreq.Visibility = Visibility.Visible;
                    }
                    break;
                // Disk shows only the disk item, whose fields come through its DataContext.
                case (int)WareType.Disk:      /*磁盘波形*/
                    {
                        itemDisk1.Visibility = Visibility.Visible;
                    }
                    break;
                case (int)WareType.Coscosine: /*正余弦*/
                    {
                        this.txtBreadth.Visibility = this.txtPeriod.Visibility = Visibility.Visible;
                    }
                    break;
                case (int)WareType.W_Rectangle: /*脉冲串*/
                    {
                        this.txtBreadth.Visibility = this.txtPeriod.Visibility = this.txtHoldSpace.Visibility = Visibility.Visible;
                    }
                    break;
                // RECTANGLE_AM shows amplitude and period plus the up and down times.
                case (int)WareType.RECTANGLE_AM: /*方波幅度调制*/
                    {
                       txtPeriod.Visibility = this.txtBreadth.Visibility = this.txtUpTime.Visibility = this.txtDownTime.Visibility = Visibility.Visible;
                    }
                    break;
                case (int)WareType.WOBBLE_LOG_NOISE: /*对数扫频噪声发生器*/
                    {
                        this.txtBreadth.Visibility = this.txtStartFreq.Visibility = this.txtEndFreq.Visibility = Visibility.Visible;
                    }
                    break;
                // CUSTOM shows only customGrid, which holds the channel combo, A and B.
                case (int)WareType.CUSTOM: /*自定义*/
                    {
                        customGrid.Visibility = Visibility.Visible;
                    }
                    break;
                // An unlisted wave type shows amplitude alone, besides the channel-type combo.
                default:        /*默认先显示幅值 虽然代码默认改为噪声发生器*/
                    {
                        this.txtBreadth.Visibility = Visibility.Visible;
                    }
                    break;
            }
        }

        //添加事件
        private void AddEvent()
        {
            //通道类型选择
            comBoType.SelectionChanged += new SelectionChangedEventHandler(comBoType_SelectionChanged);
            // AddEvent and RemoveEvent must cover the same handlers. A handler added here but not
            // removed there would be attached once more on every reload and then fire several
            // times per edit.
            comBoSweptType.SelectionChanged += new SelectionChangedEventHandler(comBoSweptType_SelectionChanged);
            cmbChn.SelectionChanged += new SelectionChangedEventHandler(cmbChn_SelectionChanged);

            txtBreadth.ValueChanged += new RoutedEventHandler(txtBreadth_ValueChanged);
            txtPhasic.ValueChanged += new RoutedEventHandler(txtPhasic_ValueChanged);
            txtFreq.ValueChanged += new RoutedEventHandler(txtFreq_ValueChanged);
            txtStartFreq.ValueChanged += new RoutedEventHandler(txtStartFreq_ValueChanged);
            txtEndFreq.ValueChanged += new RoutedEventHandler(txtEndFreq_ValueChanged);
            txtSweptRate.ValueChanged += new RoutedEventHandler(txtSweptRate_ValueChanged);
            txtPeriod.ValueChanged += new RoutedEventHandler(txtPeriod_ValueChanged);
            txtHoldSpace.ValueChanged += new RoutedEventHandler(txtHoldSpace_ValueChanged);
            txtUpTime.ValueChanged += new RoutedEventHandler(txtUpTime_ValueChanged);
            txtDownTime.ValueChanged += new RoutedEventHandler(txtDownTime_ValueChanged);
            txtA.ValueChanged += new RoutedEventHandler(txtA_ValueChanged);
            txtB.ValueChanged += new RoutedEventHandler(txtB_ValueChanged);
        }

        //天关事件只能同时 一起加 或者 一起减
        private void txtDownTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Each value handler follows one pattern. It ignores edits when no parameter is
            // selected, copies the control's value into CurrentParam as a float, then reloads all
            // controls so they show what CurrentParam holds after the assignment.
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.DownTime = (float)txtDownTime.Value;
            InitSignalSourceParamUI();
        }

        private void txtUpTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.UpTime = (float)txtUpTime.Value;
            InitSignalSourceParamUI();
        }

        //删除事件
        private void RemoveEvent()
        {
            //通道类型选择
            comBoType.SelectionChanged -= new SelectionChangedEventHandler(comBoType_SelectionChanged);
            // Removing a handler that is not attached does nothing, so Dispose can call this even
            // if no channel was ever selected.
            cmbChn.SelectionChanged -= new SelectionChangedEventHandler(cmbChn_SelectionChanged);

            txtBreadth.ValueChanged -= new RoutedEventHandler(txtBreadth_ValueChanged);
            txtPhasic.ValueChanged -= new RoutedEventHandler(txtPhasic_ValueChanged);
            txtFreq.ValueChanged -= new RoutedEventHandler(txtFreq_ValueChanged);
            txtStartFreq.ValueChanged -= new RoutedEventHandler(txtStartFreq_ValueChanged);
            txtEndFreq.ValueChanged -= new RoutedEventHandler(txtEndFreq_ValueChanged);
            comBoSweptType.SelectionChanged -= new SelectionChangedEventHandler(comBoSweptType_SelectionChanged);
            txtSweptRate.ValueChanged -= new RoutedEventHandler(txtSweptRate_ValueChanged);
            txtPeriod.ValueChanged -= new RoutedEventHandler(txtPeriod_ValueChanged);
            txtHoldSpace.ValueChanged -= new RoutedEventHandler(txtHoldSpace_ValueChanged);
            txtUpTime.ValueChanged -= new RoutedEventHandler(txtUpTime_ValueChanged);
            txtDownTime.ValueChanged -= new RoutedEventHandler(txtDownTime_ValueChanged);
            txtA.ValueChanged -= new RoutedEventHandler(txtA_ValueChanged);
            txtB.ValueChanged -= new RoutedEventHandler(txtB_ValueChanged);
        }

        private void txtHoldSpace_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.HoldSpace = (float)txtHoldSpace.Value;
            InitSignalSourceParamUI();
        }

        private void txtPeriod_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.Period = (float)txtPeriod.Value;
            InitSignalSourceParamUI();
        }

        private void txtSweptRate_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.SweptRate = (float)txtSweptRate.Value;
            InitSignalSourceParamUI();
        }

        private void comBoSweptType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection is ignored. The sweep type decides whether SweptRate is converted
            // for display, so the controls are reloaded and the waveform image is refreshed.
            if (comBoSweptType.SelectedItem == null || CurrentParam == null)
            {
                return;
            }
            string selectedType = comBoSweptType.SelectedItem.ToString();
            CurrentParam.StrSweptType = selectedType;
            InitSignalSourceParamUI();
            GetImage(CurrentParam);
        }

        private void txtEndFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.EndFrequency = (float)txtEndFreq.Value;
            InitSignalSourceParamUI();
        }

        private void txtStartFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.StartFrequency = (float)txtStartFreq.Value;
            InitSignalSourceParamUI();
        }

        private void txtFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.Frequency = (float)txtFreq.Value;
            InitSignalSourceParamUI();
        }

        private void txtPhasic_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.Phasic = (float)txtPhasic.Value;
            InitSignalSourceParamUI();
        }

        private void txtBreadth_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
            {
                return;
            }

            CurrentParam.Breadth = (float)txtBreadth.Value;
            InitSignalSourceParamUI();
        }

        private void comBoType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comBoType.SelectedItem == null || CurrentParam == null)
            {
                return;
            }
            // The helper reworks the parameter for the new channel type first; then the image and
            // all controls are refreshed from the result.
            CurrentParam.ChannelType = comBoType.SelectedItem.ToString();
            m_SignalSourceHelper.ChangeChannelType(CurrentParam);
            GetImage(CurrentParam);
            InitSignalSourceParamUI();
        }

        //界面上方的波形图
        private void GetImage(SignalSourceParam chn)
        {
            // The helper builds the waveform picture for the given parameter, and it is shown in
            // ImGrid.
            ImageSource src = m_SignalSourceHelper.GetImage(chn);
            ImGrid.Source = src;
        }

        //旋钮的容器上绑定 键盘 按键 事件
        void SignalSourceSetupView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Left and Right move the target angle in xformSecond by 14.4 degrees, one tick, and
            // stop at -144 or 144, the ends of the scale. The tolerance absorbs rounding from
            // repeated additions: ten Right presses from 0 reach about 144, and an eleventh
            // returns early. Any other key leaves the target unchanged but still animates.
            if (e.Key == Key.Left)
            {
                if (Math.Abs(xformSecond.Angle + 144) < 0.00001)
                {
                    return;
                }

                xformSecond.Angle -= 14.4;
            }
            else if (e.Key == Key.Right)
            {
                if (Math.Abs(xformSecond.Angle - 144) < 0.00001)
                {
                    return;
                }

                xformSecond.Angle += 14.4;
            }

            // xformMinute is animated from its current angle to the target over 0.8 seconds and
            // holds the end value, so it follows xformSecond gradually.
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = xformMinute.Angle;
            animation.To = xformSecond.Angle;
            animation.Duration = new Duration(TimeSpan.FromSeconds(0.8));
            animation.AutoReverse = false;
            animation.FillBehavior = FillBehavior.HoldEnd;

            xformMinute.BeginAnimation(RotateTransform.AngleProperty, animation);
        }

        //旋钮内部单击鼠标事件
        void SignalSourceSetupView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //鼠标点击的时候 先获取焦点
            this.Focus();

            Point p1 = e.GetPosition(canvas);
        }

        //通用页面快捷键
        void SignalSourceSetupView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Same stepping and animation as the canvas handler. KeyDown bubbles, so this
            // view-level handler also gets keys pressed while focus is on an element inside the
            // view.
            if (e.Key == Key.Left)
            {
                if (Math.Abs(xformSecond.Angle + 144) < 0.00001)
                {
                    return;
                }

                xformSecond.Angle -= 14.4;
            }
            else if (e.Key == Key.Right)
            {
                if (Math.Abs(xformSecond.Angle - 144) < 0.00001)
                {
                    return;
                }

                xformSecond.Angle += 14.4;
            }

            DoubleAnimation animation = new DoubleAnimation();
            animation.From = xformMinute.Angle;
            animation.To = xformSecond.Angle;
            animation.Duration = new Duration(TimeSpan.FromSeconds(0.8));
            animation.AutoReverse = false;
            animation.FillBehavior = FillBehavior.HoldEnd;

            xformMinute.BeginAnimation(RotateTransform.AngleProperty, animation);
        }

        //释放资源事件
        public void Dispose()
        {
            // Undoes the subscriptions made during use: the parameter's PropertyChanged, the
            // helper, the control handlers and the output-combo handler.
            RemovePropertyChangeEvent();
            if (m_SignalSourceHelper != null)
            {
                m_SignalSourceHelper.Dispose();
            }
            RemoveEvent();
            cmbOutput.SelectionChanged -= new SelectionChangedEventHandler(cmbOutput_SelectionChanged);
        }

        private void cmbChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sets the chosen custom channel on CurrentParam and reloads, which also updates
            // tbXUnit from that channel's TransFactorUnit.
            WPFCustomChannel chn = (sender as ComboBox).SelectedItem as WPFCustomChannel;
            if (chn != null)
            {
                CurrentParam.CustomSignal = chn;
                InitSignalSourceParamUI();
            }
        }

        /// <summary>
        /// A and B follow the same write-and-reload pattern as the other numeric fields, and
        /// InitSignalSourceParamUI writes them back into txtA and txtB as text.
        /// </summary>
        private void txtA_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
                return;
            CurrentParam.A = (float)txtA.Value;
            InitSignalSourceParamUI();
        }

        private void txtB_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentParam == null)
                return;
            CurrentParam.B = (float)txtB.Value;
            InitSignalSourceParamUI();
        }
    }
}
