/*
 * Runs the GPS channel page of the parameter setup. It lists the signals of the online GPS
 * hardware channels in a grid, writes edits of name, status, colour, unit and range back to those
 * signals, and shows each signal's latest value as data events arrive. SetParam must supply the
 * controllers before InitUI runs. InitUI stops sampling, syncs the GPS-sync checkbox and the
 * positioning-system combo with the hardware, rebuilds or re-subscribes the channel rows, and
 * restarts sampling. Channels holds every row and ShowChannels is the collection the grid binds
 * to; the grouping menu splits Channels into tabs whose Tag collections replace ShowChannels when
 * a tab is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Common;
using Algorithm;
using Channel;
using ObdeVio;
using FenbeVel;
namespace ParamSetup
{
    /// <summary>
    /// GPSView.xaml 的交互逻辑
    /// </summary>
    public partial class GPSView : UserControl, IChat, IParamSetup, INotifyPropertyChanged
    {
        #region Member Variables
        private const long Time = 1000000;

        /// <summary>
        /// 定位系统
        /// </summary>
        private Dictionary<int, int> m_DicGpsType;

        /// <summary>
        /// These four references are null until SetParam runs, and InitUI, the unload handler and
        /// the sampling helpers all dereference them.
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;
        private IProcessChatEvent m_ProcessChatEvent;
        private AnalysisTime m_AnalysisTime;
        /// <summary>
        /// The full set of rows built by InitChannel; signal subscriptions, value updates and
        /// grouping all work from this collection, not from ShowChannels.
        /// </summary>
        private ObservableCollection<WPFChannel> Channels { get; set; }
        private ObservableCollection<WPFChannel> _showChannels;
        /// <summary>
        /// The grid binds to this through DataContext = this, so the setter raises PropertyChanged;
        /// swapping in a tab's collection redraws the grid without copying rows.
        /// </summary>
        public ObservableCollection<WPFChannel> ShowChannels
        {
            set
            {
                _showChannels = value;
                OnPropertyChanged("ShowChannels");
            }
            get { return _showChannels; }
        }
        public WPFChannel SelectedChannel { get; set; }
        public string Field { get; set; }
        #endregion Member Variables
        private float[] calBuffer = new float[1000];

        private Dictionary<Signal, long> pairs = new Dictionary<Signal, long>();

        /// <summary>
        /// Direction letters picked by sign in GPSView_EventDataChanged: indexes 0 and 1 are for
        /// longitude, indexes 2 and 3 for latitude.
        /// </summary>
        private List<string> longLat = new List<string> { "E", "W", "N", "S" };

        /// <summary>
        /// Unit choice lists handed to rows by GPS type in InitChannel: type 4 gets this list, type
        /// 5 the "m" list and type 6 the "km" list.
        /// </summary>
        private List<string> speedUnit = new List<string> { "m/s", "km/h" };

        private List<string> heightUnit = new List<string> { "m" };

        private List<string> kiloUnit = new List<string> { "km" };

        /// <summary>
        /// Set by InitUI; true makes InitUI rebuild the rows, false makes it only re-attach signal
        /// events to the existing rows.
        /// </summary>
        public bool IsReLoad = false;
        #region Constructors
        public GPSView()
        {
            Channels = new ObservableCollection<WPFChannel>();
            // The Loaded handler wires the popups to their buttons, and the Unloaded handler
            // detaches this view from chat processing and from signal events.
            this.Loaded += new RoutedEventHandler(ChannelSetup_Loaded);
            this.Unloaded += new RoutedEventHandler(ChannelSetup_Unloaded);
            InitializeComponent();
            InitDingWeiXiTong();
            // Makes the control its own binding source, so XAML bindings such as ShowChannels
            // resolve against this instance.
            this.DataContext = this;
        }

        /// <summary>
        /// 获取选中的定位系统在combobx的下标
        /// </summary>
        /// <param name="gpsType"></param>
        /// <returns></returns>
        private int GetDingWeiXiTongSelectIndex(int gpsType)
        {
            int result = -1;
            foreach (int index in m_DicGpsType.Keys)
            {
                if (m_DicGpsType[index] == gpsType)
                {
                    result = index;
                    break;
                }
                    
            }
            return result;
        }

        /// <summary>
        /// 初始化定位系统
        /// </summary>
        private void InitDingWeiXiTong()
        {
            // The three texts are added in index order 0, 1, 2, so each entry lines up with the
            // m_DicGpsType key of the same index.
            List<string> list1 = new List<string>();

            m_DicGpsType = new Dictionary<int, int>();
            m_DicGpsType.Add(1, 1);
            m_DicGpsType.Add(2, 2);
            m_DicGpsType.Add(0, 3);

            list1.Add(MultiLanguage.GetText(7531));
            list1.Add(MultiLanguage.GetText(7532));
            list1.Add(MultiLanguage.GetText(7533));

            cmbDingWeiType.ItemsSource = list1;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// 通道设置界面退出前释放资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChannelSetup_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both calls use m_ProcessChatEvent and Channels, so SetParam must have run before the
            // control unloads.
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            UnRegisterSignal();
        }
        /// <summary>
        /// 通道设置界面加载之后，加载当前界面参数。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChannelSetup_Loaded(object sender, RoutedEventArgs e)
        {
            SetPopupPlacementTarget();
        }

        /// <summary>
        /// 设置Popup的PlacementTarget属性到Button,这样才知道如何定位Popup
        /// </summary>
        private void SetPopupPlacementTarget()
        {
            cmONOff.PlacementTarget = btnONOff;
            popGroup.PlacementTarget = btnGroup;
        }

        /// <summary>
        /// ChatBase重载的方法返回Chat对应的UserControl
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// 初始化UI
        /// 通道设置界面，设置界面显示参数的函数可以调用该函数完成对UI的初始化
        /// </summary>
        /// <param name="isLoad"></param>
        public void InitUI(bool isLoad)
        {
            // Rows and the sync checkbox are editable only when the main controller allows
            // parameter changes and the channel configuration is not locked.
            bool canmodify = m_MainController.IsCSCanModifyParam() && !m_MainController.IsChannelLock();

            // Sampling is stopped while the view re-registers and rebuilds, and StartSample at the
            // end restarts it unless a channel needs sampling halted.
            StopSample();

            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            m_ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));
            IsReLoad = isLoad;

            cbSyn.Visibility = m_MainController.GetOnLineGroupChannelManage().IsCanUseGPSSync() ? Visibility.Visible : Visibility.Collapsed;
            cbSyn.IsEnabled = canmodify;
            cbSyn.IsChecked = m_HardWareCtrl.IsUseGPSSync();

            // The handler is detached while the selection is set from the hardware's current type,
            // so a programmatic selection does not call SwitchGPSSystem or pop a message box. It
            // is reattached right after.
            cmbDingWeiType.SelectionChanged -= new SelectionChangedEventHandler(this.cmbDingWeiType_SelectionChanged);
            cmbDingWeiType.Visibility = m_HardWareCtrl.IsSupportSwitchGPSSystem() ? Visibility.Visible : Visibility.Collapsed;
            cmbDingWeiType.SelectedIndex = GetDingWeiXiTongSelectIndex(m_HardWareCtrl.GetGPSSystemType());
            cmbDingWeiType.SelectionChanged += new SelectionChangedEventHandler(this.cmbDingWeiType_SelectionChanged);

            // The channel list is rebuilt only on a reload; otherwise the existing rows are kept
            // and their signal subscriptions are attached again.
            if (IsReLoad)
            {
                InitChannel();
            }
            else
            {
                // Detaching first keeps each signal with a single subscription when InitUI runs
                // repeatedly without a reload.
                UnRegisterSignal();
                RegsiterSignal();
            }

            StartSample();
        }

        /// <summary>
        /// 定位系统切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDingWeiType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection, such as after an unknown hardware type, is ignored instead of
            // throwing on the dictionary lookup.
            if (cmbDingWeiType.SelectedIndex == -1)
                return;

            if(!m_HardWareCtrl.SwitchGPSSystem(m_DicGpsType[cmbDingWeiType.SelectedIndex]))
                DHMsgBox.Show(MultiLanguage.GetText(7535), FenbeVel.DHMsgBoxIcon.Error);
            else
                DHMsgBox.Show(MultiLanguage.GetText(7534), DHMsgBoxIcon.Information);
        }

        /// <summary>
        /// 接口清理,通知界面退出准备
        ///当切换界面的时候，会调用该函数进行资源清理和
        ///销毁引擎。
        /// </summary>
        public void DisposeControl()
        {

        }

        /// <summary>
        /// 设置对象指针，主要是第一次加载调用该接口
        /// 获取调用接口指针。
        /// 引擎程序分启动的时候，会加载所有界面并添加到主界
        /// 面中，每加载一个界面之后会通过界面的.cs程序中提
        /// 供给接口指针供引擎程序使用
        /// </summary>
        /// <param name="maincontroller">获取主控制器句柄</param>
        /// <param name="hardctrl">获取硬件控制器句柄</param>
        /// <param name="process">获取名柄处理句柄，类型在Algorithm.dll类型库中声明</param>
        /// <param name="analysis">获取算法组件句柄</param>
        public void SetParam(IMainController maincontroller, IHardWareCtrl hardctrl,
                                IProcessChatEvent process, AnalysisTime analysis)
        {
            m_MainController = maincontroller;//主控制器
            m_HardWareCtrl = hardctrl;//硬件控制器
            m_ProcessChatEvent = process;//消息处理句柄
            m_AnalysisTime = analysis;//算法组件
        }

        /// <summary>
        /// Returns true as soon as any row's hardware channel reports IsNeedGPSStopSample, and
        /// false when Channels is empty. StartSample and the grid column layout both depend on this
        /// result.
        /// </summary>
        protected bool IsExist59075908Channel()
        {
            for (int i = 0; i < Channels.Count; ++i)
            {
                if (Channels[i].m_HardChannel.IsNeedGPSStopSample())
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 通道设置初始化显示.
        /// </summary>
        private void InitChannel()
        {
            // Must run before Channels is replaced; otherwise the old signals keep calling
            // GPSView_EventDataChanged and the old rows can no longer be reached to detach them.
            UnRegisterSignal();
            List<HardChannel> list = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.GPS_CHANNEL_STYLE);
            Channels = new ObservableCollection<WPFChannel>();
            ShowChannels = new ObservableCollection<WPFChannel>();
            bool isAttribute = m_MainController.IsCSCanModifyParam() && !m_MainController.IsChannelLock();
            foreach (HardChannel hc in list)
            {
                if (hc.IsGPS())
                {
                    Channel_Key key = new Channel_Key(hc);

                    List<Signal> slist = m_AnalysisTime.GetSignalsBaseHardChannel(hc);
                    if (slist == null)
                        continue;
                    foreach (Signal s in slist)
                    {
                        WPFChannel ch = new WPFChannel();
                        ch.Setup = MultiLanguage.GetText(410);
                        ch.SignalStatus = s.IsSignalStatusON() ? 1 : 0;
                        ch.m_HardWareUser = m_HardWareCtrl;
                        ch.Signal = s;
                        ch.MaxValue = (float)s.GetMaxCoordValue();
                        float minValue = (float)s.GetMinCoordValue();
                        ch.MinValue = minValue;
                        ch.m_HardChannel = hc;
                        // IDs are one-based "machine-channel", with the channel number padded to
                        // two digits. Example: machine 0 and channel 4 give "1-05"; machine 0 and
                        // channel 9 give "1-10".
                        ch.ID = string.Format(((hc.m_nMacChnID + 1) > 9 ? "{0}-{1}" : "{0}-0{1}"), hc.m_nMachineID + 1, hc.m_nMacChnID + 1);
                        ch.SignalDetail = s.GetSignalDetail();
                        ch.IsCanModifyParam = isAttribute;
                        GPSChnAttri attr = s.GetAttri() as GPSChnAttri;
                        // Without GPS attributes a row keeps its default GPSType, type name and
                        // unit list.
                        if (attr != null)
                        {
                            int gpsType = attr.m_nGPSType;
                            ch.GPSType = gpsType;
                            ch.GPSTypeStr = Algorithm.GPSSignal.GetGPSName(gpsType);

                            if (gpsType == 4)
                                ch.SpeedUnit = speedUnit;
                            else if (gpsType == 5)
                                ch.SpeedUnit = heightUnit;
                            else if (gpsType == 6)
                                ch.SpeedUnit = kiloUnit;
                        }
                        ch.ValueUnit = s.GetUnit();
                        ch.ChannelName = s.GetName();
                        ch.IsSave = s.IsStoreData();

                        // The signal stores its colour as a packed ARGB int; it is split through
                        // System.Drawing.Color into the channels of a WPF colour.
                        int value = s.GetColor();
                        System.Drawing.Color c = System.Drawing.Color.FromArgb(value);
                        ch.Color = System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);

                        // Subscribed before the row is added, so later edits through the grid or
                        // the setup dialog are pushed to the signal by ch_PropertyChanged.
                        ch.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
                        ShowChannels.Add(ch);
                        Channels.Add(ch);
                    }
                }
            }
            // Subscriptions are attached only after every row exists, because the data handler
            // finds a row by searching Channels for the signal.
            RegsiterSignal();
            // When a channel needs sampling halted, the on/off, colour and setup columns are
            // hidden and the status column fills the remaining width; otherwise the status column
            // goes back to 200 pixels.
            if (IsExist59075908Channel())
            {
                tcONOff.Visibility = Visibility.Collapsed;
                tcColor.Visibility = Visibility.Collapsed;
                tcSetup.Visibility = Visibility.Collapsed;
                tcRealStatus.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
            else
            {
                tcONOff.Visibility = Visibility.Visible;
                tcColor.Visibility = Visibility.Visible;
                tcSetup.Visibility = Visibility.Visible;
                tcRealStatus.Width = new DataGridLength(200, DataGridLengthUnitType.Pixel);
            }
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        private void RegsiterSignal()
        {
            for (int i = 0; i < Channels.Count; ++i)
                Channels[i].Signal.EventDataChanged += new System.EventHandler<DataChangedEventArgs>(GPSView_EventDataChanged);
        }

        /// <summary>
        /// 退出时注销事件
        /// </summary>
        private void UnRegisterSignal()
        {
            for (int i = 0; i < Channels.Count; ++i)
                Channels[i].Signal.EventDataChanged -= new System.EventHandler<DataChangedEventArgs>(GPSView_EventDataChanged);
        }

        /// <summary>
        /// Updates the row for the signal that raised the event with the latest stat-buffer value,
        /// taking a lock on this view while it does so. Longitude and latitude rows also get a
        /// direction letter from the value's sign, while the value keeps its sign. Example: a
        /// longitude of -12.5 shows "W" and "-12.5", and a latitude of 0 shows "N".
        /// </summary>
        private void GPSView_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            lock (this)
            {
                if (Channels == null)
                    return;

                if (Channels.Count == 0)
                    return;

                Signal signal = e.datachangesignal;
                if (signal == null)
                    return;

                // Rows are matched by signal reference; if a signal appeared in more than one row,
                // only the first row would be updated.
                WPFChannel wpfCh = Channels.Where(ch => ch.Signal == signal ).FirstOrDefault();

                if (wpfCh == null)
                    return;

                float value = signal.GetLastStatBufferValue();

                GPSChnAttri attr = signal.GetAttri() as GPSChnAttri;

                switch (attr.m_nGPSType)
                {
                    case 0://经度
                        if (value >= 0)
                            wpfCh.ValueUnit = longLat[0];
                        else
                            wpfCh.ValueUnit = longLat[1];
                        break;
                    case 1://纬度
                        if (value >= 0)
                            wpfCh.ValueUnit = longLat[2];
                        else
                            wpfCh.ValueUnit = longLat[3];
                        break;
                    default:
                        break;
                }
                wpfCh.ForeBrush = System.Windows.Media.Brushes.Black;
                wpfCh.Value = value.ToString();
            }
        }

        /// <summary>
        /// 实时采样
        /// </summary>
        private void StartSample()
        {
            if (!IsExist59075908Channel())
                m_MainController.ScopSample();
        }

        /// <summary>
        /// 停止采样
        /// </summary>
        private void StopSample()
        {
            m_MainController.StopSample(false);
        }

        /// <summary>
        /// Pushes row edits back to the owning signal, keyed on the property name the row raises. A
        /// status of 0 is written as signal status 2, and any other status as 0. A change to either
        /// range bound rewrites both bounds together.
        /// </summary>
        void ch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WPFChannel owner = sender as WPFChannel;
            string name = e.PropertyName;

            switch (name)
            {
                case "ChannelName":
                    owner.Signal.ChangeSignalName(owner.ChannelName);
                    break;
                case "SignalStatus":
                    if (owner.SignalStatus == 0)
                    {
                        owner.Signal.SetSignalStatus(2);
                    }
                    else
                    {
                        owner.Signal.SetSignalStatus(0);
                    }
                    break;
                case "Color":
                    owner.Signal.SetColor(owner.Color.ToArgb());
                    break;
                case "ValueUnit"://单位
                    owner.Signal.SetUnit(owner.ValueUnit);
                    break;
                case "MaxValue":
                case "MinValue":
                    owner.Signal.SetMaxMinCoordValue(owner.MaxValue.Value, owner.MinValue.Value);
                    break;
            }
        }

        private void btnONOff_Click(object sender, RoutedEventArgs e)
        {
            cmONOff.IsOpen = true;
        }
        /// <summary>
        /// 鼠标Down事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            WPFChannel ch = tb.DataContext as WPFChannel;
            // The chosen colour replaces the row colour and is written to the signal as an ARGB
            // int.
            ch.Color = ElriTix.GetColor(ch.Color);
            if (ch.Signal != null)
                ch.Signal.SetColor(ch.Color.ToArgb());
        }
        /// <summary>
        /// 弹出菜单点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmONOff_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.OriginalSource as MenuItem;

            int data = this.ItemsONOff.Items.IndexOf(item);
            List<Channel_Key> listKey = new List<Channel_Key>();
            switch (data)
            {
                case 0://全部开启
                    {
                        foreach (WPFChannel ch in ShowChannels)
                        {
                            ch.SignalStatus = 1;
                            ch.IsSave = true;
                            listKey.Add(new Channel_Key(ch.m_HardChannel));
                        }
                        // The hardware used-flags are changed while sampling is stopped, then
                        // sampling is restarted under the usual StartSample condition.
                        StopSample();
                        m_HardWareCtrl.ChangeChannelUsedFlag(listKey, true);
                        StartSample();
                    }
                    break;
                case 1://全部关闭
                    {
                        foreach (WPFChannel ch in ShowChannels)
                        {
                            ch.SignalStatus = 0;
                            ch.IsSave = false;
                            listKey.Add(new Channel_Key(ch.m_HardChannel));
                        }
                        StopSample();
                        m_HardWareCtrl.ChangeChannelUsedFlag(listKey, false);
                        StartSample();
                    }
                    break;
                default:
                    break;
            }

            // The popup closes after any click, including items other than the first two.
            cmONOff.IsOpen = false;
        }

        /// <summary>
        /// 弹出菜单点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            TextBlock tb = sender as TextBlock;

            GPSSetupWindow setwin = new GPSSetupWindow();

            // The dialog edits the clicked row's WPFChannel directly, so its changes reach the
            // signal through ch_PropertyChanged.
            setwin.DataContext = tb.DataContext;
            // Owning the dialog by the hosting window keeps it above that window while it runs
            // modally.
            setwin.Owner = Window.GetWindow(this);
            setwin.ShowDialog();
        }
        public void RefreshChat()
        {
        }
        public void WaitChatRefresh()
        {
        }
        /// <summary>
        /// Always reports that it is ready to sample, without looking at sampleinfo.
        /// </summary>
        public bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }
        /// <summary>
        /// 采样完成刷新界面
        /// </summary>
        /// <returns></returns>
        public bool EndSample()
        {
            return true;
        }
        /// <summary>
        /// 重计算前准备
        /// </summary>
        /// <param name="ListRunNumber">Run文件序列</param>
        public void StartReCal(List<string> ListRunNumber)
        {

        }
        /// <summary>
        /// 结束重分析
        /// </summary>
        /// <param name="ListRunNumber">Run文件序列</param>
        public void EndReCal(List<string> ListRunNumber)
        {

        }

        /// <summary>
        /// 接口时域FFT处理方法回传此接口调用者所需数据长度，调用者返回修改后Buffer
        /// </summary>
        /// <param name="nBlockSize">Buffer长度</param>
        public void GetMinContinueDataCount(ref int nBlockSize)
        {

        }

        private void btnONOff_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!cmONOff.IsOpen)
                cmONOff.IsOpen = true;
        }

        /// <summary>
        /// Leaving the button always closes the on/off popup.
        /// </summary>
        private void btnONOff_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
                cmONOff.IsOpen = false;
        }

        private void ONOffImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            cmONOff.IsOpen = !cmONOff.IsOpen;
        }

        private void btnGroup_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!popGroup.IsOpen)
                popGroup.IsOpen = true;
        }

        private void btnGroup_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            popGroup.IsOpen = false;
        }

        private void groupImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            popGroup.IsOpen = !popGroup.IsOpen;
        }

        /// <summary>
        /// Closes the popup that belongs to the hovered header grid when the pointer, measured from
        /// its button, is above the button or beside it while not yet below its bottom edge.
        /// Example: for an 80x24 button, a point at (-5, 10) closes it, while (40, 30) keeps it
        /// open as the pointer moves down toward the popup.
        /// </summary>
        private void HeaderGridMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Button OwnerButton = null;
            System.Windows.Controls.Primitives.Popup OwnerPopup = null;
            Grid bottomGrid = sender as Grid;
            if (bottomGrid != null)
            {
                if (bottomGrid == onOffGrid)
                {
                    OwnerButton = btnONOff;
                    OwnerPopup = cmONOff;
                }
                else if (bottomGrid == groupGrid)
                {
                    OwnerButton = btnGroup;
                    OwnerPopup = popGroup;
                }
                else
                    return;

                System.Windows.Point p = e.GetPosition(OwnerButton);

                if (p.Y < 0 || ((p.X < 0 || p.X > OwnerButton.ActualWidth) && p.Y < OwnerButton.ActualHeight))
                {
                    OwnerPopup.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// The GPS sync setting is written with sampling stopped, then sampling is restarted.
        /// </summary>
        private void SynchronizationClick(object sender, RoutedEventArgs e)
        {
            StopSample();
            m_HardWareCtrl.SetGPSSync(cbSyn.IsChecked.Value);
            StartSample();
        }

        /// <summary>
        /// Toggles the clicked grouping item and unchecks the other one, then rebuilds the tab
        /// strip. If the item ends up unchecked, or there are no rows, the tabs stay hidden and the
        /// grid shows every row.
        /// </summary>
        private void GroupItemsClick(object sender, RoutedEventArgs e)
        {
            if (IsExist59075908Channel())
                StopSample();

            tabGroup.Visibility = Visibility.Collapsed;

            // The selection handler is detached before the tabs are cleared, so emptying and
            // refilling them does not replace ShowChannels with a partial collection along the
            // way.
            DelTabSelectionEvent();
            tabGroup.Items.Clear();

            MenuItem item = e.OriginalSource as MenuItem;
            item.IsChecked = !item.IsChecked;
            List<MenuItem> groupMenu = new List<MenuItem> { measureTypemenu, macTypeMenu };
            groupMenu.Where(F => F != item).ToList().ForEach(S => S.IsChecked = false);

            ShowChannels = Channels;
            if (Channels.Count == 0 || !item.IsChecked)
                return;

            Dictionary<string, ObservableCollection<WPFChannel>> groupChannels = null;
            if (item == macTypeMenu)
            {
                groupChannels = GetGroupChannel(GroupType.MacType);
            }
            else if (item == measureTypemenu)
            {
                groupChannels = GetGroupChannel(GroupType.MeasureType);
            }
            if (groupChannels == null || groupChannels.Count == 0)
                return;

            // The first tab holds every channel and is selected, which matches ShowChannels as
            // set above.
            tabGroup.Items.Add(CreateTabItem(MultiLanguage.GetText(7519), Channels));
            foreach (string key in groupChannels.Keys)
            {
                tabGroup.Items.Add(CreateTabItem(key, groupChannels[key]));
            }
            tabGroup.Visibility = Visibility.Visible;
            tabGroup.SelectedIndex = 0;
            // Reattached after SelectedIndex is set, so only later tab clicks swap ShowChannels.
            AddTabSelectionEvent();
        }

        /// <summary>
        /// 获取分组通道
        /// </summary>
        /// <param name="_GroupType"></param>
        /// <returns></returns>
        private Dictionary<string, ObservableCollection<WPFChannel>> GetGroupChannel(GroupType _GroupType)
        {
            Dictionary<string, ObservableCollection<WPFChannel>> dicGroup = new Dictionary<string, ObservableCollection<WPFChannel>>();
            if (_GroupType == GroupType.MacType)
            {
                var Query = from s in Channels
                            group s by s.m_HardChannel.m_nMachineID into t
                            orderby t.Key
                            select t;

                if (Query != null && Query.Count() > 0)
                {
                    foreach (var item in Query)
                    {
                        // Headers are one-based machine numbers followed by a localized suffix;
                        // for example, machine ID 0 gives "1" plus the suffix.
                        string header = (item.Key + 1).ToString() + MultiLanguage.GetText(7520);//机箱
                        if (!dicGroup.Keys.Contains(item.Key.ToString()))
                        {
                            dicGroup.Add(header, new ObservableCollection<WPFChannel>());
                        }
                        foreach (var ch in item)
                        {
                            dicGroup[header].Add(ch);
                        }
                    }
                }
            }
            else if (_GroupType == GroupType.MeasureType)
            {
                var Query = from s in Channels
                            group s by s.GPSTypeStr into t
                            orderby t.Key
                            select t;

                if (Query != null && Query.Count() > 0)
                {
                    foreach (var item in Query)
                    {
                        if (!dicGroup.Keys.Contains(item.Key))
                        {
                            dicGroup.Add(item.Key, new ObservableCollection<WPFChannel>());
                        }
                        foreach (var ch in item)
                        {
                            dicGroup[item.Key].Add(ch);
                        }
                    }
                    // The type groups are rebuilt by adding only the six known WPFChannel type
                    // names in a fixed sequence, so a group whose name is not one of them gets no
                    // tab.
                    Dictionary<string, ObservableCollection<WPFChannel>> tempGroup = new Dictionary<string, ObservableCollection<WPFChannel>>();

                    if (dicGroup.Keys.Contains(WPFChannel.GPS_TYPE_LONG))
                    {
                        tempGroup.Add(WPFChannel.GPS_TYPE_LONG, dicGroup[WPFChannel.GPS_TYPE_LONG]);
                    }
                    if (dicGroup.Keys.Contains(WPFChannel.GPS_TYPE_LAT))
                    {
                        tempGroup.Add(WPFChannel.GPS_TYPE_LAT, dicGroup[WPFChannel.GPS_TYPE_LAT]);
                    }
                    if (dicGroup.Keys.Contains(WPFChannel.GPS_TYPE_SPEED))
                    {
                        tempGroup.Add(WPFChannel.GPS_TYPE_SPEED, dicGroup[WPFChannel.GPS_TYPE_SPEED]);
                    }
                    if (dicGroup.Keys.Contains(WPFChannel.GPS_TYPE_VISCOUNT))
                    {
                        tempGroup.Add(WPFChannel.GPS_TYPE_VISCOUNT, dicGroup[WPFChannel.GPS_TYPE_VISCOUNT]);
                    }
                    if (dicGroup.Keys.Contains(WPFChannel.GPS_TYPE_TRACKCOUNT))
                    {
                        tempGroup.Add(WPFChannel.GPS_TYPE_TRACKCOUNT, dicGroup[WPFChannel.GPS_TYPE_TRACKCOUNT]);
                    }
                    if (dicGroup.Keys.Contains(WPFChannel.GPS_TYPE_Height))
                    {
                        tempGroup.Add(WPFChannel.GPS_TYPE_Height, dicGroup[WPFChannel.GPS_TYPE_Height]);
                    }
                    dicGroup = tempGroup;
                }
            }
            return dicGroup;
        }

        /// <summary>
        /// 创建选项卡
        /// </summary>
        /// <param name="headText"></param>
        /// <param name="itemTab"></param>
        /// <returns></returns>
        private TabItem CreateTabItem(string headText, object itemTab)
        {
            Style dhStyle = (Style)this.FindResource("DHTabItemStyle2");
            TabItem tabitem = new TabItem();
            tabitem.Header = headText;
            tabitem.Style = dhStyle;
            tabitem.Tag = itemTab;
            return tabitem;
        }

        /// <summary>
        /// 选项卡改变选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabItem selectItem = tabGroup.SelectedItem as TabItem;
            if (selectItem == null)
                return;

            ObservableCollection<WPFChannel> groupChannels = selectItem.Tag as ObservableCollection<WPFChannel>;
            if (groupChannels == null)
                return;

            ShowChannels = groupChannels;
        }

        /// <summary>
        /// 添加tab事件
        /// </summary>
        private void AddTabSelectionEvent()
        {
            tabGroup.SelectionChanged += new SelectionChangedEventHandler(tabGroup_SelectionChanged);
        }
        /// <summary>
        /// 删除tab事件
        /// </summary>
        private void DelTabSelectionEvent()
        {
            tabGroup.SelectionChanged -= new SelectionChangedEventHandler(tabGroup_SelectionChanged);
        }
        #endregion
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property when anything is subscribed, which the
        /// ShowChannels setter relies on to refresh the grid.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
