/*
 * Shows the channels of a set of messages as rows of one data grid. From the grid the user can
 * rename or recolour a channel, set every channel's status, switch the ID column between hex and
 * decimal, and open an editor for a channel's message. SetParam must run first: it stores the
 * controller, hardware and view references, copies the messages and flattens their LstChannel
 * lists into the grid's collection. Each edit changes the WPFChannel, reports it through
 * ModifyCANSignalParam, then passes it on through ChangeChannel.ChangeChannelInfo. Two header
 * popups open on hover or click, and Grid_MouseMove closes them when the pointer leaves their
 * button to the left, top or right.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Channel;
using Common;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System.ComponentModel;

namespace ParamSetup
{
    /// <summary>
    /// ChnGrid.xaml 的交互逻辑
    /// </summary>
    public partial class ChnGrid : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Both collections exist before ItemsSource is set, so the grid is bound to this one
        /// Channels instance and later Clear and Add calls change its rows without rebinding.
        /// </summary>
        public ChnGrid()
        {
            InitializeComponent();
            Channels = new ObservableCollection<WPFChannel>();
            Messages = new List<WPFMessage>();
            datagrid.ItemsSource = Channels;
        }

        /// <summary>
        /// These four references are set only by SetParam and stay null before it runs; the
        /// overload of ChangeChannelInfo without arguments depends on them.
        /// </summary>
        private HardChannel m_HardChannel;
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;
        /// <summary>
        /// False until the user picks hex; it is handed to the editor window so that window uses
        /// the grid's current ID format.
        /// </summary>
        private bool m_IsHex;
        private CANView m_CANView;

        #region 数据存储
        /// <summary>
        /// Channels holds the grid rows and Messages holds the messages they come from; SetChannels
        /// rebuilds Channels from Messages, so a channel reaches the grid only through a message in
        /// Messages.
        /// </summary>
        private ObservableCollection<WPFChannel> Channels { get; set; }
        private List<WPFMessage> Messages { get; set; }

        #endregion

        #region 其他方式绑定数据源

        /// <summary>
        /// 通知派生更改
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 通知派生更改
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // The event is raised only when at least one handler is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region 设置数据
        public void SetParam(List<WPFMessage> _meses, HardChannel _channel, IMainController _MainController, IHardWareCtrl _hardctrl, CANView _CANView)
        {
            m_HardWareCtrl = _hardctrl;
            m_MainController = _MainController;
            m_HardChannel = _channel;
            m_CANView = _CANView;

            // The items are copied into this control's own list, so a later AddMessage adds to
            // that list and leaves the caller's list unchanged.
            Messages.Clear();
            foreach (WPFMessage item in _meses)
            {
                Messages.Add(item);
            }
            SetChannels(Messages);
        }

        /// <summary>
        /// Rows follow message order, then channel order within each message. Two messages with 3
        /// and 2 channels give 5 rows, the first three from the first message. An empty list leaves
        /// the grid empty.
        /// </summary>
        private void SetChannels(List<WPFMessage> _meses)
        {
            Channels.Clear();
            foreach (WPFMessage mes in _meses)
            {
                foreach (WPFChannel channel in mes.LstChannel)
                {
                    Channels.Add(channel);
                }
            }
        }

        /// <summary>
        /// 新添加消息
        /// </summary>
        /// <param name="message"></param>
        public void AddMessage(WPFMessage message)
        {
            // Extends the displayed channels and records the message in Messages, so format
            // switching and the rebuild after editing include it.
            Messages.Add(message);
            foreach (var channel in message.LstChannel)
            {
                Channels.Add(channel);
            }
        }
        #endregion

        #region 进制转换

        /// <summary>
        /// Hovering only opens the popup, while the button and image handlers toggle it, so a
        /// second click closes it.
        /// </summary>
        private void btnChangeDecimal_MouseEnter(object sender, MouseEventArgs e)
        {
            
            if (!popDecimal.IsOpen)
            {
                popDecimal.IsOpen = true;
            }
            
        }
        private void btnonChangeDecimal_Click(object sender, RoutedEventArgs e)
        {
            popDecimal.IsOpen = !popDecimal.IsOpen;
        }
        private void DecimalImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            popDecimal.IsOpen = !popDecimal.IsOpen;
        }
        private void popDecimal_MouseLeave(object sender, MouseEventArgs e)
        {
            popDecimal.IsOpen = false;
        }

        private void ItemsDecimal_Click(object sender, RoutedEventArgs e)
        {
            
            MenuItem item = e.OriginalSource as MenuItem;
            // Menu position picks the format: 0 is hex, 1 is decimal. Any other index, including
            // -1 when the source is not one of the items, changes nothing and only refreshes the
            // grid.
            int index = ItemsDecimal.Items.IndexOf(item);
            switch (index)
            {
                case 0:
                    foreach (WPFMessage Message in Messages)
                    {
                        foreach (WPFChannel channel in Message.LstChannel)
                        {
                            // Channels of every message in Messages are converted, including
                            // those added later through AddMessage.
                            channel.ShowID = channel.HexId;
                        }
                    }
                    m_IsHex = true;
                    break;
                case 1:
                    foreach (WPFMessage Message in Messages)
                    {
                        foreach (WPFChannel channel in Message.LstChannel)
                        {
                            // Decimal text comes from DDId converted with ToString, whereas hex
                            // uses the stored HexId text.
                            channel.ShowID = channel.DDId.ToString();
                        }
                    }
                    m_IsHex = false;
                    break;
                default:
                    break;
            }
            // Redraws every row from the current ShowID values.
            datagrid.Items.Refresh();
        }

        #endregion

        #region 开关

        private void btnONOff_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!popONOff.IsOpen)
            {
                popONOff.IsOpen = true;
            }
        }
        private void btnONOff_Click(object sender, RoutedEventArgs e)
        {
            popONOff.IsOpen = !popONOff.IsOpen;
        }
        private void ONOffImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            popONOff.IsOpen = !popONOff.IsOpen;
        }
        private void popONOff_MouseLeave(object sender, MouseEventArgs e)
        {
            popONOff.IsOpen = false;
        }

        /// <summary>
        /// 获取选中行通道
        /// </summary>
        /// <returns></returns>
        private List<WPFChannel> GetSelectChannels()
        {
            // The selection is copied into a new list, so changing the grid selection later does
            // not alter the returned list.
            List<WPFChannel> _chnNames = new List<WPFChannel>();
            foreach (WPFChannel channel in datagrid.SelectedItems)
            {
                _chnNames.Add(channel);
            }
            return _chnNames;
        }

        private void ItemsONOff_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.OriginalSource as MenuItem;
            int index = ItemsONOff.Items.IndexOf(item);
            switch (index)
            {
                case 0:
                    // Every row in Channels is changed, not only the selected ones. The first menu
                    // item sets status 1 and the second sets 0.
                    foreach (WPFChannel wpfChannel in Channels)
                    {
                        wpfChannel.ChnStatus = 1;
                        wpfChannel.ModifyCANSignalParam(ChannelParamType.Channel_Status);
                    }
                    break;
                case 1:
                    foreach (WPFChannel wpfChannel in Channels)
                    {
                        wpfChannel.ChnStatus = 0;
                        wpfChannel.ModifyCANSignalParam(ChannelParamType.Channel_Status);
                    }
                    break;
                default:
                    break;
            }
            // Runs after any click on the menu, even one that matched no case, and uses the
            // references stored by SetParam.
            ChangeChannelInfo();
        }
        #endregion

        #region 名称变更
        private void ChnName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter reuses the lost-focus logic; a null event argument is passed because that
                // handler reads only the sender.
                ChnName_LostFocus(sender, null);
            }
        }

        private void ChnName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            string _ChnName = tb.Text;
            WPFChannel channel = tb.DataContext as WPFChannel;
            // A change is written and reported only when the text differs from the current name,
            // so leaving the box unchanged sends nothing.
            if (channel is WPFChannel && channel.ChnName != _ChnName)
                {
                    channel.ChnName = _ChnName;
                    channel.ModifyCANSignalParam(ChannelParamType.Channel_Name);
                    ChangeChannelInfo(channel);
                }
        }
        #endregion

        #region public

        /// <summary>
        /// 配置信息发生改变
        /// </summary>
        private void ChangeChannelInfo()
        {
            ChangeChannel.ChangeChannelInfo(m_MainController, m_HardWareCtrl, m_HardChannel);
        }

        /// <summary>
        /// 配置信息发生改变
        /// </summary>
        private void ChangeChannelInfo(WPFChannel wpfChannel)
        {
            // The controller, hardware control and hard channel come from the channel's own
            // message rather than from this control's fields, so each change reaches the hardware
            // that message belongs to.
            HardwareInfo info = wpfChannel.m_WPFMessage.m_HardwareInfo;
            HardChannel hardchannel = info.m_HardChannel;
            ChangeChannel.ChangeChannelInfo(info.m_MainController, info.m_HardWareCtrl, hardchannel);
        }
        #endregion

        #region 列头例位置变化
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            Button btn = null;
            Popup pop= null;
            //进制转换
            if (grid == onChangeDecimal)
            {
                btn = btnChangeDecimal;
                pop = popDecimal;
            }
            //启动开关
            else if(grid == onOffGrid)
            {
                btn = btnONOff;
                pop = popONOff;
            }
            else
            {
                return;
            }
            // Positions are relative to the button. The popup closes when the pointer is left of
            // the button and above its bottom edge, anywhere above its top, or right of it and
            // above its bottom edge; moving below the button keeps it open. With a button 80 wide
            // and 24 high, a point at (-5, 10) closes it and a point at (40, 30) does not.
            if (e.GetPosition(btn).X < 0 && e.GetPosition(btn).Y < btn.ActualHeight)
            {
                pop.IsOpen = false;
                return;
            }
            if (e.GetPosition(btn).Y < 0)
            {
                pop.IsOpen = false;
                return;
            }
            if (e.GetPosition(btn).X > btn.ActualWidth && e.GetPosition(btn).Y < btn.ActualHeight)
            {
                pop.IsOpen = false;
            }
        }

        #endregion

        #region 设置发送颜色
        private void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tbcolor = sender as TextBlock;
            WPFChannel channel = tbcolor.DataContext as WPFChannel;
            if (channel == null)
            {
                return;
            }
            // j is passed by reference, and its value after the call is not used here.
            int j = 0;
            System.Windows.Media.SolidColorBrush intercolor = FenbeVel.ElriTix.GetColorBrush(ref j, channel.ForeBrush);
            // A null result leaves the colour as it is and reports nothing.
            if (intercolor != null)
            {
                channel.ForeBrush = intercolor;
                channel.ModifyCANSignalParam(ChannelParamType.Channel_Color);
                ChangeChannelInfo(channel);
            }
        }
        #endregion


        #region 设置这一行


        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tbSetup = sender as TextBlock;
            if (tbSetup == null)
            {
                return;
            }
            WPFChannel channel = tbSetup.DataContext as WPFChannel;
            if (channel == null)
            {
                return;
            }
            datagrid.Items.Refresh();
            EditCanWindow _EditFlexWindow = new EditCanWindow();
            // The editor receives the whole message of the clicked channel together with its
            // hardware info, so it works on all of that message's channels at once.
            _EditFlexWindow.SetParam(channel.m_WPFMessage, channel.m_WPFMessage.m_HardwareInfo, m_IsHex);
            _EditFlexWindow.Owner = Application.Current.MainWindow;
            _EditFlexWindow.ShowDialog();
            // Only an explicit false result reinitialises the CAN view; a true or unset result
            // skips it.
            if (_EditFlexWindow.DialogResult == false)
            {
                m_CANView.InitUI(false);
            }
            //重新加载组件
            SetChannels(Messages);
        }
        #endregion
    }
}
