/*
 * Edits the CAN settings of one CAN hardware channel: its baud rate and its list of receive and
 * transmit messages. SetParam must run first to store the controller, hardware and analysis
 * objects; InitUI then builds the machine/channel selector, picks a channel, loads the baud-rate
 * list and the message wrappers, and shows either the message grid or the channel grid. Every edit
 * (adding, deleting or importing messages, changing baud rate) writes into the CANChnParam held in
 * m_HardChannel.m_MeasureInfo and is then pushed on through ChangeChannelInfo or the hardware
 * control. m_Messages holds the view wrappers of those parameters, and ShowGrid and AddMessage
 * filter it by the selected machine, channel and message type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Linq;
using System.Xml;
using Channel;
using ObdeVio;


namespace ParamSetup
{
    /// <summary>
    /// CAN参数设置
    /// </summary>
    public partial class CANView : UserControl, Algorithm.IChat, IParamSetup, System.ComponentModel.INotifyPropertyChanged
    {
        #region 变量

        /// <summary>
        /// 硬件控制模块接口
        /// </summary>
        private Common.IHardWareCtrl m_HardWareCtrl;

        /// <summary>
        /// 主控制模块接口
        /// </summary>
        private Common.IMainController m_MainController;

        /// <summary>
        /// Message信息
        /// </summary>
        private List<WPFMessage> m_Messages;

        /// <summary>
        /// 分析任务管理类
        /// </summary>
        private Algorithm.AnalysisTime m_AnalysisTime;

        /// <summary>
        /// 当前通道
        /// </summary>
        private Channel.HardChannel m_HardChannel;

        /// <summary>
        /// 波特率列表
        /// </summary>
        private ObservableCollection<string> m_BoteRates;      

        /// <summary>
        /// 多选框显示list
        /// </summary>
        public static ContextMenu NullContextMenu = new ContextMenu() { Width = 0, Height = 0 };

        /// <summary>
        /// 选中机箱ID
        /// </summary>
        private int m_MachineId;

        /// <summary>
        /// 选中通道ID
        /// </summary>
        private int m_ChnId;

        /// <summary>
        /// 是否可以修改参数，默认置位可编辑
        /// </summary>
        private bool _IsCanModifyParam = true;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public CANView()
        {
            this.InitializeComponent();
            m_BoteRates = new ObservableCollection<string>();
            m_Messages = new List<WPFMessage>();
            // The combo box is bound once to m_BoteRates; InitBoteRate later clears and refills
            // this same collection, so the binding never has to be replaced.
            cmbBoteRate.ItemsSource = m_BoteRates;
        }

        #endregion

        #region 函数
        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetParam(Common.IMainController maincontroller, Common.IHardWareCtrl hardctrl, Algorithm.AnalysisTime _AnalysisTime)
        {
            // Only stores the three collaborators. InitUI dereferences m_MainController without a
            // null check, so this has to be called before InitUI.
            m_AnalysisTime = _AnalysisTime; 
            m_MainController = maincontroller;          
            m_HardWareCtrl = hardctrl;            
        }

        /// <summary>
        /// 增加事件
        /// </summary>
        private void AddEvent()
        {
            //波特率
            cmbBoteRate.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbBoteRate_SelectionChanged);
            //增加接收
            btnAddRxMsg.Click += new System.Windows.RoutedEventHandler(btnAddRxMsg_Click);
            //增加发送
            btnAddTxMsg.Click += new System.Windows.RoutedEventHandler(btnAddTxMsg_Click);
            //删除消息
            btnMinusMsg.Click += new System.Windows.RoutedEventHandler(btnMinusMsg_Click);
            //查找
            rbSearchMsg.Click += new System.Windows.RoutedEventHandler(rbSearchByMsg_Clicked);
            // Both view-mode radio buttons share one handler, and the three type filters below
            // share another; each handler simply rebuilds the grid from the current radio states.
            rbSearchChn.Click += new System.Windows.RoutedEventHandler(rbSearchByMsg_Clicked);
            rbSearchRx.Click += new System.Windows.RoutedEventHandler(rbSearchByType_Clicked);
            rbSearchTx.Click += new System.Windows.RoutedEventHandler(rbSearchByType_Clicked);
            rbSearchAll.Click += new System.Windows.RoutedEventHandler(rbSearchByType_Clicked);
            
            //增加过滤查找
            btnFilter.Click += new System.Windows.RoutedEventHandler(btnFilter_Click);

            btnImport.Click += new System.Windows.RoutedEventHandler(btnImport_Click);
            btnExportParam.Click +=new System.Windows.RoutedEventHandler(btnExportParam_Click);

            // Delete is swallowed in the preview phase for the whole control, so the grids'
            // built-in row deletion does not run; messages and signals are removed only through
            // btnMinusMsg_Click.
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(datagrid_PreviewKeyDown);
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            //波特率
            cmbBoteRate.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbBoteRate_SelectionChanged);
            //增加接收
            btnAddRxMsg.Click -= new System.Windows.RoutedEventHandler(btnAddRxMsg_Click);
            //增加发送
            btnAddTxMsg.Click -= new System.Windows.RoutedEventHandler(btnAddTxMsg_Click);
            //删除消息
            btnMinusMsg.Click -= new System.Windows.RoutedEventHandler(btnMinusMsg_Click);
            //查找
            rbSearchMsg.Click -= new System.Windows.RoutedEventHandler(rbSearchByMsg_Clicked);
            rbSearchChn.Click -= new System.Windows.RoutedEventHandler(rbSearchByMsg_Clicked);
            rbSearchRx.Click -= new System.Windows.RoutedEventHandler(rbSearchByType_Clicked);
            rbSearchTx.Click -= new System.Windows.RoutedEventHandler(rbSearchByType_Clicked);
            rbSearchAll.Click -= new System.Windows.RoutedEventHandler(rbSearchByType_Clicked);
            //增加过滤查找
            btnFilter.Click -= new System.Windows.RoutedEventHandler(btnFilter_Click);

            btnImport.Click -= new System.Windows.RoutedEventHandler(btnImport_Click);
            btnExportParam.Click -= new System.Windows.RoutedEventHandler(btnExportParam_Click);

            this.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(datagrid_PreviewKeyDown);
        }


        /// <summary>
        /// 获取当前窗体
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void DisposeControl()
        {
            // Detaches the handlers that AddEvent attached; the message list, channel reference
            // and bound collections are left as they are.
            this.RemoveEvent();
        }
        #endregion

        #region IParasetup接口实现

        /// <summary>
        /// 更改数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void UpdateDataSource(object sender, Algorithm.DataChangedEventArgs args)
        {
        }

        /// <summary>
        /// 刷新，配置等
        /// </summary>
        public void RefreshChat()
        {
        }

        /// <summary>
        /// 等待图表刷新
        /// </summary>
        public void WaitChatRefresh()
        {

        }

        /// <summary>
        /// 准备开始前的准备
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        public bool PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            // Re-reads whether editing is allowed so the buttons and message rows follow the
            // controller's current state when a sample is prepared; the method always returns
            // true.
            SetIsCanModifyParam();
            return true;
        }

        /// <summary>
        /// 完成采集时的结尾处理
        /// </summary>
        /// <returns></returns>
        public bool EndSample()
        {
            return true;
        }

        /// <summary>
        /// 开始重算，可能要数据准备等
        /// </summary>
        /// <param name="ListRunNumber"></param>
        public void StartReCal(List<string> ListRunNumber)
        {
        }

        /// <summary>
        /// 重新计算完成后的收尾
        /// </summary>
        /// <param name="ListRunNumber"></param>
        public void EndReCal(List<string> ListRunNumber)
        {
        }

        /// <summary>
        /// 获取最小连续数据个数
        /// </summary>
        /// <param name="nBlockSize"></param>
        public void GetMinContinueDataCount(ref int nBlockSize)
        {
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        public void InitUI(bool isLoad)
        {
            // Handlers are detached first so that the programmatic changes below (filling the
            // combo, checking radio buttons) do not reach the edit handlers. Removing a handler
            // that is not attached does nothing, so this is also fine on the first call.
            RemoveEvent();

            // Cleared so that a previous channel does not survive a rebuild; InitGroup sets it
            // again.
            m_HardChannel = null;

            List<Channel.HardChannel> listhardchannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.CAN_CHANNEL_STYLE);

            // With no CAN channels the method returns before AddEvent, so the handlers stay
            // detached until a later InitUI finds channels.
            if (null == listhardchannels)
                return;

            if (listhardchannels.Count <= 0)
                return;

            // InitGroup chooses m_HardChannel and loads its messages; it has to come before
            // InitBoteRate and SetBtnAddTxMsgStatus, which dereference m_HardChannel.
            InitGroup(listhardchannels, isLoad);

            m_MainController.StopSample(false);

            // Runs while the handlers are detached, so selecting the stored baud rate here does
            // not call cmbBoteRate_SelectionChanged.
            InitBoteRate(isLoad);

            // Only the first load forces the message view and the "all" filter; a reload
            // (ImportMeasureInfo calls InitUI(false)) keeps whatever the user had selected.
            if (isLoad)
            {
                rbSearchMsg.IsChecked = true;
                rbSearchAll.IsChecked = true;
            }

            SetBtnAddTxMsgStatus();
            SetIsCanModifyParam();
            ShowGrid();

            // Reattached last, after all programmatic selection is done.
            AddEvent();
        }

        /// <summary>
        /// 设置添加TX消息按钮是否能添加
        /// </summary>
        private void SetBtnAddTxMsgStatus()
        {
            // Starts disabled and is enabled only when editing is allowed, GetMode is not 1, and
            // the channel is either not linked to an instrument or the hardware reports CAN send
            // support for its group and IP. For example, an instrument-linked channel whose
            // hardware reports no send support leaves the button disabled.
            this.btnAddTxMsg.IsEnabled = false;

            if (!_IsCanModifyParam)
            {
                return;
            }

            // GetMode reads the ini file on each call, so a change to that setting is picked up
            // the next time this method runs.
            if (GetMode() == 1)
            {
                return;
            }

            // A channel not associated with an instrument always allows adding TX messages once
            // the checks above pass.
            if (m_HardChannel.m_bAssicateInstrument == false)
            {
                this.btnAddTxMsg.IsEnabled = true;
                return;
            }

            if (m_HardWareCtrl.IsSupportCANSendData(m_HardChannel.m_nChannelGroupID, m_HardChannel.m_strMachineIP) == true)
            {
                this.btnAddTxMsg.IsEnabled = true;
                return;
            }
        }

        #endregion

        #region 内部函数

        /// <summary>
        /// 初始化波特率
        /// </summary>
        /// <param name="isLoad"></param>
        private void InitBoteRate(bool isLoad)
        {
            List<string> baudrateS = new List<string>();
            // The out parameter replaces the list created above.
            Channel.IniCfgQuery.GetCANBaudrateList(out baudrateS);

            // Assumes the measure info of a CAN channel is a CANChnParam; the cast with as is not
            // checked for null before use.
            Channel.CANChnParam paramInfo = m_HardChannel.m_MeasureInfo as Channel.CANChnParam;
            // Converts the stored numeric baud rate into its display name so it can be matched
            // against the names in the list.
            string boteRateS = Channel.IniCfgQuery.GetCANBaudrateName(paramInfo.m_nBaudrate);

            m_BoteRates.Clear();
            foreach (string s in baudrateS)
            {   
                m_BoteRates.Add(s);
            }       
          
            // The selection is matched by string equality against the names just loaded into
            // m_BoteRates.
            cmbBoteRate.SelectedItem = boteRateS;
        }

        private int GetMode()
        {
           // Reads the StartByHandOrAuto value from the hardware config ini, passing 0 as the
           // fallback to ReadInt.
           ObdeVio.CommonIniFile commonIniConfig = new ObdeVio.CommonIniFile(ValteRio.HardWareCfgPath);

           int nMode = commonIniConfig.ReadInt("SystemParameter", "StartByHandOrAuto", 0);

           return nMode;
        }

        /// <summary>
        /// 初始化消息
        /// </summary>
        /// <param name="hardChannel"></param>
        private void InitMessage(Channel.HardChannel hardChannel)
        {
            // Rebuilds the wrappers from m_HardChannel, which the caller has already set; the
            // wrappers of the previous channel are dropped.
            m_Messages.Clear();

            Channel.CANChnParam channel = m_HardChannel.m_MeasureInfo as Channel.CANChnParam;

            List<Channel.CANMessageParam> mesParam = channel.m_MessageParam;

            // List.Sort reorders the channel's own stored message list in place, so both the
            // parameters and the grid end up in ascending ID order.
            mesParam.Sort(SortParam);

            // One HardwareInfo, holding the current references, is shared by every wrapper created
            // in this load.
            HardwareInfo hardInfo = CreateHardwareInfo();

            // Runs even when the channel has no messages, because the empty check comes after it.
            m_AnalysisTime.GetSignalsBaseHardChannel(m_HardChannel);

            if (mesParam.Count == 0)
                return;

            for (int i = 0; i < mesParam.Count; i++)
            {
                // CreateWPFMessage also receives the wrappers built so far.
                m_Messages.Add(WPFMessage.CreateWPFMessage(mesParam[i], hardInfo, this.m_Messages));
            }
        }

        /// <summary>
        /// 初始化分机箱组队列
        /// </summary>
        private void InitGroup(List<Channel.HardChannel> listHardChannels, bool IsLoad)
        {
            // Removes the radio buttons of any earlier build before new ones are created.
            this.spMachine.Children.Clear();

            this.spMachine.Visibility = System.Windows.Visibility.Collapsed;

            // InitUI has already returned on an empty list, so here there is exactly one channel:
            // no selector is shown and that channel is chosen directly.
            if (listHardChannels.Count <= 1)
            {
                //没有机箱组

                m_MachineId = listHardChannels[0].m_nMachineID;
                m_HardChannel = listHardChannels[0];
                InitMessage(m_HardChannel);
                return;
            }

            // DealHardChannel keeps the input order, so index i refers to the same channel in
            // channels and in listHardChannels below.
            List<HardChannelEx> channels = DealHardChannel(listHardChannels);

            this.spMachine.Visibility = System.Windows.Visibility.Visible;

            for (int i = 0; i < channels.Count; i++)
            {
                RadioButton btn = new RadioButton();
                // The tag encodes "machine,channel" and is parsed back by btnChangeMachine_Click;
                // machine 0 and channel 2 give "0,2".
                btn.Tag = channels[i].channel.m_nMachineID + "," + channels[i].channel.m_nChannelID;
                // The label shows 1-based numbers: machine 0, channel 2 shows the localized text
                // followed by "1-3".
                btn.Content = ObdeVio.MultiLanguage.GetText(17071) + (listHardChannels[i].m_nMachineID + 1) + "-"
                    + (listHardChannels[i].m_nChannelID + 1);
                btn.Style = this.TryFindResource("RadioButtonStyle") as System.Windows.Style;
                btn.Click += new RoutedEventHandler(btnChangeMachine_Click);
                btn.Height = 30;
                btn.Width = 80;
                btn.Margin = new Thickness(10, 0, 10, 2);
                this.spMachine.Children.Add(btn);
                // A shared group name makes the machine buttons mutually exclusive.
                btn.GroupName = "GpMachines";
                // On first load the first button is checked and its handler is called directly to
                // load that channel; the handler then overwrites m_MachineId and m_ChnId from the
                // tag.
                if (IsLoad && i == 0)
                {

                    m_MachineId = 0;
                    btn.IsChecked = true;
                    btnChangeMachine_Click(btn, null);
                }
                else
                {
                    // On a reload the button matching the previously chosen machine and channel
                    // ids is checked again and its channel reloaded.
                    if (channels[i].channel.m_nMachineID == m_MachineId && channels[i].channel.m_nChannelID == m_ChnId)
                    {
                        btn.IsChecked = true;
                        btnChangeMachine_Click(btn, null);
                    }
                }
            }
        }

        /// <summary>
        /// 设置是否可以修改参数
        /// </summary>
        private void SetIsCanModifyParam()
        {
            // Skipped before SetParam has supplied a controller.
            if (m_MainController == null)
                return;

            // Goes through the property so that its setter updates the buttons and the message
            // wrappers.
            IsCanModifyParam = WPFMessage.GetIsCanModifyParam(m_MainController);
        }

        /// <summary>
        /// 是否可以修改参数
        /// </summary>
        private bool IsCanModifyParam
        {
            get
            {
                return _IsCanModifyParam;
            }
            set
            {
                // The buttons change only when the value changes; since the field starts as true,
                // a first call with true leaves them as they are.
                if (_IsCanModifyParam != value)
                {
                    _IsCanModifyParam = value;

                    this.btnAddRxMsg.IsEnabled = value;
                    // The TX button is re-evaluated with the full rules of SetBtnAddTxMsgStatus
                    // instead of simply being enabled, and only when a channel exists, because
                    // that method dereferences m_HardChannel.
                    if (value && m_HardChannel != null)
                        SetBtnAddTxMsgStatus();
                    else
                        this.btnAddTxMsg.IsEnabled = false;
                    this.btnMinusMsg.IsEnabled = value;
                    this.btnImport.IsEnabled = value;
                    this.btnFilter.IsEnabled = value;
                }

                // Runs on every assignment, even when the value did not change, so wrappers loaded
                // since the last change also receive the current flag on each message and each of
                // its channel rows.
                if (m_Messages != null)
                {
                    if (m_Messages.Count > 0)
                    {
                        foreach (WPFMessage mes in m_Messages)
                        {
                            mes.IsCanModifyParam = _IsCanModifyParam;

                            foreach (WPFChannel chn in mes.LstChannel)
                            {
                                chn.IsCanModifyParam = _IsCanModifyParam;
                            }
                        }   
                    }
                }
            }
        }

        /// <summary>
        /// 分机箱改动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangeMachine_Click(object sender, RoutedEventArgs e)
        {
            // Called by a user click and directly by InitGroup with null event arguments; only the
            // sender is used.
            RadioButton btn = sender as RadioButton;
            string strTag = btn.Tag.ToString();


            // A tag of "1,0" gives machine 1 and channel 0.
            m_MachineId = int.Parse(strTag.Split(',')[0]);
            m_ChnId = int.Parse(strTag.Split(',')[1]);

            // The list is queried again; if several channels match, the last one wins, and if none
            // matches m_HardChannel keeps its previous value.
            List<Channel.HardChannel> pHardChannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.CAN_CHANNEL_STYLE);

            foreach (Channel.HardChannel chn in pHardChannels)
            {
                if (chn.m_nMachineID != m_MachineId)
                    continue;

                if (chn.m_nChannelID != m_ChnId)
                    continue;

                m_HardChannel = chn;
            }

            // Messages are loaded before the TX button state and the grid are refreshed, since
            // both read the new channel's data.
            InitMessage(m_HardChannel);

            SetBtnAddTxMsgStatus();

            // When the handlers are attached this selection change reaches
            // cmbBoteRate_SelectionChanged, which does nothing when the converted rate equals the
            // stored one.
            ShowBoteRate();

            ShowGrid();
        }

        /// <summary>
        /// 波特率改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbBoteRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also guards against the combo firing while no channel is loaded.
            if (m_HardChannel == null)
                return;

            // SelectedItem becomes null when the selection is cleared, for example while
            // m_BoteRates is being refilled.
            string sParam = cmbBoteRate.SelectedItem as string;
            if (sParam == null)
                return;

            Channel.CANChnParam paramInfo = m_HardChannel.m_MeasureInfo as Channel.CANChnParam;

            int nBroteRate = paramInfo.m_nBaudrate;//上一次的值
            int nBroteRateInvoke = Channel.IniCfgQuery.GetCANBaudrate(sParam); //即将设置的值           
                                                        
            // An unchanged rate returns before sampling is stopped, so programmatic reselection of
            // the current value has no effect.
            if (nBroteRate == nBroteRateInvoke)
            {
                return;
            }

            // Sampling is stopped before either path applies the new rate.
            m_MainController.StopSample(false);

            // For an instrument-linked channel the display string goes to the hardware control and
            // the method returns, so paramInfo is not written here.
            if (m_HardChannel.m_bAssicateInstrument)
            {                
                m_HardWareCtrl.ModifyParam(m_HardChannel, ParamShowDefine.SHOW_CAN_BAUDRATE, sParam, true, true);
                return;
            }

            //先赋值后在改通道信息，更新通道状态
            paramInfo.m_nBaudrate = nBroteRateInvoke;  

            // Receives the channel after its stored baud rate has already been updated.
            m_HardWareCtrl.ChangeOutChannelInfo(m_HardChannel);
        }

        /// <summary>
        /// 波特率改变显示
        /// </summary>       
        private void ShowBoteRate()
        {
            // The returned value's ToString has to equal one of the names in m_BoteRates for the
            // combo to show a selection.
            string sparam = m_HardWareCtrl.GetParamValue(m_HardChannel, ParamShowDefine.SHOW_CAN_BAUDRATE).ToString();
            cmbBoteRate.SelectedItem = sparam;
        }

        /// <summary>
        /// 显示报文
        /// </summary>
        private void ShowGrid()
        {
            // Keeps only messages of the selected machine and channel, further narrowed by the
            // RX/TX radio buttons. For example, with the TX filter on, an RX message on the same
            // channel is left out, and so is a TX message whose channel id differs.
            List<WPFMessage> showMesgs = new List<WPFMessage>();

            if (rbSearchRx.IsChecked != null && rbSearchRx.IsChecked == true)
            {
                //表示只过滤RX消息
                foreach (WPFMessage mes in m_Messages)
                {
                    if (!mes.IsRx)
                        continue;

                    if (mes.MachineID != m_MachineId)
                        continue;

                    // The channel is matched by channel id alone, and the machine by the wrapper's
                    // MachineID.
                    if (mes.m_HardwareInfo.m_HardChannel.m_nChannelID != m_HardChannel.m_nChannelID)
                        continue;

                    showMesgs.Add(mes);
                }
            }
            else if (rbSearchTx.IsChecked != null && rbSearchTx.IsChecked == true)
            {
                //表示只过滤TX消息
                foreach (WPFMessage mes in m_Messages)
                {
                    if (mes.IsRx)
                        continue;

                    if (mes.MachineID != m_MachineId)
                        continue;

                    if (mes.m_HardwareInfo.m_HardChannel.m_nChannelID != m_HardChannel.m_nChannelID)
                        continue;

                    showMesgs.Add(mes);
                }
            }
            else
            {
                //表示全部
                foreach (WPFMessage mes in m_Messages)
                {
                    if (mes.MachineID != m_MachineId)
                        continue;

                    if (mes.m_HardwareInfo.m_HardChannel.m_nChannelID != m_HardChannel.m_nChannelID)
                        continue;

                    showMesgs.Add(mes);
                }
            }

            // Both grids are hidden first so that exactly one is visible afterwards.
            chnGrid.Visibility = System.Windows.Visibility.Collapsed;
            msgGrid.Visibility = System.Windows.Visibility.Collapsed;

            // The message view shows msgGrid; otherwise the channel grid is used. Both receive the
            // same filtered list together with this control.
            if (rbSearchMsg.IsChecked == true)
            {
                //按照报文显示
                msgGrid.Visibility = System.Windows.Visibility.Visible;
                msgGrid.SetParam(showMesgs, m_HardChannel, m_MainController, m_HardWareCtrl, this);
                return;
            }

            //按照通道显示
            chnGrid.Visibility = System.Windows.Visibility.Visible;
            chnGrid.SetParam(showMesgs, m_HardChannel, m_MainController, m_HardWareCtrl, this);
        }

        /// <summary>
        /// 创建硬件信息
        /// </summary>
        /// <returns></returns>
        private HardwareInfo CreateHardwareInfo()
        {
            // Captures the references current at this moment; wrappers keep this object, and
            // ShowGrid and AddMessage read its m_HardChannel channel id to filter them.
            HardwareInfo hardInfo = new HardwareInfo();

            hardInfo.m_MainController = m_MainController;
            hardInfo.m_HardChannel = m_HardChannel;
            hardInfo.m_HardWareCtrl = m_HardWareCtrl;
            hardInfo.m_AnalysisTime = m_AnalysisTime;

            return hardInfo;
        }

        /// <summary>
        /// 增加接收消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddRxMsg_Click(object sender, RoutedEventArgs e)
        {
            Channel.CANMessageParam param = new Channel.CANMessageParam();
            // The RX button creates type 0 and the TX button type 1.
            param.m_nMsgType = 0;
            HardwareInfo hardInfo = CreateHardwareInfo();
            // The wrapper is created before the ID is assigned; the ID, names and display text are
            // set on it afterwards.
            WPFMessage mes = WPFMessage.CreateWPFMessage(param, hardInfo, this.m_Messages);

            uint nMaxID = 0;

            // The new ID is the largest ID in m_Messages plus one; an empty list gives ID 1. With
            // IDs 0x10, 0x3 and 0x20 the new ID is 0x21, HexaId "21", ShowID "21h" and the name
            // "Message_33", because the name uses the decimal value.
            if (m_Messages.Count != 0)
            {
                // Starting from the last element and then scanning all of them still yields the
                // overall maximum.
                nMaxID = m_Messages[m_Messages.Count - 1].ID;
                //查找最大ID
                foreach (var item in m_Messages)
                {
                    long nM = item.ID;
                    if (nM > nMaxID)
                    {
                        nMaxID = item.ID;
                    }
                }
            }

            mes.ID = param.m_nMsgID = nMaxID + 1;
            // Convert.ToString with base 16 produces lower-case digits, which are upper-cased only
            // for the displayed ID.
            mes.HexaId = Convert.ToString(mes.ID, 16);
            mes.ShowID = mes.HexaId.ToUpper() + "h";
            mes.MsgName = param.m_cMessage = "Message_" + mes.ID;

            // The parameter is appended to the channel's stored list so that it is saved with the
            // channel.
            if (m_HardChannel != null)
            {
                ((Channel.CANChnParam)m_HardChannel.m_MeasureInfo).m_MessageParam.Add(param);
            }
            // The change is pushed on before the wrapper is added to the view list.
            ChangeChannelInfo();
            m_Messages.Add(mes);

            // AddMessage inserts the row into the visible grid only if it passes the current
            // filters, avoiding a full ShowGrid rebuild.
            AddMessage(mes);
        }

        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="mes"></param>
        private void AddMessage(WPFMessage mes)
        {
            // Applies the same machine, channel and type rules as ShowGrid so that the grid stays
            // consistent with a full rebuild.
            bool isAdd = false;

            if (rbSearchRx.IsChecked != null && rbSearchRx.IsChecked == true)
            {
                //表示只过滤RX消息
                if (mes.IsRx && mes.MachineID == m_MachineId
                    && mes.m_HardwareInfo.m_HardChannel.m_nChannelID == m_HardChannel.m_nChannelID)
                {
                    isAdd = true;
                }
            }
            else if (rbSearchTx.IsChecked != null && rbSearchTx.IsChecked == true)
            {
                //表示只过滤TX消息
                if (mes.IsRx == false && mes.MachineID == m_MachineId
                    && mes.m_HardwareInfo.m_HardChannel.m_nChannelID == m_HardChannel.m_nChannelID)
                {
                    isAdd = true;
                }
            }
            else
            {
                //表示全部
                if (mes.MachineID == m_MachineId
                    && mes.m_HardwareInfo.m_HardChannel.m_nChannelID == m_HardChannel.m_nChannelID)
                {
                    isAdd = true;
                }
            }

            if (!isAdd)
                return;

            // The row goes to whichever grid is currently visible.
            if (this.chnGrid.Visibility == System.Windows.Visibility.Visible)
            {
                chnGrid.AddMessage(mes);
                return;
            }
            msgGrid.AddMessage(mes);
        }

        /// <summary>
        /// 增加发送消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddTxMsg_Click(object sender, RoutedEventArgs e)
        {
            Channel.CANMessageParam param = new Channel.CANMessageParam();
            // Same steps as btnAddRxMsg_Click, but creates a message of type 1.
            param.m_nMsgType = 1;

            HardwareInfo hardInfo = CreateHardwareInfo();
            WPFMessage mes = WPFMessage.CreateWPFMessage(param, hardInfo, this.m_Messages);

            uint nMaxID = 0;

            // Same maximum-plus-one ID rule as for RX messages; RX and TX messages share one ID
            // sequence.
            if (m_Messages.Count != 0)
            {
                
                nMaxID = m_Messages[m_Messages.Count - 1].ID;
                //查找最大ID
                foreach (var item in m_Messages)
                {
                    long nM = item.ID;
                    if (nM > nMaxID)
                    {
                        nMaxID = item.ID;
                    }
                }
            }

            mes.ID = param.m_nMsgID = nMaxID + 1;
            mes.HexaId = Convert.ToString(mes.ID, 16);
            mes.ShowID = mes.HexaId.ToUpper() + "h";
            mes.MsgName = param.m_cMessage = "Message_" + mes.ID;
            if (m_HardChannel != null)
            {
                ((Channel.CANChnParam)m_HardChannel.m_MeasureInfo).m_MessageParam.Add(param);
            }
            // The change is pushed on before the wrapper is added to the view list.
            ChangeChannelInfo();
            m_Messages.Add(mes);
            AddMessage(mes);      
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMinusMsg_Click(object sender, RoutedEventArgs e)
        {
            List<Channel.CANMessageParam> removes = new List<Channel.CANMessageParam>();

            // In the channel view the selected signal rows are removed from their parent messages,
            // and each parent writes its signal list back.
            if (chnGrid.Visibility == System.Windows.Visibility.Visible)
            {
                foreach (WPFChannel obj in chnGrid.datagrid.SelectedItems)
                {
                    obj.m_WPFMessage.LstChannel.Remove(obj);

                    obj.m_WPFMessage.ModifyCANMessageParam(MessageParamType.Message_SignalList);
                }
            }

            if (msgGrid.Visibility == System.Windows.Visibility.Visible)
            {
                //批量删除
                foreach (WPFMessage mes in msgGrid.datagrid.SelectedItems)
                {
                    // Every stored parameter whose ID equals the selected message's ID is
                    // collected.
                    foreach (Channel.CANMessageParam param in ((Channel.CANChnParam)m_HardChannel.m_MeasureInfo).m_MessageParam)
                    {
                        if (param.m_nMsgID == mes.m_CANMessageParam.m_nMsgID)
                        {
                            removes.Add(param);
                            m_Messages.Remove(mes);
                        }
                    }
                }

                // Removal from the stored list happens after the loops, because changing a List<T>
                // while a foreach runs over it throws InvalidOperationException.
                for (int i = 0; i < removes.Count; i++)
                {
                    ((Channel.CANChnParam)m_HardChannel.m_MeasureInfo).m_MessageParam.Remove(removes[i]);
                }
            }

            // The change is pushed on and the grid is rebuilt from the updated m_Messages in both
            // view modes.
            ChangeChannelInfo();
            ShowGrid();
        }

        /// <summary>
        /// 按照消息查找
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbSearchByMsg_Clicked(object sender, RoutedEventArgs e)
        {
            ShowGrid();
        }

        /// <summary>
        /// 按照类型查找
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbSearchByType_Clicked(object sender, RoutedEventArgs e)
        {
            ShowGrid();
        }

        /// <summary>
        /// 报告过滤器点击协处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFilter_Click(object sender, RoutedEventArgs e)
        {
            // Without a loaded channel there is nothing to filter.
            if (m_HardChannel == null)
            {
                return;
            }

            ReportFilterWindow reportFilterWind = new ReportFilterWindow();

            reportFilterWind.SetParam(m_MainController, m_HardChannel.m_MeasureInfo as Channel.CANChnParam, m_HardChannel);

            // Owned by the application's main window; ShowDialog blocks until the window closes.
            reportFilterWind.Owner = System.Windows.Application.Current.MainWindow;

            //弹出窗体，阻塞父窗体
            reportFilterWind.ShowDialog();
        }

        #region 改变机箱相关处理
        /// <summary>
        /// 改变机箱相关相关
        /// </summary>
        private void ChangeChannelInfo()
        {

            // Every message add, delete or import ends here to pass the edited channel to the
            // shared handler.
            ChangeChannel.ChangeChannelInfo(m_MainController, m_HardWareCtrl, m_HardChannel);
        }
        #endregion

        #endregion

        #region INotifyPropertyChanged 成员
        /// <summary>
        /// 属性消息
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性修改事件
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // The null check covers the case of no subscribers.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// 导入DBC文件或参数文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms open dialog, starting on the desktop; the filter and title
            // come from localized texts.
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.Filter = ObdeVio.MultiLanguage.GetText(21711);
            fileDialog.Title = ObdeVio.MultiLanguage.GetText(21712);
            fileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Any path containing ".dbc" is imported as DBC and everything else is treated as
                // an exported parameter XML. String.Contains is case-sensitive, so "a.DBC" takes
                // the XML path.
                if(fileDialog.FileName.Contains(".dbc"))
                {
                    ImportDBCParam(fileDialog.FileName);
                }
                else
                {
                      ImportMeasureInfo(fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// 导入DBC文件的CAN消息
        /// </summary>
        /// <param name="filename"></param>
        private void ImportDBCParam(string filename)
        {
            // The DBC messages are read through the hardware control and then sorted by ID like
            // InitMessage does.
            List<Channel.CANMessageParam> dbcMessageParams = m_HardWareCtrl.GetCanDBCMessageInfo(filename);

            dbcMessageParams.Sort(SortParam);
            HardwareInfo hardInfo = CreateHardwareInfo();

            // The tip shown here is hidden again at the end of the import.
            m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(21713), false);

            //删除属性树上对应通道中的配置参数
            Channel.CANChnParam param = m_HardChannel.m_MeasureInfo as Channel.CANChnParam;
            // The import replaces the existing messages: the stored parameters and the view
            // wrappers are both cleared first.
            param.m_MessageParam.Clear();
            //删除测试参数界面中的数据列表
            this.m_Messages.Clear();

            foreach (Channel.CANMessageParam canparam in dbcMessageParams)
            {
                WPFMessage wpfmessage = WPFMessage.CreateWPFMessage(canparam, hardInfo, this.m_Messages);
                // A message whose wrapper cannot be created is skipped, and its parameter is not
                // added to the channel either.
                if (wpfmessage == null)
                    continue;

                wpfmessage.ModifyCANMessageParam(MessageParamType.Message_ID);

                if (m_HardChannel != null)
                    ((Channel.CANChnParam)m_HardChannel.m_MeasureInfo).m_MessageParam.Add(canparam);

                m_Messages.Add(wpfmessage);
            }

            // Pushes the whole imported list in one step before the grid is rebuilt.
            ChangeChannelInfo();

            ShowGrid();

            m_MainController.HideTip();
        }

        /// <summary>
        /// 消息按照ID升序排序
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        private int SortParam(Channel.CANMessageParam param1, Channel.CANMessageParam param2)
        {
            // Compares rather than subtracts, because subtracting uint values would wrap instead
            // of going negative. IDs 5 and 3 give 1, IDs 3 and 5 give -1.
            uint id1 = param1.m_nMsgID;
            uint id2 = param2.m_nMsgID;
            if (id1 > id2)
            {
                return 1;
            }
            else if (id1 < id2)
            {
                return -1;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// 处理同机箱机箱放在队尾
        /// </summary>
        /// <param name="listHardChannels"></param>
        /// <returns></returns>
        private List<HardChannelEx> DealHardChannel(List<HardChannel> listHardChannels)
        {
            // Wraps each channel in input order and sets IsSameMachine; the order of the returned
            // list equals the input order.
            List<HardChannelEx> channels = new List<HardChannelEx>();


            foreach (HardChannel chn in listHardChannels)
            {
                int nMachine = chn.m_nMachineID;
                string ip = chn.m_strMachineIP;
                HardChannelEx hardex = new HardChannelEx();
                bool flag = false;
                foreach (HardChannelEx ex in channels)
                {
                    // A channel is flagged when an earlier wrapper has a machine id equal to the
                    // current m_MachineId field, the same IP and a different channel id.
                    if (ex.channel.m_nMachineID == m_MachineId && ex.channel.m_strMachineIP == ip && ex.channel.m_nChannelID != chn.m_nChannelID)
                    {
                        flag = true;
                        break;
                    }
                }
                hardex.channel = chn;
                if (flag)
                {
                    hardex.IsSameMachine = true;
                }
                channels.Add(hardex);
            }
            // The flagged subset, used below to flag the remaining channels.
            List<HardChannelEx> lastChannels = channels.Where(F => F.IsSameMachine == true).ToList();

            // Because of the break, each wrapper is compared only with the first flagged wrapper,
            // and is flagged when it shares that wrapper's machine id and IP.
            foreach (HardChannelEx a in channels)
            {
                foreach (HardChannelEx b in lastChannels)
                {
                    if (a.channel.m_nMachineID == b.channel.m_nMachineID && a.channel.m_strMachineIP == b.channel.m_strMachineIP)
                    {
                        a.IsSameMachine = true;
                    }
                    break;
                }
            }

            return channels;
        }

        private void datagrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Delete key is marked handled; all other keys pass through.
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                e.Handled = true;
            }
        }

        #region 导出参数
        /// <summary>
        /// 导出当前配置参数，便于多次使用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportParam_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms save dialog, starting on the desktop, with localized filter
            // and title.
            System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
            fileDialog.Filter = ObdeVio.MultiLanguage.GetText(21724);
            fileDialog.Title = ObdeVio.MultiLanguage.GetText(21723);
            fileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ExportParam(fileDialog.FileName);
            }
        }

        /// <summary>
        /// 导出当前参数
        /// </summary>
        /// <param name="fileName"></param>
        private void ExportParam(string fileName)
        {
            // With no channel loaded a localized message is shown and nothing is written.
            if (m_HardChannel == null)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21725));
                return;
            }

            // Any existing file at the chosen path is deleted before the new document is saved.
            if (System.IO.File.Exists(fileName))
            {
                System.IO.File.Delete(fileName);
            }

            XmlDocument doc = new XmlDocument();

             XmlNode xmldecl;
             // The XML declaration node is added before the root element.
             xmldecl = doc.CreateNode(XmlNodeType.XmlDeclaration, null, null);
             doc.AppendChild(xmldecl);

            XmlElement xeRoot = doc.CreateElement("Root");
            doc.AppendChild(xeRoot);

            XmlElement xeMeasureInfo = doc.CreateElement("MeasureInfo");            

            // The channel's measure info writes itself into the element, giving the
            // Root/MeasureInfo layout that ImportMeasureInfo reads.
            m_HardChannel.m_MeasureInfo.Save(xeMeasureInfo);

            xeRoot.AppendChild(xeMeasureInfo);
          
            doc.Save(fileName);

            System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21726));
        }

        /// <summary>
        /// 导入当前参数xml文件
        /// </summary>
        /// <param name="fileName"></param>
        private void ImportMeasureInfo(string fileName)
        {
            if (m_HardChannel == null)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21725));
                return;
            }

            // The file is expected to have the Root/MeasureInfo layout written by ExportParam.
            XmlDocument doc = ObdeVio.Utility.NewXmlDoc(fileName);

            // A missing Root element is reported with the same localized message as a missing
            // MeasureInfo element.
            XmlNode rootNode = doc.SelectSingleNode("Root");
            if (rootNode == null)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21727));
                return;
            }

            XmlNode meaNode = rootNode.SelectSingleNode("MeasureInfo");

            if (meaNode != null)
            {
                // Loads the file's settings into the current channel's measure info.
                m_HardChannel.m_MeasureInfo.Load(meaNode);

                // The loaded settings are pushed on before the view is rebuilt.
                ChangeChannelInfo();

                // InitUI(false) rebuilds the view while keeping the user's radio selections,
                // reselecting the remembered machine and channel.
                InitUI(false);

                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21728));
            }
            else
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(21727));
            }
        }
        #endregion

    }

}
