/*
 * Lets the user view and change system-wide acquisition, network, language, GPS output and startup
 * settings, and applies them when OK is pressed. The constructor reads the hardware config ini to
 * decide which tabs and controls are visible. SetParam must then pass in the controller and
 * hardware interfaces, and Init fills every control from those interfaces, the ini file and query
 * values before it attaches the handlers. btnSure_Click is the main apply path. Some settings go
 * straight to the hardware or controller, while multi-client and multi-hardware settings are
 * compared with their stored values and written to the ini only after the user confirms, which
 * also sets m_bReStart.
 */
using Channel;
using Common;
using ObdeVio;
using FenbeVel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using ParamCommonControl.MachineGroup;

namespace ParamCommonControl
{
    /// <summary>
    /// SystemSetup.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSetup : Window, IDisposable
    {
        /// <summary>
        /// Upper bound of the server-count combo. InitUIControl fills the combo with 1 to 5, and
        /// InitMultiClientIp builds one IP row and one domain row for each selected server.
        /// </summary>
        private const int MaxServerCount = 5;

        /// <summary>
        /// Set only by SetParam. Init and most handlers dereference it, so SetParam has to run
        /// before the window is used.
        /// </summary>
        private IMainController m_IMainController;
        private IHardWareCtrl m_IHardWareCtrl;
        private IQuery m_Query;
        /// <summary>
        /// Shared parameter object taken from the controller. btnSure_Click writes the auto-start
        /// fields straight into it, and cbHighSpeed_Click sets a flag on it.
        /// </summary>
        private DHSystemParam m_SystemParam;
        /// <summary>
        /// Opened in the constructor on the hardware config path. It is read for visibility and
        /// initial values, and written by btnSure_Click for settings that take effect after a
        /// restart.
        /// </summary>
        private CommonIniFile m_IniFile;
        /// <summary>
        /// Bound to the IP list in InitUIControl. InitMultiClientIp clears and refills this
        /// collection together with m_DomainItems, so both always hold the same number of rows, and
        /// index i in each refers to server i.
        /// </summary>
        private ObservableCollection<IpItem> m_IpItems;
        private ObservableCollection<IpItem> m_DomainItems;
        /// <summary>
        /// Built lazily in Init, and only when the machine group tab is visible, so it stays null
        /// when that tab is collapsed.
        /// </summary>
        private MachineGroupView m_MachineGroupView;
        /// <summary>
        /// Set true by btnSure_Click when an accepted change needs a program restart: language,
        /// multi-client settings, multi-hardware settings, or wireless on one instrument/interface
        /// combination. The window only sets it and never reads it.
        /// </summary>
        public bool m_bReStart = false;

        /// <summary>
        /// Current IP-or-domain choice. Init loads it from the CSUseIP ini value, the radio buttons
        /// change it, and btnSure_Click compares it with the ini value again.
        /// </summary>
        private bool m_bCsUseIP;
        /// <summary>
        /// 构造函数
        /// </summary>
        public SystemSetup()
        {
            InitializeComponent();

            InitUIControl();
            m_IniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // SetVisible reads m_IniFile, so it must run after the ini file is opened on the line
            // above.
            SetVisible();
        }

        private void InitUIControl()
        {
            m_IpItems = new ObservableCollection<IpItem>();
            ipAddressControls.ItemsSource = m_IpItems;

            m_DomainItems = new ObservableCollection<IpItem>();
            domainControls.ItemsSource = m_DomainItems;

            // The combo gets the plain ints 1 through MaxServerCount. GetCurrentSelectServerCount
            // relies on that when it casts SelectedItem to int.
            List<int> countList = new List<int>();
            for (int i = 1; i <= MaxServerCount; i++)
            {
                countList.Add(i);
            }
            cmbClientCount.ItemsSource = countList;
        }

        /// <summary>
        /// 设定界面可见性
        /// </summary>
        private void SetVisible()
        {
            // Defaults to 1, so the storage tab stays visible unless the ini sets IsCfgAllowScope
            // to some other value.
            int isAllowScopeSet = m_IniFile.ReadInt("SystemParameter", "IsCfgAllowScope", 1);
            m_StoreTabItem.Visibility = GetVisibility(isAllowScopeSet == 1);

            //NET采集才有连线显示
            int iInstrType = m_IniFile.ReadInt("SystemParameter", "InstrumentType", 0);
            int iInterType = m_IniFile.ReadInt("SystemParameter", "InterfaceType", 0);
            // The network tab appears only for the listed instrument type values. Type 71 also
            // needs interface type 6. btnSure_Click applies the wired/wireless choice only while
            // this tab is visible.
            netTabItem.Visibility = GetVisibility((iInstrType == 13) || (iInstrType == 94) || iInstrType == 126 || iInstrType == 93
                || (iInstrType == 71 && iInterType == 6) || (iInstrType == 83) || (iInstrType == 153)
                );

            bool isShowGPSDataOut = m_IniFile.ReadInt("SystemParameter", "IsShowGPSDataOut", 0) == 1; //是否显示gps输出
            gpsDataTabItem.Visibility = GetVisibility(isShowGPSDataOut);

            bool softwareStartAutoWork = m_IniFile.ReadInt("SystemParameter", "SoftWareStartAutoWork", 0) == 1; //是否显示自动开始
            softWareStartAutoWorkGrid.Visibility = GetVisibility(softwareStartAutoWork);

            bool isShowOutput = m_IniFile.ReadInt("SystemParameter", "SybevanOnline", 0) == 1;
            outPutTabItem.Visibility = GetVisibility(isShowOutput);

            bool isShowMultiClient = m_IniFile.ReadInt("SystemParameter", "MultiClient", 0) == 1;
            //多客户端模式
            multiClientModeTab.Visibility = GetVisibility(isShowMultiClient);
            //MultiFreq
            bool isMultiFreq = m_IniFile.ReadInt("SystemParameter", "MultiFreq", 0) == 1;
            machineGroupTab.Visibility = GetVisibility(isMultiFreq);
            //AllowScope
            bool isAllowScope = m_IniFile.ReadInt("SystemParameter", "AllowScope", 1) == 1;
            cbShiBo.Visibility = GetVisibility(isAllowScope);
            //IsUseWithOtherMachine
            bool isUseOtherMachine = m_IniFile.ReadInt("SystemParameter", "IsUseWithOtherMachine", 1) == 1;
            cbUseOtherMachine.Visibility = GetVisibility(isUseOtherMachine);
            // This visibility comes from an authorization option rather than the ini file. The tab
            // shows only when that option is exactly "1".
            this.multiHardWareTab.Visibility = AuthQuery.GetValue(AuthQuery.CfgOption.多分组拨码卡) == "1" ? Visibility.Visible : Visibility.Collapsed;

            bool isSupportOverSample = (iInterType == 7);
            // Only interface type 7 can turn the keep-time control on. Otherwise it keeps its XAML
            // visibility, which btnSure_Click checks before applying any keep time.
            if (isSupportOverSample)
            {
                this.extTrigKeepTime.Visibility = GetVisibility(IniCfgQuery.IsShowExtTrigKeepTime(iInstrType));
            }

            this.m_UserMgrTab.Visibility = GetVisibility(DHUserMgr.IsSupportUserMgr);
        }

        /// <summary>
        /// Maps true to Visible and false to Collapsed. Collapsed, unlike Hidden, frees the layout
        /// space.
        /// </summary>
        private Visibility GetVisibility(bool isVisible)
        {
            if (!isVisible)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 传递必要的系统参数接口
        /// </summary>
        /// <param name="_IMainController">主控接口</param>
        /// <param name="_IHardWareCtrl">硬件接口</param>
        public void SetParam(IMainController _IMainController, IHardWareCtrl _IHardWareCtrl)
        {
            m_IMainController = _IMainController;
            m_IHardWareCtrl = _IHardWareCtrl;
            // These references are fetched once here. Init, the handlers and btnSure_Click all use
            // the cached values.
            m_SystemParam = m_IMainController.GetSystemParam();
            m_Query = _IMainController.GetQuery();

            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            //RunMode
            int iCSMode = m_IMainController.GetCSControlMode();
            // CS modes 1 and 2 count as master. For any other mode, the clock tab is hidden and
            // the network radios, offline sampling and high-speed checkboxes are shown but
            // disabled.
            bool isMaster = iCSMode == 1 || iCSMode == 2;
            // Handlers are detached before values are set so that programmatic changes, such as
            // setting cmbMultiClient.SelectedIndex, do not run the handlers. It also stops a
            // repeated SetParam from attaching every handler twice; AddEvent at the end reattaches
            // them.
            RemoveEvent();
            //Shibo
            cbShiBo.IsChecked = m_IMainController.IsAllowScope();

            //Shizhong
            clockGroupTab.Visibility = isMaster ? Visibility.Visible : Visibility.Collapsed;
            cbShiZhong.IsChecked = m_IHardWareCtrl.IsUseClock();


            //NET连线
            bool isUseWireless = m_IMainController.IsUseWireless();
            this.rbLine.IsChecked = !isUseWireless;
            this.rbLine.IsEnabled = isMaster;
            this.rbUnLine.IsChecked = isUseWireless;
            this.rbUnLine.IsEnabled = isMaster;

            //DataMode
            this.cbOffLineSample.Visibility = m_IHardWareCtrl.IsSupportOffLineSample() ? Visibility.Visible : Visibility.Collapsed;
            this.cbOffLineSample.IsChecked = m_IHardWareCtrl.IsOffLineSampleStatus();
            this.cbOffLineSample.IsEnabled = isMaster;

            this.cbHighSpeed.Visibility = m_IHardWareCtrl.IsSupportHighSpeedSample() ? Visibility.Visible : Visibility.Collapsed;
            var bHighSpeed = m_IHardWareCtrl.IsHighSpeedSample();
            cbHighSpeed.IsChecked = bHighSpeed;
            if (isMaster)
            {
                // If high-speed sampling is on and the hardware has no normal sampling mode, the
                // box is disabled so it cannot be unchecked. Example: high speed on and normal
                // unsupported gives !true || false, which is disabled.
                this.cbHighSpeed.IsEnabled = !bHighSpeed || m_IHardWareCtrl.IsSupportNormalSample();
            }
            else
            {
                this.cbHighSpeed.IsEnabled = false;
            }

            int instrType = 7;
            // The literal 7 is passed to IsExistDefInterfaceType, and the MultiKilo box shows only
            // when that call returns true. Its checked state comes from the MultiKilo ini value.
            this.cbMultiKilo.Visibility = m_IMainController.IsExistDefInterfaceType(instrType) ? Visibility.Visible : Visibility.Collapsed;
            var bMulti = m_IniFile.ReadInt("SystemParameter", "MultiKilo", 0) == 1;
            cbMultiKilo.IsChecked = bMulti;

            cbUseOtherMachine.IsChecked = m_IHardWareCtrl.GetIsUseWithOtherMachine();

            //其他设置
            comBoLanguage.SelectedIndex = ObdeVio.MultiLanguage.LanguageType == "chinese" ? 0 : 1;
            cbWriteGpsData.IsChecked = m_IHardWareCtrl.IsGPSOutput();
            InitBoteRateAndComNums();
            cbSoftWareStartAutoWork.IsChecked = m_SystemParam.m_IsSoftWareStartAutoWork;
            txtParamFile.Text = m_SystemParam.m_ParamFileName;
            txtBalanceFile.Text = m_SystemParam.m_BalanceFileName;
            cbSelectBalanceFile.IsChecked = m_SystemParam.m_bDownBalanceFile;

            // The ini value is inverted: OnlineOut 0 checks the box, and the default of 1 leaves
            // it unchecked. btnSure_Click writes it back inverted the same way.
            bool onLineOut = m_IniFile.ReadInt("SystemParameter", "OnlineOut", 1) == 0;
            cbTiaoShi.IsChecked = onLineOut;

            // The CS mode value is used directly as the combo position, so modes 0, 1 and 2 select
            // the first three items.
            cmbMultiClient.SelectedIndex = iCSMode;
            m_bCsUseIP = m_IniFile.ReadInt("SystemParameter", "CSUseIP", 0) == 1;

            bool isShowMainControlItem = true;
            // The main-control tab is hidden when snapshots are supported or the packet type is
            // "MTSPackage".
            if (m_IMainController.IsSupportSnapShot()
                || m_IMainController.GetPacketType() == "MTSPackage")
            {
                isShowMainControlItem = false;
            }
            mainControlItem.Visibility = isShowMainControlItem ? Visibility.Visible : Visibility.Collapsed;
            // SetMultiClientUIVisibility reads cmbMultiClient.SelectedIndex, so it has to come
            // after that index is set.
            SetMultiClientUIVisibility();

            string portValue = m_Query.GetDataValue("ServerPort");
            portTextBox.Text = portValue;
            // The combo must be set before InitMultiClientIp, because mode 2 reads the row count
            // from it. A stored count of 0, or one above 5, matches no item, so the selection is
            // null and mode 2 builds no rows.
            cmbClientCount.SelectedItem = GetServerCount();
            InitMultiClientIp();

            //MOOG数据输出
            this.valrolorDataExportTab.Visibility = Visibility.Collapsed;
            string outType = m_IMainController.GetQuery().GetDataValue("ValrolorOutType");
            bool bHorizon = true;
            int iValue;
            // Only a stored value that parses to exactly 0 selects vertical. Empty, non-numeric or
            // any other number selects horizontal.
            if (!string.IsNullOrEmpty(outType) && int.TryParse(outType, out iValue) && iValue == 0)
            {
                bHorizon = false;
            }
            rbValrolorDataHorizon.IsChecked = bHorizon;
            rbValrolorDataVertical.IsChecked = !bHorizon;


            // The null check means the view is created and given the controller only on the first
            // Init, even if SetParam runs again.
            if (machineGroupTab.Visibility == Visibility.Visible && m_MachineGroupView == null)
            {
                m_MachineGroupView = new MachineGroup.MachineGroupView();
                m_MachineGroupView.SetParam(m_IMainController);
                machineGroupTab.Content = m_MachineGroupView;
            }

            bool isUseMultiHardWare;
            int groupCount;
            GetNowConfigMultiHardWareInfo(out isUseMultiHardWare, out groupCount);
            this.cbUseMultiHardWare.IsChecked = isUseMultiHardWare;
            this.txtMultiHardWareGroupCount.Text = groupCount.ToString();

            this.m_TiaoShiTab.Visibility = m_IMainController.IsSupportSnapShot() ? Visibility.Visible : Visibility.Collapsed;
            this.m_TiaoShiTab.Visibility = Visibility.Collapsed;
            this.m_DataSyncCb.IsChecked = m_IHardWareCtrl.IsUseValrolorDebugChn();
            string cbm = m_IMainController.GetQuery().GetDataValue("ExtTrigKeepTime");
            // The box shows "2621" when there is no stored ExtTrigKeepTime value. btnSure_Click
            // clamps whatever is entered.
            this.extTrigKeepTimeVal.Text = string.IsNullOrEmpty(cbm) ? ("2621") : cbm;
            this.m_UserView.SetParam(DHUserMgr.Instance);

            //遍历一次控件，让有内容出现的tabItem显示
            TabItem userTabItem = null;
            // Selects the first tab still visible after the visibility rules above. If every tab
            // is collapsed, the selection is set to null.
            foreach (TabItem item in this.tabControlOfStyles.Items)
            {
                if (item.Visibility == Visibility.Visible)
                {
                    userTabItem = item;
                    break;
                }
            }
            this.tabControlOfStyles.SelectedItem = userTabItem;

            AddEvent();
        }

        /// <summary>
        /// Collapses tabItem when none of the grid's direct children is Visible. It never makes a
        /// tab visible again.
        /// </summary>
        private void CheckGrid(TabItem tabItem, Grid grid)
        {
            bool isTrue = false;
            foreach (FrameworkElement item in grid.Children)
            {
                if (item.Visibility == Visibility.Visible)
                {
                    isTrue = true;
                    break;
                }
            }
            if (!isTrue)
            {
                tabItem.Visibility = Visibility.Collapsed;
            }
        }

        private void GetNowConfigMultiHardWareInfo(out bool isUse, out int groupCount)
        {
            // Multi-hardware management counts as on only when the stored value is exactly "1".
            isUse = this.m_IMainController.GetQuery().GetDataValue("MultiHardWareManage") == "1";
            groupCount = this.GetMultiHardWareGroupCount();
        }

        private int GetMultiHardWareGroupCount()
        {
            return this.m_IMainController.GetQuery().GetDataValue("MultiHardWareManageCount").ToInt();
        }

        /// <summary>
        /// Reads ServerCount from the query. Absent or non-numeric text gives 0, because TryParse
        /// leaves 0 on failure, and negatives are clamped to 0. Examples: "3" gives 3, "abc" gives
        /// 0, "-2" gives 0.
        /// </summary>
        private int GetServerCount()
        {
            int serverCount = 0;
            string serverCountStr = m_Query.GetDataValue("ServerCount");
            if (!string.IsNullOrEmpty(serverCountStr))
            {
                int.TryParse(serverCountStr, out serverCount);
            }
            if (serverCount < 0)
            {
                serverCount = 0;
            }
            return serverCount;
        }

        /// <summary>
        /// Returns 0 when nothing is selected, which makes InitMultiClientIp build no rows in mode
        /// 2.
        /// </summary>
        private int GetCurrentSelectServerCount()
        {
            int serverCount = 0;
            if (cmbClientCount.SelectedItem != null)
            {
                serverCount = (int)cmbClientCount.SelectedItem;
            }

            return serverCount;
        }

        /// <summary>
        /// Handles both radio buttons, and reads rbUseIP whichever one was clicked. The rows are
        /// rebuilt so their enabled and visible states follow the new choice.
        /// </summary>
        private void rbUseIP_Click(object sender, RoutedEventArgs e)
        {
            m_bCsUseIP = rbUseIP.IsChecked.Value;
            InitMultiClientIp();
        }

        /// <summary>
        /// Rebuilds both row lists from the stored query values, so any edits in the rows are lost
        /// when the mode, count or IP/domain choice changes. Mode 0 gives one row, mode 2 gives the
        /// selected count, and any other mode gives none. Example: IP mode with 3 servers gives
        /// three editable IP rows; domain row 0 is shown disabled and domain rows 1 and 2 are
        /// collapsed.
        /// </summary>
        private void InitMultiClientIp()
        {
            //远端ip初始化
            m_IpItems.Clear();
            m_DomainItems.Clear();
            int runMode = this.cmbMultiClient.SelectedIndex;
            int serverCount = 0;
            if (runMode == 0)
            {
                serverCount = 1;
            }
            else if (runMode == 2)
            {
                serverCount = GetCurrentSelectServerCount();
            }


            rbUseIP.IsChecked = m_bCsUseIP;
            rbUseDomain.IsChecked = !(m_bCsUseIP);

            for (int i = 0; i < serverCount; i++)
            {
                // Only the first row gets a header text; later rows pass an empty header.
                string hardHeaderStr = "";

                if (i == 0)
                {
                    hardHeaderStr = MultiLanguage.GetText(22230);
                }

                string serverIPKey = GetServerIPKey(i);
                string key = m_Query.GetDataValue(serverIPKey);
                var item = new IpItem(hardHeaderStr, key, "");
                item.IsEnabled = m_bCsUseIP;

                // In domain mode only the first IP row stays visible, and it is disabled by the
                // line above. The domain rows below mirror this rule.
                if (!(m_bCsUseIP) && i != 0)
                {
                    item.Show = Visibility.Collapsed;
                }
                else
                {
                    item.Show = Visibility.Visible;
                }
                m_IpItems.Add(item);

                serverIPKey = GetServerDomainKey(i);
                string value = m_Query.GetDataValue(serverIPKey);
                IpItem domainItem = new IpItem(hardHeaderStr, "", value);
                domainItem.IsEnabled = !(m_bCsUseIP);
                if (m_bCsUseIP && i != 0)
                {
                    domainItem.Show = Visibility.Collapsed;
                }
                else
                {
                    domainItem.Show = Visibility.Visible;
                }
                m_DomainItems.Add(domainItem);
            }
        }

        /// <summary>
        /// Server 0 uses the bare key, and later servers append their 1-based number. Examples: 0
        /// gives "ServerIP", 1 gives "ServerIP2", 4 gives "ServerIP5". GetServerDomainKey follows
        /// the same pattern with "DomainName".
        /// </summary>
        private string GetServerIPKey(int i)
        {
            string key = "ServerIP";
            if (i > 0)
            {
                key += (i + 1).ToString();
            }
            return key;
        }

        private string GetServerDomainKey(int i)
        {
            string key = "DomainName";
            if (i > 0)
            {
                key += (i + 1).ToString();
            }

            return key;
        }

        /// <summary>
        /// 初始化波特率和Com口
        /// </summary>
        private void InitBoteRateAndComNums()
        {
            //波特率初始化
            int port;
            int bound_rate;
            // The current port and baud rate are read first so they can preselect matching items.
            // A value missing from a list leaves that combo unselected.
            m_IHardWareCtrl.GetGPSOutputPortAndBoundRate(out port, out bound_rate);
            FenbeVel.WpfExtFun.InitBoteRate(cmbBoteRate);
            cmbBoteRate.SelectedItem = bound_rate;
            List<int> comNums = m_IHardWareCtrl.GetShowPortList();

            for (int i = 0; i < comNums.Count; i++)
            {
                // Ports are shown as "COM" plus the number. btnSure_Click strips the first three
                // characters to get the number back.
                this.cmbPort.Items.Add("COM" + comNums[i].ToString());
            }
            string selectedItemStr = "COM" + port.ToString();
            this.cmbPort.SelectedItem = selectedItemStr;
        }

        /// <summary>
        /// 加载所有控件事件
        /// </summary>
        private void AddEvent()
        {
            // Attaches every handler that RemoveEvent detaches. The two lists must stay in step,
            // or Dispose and repeated Init calls leave stray or duplicate subscriptions.
            btnSure.Click += btnSure_Click;
            btnCancel.Click += btnCancel_Click;
            cbHighSpeed.Click += cbHighSpeed_Click;
            cbMultiKilo.Click += cbMultiKilo_Click;
            btnSelectParamFile.Click += btnSelectParamFile_Click;
            btnSelectBalanceFile.Click += btnSelectBalanceFile_Click;
            this.cmbMultiClient.SelectionChanged += cmbMultiClient_SelectionChanged;
            this.cmbClientCount.SelectionChanged += cmbClientCount_SelectionChanged;
            this.rbUseDomain.Click += rbUseIP_Click;
            this.rbUseIP.Click += rbUseIP_Click;
            this.txtMultiHardWareGroupCount.LostFocus += new RoutedEventHandler(txtMultiHardWareGroupCount_LostFocus);
            this.txtMultiHardWareGroupCount.KeyDown += new KeyEventHandler(txtMultiHardWareGroupCount_KeyDown);
            this.cbUseOtherMachine.Click += new RoutedEventHandler(cbUseOtherMachine_Click);

        }

        /// <summary>
        /// Accepts the typed count only if it parses to a value greater than 1 and not above the
        /// authorized limit; otherwise it falls back to the stored MultiHardWareManageCount.
        /// Example with a limit of 8: "4" gives 4, while "1", "9" or "abc" give the stored count.
        /// </summary>
        private int GetGroupCountByUISet()
        {
            int maxGroupCount = AuthQuery.GetValue(AuthQuery.CfgOption.支持的分组数上限).ToInt();
            int groupCount;

            string txtGroupCount = this.txtMultiHardWareGroupCount.Text;
            if (!string.IsNullOrEmpty(txtGroupCount) && int.TryParse(txtGroupCount, out groupCount) && groupCount > 1 && groupCount <= maxGroupCount)
            {
                return groupCount;
            }
            else
            {
                return GetMultiHardWareGroupCount();
            }
        }
        void txtMultiHardWareGroupCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Pressing Enter runs the same normalization as losing focus. The handler ignores
                // its arguments, so passing nulls is harmless.
                txtMultiHardWareGroupCount_LostFocus(null, null);
            }
        }

