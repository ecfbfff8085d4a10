/*
 * Lets the user edit, for one output channel, the list of alarm sources that drive it: switch-type
 * (IO) signals with an alarm level, and time-type signals with upper and lower limits and an
 * averaging count. SetParam must be called before the window is shown, because it stores the
 * controllers and the channel, then loads the saved alarm entries into the two grids. The add,
 * remove and drop-down handlers keep each grid free of duplicate signals through
 * GetCanSelectSignals. On confirm, btnSure_Click rewrites the alarm entries from both grids, then
 * ChangeChannelInfo stops sampling, pushes the hardware channel and restarts sampling.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using Channel;
using Common;
using FenbeVel;
using ObdeVio;

namespace ParamSetup
{
    /// <summary>
    /// 报警参数设置窗体
    /// </summary>
    public partial class AlarmSetupWindow : DHWindow
    {
        /// <summary>
        /// Signal query taken from the main controller in SetParam; GetCanSelectSignals uses it to
        /// list candidate signals.
        /// </summary>
        private ILookupSignal m_ILookupSignal;
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;
        /// <summary>
        /// Rows of the IO grid; each row is created as a WpfIO, and btnSure_Click casts every row
        /// back to WpfIO.
        /// </summary>
        private ObservableCollection<WpfChannel> m_IOItems;
        /// <summary>
        /// Rows of the analog grid; each row is created as a WpfAnalog, and btnSure_Click casts it
        /// back the same way.
        /// </summary>
        private ObservableCollection<WpfChannel> m_AnalogItems; //当前设置的所有model
        /// <summary>
        /// Channel whose output trigger is edited; its Signal data index selects the matching entry
        /// in m_TrigParam.
        /// </summary>
        private WPFParam m_Channel; //当前被设置的通道

        public AlarmSetupWindow()
        {
            // The collections are bound here, so rows added later by SetParam or the buttons show
            // up in the grids without any rebinding.
            InitializeComponent();
            m_IOItems = new ObservableCollection<WpfChannel>();
            m_IOChannelDataGrid.ItemsSource = m_IOItems;
            m_AnalogItems = new ObservableCollection<WpfChannel>();
            m_AnalogChannelDataGrid.ItemsSource = m_AnalogItems;


        }

        /// <summary>
        /// 设置所有报警参数
        /// </summary>
        /// <param name="iMainController"></param>
        /// <param name="ctrl"></param>
        /// <param name="channel"></param>
        public void SetParam(IMainController iMainController, IHardWareCtrl ctrl, WPFParam channel)
        {
            m_MainController = iMainController;
            m_HardWareCtrl = ctrl;

            m_ILookupSignal = m_MainController.GetOnlineQuery();
            m_Channel = channel;
            SetIOChnAlarmInfo();
        }

        /// <summary>
        /// 显示开关量报警信息
        /// </summary>
        private void SetIOChnAlarmInfo()
        {
            IOChnParam ioChnParam = m_Channel.m_HardChannel.m_MeasureInfo as IOChnParam;
            OutTrigParam outTrigParam = new OutTrigParam();
            // Picks the trigger entry whose output index equals this channel's data index; if none
            // matches, the fresh OutTrigParam above is used instead.
            foreach (var trigParam in ioChnParam.m_TrigParam)
            {
                if (trigParam.m_nOutIndex == m_Channel.Signal.GetDataIndex())
                {
                    outTrigParam = trigParam;
                     break;
                }
            }
           
            
            // Each saved entry is resolved to a live signal by type and serial number; an entry
            // that matches no candidate signal is dropped from the grid.
            foreach (var ioChnAlarmInfo in outTrigParam.m_lstAlarmInfo)
            {
                if(ioChnAlarmInfo.m_nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_IO)
                {
                    // Candidates leave out signals already in m_IOItems, so a second saved entry
                    // for the same signal finds no match and is not added twice.
                    var canSelectSignals = GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_TYPE_IO, m_IOItems);
                    Signal LookupSignal = null;
                    foreach (Signal signal in canSelectSignals)
                    {
                        if (signal.GetSignalType() == ioChnAlarmInfo.m_nSignalType
                        && signal.GetSerialNumber() == ioChnAlarmInfo.m_SignalSerial)
                        {
                            LookupSignal = signal;
                            break;
                        }
                    }
                    if (LookupSignal != null)
                    {
                        WpfIO wpfIO = new WpfIO(LookupSignal);
                        // An alarm value of 0 maps to text 38605 and any other value to text
                        // 38606; btnSure_Click reverses this by comparing against text 38605.
                        wpfIO.AlarmType = ioChnAlarmInfo.m_fltAlarmValue == 0 ? MultiLanguage.GetText(38605) : MultiLanguage.GetText(38606);
                         
                        m_IOItems.Add(wpfIO);
                    }
                }
                else
                {
                    // Every non-IO entry is searched among time-type signals; it is only restored
                    // when its stored type equals the found signal's type.
                    var canSelectSignals = GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_TYPE_TIME, m_AnalogItems);
                    Signal LookupSignal = null;
                    foreach (Signal signal in canSelectSignals)
                    {
                        if (signal.GetSignalType() == ioChnAlarmInfo.m_nSignalType
                        && signal.GetSerialNumber() == ioChnAlarmInfo.m_SignalSerial)
                        {
                            LookupSignal = signal;
                            break;
                        }
                    }
                    if (LookupSignal != null)
                    {
                        WpfAnalog wpfAnalog = new WpfAnalog(LookupSignal);
                        wpfAnalog.AveCount = ioChnAlarmInfo.m_nAvgDataCount;
                        wpfAnalog.UpLimit = ioChnAlarmInfo.m_fltRefUpValue;
                        wpfAnalog.LowLimit = ioChnAlarmInfo.m_fltRefLowValue;


                        
                        m_AnalogItems.Add(wpfAnalog);
                    }
                }
            }
           
            // Index 1 of the response box stands for a stored response flag of true, and index 0
            // for false.
            cmbAlarmRespond.SelectedIndex = outTrigParam.m_bAlarmRespone ? 1 : 0;
        }

        /// <summary>
        /// 获取可以根据信号类型获取可以选择的信号列表
        /// </summary>
        /// <param name="signalType"></param>
        /// <returns></returns>
        private List<Signal> GetCanSelectSignals(int signalType, ObservableCollection<WpfChannel> lst)
        {
            // Builds the list of signals the user may still pick for one grid: signals of the
            // given type, minus those already used by a row of lst.
            List<int> lstSignalType = new List<int>();
            lstSignalType.Add(signalType);
            List<Signal> allSignal = new List<Signal>();
            m_ILookupSignal.FindSignal(lstSignalType, ref allSignal,true,false);

            List<Signal> ret = new List<Algorithm.Signal>();
            foreach (Algorithm.Signal signal in allSignal)
            {
                bool isContinue = false;
                //已经选择的信号
                foreach (WpfChannel item in lst)
                {
                    // Rows are matched to signals by reference, so a signal counts as used only if
                    // a row holds that very object.
                    if (item.SelectSignal == signal)
                    {
                        isContinue = true;
                        break;
                    }
                }
                //开关量参数的话不显示开关量输出通道
                IOBaseSignal ioSignal = signal as IOBaseSignal;
                // For IO searches, output IO signals are left out, so only input switch signals
                // can be chosen as alarm sources.
                if (ioSignal != null && signalType == SIGNAL_TYPE.SIGNAL_TYPE_IO && ioSignal.IsOutSignal() == true)
                {
                    continue;
                }
                if (isContinue)
                {
                    continue;
                }
                
                ret.Add(signal);
            }
            return ret;
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if(tb == null || tb.Parent == null)
            {
                return;
            }
            // The cell template is taken to be a Grid whose child 0 is the display element and
            // child 1 the editor; clicking the text swaps them.
            Grid grid = tb.Parent as Grid;
            grid.Children[0].Visibility = System.Windows.Visibility.Hidden;
            grid.Children[1].Visibility = System.Windows.Visibility.Visible;
            // For a combo box editor the list is opened at once, so a single click both enters
            // edit mode and shows the choices.
            if (grid.Children[1] is ComboBox)
            {
                (grid.Children[1] as ComboBox).IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// 信号选择闭合事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.Parent == null)
            {
                return;
            }

            Grid grid = comboBox.Parent as Grid;
            // Restores the display element when the list closes, undoing the swap made in
            // TextBlock_MouseLeftButtonDown.
            grid.Children[0].Visibility = System.Windows.Visibility.Visible;
            grid.Children[1].Visibility = System.Windows.Visibility.Hidden;
        }

        

        /// <summary>
        /// 输入框获取焦点时全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            tb.Focus();
            // SelectionLength equal to the text length, with the selection starting at 0, selects
            // the whole text so typing replaces it.
            if (tb.Text != null && tb.Text.Length > 0)
            {
                tb.SelectionLength = tb.Text.Length;
            }
        }

        /// <summary>
        /// 开关量下拉框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IoChannel_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null)
            {
                return;
            }
            List<Signal> lst = new List<Algorithm.Signal>();
            // The row's own signal is put first because GetCanSelectSignals leaves it out as
            // already used; without it the current choice would vanish from the list.
            lst.Add((comboBox.DataContext as WpfChannel).SelectSignal);
            lst.AddRange( GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_TYPE_IO, m_IOItems));
            comboBox.ItemsSource = lst;
        }

        /// <summary>
        /// 增加开关量报警项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnIOChannelAdd_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is added when every IO signal is already used; the new row takes the first
            // remaining candidate.
            List<Signal> lst = GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_TYPE_IO, m_IOItems);
            if (lst.Count == 0)
            {
                return;
            }
            // Both grids share one limit: with 8 rows in total, 8 > 7 shows the message, while
            // with 7 rows an eighth row can still be added.
            if (m_IOItems.Count + m_AnalogItems.Count > 7)
            {
                MessageBox.Show(MultiLanguage.GetText(38614));
                return;
            }
            WpfIO item = new WpfIO(lst[0]);
            m_IOItems.Add(item);
        }

        /// <summary>
        /// 移除选中开关量报警项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnIOChannelRemove_Click(object sender, RoutedEventArgs e)
        {
            if (m_IOChannelDataGrid.SelectedItem == null)
            {
                return;
            }
            WpfChannel item = m_IOChannelDataGrid.SelectedItem as WpfChannel;
            m_IOItems.Remove(item);
        }

        private void AnalogChannel_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null)
            {
                return;
            }
            List<Signal> lst = new List<Algorithm.Signal>();
            lst.Add((comboBox.DataContext as WpfChannel).SelectSignal);
            // Same as the IO list, but over time-type signals and the analog rows.
            lst.AddRange(GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_TYPE_TIME, m_AnalogItems));
            comboBox.ItemsSource = lst;
        }

        /// <summary>
        /// 增加数值量报警项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAnalogChannelAdd_Click(object sender, RoutedEventArgs e)
        {
            List<Signal> lst = GetCanSelectSignals(SIGNAL_TYPE.SIGNAL_TYPE_TIME , m_AnalogItems);
            if (lst.Count == 0)
            {
                return;
            }
            if (m_IOItems.Count + m_AnalogItems.Count > 7)
            {
                MessageBox.Show(MultiLanguage.GetText(38614));
                return;
            }
            // The new analog row starts with the first unused time-type signal; its limits and
            // averaging count are left for the user to fill in.
            WpfAnalog item = new WpfAnalog(lst[0]);
            m_AnalogItems.Add(item);
        }

        /// <summary>
        /// 移除选中的数值量报警项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAnalogChannelRemove_Click(object sender, RoutedEventArgs e)
        {
            if (m_AnalogChannelDataGrid.SelectedItem == null)
            {
                return;
            }
            WpfChannel item = m_AnalogChannelDataGrid.SelectedItem as WpfChannel;
            m_AnalogItems.Remove(item);
        }

        /// <summary>
        /// 报警响应info
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbAlarmRespond_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The choice is written to m_Channel as soon as it changes, not when OK is pressed;
            // SelectedIndex -1 means nothing is chosen and leaves the flag as it is.
            if (cmbAlarmRespond.SelectedIndex != -1)
            {
                m_Channel.IsAlarmResponse = cmbAlarmRespond.SelectedIndex == 1;
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            IOChnParam ioChnParam = m_Channel.m_HardChannel.m_MeasureInfo as IOChnParam;
            OutTrigParam outTrigParam = new OutTrigParam();
            // Finds the trigger entry by the same output-index rule as SetIOChnAlarmInfo, so the
            // entries are written back to the one they were loaded from.
            foreach (var trigParam in ioChnParam.m_TrigParam)
            {
                if (trigParam.m_nOutIndex == m_Channel.Signal.GetDataIndex())
                {
                    outTrigParam = trigParam;
                    break;
                }
            }
            // Clears the old entries first, because the loops below fill only as many slots as
            // there are rows.
            outTrigParam.ResetAlarmInfo();
            int index = 0;
            // IO rows fill the slots from 0 upward and analog rows follow, so with 2 IO rows and 3
            // analog rows the slots used are 0 to 4.
            foreach(WpfChannel channel in m_IOItems)
            {
                WpfIO wpfIO = channel as WpfIO;
                IOChnAlarmInfo ioChnAlarmInfo = new IOChnAlarmInfo();
                ioChnAlarmInfo.m_nSignalType = wpfIO.SelectSignal.GetSignalType();
                ioChnAlarmInfo.m_SignalSerial = wpfIO.SelectSignal.GetSerialNumber();
                ioChnAlarmInfo.m_nChannelID = wpfIO.SelectSignal.GetChannelID();
                ioChnAlarmInfo.m_fltAlarmValue = wpfIO.AlarmType == MultiLanguage.GetText(38605) ? 0 : 1;
                // Written through the indexer, so the list must already hold a slot for each
                // index.
                outTrigParam.m_lstAlarmInfo[index] = ioChnAlarmInfo;
                index++;
            }

            foreach (WpfChannel channel in m_AnalogItems)
            {
                WpfAnalog wpfAnalog = channel as WpfAnalog;
                IOChnAlarmInfo ioChnAlarmInfo = new IOChnAlarmInfo();
                ioChnAlarmInfo.m_nSignalType = wpfAnalog.SelectSignal.GetSignalType();
                ioChnAlarmInfo.m_SignalSerial = wpfAnalog.SelectSignal.GetSerialNumber();
                ioChnAlarmInfo.m_nChannelID = wpfAnalog.SelectSignal.GetChannelID();
                ioChnAlarmInfo.m_fltRefUpValue = wpfAnalog.UpLimit;
                ioChnAlarmInfo.m_fltRefLowValue = wpfAnalog.LowLimit;
                ioChnAlarmInfo.m_nAvgDataCount = wpfAnalog.AveCount;
                outTrigParam.m_lstAlarmInfo[index] = ioChnAlarmInfo;
                index++;
            }
            //报警响应单独处理
            if (outTrigParam.m_bAlarmRespone != m_Channel.IsAlarmResponse)
            {
                m_Channel.ModifyOutTrigParam(ParamType.IsAlarmResponse, false);
            }

            // Applies the changes before closing; Cancel closes without this step, so alarm
            // entries edited in the grids are not written back.
            ChangeChannelInfo();
            this.Close();
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 保存数据，通知模块应用新的通道参数配置信息
        /// </summary>
        private void ChangeChannelInfo()
        {
            // Sampling is stopped before the hardware channel is changed and restarted afterwards,
            // so the new settings are not applied while data is being sampled.
            m_MainController.StopSample(false);
            m_HardWareCtrl.ChangeChannelInfo(new List<Channel.HardChannel>() { m_Channel.m_HardChannel });
            m_MainController.ScopSample();
        }
    }
}
