/*
 * Shows the online group's analog channels in a data grid and lets the user rename and recolor
 * them and pick amplitude and upfreq values, sending each change to the hardware control. Init
 * takes the shared services from HFGlobal and calls InitUI, which pauses sampling, re-registers
 * this view with the chat event handler, rebuilds ShowChannels as WPFChannel items and then
 * resumes sampling. Changes to an item's bound properties reach the hardware through
 * ch_PropertyChanged. Choices from the amplitude and upfreq popups go through EditChannelParam to
 * the channels returned by GetConsiderChannels. DisposeControl and the Unloaded handler remove the
 * subscriptions again.
 */
using Algorithm;
using Channel;
using Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MilaRix
{
    /// <summary>
    /// ParamSetupView.xaml 的交互逻辑
    /// </summary>
    public partial class ParamSetupView : UserControl, INotifyPropertyChanged, IChat
    {
        /// <summary>
        /// A zero-sized context menu shared by all instances.
        /// </summary>
        public static ContextMenu NullContextMenu = new ContextMenu() { Width = 0, Height = 0 };

        private IMainController m_MainController;
        private IHardWareCtrl m_HardWareCtrl = null;
        private IProcessChatEvent m_ProcessChatEvent = null;

        private AnalysisTime m_AnalysisTime;

        public WPFChannel SelectedChannel { get; set; }
        private ObservableCollection<WPFChannel> _showChannels;
        /// <summary>
        /// The setter raises PropertyChanged because the view is its own DataContext, so bindings
        /// follow a replaced collection.
        /// </summary>
        public ObservableCollection<WPFChannel> ShowChannels
        {
            get { return _showChannels; }
            set
            {
                _showChannels = value;
                this.OnPropertyChanged("ShowChannels");
            }
        }

        #region 初始化

        public ParamSetupView()
        {
            InitializeComponent();
            this.ShowChannels = new ObservableCollection<WPFChannel>();
            this.DataContext = this;
            this.Unloaded += OutDataView_Unloaded;
        }

        /// <summary>
        /// Removes this view from the chat event handler when it leaves the visual tree. Does
        /// nothing if Init never ran.
        /// </summary>
        private void OutDataView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_ProcessChatEvent != null)
            {
                m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            }
        }


        /// <summary>
        /// Must run before any refresh or edit, because the controller, hardware and chat fields
        /// stay null until it does. HFGlobal must already be populated.
        /// </summary>
        public void Init()
        {
            m_HardWareCtrl = HFGlobal.m_IHardWareCtrl;
            m_MainController = HFGlobal.MainCtrl;
            m_ProcessChatEvent = HFGlobal.m_ProcessChatEvent;
            m_AnalysisTime = HFGlobal.MainCtrl.GetOnlineAnalysisTime() as AnalysisTime;

            InitUI();


            // A change of machine link rebuilds the whole channel list through InitUI.
            m_HardWareCtrl.MacLinkChanged += m_HardWareCtrl_MacLinkChanged;
        }

        private void m_HardWareCtrl_MacLinkChanged(object sender, EventArgs e)
        {
            InitUI();
        }

        private void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;

            WPFChannel wpfChannel = tb.DataContext as WPFChannel;
            // Replaces the color with the value FenbeVel.ElriTix.GetColor returns for the current
            // ARGB. Setting Color also raises PropertyChanged, which reaches ch_PropertyChanged.
            wpfChannel.Color = FenbeVel.ElriTix.GetColor(FenbeVel.WpfExtFun.ToArgb(wpfChannel.Color));
            if (wpfChannel.Signal != null)
            {
                wpfChannel.Signal.SetColor(FenbeVel.WpfExtFun.ToArgb(wpfChannel.Color));
            }
        }

        private void InitChannel()
        {
            // The list is cleared before the null or empty check, so an empty result leaves an
            // empty grid.
            List<HardChannel> lstChn = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            ShowChannels.Clear();
            if (lstChn == null || lstChn.Count == 0) return;
            // Edit permission is computed once per rebuild: the controller must allow parameter
            // changes and the channels must not be locked.
            bool isCanModifyParam = this.m_MainController.IsCSCanModifyParam() && !m_MainController.IsChannelLock();
            foreach (var chn in lstChn)
            {
                if (chn.IsAnalogChn())
                {
                    Channel_Key chnKey = new Channel_Key(chn);
                    // Channels without a matching signal in the online analysis time are skipped.
                    var signal = m_AnalysisTime.GetSignalBaseHardChannel(chn);
                    if (signal != null)
                    {
                        WPFChannel wpfChannel = new WPFChannel(m_HardWareCtrl, signal, chn, isCanModifyParam);
                        ShowChannels.Add(wpfChannel);
                        wpfChannel.PropertyChanged -= ch_PropertyChanged;
                        // Subscribes after the item is built, so values set in the WPFChannel
                        // constructor trigger no hardware write.
                        wpfChannel.PropertyChanged += ch_PropertyChanged;
                    }
                }
            }

            // The popup menu entries come only from the first shown channel's AmpList and
            // UpfreqList.
            if (this.ShowChannels.Count > 0)
            {
                var showChannel = this.ShowChannels[0];
                this.ItemsAmp.Items.Clear();
                foreach (var strAmp in showChannel.AmpList)
                {
                    var menuItem = CreateMenuItem(strAmp);
                    ItemsAmp.Items.Add(menuItem);
                }

                this.ItemsUpfreq.Items.Clear();
                foreach (var strAmp in showChannel.UpfreqList)
                {
                    var menuItem = CreateMenuItem(strAmp);
                    ItemsUpfreq.Items.Add(menuItem);
                }
            }
        }

        private MenuItem CreateMenuItem(string strAmp)
        {
            var menuItem = new MenuItem();
            menuItem.Header = strAmp;
            // Header holds the value string that the click handlers send to the hardware.
            menuItem.Tag = strAmp;
            menuItem.Margin = new Thickness(5, 0, 0, 0);
            menuItem.Style = Application.Current.Resources["DHMenuItemStyle"] as Style;
            return menuItem;
        }

        private void ch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WPFChannel ch = sender as WPFChannel;
            // Every property change is wrapped in FireParamPreChange and FireParamChanged,
            // including names the switch ignores, such as AmpList.
            m_HardWareCtrl.FireParamPreChange();
            switch (e.PropertyName)
            {
                case "ChannelName":
                    ch.Signal.ChangeSignalName(ch.ChannelName);
                    break;
                case "Color":
                    ch.Signal.SetColor(FenbeVel.WpfExtFun.ToArgb(ch.Color));
                    break;
                case "Amp":
                    // Amp is written as parameter 231 and Upfreq as parameter 10, the same IDs
                    // WPFChannel reads them from.
                    ch.ModifyParameter(231, ch.Amp);
                    break;
                case "Upfreq":
                    ch.ModifyParameter(10, ch.Upfreq);
                    break;
            }
            m_HardWareCtrl.FireParamChanged();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }
        #endregion

        #region 刷新

        //重新刷新首页上所有呈现数据的模块
        public void InitUI()
        {
            // The sampling state is recorded before stopping, so sampling resumes afterwards only
            // if it was running.
            Boolean isRun = m_MainController.IsSampling();
            m_MainController.StopSample(false);
            if (m_ProcessChatEvent != null)
            {
                m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
                // Deleting before adding keeps a single registration when InitUI runs again after
                // a link change.
                m_ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));
            }

            InitChannel();

            if (isRun)
            {
                m_MainController.ScopSample();
            }
        }

        //销毁对象
        public void DisposeControl()
        {
            // Detaches from every item and from MacLinkChanged, so the hardware control no longer
            // calls into this view.
            foreach (var channel in this.ShowChannels)
            {
                channel.PropertyChanged -= ch_PropertyChanged;
            }
            this.ShowChannels.Clear();
            m_HardWareCtrl.MacLinkChanged -= m_HardWareCtrl_MacLinkChanged;
        }

        //刷新Chat(连续记录/离线分析)
        public void RefreshChat()
        { }

        //等待Chat刷新完成
        public void WaitChatRefresh()
        { }

        #region 处理机事件响应

        //采样准备事件(采样开始时触发)
        public Boolean PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        //采样结束事件(采样结束时触发)
        public Boolean EndSample()
        {
            return true;
        }

        //离线重算开始事件(离线重算开始时触发)
        public void StartReCal(List<String> ListRunNumber)
        {
        }

        //离线重算结束事件(离线重算结束时触发)
        public void EndReCal(List<String> ListRunNumber)
        {
        }

        //获取计算需要的最小数据块大小
        public void GetMinContinueDataCount(ref int nBlockSize)
        {
        }

        #endregion


        #endregion

        #region 参数

        private bool IsConsiderMultiOperate
        {
            get
            {
                // True only when two or more rows are selected.
                if (GetSelectChannels().Count <= 1) return false;
                return true;
            }
        }

        private List<WPFChannel> GetSelectChannels()
        {
            List<WPFChannel> lstchannel = new List<WPFChannel>();
            foreach (WPFChannel chn in this.datagrid.SelectedItems)
            {
                lstchannel.Add(chn);
            }
            return lstchannel;
        }

        private void grid_MouseMove(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid == null) return;
            TextBlock tb = null;
            Popup pop = null;
            if (grid == this.ampGrid) { tb = this.tbAmp; pop = this.cmAmp; }
            else if (grid == this.UpfreqGrid) { tb = this.tbUpfreq; pop = this.cmUpfreq; }
            if (tb == null || pop == null) return;

            Point pt = e.GetPosition(tb);
            // Closes the popup when the pointer relative to the text block goes left of it or
            // right of it above its bottom edge, or above its top. Moving out below keeps the
            // popup open. Example: with a block 80 wide and 20 high, (-5,10) closes it, (40,-1)
            // closes it and (40,30) leaves it open.
            if ((pt.X < 0 && pt.Y < tb.ActualHeight) || (pt.Y < 0 || (pt.X > tb.ActualWidth && pt.Y < tb.ActualHeight)))
            {
                pop.IsOpen = false;
            }
        }

        private void tbAmp_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!this.cmAmp.IsOpen)
            {
                this.cmAmp.IsOpen = true;
            }
        }

        private void tbAmp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click toggles the popup, so a click right after the hover opened it closes it
            // again.
            this.cmAmp.IsOpen = !this.cmAmp.IsOpen;
        }

        private void AmpItemsControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.cmAmp.IsOpen = false;
        }

        private void cmAmp_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = (MenuItem)e.OriginalSource;
            string strValue = mi.Header.ToString();
            // Applies the chosen amplitude text as parameter 231 to the channels from
            // GetConsiderChannels, then closes the popup.
            EditChannelParam(231, strValue, GetConsiderChannels(), false);

            this.cmAmp.IsOpen = false;
        }

        private void EditChannelParam(int nParamValueID, string strParamValue, List<WPFChannel> lstchannel, bool isNeedSetHardWare = true)
        {
            // A null or empty list returns before sampling is touched.
            if (lstchannel == null || lstchannel.Count <= 0) return;
            try
            {
                Boolean isRun = m_MainController.IsSampling();
                m_MainController.StopSample(false);
                m_HardWareCtrl.FireParamPreChange();
                List<Channel_Key> lstch = new List<Channel_Key>();
                foreach (var chn in lstchannel)
                {
                    lstch.Add(chn.ChannelKey);
                }
                // One ModifyParam call covers all target channels, bracketed by the pre-change and
                // changed events.
                m_HardWareCtrl.ModifyParam(lstch, nParamValueID, strParamValue, true, true);
                m_HardWareCtrl.FireParamChanged();
                
                foreach (var chn in lstchannel)
                {
                    // Each channel then re-reads its values from the hardware so the grid shows
                    // what was actually applied.
                    RefreshChannel(chn);
                }
                if (isRun)
                {
                    m_MainController.ScopSample();
                }
            }
            catch (Exception exp)
            {
                // If any step throws, the change status is reset and the restart of sampling is
                // skipped.
                m_HardWareCtrl.ResetParamChangeStatus();
            }
        }

        private void RefreshChannel(WPFChannel chn)
        {
            if (chn == null) return;
            // The handler is detached around RefreshParam so that writing the values read back
            // does not trigger ch_PropertyChanged and send them to the hardware again.
            chn.PropertyChanged -= ch_PropertyChanged;
            chn.RefreshParam();
            chn.PropertyChanged += ch_PropertyChanged;
        }

        private List<WPFChannel> GetConsiderChannels()
        {
            List<WPFChannel> lstchannel;
            // Example: with eight channels shown, selecting three targets those three, while
            // selecting one or none targets all eight.
            if (IsConsiderMultiOperate)
            {
                lstchannel = GetSelectChannels();
            }
            else
            {
                lstchannel = ShowChannels.ToList<WPFChannel>();
            }
            return lstchannel;
        }


        private void tbUpfreq_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!this.cmUpfreq.IsOpen)
            {
                this.cmUpfreq.IsOpen = true;
            }
        }

        private void tbUpfreq_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.cmUpfreq.IsOpen = !this.cmUpfreq.IsOpen;
        }

        private void UpfreqItemsControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.cmUpfreq.IsOpen = false;
        }

        private void cmUpfreq_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = (MenuItem)e.OriginalSource;
            string strValue = mi.Header.ToString();
            // Applies the chosen upfreq text as parameter 10 to the channels from
            // GetConsiderChannels, then closes the popup.
            EditChannelParam(10, strValue, GetConsiderChannels(), false);

            this.cmUpfreq.IsOpen = false;
        }

        private void cmPop_Closed(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
