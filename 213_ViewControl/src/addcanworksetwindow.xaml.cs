/*
 * Edits the list of transmit CAN messages held by a work-set parameter, one online CAN hardware
 * channel at a time. SetParam stores the controller, analysis time and parameter object, then
 * calls InitUI, which selects the first online CAN channel, builds a radio-button selector when
 * there is more than one, and binds the grid. m_Messages is the parameter's own list, so add,
 * delete and rename act on it directly, and ShowGrid rebuilds the filtered grid collection from it
 * after each change. OK and Cancel both only close the window, so edits already made stay in the
 * list either way.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Common;
using Channel;
using Algorithm;
namespace ViewControl
{
    /// <summary>
    /// AddCANWorkSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddCANWorkSetWindow : FenbeVel.DHWindow
    {
        #region 字段

        private WPFCANWorkSetParam m_WPFCANWorkSetParam;
        private IMainController m_MainController;
        private ObservableCollection<WPFMessage> m_Messages;//=m_WPFCANWorkSetParam.m_ListWPFMessage
        /// <summary>
        /// Subset of m_Messages bound to the grid: transmit messages (IsRx false) on the selected
        /// machine and channel, rebuilt from scratch by ShowGrid.
        /// </summary>
        private ObservableCollection<WPFMessage> m_ShowObsWPFMessage;
        private AnalysisTime m_AnalysisTime;
        /// <summary>
        /// Selected CAN channel; stays null when no online CAN channel exists, and
        /// btnAddChannel_Click then does nothing.
        /// </summary>
        private HardChannel m_HardChannel;
        /// <summary>
        /// Set from the selected radio button's Tag; ShowGrid filters by m_MachineId but takes the
        /// channel id from m_HardChannel.
        /// </summary>
        private int m_MachineId;
        private int m_ChnId;
        #endregion
        #region 方法
        public AddCANWorkSetWindow()
        {
            InitializeComponent();
            m_ShowObsWPFMessage = new ObservableCollection<WPFMessage>();

        }

        /// <summary>
        /// Must be called before the window is shown, because InitUI and every later handler use
        /// m_MainController and m_Messages.
        /// </summary>
        public void SetParam(IMainController _MainController,AnalysisTime _AnalysisTime,WPFCANWorkSetParam _WPFCANWorkSetParam)
        {
            m_MainController = _MainController;
            m_AnalysisTime = _AnalysisTime;
            m_WPFCANWorkSetParam = _WPFCANWorkSetParam;
            m_Messages = _WPFCANWorkSetParam.m_ListWPFMessage;
            InitUI();
        }
        public void InitUI()
        {
            m_HardChannel = null;
            GroupChannelManage groupchannel = m_MainController.GetOnLineGroupChannelManage();
            List<HardChannel> allCANChl = groupchannel.GetChannelBaseChannelStyle(CHANNEL_STYLE.CAN_CHANNEL_STYLE);
            // With no online CAN channel this returns before ItemsSource and DataContext are set,
            // so the window stays empty and m_HardChannel stays null.
            if (allCANChl == null || allCANChl.Count == 0)
            {
                return;
            }
            // Default selection; with several channels InitGroup replaces it through
            // btnChangeMachine_Click.
            m_HardChannel = allCANChl[0];   
            InitGroup(allCANChl, true);
            dataGrid.ItemsSource = m_ShowObsWPFMessage;
            this.DataContext = m_WPFCANWorkSetParam;
            ShowGrid();
        }
        /// <summary>
        /// Orders CAN message params by ascending message id, e.g. ids 5 and 9 give -1 and equal
        /// ids give 0.
        /// </summary>
        private int SortParam(CANMessageParam param1,CANMessageParam param2)
        {
            uint nMessageID1 = param1.m_nMsgID;
            uint nMessageID2 = param2.m_nMsgID;
            if(nMessageID1 >nMessageID2)
            {
                return 1;
            }
            else if(nMessageID1 < nMessageID2)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// With a single channel no selector is shown and only its machine id is kept. Otherwise
        /// each channel gets a radio button whose Tag holds the zero-based "machine,channel" pair
        /// and whose label shows both one-based, e.g. machine 0, channel 1 ends in "1-2".
        /// </summary>
        private void InitGroup(List<HardChannel> listHardChannels, bool IsLoad)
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
            for (int i = 0; i < listHardChannelEx.Count; i++)
            {
                RadioButton rb = new RadioButton();
                rb.Tag = String.Format("{0},{1}", listHardChannelEx[i].channel.m_nMachineID, listHardChannelEx[i].channel.m_nChannelID);
                rb.Content = ObdeVio.MultiLanguage.GetText(17071) + (listHardChannels[i].m_nMachineID + 1) + "-" + (listHardChannels[i].m_nChannelID + 1);
                rb.Style = this.TryFindResource("RadioButtonStyle") as System.Windows.Style;
                rb.Click += new RoutedEventHandler(btnChangeMachine_Click);
                rb.Height = 30;
                rb.Width = 80;
                rb.Margin = (new Thickness(10, 0, 10, 2));
                spMachine.Children.Add(rb);
                rb.GroupName = "GpMachines";
                // Setting IsChecked does not raise Click, so the handler is called directly to
                // load that channel; on load this is always the first button, later the one
                // matching m_MachineId and m_ChnId.
                if (IsLoad && i == 0)
                {
                    m_MachineId = 0;
                    rb.IsChecked = true;
                    btnChangeMachine_Click(rb, null);
                }
                else if (listHardChannelEx[i].channel.m_nMachineID == m_MachineId && listHardChannelEx[i].channel.m_nChannelID == m_ChnId)
                {
                    rb.IsChecked = true;
                    btnChangeMachine_Click(rb, null);
                }

            }
        }
        /// <summary>
        /// Wraps each channel in a HardChannelEx, keeping the input order, and sets IsSameMachine
        /// flags; InitGroup reads only the channel from each wrapper.
        /// </summary>
        private List<HardChannelEx> DealHardChannel(List<HardChannel> listHardChannels)
        {
            List<HardChannelEx> listHardChannelEx = new List<HardChannelEx>();
            foreach (HardChannel item in listHardChannels)
            {
                int MachineId = item.m_nMachineID;
                string strIP = item.m_strMachineIP;
                HardChannelEx channelEx = new HardChannelEx();
                bool isSame = false;
                foreach (HardChannelEx listex in listHardChannelEx)
                {
                    if (listex.channel.m_nMachineID == m_MachineId && listex.channel.m_strMachineIP == strIP
                        && listex.channel.m_nChannelID != item.m_nChannelID)
                    {
                        isSame = true;
                        break;
                    }

                }
                channelEx.channel = item;
                if (isSame)
                {
                    channelEx.IsSameMachine = true;
                }
                listHardChannelEx.Add(channelEx);
            }

            List<HardChannelEx> ChannelExSame = listHardChannelEx.Where(F => F.IsSameMachine == true).ToList();
            foreach (HardChannelEx hbcEx in listHardChannelEx)
            {
                foreach (HardChannelEx hbcExSame in ChannelExSame)
                {
                    if (hbcEx.channel.m_nMachineID != hbcExSame.channel.m_nMachineID || hbcEx.channel.m_strMachineIP != hbcExSame.channel.m_strMachineIP)
                    {
                        break;
                    }
                    hbcEx.IsSameMachine = true;
                    break;
                }
            }
            return listHardChannelEx;
        }
        /// <summary>
        /// Parses the Tag, e.g. "1,0" gives machine 1, channel 0, re-queries the online CAN
        /// channels and selects the matching one. If none matches, m_HardChannel keeps its previous
        /// value. e is null when InitGroup calls this.
        /// </summary>
        private void btnChangeMachine_Click(object sender, RoutedEventArgs e)
        {
            RadioButton sendero = sender as RadioButton;
            string tagvalue = sendero.Tag.ToString();
            m_MachineId = int.Parse(tagvalue.Split(',')[0]);
            m_ChnId = int.Parse(tagvalue.Split(',')[1]);

            GroupChannelManage groupchannel = m_MainController.GetOnLineGroupChannelManage();
            List<HardChannel> allCANChl = groupchannel.GetChannelBaseChannelStyle(CHANNEL_STYLE.CAN_CHANNEL_STYLE);
            foreach (HardChannel hdCh in allCANChl)
            {
                if (hdCh.m_nMachineID == m_MachineId && hdCh.m_nChannelID == m_ChnId)
                {
                    m_HardChannel = hdCh;
                }
            }
            ShowGrid();
        }
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
            {
                return;
            }
            WPFMessage item = tb.DataContext as WPFMessage;
            if (item == null)
            {
                return;
            }
            // Opens the editor modally for the clicked row's message and passes the whole list,
            // not only the rows shown in the grid.
            EditCanWindow editParam = new EditCanWindow();
            editParam.SetParam(item, item.m_HardwareInfo);
            editParam.SetAllMessage(m_Messages);
            editParam.Owner = Application.Current.MainWindow;
            editParam.ShowDialog();
        }
        /// <summary>
        /// Requires a selected channel and fewer than ten messages shown for it. The new id is one
        /// more than the largest id across all channels, e.g. existing 0x10 and 0x3 give 0x11,
        /// shown as "11h" and named "Message_17" (decimal). With an empty list the id is 1.
        /// </summary>
        private void btnAddChannel_Click(object sender, RoutedEventArgs e)
        {
            if (m_HardChannel == null)
            {
                return;
            }
            //取得一个通道上的最大message
            if (!GetPerChaMaxMessage())
            {
                return;
            }

            WorkFlowCANMessageParam param = new WorkFlowCANMessageParam();
            param.m_nMsgType = 1;//标准帧

            HardwareInfo info = CreateHardwareInfo();
            WPFMessage wpfmessage = WPFMessage.CreateWPFMessage(param, info, m_Messages);
            // When CreateWPFMessage returns null, nothing is added.
            if (wpfmessage == null)
            {
                return;
            }
            uint nMaxID = 0;
            if (m_Messages.Count != 0)
            {
                nMaxID = m_Messages[m_Messages.Count - 1].ID;
                //遍历寻找maxid
                foreach (WPFMessage item in m_Messages)
                {
                    if (item.ID > nMaxID)
                    {
                        nMaxID = item.ID;
                    }
                }
            }
            wpfmessage.ID = nMaxID + 1;
            wpfmessage.HexaId = Convert.ToString(wpfmessage.ID, 16);
            wpfmessage.ShowID = wpfmessage.HexaId.ToUpper() + "h";
            wpfmessage.MsgName = "Message_" + wpfmessage.ID;
            // Called for both the id and the name once they have been set on the wrapper.
            wpfmessage.ModifyCANMessageParam(MessageParamType.Message_ID);
            wpfmessage.ModifyCANMessageParam(MessageParamType.Message_Name);

            m_Messages.Add(wpfmessage);
            ShowGrid();
        }

        /// <summary>
        /// Reads m_HardChannel.m_nChannelID, so it must only run after a channel has been selected,
        /// as InitUI and the handlers ensure.
        /// </summary>
        private void ShowGrid()
        {
            m_ShowObsWPFMessage.Clear();
            foreach (WPFMessage item in m_Messages)
            {
                if (item.IsRx == false && item.MachineID == m_MachineId
                    &&item.m_HardwareInfo.m_HardChannel.m_nChannelID == m_HardChannel.m_nChannelID)
                {
                    m_ShowObsWPFMessage.Add(item);
                }
            }
        }
        /// <summary>
        /// Counts only the rows in the grid, so the limit of ten applies per machine and channel:
        /// the eleventh add is refused with a message box.
        /// </summary>
        private bool GetPerChaMaxMessage()
        {
            if (m_ShowObsWPFMessage.Count >= 10)
            {
                MessageBox.Show("当前通道最多只能支持10个Message...");
                return false;
            }
            return true;
        }
        #region   数据处理
        /// <summary>
        /// Ties a new message to the selected channel, the controller and the analysis time.
        /// </summary>
        private HardwareInfo CreateHardwareInfo()
        {
            HardwareInfo info = new HardwareInfo()
            {
                m_HardChannel = this.m_HardChannel,
                m_MainController = this.m_MainController,
                m_AnalysisTime = this.m_AnalysisTime
            };
            return info;
        }
        #endregion
        /// <summary>
        /// Removes the selected row from the shared list, then rebuilds the grid.
        /// </summary>
        private void btnDelChannel_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedItem == null)
            {
                return;
            }
            WPFMessage item = dataGrid.SelectedItem as WPFMessage;

            m_Messages.Remove(item);
            ShowGrid();
        }

        private void dataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            dataGrid.ItemsSource = null;
        }
        /// <summary>
        /// An empty name shows a message and restores the old text; an unchanged name does nothing;
        /// otherwise the new name is stored and pushed with ModifyCANMessageParam.
        /// </summary>
        private void MsgName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null || !(tb.DataContext is WPFMessage))
            {
                return;
            }
            WPFMessage item = tb.DataContext as WPFMessage;
            string newMsgName = tb.Text;
            if (string.IsNullOrEmpty(newMsgName))
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(18529));
                tb.Text = item.MsgName;
                return;
            }
            if (item.MsgName == newMsgName)
            {
                return;
            }
            item.MsgName = newMsgName;
            item.ModifyCANMessageParam(MessageParamType.Message_Name);
        }
        private void MsgName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits through the same path with null arguments; when focus later leaves,
            // the name is already equal and the method returns early.
            if (e.Key == Key.Return)
            {
                MsgName_LostFocus(sender, null);
            }
        }
        #endregion

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
