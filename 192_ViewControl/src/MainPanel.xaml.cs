/*
 * Panel that lets the user place output IO signals into grid rows and toggle their bits on the
 * hardware. SetParam must run first: it stores the controller and the shared SwitchCliqueModel,
 * whose IOChnParamItems lists every output channel, and creates a three-second timer. While not
 * sampling, that timer reads each distinct machine channel's word and pushes the bits into the
 * rows. PrepareSample and EndSample switch between this polling and a refresh driven by the
 * signals' data-changed events, and disable or enable the add and remove buttons. Write-button
 * clicks build an output word and send it through m_WriteIO, masked to 8 bits.
 */
namespace ViewControl
{
    #region 引用命名空间
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using Channel;
    using System.Linq.Expressions;
    using System.Collections.ObjectModel;
    using Algorithm;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;
    using ObdeVio;
    #endregion

    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        #region 成员
        /// <summary>
        /// 刷新时钟
        /// </summary>
        private DispatcherTimer m_RefreshTimer;
        /// <summary>
        /// Set in SetParam. Every handler and the timer tick call it, so SetParam must run before
        /// the panel is used.
        /// </summary>
        private Common.IMainController m_MainController;
        /// <summary>
        /// Rows shown in the grid. The add button and the channel drop-down only offer signals that
        /// no row already holds. This list is usually smaller than the model's list, which holds
        /// every output channel.
        /// </summary>
        private ObservableCollection<WpfChannel> m_Channels;
        /// <summary>
        /// Shared with SwitchCliqueControl, which refills IOChnParamItems in place. The timer tick
        /// and the write button read that list to find every output bit on a machine channel.
        /// </summary>
        public SwitchCliqueModel m_SwitchCliqueModel;
        
        /// <summary>
        /// Output sink used by WriteIOChnValue. It starts as the hardware controller from SetParam
        /// and is replaced by the one passed to PrepareSample.
        /// </summary>
        private IWriteIO m_WriteIO;
        #endregion
        public MainPanel()
        {
            InitializeComponent();
            m_Channels = new ObservableCollection<WpfChannel>();
            // Binding the collection once means rows added or removed later appear in the grid
            // through ObservableCollection notifications.
            this.m_ChannelDataGrid.ItemsSource = m_Channels;
        }
        #region 设置参数
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="mianController"></param>
        public void SetParam(Common.IMainController mianController, SwitchCliqueModel model)
        {
            m_SwitchCliqueModel = model;
            m_MainController = mianController;
            m_WriteIO = m_MainController.GetHardWareCtrl();
            // Needs m_MainController set above, because CreateTimer asks it whether sampling is
            // running.
            CreateTimer();

            // Add and remove stay disabled while sampling, matching what PrepareSample does.
            if (m_MainController.IsSampling())
            {
                SetControlStatus(false);
            }
            else
            {
                SetControlStatus(true);
            }
        }
        #endregion
        #region Timer
        /// <summary>
        /// 创建定时器
        /// </summary>
        private void CreateTimer()
        {
            m_RefreshTimer = new DispatcherTimer();
            // Polls every three seconds only while not sampling. During sampling, the signals'
            // data-changed events drive the refresh instead.
            m_RefreshTimer.Interval = TimeSpan.FromSeconds(3);
            m_RefreshTimer.Tick += new EventHandler(m_RefreshTimer_Tick);
            if (m_MainController.IsSampling())
            {
                m_RefreshTimer.Stop();
            }
            else
            {
                m_RefreshTimer.Start();
            }
        }
        #endregion


        #region 控件状态
        /// <summary>
        /// 设置界面控件状态
        /// </summary>
        /// <param name="IsEnabled"></param>
        private void SetControlStatus(bool IsEnabled)
        {           
            btnChannelAdd.IsEnabled = IsEnabled;
            btnChannelRemove.IsEnabled = IsEnabled;           
        }
        #endregion

        #region 准备采样
        /// <summary>
        /// 准备采集
        /// </summary>
        public void PrepareSample(IWriteIO _WriteIO)
        {
            // The null check covers a panel whose SetParam never ran or that was already disposed.
            if (m_RefreshTimer != null)
            {
                m_RefreshTimer.Stop();
            }
            m_WriteIO = _WriteIO;
            foreach (WpfChannel channel in m_Channels)
            {
                // Each row's signal triggers a refresh of all rows. EndSample must remove these
                // handlers, or a second PrepareSample would subscribe them twice.
                channel.SelectSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(SelectSignal_EventDataChanged);
            }
            SetControlStatus(false);
        }

