/*
 * Lets the user choose, for each hardware group, an interface type and an instrument type, and
 * edit COM port and baud rate settings and the firewall state. SetParam builds one WpfGroup per
 * group, and each selection change runs ChangeCurrentGroup. That call fills the COM lists, creates
 * a sub-view for the group's configured pair, fills the interface and instrument combos, and
 * refreshes the view. The sub-view sits in viewPannel only while the selected pair equals the
 * configured pair. On OK, confirmed selections are written to the query store and the application
 * restarts. Handlers are detached while combos are filled in code, then called once by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;
namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// CommonView.xaml 的交互逻辑
    /// </summary>
    public partial class CommonView : UserControl, IInterfaceView
    {
        private ObservableCollection<WpfGroup> m_Groups = null;
        public CommonView()
        {
            // The combos bind to KeyValue items: they show the Value text and select by Key.
            InitializeComponent();
            this.cmbInstrumentType.DisplayMemberPath = "Value";
            this.cmbInstrumentType.SelectedValuePath = "Key";
            this.cmbInterface.DisplayMemberPath = "Value";
            this.cmbInterface.SelectedValuePath = "Key";

            // The collection is bound once here; InitMultiHardWareGroup later clears and refills
            // it, so the binding stays in place.
            m_Groups = new ObservableCollection<WpfGroup>();
            cmbMultiHardWareGroup.ItemsSource = m_Groups;
        }
        #region IInterfaceView 成员
        //初始化数据
        public void SetParam(IMainController maincontrol)
        {
            // Both references are stored first because InitMultiHardWareGroup and everything it
            // calls read them.
            m_MainController = maincontrol;
            m_HardWareCtrl = maincontrol.GetHardWareCtrl();
            InitMultiHardWareGroup();
            SetFirewall();
            // These subscriptions are removed in Dispose with matching handlers, so Dispose needs
            // SetParam to have run first.
            m_HardWareCtrl.MacLinkChanged += new EventHandler<EventArgs>(InterfaceWindow_MacLinkChanged);
            m_HardWareCtrl.EventRecSampleSample += new EventHandler<ReconnectEventArgs>(m_HardWareCtrl_EventRecSampleSample);
        }
        
        /// <summary>
        /// 检测是否都已连接成功，如果连接成功则关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_HardWareCtrl_EventRecSampleSample(object sender, ReconnectEventArgs e)
        {
            // The owner window closes only when the online group reports that every channel is
            // linked; until then each reconnect event does nothing.
            bool blink = m_MainController.GetOnLineGroupChannelManage().IsAllLink();
            if (blink)
            {
                OwnerWindow.Close();
            }
        }
        /// <summary>
        /// 初始化多硬件组件
        /// </summary>
        private void InitMultiHardWareGroup()
        {
            List<int> defInstrumentType = null;
            List<int> defInterfaceType = null;
            // defInstrumentType and defInterfaceType are read in parallel by index. In
            // multi-hardware mode, each index becomes one group.
            m_MainController.GetDefInstrumentTypeAndInterfaceType(out defInstrumentType, out defInterfaceType);

            bool isMultiHardWareManage = m_MainController.IsMultiHardWareManage();
            cmbMultiHardWareGroup.Visibility = GetVisibility(isMultiHardWareManage);
            // Detached so that clearing the list and setting SelectedIndex below don't trigger
            // ChangeCurrentGroup early; it is run exactly once by the direct call further down.
            cmbMultiHardWareGroup.SelectionChanged -= new SelectionChangedEventHandler(cmbMultiHardWareGroup_SelectionChanged);
            m_Groups.Clear();
            if (isMultiHardWareManage)
            {
                // The option list is indexed with the same i as the default lists, so it must hold
                // at least as many entries as defInstrumentType.
                List<KeyValueDict> l_Options = AuthQuery.GetAllGroupInterfaceInstrument();
                for (int i = 0; i < defInstrumentType.Count; i++)
                {
                    string interfaceNodeName = "InterfaceType";
                    string instrumentNodeName = "InstrumentType";
                    // Node names get a suffix from the second group on. Index 0 uses
                    // "InterfaceType", index 1 uses "InterfaceType2", index 2 uses
                    // "InterfaceType3", and the instrument names follow the same pattern.
                    // btnOK_Click writes the selections under these names.
                    if (i > 0)
                    {
                        interfaceNodeName += (i + 1).ToString();
                        instrumentNodeName+= (i + 1).ToString();
                    }
                    WpfGroup group = new WpfGroup(true, i, defInterfaceType[i], defInstrumentType[i], interfaceNodeName, instrumentNodeName, l_Options[i]);
                    m_Groups.Add(group);
                }
            }
            else
            {
                // With a single group there are no per-index defaults. The single default pair and
                // the plain node names are used instead.
                int instruemntType = 0;
                int interfaceType = 0;
                m_MainController.GetDefaultInstrumentInfo(out instruemntType, out interfaceType);
                WpfGroup group = new WpfGroup(false, 0, interfaceType, instruemntType, "InterfaceType", "InstrumentType", AuthQuery.GetInterfaceInstrument());
                m_Groups.Add(group);
            }
            // Index 0 always exists here, because both branches add at least one group. The
            // handler is then called directly, since it was detached.
            cmbMultiHardWareGroup.SelectedIndex = 0;
            cmbMultiHardWareGroup_SelectionChanged(null, null);
            cmbMultiHardWareGroup.SelectionChanged += new SelectionChangedEventHandler(cmbMultiHardWareGroup_SelectionChanged);
        }

        private void cmbMultiHardWareGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChangeCurrentGroup();
        }
        /// <summary>
        /// 切换当前组
        /// </summary>
        private void ChangeCurrentGroup()
        {
            // The later steps read this group's configured pair rather than the pair the user
            // selects.
            WpfGroup currentGroup = GetCurrentGroup();
            int configInstrumentType = currentGroup.ConfigInstrumentType;
            int configInterfaceType = currentGroup.ConfigInterfaceType;
            //波特率和端口显示与否
            InitComBoteRate(configInterfaceType, configInstrumentType);
            //创建View
            CreatetView(configInstrumentType, configInterfaceType);
            //硬件和仪器显示
            InitInterfaceInstrument();
            //刷新当前View
            RefreshCurrentView();
        }
        /// <summary>
        /// 刷新当前视图
        /// </summary>
        private void RefreshCurrentView()
        {
            // Nothing to refresh while no sub-view has been created. The view decides whether a
            // refresh is needed through IsNeedRefresh.
            if (m_View == null)
            {
                return;
            }
            if (m_View.IsNeedRefresh)
            {
                m_View.RefreshUI();
            }
        }
        /// <summary>
        /// 改变baseView的显示状态
        /// </summary> 
        private void ChangeBaseViewVisibility(bool isVisibility)
        {
            //隐藏掉状态信息
            m_TbTipInfo.Visibility = Visibility.Collapsed;
            // The panel is always emptied first, so passing false leaves it blank, and a stale
            // view is never left attached.
            viewPannel.Child = null;
            if (!isVisibility)
            {
                return;
            }
            if (m_View != null)
            {
                viewPannel.Child = m_View;
                ViewType vType = m_View.ViewType;
                // The tip text is shown only for network and USB views; the other view types keep
                // it hidden.
                if (vType == ViewType.Net || vType == ViewType.Usb)
                {
                    m_TbTipInfo.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Given to each sub-view as its RefreshTipInfo callback, so views can set this text
        /// without knowing the control.
        /// </summary>
        private void RefreshTipInfo(string tipInfo)
        {
            m_TbTipInfo.Text = tipInfo;
        }
        //防火墙，如果防火墙开启，则显示处于关闭状态，如果处于关闭状态则显示处于开启状态
        private void SetFirewall()
        {
            Boolean isFireWallStatus = false;
            // Called with null to read the current status. A null result means no status is
            // available, so the whole firewall panel is hidden and the texts are left as they
            // were.
            Object o = NetUtil.GetSetFirewallStatus(null);
            if (o == null)
            {
                this.spFireWall.Visibility = Visibility.Collapsed;
                return;
            }
            isFireWallStatus = (bool)o;
            // When enabled, the button, the status text and the notice use text 1122, the
            // "InterOn" image and red. When disabled, they use text 1123, "InterOff", black, and
            // an empty notice.
            if (isFireWallStatus)
            {
                btnFireWallText.Text = MultiLanguage.GetText(1122);
                runStatus.Text = MultiLanguage.GetText(1122);
                btnFireWallImage.Source = (BitmapImage)this.FindResource("InterOn");
                btnFireWallText.Foreground = Brushes.Red;
                tbStatus.Foreground = Brushes.Red;
                this.txtFireWall.Text = MultiLanguage.GetText(1139);
            }
            else
            {
                btnFireWallText.Text = MultiLanguage.GetText(1123);
                runStatus.Text = MultiLanguage.GetText(1123);
                btnFireWallImage.Source = (BitmapImage)this.FindResource("InterOff");
                btnFireWallText.Foreground = Brushes.Black;
                tbStatus.Foreground = Brushes.Black;
                this.txtFireWall.Text = string.Empty;
            }
        }
        //设置波特率
        private void cmbBoteRate_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Shared by the baud rate combo, the single COM combo and the multi COM combo. The
            // configured instrument type decides whether several ports or one port are pushed to
            // the hardware.
            int instrumentType = GetCurrentGroupConfigInstrumentType();
            switch (instrumentType)
            {
                //一体化板卡，单COM
                case (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5920:
                case (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5920D:
                case (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5960D:
                    {
                        // The 5920, 5920D and 5960D types take a list of checked ports. Each port
                        // becomes one Channel_Key_Value entry, with the port number in m_bStatus
                        // and the baud rate in m_nValue3.
                        System.Collections.Generic.List<CheckItem> items = cmbMultiCom.SelectedItems;
                        // Nothing is sent unless at least one port is checked and a baud rate is
                        // selected.
                        if (items.Count > 0 && cmbBoteRate.SelectedItem != null)
                        {
                            int boteRate = (int)cmbBoteRate.SelectedItem;
                            List<Channel.Channel_Key_Value> serialPortList = new List<Channel.Channel_Key_Value>();
                            foreach (CheckItem checkItem in items)
                            {
                                string port = checkItem.Text;
                                int p = 0;
                                if (!string.IsNullOrEmpty(port))
                                {
                                    // Port numbers come from the item text after its three-letter
                                    // prefix, which the Init methods build as "COM" plus the
                                    // number. For example, "COM7" gives 7.
                                    p = port.Remove(0, 3).ToInt();
                                }
                                Channel.Channel_Key_Value key_Value = new Channel_Key_Value(null);
                                key_Value.m_bStatus = p;
                                key_Value.m_nValue3 = boteRate;
                                serialPortList.Add(key_Value);
                            }
                            m_HardWareCtrl.SetPortAndBoundrate(serialPortList);
                        }
                        return;
                    }
                default:
                    {
                        //单COM 口的硬件
                        int boeteRate;
                        int port;
                        // Starts from the stored pair, so a combo with no selection keeps its
                        // stored value. For example, with stored port 3 and baud 9600, choosing
                        // COM5 and no baud sends (5, 9600).
                        m_HardWareCtrl.GetPortAndBoundrate(out port,out boeteRate);
                        if (cmbBoteRate.SelectedItem != null)
                        {
                            boeteRate = (int)cmbBoteRate.SelectedItem;
                        }
                        if (cmbSignleCom.SelectedItem is CheckItem)
                        {
                            CheckItem item = this.cmbSignleCom.SelectedItem as CheckItem;
                            string portStr = item.Text;
                            if (!string.IsNullOrEmpty(portStr))
                            {
                                port = portStr.Remove(0, 3).ToInt();
                            }
                        }
                        m_HardWareCtrl.SetPortAndBoundrate(port, boeteRate);
                        break;
                    }
            }
        }

        //设置选择的仪器
        private void cmbInstrumentType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WpfGroup currentGroup = GetCurrentGroup();
            if (cmbInstrumentType.SelectedItem != null)
            {
                // Remembers the user's choice on the group, so cmbInterface_SelectionChanged can
                // select it again after the instrument list is rebuilt.
                currentGroup.m_CurrentSelectInstrumentType = ((KeyValue)cmbInstrumentType.SelectedItem).Key.ToInt();
            }

            int interfaceType = GetCurrentGroupSelectInterfaceType();
            int instrumentType = GetCurrentGroupSelectInstrumentType();
            // The sub-view belongs to the configured pair, so it is shown only when both selected
            // types match it. Any other choice leaves the panel empty until the configuration is
            // saved and the application restarts.
            if (interfaceType == currentGroup.ConfigInterfaceType && instrumentType == currentGroup.ConfigInstrumentType)
            {
                ChangeBaseViewVisibility(true);
            }
            else
            {
                ChangeBaseViewVisibility(false);
            }

            IsShowBoteRateCom(interfaceType, instrumentType, currentGroup.ConfigInterfaceType);
        }
        private void cmbInterface_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Detached while the instrument list is replaced and a selection is set, so that this
            // is not handled several times. The direct call at the end handles it once.
            cmbInstrumentType.SelectionChanged -= new SelectionChangedEventHandler(cmbInstrumentType_SelectionChanged);
            if (cmbInterface.SelectedItem != null)
            {

                WpfGroup currentGroup = GetCurrentGroup();
                KeyValue currentKeyValue = (KeyValue)cmbInterface.SelectedItem;
                // InterfaceOpotion maps each interface entry to the instruments allowed with it.
                // The lookup uses the same KeyValue objects bound to cmbInterface, which
                // InitInterfaceInstrument stores as the dictionary keys.
                KeyValueList currentvalue = currentGroup.InterfaceOpotion[currentKeyValue];

                cmbInstrumentType.ItemsSource = currentvalue;
                if (currentvalue.Count > 0)
                {
                    //设置选择
                    foreach (KeyValue kv in currentvalue)
                    {
                        // The group's remembered instrument is selected again if the new list
                        // contains it. Otherwise the first instrument is selected.
                        if (kv.Key.ToInt() == currentGroup.m_CurrentSelectInstrumentType)
                        {
                            cmbInstrumentType.SelectedItem = kv;
                            break;
                        }
                    }
                    if (cmbInstrumentType.SelectedItem == null)
                    {
                        cmbInstrumentType.SelectedIndex = 0;
                    }
                }
                //界面可能会不一样
                currentGroup.m_CurrentSelectInterfaceType = ((KeyValue)cmbInterface.SelectedItem).Key.ToInt();
            }
            // Runs even when no interface is selected, so the view visibility and the COM controls
            // are always brought up to date.
            cmbInstrumentType_SelectionChanged(null, null);
            cmbInstrumentType.SelectionChanged += new SelectionChangedEventHandler(cmbInstrumentType_SelectionChanged);
        }
        //设置防火墙防护状态
        private void btnFireWall_Click(object sender, RoutedEventArgs e)
        {
            //防火墙防护状态
            bool isEnable = (bool)NetUtil.GetSetFirewallStatus(null);
            //单击按钮则改变防火墙防护状态
            NetUtil.GetSetFirewallStatus(!isEnable);

            //改变界面显示
            SetFirewall();
        }
        //确定修改
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //判断硬件是否冲突
            List<string> lstTip = new List<string>();
            foreach (WpfGroup group in m_Groups)
            {
                //提示
                string tip = group.GetTipMessage();
                if (!string.IsNullOrEmpty(tip))
                {
                    lstTip.Add(tip);
                }
            }
            //判断是否冲突
            string strTip;
            if (lstTip.Count > 0)
            {
                if (m_MainController.IsMultiHardWareManage())
                {
                    // In multi-hardware mode the tips are joined into one message. With two tips A
                    // and B, it reads text 31614 + 31616 + A + 31616 + B + 31617. In single mode
                    // only the first tip is used.
                    strTip = MultiLanguage.GetText(31614) + MultiLanguage.GetText(31616);
                    for (int i = 0; i < lstTip.Count;i++ )
                    {
                        strTip += lstTip[i];
                        if(i == lstTip.Count - 1)
                        {
                            strTip+=MultiLanguage.GetText(31617);
                        }
                        else
                        {
                            strTip+= MultiLanguage.GetText(31616);
                        }
                    }
                }
                else
                {
                    strTip = lstTip[0];
                }
            }
            else
            {
                strTip = "";
            }

            //简单处理
            if (string.IsNullOrEmpty(strTip))
            {
                OwnerWindow.Close();
                return;
            }
            // If the user declines, the window stays open and nothing is saved.
            bool isModify = DHMsgBox.Show(strTip, DHMsgBoxIcon.Question, null, false);
            if (isModify)
            {
                // Each group's selected types are stored as strings under that group's own node
                // names.
                foreach (WpfGroup group in m_Groups)
                {
                    //硬件配置
                    this.m_MainController.GetQuery().WriteDataValue(group.InterfaceNodeName,group.m_CurrentSelectInterfaceType.ToString());
                    this.m_MainController.GetQuery().WriteDataValue(group.InstrumentNodeName,group.m_CurrentSelectInstrumentType.ToString());
                }
                // Set before the windows close, so the code that owns this control can read it
                // afterwards.
                IsCloseSoftWare = true;
                OwnerWindow.Close();

                //重新启动软件
                Application.Current.MainWindow.Close();
                Utility.Restart();
            }
        }
        //取消修改
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            
            OwnerWindow.Close();
        }
        //初始化波特率和串口选择，根据硬件类型
        private void InitComBoteRate(int configInterfaceType, int configInstrumentType)
        {
            //COM口硬件
            if (configInterfaceType == (int)INSTRUMENT_INTERFACE_TYPE.INTERFACE_TYPE_COM)
            {
                // The change handler is detached while the lists are filled, so setting
                // ItemsSource and selections in code does not write port or baud values back to
                // the hardware. Non-COM configurations leave these combos as they were.
                cmbBoteRate.SelectionChanged -= new SelectionChangedEventHandler(cmbBoteRate_SelectionChanged);
                cmbSignleCom.SelectionChanged -= new SelectionChangedEventHandler(cmbBoteRate_SelectionChanged);
                cmbMultiCom.SelectionChanged -= new RoutedEventHandler(cmbBoteRate_SelectionChanged);
                // Both the multi-port list and the single-port list are filled. IsShowBoteRateCom
                // later shows only the one that matches the selected instrument type.
                Init3819Com();
                Init5906Com();
                InitBoteRate(configInstrumentType);
                cmbBoteRate.SelectionChanged += new SelectionChangedEventHandler(cmbBoteRate_SelectionChanged);
                cmbSignleCom.SelectionChanged += new SelectionChangedEventHandler(cmbBoteRate_SelectionChanged);
                cmbMultiCom.SelectionChanged += new RoutedEventHandler(cmbBoteRate_SelectionChanged);
            }
        }
        private void CreatetView(int configInstrumentType,int configInterfaceType)
        {
            // The previous view's callbacks are removed and the view is disposed before a new one
            // is built.
            DisposeCurrentView();
            BaseView currentView = null;
            //OpenVire
            if (configInstrumentType == (int)INSTRUMENT_TYPE.INSTR_OpenVire)
            {
                currentView = new OpenView();
            }
                //虚拟
            else if (configInstrumentType == (int)INSTRUMENT_TYPE.INSTR_UNKNOWN)
            {
                if (configInterfaceType == (int)INSTRUMENT_INTERFACE_TYPE.INTERFACE_TYPE_COM)
                {
                    currentView = new ComView();
                }
                else
                {
                    currentView = new NetView();
                }
            }
            else if (configInstrumentType == (int)INSTRUMENT_TYPE.INSTE_DG2000)
            {
                if (configInterfaceType == (int)INSTRUMENT_INTERFACE_TYPE.INTERFACE_TYPE_USB)
                {
                    currentView = new UsbView();
                }
                else
                {
                    currentView = new NetView();
                }
            }
            else
            {
                //判断是否为配置文件中登记的采集仪器
                bool isExist = IniCfgQuery.IsExistMoveInstr(configInstrumentType, configInterfaceType);
                if (isExist)
                {
                    currentView = new NetView();
                }
                else
                {
                    switch ((INSTRUMENT_INTERFACE_TYPE)configInterfaceType)
                    {
                        case INSTRUMENT_INTERFACE_TYPE.INTERFACE_TYPE_COM:
                            currentView = new ComView();
                            break;
                        case INSTRUMENT_INTERFACE_TYPE.INTERFACE_TYPE_USB:
                            currentView = new UsbView();
                            break;
                        default:
                            currentView = new PCIView();
                            break;
                    }
                }
            }
            if(currentView == null)
            {
                return;
            }
            // The view reads the configured types through these callbacks rather than through
            // stored copies, so it always sees the group that is selected now.
            currentView.GetCurrentGroupConfigInstrumentType += new Func<int>(GetCurrentGroupConfigInstrumentType);
            currentView.GetCurrentGroupConfigInterfaceType += new Func<int>(GetCurrentGroupConfigInterfaceType);
            currentView.RefreshTipInfo += new Action<string>(RefreshTipInfo);
            currentView.m_OwnerWindow = this.OwnerWindow;
            // The callbacks and the owner window are set before SetParam, so they are available
            // while the view sets itself up. m_View is replaced only afterwards.
            currentView.SetParam(m_MainController);
            m_View = currentView;
        }
        private void Init5906Com()
        {
            int port;
            int boteRate;
            // Only the stored port is used here; the baud rate is filled separately by
            // InitBoteRate.
            m_HardWareCtrl.GetPortAndBoundrate(out port, out boteRate);
            List<int> portList = m_HardWareCtrl.GetShowPortList();
            ObservableCollection<CheckItem> items = new ObservableCollection<CheckItem>();
            CheckItem defaultPort = null;
            for (int i = 0; i < portList.Count; i++)
            {
                // Items are unchecked and named "COM" plus the number, which
                // cmbBoteRate_SelectionChanged later parses back.
                CheckItem item = CheckItem.CreateCheckItem("COM" + portList[i].ToString(), false);
                items.Add(item);
                if (port == portList[i])
                {
                    // Selects the item whose number matches the stored port. If no listed port
                    // matches, defaultPort stays null and nothing is selected.
                    defaultPort = item;
                }
            }
            cmbSignleCom.ItemsSource = items;
            cmbSignleCom.SelectedItem = defaultPort;
        }
        //多COM口硬件
        private void Init3819Com()
        {
            List<Channel.Channel_Key_Value> portAndBoundrate;
            m_HardWareCtrl.GetPortAndBoundrate(out portAndBoundrate);
            // A null list from the hardware is treated as empty, so no ports are checked.
            if (portAndBoundrate == null)
            {
                portAndBoundrate = new List<Channel.Channel_Key_Value>();
            }
            List<int> ports = portAndBoundrate.Select(s => s.m_bStatus).ToList();
            if (ports == null)
            {
                ports = new List<int>();
            }
            List<int> portList = m_HardWareCtrl.GetShowPortList();
            ObservableCollection<CheckItem> items = new ObservableCollection<CheckItem>();
            List<CheckItem> checkItems = new List<CheckItem>();
            for (int i = 0; i < portList.Count; i++)
            {
                int port = portList[i];
                bool isCheck = false;
                // A listed port is checked if it appears in any stored entry's m_bStatus. The
                // checked items also become the combo's SelectedItems.
                if (ports.Contains(port))
                {
                    isCheck = true;
                }
                CheckItem item = CheckItem.CreateCheckItem("COM" + port.ToString(), isCheck);
                if (isCheck)
                {
                    checkItems.Add(item);
                }
                items.Add(item);
            }
            cmbMultiCom.ItemsSource = items;
            cmbMultiCom.SelectedItems = checkItems;
        }
        //初始化波特率
        private void InitBoteRate(int configInstrumentType)
        {
            // Cleared first so repeated group switches don't add the standard rates twice.
            cmbBoteRate.Items.Clear();
            //波特率
            WpfExtFun.InitBoteRate(cmbBoteRate);
            //使用数据库里面的波特率值
            int boteRate = 0;
            switch (configInstrumentType)
            {
                //一体化板卡，单COM
                case (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5920:
                case (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5920D:
                case (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5960D:
                    {
                        List<Channel.Channel_Key_Value> portAndBoundrate;
                        m_HardWareCtrl.GetPortAndBoundrate(out portAndBoundrate);
                        // For the multi-port types, the rate comes from the first stored entry.
                        // With no entries it stays 0.
                        if (portAndBoundrate != null && portAndBoundrate.Count > 0)
                        {
                            boteRate = (int)portAndBoundrate[0].m_nValue3;
                        }
                        break;
                    }
                default:
                    {
                        //单COM 口的硬件
                        int port;
                        // Single-port hardware reads its one stored port and baud pair, and only
                        // the baud rate is used.
                        m_HardWareCtrl.GetPortAndBoundrate(out port, out boteRate);
                        break;
                    }
            }
            cmbBoteRate.SelectedItem = boteRate;
        }
        /// <summary>
        /// 判断波特率COM口是否显示
        /// </summary>
        /// <param name="interfaceType">选择的硬件类型</param>
        /// <param name="instrumentType">选择的仪器类型</param>
        private void IsShowBoteRateCom(int interfaceType,int instrumentType,int configInterfaceType)
        {
            //波特率COM口显示的条件，选择的硬件类型是COM 且选择的是配置界面
            bool isShow = false;
            // Shown only when the selected interface is COM and is also the configured interface,
            // which is the case where a COM sub-view applies.
            if (interfaceType == (int)INSTRUMENT_INTERFACE_TYPE.INTERFACE_TYPE_COM && interfaceType == configInterfaceType)
            {
                isShow = true;
            }

            //显示，初始化COM
            tbBoteRate.Visibility = (isShow ? Visibility.Visible : Visibility.Hidden);
            cmbBoteRate.Visibility = (isShow ? Visibility.Visible : Visibility.Collapsed);
            tbCom.Visibility =  (isShow ? Visibility.Visible : Visibility.Hidden);

            //要显示的
            bool isSingleCom = false;
            bool isMultiCom = false;
            if (isShow)
            {
                // The decision uses the selected instrument type. The three multi-port types show
                // the checkbox list, and any other type shows the single port combo. When isShow
                // is false, both stay collapsed.
                switch (instrumentType)
                {
                    //一体化板卡，单COM
                    case (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5920:
                    case (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5920D:
                    case (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5960D:
                        {
                            isMultiCom = true;
                            break;
                        }
                    default:
                        {
                            isSingleCom = true;
                            break;
                        }
                }
            }
            cmbSignleCom.Visibility = GetVisibility(isSingleCom);
            cmbMultiCom.Visibility = GetVisibility(isMultiCom);
        }
        /// <summary>
        /// 初始化硬件和仪器
        /// </summary>
        private void InitInterfaceInstrument()
        {
            WpfGroup currentGroup = GetCurrentGroup();
            KeyValueDict interfaceOpt = currentGroup.InterfaceOpotion;
            // Works on a copy of the keys, so entries can be removed and added again while
            // looping.
            List<KeyValue> interfaceKeys = interfaceOpt.Keys.ToList();
            for (int i = 0; i < interfaceKeys.Count; i++)
            {
                KeyValueList instruments = interfaceOpt[interfaceKeys[i]];
                // Each entry is removed and then added again under a new key object whose display
                // name comes from the config. This changes the group's own dictionary, so the
                // names are reloaded each time the group becomes current.
                interfaceOpt.Remove(interfaceKeys[i]);

                //改变硬件和仪器的名称从文件中读出来
                for (int j = 0; j < instruments.Count; j++)
                {
                    // Instrument names depend on the instrument and interface pair, so the
                    // original interface key is read before it is replaced below.
                    instruments[j] = new KeyValue
                    {
                        Key = instruments[j].Key,
                        Value = Channel.IniCfgQuery.GetInstrumentName(instruments[j].Key.ToInt(), interfaceKeys[i].Key.ToInt()),
                    };
                }
                interfaceKeys[i] = new KeyValue
                {
                    Key = interfaceKeys[i].Key,
                    Value = Channel.IniCfgQuery.GetInterfaceName(interfaceKeys[i].Key.ToInt()),
                };
                interfaceOpt.Add(interfaceKeys[i], instruments);
            }

            // Detached while the combo is filled and a selection is set. It is then called
            // directly once, which also rebuilds the instrument list.
            cmbInterface.SelectionChanged -= new SelectionChangedEventHandler(cmbInterface_SelectionChanged);
            cmbInterface.ItemsSource = interfaceOpt.Keys;
            if (interfaceOpt.Count > 0)
            {
                //设置选择
                foreach (KeyValue kv in interfaceOpt.Keys)
                {
                    // The group's remembered interface is selected again if present. Otherwise the
                    // first interface is selected.
                    if (kv.Key.ToInt() == currentGroup.m_CurrentSelectInterfaceType)
                    {
                        cmbInterface.SelectedItem = kv;
                        break;
                    }
                }
                if (cmbInterface.SelectedItem == null)
                {
                    cmbInterface.SelectedIndex = 0;
                }
            }
            cmbInterface_SelectionChanged(null, null);
            cmbInterface.SelectionChanged += new SelectionChangedEventHandler(cmbInterface_SelectionChanged);
        }
        /// <summary>
        /// 是否支持多硬件接入
        /// </summary>
        private bool IsSupportMultiHardWare
        {
            get
            {
                // True only when the stored value is exactly "1". An empty or missing value counts
                // as false.
                return m_MainController.GetQuery().GetDataValue("MultiHardWareManage") == "1";
            }
        }

        /// <summary>
        /// 设置可视状态
        /// </summary>
        /// <param name="isVisible"></param>
        private Visibility GetVisibility(bool isVisible)
        {
            // False gives Collapsed rather than Hidden, so the control also gives up its layout
            // space.
            if (!isVisible)
            {
                return Visibility.Collapsed;
            }
      
            return Visibility.Visible;
        }
        /// <summary>
        /// 当前Group的配置的硬件类型
        /// </summary>
        /// <returns></returns>
        private int GetCurrentGroupConfigInterfaceType()
        {
            return GetCurrentGroup().ConfigInterfaceType;
        }
        /// <summary>
        /// 当前Group的配置的仪器类型
        /// </summary>
        /// <returns></returns>
        private int GetCurrentGroupConfigInstrumentType()
        {
            return GetCurrentGroup().ConfigInstrumentType;
        }
        /// <summary>
        /// 当前Group的选中的硬件类型
        /// </summary>
        /// <returns></returns>
        private int GetCurrentGroupSelectInterfaceType()
        {
            return GetCurrentGroup().m_CurrentSelectInterfaceType;
        }
        /// <summary>
        /// 当前Group的选中的仪器类型
        /// </summary>
        /// <returns></returns>
        private int GetCurrentGroupSelectInstrumentType()
        {
            return GetCurrentGroup().m_CurrentSelectInstrumentType;
        }

        /// <summary>
        /// 当前Group
        /// </summary>
        /// <returns></returns>
        private WpfGroup GetCurrentGroup()
        {
            // Returns null when nothing is selected. Callers use the result directly, so they rely
            // on InitMultiHardWareGroup having selected index 0.
            return cmbMultiHardWareGroup.SelectedItem as WpfGroup;
        }

        /// <summary>
        /// 是否关闭软件
        /// </summary>
        public bool IsCloseSoftWare
        {
            // Set to true only in btnOK_Click, after the user confirms and just before the
            // restart.
            get;
            set;
        }
        /// <summary>
        /// 获取ViewControl
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }
        public void Dispose()
        {
            //事件解引用
            m_HardWareCtrl.MacLinkChanged -= new EventHandler<EventArgs>(InterfaceWindow_MacLinkChanged);
            // The same handler methods are removed that SetParam added, so the hardware controller
            // no longer calls into this control.
            m_HardWareCtrl.EventRecSampleSample -= new EventHandler<ReconnectEventArgs>(m_HardWareCtrl_EventRecSampleSample);
            //当前界面的释放
            DisposeCurrentView();
        }
        /// <summary>
        /// 释放当前视图
        /// </summary>
        private void DisposeCurrentView()
        {
            if (m_View != null)
            {
                // The callbacks are removed before Dispose, so the disposed view no longer reaches
                // this control or the current group.
                m_View.GetCurrentGroupConfigInstrumentType -= new Func<int>(GetCurrentGroupConfigInstrumentType);
                m_View.GetCurrentGroupConfigInterfaceType -= new Func<int>(GetCurrentGroupConfigInterfaceType);
                m_View.RefreshTipInfo -= new Action<string>(RefreshTipInfo);
                m_View.Dispose();
            }
        }
        private void InterfaceWindow_MacLinkChanged(object sender, EventArgs e)
        {
            // A link change is passed on to the current view, which refreshes only if it reports
            // IsNeedRefresh.
            RefreshCurrentView();
        }
        #endregion
        #region 成员
        //控制模式
        public Int32 ControlMode
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to each sub-view, and closed by OK, Cancel and the reconnect handler, so it must
        /// be set before those run.
        /// </summary>
        public Window OwnerWindow { get; set; }
        private IHardWareCtrl m_HardWareCtrl = null;
        private IMainController m_MainController = null;
        /// <summary>
        /// The view for the current group's configured pair. CreatetView replaces it, and it is
        /// shown only through ChangeBaseViewVisibility.
        /// </summary>
        private BaseView m_View = null;

        #endregion
    }
}
