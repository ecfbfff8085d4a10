/*
 * Edits one measurement channel's settings in a WPF panel and shows live statistics for that
 * channel. SetChannel stores the channel and saves its hardware settings to XML. It also clones
 * the signal, wires signal events and fills the panel through InitSensor and InitParam. Most edits
 * stop sampling, write one parameter ID through the hardware controller, rebuild the panel with
 * InitParam and restart sampling. InitParam detaches the edit handlers before filling the controls
 * and reattaches them afterwards, so filling the controls does not write anything. Cancel restores
 * the saved state, and RefreshChat computes average, extreme and virtual values from recent
 * samples.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ObdeVio;
using FenbeVel;
using System.Xml;
using System.Xml.Linq;
using Channel;
using System.Windows.Threading;
using System.Drawing.Imaging;
using Algorithm;
using Common;

namespace ParamSetup
{
    /// <summary>
    /// EditChannalView.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class EditChannalView : UserControl,IChat, INotifyPropertyChanged
    {
        float[] calBuffer = new float[1000];
        /// <summary>
        /// Host window of this view. DelChatEvent removes the view from its gridRoot,
        /// CloseEditChannalWindow closes it, Move writes its title and it owns the TEDS message
        /// box.
        /// </summary>
        public EditChannalWindow EditChannalWindow;
        const string rightStr = "√";
        const string wrongStr = "×";

        /// <summary>
        /// Hardware side of the channel being shown, replaced on every SetChannel; most parameter
        /// reads and writes in this class go through it.
        /// </summary>
        private Channel.HardChannel hardChannel;
        /// <summary>
        /// Clone of the signal taken in SetChannel before any edit; CancelHard restores the name,
        /// description and colour from it.
        /// </summary>
        private Signal BackupSignal;

        #region 常用下拉列表
        //传感器类型
        List<string> lstSensorType = new List<string>();
        //传感器列表
        List<SensorEntity> Sensors = new List<SensorEntity>();
        #endregion

        #region 属性

        /// <summary>
        /// Backing field for channel.
        /// </summary>
        private WPFChannel _channel;
        /// <summary>
        /// 当前显示通道
        /// </summary>
        public WPFChannel channel
        {
            get
            {
                return _channel;
            }
            // PropertyChanged is raised even when the same channel is assigned again, so XAML
            // bindings on channel refresh on every SetChannel.
            set
            {
                if (_channel != value)
                {
                    _channel = value;
                }
                this.OnPropertyChanged("channel");
            }
        }
        #endregion

        /// <summary>
        /// Items source of the serial-number combo. ReInitSensor and cbSensorModel_SelectionChanged
        /// always put a placeholder entity first, with only SerialNumber set, followed by the
        /// sensors of the chosen model.
        /// </summary>
        private ObservableCollection<SensorEntity> m_SerialSensors;
        /// <summary>
        /// Snapshot of hardChannel written by hardChannel.Save in SetChannel; CancelHard loads it
        /// back to undo parameter edits.
        /// </summary>
        private XmlElement xmlElement;
        /// <summary>
        /// Key of the current hardware channel, rebuilt in SetChannel; it is the target of nearly
        /// every ModifyParam call here.
        /// </summary>
        private Channel_Key m_ChannelInfo;
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;
        /// <summary>
        /// 是否修改参数
        /// </summary>
        public bool IsModifyParam
        {
            // initCount counts InitParam runs since the channel was set, and SetChannel's own
            // InitParam brings it to 1. Opening a channel gives 1 and false; one unit change
            // rebuilds the panel, giving 2 and true.
            get
            {
                return (initCount != 1);
            }
        }

        /// <summary>
        /// Invoked by ChangeChannels with the channels the hardware controller reported as affected
        /// by an edit.
        /// </summary>
        public Action<List<HardChannel>> RefreshChannels;//刷新多个通道

        /// <summary>
        /// Invoked when the sample-frequency check asks for every channel to be refreshed.
        /// </summary>
        public Action RefreshAllChannels;//刷新所有通道

        /// <summary>
        /// Optional helper whose InitUI is called after a sample-frequency change when it is set.
        /// </summary>
        public ParamCommonControl.AnalogSetupHelper m_AnalogSetupHelper;

        /// <summary>
        /// Used after the measure window closes to build a fresh WPFChannel for hardChannel; a null
        /// result falls back to a lookup in the online channel manager.
        /// </summary>
        public Func<HardChannel, WPFChannel> ReLoad;//重新换板卡更新通道

        /// <summary>
        /// Number of InitParam runs; the navigation buttons reset it to 0 before SetChannel so the
        /// new channel starts again at 1.
        /// </summary>
        private int initCount=0;

        private ListCollectionView listCollectionView;
        /// <summary>
        /// 通道列表视图
        /// </summary>
        public ListCollectionView ListCollectionView
        {
            get
            {
                return listCollectionView;
            }
            // A null view is ignored and the previous one is kept. This setter only disables
            // buttons and never enables them: position 0 disables Left, the last position disables
            // Right and a single item disables both. With Count 1 and position 0, the first branch
            // disables Left and the Count check then also disables Right.
            set
            {
                if (value == null)
                {
                    return;
                }
                listCollectionView = value;
                if (listCollectionView.CurrentPosition == 0)
                {
                    btnLeft.IsEnabled = false;
                }
                else if (listCollectionView.CurrentPosition == listCollectionView.Count - 1)
                {
                    btnRight.IsEnabled = false;
                }
                if (listCollectionView.Count == 1)
                {
                    btnLeft.IsEnabled = false;
                    btnRight.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// These four panels are created once and reused for every channel; ChangeVisibleAndEnable
        /// places at most one of them in m_ViewPanel.
        /// </summary>
        private VibStrainWayView m_VibStrainWayView;
        private StrainWayView m_StrainWayView;
        private DemarcateView m_DemarcateView;
        private DemarcateQuotietyView m_DemQuView;

        /// <summary>
        /// InitializeComponent must run first because ValidateBinding and the serial combo use XAML
        /// controls. DataContext is set to this so the XAML binds to the channel property. The
        /// serial combo is bound to the observable collection once, so later Clear and Add calls
        /// update it without resetting ItemsSource.
        /// </summary>
        public EditChannalView()
        {
            InitializeComponent();
            CreateView();
            this.DataContext = this;
            this.Loaded += new RoutedEventHandler(EditChannalView_Loaded);
            ValidateBinding();
            m_SerialSensors = new ObservableCollection<SensorEntity>();
            this.cbSensorSerialNo.ItemsSource = m_SerialSensors;
        }

        /// <summary>
        /// All four swappable panels get the same fixed width of 350.
        /// </summary>
        private void CreateView()
        {
           m_VibStrainWayView = new VibStrainWayView() { Width = 350 };
            m_StrainWayView = new StrainWayView() { Width = 350 };
            m_DemarcateView = new DemarcateView() { Width = 350 };
            m_DemQuView = new DemarcateQuotietyView() { Width = 350 };
        }

        #region 变更参数
        /// <summary>
        /// Stops sampling, writes strvalue under ShowParamID (sending it to the hardware when
        /// bSetHard is true), rebuilds the panel and restarts sampling. The strain-field handlers
        /// call this with the parameter ID stored in the TextBox Tag.
        /// </summary>
        private void ModifyParam(int ShowParamID,string strvalue, int nSelectIndex = 0, bool bSetHard = true)
        {
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, ShowParamID, strvalue, bSetHard, true);
            InitParam();
            m_MainController.ScopSample();
        }
        #endregion

        #region 应变方式检查引线
        /// <summary>
        /// Runs a single lead-resistance test on the channel and packs the status and resistance
        /// into a key-value list. StrainLeadWindow then decides which channels can be tested. The
        /// modal result dialog opens only when canTest is true. Sampling is restarted on both
        /// paths.
        /// </summary>
        void strainWayView_MeasureClick(object sender, EventArgs e)
        {
            m_MainController.StopSample(false);
            int staus; float resistance;
            m_HardWareCtrl.SingleResistanceTest(channel.ChannelKey, out staus,out resistance);
            List<Channel_Key_Value> lstSelectChannelKeyValue = new List<Channel_Key_Value>()
                          {
                              new Channel_Key_Value(channel.m_HardChannel)
                              {
                                  m_fltValue=resistance,
                                  m_bStatus=staus
                              }
                          };
            List<Channel_Key_Value> lstTestChannel = new List<Channel_Key_Value>();
            List<WPFChannel> lstDisableChannel = new List<WPFChannel>();

            bool canTest = StrainLeadWindow.GetCanResistanceTestChannel(m_HardWareCtrl, new List<WPFChannel>() { channel }, lstSelectChannelKeyValue, ref lstTestChannel, ref lstDisableChannel);

            if (canTest)
            {
                StrainLeadWindow testResultWin = new StrainLeadWindow();
                // Edits made inside the dialog rebuild this panel through InitParam.
                testResultWin.RefreshChannel += RefreshChannelAfterChangeParams;
                testResultWin.SetParam(lstTestChannel, lstDisableChannel, m_HardWareCtrl, m_MainController);
                testResultWin.Owner = Window.GetWindow(this);
                testResultWin.ShowDialog();

                // After the dialog closes, the lead-resistance box is reloaded from parameter 30,
                // the same ID InitStrainParam stores in strain_lead.Tag.
                m_StrainWayView.strain_lead.Text = m_HardWareCtrl.GetParamValue(hardChannel, 30);
            }
            m_MainController.ScopSample();
        }

        private void RefreshChannelAfterChangeParams()
        {
            InitParam();
        }
        #endregion

        #region 绑定控件有效性

        /// <summary>
        /// Attaches the shared PreviewKeyDown filter from WpfExtFun to the factor box once, in the
        /// constructor. RemoveEvent does not detach it, so it stays in place for every channel
        /// shown.
        /// </summary>
        private void ValidateBinding()
        {
            //系数系数
            tbTransFactor.PreviewKeyDown += FenbeVel.WpfExtFun.FloatGreaterZeroNumKeys_PreviewKeyDown;
        }
        #endregion

        /// <summary>
        /// Maps a sensor file's coefficient type name to m_nUseCoiefType by comparing it with three
        /// localized texts, which give 0, 1 and 2. These are the codes InitParam reads as transfer
        /// factor, calibration coefficient and calibration. A name matching none of them yields 0.
        /// </summary>
        private byte GetCoiefTypeFromName(string strName)
        {
            byte nType = 0;
            if (strName == ObdeVio.MultiLanguage.GetText(7165))
            {
                nType = 0;
            }
            if (strName == ObdeVio.MultiLanguage.GetText(7166))
            {
                nType = 1;
            }
            if (strName == ObdeVio.MultiLanguage.GetText(7167))
            {
                nType = 2;
            }
            return nType;
        }

        /// <summary>
        /// A null or empty list does nothing. Otherwise the host refreshes the affected channels.
        /// If the channel shown here is among them, UnRegisterEvent is raised for it as well.
        /// </summary>
        private void ChangeChannels(List<Channel.HardChannel> lstHardChannels)
        {
            if (lstHardChannels==null||lstHardChannels.Count==0)
            {
                return;
            }
            if (RefreshChannels!=null)
            {
                RefreshChannels(lstHardChannels);
            }

            if (lstHardChannels.Contains(hardChannel))
            {
                RemovePropertyChangeEvent(channel);
            }
        }

        /// <summary>
        /// A new calibration result changes stored coefficients, so the whole panel is rebuilt.
        /// </summary>
        void demarcateView_ChangeCalibrationResult(object sender, DemarcateEventArgs e)
        {
            InitParam();
        }

        //ChannelName修改事件
        private void tbChannelName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the name the same way leaving the box does.
            if (e.Key != Key.Return)
            {
                return;
            }
            tbChannelName_LostFocus(sender, e);
        }

        /// <summary>
        /// Unchanged text writes nothing. Otherwise the signal is renamed and InitParam reloads the
        /// box from channel.ChannelName, so the box shows the stored name.
        /// </summary>
        private void tbChannelName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (channel.ChannelName == tbChannelName.Text)
            {
                return;
            }
            channel.ModifySignalName(tbChannelName.Text);
            InitParam();
        }

        /// <summary>
        /// Registers with the chat processor so RefreshChat gets called. m_ProcessChatEvent is set
        /// only in SetChannel, so SetChannel has to run before the control is loaded.
        /// </summary>
        void EditChannalView_Loaded(object sender, RoutedEventArgs e)
        {
            m_ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));
        }

        //设置当前显示通道
        public void SetChannel(WPFChannel Channel, IMainController maincontroller, IHardWareCtrl HardWareCtrl,IProcessChatEvent process)
        {
            // Order matters. The XML snapshot and signal clone are taken before any edit, so
            // Cancel returns to the state at this call. Navigation and the measure window call
            // this again, which takes a new snapshot.
            this.channel = Channel;
            hardChannel = Channel.m_HardChannel;
            // A throwaway XmlDocument exists only to create the element that holds the snapshot.
            XmlDocument document = new XmlDocument();//默认构造函数
            xmlElement = document.CreateElement("Channel");
            hardChannel.Save(xmlElement);
            BackupSignal = Channel.Signal.Clone(null);

            m_MainController = maincontroller;
            m_HardWareCtrl = HardWareCtrl;
            m_ProcessChatEvent = process;
            m_ChannelInfo = new Channel_Key(hardChannel);
            m_DemarcateView.SetParam(HardWareCtrl,m_MainController,m_ChannelInfo, Channel.Signal,hardChannel);
            m_DemQuView.SetParam(channel,HardWareCtrl,m_MainController,m_ChannelInfo);

            // Signal handlers are attached here, and RemoveSignalEvent detaches them before the
            // navigation buttons switch channels.
            AddSignalEvent();
            InitSensor();
            InitParam();
        }

        /// <summary>
        /// Does nothing when there is no channel or signal, which mirrors the guard in
        /// RemoveSignalEvent.
        /// </summary>
        private void AddSignalEvent()
        {
            if (channel == null || channel.Signal == null)
            {
                return;
            }
            channel.Signal.EventDelSignal += new EventHandler<SignalEventArgs>(Signal_EventDelSignal);
            channel.Signal.EventStatusChanged += new EventHandler<SignalEventArgs>(Signal_EventStatusChanged);
        }

        /// <summary>
        /// When the signal is switched off, the view closes through the OK path, keeping the
        /// parameters already written.
        /// </summary>
        void Signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            if (channel == null || channel.Signal == null)
            {
                return;
            }
            if (!channel.Signal.IsSignalStatusON())
            {
                btnOKButton_Click(null, null);
            }
        }

        /// <summary>
        /// Removal with new delegate instances works because delegate equality compares target and
        /// method, so these match the handlers added in AddSignalEvent.
        /// </summary>
        private void RemoveSignalEvent()
        {
            if (channel == null || channel.Signal == null)
            {
                return;
            }
            channel.Signal.EventDelSignal -= new EventHandler<SignalEventArgs>(Signal_EventDelSignal);
            channel.Signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(Signal_EventStatusChanged);
        }

        /// <summary>
        /// A deleted signal closes the view through the same path as OK.
        /// </summary>
        void Signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            btnOKButton_Click(null, null);
        }

        void demQuView_CalResultChanged()
        {
            InitParam();
        }

        /// <summary>
        /// Rebuilds every control from the channel. The counter is raised first. Handlers are
        /// detached and channel values refreshed before the controls are filled. Visibility is
        /// decided, the dynamic parameter grid is rebuilt and the handlers are reattached last.
        /// Every edit path ends here, so the panel always shows what the controller actually
        /// stored.
        /// </summary>
        private void InitParam()
        {
            initCount++;

            RemoveEvent();
            channel.RefreshParam(null);
            this.tbChannelName.Text = channel.ChannelName;
            this.tblDescribe.Text = channel.SignalDetail;
            //量纲combobox
            cbMeterage.Items.Clear();
            // The meterage list comes from the channel, and the shown text is the name registered
            // for m_nMeterageType.
            cbMeterage.Items.AddRange(this.channel.MeterageList);
            cbMeterage.Text = Channel.IniCfgQuery.GetMeasureMeterageName(this.channel.m_HardChannel.m_nMeterageType);
            //单位combobox 
            cbUnit.Items.Clear();
            // The offered units depend on the meterage type; the shown text is the channel's
            // actual unit.
            cbUnit.Items.AddRange(Channel.IniCfgQuery.GetUnitByMeterage(hardChannel.m_nMeterageType));
            string strselectunit = channel.m_HardChannel.GetFactUnit();
            this.cbUnit.Text = strselectunit;

            comBoSampleRate.Items.Clear();
            comBoSampleRate.Items.AddRange(this.channel.SampleRateList);
            // SelectedItem stays empty when the stored rate is not in the list.
            comBoSampleRate.SelectedItem = this.channel.SampleRate;

            comBoSampleFreq.Items.Clear();
            comBoSampleFreq.Items.AddRange(this.channel.SampleFreqList);
            comBoSampleFreq.SelectedItem = this.channel.SampleFreq;

            txtEID.Text = channel.EID;
            txtSetupParts.Text = channel.SetupParts;
            txtSort.Text = channel.Sort;
            //初始化四种公式参数
            this.rbTransFactor.IsChecked = channel.m_HardChannel.m_nUseCoiefType == 0;
            // The factor box shows the stored factor; its unit text is chosen just below.
            this.tbTransFactor.Text = this.channel.m_HardChannel.m_fltTransFactor.ToString();
            // Measure type 4 with meterage 7 shows the range unit followed by a localized suffix;
            // every other channel shows its electrical unit.
            if (channel.m_HardChannel.MeasureType == 4 && channel.m_HardChannel.m_nMeterageType == 7)
            {
                this.tbTransFactorUnit.Text = channel.m_HardChannel.GetRangeUnit() + ObdeVio.MultiLanguage.GetText(686);
            }
            else
            {
                this.tbTransFactorUnit.Text = channel.m_HardChannel.GetElecUnit();
            }
            // The three radio buttons mirror m_nUseCoiefType: 0 is transfer factor, 1 is
            // calibration coefficient and 2 is calibration.
            rbCalibrate.IsChecked = (hardChannel.m_nUseCoiefType == 2);
            tbCalibrateResult.Text = hardChannel.m_CalibrateParam.GetDetail();
            rbCalibrateQuotiety.IsChecked = (hardChannel.m_nUseCoiefType == 1);
            tbCalibrateCoiefResult.Text = CalibrateCoief.GetDetail(hardChannel.m_CalirateCoief.m_dbKCoief, hardChannel.m_CalirateCoief.m_dbBCoief);
            this.m_DemQuView.Init();
            //特殊系数
            bool isMoment = IsStrainmeterMoment(channel.m_HardChannel);
            // The header and the expression are filled only for moment channels; others get empty
            // strings, so text left from a previously shown channel is cleared.
            string headerSpecial = "";
            if (isMoment)
            {
                headerSpecial = ObdeVio.MultiLanguage.GetText(7364);
            }
            tbSpecialCoief.Text = headerSpecial;
            string strSpecial = "";
            if (isMoment)
            {
                strSpecial = GetStrainmeterMomentExperission();
            }
            tbSpecialCoiefResult.Text = strSpecial;
            //初始化(参数配置)应变参数
            InitStrainParam();

            // Must run before InitCommonSetup, because it decides which panels and buttons belong
            // to this channel type.
            ChangeVisibleAndEnable();
            // The dynamic parameter grid depends on the instrument type, interface type and
            // measure type of the channel.
            InitCommonSetup(m_HardWareCtrl.GetShowParamList(channel.m_HardChannel.m_nInstrumentType, channel.m_HardChannel.m_nInterfaceType, channel.m_HardChannel.MeasureType));
            // Reattached last, so none of the assignments above run edit handlers.
            AddEvent();
        }

        /// <summary>
        /// Builds the displayed moment formula from the factor in parameter 132 and the calibration
        /// coefficients. A missing calibration, an empty factor or a factor of 0 gives "y=0". A
        /// factor of 1 gives the coefficient text unchanged, and -1 negates it. Other factors
        /// multiply it when the text is a plain number and prefix it otherwise. A factor of 2 with
        /// text "1.5" gives "y=3".
        /// </summary>
        private string GetStrainmeterMomentExperission()
        {
            string strResult;
            string strFactor = m_HardWareCtrl.GetParamValue(hardChannel, 132);
            var cailCoef = hardChannel.m_CalibrateParam;
            if (cailCoef != null)
            {
                // Element 1 goes in the first slot and element 0 in the second, the same slots
                // that receive m_dbKCoief and m_dbBCoief in InitParam.
                var quotiety = Channel.CalibrateCoief.GetDetail(cailCoef.m_fltCalCoef[1], cailCoef.m_fltCalCoef[0]);
                if (string.IsNullOrEmpty(strFactor))
                {
                    strResult = "y=0";
                }
                else
                {
                    float factor = ObdeVio.ExtFun.ToFloat(strFactor);
                    if (factor == 0)
                    {
                        strResult = "y=0";
                    }
                    else if (factor == 1)
                    {
                        strResult = "y=" + quotiety;
                    }
                    else if (factor == -1)
                    {
                        // A plain number takes a bare minus sign; any other text is wrapped in
                        // parentheses so the sign covers the whole expression.
                        if (IsFloatValue(quotiety))
                        {
                            strResult = "y=-" + quotiety;
                        }
                        else
                        {
                            strResult = "y=-(" + quotiety + ")";
                        }
                    }
                    else
                    {
                        // When the text parses as a float, the product itself is shown; otherwise
                        // the factor is written in front of the parenthesised text.
                        if (IsFloatValue(quotiety))
                        {
                            strResult = "y=" + (factor * ObdeVio.ExtFun.ToFloat(quotiety));
                        }
                        else
                        {
                            strResult = "y=" + factor.ToString() + "(" + quotiety + ")";
                        }

                    }
                }
            }
            else
            {
                strResult = "y=0";
            }
            return strResult;
        }

        /// <summary>
        /// True only for a non-empty string that float.TryParse accepts; it decides whether a
        /// coefficient text can be multiplied or must be parenthesised.
        /// </summary>
        private static bool IsFloatValue(string str)
        {
            float f;
            if (!string.IsNullOrEmpty(str) && float.TryParse(str, out f))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Measure type 2 with meterage 38 counts as a moment channel. That enables the special
        /// coefficient area and the row for parameter 132.
        /// </summary>
        private static bool IsStrainmeterMoment(Channel.HardChannel channel)
        {
            bool isMoment = (channel.MeasureType == 2
                             && channel.m_nMeterageType == 38);
            return isMoment;
        }

        /// <summary>
        /// Must stay in step with RemoveEvent. InitParam calls both on every rebuild, so a handler
        /// added here without a matching removal would be subscribed again on each rebuild.
        /// </summary>
        private void AddEvent()
        {
            this.cbMeterage.SelectionChanged += new SelectionChangedEventHandler(cbMeterage_SelectionChanged);
            this.cbUnit.SelectionChanged += new SelectionChangedEventHandler(cbUnit_SelectionChanged);

            // Checked rather than Click is used, so a handler fires only when its button becomes
            // checked, not when a checked button is clicked again.
            this.rbTransFactor.Checked += new RoutedEventHandler(rbTransFactor_Click);
            this.rbCalibrate.Checked += new RoutedEventHandler(rbCalibrate_Click);
            this.rbCalibrateQuotiety.Checked += new RoutedEventHandler(rbCalibrateQuotiety_Checked);

            this.tbChannelName.KeyDown += new KeyEventHandler(tbChannelName_KeyDown);
            this.tbChannelName.LostFocus += new RoutedEventHandler(tbChannelName_LostFocus);
            this.tblDescribe.KeyDown += new KeyEventHandler(tblDescribe_KeyDown);
            this.tblDescribe.LostFocus += new RoutedEventHandler(tblDescribe_LostFocus);
            this.cbUnit.LostFocus += new RoutedEventHandler(cbUnit_LostFocus);
            this.tbTransFactor.LostFocus += new RoutedEventHandler(tbTransFactor_LostFocus);

            this.cbUnit.PreviewKeyDown += new KeyEventHandler(FenbeVel.WpfExtFun.cmbUnit_PreviewKeyDown);
            this.btnReset.Click += new RoutedEventHandler(btnReset_Click);
            this.comBoSampleRate.SelectionChanged += new SelectionChangedEventHandler(comBoSampleRate_SelectionChanged);
            this.comBoSampleFreq.SelectionChanged += new SelectionChangedEventHandler(comBoSampleFreq_SelectionChanged);

            this.txtSetupParts.KeyDown += new KeyEventHandler(txtSetupParts_KeyDown);
            this.txtSetupParts.LostFocus += new RoutedEventHandler(txtSetupParts_LostFocus);
            this.txtSort.KeyDown += new KeyEventHandler(txtSort_KeyDown);
            this.txtSort.LostFocus += new RoutedEventHandler(txtSort_LostFocus);

            AddSensorEvent();

            // All five strain boxes share one handler pair; InitStrainParam stores the parameter
            // ID in each box's Tag so the handler knows which value changed.
            m_StrainWayView.strain_gauge.KeyDown += new KeyEventHandler(strainWayView_KeyDown);
            m_StrainWayView.strain_sensecoef.KeyDown += new KeyEventHandler(strainWayView_KeyDown);
            m_StrainWayView.strain_lead.KeyDown += new KeyEventHandler(strainWayView_KeyDown);
            m_StrainWayView.tbElasticity.KeyDown += new KeyEventHandler(strainWayView_KeyDown);
            m_StrainWayView.tbPosion.KeyDown += new KeyEventHandler(strainWayView_KeyDown);

            m_StrainWayView.strain_gauge.LostFocus += new RoutedEventHandler(strain_gauge_LostFocus);
            m_StrainWayView.strain_sensecoef.LostFocus += new RoutedEventHandler(strain_gauge_LostFocus);
            m_StrainWayView.strain_lead.LostFocus += new RoutedEventHandler(strain_gauge_LostFocus);
            m_StrainWayView.tbElasticity.LostFocus += new RoutedEventHandler(strain_gauge_LostFocus);
            m_StrainWayView.tbPosion.LostFocus += new RoutedEventHandler(strain_gauge_LostFocus);

            m_StrainWayView.MeasureClick += new EventHandler(strainWayView_MeasureClick);
            m_DemQuView.CalResultChanged += new Action(demQuView_CalResultChanged);
            m_DemarcateView.ChangeCalibrationResult += new EventHandler<DemarcateEventArgs>(demarcateView_ChangeCalibrationResult);

            btnReadTeds.Click += new RoutedEventHandler(btnTeds_Click);
        }

        /// <summary>
        /// Enter commits the text the same way leaving the box does.
        /// </summary>
        void txtSetupParts_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtSetupParts_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Writes parameter 219 without sending it to the hardware and without stopping sampling.
        /// Unchanged text writes nothing.
        /// </summary>
        void txtSetupParts_LostFocus(object sender, RoutedEventArgs e)
        {
            string strSetupParts = this.txtSetupParts.Text;
            if (channel.SetupParts == strSetupParts)
            {
                return;
            }
           
            m_HardWareCtrl.ModifyParam(channel.ChannelKey, 219, strSetupParts, bSetHard: false);
            InitParam();
        }

        /// <summary>
        /// Enter commits the text the same way leaving the box does.
        /// </summary>
        void txtSort_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtSort_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Writes parameter 220 without a hardware write and without stopping sampling; unchanged
        /// text is ignored.
        /// </summary>
        void txtSort_LostFocus(object sender, RoutedEventArgs e)
        {
            string strSort = this.txtSort.Text;
            if (channel.Sort == strSort)
            {
                return;
            }
            
            m_HardWareCtrl.ModifyParam(channel.ChannelKey, 220, strSort, bSetHard: false);
            InitParam();
        }
        
        /// <summary>
        /// Detaches every handler that AddEvent attaches, sensor handlers included.
        /// </summary>
        private void RemoveEvent()
        {
            this.cbMeterage.SelectionChanged -= new SelectionChangedEventHandler(cbMeterage_SelectionChanged);
            this.cbUnit.SelectionChanged -= new SelectionChangedEventHandler(cbUnit_SelectionChanged);
            this.rbTransFactor.Checked -= new RoutedEventHandler(rbTransFactor_Click);
            this.rbCalibrate.Checked -= new RoutedEventHandler(rbCalibrate_Click);
            this.rbCalibrateQuotiety.Checked -= new RoutedEventHandler(rbCalibrateQuotiety_Checked);
            this.tbChannelName.KeyDown -= new KeyEventHandler(tbChannelName_KeyDown);
            this.tbChannelName.LostFocus -= new RoutedEventHandler(tbChannelName_LostFocus);
            this.tblDescribe.KeyDown -= new KeyEventHandler(tblDescribe_KeyDown);
            this.tblDescribe.LostFocus -= new RoutedEventHandler(tblDescribe_LostFocus);
            this.cbUnit.LostFocus -= new RoutedEventHandler(cbUnit_LostFocus);
            this.comBoSampleRate.SelectionChanged -= new SelectionChangedEventHandler(comBoSampleRate_SelectionChanged);
            this.comBoSampleFreq.SelectionChanged -= new SelectionChangedEventHandler(comBoSampleFreq_SelectionChanged);
            this.tbTransFactor.LostFocus -= new RoutedEventHandler(tbTransFactor_LostFocus);
            this.cbUnit.PreviewKeyDown -= new KeyEventHandler(FenbeVel.WpfExtFun.cmbUnit_PreviewKeyDown);
            this.btnReset.Click -= new RoutedEventHandler(btnReset_Click);
            this.txtSetupParts.KeyDown -= new KeyEventHandler(txtSetupParts_KeyDown);
            this.txtSetupParts.LostFocus -= new RoutedEventHandler(txtSetupParts_LostFocus);
            this.txtSort.KeyDown -= new KeyEventHandler(txtSort_KeyDown);
            this.txtSort.LostFocus -= new RoutedEventHandler(txtSort_LostFocus);
            RemoveSensorEvent();
            m_StrainWayView.strain_gauge.KeyDown -= new KeyEventHandler(strainWayView_KeyDown);
            m_StrainWayView.strain_sensecoef.KeyDown -= new KeyEventHandler(strainWayView_KeyDown);
            m_StrainWayView.strain_lead.KeyDown -= new KeyEventHandler(strainWayView_KeyDown);
            m_StrainWayView.tbElasticity.KeyDown -= new KeyEventHandler(strainWayView_KeyDown);
            m_StrainWayView.tbPosion.KeyDown -= new KeyEventHandler(strainWayView_KeyDown);


            m_StrainWayView.strain_gauge.LostFocus -= new RoutedEventHandler(strain_gauge_LostFocus);
            m_StrainWayView.strain_sensecoef.LostFocus -= new RoutedEventHandler(strain_gauge_LostFocus);
            m_StrainWayView.strain_lead.LostFocus -= new RoutedEventHandler(strain_gauge_LostFocus);
            m_StrainWayView.tbElasticity.LostFocus -= new RoutedEventHandler(strain_gauge_LostFocus);
            m_StrainWayView.tbPosion.LostFocus -= new RoutedEventHandler(strain_gauge_LostFocus);

            m_StrainWayView.MeasureClick -= new EventHandler(strainWayView_MeasureClick);
            m_DemQuView.CalResultChanged -= new Action(demQuView_CalResultChanged);
            m_DemarcateView.ChangeCalibrationResult -= new EventHandler<DemarcateEventArgs>(demarcateView_ChangeCalibrationResult);

            btnReadTeds.Click -= new RoutedEventHandler(btnTeds_Click);
        }

        /// <summary>
        /// Sensor handlers are added and removed apart from the others because the sensor combos
        /// turn them off while rebuilding their lists, so that filling one combo does not trigger
        /// the next.
        /// </summary>
        private void AddSensorEvent()
        {
            this.cbSensorType.SelectionChanged += new SelectionChangedEventHandler(this.cbSensorType_SelectionChanged);
            this.cbSensorModel.SelectionChanged += new SelectionChangedEventHandler(this.cbSensorModel_SelectionChanged);
            this.cbSensorSerialNo.SelectionChanged += new SelectionChangedEventHandler(this.cbSensorSerialNo_SelectionChanged);
        }

        private void RemoveSensorEvent()
        {
            this.cbSensorType.SelectionChanged -= new SelectionChangedEventHandler(this.cbSensorType_SelectionChanged);
            this.cbSensorModel.SelectionChanged -= new SelectionChangedEventHandler(this.cbSensorModel_SelectionChanged);
            this.cbSensorSerialNo.SelectionChanged -= new SelectionChangedEventHandler(this.cbSensorSerialNo_SelectionChanged);
        }
        #region DelChatEvent
        /// <summary>
        /// Removes this view from the host window's grid and unregisters it from chat refresh;
        /// EditChannalWindow must be set.
        /// </summary>
        public void DelChatEvent()
        {
            this.EditChannalWindow.gridRoot.Children.Remove(this);
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
        }
        #endregion

        #region 量纲Index修改事件
        /// <summary>
        /// Writes the selected meterage under parameter 80 with a hardware write. A rebuild follows
        /// because the units and lists depend on the meterage.
        /// </summary>
        private void cbMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, 80, cbMeterage.SelectedItem as string, true);
            InitParam();
            m_MainController.ScopSample();
        }
        #endregion

        #region 单位名称Index修改事件
        /// <summary>
        /// An index of -1 means nothing is selected, so nothing is written. Otherwise the unit is
        /// stored under parameter 7 without a hardware write.
        /// </summary>
        private void cbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbUnit.SelectedIndex != -1)
            {
                m_MainController.StopSample(false);
                m_HardWareCtrl.ModifyParam(m_ChannelInfo, 7, cbUnit.SelectedItem.ToString(), bSetHard: false);
                InitParam();
                m_MainController.ScopSample();
            }
        }
        #endregion
        //采样率
        private void comBoSampleRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        //采样频率
        private void comBoSampleFreq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes the frequency under parameter 110 and configures every affected channel on
            // the hardware. The controller then checks sample frequency and rate. If it reports a
            // change, every channel is refreshed; otherwise only the affected ones are.
            if (comBoSampleFreq.SelectedIndex != -1)
            {
                m_MainController.StopSample(false);
                var affectChannels = m_HardWareCtrl.ModifyParam(m_ChannelInfo, 110, comBoSampleFreq.SelectedItem.ToString(), true, true);
                List<Channel_Key> channels = new List<Channel_Key>();
                foreach (var item in affectChannels)
                {
                    channels.Add(new Channel_Key(item));
                }
                m_HardWareCtrl.SetupHardWare(channels);
                {
                    bool bRefresh=m_HardWareCtrl.CheckAndChangeSampleFreqAndChnFreqSampleRate();
                    if (bRefresh)
                    {
                        RefreshAllChannelsFunc();
                    }
                    else
                    {
                        ChangeChannels(affectChannels);
                    }
                }
                // The analog setup helper is optional, so its UI is refreshed only when one was
                // supplied.
                if (m_AnalogSetupHelper!=null)
                {
                    m_AnalogSetupHelper.InitUI();
                }
                InitParam();
                m_MainController.ScopSample();
            }
        }

        /// <summary>
        /// UnRegisterEvent for the shown channel is raised only when a refresh-all callback exists.
        /// </summary>
        private void RefreshAllChannelsFunc()
        {
            if (RefreshAllChannels!=null)
            {
                RefreshAllChannels();
                RemovePropertyChangeEvent(channel);
            }
        }

        //单位输入修改事件
        private void cbUnit_LostFocus(object sender, RoutedEventArgs e)
        {
            // Commits a typed unit under parameter 7 without a hardware write; a text equal to the
            // current unit writes nothing.
            if (channel.m_HardChannel.GetFactUnit() == this.cbUnit.Text)
            {
                return;
            }
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, 7, cbUnit.Text, bSetHard: false);
            this.InitParam();
            m_MainController.ScopSample();
        }

        //TEDS读取并配置
        private void btnTeds_Click(object sender, RoutedEventArgs e)
        {
            // Reads TEDS data for this channel only and rebuilds the panel. If the channel is
            // still not marked as a TEDS sensor, a localized information box is shown.
            m_MainController.StopSample(false);
            List<Channel_Key> channels = new List<Channel_Key>();
            channels.Add(m_ChannelInfo);

            m_HardWareCtrl.RefreshTEDSChn(channels);
            InitParam();
            if (!channel.m_HardChannel.m_bTEDSSensor)                 
            {
                DHMsgBox.Show(7304, DHMsgBoxIcon.Information, this.EditChannalWindow,false,9);
            }
            m_MainController.ScopSample();
        }

        #region 通用参数配置
        /// <summary>
        /// Rebuilds the left parameter grid from scratch. With no parameters, a single row shows a
        /// combo for parameter 4. Otherwise each parameter gets a label in column 0, a control in
        /// column 1 chosen by ShowType and, for some IDs, a unit in column 2. Skipped parameters
        /// take no row. Dependent rows are hidden at the end.
        /// </summary>
        private void InitCommonSetup(List<ShowParamInfo> Params)
        {
            GridLength gl = new GridLength(1, GridUnitType.Auto);
            Grid grid = this.leftComGrid;
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            if (Params.Count == 0)
            {
                //采样率
                grid.RowDefinitions.Add(new RowDefinition() { Height = gl });
                // This fallback parameter asks for a hardware write and a refresh; its combo
                // commits through cmbParam_SelectionChanged, which for ID 4 also reloads the
                // sensor list.
                ShowParamInfo param = new ShowParamInfo() { ShowParamName = ObdeVio.MultiLanguage.GetText(7183), 
                    ShowParamID = 4, IsNeedHardSet = true, IsRefresh = true };

                TextBlock tb = new TextBlock()
                {
                    Style = (Style)this.FindResource("DHComTextBlockStyle"),
                    Text = string.Format("{0}", ObdeVio.MultiLanguage.GetText(7183))
                };
                tb.SetValue(Grid.ColumnProperty, 0);
                tb.SetValue(Grid.RowProperty, 0);
                grid.Children.Add(tb);
                ComboBox cmb = new ComboBox() { Margin = new Thickness(2, 0, 0, 0) };
                // The initial selection is set before SelectionChanged is attached, so filling the
                // combo writes nothing.
                cmb.Items.AddRange(this.m_HardWareCtrl.GetParamSelectValue(hardChannel, param.ShowParamID));
                cmb.SelectedValue = this.m_HardWareCtrl.GetParamValue(hardChannel, param.ShowParamID);
                cmb.Tag = param;
                cmb.SelectionChanged += cmbParam_SelectionChanged;
                cmb.SetValue(Grid.ColumnProperty, 1);
                cmb.SetValue(Grid.RowProperty, 0);
                grid.Children.Add(cmb);
                return;
            }
            for (int i = 0; i < Params.Count; i++)
            {
                // For measure type 4, parameters 33 and 217 are shown only when the meterage is 7
                // or 37.
                if (hardChannel.MeasureType == 4 && hardChannel.m_nMeterageType != 7 && hardChannel.m_nMeterageType != 37
                    && (Params[i].ShowParamID == 33 || Params[i].ShowParamID == 217))
                {
                    continue;
                }
                // Parameter 132 is the factor used by the moment formula, so it is listed only for
                // moment channels.
                bool isMoment = IsStrainmeterMoment(channel.m_HardChannel);
                if (Params[i].ShowParamID == 132 && !isMoment)
                {
                    continue;
                }
                ShowParamInfo param = Params[i];
                // Parameter 227 is shown only when the controller reports support for the machine
                // IP, group ID and channel ID of this channel.
                if (param.ShowParamID == 227)
                {//减小是否支持A的操作
                    var machineIp = hardChannel.m_strMachineIP; var boardID = hardChannel.m_nChannelGroupID;var instmentID = hardChannel.m_nChannelID;
                    var isSupperAmp = m_HardWareCtrl.IsSupportAmpA(boardID, machineIp, instmentID);
                    if (isSupperAmp == false)
                    {
                        continue;
                    }
                }
                grid.RowDefinitions.Add(new RowDefinition() { Height = gl });
                TextBlock txtParam = new TextBlock()
                {
                    Style = (Style)this.FindResource("DHComTextBlockStyle"),
                    Text = string.Format("{0}", param.ShowParamName), HorizontalAlignment = HorizontalAlignment.Right,
                    TextAlignment = TextAlignment.Right
                };
                txtParam.SetValue(Grid.ColumnProperty, 0);
                // The row index is the count of rows shown, so skipped parameters take no row.
                // One RowDefinition is added per shown row.
                int row = grid.RowDefinitions.Count - 1;
                txtParam.SetValue(Grid.RowProperty, row);
                grid.Children.Add(txtParam);

               
                UIElement element = null;
                Visibility controlVisibility = Visibility.Visible;
                TextBox txt;
                string vibModel;
                DHComBoBox cmb;
                List<string> lstshowdata;
                TextBlock tbUnit;
                // ShowType 0 builds a text box and ShowType 1 builds a combo box.
                switch (param.ShowType)
                {
                    case 0:
                        txt = new TextBox()
                        {
                            Margin = new Thickness(2, 0, 0, 0),
                            Style = this.FindResource("txtBoxStyle") as Style
                        };
                        txt.Tag = param;
                        // Text is filled before the KeyDown and LostFocus handlers are attached,
                        // so loading the value writes nothing.
                        txt.Text = m_HardWareCtrl.GetParamValue(hardChannel, param.ShowParamID);
                        txt.IsEnabled = param.CanEditParam;
                        txt.KeyDown += new KeyEventHandler(tb_KeyDown);
                        txt.LostFocus += new RoutedEventHandler(tb_LostFocus);
                        txt.SetValue(Grid.ColumnProperty, 1);
                        txt.SetValue(Grid.RowProperty, row);
                        grid.Children.Add(txt);
                        element = txt;
                        //处理压发比特殊情况
                        if (param.ShowParamID==33)
                        {
                            // For parameter 33, the box is editable only when parameter 217 equals
                            // one specific localized text, whatever CanEditParam says.
                            vibModel = m_HardWareCtrl.GetParamValue(hardChannel, 217);
                            if (vibModel == MultiLanguage.GetText(1622))
                            {
                                txt.IsEnabled = true;
                            }
                            else
                            {
                                txt.IsEnabled = false;
                            }
                        }
                        break;
                    case 1:
                        cmb = new DHComBoBox() { Margin = new Thickness(2, 0, 0, 0) };
                        // InitComboBox returns the option list; a null or empty list collapses the
                        // whole row below.
                        lstshowdata = InitComboBox(cmb, param);
                        cmb.SetValue(Grid.ColumnProperty, 1);
                        cmb.SetValue(Grid.RowProperty, row);
                        grid.Children.Add(cmb);
                        element = cmb;
                        //如果当前控件没有需要显示的数据，则不显示该控件
                        if (lstshowdata == null || lstshowdata.Count == 0)
                        {
                            controlVisibility = Visibility.Collapsed;
                        }
                        break;
                }

                tbUnit = null;
                // Parameter 5 shows the channel's range unit; parameters 30 and 216 show ohms.
                if (param.ShowParamID == 5)
                {
                    tbUnit = AddUnitTextBlock(channel.RandUnit, grid, row);
                }
                else if (param.ShowParamID == 30 ||
                         param.ShowParamID == 216)
                {
                    tbUnit = AddUnitTextBlock("Ω", grid, row);
                }

                // The label, the control and the unit text share one visibility, so an empty combo
                // hides the whole row.
                txtParam.Visibility = element.Visibility = controlVisibility;
                if (tbUnit != null)
                {
                    tbUnit.Visibility = controlVisibility;
                }
            }
            // Runs after the grid is complete, because it looks rows up by parameter ID.
            ShowHideControlByDynamicParamControlChange();
        }

        //增加单位
        private TextBlock AddUnitTextBlock(string unit, Grid grid, int row)
        {
            // The unit goes in column 2 of the given row with a fixed height of 15, and is
            // returned so the caller can match its visibility.
            TextBlock ltxtUint = new TextBlock()
            {
                Style = (Style)this.FindResource("DHComTextBlockStyle"),
                TextAlignment = TextAlignment.Left,
                Text = unit,
                Height = 15
            };
            ltxtUint.SetValue(Grid.ColumnProperty, 2);
            ltxtUint.SetValue(Grid.RowProperty, row);
            grid.Children.Add(ltxtUint);
            return ltxtUint;
        }
         
        //根据下拉框的选择显示或隐藏相关参数行
        private void ShowHideControlByDynamicParamControlChange()
        {
            // When parameter 215 is shown as a combo, the rows of parameters 30 and 216 are
            // visible only while its index is 1. Index 0 collapses both. Changing 215 goes through
            // ModifyParam and InitParam, which rebuild the grid and call this again.
            FrameworkElement elementA = FindElement(215);
            if (elementA != null && elementA is ComboBox)
            {
                ComboBox cmbSourceType = elementA as ComboBox;
                Visibility visiableByAmpA = cmbSourceType.SelectedIndex == 1 ? Visibility.Visible : Visibility.Collapsed;

                FrameworkElement elementA1 = FindElement(30);
                if (elementA1 != null)
                {
                    // The row number is read from the control's attached Grid.Row, and every
                    // element in that row, label and unit included, gets the new visibility.
                    List<FrameworkElement> lstElement = FindElements(ObdeVio.ExtFun.ToInt(elementA1.GetValue(Grid.RowProperty).ToString()));
                    SetVisibility(lstElement, visiableByAmpA);
                }

                FrameworkElement elementA2 = FindElement(216);
                if (elementA2 != null)
                {
                    List<FrameworkElement> lstElement = FindElements(ObdeVio.ExtFun.ToInt(elementA2.GetValue(Grid.RowProperty).ToString()));
                    SetVisibility(lstElement, visiableByAmpA);
                }
            }
        }

        //查找指定属性控件
        private FrameworkElement FindElement(int  paramId)
        {
            Grid grid = this.leftComGrid;
            FrameworkElement element = null;
            for (int i = 0; i < grid.Children.Count; i++)
            {
                UIElement child = grid.Children[i];
                if (child is FrameworkElement)
                {
                    FrameworkElement childElement = child as FrameworkElement;
                    int column = ObdeVio.ExtFun.ToInt(childElement.GetValue(Grid.ColumnProperty).ToString());
                    if (column == 1 && childElement.Tag != null)
                    {
                        ShowParamInfo param = childElement.Tag as ShowParamInfo;
                        if (param.ShowParamID == paramId)
                        {
                            element = childElement;
                            break;
                        }
                    }
                }
            }
            return element;
        }

        //查找同一行的所有控件
        private List<FrameworkElement> FindElements(int findRow)
        {
            List<FrameworkElement> elements = new List<FrameworkElement>();
            Grid grid = this.leftComGrid;
            for (int i = 0; i < grid.Children.Count; i++)
            {
                UIElement child = grid.Children[i];
                if (child is FrameworkElement)
                {
                    FrameworkElement childElement = child as FrameworkElement;
                    int row = ObdeVio.ExtFun.ToInt(childElement.GetValue(Grid.RowProperty).ToString());
                    if (row == findRow)
                    {
                        elements.Add(childElement);
                    }
                }
            }
            return elements;
        }

        //设置visiable
        private void SetVisibility(List<FrameworkElement> lstElement, Visibility vis)
        {
            for (int i = 0; i < lstElement.Count; i++)
            {
                FrameworkElement element = lstElement[i];
                element.Visibility = vis;
            }
        }


        #endregion
        #region 初始化(参数配置)应变参数
        /// <summary>
        /// Runs only for strain channels whose measure info is a StrainParam; otherwise the strain
        /// panel is left untouched. The material from parameter 217 decides whether elasticity and
        /// Poisson's ratio are editable, since only a name unknown to the material list (-1) allows
        /// it. The displayed fields come from the meterage, bridge type and custom bridge voltage
        /// flag.
        /// </summary>
        private void InitStrainParam()
        {
            if (!hardChannel.IsStrainMeter())
            {
                return;
            }
            StrainParam param = hardChannel.m_MeasureInfo as StrainParam;
            if (param == null)
            {
                return;
            }
            string Materialname = m_HardWareCtrl.GetParamValue(channel.m_HardChannel, 217);
            int MaterialTypeIndex = MataerialCfg.GetMaterialType(Materialname);

            bool custommaterialName = (MaterialTypeIndex == -1);
            int meterageType = channel.m_HardChannel.m_nMeterageType;
            int bridge=channel.m_HardChannel.GetBridgeType();
            bool customBridgeVol=hardChannel.m_AmplifierInfo.m_bCustomBridgeVol;
            List<int> displaycontrols = StrainParam.GetDisplayParam(meterageType, bridge, customBridgeVol);
            bool isShowStrain = WPFChannel.IsContain(displaycontrols, 30);
            bool isShowElasticity = WPFChannel.IsContain(displaycontrols, 33);
            bool isShowPosion = WPFChannel.IsContain(displaycontrols, 32);

            m_StrainWayView.SetVisibility(isShowStrain, isShowElasticity, isShowPosion);

            // Each box's Tag holds its parameter ID as a boxed int, and strain_gauge_LostFocus
            // unboxes it to pick the comparison and the ID to write.
            this.m_StrainWayView.strain_gauge.Tag = 29;
            this.m_StrainWayView.strain_gauge.Text = param.m_fltRStrain.ToString();

            this.m_StrainWayView.strain_sensecoef.Tag = 31;
            this.m_StrainWayView.strain_sensecoef.Text = param.m_fltSenseCoief.ToString();

            this.m_StrainWayView.strain_lead.Tag = 30;
            this.m_StrainWayView.strain_lead.Text = param.m_fltRLead.ToString();

            this.m_StrainWayView.tbElasticity.Tag = 33;
            this.m_StrainWayView.tbElasticity.Text = param.m_fltElasticity.ToString();
            this.m_StrainWayView.tbElasticity.IsEnabled = custommaterialName;

            this.m_StrainWayView.tbPosion.Tag = 32;
            this.m_StrainWayView.tbPosion.Text = param.m_fltPosion.ToString();
            this.m_StrainWayView.tbPosion.IsEnabled = custommaterialName;

            this.m_StrainWayView.ImageLeft.Source = this.channel.ImageLeft;
            this.m_StrainWayView.ImageRight.Source = this.channel.ImageRight;
            this.m_StrainWayView.ImageDown.Source = this.channel.ImageDown;

            List<Channel_Key> channels = new List<Channel_Key>();
            channels.Add(new Channel_Key(channel.m_HardChannel));
            // The measure button is shown only when the controller supports lead resistance for
            // this channel.
            if (m_HardWareCtrl.IsSupportLeadResistant(channels))
            {
                m_StrainWayView.btnMeasue.Visibility = Visibility.Visible;
            }
            else
            {
                m_StrainWayView.btnMeasue.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region StrainParam
        /// <summary>
        /// Enter commits the box through the same handler as losing focus, with no routed
        /// arguments.
        /// </summary>
        void strainWayView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                strain_gauge_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Text that does not parse or that ends in a dot is ignored. A value within 0.00001 of the
        /// stored one is also ignored, so typing 120.000001 over 120 writes nothing. An unknown Tag
        /// writes nothing as well. The raw text is written under the Tag's ID and the bridge
        /// voltage is then checked.
        /// </summary>
        void strain_gauge_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            double result;
            if (!double.TryParse(txtBox.Text, out result))
            {
                return;
            }

            if (txtBox.Text.EndsWith("."))
            {
                return;
            }
            bool bFlag = true;
            int type = (int)txtBox.Tag;
            switch (type)
            {
                case 29:
                    if (Math.Abs(result - channel.StrainGauge) < 0.00001)
                    {
                        bFlag = false;
                    }
                    break;
                case 31:
                    if (Math.Abs(result - channel.StrainSenseCoef) < 0.00001)
                    {
                        bFlag = false;
                    }
                    break;
                case 30:
                    if (Math.Abs(result - channel.StrainLead) < 0.00001)
                    {
                        bFlag = false;
                    }
                    break;
                case 33:
                    if (Math.Abs(result - channel.StrainElasticity) < 0.00001)
                    {
                        bFlag = false;
                    }
                    break;
                case 32:
                    if (Math.Abs(result - channel.StrainPosion) < 0.00001)
                    {
                        bFlag = false;
                    }
                    break;
                default:
                    bFlag = false;
                    break;
            }
            if (!bFlag)
            {
                return;
            }
            ModifyParam(type, txtBox.Text);
            CheckBridgeVoltage(type);
        }

        /// <summary>
        /// Handles the dynamic text boxes. Only numeric text without a trailing dot is written. The
        /// comparison is by string, so "1.0" over a stored "1" counts as a change. The hardware
        /// write follows the parameter's IsNeedHardSet.
        /// </summary>
        void tb_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            double result;
            if (!double.TryParse(txtBox.Text, out result))
            {
                return;
            }

            if (txtBox.Text.EndsWith("."))
            {
                return;
            }

            ShowParamInfo param = (ShowParamInfo)txtBox.Tag;
            string strvalue = m_HardWareCtrl.GetParamValue(channel.m_HardChannel, param.ShowParamID);
            if (strvalue == txtBox.Text)
            {
                return;
            }
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, param.ShowParamID, txtBox.Text, param.IsNeedHardSet);
            InitParam();
            m_MainController.ScopSample();
        }

        /// <summary>
        /// Enter commits the dynamic box the same way leaving it does.
        /// </summary>
        private void tb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            tb_LostFocus(sender, e);
        }

        /// <summary>
        /// An index of -1 is ignored. Otherwise the value goes through ModifyParam(ShowParamInfo),
        /// which skips unchanged values, and the bridge voltage is then checked for this ID.
        /// </summary>
        private void cmbParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb.SelectedIndex == -1)
            {
                return;
            }
            ShowParamInfo param = (ShowParamInfo)cmb.Tag;
            string strvalue = cmb.SelectedValue.ToString();
            ModifyParam(param, strvalue);
            CheckBridgeVoltage(param.ShowParamID);
        }
        #endregion

        #region 配置传感器参数
        /// <summary>
        /// Loads the sensor list from the XML file at SensorFilePath, under DH/Sensors. Each new
        /// SensorType is added to the type combo once. A sensor is kept only when its Meterage is
        /// valid for the channel's measure type. Sensor handlers stay off until ReInitSensor has
        /// set the selections.
        /// </summary>
        public void InitSensor()
        {
            RemoveSensorEvent();
            XDocument document = XDocument.Load(ObdeVio.ValteRio.SensorFilePath);
            XElement element = document.Element("DH").Element("Sensors");

            SensorEntity.index = 1;
            lstSensorType.Add(ObdeVio.MultiLanguage.GetText(606));


            SensorEntity.index = 1;
            Sensors.Clear();
            cbSensorType.Items.Add(ObdeVio.MultiLanguage.GetText(649));

            List<string> lstMeterageName = IniCfgQuery.GetMeterageByMeasureType(hardChannel.MeasureType);
            // Each Sensor element must carry every attribute read here, because Attribute returns
            // null for a missing one.
            foreach (XElement e in element.Elements("Sensor"))
            {

                string type = e.Attribute("SensorType").Value;
                if (!lstSensorType.Contains(type))
                {
                    lstSensorType.Add(type);
                    cbSensorType.Items.Add(type);
                }
                SensorEntity sens = new SensorEntity()
                {
                    SensorType = e.Attribute("SensorType").Value,
                    SensorID = ObdeVio.ExtFun.ToShort(e.Attribute("SensorID").Value),
                    SensorModel = e.Attribute("SensorModel").Value,
                    SerialNumber = e.Attribute("SerialNumber").Value,
                    Meterage = e.Attribute("Meterage").Value,
                    Unit = e.Attribute("Unit").Value,
                    CoeffTypeName = e.Attribute("CoeffTypeName").Value
                };
                double d = 0;
                // TryParse sets its output to 0 on failure, so an unreadable Transfor, KCoief or
                // BCoief becomes 0. The reuse of b therefore never carries the K value into
                // BCoief.
                double.TryParse(e.Attribute("Transfor").Value, out d);
                sens.Transfor = d;


                float b = 0;
                float.TryParse(e.Attribute("KCoief").Value, out b);
                sens.KCoief = b;

                float.TryParse(e.Attribute("BCoief").Value, out b);
                sens.BCoief = b;
                if (lstMeterageName.Contains(sens.Meterage))
                {
                    Sensors.Add(sens);
                }

            }
            // The combos are set while sensor handlers are off, so restoring the stored selection
            // does not write sensor parameters.
            ReInitSensor();
            AddSensorEvent();
        }

        /// <summary>
        /// Passes the selected serial entry to SetSensorParam, or null when nothing is selected.
        /// The placeholder entry is passed as an entity too.
        /// </summary>
        public void ModifySensorParam()
        {
            SensorEntity entity;
            if (cbSensorSerialNo.SelectedItem == null)
            {
                entity = null;
            }
            else
            {
                entity = (SensorEntity)cbSensorSerialNo.SelectedItem;
            }
            SetSensorParam(entity);
        }

        /// <summary>
        /// A null sensor stores ID 0. Meterage, coefficient type, factor, K, B and unit are copied
        /// only when the sensor's meterage is offered by the meterage combo; otherwise only the ID
        /// changes. Parameters 7, 6 and 80 are then pasted from the channel onto itself, and the
        /// affected channels are refreshed.
        /// </summary>
        private void SetSensorParam(SensorEntity sensor)
        {
            //保存传感器编号
            hardChannel.m_SensorID = sensor == null ? (short)0 : sensor.SensorID;
            if (sensor != null && cbMeterage.Items.Contains(sensor.Meterage))//传感器量纲id
            {
                hardChannel.m_nMeterageType = (ushort)Channel.IniCfgQuery.GetMeterageIDByName(sensor.Meterage);
                hardChannel.m_nUseCoiefType = GetCoiefTypeFromName(sensor.CoeffTypeName);
                hardChannel.m_fltTransFactor = (float)sensor.Transfor;
                hardChannel.m_CalirateCoief.m_dbKCoief = sensor.KCoief;
                hardChannel.m_CalirateCoief.m_dbBCoief = sensor.BCoief;
                hardChannel.SetEngiUnit(sensor.Unit);
            }
            m_MainController.StopSample(false);
            var affectChannels=m_HardWareCtrl.PasteParam(hardChannel, new List<Channel.HardChannel>() { hardChannel }, new List<int>() { 7, 6, 80 });
            ChangeChannels(affectChannels);
            InitParam();
            m_MainController.ScopSample();
        }


        /// <summary>
        /// Looks up the sensor whose ID matches the channel's stored sensor ID. When one is found,
        /// the type, the models of that type and the serials of that model are restored with it
        /// selected. Otherwise the type index falls back to 0 and the model and serial combos hold
        /// only their placeholders.
        /// </summary>
        private void ReInitSensor()
        {
            SensorEntity selectSensor = null;
            int idx = 0;
            foreach (SensorEntity s in Sensors)
            {
                if (channel.m_HardChannel.m_SensorID == s.SensorID)
                {
                    selectSensor = s;
                    idx = cbSensorType.Items.IndexOf(s.SensorType);
                    break;
                }
            }

            cbSensorType.SelectedIndex=idx;
            int index;
            if (selectSensor != null)
            {
                cbSensorModel.Items.Clear();
                cbSensorModel.Items.Add(ObdeVio.MultiLanguage.GetText(649));
                index = 0;
                foreach (SensorEntity s in Sensors)
                {
                    if (s.SensorType == selectSensor.SensorType
                      && !cbSensorModel.Items.Contains(s.SensorModel))
                    {
                        cbSensorModel.Items.Add(s.SensorModel);
                        // index counts only the models actually added, after the placeholder at 0,
                        // so it equals the item position of the matching model.
                        index++;
                        if (s.SensorModel == selectSensor.SensorModel)
                        {
                            cbSensorModel.SelectedIndex = index;
                        }
                    }
                }

                this.m_SerialSensors.Clear();
                m_SerialSensors.Add(new SensorEntity() { SerialNumber = "<" + ObdeVio.MultiLanguage.GetText(7184) + ">" });
                foreach (SensorEntity s in Sensors)
                {
                    if (s.SensorModel == selectSensor.SensorModel)
                    {

                        m_SerialSensors.Add(s);
                    }
                }
                cbSensorSerialNo.SelectedItem = selectSensor;
                return;
            }
            cbSensorModel.Items.Clear();
            cbSensorModel.Items.Add(ObdeVio.MultiLanguage.GetText(649));
            cbSensorModel.SelectedIndex = 0;
            m_SerialSensors.Clear();
            m_SerialSensors.Add(new SensorEntity() { SerialNumber = "<" + ObdeVio.MultiLanguage.GetText(7184) + ">" });
            cbSensorSerialNo.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the model combo for the chosen type, with the placeholder first and each model
        /// once. Handlers are back on before index 0 is selected, so that selection runs
        /// cbSensorModel_SelectionChanged, which then rebuilds the serial list.
        /// </summary>
        private void cbSensorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RemoveSensorEvent();
            cbSensorType.Items.IndexOf(cbSensorType.SelectedItem);

            this.cbSensorModel.Items.Clear();
            cbSensorModel.Items.Add(ObdeVio.MultiLanguage.GetText(649));
            string sensorType = cbSensorType.SelectedItem as string;
            foreach (SensorEntity s in Sensors)
            {
                if (s.SensorType == sensorType
                    && !cbSensorModel.Items.Contains(s.SensorModel))
                {
                    cbSensorModel.Items.Add(s.SensorModel);
                }
            }
            AddSensorEvent();
            cbSensorModel.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the serial list for the chosen model. Handlers are back on before the
        /// selection, so choosing index 1 (the first real sensor) or 0 (the placeholder) reaches
        /// ModifySensorParam and writes the sensor's settings.
        /// </summary>
        private void cbSensorModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RemoveSensorEvent();
            ComboBox combSender = sender as ComboBox;
            string sensorModel = combSender.SelectedValue as string;
            m_SerialSensors.Clear();
            m_SerialSensors.Add(new SensorEntity() { SerialNumber = "<" + ObdeVio.MultiLanguage.GetText(7184) + ">" });
            foreach (SensorEntity s in Sensors)
            {
                if (s.SensorModel == sensorModel)
                {
                    m_SerialSensors.Add(s);
                }
            }
            AddSensorEvent();
            if (cbSensorSerialNo.Items.Count > 1)
            {
                cbSensorSerialNo.SelectedIndex = 1;
            }
            else
            {
                cbSensorSerialNo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Any serial selection applies that sensor's settings to the channel.
        /// </summary>
        private void cbSensorSerialNo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ModifySensorParam();
        }
        #endregion

        /// <summary>
        /// Opens the sensor editor without blocking, owned by the main window and given this view.
        /// </summary>
        private void btnEditSensor_Click(object sender, RoutedEventArgs e)
        {
            SensorWindow window = new SensorWindow();
            window.m_editChannalView = this;
            window.Init();
            window.Owner = Application.Current.MainWindow;
            window.Show();
        }

        //设置-添加描述文件
        private void tblDescribe_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            tblDescribe_LostFocus(sender, e);
        }

        /// <summary>
        /// Unlike the name box, the description is written on every focus loss without comparing it
        /// with the stored text.
        /// </summary>
        private void tblDescribe_LostFocus(object sender, RoutedEventArgs e)
        {
            if (channel != null)
            {
                channel.ModifySignalDetail(tblDescribe.Text);
                InitParam();
            }
        }
        //btnLeft上一个参数
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            AddPropertyChangeEvent(channel);
            this.ListCollectionView.MoveCurrentToPrevious();
            this.btnRight.IsEnabled = true;
            if (this.ListCollectionView.CurrentPosition == 0)
            {
                this.btnLeft.IsEnabled = false;
            }
            WPFChannel newChannelInfo = this.ListCollectionView.CurrentItem as WPFChannel;
            RemovePropertyChangeEvent(newChannelInfo);//移除附加属性事件
            initCount = 0;
            RemoveSignalEvent();
            Move(newChannelInfo);//移动信号
        }
        //btnRight下一个参数
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            AddPropertyChangeEvent(channel);
            this.ListCollectionView.MoveCurrentToNext();
            this.btnLeft.IsEnabled = true;
            if (this.ListCollectionView.CurrentPosition == this.ListCollectionView.Count - 1)
            {
                this.btnRight.IsEnabled = false;
            }
            WPFChannel newChannelInfo = this.ListCollectionView.CurrentItem as WPFChannel;
            RemovePropertyChangeEvent(newChannelInfo);//移除附加属性事件
            initCount = 0;
            RemoveSignalEvent();
            Move(newChannelInfo);//移动信号
        }

        /// <summary>
        /// Loads the new channel with the stored controllers and puts a localized prefix and the
        /// channel ID in the host window title.
        /// </summary>
        private void Move(WPFChannel ch)
        {
            SetChannel(ch, m_MainController,m_HardWareCtrl,m_ProcessChatEvent);
            this.EditChannalWindow.tbTitle.Text = string.Format(ObdeVio.MultiLanguage.GetText(410) + " {0}", this.channel.ID);
        }

        //点击OK关闭
        private void btnOKButton_Click(object sender, RoutedEventArgs e)
        {
            m_DemarcateView.Reset();
            CloseEditChannalWindow();
        }

        //点击取消关闭
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CancelHard();
            CloseEditChannalWindow();
        }

        /// <summary>
        /// Name, description and colour are always restored from the signal clone. When initCount
        /// is 1, no rebuild has happened since SetChannel, so the hardware parameters are left
        /// alone. Otherwise the XML snapshot is loaded back, the controller applies it and reports
        /// affected channels, and the panel is rebuilt with sampling stopped.
        /// </summary>
        public void CancelHard()
        {
            //恢复名称
            channel.ModifySignalName(this.BackupSignal.GetName());

            // 恢复描述
            channel.ModifySignalDetail(this.BackupSignal.GetSignalDetail());


            // The stored colour is one ARGB int. It is split through System.Drawing.Color so the
            // WPF colour gets the same alpha, red, green and blue, and the int is written back to
            // the signal unchanged.
            int iargb = this.BackupSignal.GetColor();
            System.Drawing.Color bColor = System.Drawing.Color.FromArgb(iargb);
            channel.Color = System.Windows.Media.Color.FromArgb(bColor.A, bColor.R, bColor.G, bColor.B);
            channel.Signal.SetColor(iargb);

            if (initCount == 1)
            {
                return;
            }
            m_MainController.StopSample(false);

            hardChannel.Load(this.xmlElement);

            var infs = this.m_HardWareCtrl.ChangeChannelInfo(hardChannel);
            this.ChangeChannels(infs);
            InitParam();
            m_MainController.ScopSample();
        }

        private void CloseEditChannalWindow()
        {
            if (this.EditChannalWindow != null)
            {
                this.EditChannalWindow.Close();
            }
        }

        #region 刷新Chat
        /// <summary>
        /// Runs under a lock on this view. Signals that are not time series only toggle IsFresh and
        /// republish the last statistics. Time series take the newest block, up to 1000 samples,
        /// one second at the sample frequency or the buffered count, whichever is smallest.
        /// Statistics are computed over that block, and the average, maximum, minimum and virtual
        /// value are also converted to voltages.
        /// </summary>
        public void RefreshChat()
        {
            lock (this)
            {
                if ( channel == null)
                {
                    return;
                }
                Signal signal = channel.Signal;
                if (signal == null)
                {
                    return;
                }

                if (!signal.IsTimeSerial())
                {

                    channel.IsFresh = !channel.IsFresh;
                    channel.Average = m_CalStatInfo.m_fltValueAve;

                    channel.Ceiling = m_CalStatInfo.m_fltValueMax;
                    channel.Floor = m_CalStatInfo.m_fltValueMin;
                    channel.Virtual = m_CalStatInfo.m_fltValueVir1;
                    return;
                }

                int nDataNum = 0;
                long blockEndPos = signal.GetSerialBufferEndPos();
                // An end position of 0 means nothing has been buffered, so nothing is read.
                if (blockEndPos == 0)
                {
                    return;
                }

                // With 5000 Hz and 300 buffered samples, the window is first capped at 1000 and
                // then at 300.
                float samplefreq = signal.GetSampleFreq();
                if (samplefreq > 1000)
                {
                    nDataNum = 1000;
                }
                else
                {
                    nDataNum = (int)samplefreq;
                }
                if (blockEndPos < nDataNum)
                {
                    nDataNum = (int)blockEndPos;
                }

                //处理桥压测量桥压无时长不刷新问题
                if (hardChannel.m_nUseCoiefType == 2)
                {
                    // In calibration mode the window is also capped at one second and raised to 5
                    // when it is 3 or less, so 2 Hz gives 2 and then 5.
                    if (nDataNum > samplefreq)
                    {
                        nDataNum = (int)samplefreq;
                    }
                    if (nDataNum <= 3)
                    {
                        nDataNum = 5;
                    }
                }
                
                float[] AuxBuffer = null;
                float[] ReadBuffer = null;
                // Reads the last nDataNum values, starting nDataNum before the buffer end. With an
                // end of 10000 and a window of 5, it starts at 9995.
                long actNum = signal.ReadSerialDataFromBuffer(0, blockEndPos - nDataNum, nDataNum, ref ReadBuffer, ref AuxBuffer, false);
                if (actNum == 0)
                {
                    return;
                }

                m_CalStatInfo.CalStat(0, actNum - 1, ReadBuffer);
                channel.Average = m_CalStatInfo.m_fltValueAve;
                channel.LeftAverage = channel.m_HardChannel.PhysicsValueToVoltageValue(m_CalStatInfo.m_fltValueAve);

                // In calibration mode the calibration panel also receives the fresh average.
                if (hardChannel.m_nUseCoiefType == 2)
                {
                    m_DemarcateView.SetAverageValue(m_CalStatInfo.m_fltValueAve);
                }
                channel.LeftCeiling = channel.m_HardChannel.PhysicsValueToVoltageValue(m_CalStatInfo.m_fltValueMax);
                channel.LeftFloor = channel.m_HardChannel.PhysicsValueToVoltageValue(m_CalStatInfo.m_fltValueMin);
                channel.LeftVirtual = channel.m_HardChannel.PhysicsValueToVoltageValue(m_CalStatInfo.m_fltValueVir1);

                channel.Ceiling = m_CalStatInfo.m_fltValueMax;
                channel.Floor = m_CalStatInfo.m_fltValueMin;
                channel.Virtual = m_CalStatInfo.m_fltValueVir1;
                // Toggled so bindings on IsVerFresh see a change after each refresh.
                channel.IsVerFresh = !channel.IsVerFresh;
            }
        }

        public void WaitChatRefresh()
        {
        }
        #endregion

        #region IChat问题
        /// <summary>
        /// The sampling and recalculation members of the chat interface do no work here; both
        /// sample hooks report success.
        /// </summary>
        public bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public bool EndSample()
        {
            return true;
        }
        public void StartReCal(List<string> ListRunNumber)
        {
        }

        public void EndReCal(List<string> ListRunNumber)
        {
        }

        public void GetMinContinueDataCount(ref int nBlockSize)
        {

        }
        #endregion

        #region hv曲线横线显示
        /// <summary>
        /// Shared between refreshes: the non-time-series path republishes whatever the last
        /// time-series refresh computed.
        /// </summary>
        private CalStatInfo m_CalStatInfo = new CalStatInfo();

        /// <summary>
        /// Set in SetChannel and used to register and unregister this view for chat refresh.
        /// </summary>
        private IProcessChatEvent m_ProcessChatEvent;

        /// <summary>
        /// The button's Tag picks the reference line to toggle on hMeasure: "0" average, "1"
        /// virtual value, "2" maximum and minimum; any other tag does nothing.
        /// </summary>
        void btnAvg_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            string tag = button.Tag as string;
            switch (tag)
            {
                case "0":
                    hMeasure.IsAverageVisible = !hMeasure.IsAverageVisible;
                    break;
                case "1":
                    hMeasure.IsVirtualVisible = !hMeasure.IsVirtualVisible;
                    break;
                case "2":
                    hMeasure.IsMaxMinVisible = !hMeasure.IsMaxMinVisible;
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Left.IsChecked

        //系数设置
        private void rbTransFactor_Click(object sender, RoutedEventArgs e)
        {
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo,91, 0.ToString(), false,true);
            InitParam();
            m_MainController.ScopSample();
        }
   
        //标定设置
        private void rbCalibrate_Click(object sender, RoutedEventArgs e)
        {
            // Selects coefficient mode 2, which InitParam shows as calibration and which swaps in
            // the calibration panel.
            m_MainController.StopSample(false);
            this.m_HardWareCtrl.ModifyParam(m_ChannelInfo, 91, 2.ToString(), false, true);
            InitParam();
            m_MainController.ScopSample();
        }
   
        //标定系数
        private void rbCalibrateQuotiety_Checked(object sender, RoutedEventArgs e)
        {
            // Selects coefficient mode 1, which swaps in the calibration-coefficient panel.
            m_MainController.StopSample(false);
            this.m_HardWareCtrl.ModifyParam(m_ChannelInfo, 91, 1.ToString(), false, true);
            InitParam();
            m_MainController.ScopSample();
        }

        /// <summary>
        /// Sets the visibility and enabled state of every fixed control for the current channel.
        /// The TEDS button appears only when the controller supports TEDS and the measure type is
        /// 0, 12 or 13. The reset button appears for measure types 17 and 29. The sample-frequency
        /// and sample-rate combos appear only with per-channel multi-frequency support.
        /// </summary>
        private void ChangeVisibleAndEnable()
        {
            bool btnReadTEDsVisible = false;
            if (!m_HardWareCtrl.IsSupportTEDS())
            {
                btnReadTEDsVisible = false;
            }
            else
            {
                if (hardChannel.MeasureType == 0 || hardChannel.MeasureType == 12 || hardChannel.MeasureType == 13)
                {
                    btnReadTEDsVisible = true;
                }
                else
                {
                    btnReadTEDsVisible = false;
                }
            }
            this.btnReadTeds.Visibility = btnReadTEDsVisible ? Visibility.Visible : Visibility.Collapsed;
            this.tbMeasure.Visibility = this.cbMeterage.Visibility = channel.IsMeterageVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.cbMeterage.IsEnabled = channel.IsMeterageEnable;
            this.tbUnit.Visibility = this.cbUnit.Visibility = channel.IsRandUnitVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.cbUnit.IsEnabled = channel.IsUnitEnable;
            bool chnMulitiSpeed = m_HardWareCtrl.IsSupportChnMultiFreq();
            comBoSampleFreq.Visibility = chnMulitiSpeed ? Visibility.Visible : Visibility.Collapsed;
            comBoSampleRate.Visibility = chnMulitiSpeed ? Visibility.Visible : Visibility.Collapsed;
            this.btnReset.Visibility = (hardChannel.MeasureType == 17 || hardChannel.MeasureType == 29) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            this.txtEID.Visibility = m_HardWareCtrl.IsSupportEID() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            bool isExistSortSetup = Channel.EIDAssManage.m_bSupportSort;
            this.txtSetupParts.Visibility = this.txtSort.Visibility = (isExistSortSetup == true?System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed); 
      
            //是否使用固定系数
            bool byfix = !hardChannel.m_bTEDSSensor && m_HardWareCtrl.IsSupportEditSensorCoief(channel.m_HardChannel.m_nInstrumentType);
            // Measure type 29 always offers only the transfer factor.
            bool disableStrainCoser = (channel.m_HardChannel.MeasureType == 29);
            if (!channel.m_HardChannel.IsShowCoief())
            {
                gridCoief.Visibility = Visibility.Collapsed;
            }
            else
            {
                gridCoief.Visibility = Visibility.Visible;
            }
            // Without editable fixed coefficients, all three modes are offered only to TEDS
            // sensors with a measure type other than 0; with them, all three are always offered.
            if (disableStrainCoser)
            {
                SetCoieftRadioButtonVisible(true, false, false);
            }
            else if (!byfix)
            {
                if (hardChannel.m_bTEDSSensor && hardChannel.MeasureType != 0)
                { //(TEDS)
                    SetCoieftRadioButtonVisible(true, true, true);
                }
                else
                {
                    SetCoieftRadioButtonVisible(true, false, false);
                }
            }
            else
            {//配置固定系数
                SetCoieftRadioButtonVisible(true, true, true);
            }
            this.tbTransFactor.IsEnabled = channel.IsTransFactorEnable;


            bool showSpecialCoief = false;
            bool isMoment = IsStrainmeterMoment(channel.m_HardChannel);
            showSpecialCoief = isMoment;

            specialCoief.Visibility = showSpecialCoief ? Visibility.Visible : Visibility.Collapsed;
            // When the coefficient tab is hidden, tab 0 is selected first so the hidden tab is
            // never left selected.
            if (!channel.m_HardChannel.IsShowCoief())
            {
                tabcontrol.SelectedIndex = 0;
                tabItem2.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (!byfix)
                {
                    if (hardChannel.m_bTEDSSensor && hardChannel.MeasureType != 0)
                    {//(TEDS)
                        tabItem2.Visibility = Visibility.Visible;
                    }
                    else
                    {//设置参数
                        tabcontrol.SelectedIndex = 0;
                        tabItem2.Visibility = Visibility.Collapsed;
                    }
                }
                else {//配置固定系数
                    tabItem2.Visibility = Visibility.Visible;
                }    
            }

            // With coefficients shown, mode 1 shows the calibration-coefficient panel, mode 2 the
            // calibration panel and mode 0 none. Without coefficients, measure type 115 shows the
            // vibration-strain panel, strain channels the strain panel and all others none.
            UIElement viewPanel = null;
            if (hardChannel.IsShowCoief())
            {
                if (hardChannel.m_nUseCoiefType == 1)
                {
                    viewPanel = m_DemQuView;
                }
                else if (hardChannel.m_nUseCoiefType == 2)
                {
                    viewPanel = m_DemarcateView;
                }
            }
            else
            {
                //判断通道类型
                if (hardChannel.MeasureType == 115)
                {
                    viewPanel = m_VibStrainWayView;
                }
                else if (channel.m_HardChannel.IsStrainMeter())
                {
                    viewPanel = m_StrainWayView;
                }
            }
            m_ViewPanel.Child = viewPanel;

            lbLeft.Visibility = channel.IsLeftVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Changes only visibility; which button is checked is set in InitParam.
        /// </summary>
        private void SetCoieftRadioButtonVisible(bool isFactorVisible, bool isCalibrateVisible, bool isCalibrateCoiefVisible)
        {
            this.rbTransFactor.Visibility = isFactorVisible ?
                System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.rbCalibrate.Visibility = isCalibrateVisible ?
                System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.rbCalibrateQuotiety.Visibility = isCalibrateCoiefVisible ?
                System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        //系数
        private void tbTransFactor_LostFocus(object sender, RoutedEventArgs e)
        {
            double factor;
            if (!double.TryParse(tbTransFactor.Text, out factor))
            {
                return;
            }
            if (factor == 0)
            {
                return;
            }

            if (tbTransFactor.Text.EndsWith("."))
            {//小数点没输入完毕
                return;
            }

            //跟上次倍数
            if (Math.Abs(this.hardChannel.m_fltTransFactor - factor) < 1E-10)
            {
                return;
            }
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, 6, factor.ToString(), true, true);
            this.InitParam();
            m_MainController.ScopSample();
        }

        /// <summary>
        /// Enter commits the factor the same way leaving the box does.
        /// </summary>
        private void tbTransFactor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            tbTransFactor_LostFocus(null, null);
        }
        #endregion

        /// <summary>
        /// 重置
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, 72, "√", true, true);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, 72, "×", true, true);
            InitParam();
            m_MainController.ScopSample();
        }
        #region
        /// <summary>
        /// Fills a parameter combo with its options and the current value. Parameter 35 is editable
        /// only with a custom bridge voltage. An editable combo commits on focus loss, Enter or
        /// drop-down close; the others commit on selection change. Handlers are attached after the
        /// initial value is set, so loading writes nothing.
        /// </summary>
        private List<string> InitComboBox(DHComBoBox cmb, ShowParamInfo paramInfo)
        {
            string selectvalue = m_HardWareCtrl.GetParamValue(hardChannel, paramInfo.ShowParamID);
            List<string> lsts = this.m_HardWareCtrl.GetParamSelectValue(hardChannel, paramInfo.ShowParamID);

            bool isEdit=false;
            if (paramInfo!=null&&hardChannel!=null)
            {
                if (paramInfo.ShowParamID==35)
                {
                    isEdit=hardChannel.m_AmplifierInfo.m_bCustomBridgeVol;
                }
            }

            cmb.IsEditable = isEdit;
            cmb.Items.AddRange(lsts);
            cmb.Tag = paramInfo;
            if (isEdit)
            {
                cmb.Text = selectvalue;
                cmb.LostFocus += new RoutedEventHandler(cmb_LostFocus);
                cmb.KeyDown += new KeyEventHandler(cmb_KeyDown);
                cmb.DropDownClosed += new EventHandler(cmb_DropDownClosed);            
            }
            else
            {
                cmb.SelectedValue = selectvalue;
                cmb.SelectionChanged += cmbParam_SelectionChanged;
            }
            return lsts;
        }

        /// <summary>
        /// Commits the combo's Value when the drop-down closes; ModifyParam skips the write when it
        /// equals the stored value.
        /// </summary>
        private void cmb_DropDownClosed(object sender, EventArgs e)
        {
            DHComBoBox cmb = sender as DHComBoBox;
            ShowParamInfo param = (ShowParamInfo)cmb.Tag;
            string val=cmb.Value;
            ModifyParam(param, val);
        }

        /// <summary>
        /// Enter commits the typed text through the focus-loss handler.
        /// </summary>
        private void cmb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
            {
                cmb_LostFocus(sender,null);
            }
        }

        /// <summary>
        /// Commits the typed text of an editable combo.
        /// </summary>
        private void cmb_LostFocus(object sender, RoutedEventArgs e)
        {
           ComboBox  cmb = sender as ComboBox;
           ShowParamInfo param = (ShowParamInfo)cmb.Tag;
            string val = cmb.Text;
            ModifyParam(param, val);
        }

        /// <summary>
        /// A value equal to the stored string returns before sampling is stopped. Otherwise the
        /// parameter is written and the panel rebuilt. Parameter 4 also reloads the sensor list and
        /// applies the selected sensor. Parameter 12 also configures the affected channels on the
        /// hardware and refreshes them.
        /// </summary>
        private void ModifyParam(ShowParamInfo show, string val)
        {
            string valuer = m_HardWareCtrl.GetParamValue(hardChannel, show.ShowParamID);
            if (valuer == val)
            {
                return;
            }
            m_MainController.StopSample(false);
            List<HardChannel> affectChannels = m_HardWareCtrl.ModifyParam(m_ChannelInfo, show.ShowParamID, val,
                show.IsNeedHardSet, true);

            InitParam();

            if (show.ShowParamID == 4)
            {//特殊处理传感器选择
                InitSensor();
                ModifySensorParam();
            }
            else
            {
                if (show.ShowParamID == 12)
                {
                    List<Channel_Key> channels = new List<Channel_Key>();
                    foreach (var item in affectChannels)
                    {
                        channels.Add(new Channel_Key(item));
                    }
                    m_HardWareCtrl.SetupHardWare(channels);
                    ChangeChannels(affectChannels);
                }
            }

            m_MainController.ScopSample();
        }

        #endregion

        #region 重新绑定

        /// <summary>
        /// Raised for the channel shown when it is replaced by a refresh or navigation;
        /// RegisterEvent is raised for a channel when the view leaves it or is disposed.
        /// </summary>
        public event Action<WPFChannel> UnRegisterEvent;
        public event Action<WPFChannel> RegisterEvent;
        private void AddPropertyChangeEvent(WPFChannel wPFChannel)
        {
            if(wPFChannel == null)
            {
                return;
            }
            if (RegisterEvent != null)
            {
                RegisterEvent(wPFChannel);
            }
        }

        private void RemovePropertyChangeEvent(WPFChannel wPFChannel)
        {
            if (wPFChannel == null)
            {
                return;
            }
            if (UnRegisterEvent != null)
            {
                UnRegisterEvent(wPFChannel);
            }
        }
        #endregion

        /// <summary>
        /// Detaches all handlers, leaves the host grid and chat refresh, and disposes the
        /// calibration panel. RegisterEvent is then raised for the channel last shown, pairing the
        /// UnRegisterEvent raised when it was opened.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
            RemoveSignalEvent();
            DelChatEvent(); 
            if (this.m_DemarcateView!=null)
            {
                m_DemarcateView.Dispose();
            }
            AddPropertyChangeEvent(channel);
        }

        #region INotifyPropertyChanged成员


        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region 常量设置窗体
        /// <summary>
        /// 单独打开常量设置窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEditMessure(object sender, RoutedEventArgs e)
        {
            MeasureWindow window = new MeasureWindow();
            window.m_editChannalView = this;
            window.Init();
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
            m_MainController.UpdateQueryInfoFile();
            WPFChannel wpfChannel = null;
            if (ReLoad!=null)
            {
                wpfChannel = ReLoad(this.hardChannel);
            }
            if (wpfChannel==null)
            {
                var manage = m_MainController.GetOnLineGroupChannelManage();
                var key = new Channel_Key(this.hardChannel);
                ChannelGroup group;
                // This local channel is the HardChannel from the lookup and hides the channel
                // property inside this block.
                HardChannel channel;
                manage.GetChannel(key,out group,out channel);
                if (group!=null&&channel!=null)
                {
                    wpfChannel=WPFChannel.CreateWpfChannel(m_MainController, m_HardWareCtrl, channel, m_HardWareCtrl.IsSupportChnMultiFreq(), null);
                 }
            }


            if (wpfChannel!=null)
            {
                this.SetChannel(wpfChannel, this.m_MainController, this.m_HardWareCtrl, this.m_ProcessChatEvent);
            }
        }
        #endregion

        ///ShowParamID的特殊处理时，如果改变参数则完成相应的检查工作，这不包含对话框显示数据的变化
        ///现在主要检查电桥电压参数
        private void CheckBridgeVoltage(int ShowParamID)
        {
            if (!channel.m_HardChannel.IsStrainMeter())
            {
                return;
            }

            switch (ShowParamID)
            {
                case 29:
                case 35:
                    string strSupplyAC = this.m_HardWareCtrl.GetParamValue(hardChannel, 29);
                    float BridgeVoltageValue = this.hardChannel.m_AmplifierInfo.m_fltBridgeVoltageValue;
                    float fltSupplyAC = 0;
                    float.TryParse(strSupplyAC, out fltSupplyAC);
                    if (fltSupplyAC == 0)
                    {//把接近0的数当成0处理了
                        fltSupplyAC = (float)Math.Pow(10, -5);
                    }
                    float tmpval = BridgeVoltageValue / fltSupplyAC;
                    if (tmpval > 50)
                    {
                        MessageBox.Show(ObdeVio.MultiLanguage.GetText(7324));
                    }
                    break;
            }
        }

    }
}
