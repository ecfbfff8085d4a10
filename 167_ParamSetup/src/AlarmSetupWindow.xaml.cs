#region using
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
#endregion

namespace ParamSetup
{
    /// <summary>
    /// AlarmSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmSetupWindow : Window
    {

        ILookupSignal m_ILookupSignal;
        IHardWareCtrl m_HardWareCtrl;
        IMainController m_MainController;
        /// <summary>
        /// IO通道信号
        /// </summary>
        private ObservableCollection<WpfChannel> m_IOItems;
        /// <summary>
        /// 模拟信号
        /// </summary>
        private ObservableCollection<WpfChannel> m_AnalogItems;


        WPFParam m_WpfParam;

        public AlarmSetupWindow()
        {
            InitializeComponent();

            m_IOItems = new ObservableCollection<WpfChannel>();
            this.m_IOChannelDataGrid.ItemsSource = this.m_IOItems;

            this.m_AnalogItems = new ObservableCollection<WpfChannel>();
            this.m_AnalogChannelDataGrid.ItemsSource = this.m_AnalogItems;
        }

        /// <summary>
        /// Must be called before the window is shown, since the event handlers use the controller,
        /// the lookup and the channel set here.
        /// </summary>
        public void SetParam(IMainController iMainController, IHardWareCtrl ctrl, WPFParam channel)
        {
            this.m_MainController = iMainController;
            this.m_HardWareCtrl = ctrl;
            this.m_ILookupSignal = m_MainController.GetOnlineQuery();
            this.m_WpfParam = channel;

            this.SetIOChnAlarmInfo();
        }

        /// <summary>
        /// 根据当前IO通道，初始化告警集合
        /// </summary>
        void SetIOChnAlarmInfo()
        {
            // Rebuilds both grids from the saved alarm list; saved entries whose signal is no
            // longer selectable are dropped without notice.
            PWMChnParam chnInfo = m_WpfParam.m_HardChannel.m_MeasureInfo as PWMChnParam;
            foreach (IOChnAlarmInfo alarmInfo in chnInfo.m_lstAlarmInfo)
            {
                if (alarmInfo.m_nSignalType == SIGNAL_TYPE.SIGNAL_BINARY)
                {
                    // The selectable list is fetched again for each entry, so a signal already
                    // added for an earlier entry is left out, and a duplicate saved entry is not
                    // added twice.
                    List<Signal> IOsignals = GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_BINARY, m_IOItems);
                    Signal signal = null;
                    foreach (Signal iSignal in IOsignals)
                    {
                        if ((iSignal.GetSignalType() == alarmInfo.m_nSignalType) && (iSignal.GetSerialNumber() == alarmInfo.m_SignalSerial))
                        {
                            signal = iSignal;
                            break;
                        }
                    }
                    if (signal != null)
                    {
                        WpfIO wpfIO = new WpfIO(signal);
                        // Alarm value 0 maps to the first alarm text and any other value to the
                        // second; btnSure_Click writes back 0 or 1 by the same texts.
                        wpfIO.AlarmType = alarmInfo.m_fltAlarmValue == 0 ? MultiLanguage.GetText(38605) : MultiLanguage.GetText(38606);
                        m_IOItems.Add(wpfIO);
                    }
                }
                else
                {
                    List<Signal> analogsignals = GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_ANALOG, m_AnalogItems);
                    Signal signal = null;
                    foreach (Signal iSignal in analogsignals)
                    {
                        if ((iSignal.GetSignalType() == alarmInfo.m_nSignalType) && (iSignal.GetSerialNumber() == alarmInfo.m_SignalSerial))
                        {
                            signal = iSignal;
                            break;
                        }
                    }

                    if (signal != null)
                    {
                        WpfAnalog wpfAnalog = new WpfAnalog(signal);
                        wpfAnalog.AveCount = alarmInfo.m_nAvgDataCount;
                        wpfAnalog.UpLimit = alarmInfo.m_fltRefUpValue;
                        wpfAnalog.LowLimit = alarmInfo.m_fltRefLowValue;
                        m_AnalogItems.Add(wpfAnalog);
                    }
                }
            }

