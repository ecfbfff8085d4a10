/*
 * A WPF dialog for editing one signal source channel; the channel is a SignalSourceParam held in
 * DataContext. SetChannel must run first: it stores the controller, hardware control and helper,
 * clones the signal, saves the hardware channel to XML and fills the numeric boxes. Changing the
 * type combo shows only the panels that the param's WareType needs and refreshes the preview
 * image. Each numeric box writes its value into the param at once and then reloads every box, with
 * handlers detached during the reload. OK keeps these live edits, while Cancel restores the
 * signal's name, detail and color from the clone, and reloads the hardware channel from XML
 * between stopping and restarting sampling.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Resources;

using Algorithm;

using Common;
using Channel;
using ObdeVio;
using System.Windows.Controls;
using System.Xml;
using ParamCommonControl;
using FenbeVel;

namespace ParamSetup
{
	/// <summary>
	/// EditSignalSourceWindow.xaml 的交互逻辑
	/// </summary>
	public partial class EditSignalSourceWindow : Window
    {
        /// <summary>
        /// Snapshot taken by SetChannel and read only by CancleHard to restore name, detail and
        /// color; it stays null when the param has no Signal, and Cancel then skips that part of
        /// the restore.
        /// </summary>
        private Signal BackupSignal;
        /// <summary>
        /// Holds the hardware channel as saved by SetChannel, in a detached element of a throwaway
        /// XmlDocument; CancleHard loads it back into the channel.
        /// </summary>
        private XmlElement xmlElement = null;
        private IMainController m_MainController;
        private IHardWareCtrl m_HardWareCtrl;
        /// <summary>
        /// Set from the param in SetChannel; CancleHard restores nothing at all while this is null.
        /// </summary>
        private Channel.HardChannel m_HardChannel = null;
        private SignalSourceHelper m_SignalSourceHelper;
        /// <summary>
        /// The cmbType and window-drag handlers are attached in code here, while the other handlers
        /// in this class are wired elsewhere.
        /// </summary>
        public EditSignalSourceWindow()
		{
            this.InitializeComponent();

            this.cmbType.SelectionChanged += cmbType_SelectionChanged;
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.EditSignalSourceWindow_MouseLeftButtonDown);

		}

        /// <summary>
        /// Must be called before the dialog is used, because the cancel snapshots, the helper used
        /// by GetImage and the initial box values are all set up here.
        /// </summary>
        public void SetChannel(IMainController _MainController, IHardWareCtrl _HardWareCtrl, SignalSourceHelper _Helper, object dataContext)
        {
            // DataContext is assigned first so that the cast below and the XAML bindings both see
            // the new param.
            this.DataContext = dataContext;

            this.itemDisk1.SetParam(_MainController, _Helper, _HardWareCtrl);

            var Param = this.DataContext as SignalSourceParam;
            if (Param != null)
            {
                m_HardChannel = Param.m_HardChannel;

                var Signal = Param.Signal;

                if (Signal != null)
                { 
                    // The clone is kept apart from the live Signal, which the edit handlers and
                    // the color click change while the dialog is open.
                    BackupSignal = Signal.Clone(null);
                    
                }

                // The hardware channel is saved before any edit, so Cancel can reload this exact
                // state.
                xmlElement = new XmlDocument().CreateElement("Channel");
                Param.m_HardChannel.Save(xmlElement);
            }

            m_MainController = _MainController;
            m_HardWareCtrl = _HardWareCtrl;
            m_SignalSourceHelper = _Helper;

            // Param is dereferenced here without a null check, so dataContext must be a
            // SignalSourceParam; type 19 takes a different pair of text ids for the start and end
            // frequency labels.
            this.tbStartFreq.Text = Param.WareType == 19 ? MultiLanguage.GetText(7654) : MultiLanguage.GetText(7608);
            this.tbEndFreq.Text = Param.WareType == 19 ? MultiLanguage.GetText(7653) : MultiLanguage.GetText(7609);
            // Fills the numeric boxes from the param, which also attaches their change handlers
            // for the first time.
            this.InitSignalSourceParam();
			
        }
        /// <summary>
        /// 通道类型响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var Param = this.DataContext as SignalSourceParam;
            if (Param != null)
            {
                // Visibility and the preview image are updated first, and then the boxes are
                // reloaded for the selected type.
                this.ChangeChannelType(Param);

            }
            this.InitSignalSourceParam();
        }

        private void ChangeChannelType(SignalSourceParam chn)
        {
            // Every optional panel is collapsed first and only the ones for the current type are
            // shown again, so no panel from the type chosen before stays visible.
            this.spBreadth.Visibility = System.Windows.Visibility.Collapsed;
            this.spPhasic.Visibility = System.Windows.Visibility.Collapsed;
            this.spHoldSpace.Visibility = System.Windows.Visibility.Collapsed;
            this.spPeriod.Visibility = System.Windows.Visibility.Collapsed;
            this.spFreq.Visibility = System.Windows.Visibility.Collapsed;
            this.spStartFreq.Visibility = System.Windows.Visibility.Collapsed;
            this.spEndFreq.Visibility = System.Windows.Visibility.Collapsed;
            this.spSweptType.Visibility = System.Windows.Visibility.Collapsed;
            this.spSweptRate.Visibility = System.Windows.Visibility.Collapsed;
            this.spOutPutSignal.Visibility = System.Windows.Visibility.Collapsed;
            feedbackGrid.Visibility = Visibility.Collapsed;
            spUpTime.Visibility = System.Windows.Visibility.Collapsed;
            spDownTime.Visibility = System.Windows.Visibility.Collapsed;
            this.gridCustom.Visibility = System.Windows.Visibility.Collapsed;
            this.spCustomChn.Visibility = Visibility.Collapsed;
            // gridCommon is shown by default; only type 24 hides it in favour of the custom
            // channel grid.
            this.gridCommon.Visibility = Visibility.Visible;

            int chnType = chn.WareType;
            switch (chnType)
            {
                // Types 0 and 11 show the same three panels, but only type 0 adds the feedback
                // grid, and only while the static m_bSupportFeadBack flag is set.
                case 0:
                    this.spBreadth.Visibility = this.spPhasic.Visibility = this.spFreq.Visibility = System.Windows.Visibility.Visible;
                    if (SignalSourceHelper.m_bSupportFeadBack)
                    {
                        feedbackGrid.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
                case 11:
                    this.spBreadth.Visibility = this.spPhasic.Visibility = this.spFreq.Visibility = System.Windows.Visibility.Visible;
                    break;
                // These four types only need the breadth panel.
                case 1:
                case 10:
                case 22:
                case 23:
                    this.spBreadth.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 2:
                    this.spBreadth.Visibility = this.spPeriod.Visibility = System.Windows.Visibility.Visible;
                    break;
                // Example: WareType 3 shows breadth, start and end frequency, sweep type and sweep
                // rate, and also shows feedback when it is supported.
                case 3:
                    this.spBreadth.Visibility = this.spStartFreq.Visibility = this.spEndFreq.Visibility = this.spSweptType.Visibility = this.spSweptRate.Visibility = System.Windows.Visibility.Visible;
                    if (SignalSourceHelper.m_bSupportFeadBack)
                    {
                        feedbackGrid.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
                case 4:
                case 8:
                case 9:
                    this.spBreadth.Visibility = this.spPeriod.Visibility = this.spHoldSpace.Visibility = System.Windows.Visibility.Visible;
                    break;
                // Type 6 shows only the output signal panel; breadth stays collapsed.
                case 6:
                    this.spOutPutSignal.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 7:
                    this.spBreadth.Visibility = this.spPeriod.Visibility = this.spFreq.Visibility = System.Windows.Visibility.Visible;
                    break;
                // Type 19 shows a start/end frequency range without sweep controls; SetChannel
                // also gives it different labels for that range.
                case 19:
                    this.spBreadth.Visibility = this.spStartFreq.Visibility = this.spEndFreq.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 21:
                    this.spBreadth.Visibility = this.spPeriod.Visibility = this.spUpTime.Visibility = this.spDownTime.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 24:
                    gridCommon.Visibility = Visibility.Collapsed;
                    spCustomChn.Visibility = Visibility.Visible;
                    gridCustom.Visibility = Visibility.Visible;
                    break;
                // Any type not listed, for example 5, leaves every optional panel collapsed while
                // gridCommon stays visible.
                default:
                        break;
            }
                 
            // The preview comes from the helper stored by SetChannel, so this path needs
            // SetChannel to have run.
            this.GetImage(chn);
          

        }

        private void GetImage(SignalSourceParam chn)
        {
            ImageSource img = m_SignalSourceHelper.GetImage(chn);
            this.ImGrid.Source = img;
        }

        /// <summary>
        /// The window can be dragged only from a 20-pixel band at the top across its full width: a
        /// click at y=15 moves it, and one at y=30 is ignored.
        /// </summary>
        private void EditSignalSourceWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Rect titleArea = new Rect(0, 0, this.Width, 20);
            if (!titleArea.Contains(e.GetPosition(this)))
                return;
            this.DragMove();
        }
        /// <summary>
        /// Every edit has already been written into the param by the change handlers, so closing is
        /// all OK needs to do to keep them.
        /// </summary>
        private void btnOKButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void SetParam()
        {
            
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The restore runs before Close, while DataContext and the saved snapshots are still
            // reachable.
            this.CancleHard(this.m_HardChannel);
            this.Close();
        }
        /// <summary>
        /// Restores the signal fields from BackupSignal and the hardware channel from xmlElement;
        /// it returns without doing anything when hard is null or DataContext is not a
        /// SignalSourceParam.
        /// </summary>
        private void CancleHard(Channel.HardChannel hard)
        {
            if (hard != null)
            {
                var Param = this.DataContext as SignalSourceParam;
                if (Param == null)
                {
                    return;
                }
                if (BackupSignal != null)
                {
                    Param.ChannelName = BackupSignal.GetName();
                    Param.SignalDetail = BackupSignal.GetSignalDetail();
                    // The color is stored as a packed ARGB int; System.Drawing.Color unpacks it,
                    // and its A, R, G and B values are used to build the WPF color for the param.
                    int nColor = BackupSignal.GetColor();
                    var Color = System.Drawing.Color.FromArgb(nColor);
                    Param.Color = System.Windows.Media.Color.FromArgb(Color.A, Color.R, Color.G, Color.B);
                    // The restored values are also pushed into the live Signal, so the signal
                    // object matches the param again.
                    if (Param.Signal != null)
                    {
                        Param.Signal.ChangeSignalName(Param.ChannelName);
                        Param.Signal.SetSignalDetail(Param.SignalDetail);
                        Param.Signal.SetColor(nColor);
                    }
                }
                // Sampling is stopped before the channel is reloaded and the hardware is
                // reconfigured, and it is restarted only after both are done.
                m_MainController.StopSample(false);
                //此处还原真正装置的通道类型
                hard.Load(xmlElement, true);
                m_HardWareCtrl.ChangeChannelInfo(hard);
                Param.m_HardChannel = hard;
                //此处恢复最近一次扫描
                m_MainController.ScopSample();
            }
        }

        /// <summary>
        /// 测量单位颜色响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender's DataContext supplies the param; ElriTix.GetColor receives the current
            // color, and its result replaces it.
            var tbitem = sender as TextBlock;
            var Param=tbitem.DataContext as SignalSourceParam;
            Param.Color = ElriTix.GetColor(Param.Color);
            //把颜色值给通道 
            if (Param.Signal != null)
            { 
                // The signal stores colors as ints, so the WPF color is packed to ARGB first,
                // matching the format that CancleHard unpacks.
                Param.Signal.SetColor(WpfExtFun.ToArgb(Param.Color));
            }
        }

        /// <summary>
        /// Index 7 makes the combo editable so a value can be typed in, and any other index makes
        /// it read-only; -1 (no selection) leaves the editable state as it was.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var temBox = sender as ComboBox;
            if (temBox == null)
            {
                return;
            }
            if (temBox.SelectedIndex != -1)
            {
                //手动输入
                if (temBox.SelectedIndex == 7)
                {
                    temBox.IsEditable = true;
                }
                else
                {
                    temBox.IsEditable = false;
                }
            }
        }

        /// <summary>
        /// A new sweep way changes the preview image and may change how SweptRate is shown, so the
        /// image and the boxes are both refreshed.
        /// </summary>
        private void cmbSwptWay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SignalSourceParam chn = this.DataContext as SignalSourceParam;

            if (chn == null)
            {
                return;
            }

            GetImage(chn);
            InitSignalSourceParam();
        }

        /// <summary>
        /// 只允许输入大于零的数值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Key filtering is handled by the shared helper; per the comment above, only values
            // greater than zero may be entered.
            WpfExtFun.FloatGreaterZeroNumKeys_PreviewKeyDown(sender, e);
        }

        /// <summary>
        /// Returns null when DataContext is not a SignalSourceParam; every ValueChanged handler
        /// then returns without changing anything.
        /// </summary>
        private SignalSourceParam GetCurrentParam()
        {
            return this.DataContext as SignalSourceParam;
        }

        /// <summary>
        /// 根据通道参数初始化界面
        /// </summary>
        private void InitSignalSourceParam()
        {


            // Used after a type change, a sweep change and each box edit, so the boxes always show
            // the param's current values.
            var chn = this.GetCurrentParam();
            if (chn == null)
            {
                return;
            }
            // Handlers are detached so that assigning Value below does not run them, which would
            // write the value back into chn and call this method again.
            RemoveEvent();

            nbFrequency.Value = (double)SignalSourceParam.ToDoubleByPropertyName("Frequency", chn.Frequency);//频率
            nbPeriod.Value = (double)SignalSourceParam.ToDoubleByPropertyName("Period", chn.Period);//周期
            nbBreadth.Value = chn.Breadth;//脉宽
            nbPhasic.Value = chn.Phasic;//相位
            // SweptRate is converted only when the sweep type is LINE; any other sweep type shows
            // the stored value as is.
            double SweptRate = chn.SweptRate;//t扫描速率
            if (chn.StrSweptType == SignalSourceParam.LINE)
            {
                SweptRate = SignalSourceParam.ToDoubleByPropertyName("SweptRate", chn.SweptRate);
            }
            nbSweptRate.Value = SweptRate;
            nbHoldSpace.Value = (double)SignalSourceParam.ToDoubleByPropertyName("HoldSpace", chn.HoldSpace);//间隔
            // StartFrequency and EndFrequency are cast to float before conversion, as the
            // converter is called with floats for every other field too.
            nbStartFrequency.Value = (double)SignalSourceParam.ToDoubleByPropertyName("StartFrequency", (float)chn.StartFrequency);
            nbEndFrequency.Value = (double)SignalSourceParam.ToDoubleByPropertyName("EndFrequency", (float)chn.EndFrequency);
            nbUpTime.Value = (double)SignalSourceParam.ToDoubleByPropertyName("UpTime", chn.UpTime); //上升时间
            nbDownTime.Value = (double)SignalSourceParam.ToDoubleByPropertyName("DownTime", chn.DownTime); //下降时间
            // Reattaches exactly the handlers removed above, so each box ends up with one
            // subscription.
            AddEvent();

        }
        
        /// <summary>
        /// 去应用参数的事件
        /// </summary>
        private void RemoveEvent()
        {
            // Must list the same ten handlers as AddEvent; removing a handler that is not attached
            // has no effect, so this is harmless on the first call.
            nbStartFrequency.ValueChanged -= nbStartFrequency_ValueChanged;
            nbEndFrequency.ValueChanged -= nbEndFrequency_ValueChanged;
            nbUpTime.ValueChanged -= nbUpTime_ValueChanged;
            nbDownTime.ValueChanged -= nbDownTime_ValueChanged;
            nbBreadth.ValueChanged -= nbBreadth_ValueChanged;
            nbPhasic.ValueChanged -= nbPhasic_ValueChanged;
            nbHoldSpace.ValueChanged -= nbHoldSpace_ValueChanged;
            nbPeriod.ValueChanged -= nbPeriod_ValueChanged;
            nbSweptRate.ValueChanged -= nbSweptRate_ValueChanged;
            nbFrequency.ValueChanged -= nbFrequency_ValueChanged;
        }
        
        /// <summary>
        /// 加入参数变更的事件
        /// </summary>
        private void AddEvent()
        {
            // Calling this without a matching RemoveEvent would attach each handler twice, and
            // each edit would then be applied twice.
            nbUpTime.ValueChanged += nbUpTime_ValueChanged;
            nbBreadth.ValueChanged += nbBreadth_ValueChanged;
            nbPhasic.ValueChanged += nbPhasic_ValueChanged;
            nbPeriod.ValueChanged += nbPeriod_ValueChanged;
            nbSweptRate.ValueChanged += nbSweptRate_ValueChanged;
            nbDownTime.ValueChanged += nbDownTime_ValueChanged;
            nbFrequency.ValueChanged += nbFrequency_ValueChanged;
            nbStartFrequency.ValueChanged += nbStartFrequency_ValueChanged;
            nbEndFrequency.ValueChanged += nbEndFrequency_ValueChanged;
            nbHoldSpace.ValueChanged += nbHoldSpace_ValueChanged;
        }

        #region 相应参数设置部分

        /// <summary>
        /// 下降时间变化的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbDownTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Each box handler follows the same pattern: the double value is cast to float and
            // stored in the param, and then every box is reloaded from the param.
            var Param = this.GetCurrentParam();

            if (Param != null)
            {
                Param.DownTime =(float) nbDownTime.Value;
            }
            else
            {
                return;
            }
            // The reload shows the value as the param now converts it, which may differ from what
            // was typed.
            InitSignalSourceParam();
        }

        /// <summary>
        /// 上升时间变化的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbUpTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            var Param = this.GetCurrentParam();

            if (Param != null)
            {
                Param.UpTime =(float)nbUpTime.Value;
            }
            else
            {
                return;
            }
            InitSignalSourceParam();
        }

        /// <summary>
        /// 脉宽变化的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbBreadth_ValueChanged(object sender, RoutedEventArgs e)
        {
            var Param = this.GetCurrentParam();

            if (Param != null)
            {
                // Breadth is shown unconverted in InitSignalSourceParam, so the stored value and
                // the displayed value match one to one.
                Param.Breadth = (float)nbBreadth.Value;
            }
            else
            {
                return;
            }
            InitSignalSourceParam();
        }

        /// <summary>
        /// 相位变化的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbPhasic_ValueChanged(object sender, RoutedEventArgs e)
        {
            var Param = this.GetCurrentParam();

            if (Param != null)
            {
                Param.Phasic = (float)nbPhasic.Value;
            }
            else
            {
                return;
            }
            InitSignalSourceParam();
        }
        /// <summary>
        /// 间隔变化的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbHoldSpace_ValueChanged(object sender, RoutedEventArgs e)
        {
            var Param = this.GetCurrentParam();

            if (Param != null)
            {
                // Skipped entirely when DataContext is not a SignalSourceParam.
                Param.HoldSpace = (float)nbHoldSpace.Value;
            }
            else
            {
                
                return;
            }
            InitSignalSourceParam();
        }

        /// <summary>
        /// 周期改变的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbPeriod_ValueChanged(object sender, RoutedEventArgs e)
        {
            var Param = this.GetCurrentParam();

            if (Param != null)
            {
                Param.Period = (float)nbPeriod.Value;
            }
            else
            {
            
                return;
            }
            InitSignalSourceParam();
        }

        /// <summary>
        /// 频率变化的响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbFrequency_ValueChanged(object sender, RoutedEventArgs e)
        {
            var Param = this.GetCurrentParam();


            if (Param != null)
            {
                // This value is shown again through the Frequency conversion when the boxes
                // reload.
                Param.Frequency = (float)nbFrequency.Value;
                
            }
            else
            {
                return;
            }
            this.InitSignalSourceParam();

        }
        /// <summary>
        /// 起始频率改变的响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbStartFrequency_ValueChanged(object sender, RoutedEventArgs e)
        {
            var Param = this.GetCurrentParam();
            if (Param != null)
            {
                // Unlike the other handlers, the start frequency goes through a string and
                // ExtFun.ToFloat instead of a direct cast.
                Param.StartFrequency = ExtFun.ToFloat(nbStartFrequency.Value.ToString());
            }
            else
            {
                return;
            }
            this.InitSignalSourceParam();

        }
        /// <summary>
        /// 截頻頻率變化的響應事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbEndFrequency_ValueChanged(object sender, RoutedEventArgs e)
        {
            var Param = this.GetCurrentParam();
            if (Param != null)
            {
                // Paired with StartFrequency; types 3 and 19 show both boxes together.
                Param.EndFrequency = (float)nbEndFrequency.Value;
            }
            else
            {
                return;
            }
            this.InitSignalSourceParam();

        }

        /// <summary>
        /// 掃描速率的響應事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbSweptRate_ValueChanged(object sender, RoutedEventArgs e)
        {
            var Param = this.GetCurrentParam();

            if (Param != null)
            {
                // The box value is stored as it is, while the reload converts it for display only
                // when the sweep type is LINE.
                Param.SweptRate = (float)nbSweptRate.Value;
            }
            else
            {
                return;
            }
            this.InitSignalSourceParam();
        }

        #endregion

        /// <summary>
        /// The fields are read from the param's CustomSignal rather than from the combo's selected
        /// item; nothing is changed when either is null.
        /// </summary>
        private void cmbChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var Param = this.DataContext as SignalSourceParam;
            if (Param == null || Param.CustomSignal == null)
            {
                return;
            }
            var chn = Param.CustomSignal;
            this.tbMeasureType.Text = chn.MeasureType;
            this.tbMeasure.Text = chn.Meterage;
            this.tbFactUnit.Text = chn.FactUnit;
            this.tbRange.Text = chn.FullRand;
            this.txtRangeUnit.Text = chn.RandUnit;
            this.tbTransFactor.Text = chn.TransFactor.ToString();
            this.tbTransFactorUnit.Text = chn.TransFactorUnit;
            this.tbSampleFreq.Text = chn.SampleFreq;
            // The X and Y axis labels both take the channel's FactUnit.
            this.tbXUnit.Text = this.tbYUnit.Text = chn.FactUnit;
        }

        private void txtA_LostFocus(object sender, RoutedEventArgs e)
        {
            float fValue = 0;
            bool isValidValue = false;
            SignalSourceParam Param = null;
            // GetWPFChannel reads the sender's text into fValue, reports in isValidValue whether
            // it parsed, and returns the param or null.
            Param=SignalSourceParam.GetWPFChannel(sender, out fValue, out isValidValue);
            if (Param == null)
            {
                return;
            }
            
            if (isValidValue)
            {
                Param.A = fValue;
            }
            else
            {
                // Invalid input reassigns the current A, so the stored value does not change.
                Param.A = Param.A;
            }
           
        }

        private void txtB_LostFocus(object sender, RoutedEventArgs e)
        {
            float fValue = 0;
            bool isValidValue = false;
            SignalSourceParam Param = null;
            Param = SignalSourceParam.GetWPFChannel(sender, out fValue, out isValidValue);
            if (Param == null)
            {
                return;
            }

            if (isValidValue)
            {
                Param.B = fValue;
            }
            else
            {
                // As with A, B keeps its old value when the typed text is not valid.
                Param.B = Param.B;
            }
        }

        /// <summary>
        /// Enter applies the value at once through the LostFocus handler; null args are acceptable
        /// because that handler uses only sender, and every other key is ignored.
        /// </summary>
        private void txtA_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            txtA_LostFocus(sender, null);

        }

        /// <summary>
        /// Same Enter shortcut as txtA_KeyDown, for the B value.
        /// </summary>
        private void txtB_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;
            txtB_LostFocus(sender, null);
        }
	}
}
