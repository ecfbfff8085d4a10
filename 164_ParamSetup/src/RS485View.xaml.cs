/*
 * Lists the channels of RS422 style as editable rows and switches the instruments between manual
 * and auto start. The host calls SetParam, then InitUI, which stops sampling, re-registers this
 * view for chat events, rebuilds ShowChannels and restarts sampling. Type and name edits are
 * written to the hardware layer as parameters 4 and 108 between StopSample and ScopSample, and a
 * row's Setup link opens RS485SetupWindow for baud rate and parity. The start-mode combo is
 * persisted in an INI file and each change sends a start command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using System.Windows.Media.Effects;
using System.ComponentModel.Design.Serialization;

namespace ParamSetup
{
    /// <summary>
    /// 参数设置
    /// </summary>
    public partial class RS485View : UserControl, IParamSetup, IChat, INotifyPropertyChanged
    {

        /// <summary>
        /// Raises PropertyChanged on replacement because the control binds to itself (DataContext
        /// is set to this in the constructor).
        /// </summary>
        public ObservableCollection<WPFRS485Param> ShowChannels
        {
            get { return _showChannels; }
            set
            {
                _showChannels = value;
                OnPropertyChanged("ShowChannels");
            }
        }
        /// <summary>
        /// 选择的参数
        /// </summary>
        public WPFRS485Param SelectedChannel { get; set; }

        #region //成员
        /// <summary>
        /// 硬件层接口类
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl;
        /// <summary>
        /// 主控类
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// 处理事件接口
        /// </summary>
        private IProcessChatEvent m_ProcessChatEvent;
        /// <summary>
        /// 分析时间类
        /// </summary>
        private AnalysisTime m_AnalysisTime;
        /// <summary>
        /// Equipment-type choices read once from the first RS422 channel and shared by every row's
        /// type combo.
        /// </summary>
        private List<string> m_LstTypeNames = new List<string>();
        private ObservableCollection<WPFRS485Param> _showChannels;

        #endregion

        #region //属性
        #endregion

        #region //方法

        #region 公共方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public RS485View()
        {
            InitializeComponent();
            ShowChannels = new ObservableCollection<WPFRS485Param>();
            this.DataContext = this;

            this.Unloaded += new RoutedEventHandler(ChannelSetup_Unloaded);
            this.Loaded += new RoutedEventHandler(ChannelSetup_Loaded);
            // The saved mode is applied before Loaded attaches cbOutValue_SelectionChanged, so
            // restoring it neither rewrites the INI file nor sends a start command.
            cbOutValue.SelectedIndex = GetMode();
        }

        /// <summary>
        /// Undoes what Loaded and InitUI set up: removes this view from chat events and detaches
        /// the mode handler, so a later Loaded does not attach it twice.
        /// </summary>
        private void ChannelSetup_Unloaded(object sender, RoutedEventArgs e)
        {
            //删除当前聊天事件
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));

            cbOutValue.SelectionChanged -= new SelectionChangedEventHandler(cbOutValue_SelectionChanged);
        }


        private void ChannelSetup_Loaded(object sender, RoutedEventArgs e)
        {
            cbOutValue.SelectionChanged += new SelectionChangedEventHandler(cbOutValue_SelectionChanged);
        }
        /// <summary>
        /// 设置仪器行
        /// </summary>
        public void SetParam(IMainController maincontroller,
                             IHardWareCtrl hardctrl,
                             IProcessChatEvent process,
                             AnalysisTime analysisTime)
        {
            m_AnalysisTime = analysisTime;
            m_MainController = maincontroller;
            m_HardWareCtrl = hardctrl;
            m_ProcessChatEvent = process;

            // Auto mode (index above 0) restored from the INI file is sent here, since the
            // constructor set it without a handler and before any controller was available.
            if (cbOutValue.SelectedIndex > 0)
            {
                SendAutoStartCMD();
            }
        }
        #endregion 公共方法

        #region 私有方法
        /// <summary>
        /// 初始化通道
        /// </summary>
        private void InitChannel()
        {
            // Rows are rebuilt from scratch on every call; with no RS422 channels the list is left
            // empty.
            DisposeChannels();  //销毁通道
            List<Channel.HardChannel> rs422channels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.RS422_CHANNEL_STYLE);   //获取通道RS422的基通道
            if (rs422channels == null || rs422channels.Count == 0)
            {
                return;
            }
            GetTypeNames(rs422channels[0]);
            foreach (Channel.HardChannel hardchannel in rs422channels)    //遍历rs422channels中的所有通道
            {
                Channel_Key KeyChannel = new Channel_Key(hardchannel);  //创建通道主键类型的对象KeyChannel
                WPFRS485Param wpfrs485param = new WPFRS485Param();  //创建RS485设置类型的通道对象rs485param
                wpfrs485param.m_HardWareUser = m_HardWareCtrl;  //设置硬件层接口类
                wpfrs485param.m_HardChannel = hardchannel;  //设置硬件通道类
                // Machine and channel numbers are shown from 1, with the channel padded to two
                // digits: machine 0, channel 4 gives "1-05", channel 11 gives "1-12".
                wpfrs485param.ID = string.Format(hardchannel.m_nMacChnID + 1 > 9 ? "{0}-{1}" : "{0}-0{1}", hardchannel.m_nMachineID + 1, hardchannel.m_nMacChnID + 1);  //设置ID
                wpfrs485param.Setup = MultiLanguage.GetText(410);   //设置"设置"
                wpfrs485param.SignalStatus = hardchannel.IsChannelUsed() ? 1 : 0;
                WPFRS485Param rs485param = wpfrs485param;
                RS422Param channelSetup = hardchannel.m_MeasureInfo as RS422Param;
                if (channelSetup != null)
                {
                    rs485param.SignalBaudrate = channelSetup.m_BaudRate;    //设置波特率
                    rs485param.ParityCheck = channelSetup.m_VerfyStatus;    //设置校验位

                    rs485param.EquipType = hardchannel.MeasureType;
                    rs485param.EquipTypeName = m_HardWareCtrl.GetParamValue(hardchannel, 4);

                    //设置通道名
                    rs485param.SignalDetail = hardchannel.GetDetail();
                    // The detail read from the channel is written back as parameter 108, the same
                    // parameter the name and type edits update.
                    m_HardWareCtrl.ModifyParam(hardchannel, 108, rs485param.SignalDetail, false, true);
                    if (rs485param.EquipType != 126)//远程控制默认不可修改
                    {
                        rs485param.IsCanSetup = true;
                    }
                }
                // Rows without an RS422Param are still listed, but with defaults: 9600 baud,
                // parity 0, no type, no detail and IsCanSetup false.
                ShowChannels.Add(rs485param);
            }
        }

        /// <summary>
        /// 判断类型
        /// </summary>
        /// <param name="hardchannel"></param>
        private void GetTypeNames(Channel.HardChannel hardchannel)
        {
            m_LstTypeNames = m_HardWareCtrl.GetParamSelectValue(hardchannel, 4);
        }

        /// <summary>
        /// 清理通道
        /// </summary>
        private void DisposeChannels()
        {
            ShowChannels.Clear();
        }
        #endregion

        #region //IParamSetup成员
        /// <summary>
        /// The following interface members have no work to do for this view; the two sample hooks
        /// always report success.
        /// </summary>
        public void RefreshChat()
        {
        }

        public void WaitChatRefresh()
        {
        }

        public bool PrepareSample(Sample_Info sampleInfo)
        {
            return true;
        }

        public bool EndSample()
        {
            return true;
        }

        public void StartReCal(List<string> runSerialNumbers)
        {
        }

        public void EndReCal(List<string> runSerialNumbers)
        {
        }

        public void GetMinContinueDataCount(ref int blockSize)
        {
        }

        public void DisposeControl()
        {
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// Sampling is stopped around the rebuild and restarted by StartSample afterward; SetParam
        /// must have run first, since every step here uses the controller or chat interface.
        /// </summary>
        public void InitUI(bool isLoad)
        {
            StopSample();
            //删除当前聊天事件
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            //添加为聊天事件
            m_ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));

            // With isLoad false the existing rows are kept and only the chat registration and
            // sampling restart happen.
            if (isLoad)
                InitChannel();
            StartSample();
        }

        /// <summary>
        /// 属性变化事件处理函数
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变化通知
        /// </summary>
        /// <param name="name">属性名</param>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        /// <summary>
        /// The clicked TextBlock's DataContext is its row; the dialog edits that row object
        /// directly and ShowDialog blocks until it closes, owned by this view's window.
        /// </summary>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            WPFRS485Param rs485param = tb.DataContext as WPFRS485Param;
            RS485SetupWindow rs485Setupwindow = new RS485SetupWindow();
            rs485Setupwindow.SetParam(rs485param, m_MainController);
            rs485Setupwindow.Owner = Window.GetWindow(this);
            rs485Setupwindow.ShowDialog();
        }

        private void StopSample()
        {
            m_MainController.StopSample(false);
        }

        private void StartSample()
        {
            m_MainController.ScopSample();
        }


        private void comEquipType_DropDownOpened(object sender, EventArgs e)
        {
            // Fewer than two names leaves the combo's current items in place; otherwise a fresh
            // copy of the shared list becomes its source on each open.
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.DataContext == null || m_LstTypeNames.Count < 2)
            {
                return;
            }
            ObservableCollection<string> pdspairs = new ObservableCollection<string>();
            foreach (string name in m_LstTypeNames)
            {
                pdspairs.Add(name);
            }
            comboBox.ItemsSource = pdspairs;
        }

        private void comEquipType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.DataContext == null || comboBox.SelectedValue == null)
            {
                return;
            }
            WPFRS485Param calculate = (comboBox.DataContext as WPFRS485Param);
            string name = comboBox.SelectedValue.ToString();
            // Nothing is written when the chosen name equals the channel's current parameter 4.
            string oldvalue = m_HardWareCtrl.GetParamValue(calculate.m_HardChannel, 4);
            if (oldvalue != name)
            {
                // The hardware writes happen with sampling stopped, and ScopSample restarts it
                // after both parameter 4 and 108 are updated.
                m_MainController.StopSample(false);
                m_HardWareCtrl.ModifyParam(new Channel_Key(calculate.m_HardChannel), 4, name, false, true);
                if (calculate.m_HardChannel.MeasureType == 127)
                {
                    // The suffix is the number of listed rows whose MeasureType is 127, this row
                    // counted too when its own is 127: name "X" with three such rows gives "X3".
                    calculate.SignalDetail = name + CheckName().ToString();
                }
                else
                {
                    calculate.SignalDetail = name;
                }
                m_HardWareCtrl.ModifyParam(calculate.m_HardChannel, 108, calculate.SignalDetail, false, true);
                m_MainController.ScopSample(); ;
                // Choosing the first name in the list disables the Setup link for the row; any
                // other name enables it.
                if (name == m_LstTypeNames[0])
                {
                    calculate.IsCanSetup = false;
                }
                else
                {
                    calculate.IsCanSetup = true;
                }
            }
        }
        /// <summary>
        /// 判断设备类型是否已经存在
        /// 只有紧急切断开关需要判断。
        /// </summary>
        /// <returns></returns>
        private int CheckName()
        {
            int count = 0;
            // Counts over the whole list, not per name, so the result does not depend on which
            // type the other rows have chosen.
            foreach (WPFRS485Param channel in _showChannels)
            {
                if (channel.m_HardChannel.MeasureType == 127)
                {
                    count++;
                }
            }
            return count;
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null || textBox.DataContext == null)
            {
                return;
            }
            WPFRS485Param param = textBox.DataContext as WPFRS485Param;
            // Names must be unique across rows: an exact, case-sensitive match with any other row
            // shows a warning and returns without changing the row or the hardware.
            foreach (WPFRS485Param wpfparam in ShowChannels)
            {
                if (wpfparam != param)
                {
                    if (textBox.Text.ToString() == wpfparam.SignalDetail)
                    {
                        MessageBox.Show("当前设置通道名称重复，请重新设置!");
                        return;
                    }
                }
            }            
            // Reaching here always rewrites parameter 108 with sampling stopped, even if the text
            // is unchanged.
            param.SignalDetail = textBox.Text.ToString();
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(param.m_HardChannel, 108, param.SignalDetail, false, true);
            m_MainController.ScopSample();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reuses the focus-loss handler, so pressing Enter and then leaving the box
            // writes the name twice.
            if (e.Key == Key.Return)
            {
                TextBox_LostFocus(sender, e);
            }
        }

        private void cbOutValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutValue.SelectedItem == null)
                return;
            // The index is saved before any command is sent; index 0 is manual start, any higher
            // index is auto.
            SetMode(cbOutValue.SelectedIndex);
            if (cbOutValue.SelectedIndex > 0)
            {
                SendAutoStartCMD();//传控制
                MessageBox.Show("当前为自动控制模式，请确认不存在CAN发送信息！");
            }
            else
            {
                SendHandStartCMD();//给下位机发送手动启动信号
            }
        }

        /// <summary>
        /// Like SendAutoStartCMD, this targets no single channel: the key is null and the value
        /// string is empty.
        /// </summary>
        private void SendHandStartCMD()
        {            
            m_MainController.GetHardWareCtrl().RS485AutoControl((int)CMD_AUTO_CONTROL_INSTRUMENT.CMD_AUTO_CTRL_HANDLE_ALL_START, null, "", IntPtr.Zero);
            System.Console.WriteLine("下发手动开始命令！");
        }

        private void SendAutoStartCMD()
        {
            m_MainController.GetHardWareCtrl().RS485AutoControl((int)CMD_AUTO_CONTROL_INSTRUMENT.CMD_AUTO_CTRL_ALL_START, null, "", IntPtr.Zero);
        }

        private int GetMode()
        {
            // The mode is kept in the INI file at ValteRio.HardWareCfgPath under
            // SystemParameter/StartByHandOrAuto; a missing entry reads as 0, manual start.
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            int mode = ini.ReadInt("SystemParameter", "StartByHandOrAuto", 0);
            return mode;
        }

        private void SetMode(int mode)
        {
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            ini.WriteString("SystemParameter", "StartByHandOrAuto", mode.ToString());
        }
        #endregion


    }
}
