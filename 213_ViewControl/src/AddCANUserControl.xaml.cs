/*
 * Lets the user add, list, rename and remove the transmit CAN messages of one CAN hardware channel
 * at a time, inside a message collection owned by the CAN work-set parameter. SetParam stores the
 * controller, analysis time and work-set, then InitUI picks the first online CAN channel, builds
 * one radio button per channel when there are several, and fills the grid. Every add and delete
 * goes into m_Messages, and ShowGrid then rebuilds m_ShowObsWPFMessage, the grid's source, as the
 * filtered view for the selected machine and channel. m_HardChannel, m_MachineId and m_ChnId hold
 * the current selection and are set by InitUI, InitGroup and btnChangeMachine_Click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using System.Collections.ObjectModel;
using ObdeVio;
using Channel;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// AddCANUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class AddCANUserControl : UserControl
    {
        private WPFCANWorkSetParam m_WPFCANWorkSetParam;
        private IMainController m_MainController;
        /// <summary>
        /// The work-set's full message list, held by reference, so adds and deletes here change the
        /// work-set directly.
        /// </summary>
        private ObservableCollection<WPFMessage> m_Messages;
        /// <summary>
        /// The grid's source: the subset of m_Messages for the current machine and channel, rebuilt
        /// whole by ShowGrid after every change instead of being edited item by item.
        /// </summary>
        private ObservableCollection<WPFMessage> m_ShowObsWPFMessage;
        private AnalysisTime m_AnalysisTime;
        private HardChannel m_HardChannel;
        /// <summary>
        /// Machine ID of the selected channel, compared against WPFMessage.MachineID when ShowGrid
        /// filters.
        /// </summary>
        private int m_MachineId;
        private int m_ChnId;   //对应通道号
        public AddCANUserControl()
        {
            InitializeComponent();
            m_ShowObsWPFMessage = new ObservableCollection<WPFMessage>();
        }
        public void SetParam(IMainController mainController, AnalysisTime analysisTime, WPFCANWorkSetParam wpfCANWorkSetParam)
        {
            m_MainController = mainController;
            m_AnalysisTime = analysisTime;
            m_WPFCANWorkSetParam = wpfCANWorkSetParam;
            // Only the reference is stored, so messages added through this control land in the
            // work-set's own list.
            m_Messages = wpfCANWorkSetParam.m_ListWPFMessage;
            InitUI();
        }
        /// <summary>
        /// 初始化界面,获取CAN硬件通道并显示报文
        /// </summary>
        public void InitUI()
        {
            // Cleared first so that, when no CAN channel is online, the add button returns early
            // and the grid stays unbound.
            m_HardChannel = null;
            //获取CAN硬件通道
            List<HardChannel> listHardChannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.CAN_CHANNEL_STYLE);
            if (listHardChannels == null || listHardChannels.Count == 0)
            {
                return;
            }
            // The first channel is the default until InitGroup's first radio button, if there is
            // one, applies its own selection.
            m_HardChannel = listHardChannels[0];
            InitGroup(listHardChannels,true);
            // Bound after InitGroup; InitGroup may already have filled m_ShowObsWPFMessage through
            // the click handler, and since it is the same collection instance the grid shows those
            // rows.
            dataGrid.ItemsSource = m_ShowObsWPFMessage;
            this.DataContext = m_WPFCANWorkSetParam;
            ShowGrid();
        }
        /// <summary>
        /// With one channel no selector appears and only m_MachineId is taken from it;
        /// listHardChannels must not be empty. With several, each channel gets a radio button in
        /// group GpMachines whose Tag is "machineId,channelId"; on load the first button is
        /// checked, otherwise the button matching the remembered m_MachineId and m_ChnId, and in
        /// both cases the click handler is called directly to apply the selection.
        /// </summary>
        private void InitGroup(List<HardChannel> listHardChannels,bool isLoad)
        {
            spMachine.Children.Clear();
            spMachine.Visibility = Visibility.Collapsed;
            if (listHardChannels.Count <= 1)
            {
                m_MachineId = listHardChannels[0].m_nMachineID; 
                return;
            }
            List<HardChannelEx> listHardChannelEx = DealHardChannel(listHardChannels);
            spMachine.Visibility = Visibility.Visible;
            for (int i = 0; i < listHardChannelEx.Count;i++ )
            {
                RadioButton radioButton = new RadioButton();          
                // DealHardChannel keeps the input order, so index i in listHardChannelEx and in
                // listHardChannels refers to the same channel here and in the label below.
                radioButton.Tag = listHardChannelEx[i].channel.m_nMachineID+","+listHardChannelEx[i].channel.m_nChannelID;  
                string str = ObdeVio.MultiLanguage.GetText(17071);
                object obj = str;
                // Label numbers are 1-based: machine 0, channel 1 shows as the localized prefix
                // followed by "1-2".
                str = (string)obj + (listHardChannels[i].m_nMachineID + 1) + "-" + (listHardChannels[i].m_nChannelID + 1);
                radioButton.Content = str;
                radioButton.Style = (Style)(this.TryFindResource("RadioButtonStyle"));
                radioButton.Click += btnChangeMachine_Click;
                radioButton.Height = 30;
                radioButton.Width = 80;
                radioButton.Margin = new Thickness(10, 0, 10, 2);
                spMachine.Children.Add(radioButton);
                radioButton.GroupName = "GpMachines";
                if (isLoad && i == 0)
                {
                    // Overwritten at once by the click handler, which parses the real IDs from the
                    // Tag.
                    m_MachineId = 0;
                    radioButton.IsChecked = true;
                    // Setting IsChecked in code does not raise Click, so the handler is called
                    // directly; it is what sets m_HardChannel and refreshes the grid.
                    btnChangeMachine_Click(radioButton, null);
                    continue;
                }
                if (listHardChannelEx[i].channel.m_nMachineID == m_MachineId && listHardChannelEx[i].channel.m_nChannelID == m_ChnId)
                {
                    radioButton.IsChecked = true;
                    btnChangeMachine_Click(radioButton, null);
                }
            }
        }
        /// <summary>
        /// Wraps each channel and flags those sharing a machine (same machine ID and IP) with
        /// another channel. Pass one flags a channel only when an earlier one on that machine has a
        /// different channel ID, so a machine's first channel is not yet flagged; pass two flags
        /// every channel whose machine matches a flagged one. Example: A/0, A/1, B/0 gives false,
        /// true, false after pass one and true, true, false after pass two. Output order matches
        /// the input.
        /// </summary>
        private List<HardChannelEx> DealHardChannel(List<HardChannel> listHardChannels)
        {
            //将CAN卡通道是否在同一主机处理一下方便后续判断
            List<HardChannelEx> listHardChannelEx = new List<HardChannelEx>();
            foreach (HardChannel hardChannel in listHardChannels)
            {
                int id = hardChannel.m_nMachineID;
                string strIp = hardChannel.m_strMachineIP;
                HardChannelEx conChannel = new HardChannelEx();
                
                bool isSameMachine = false;
                foreach (HardChannelEx info in listHardChannelEx)
                {
                    if (info.channel.m_nMachineID == id && info.channel.m_strMachineIP == strIp && info.channel.m_nChannelID != hardChannel.m_nChannelID)
                    {
                        isSameMachine = true;
                        break;
                    }
                }
                conChannel.channel = hardChannel;
                if (isSameMachine)
                {
                    conChannel.IsSameMachine = true;
                }
                listHardChannelEx.Add(conChannel);
            }
            List<HardChannelEx> listSameMachineChannel = listHardChannelEx.Where(F => F.IsSameMachine == true).ToList();
            foreach (HardChannelEx info1 in listHardChannelEx)
            {
                foreach (HardChannelEx info2 in listSameMachineChannel)
                {
                    if (info1.channel.m_nMachineID == info2.channel.m_nMachineID && info1.channel.m_strMachineIP == info2.channel.m_strMachineIP)
                    {
                        info1.IsSameMachine = true;
                        break;
                    }
                }
            }
            return listHardChannelEx;
        }
        /// <summary>
        /// 切换硬件，重新加载布局
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangeMachine_Click(object sender, RoutedEventArgs e)
        {
            // The Tag format comes from InitGroup; the channel list is queried again so
            // m_HardChannel becomes the current online object for that pair. If nothing matches,
            // m_HardChannel keeps its previous value while the IDs change.
            RadioButton radioButton = sender as RadioButton;
            string strTag = radioButton.Tag.ToString();
            m_MachineId = int.Parse(strTag.Split(',')[0]);
            m_ChnId = int.Parse(strTag.Split(',')[1]);
            List<HardChannel> listHardChannels = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.CAN_CHANNEL_STYLE);
            foreach (HardChannel info in listHardChannels)
            {
                if (info.m_nMachineID == m_MachineId && info.m_nChannelID == m_ChnId)
                {
                    m_HardChannel = info;
                }
            }
            ShowGrid();
        }
        /// <summary>
        /// Opens the per-message editor modally, passing the message's own hardware info rather
        /// than the currently selected channel.
        /// </summary>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
            {
                return;
            }
            WPFMessage wpfMessage = tb.DataContext as WPFMessage;
            if (wpfMessage == null)
            {
                return;
            }
            EditCanWindow window = new EditCanWindow();
            window.SetParam(wpfMessage, wpfMessage.m_HardwareInfo);
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.ShowDialog();
        }
        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddChannel_Click(object sender, RoutedEventArgs e)
        {
            if (m_HardChannel == null)
            {
                return;
            }
            //先取得最大数量并判断添加报文
            if (!GetPerChaMaxMessage())
            {
                return;
            }
            // New messages start with message type 1 and get hardware info built from the current
            // channel selection.
            WorkFlowCANMessageParam param = new WorkFlowCANMessageParam();            
            param.m_nMsgType = 1;       //默认为监视
            
            HardwareInfo info = CreateHardwareInfo();
            WPFMessage message = WPFMessage.CreateWPFMessage(param, info, m_Messages);
            // The next ID is the largest ID across all channels plus one, not only among the shown
            // rows; the whole list is scanned because it is not kept sorted. Example: IDs 3, 10, 7
            // give 11, HexaId "b", ShowID "Bh", MsgName "Message_11". An empty list gives 1.
            uint id = 0;
            if (m_Messages.Count != 0)
            {
                id = m_Messages[m_Messages.Count - 1].ID;
                foreach (WPFMessage message1 in m_Messages)
                {
                    if (message1.ID > id)
                    {
                        id = message1.ID;
                    }
                }
            }
            message.ID = id + 1;
            message.HexaId = Convert.ToString(message.ID,16);
            message.ShowID = message.HexaId.ToUpper() + "h";
            message.MsgName = "Message_" + message.ID;
            // Both changed fields are pushed into the message's underlying parameters before the
            // message joins the list.
            message.ModifyCANMessageParam(MessageParamType.Message_ID);
            message.ModifyCANMessageParam(MessageParamType.Message_Name);
            m_Messages.Add(message);
            ShowGrid();
        }
        /// <summary>
        /// 最多添加多少条
        /// </summary>
        private bool GetPerChaMaxMessage()
        {
            // The limit of 10 counts only the rows shown for the current channel, so each channel
            // can hold up to 10 messages regardless of the others.
            if (m_ShowObsWPFMessage.Count >= 10)
            {
                MessageBox.Show("当前通道做多只能支持10个Message...");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 显示DataGrid
        /// </summary>
        private void ShowGrid()
        {
            m_ShowObsWPFMessage.Clear();
            foreach (WPFMessage wpfMsg in m_Messages)
            {
                // Keeps only non-receive messages of the selected machine and channel; needs
                // m_HardChannel to be set and every message to carry hardware info with a channel.
                if (!wpfMsg.IsRx && wpfMsg.MachineID == m_MachineId && wpfMsg.m_HardwareInfo.m_HardChannel.m_nChannelID == m_HardChannel.m_nChannelID)
                {
                    m_ShowObsWPFMessage.Add(wpfMsg);
                }
            }
        }
        private HardwareInfo CreateHardwareInfo()
        {
            HardwareInfo info = new HardwareInfo();
            // Stores the currently selected channel, tying the new message to the channel shown in
            // the grid.
            info.m_HardChannel = m_HardChannel;
            info.m_MainController = m_MainController;
            info.m_AnalysisTime = m_AnalysisTime;
            return info;
        }
        private void btnDelChannel_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedItem == null)
            {
                return;
            }
            WPFMessage item = dataGrid.SelectedItem as WPFMessage;
            // Removing from m_Messages deletes the message from the work-set; the view is then
            // rebuilt rather than edited directly.
            m_Messages.Remove(item);
            ShowGrid();
        }

        private void dataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the grid from m_ShowObsWPFMessage on unload; InitUI binds it again.
            dataGrid.ItemsSource = null;
        }

        /// <summary>
        /// Commits an edited name: an empty entry shows a localized warning and restores the stored
        /// name, an unchanged name does nothing, and any other value is saved and pushed into the
        /// message parameters. Also reached from MsgName_KeyDown with null event args, which are
        /// not read.
        /// </summary>
        private void MsgName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null || !(tb.DataContext is WPFMessage) )
            {
                return;
            }
            WPFMessage wpfMessage = tb.DataContext as WPFMessage;
            string strValue = tb.Text;
            if (string.IsNullOrEmpty(strValue))
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(18529));
                tb.Text = wpfMessage.MsgName;
                return;
            }
            if (wpfMessage.MsgName == strValue)
            {
                return;
            }
            wpfMessage.MsgName = strValue;
            wpfMessage.ModifyCANMessageParam(MessageParamType.Message_Name);
        }
        private void MsgName_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the name at once, without waiting for focus to leave the box.
            if(e.Key == Key.Return)
            {
                MsgName_LostFocus(sender, null);
            }
        }
    }
    /// <summary>
    /// Pairs a hardware channel with the flag DealHardChannel computes for channels that share a
    /// machine.
    /// </summary>
    public class HardChannelEx
    {
        public HardChannel channel { get; set; }
        public bool IsSameMachine { get; set; }
    }
}