            // Index 1 is the "Stop" item and index 0 is "No response".
            this.cmbAlarmRespond.SelectedIndex = chnInfo.m_bAlarmRespone ? 1 : 0;
        }

        /// <summary>
        /// Returns signals of the given type that no row in lst has chosen yet; binary signals come
        /// only from non-output signals on IO hardware channels, and other types come from the
        /// online lookup.
        /// </summary>
        private List<Signal> GetCanSelectSignals(int signalType, ObservableCollection<WpfChannel> lst)
        {
            List<int> signalTypes = new List<int> { signalType };
            List<Signal> signals = new List<Signal>();
            m_ILookupSignal.FindSignal(signalTypes, ref signals, true, false);
            List<Signal> canSelectSignals = new List<Signal>();
            if (signalType == SIGNAL_TYPE.SIGNAL_BINARY)
            {
                List<HardChannel> IOHardChnnel = this.m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.CIRCUIT_IO);
                foreach (HardChannel channel in IOHardChnnel)
                {
                    if (channel.IsIOChannel())
                    {
                        List<Signal> chianNnelSignals = (m_MainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime).GetSignalsBaseHardChannel(channel);
                        if (chianNnelSignals != null)
                        {
                            foreach (Signal signal in chianNnelSignals)
                            {
                                bool IsExit = false;
                                IOBaseSignal baseSignal = signal as IOBaseSignal;
                                // Output IO signals are left out, so only input signals can be
                                // used for alarms.
                                if ((baseSignal != null) && (signalType == SIGNAL_TYPE.SIGNAL_BINARY) && baseSignal.IsOutSignal())
                                {
                                    continue;
                                }
                                foreach (WpfChannel wpfChanel in lst)
                                {
                                    if (wpfChanel.SelectSignal == signal)
                                    {
                                        IsExit = true;
                                        break;
                                    }
                                }
                                if (!IsExit)
                                {
                                    canSelectSignals.Add(signal);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (Signal signal in signals)
                {
                    bool IsExit = false;
                    foreach (WpfChannel wpfChanel in lst)
                    {
                        if (wpfChanel.SelectSignal == signal)
                        {
                            IsExit = true;
                            break;
                        }
                    }
                    if (!IsExit)
                    {
                        canSelectSignals.Add(signal);
                    }
                }
            }

            return canSelectSignals;
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            TextBlock textblock = sender as TextBlock;
            if (textblock == null || textblock.Parent == null)
            {
                return;
            }
            // The cell template puts the TextBlock at child 0 and the ComboBox at child 1; the
            // swap depends on that order.
            Grid grid = textblock.Parent as Grid;
            grid.Children[0].Visibility = Visibility.Hidden;
            grid.Children[1].Visibility = Visibility.Visible;
            if (grid.Children[1] is ComboBox)
            {
                (grid.Children[1] as ComboBox).IsDropDownOpen = true;
            }
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.Parent == null)
            {
                return;
            }
            Grid grid = comboBox.Parent as Grid;
            grid.Children[0].Visibility = Visibility.Visible;
            grid.Children[1].Visibility = Visibility.Hidden;
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            txt.Focus();
            if (txt.Text != null && txt.Text.Length > 0)
            {
                txt.SelectionLength = txt.Text.Length;
            }
        }

        #region IO数字信号
        private void IoChannel_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            List<Signal> IOSignal = new List<Signal>();
            // The row's current signal goes first, because GetCanSelectSignals leaves out signals
            // already used by any row, this row included.
            IOSignal.Add((cmb.DataContext as WpfChannel).SelectSignal);
            IOSignal.AddRange(GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_BINARY, m_IOItems));
            cmb.ItemsSource = IOSignal;
        }

        /// <summary>
        /// 添加通道
        /// datagrid添加一行。将可选择的channel第一个选为该行对应的channel
        /// 没有可选择channel或者已添加8行时，不再添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnIOChannelAdd_Click(object sender, RoutedEventArgs e)
        {
            List<Signal> IOSignal = GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_BINARY, m_IOItems);

            if (IOSignal.Count == 0)
            {
                return;
            }
            // IO and analog rows together may not exceed eight; the limit is checked only after
            // confirming a signal is free.
            if ((this.m_IOItems.Count + this.m_AnalogItems.Count) > 7)
            {
                MessageBox.Show(MultiLanguage.GetText(38614));
                return;
            }
            WpfIO wpfIO = new WpfIO(IOSignal[0]);

            this.m_IOItems.Add(wpfIO);
        }

        /// <summary>
        /// 移除通道
        /// 如果没有选择行，则什么都不做
        /// 如果选择了一行，且list中有这个chnnel，则将其移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnIOChannelRemove_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_IOChannelDataGrid.SelectedItem == null)
            {
                return;
            }

            WpfChannel wpfChannel = this.m_IOChannelDataGrid.SelectedItem as WpfChannel;
            this.m_IOItems.Remove(wpfChannel);

        }

        #endregion
        #region 模拟信号
        private void AnalogChannel_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null)
            {
                return;
            }

            List<Signal> analogSignal = new List<Signal>();
            analogSignal.Add((cmb.DataContext as WpfChannel).SelectSignal);
            analogSignal.AddRange(GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_ANALOG, m_AnalogItems));
            cmb.ItemsSource = analogSignal;
        }

        /// <summary>
        /// 添加通道
        /// datagrid添加一行。将可选择的channel第一个选为该行对应的channel
        /// 没有可选择channel或者已添加8行时，不再添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAnalogChannelAdd_Click(object sender, RoutedEventArgs e)
        {
            List<Signal> analogSignals = GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_ANALOG, m_AnalogItems);

            if (analogSignals.Count == 0)
            {
                return;
            }
            // Same eight-row limit as the IO add, counting both grids.
            if ((this.m_IOItems.Count + this.m_AnalogItems.Count) > 7)
            {
                MessageBox.Show(MultiLanguage.GetText(38614));
                return;
            }

            WpfAnalog wpfAnalog = new WpfAnalog(analogSignals[0]);

            this.m_AnalogItems.Add(wpfAnalog);
        }

        /// <summary>
        /// 移除通道
        /// 如果没有选择行，则什么都不做
        /// 如果选择了一行，且list中有这个chnnel，则将其移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAnalogChannelRemove_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_AnalogChannelDataGrid.SelectedItem == null)
            {
                return;
            }

            WpfChannel wpfChannel = this.m_AnalogChannelDataGrid.SelectedItem as WpfChannel;
            this.m_AnalogItems.Remove(wpfChannel);
        }
        #endregion

        private void cmbAlarmRespond_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex -1 means no selection and leaves the flag unchanged.
            if (this.cmbAlarmRespond.SelectedIndex != -1)
            {
                m_WpfParam.AlarmRespone = (this.cmbAlarmRespond.SelectedIndex == 1);
            }
        }


        /// <summary>
        /// Overwrites the channel's alarm list with the grid rows, then pushes the channel to
        /// hardware.
        /// </summary>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            //保存Wpfchannel集合
            PWMChnParam chnInfo = m_WpfParam.m_HardChannel.m_MeasureInfo as PWMChnParam;
            chnInfo.m_lstAlarmInfo.Clear();
            foreach(WpfChannel wpfChannel in m_IOItems)
            {
                WpfIO wpfIO = wpfChannel as WpfIO;
                IOChnAlarmInfo alarminfo = new IOChnAlarmInfo();
                alarminfo.m_nSignalType = wpfIO.SelectSignal.GetSignalType();
                alarminfo.m_nChannelID = wpfIO.SelectSignal.GetChannelID();
                alarminfo.m_SignalSerial = wpfIO.SelectSignal.GetSerialNumber();
                // The stored value follows the displayed text, so the texts must match the ones
                // WpfIO puts into AlarmTypeList.
                alarminfo.m_fltAlarmValue = (wpfIO.AlarmType == MultiLanguage.GetText(38605)) ? 0 : 1;
                chnInfo.m_lstAlarmInfo.Add(alarminfo);
            }
            foreach(WpfChannel wpfChannel in m_AnalogItems)
            {
                WpfAnalog wpfAnalog = wpfChannel as WpfAnalog;
                IOChnAlarmInfo alarminfo = new IOChnAlarmInfo();
                alarminfo.m_nSignalType = wpfAnalog.SelectSignal.GetSignalType();
                alarminfo.m_SignalSerial = wpfAnalog.SelectSignal.GetSerialNumber();
                alarminfo.m_nChannelID = wpfAnalog.SelectSignal.GetChannelID();
                alarminfo.m_fltRefUpValue = wpfAnalog.UpLimit;
                alarminfo.m_fltRefLowValue = wpfAnalog.LowLimit;
                alarminfo.m_nAvgDataCount= wpfAnalog.AveCount;
                chnInfo.m_lstAlarmInfo.Add(alarminfo);
           }
            // Copies the response flag only when it differs from the stored value.
            if (chnInfo.m_bAlarmRespone != m_WpfParam.AlarmRespone)
            {
                m_WpfParam.ModifyOutTrigParam(ParamType.IsAlarmResponse);
            }
            this.ChangeChannelInfo();
            this.Close();
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Sampling is stopped before the channel info is sent to hardware and started again
        /// afterwards.
        /// </summary>
        void ChangeChannelInfo()
        {
            this.m_MainController.StopSample(false);

            this.m_HardWareCtrl.ChangeChannelInfo(new List<HardChannel> { this.m_WpfParam.m_HardChannel });

            this.m_MainController.ScopSample();
        }


    }
}