        void txtMultiHardWareGroupCount_LostFocus(object sender, RoutedEventArgs e)
        {
            // Replaces the typed text with the accepted or fallback count, so the box never keeps
            // an out-of-range value.
            this.txtMultiHardWareGroupCount.Text = GetGroupCountByUISet().ToString();
        }

        void cmbClientCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InitMultiClientIp();
        }

        /// <summary>
        /// Modes 0 and 2 show the IP and domain lists and their radio buttons, and mode 1 hides
        /// them. The server-count grid appears only in mode 2, the only mode that uses it.
        /// </summary>
        private void SetMultiClientUIVisibility()
        {
            Visibility visibility = Visibility.Collapsed;
            int runMode = cmbMultiClient.SelectedIndex;
            if (runMode == 0 || runMode == 2)
            {
                visibility = Visibility.Visible;
            }

            ipAddressControlScrollViewer.Visibility = domainControlScrollViewer.Visibility
             = this.rbUseDomain.Visibility = this.rbUseIP.Visibility = visibility;

            visibility = Visibility.Collapsed;
            if (cmbMultiClient.SelectedIndex == 2)
            {
                visibility = Visibility.Visible;
            }
            clientGrid.Visibility = visibility;
        }

        private void cmbMultiClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Visibility is updated before the rows are rebuilt, and both read the new
            // SelectedIndex.
            SetMultiClientUIVisibility();
            InitMultiClientIp();
        }

        /// <summary>
        /// 如果采用高速采样，中间设置不采样不开启高速采样
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbHighSpeed_Click(object sender, RoutedEventArgs e)
        {
            // Only raises the change flag on the shared parameters. The actual high-speed switch
            // happens in btnSure_Click.
            this.m_SystemParam.m_bUseChangeHighSpeed = true;
        }

        private void cbMultiKilo_Click(object sender, RoutedEventArgs e)
        {
            // This takes effect immediately on click, not on OK. Unchecking stops sampling before
            // the hardware switch, and Cancel does not undo it.
            bool isCheck = cbMultiKilo.IsChecked.Value;
            if (!isCheck)
            {
                m_IMainController.StopSample(false);
            }
            m_IHardWareCtrl.ChangeKiloUseMultiInstr(isCheck);
        }

        /// <summary>
        /// 参数文件
        /// </summary>
        /// <param name="sender">事件控件</param>
        /// <param name="e">事件</param>
        private void btnSelectParamFile_Click(object sender, RoutedEventArgs e)
        {
            // The numbers are text ids passed to WpfUtil.OpenFile. The callback copies the chosen
            // path into the box, and it is saved only if OK is pressed while the auto-start grid
            // is visible.
            WpfUtil.OpenFile(22222, "", (arg) =>
            {
                txtParamFile.Text = arg;
            }, 22221);
        }

        private void btnSelectBalanceFile_Click(object sender, RoutedEventArgs e)
        {
            WpfUtil.OpenFile(22281, "", (arg) =>
            {
                txtBalanceFile.Text = arg;
            }, 22280);
        }

        /// <summary>
        /// 移除所有控件事件
        /// </summary>
        private void RemoveEvent()
        {
            btnSure.Click -= btnSure_Click;
            btnCancel.Click -= btnCancel_Click;
            cbHighSpeed.Click -= cbHighSpeed_Click;
            cbMultiKilo.Click -= cbMultiKilo_Click;
            btnSelectParamFile.Click -= btnSelectParamFile_Click;
            btnSelectBalanceFile.Click -= btnSelectBalanceFile_Click;
            this.cmbMultiClient.SelectionChanged -= cmbMultiClient_SelectionChanged;
            this.cmbClientCount.SelectionChanged -= cmbClientCount_SelectionChanged;
            this.rbUseDomain.Click -= rbUseIP_Click;
            this.rbUseIP.Click -= rbUseIP_Click;
            this.txtMultiHardWareGroupCount.LostFocus -= txtMultiHardWareGroupCount_LostFocus;
            this.txtMultiHardWareGroupCount.KeyDown -= txtMultiHardWareGroupCount_KeyDown;
            this.cbUseOtherMachine.Click -= cbUseOtherMachine_Click;

        }

        /// <summary>
        /// 检查本窗口是否可以关闭，如果某个窗口处于半动态状态可以提示启动
        /// </summary>
        /// <returns></returns>
        private string GetErrorMessage()
        {
            // An empty result lets OK proceed. Only the machine group view can block closing, and
            // only while its tab is visible, which is when Init has created it.
            string strMessage = "";
            if (this.machineGroupTab.Visibility == Visibility.Visible)
            {
                strMessage = this.m_MachineGroupView.GetErrorMessage();
            }
            return strMessage;
        }

        /// <summary>
        /// Applies each visible section in turn, then closes. A blocking message from the machine
        /// group view returns before anything is applied. Declining a restart prompt skips only
        /// that section's ini writes, and the window still closes.
        /// </summary>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            string label = GetErrorMessage();
            if (!string.IsNullOrEmpty(label))
            {
                WpfUtil.WinMsgBox(label, DHMsgBoxIcon.Warning);
                return;
            }

            // Sampling is stopped before any hardware setting changes.
            m_IMainController.StopSample(false);

            //是否开启视波功能
            if (cbShiBo.Visibility == Visibility.Visible)
            {
                bool bAllowScope = cbShiBo.IsChecked.Value;
                // The new scope state is pushed only when it differs from the current one. The
                // same compare-then-change pattern is used for clock, wireless, offline and
                // high-speed below.
                if (bAllowScope != m_IMainController.IsAllowScope())
                {
                    m_IMainController.GetParamOperator().SetAllowScopeStatus(bAllowScope);
                }
            }

            //是否使用时钟
            if (cbShiZhong.Visibility == Visibility.Visible)
            {
                bool isUseClock = cbShiZhong.IsChecked.Value;
                if (isUseClock != m_IHardWareCtrl.IsUseClock())
                {
                    m_IMainController.StopSample(false);
                    m_IHardWareCtrl.ChangeUseClock(isUseClock);
                }
            }

            //是否无线采集
            if (netTabItem.Visibility == Visibility.Visible && rbUnLine.Visibility == Visibility.Visible)
            {
                bool bIsUseWireless = (bool)rbUnLine.IsChecked;
                if (bIsUseWireless != m_IMainController.IsUseWireless())
                {
                    m_IMainController.ChangeWireLess(bIsUseWireless);
                    int instrType;
                    int interfaceType;
                    m_IMainController.GetDefaultInstrumentInfo(out instrType, out interfaceType);
                    // A wireless change requires a restart only for interface type 6 with
                    // instrument type 153. Other combinations apply through ChangeWireLess alone.
                    if (interfaceType == 6 && instrType == 153)
                    {
                        m_bReStart = true;
                    }
                }
            }

            //是否离线采样状态
            if (cbOffLineSample.Visibility == Visibility.Visible)
            {
                bool bOffLineSampleStatus = (bool)cbOffLineSample.IsChecked;
                if (bOffLineSampleStatus != m_IHardWareCtrl.IsOffLineSampleStatus())
                {
                    m_IHardWareCtrl.ChangeOfflineSampleStatus(bOffLineSampleStatus);
                }
            }

            //是否高速采样
            if (cbHighSpeed.Visibility == Visibility.Visible)
            {
                bool bHighSpeed = (bool)cbHighSpeed.IsChecked;
                if (bHighSpeed != m_IHardWareCtrl.IsHighSpeedSample())
                {
                    m_IHardWareCtrl.ChangeHighSpeedSample(bHighSpeed);
                }
            }

            //语言
            int selectIndex = comBoLanguage.SelectedIndex;
            if (selectIndex != -1)
            {
                int curIndex = ObdeVio.MultiLanguage.LanguageType == "chinese" ? 0 : 1;
                if (curIndex != selectIndex)
                {
                    ComboBoxItem curItem = comBoLanguage.SelectedItem as ComboBoxItem;
                    // The confirmation text is formatted with the chosen item's content. Declining
                    // leaves the language and the restart flag unchanged.
                    if (DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(22204), curItem.Content.ToString())))
                    {
                        m_bReStart = true;
                        ObdeVio.MultiLanguage.ChangeLanguageType(selectIndex == 0 ? "chinese" : "english");
                    }
                }
            }

            //是否输出GPS数据
            if (gpsDataTabItem.Visibility == Visibility.Visible)
            {
                bool bChecked = cbWriteGpsData.IsChecked.Value;
                // The output on/off state is always written while the tab is visible. Port and
                // baud rate are written only when output is on, and each falls back to the current
                // hardware value when its combo has no selection.
                this.m_IHardWareCtrl.SetGPSOutputStatus(bChecked);
                if (bChecked)
                {
                    int port, bount_rate;
                    m_IHardWareCtrl.GetGPSOutputPortAndBoundRate(out port, out bount_rate);
                    if (cmbBoteRate.SelectedItem != null)
                    {
                        bount_rate = (int)(cmbBoteRate.SelectedItem);
                    }
                    //Com口修改
                    string remotePort = cmbPort.SelectedItem as string;
                    if (!string.IsNullOrEmpty(remotePort))
                    {
                        // Removes the "COM" prefix to recover the number. Example: "COM3" becomes
                        // "3" and then 3.
                        port = remotePort.Remove(0, 3).ToInt();
                    }
                    m_IHardWareCtrl.SetGPSOutputPortAndBoundRate(port, bount_rate);
                }
            }
            if (this.extTrigKeepTime.Visibility == Visibility.Visible)
            {
                string txtVal = this.extTrigKeepTimeVal.Text;

                // The entered time is clamped to the range 0 to 41942. A result of 0 is applied
                // only when the text is exactly "0", so other text that converts to 0 changes
                // nothing, and empty text changes nothing. Examples: "-5" sets 0, "50000" sets
                // 41942, "1000" sets 1000.
                int keepTime = -1;
                if (!string.IsNullOrEmpty(txtVal))
                {
                    keepTime = txtVal.ToInt();
                    if (keepTime == 0)
                    {
                        if (txtVal.Equals("0"))
                        {
                            m_IHardWareCtrl.ChangeExtTrigKeepTime(0);
                        }
                    }
                    else if (keepTime < 0)
                    {
                        m_IHardWareCtrl.ChangeExtTrigKeepTime(0);
                    }
                    else if (keepTime > 41942)
                    {
                        m_IHardWareCtrl.ChangeExtTrigKeepTime(41942);
                    }
                    else
                    {
                        m_IHardWareCtrl.ChangeExtTrigKeepTime(keepTime);
                    }
                }
            }

            if (softWareStartAutoWorkGrid.Visibility == Visibility.Visible)
            {
                //启动
                m_SystemParam.m_IsSoftWareStartAutoWork = cbSoftWareStartAutoWork.IsChecked.Value;
                m_SystemParam.m_bDownBalanceFile = cbSoftWareStartAutoWork.IsChecked.Value;
                m_SystemParam.m_ParamFileName = txtParamFile.Text;
                m_SystemParam.m_BalanceFileName = txtBalanceFile.Text;
                m_SystemParam.m_bDownBalanceFile = cbSelectBalanceFile.IsChecked.Value;
                SetAutoStart();
            }


            // Written on every OK, whatever tab is visible, using the inverted mapping Init reads.
            m_IniFile.WriteString("SystemParameter", "OnlineOut", cbTiaoShi.IsChecked.Value ? "0" : "1");

            if (multiClientModeTab.Visibility == Visibility.Visible)
            {
                //多客户端
                bool usrIp = m_IniFile.ReadInt("SystemParameter", "CSUseIP", 0) == 1;
                // True means the IP-or-domain choice is unchanged from the ini value.
                bool m_bCsUseIP2 = usrIp == m_bCsUseIP;
                string remoteIpPort = portTextBox.Text;
                var ips = m_IpItems.Select(s => s.IpAddress).ToArray();
                var domains = m_DomainItems.Select(s => s.DomainName).ToArray();
                var runMode = this.cmbMultiClient.SelectedIndex;
                var configRemotePort = m_Query.GetDataValue("ServerPort");

                var configIps = m_IpItems.Select(s => s.ConfigIpAddress).ToArray();
                var configDomains = m_DomainItems.Select(s => s.ConfigDomain).ToArray();
                int iCSMode = m_IMainController.GetCSControlMode();

                bool isRunModeSame = true;
                if (runMode != iCSMode)
                {
                    isRunModeSame = false;
                }

                bool isPortSame = true;
                // A port counts as changed only when it parses to a positive int and its text
                // differs from the stored text. Empty, non-numeric or zero input counts as
                // unchanged and is never written. Example: "8080" against stored "8000" counts as
                // changed.
                if (!string.IsNullOrEmpty(remoteIpPort))
                {
                    int port;
                    if (int.TryParse(remoteIpPort, out port))
                    {
                        if (port > 0 && remoteIpPort != configRemotePort)
                        {
                            isPortSame = false;
                        }
                    }
                }

                bool isIPSame = true;
                // Both arrays are built from the same rows, so they have the same length. Each
                // IpAddress is compared with the ConfigIpAddress of its own row, and the domain
                // check below does the same.
                for (int i = 0; i < ips.Length; i++)
                {
                    var s = ips[i];
                    var t = configIps[i];

                    if (s != t)
                    {
                        isIPSame = false;
                        break;
                    }
                }

                bool isHostSame = true;
                for (int i = 0; i < domains.Length; i++)
                {
                    var s = domains[i];
                    var t = configDomains[i];

                    if (s != t)
                    {
                        isHostSame = false;
                        break;
                    }
                }

                bool isCountSame = true;
                int serverCount = GetServerCount();
                int curCount = GetCurrentSelectServerCount();
                if (serverCount != curCount)
                {
                    isCountSame = false;
                }

                // Any single difference triggers one confirmation. On acceptance, only the
                // settings that differ are written and a restart is flagged; otherwise nothing in
                // this section is saved.
                if (!isRunModeSame || !m_bCsUseIP2 || !isPortSame || !isIPSame || !isCountSame || !isHostSame)
                {
                    if (DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(22232)))
                    {
                        m_bReStart = true;

                        if (!isRunModeSame)
                        {
                            // The run mode is written under the "MainServer" key as the combo
                            // index.
                            m_IniFile.WriteString("SystemParameter", "MainServer", runMode.ToString());
                        }

                        if (!m_bCsUseIP2)
                        {
                            m_IniFile.WriteString("SystemParameter", "CSUseIP", m_bCsUseIP ? "1" : "0");
                        }

                        if (!isPortSame)
                        {
                            m_IniFile.WriteString("SystemParameter", "ServerPort", remoteIpPort);
                        }

                        if (!isIPSame)
                        {
                            for (int i = 0; i < ips.Length; i++)
                            {
                                string remoteIp = GetServerIPKey(i);
                                m_IniFile.WriteString("SystemParameter", remoteIp, ips[i]);
                            }

                        }

                        if (!isHostSame)
                        {
                            for (int i = 0; i < ips.Length; i++)
                            {
                                string remoteIp = GetServerDomainKey(i);
                                m_IniFile.WriteString("SystemParameter", remoteIp, domains[i]);
                            }
                        }

                        if (!isCountSame)
                        {
                            m_IniFile.WriteString("SystemParameter", "ServerCount", curCount.ToString());
                        }
                    }
                }
            }

            // Horizon is stored as 1 and vertical as 0, matching the parse in Init.
            if (this.valrolorDataExportTab.Visibility == Visibility.Visible)
            {
                int iFlag = rbValrolorDataHorizon.IsChecked.Value ? 1 : 0;
                m_IniFile.WriteString("SystemParameter", "ValrolorOutType", iFlag.ToString());
            }

            if (this.machineGroupTab.Visibility == Visibility.Visible)
            {
                // The machine group view commits its own settings here, independently of the
                // restart prompts in this method.
                this.m_MachineGroupView.Sure();
            }

            bool isUseMultiHardWare;
            int groupCount;
            GetNowConfigMultiHardWareInfo(out isUseMultiHardWare, out groupCount);
            bool isUseMultiHardWare2 = this.cbUseMultiHardWare.IsChecked.Value;
            int groupCount2 = this.GetGroupCountByUISet();
            // Compares the checkbox and the normalized UI group count with the stored values. If
            // either differs and the user confirms, both values are written and a restart is
            // flagged.
            if (isUseMultiHardWare != isUseMultiHardWare2
                || groupCount2 != groupCount
            )
            {
                if (DHMsgBox.Show(MultiLanguage.GetText(22256)))
                {
                    this.m_bReStart = true;

                    this.m_IniFile.WriteString("SystemParameter", "MultiHardWareManage", isUseMultiHardWare2 ? "1" : "0");
                    this.m_IniFile.WriteString("SystemParameter", "MultiHardWareManageCount", groupCount2.ToString());
                }
            }

            if (this.m_TiaoShiTab.Visibility == Visibility.Visible)
            {
                bool newVal = this.m_DataSyncCb.IsChecked.Value;
                if (newVal != this.m_IHardWareCtrl.IsUseValrolorDebugChn())
                {
                    this.m_IHardWareCtrl.ChangeUseValrolorDebugChn(newVal);
                }
            }

            // Reached whenever the first check passes, even if prompts were declined, so
            // unconfirmed edits are dropped.
            Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without applying anything. Settings changed by the MultiKilo and
            // other-machine checkboxes stay changed, because they applied on click.
            Close();
        }

        public void Dispose()
        {
            // Detaches the handlers that AddEvent attached.
            RemoveEvent();
        }

        /// <summary>
        /// Makes the program's Run entry under HKLM match the auto-start checkbox. An entry is
        /// added only when it is missing and enabled, and removed only when present and disabled,
        /// so an existing entry keeps its old path. Registry errors, such as missing write rights
        /// to HKLM, are logged and swallowed.
        /// </summary>
        private void SetAutoStart()
        {
            var isEnable = cbSoftWareStartAutoWork.IsChecked.Value;
            string path = System.IO.Path.Combine(Utility.BaseDir, "DORVAREN.exe") ?? "";
            bool isExist = false;
            try
            {
                // CreateSubKey opens the key, or creates it when absent, with write access.
                var reg = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                var vs = reg.GetValueNames();
                foreach (var item in vs)
                {
                    if (item.Equals("DORVAREN"))
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist && isEnable != false)
                {
                    reg.SetValue("DORVAREN", path);
                }
                else if (isExist && !isEnable)
                {
                    reg.DeleteValue("DORVAREN");
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        private void cbUseOtherMachine_Click(object sender, RoutedEventArgs e)
        {
            // Applies to the hardware immediately on click, as 1 or 0, and is not revisited in
            // btnSure_Click.
            this.m_IHardWareCtrl.SetIsUseWithOtherMachine(cbUseOtherMachine.IsChecked.Value ? 1 : 0);
        }
    }
}