        /// <summary>
        /// 结束采集
        /// </summary>
        public void EndSample()
        {
            foreach (WpfChannel channel in m_Channels)
            {
                // A fresh delegate still removes the earlier subscription, because delegate
                // equality compares the target object and the method.
                channel.SelectSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(SelectSignal_EventDataChanged);
            }
            SetControlStatus(true);
            if (m_RefreshTimer != null)
            {
                // Restarting the timer resumes polling of hardware values now that sampling has
                // ended.
                m_RefreshTimer.Start();
            }
        }
       
        /// <summary>
        /// 信号数据改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // Invoke runs the refresh synchronously on the panel's dispatcher thread, where the
            // bound brushes and text may be changed.
            this.Dispatcher.Invoke(new Action(
                delegate()
                {
                    foreach (WpfChannel chan in m_Channels)
                    {
                        // SetIOValue reads each signal's latest buffered value and alarm status,
                        // so every row is refreshed no matter which signal fired.
                        chan.SetIOValue();
                    }
                }
             ), null);
        }
        #endregion

        #region 定时器
        /// <summary>
        /// 定时刷新界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_RefreshTimer_Tick(object sender, EventArgs e)
        {
            // During sampling, the event path set up in PrepareSample refreshes the rows instead.
            // With no rows, there is nothing to update.
            if (m_MainController.IsSampling()||m_Channels.Count==0)
            {
                return;
            }
            this.Dispatcher.Invoke(new Action(
                delegate()
                {
                    // One hardware read per distinct machine channel, since a read returns the
                    // whole word for that channel.
                    List<Signal> sigs = GetDiffChnSignal();
                    foreach (Signal sig in sigs)
                    {
                        int value = 0;
                        // When the read returns false, that machine channel's rows keep their last
                        // shown state.
                        if (m_MainController.GetHardWareCtrl().GetCurIOValue(sig.GetAttri().m_MachineID, sig.GetAttri().m_MachineIP, sig.GetAttri().m_MacChnID, out value))
                        {
                            // Walks the model rather than the grid so the bit index comes from
                            // each model channel's signal. Only grid rows holding the very same
                            // signal object are updated.
                            foreach (WpfChannel chan in m_SwitchCliqueModel.IOChnParamItems)
                            {
                                if (chan.SelectSignal.GetMacChnID() == sig.GetMacChnID())
                                {
                                    int nBit = (chan.SelectSignal as IOBaseSignal).GetDataIndex();
                                    // Extracts one bit. With value 6 (binary 110) and nBit 2, (6
                                    // >> 2) & 1 gives 1, which is shown as high.
                                    int curVal = ((value >> nBit) & 1);
                                    foreach (WpfChannel chn in m_Channels)
                                    {
                                        if (chn.SelectSignal == chan.SelectSignal)
                                        {
                                            chn.SetCurrentValue(curVal);
                                        }
                                    }      
                                }
                            }
                        }
                    }             
                }
              ), null);
        }

        /// <summary>
        /// Returns one signal per machine channel ID from the model's channels, keeping the first
        /// channel met for each ID. An empty model gives an empty list.
        /// </summary>
        private List<Signal> GetDiffChnSignal()
        {
          
            List<Signal> sigs = new List<Signal>();
            bool bException;
            foreach (WpfChannel chan in m_SwitchCliqueModel.IOChnParamItems)
            {
                bException = false;
                foreach (Signal sig in sigs)
                {
                    // Compares only the machine channel ID, not the machine ID.
                    if (chan.SelectSignal.GetMacChnID() == sig.GetMacChnID())
                    {
                        bException = true;
                        break;
                    }
                }
                if (!bException)
                {
                    sigs.Add(chan.SelectSignal);
                }
            }
            return sigs;
        }
        #endregion

        #region 事件响应
        /// <summary>
        /// TextBlock 鼠标左键按下 显示ComboBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Swaps the cell from its display element to its editor. It relies on the parent Grid
            // holding the display at index 0 and the editor at index 1. It does nothing while
            // sampling, so the signal cannot change during a run.
            TextBlock block = sender as TextBlock;
            if (block == null || block.Parent == null)
            {
                return;
            }
            if (m_MainController.IsSampling())
            {
                return;
            }
            Grid grid = block.Parent as Grid;
            grid.Children[0].Visibility = System.Windows.Visibility.Hidden;
            grid.Children[1].Visibility = System.Windows.Visibility.Visible;
            // 若是ComboBox则设置展开DropDown
            if (grid.Children[1] is ComboBox)
            {
                (grid.Children[1] as ComboBox).IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// ComboBox DropDownClosed DropDown收拢事件响应 显示TextBlock
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            if (combobox == null || combobox.Parent == null)
            {
                return;
            }
            // Restores the display element, assuming the same child index layout as
            // TextBlock_MouseLeftButtonDown.
            Grid grid = combobox.Parent as Grid;
            grid.Children[0].Visibility = System.Windows.Visibility.Visible;
            grid.Children[1].Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// 通道发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Channel_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox item = sender as ComboBox;
            if (item == null)
            {
                return;
            }
            // The row's current signal comes first so it stays selectable, followed by output
            // signals that no row holds yet.
            List<Signal> signals  =new List<Signal>() ;
            signals.Add((item.DataContext as WpfChannel).SelectSignal);
            foreach (BaseSignalInfo info in GetCanSelectSignals(m_Channels))
            {
                signals.Add(info.m_Signal);
            }
            // The list is rebuilt on every open, so signals taken by other rows since the last
            // open are left out.
            item.ItemsSource = signals;
        }

        /// <summary>
        /// 增加通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChannelAdd_Click(object sender, RoutedEventArgs e)
        {
            // Offers the first output signal not yet in the grid. With none left, the click does
            // nothing.
            List<BaseSignalInfo> signals = GetCanSelectSignals(m_Channels);
            if (signals.Count == 0)
            {
                return;
            }

            //设置值
            WpfChannel channel = WpfChannel.CreateWPFChannel(
                m_MainController, signals[0].m_HardChannel, signals[0].m_Signal);
            // Sets the new row's brushes and button text from the signal's current value before
            // the row appears.
            channel.SetIOValue();
            m_Channels.Add(channel);
        }

        /// <summary>
        /// 删除通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChannelRemove_Click(object sender, RoutedEventArgs e)
        {
            if (m_ChannelDataGrid.SelectedItem == null)
            {
                return;
            }
            WpfChannel UIchannel = m_ChannelDataGrid.SelectedItem as WpfChannel;
            m_Channels.Remove(UIchannel);
            // Moves the selection to the last row, so repeated clicks after the first removal take
            // rows from the end.
            if (m_Channels.Count > 0)
            {
                m_ChannelDataGrid.SelectedItem = m_Channels[m_Channels.Count - 1];
            }
        }
        #endregion

        /// <summary>
        /// 获得可以选中的信号
        /// </summary>
        /// <returns></returns>
        private List<BaseSignalInfo> GetCanSelectSignals(ObservableCollection<WpfChannel> lst)
        {
            // sigs collects every output IO signal on the online IO hardware channels. signals
            // receives only those not held by any row in lst.
            List<BaseSignalInfo> sigs = new List<BaseSignalInfo>();
            List<BaseSignalInfo> signals = new List<BaseSignalInfo>();

            List<HardChannel> chnList = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.IO_CHANNEL_STYLE);
            // Without IO hardware channels the returned list is empty, which makes
            // btnChannelAdd_Click return early.
            if (chnList == null || chnList.Count == 0)
            {
                return signals;
            }
            AnalysisTime pTime = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;
            foreach (HardChannel hardChannel in chnList)
            {
                if (hardChannel.IsIOChannel())
                {
                    List<Signal> _signals = pTime.GetSignalsBaseHardChannel(hardChannel);
                    if (_signals != null)
                    {
                        foreach (Signal signal in _signals)
                        {
                            IOBaseSignal _signal = signal as IOBaseSignal;
                            // Only output signals can be written, so input signals are never
                            // offered.
                            if (_signal != null && _signal.IsOutSignal())
                            {
                                BaseSignalInfo info = new BaseSignalInfo();
                                info.m_Signal = signal;
                                info.m_HardChannel = hardChannel;
                                sigs.Add(info);
                            }
                        }
                    }
                }
            }
            bool bException;
            foreach (BaseSignalInfo item in sigs)
            {
                bException = false;
              
                foreach (WpfChannel chan in lst)
                {
                    // Reference comparison: a row blocks a signal only when it holds that same
                    // signal object.
                    if (chan.SelectSignal == item.m_Signal)
                    {
                        bException = true;
                        break;
                    }
                }
                if (!bException)
                {
                    signals.Add(item);
                }
            }
            return signals;
        }
        /// <summary>
        /// 写IO通道值
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="value"></param>
        private void WriteIOChnValue(Signal signal, int value)
        {
            // 保证输出值不超出8bit，为下面写硬件设备做准备。
            value = value & 0xFF;
            // Nothing is written when no output sink is set.
            if (m_WriteIO != null)
            {
                // The machine cell ID is passed along with the machine ID, address and channel ID.
                // The value is the whole 8-bit word, not a single bit.
                m_WriteIO.WriteIOChnOutputValue(signal.GetAttri().m_MachineID,
                    signal.GetAttri().m_MachineIP,
                    signal.GetAttri().m_MacChnID,
                    signal.GetAttri().m_MacCellID,
                    value);
            }
        }
        /// <summary>
        /// 写入IO值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonWriteIO_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the row it sits in.
            WpfChannel wpfChanel = (sender as Button).DataContext as WpfChannel;
            if (wpfChanel == null || wpfChanel.SelectSignal == null)
            {
                return;
            }
            IOBaseSignal signal = wpfChanel.SelectSignal as IOBaseSignal;
            // While sampling, the word is rebuilt from each output's buffered value. Otherwise,
            // the current word is read from the hardware and one bit is flipped.
            if (m_MainController.IsSampling())
            {
                #region
                // Set when the clicked bit goes from 0 to 1. In that case, the signal's alarm
                // status is reset after the write.
                bool bIsNull = false;
                int value = 0;
                foreach (WpfChannel chan in m_SwitchCliqueModel.IOChnParamItems)
                {
                    IOBaseSignal IOSignal = chan.SelectSignal as IOBaseSignal;
                    // Matches on both machine ID and machine channel ID.
                    if (chan.SelectSignal.GetMachineID() != signal.GetMachineID() ||
                        chan.SelectSignal.GetMacChnID() != signal.GetMacChnID())
                    {
                        continue;
                    }
                    // Uses the buffered value truncated to int. Only its lowest bit is kept below.
                    int curVal = (int)chan.GetIOValue();
                    if (chan.SelectSignal == signal)
                    {
                        if (curVal == 0)
                        {
                            bIsNull = true;
                        }
                        curVal = curVal == 0 ? 1 : 0;
                    }
                    // Puts each output's bit at its data index, with only the clicked bit
                    // inverted. Only model channels on the clicked signal's machine channel are
                    // summed into this word.
                    value += (curVal & 1) << IOSignal.GetIOAttri().m_nDataIndex;
                }
                // Example: model outputs at data indexes 0 and 2 read 1 and 0. Clicking the
                // index-2 output gives 1 + (1 << 2) = 5, which is written using the clicked row's
                // signal addresses.
                WriteIOChnValue(wpfChanel.SelectSignal, value);
                if (bIsNull)
                {
                    // Runs after the write, and only when the bit was raised.
                    signal.ResetAlarmStatus();
                }
                #endregion
            }
            else
            {
                #region
                float curVal = wpfChanel.GetIOValue();
                int nCurValue;
                // If the read fails, nothing is written.
                bool b = m_MainController.GetHardWareCtrl().GetCurIOValue(signal.GetAttri().m_MachineID,
                    signal.GetAttri().m_MachineIP, signal.GetAttri().m_MacChnID, out nCurValue);
                if (b)
                {
                    int nbit = signal.GetDataIndex();
                    int valueTemp = (nCurValue >> nbit) & 1;
                    // Flips one bit. With nbit 3, 8 is subtracted if the bit is set and added if
                    // it is clear. The clicked signal's own data index is used even if it is not
                    // in the model.
                    if (valueTemp > 0)
                    {
                        nCurValue -= (int)Math.Pow(2, nbit);
                    }
                    else
                    {
                        nCurValue += (int)Math.Pow(2, nbit);
                    }
                    WriteIOChnValue(wpfChanel.SelectSignal, nCurValue);
                }
                #endregion
            }
        }

        #region 释放
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Requires SetParam to have run, since the timer is created there. Setting it to null
            // afterwards makes the null checks in PrepareSample and EndSample skip it.
            m_RefreshTimer.Stop();
            m_RefreshTimer = null;
            m_Channels.Clear();          
        }
        #endregion
    }

    #region BaseSignalInfo
    /// <summary>
    /// 可以选中的信号
    /// </summary>
    public class BaseSignalInfo
    {
        /// <summary>
        /// Pairs an offered signal with the hardware channel it came from, so
        /// WpfChannel.CreateWPFChannel receives both.
        /// </summary>
        public HardChannel m_HardChannel;
        public Signal m_Signal;
    }
    #endregion
}
