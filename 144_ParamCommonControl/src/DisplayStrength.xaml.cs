/*
 * Shows wireless signal strength for each chassis. It finds the hard channels whose style is
 * WIFIINTENSION in the online group channel manager and wraps each one, with its Signal, in a
 * WpfStrength. Each wrapper listens for data changes, turns the low byte of the latest value into
 * 0 to 5 bars and updates its own StrengthControl. It then raises Refresh, and DisplayStrength
 * shows the smallest value across all chassis in the main m_StrengthControl. Clicking opens a
 * popup that is built on first open. It places each chassis control above its name in a grid of at
 * most three columns. SetParam must run first, and each call replaces the previous wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Channel;
using Common;
using Algorithm;
using System.ComponentModel;

namespace ParamCommonControl
{
    /// <summary>
    /// DisplayStrength.xaml 的交互逻辑
    /// </summary>
    public partial class DisplayStrength : UserControl
    {
        /// <summary>
        /// 定义一行中放置的机箱个数，在横向布局放置机箱信号强度控件时使用
        /// </summary>
        private const int CountOfPerRow = 3;
        /// <summary>
        /// lstStrength is created here once and reused; Dispose clears it rather than replacing it.
        /// </summary>
        public DisplayStrength()
        {
            InitializeComponent();

            lstStrength = new List<WpfStrength>();
        }

        #region 字段和属性

        /// <summary>
        /// 主控制器
        /// </summary>
        private IMainController m_IMainController;

        private AnalysisTime m_AnalysisTime;

        /// <summary>
        /// WifiStrength 集合接口，由 Signal 组成 
        /// </summary>
        private List<WpfStrength> lstStrength;

        #endregion

        /// <summary>
        /// Entry point: stores the controller and its online analysis time, then rebuilds the
        /// wrappers. Calling it again rebinds to the current channels.
        /// </summary>
        public void SetParam(IMainController _IMainController)
        {
            m_IMainController = _IMainController;
            m_AnalysisTime = m_IMainController.GetOnlineAnalysisTime() as AnalysisTime;

            Init();
        }

        /// <summary>
        /// 初始化环境，把对应的 WifiStrength 对象包进去，并订阅对应的 Signal 的数据改变事件
        /// </summary>
        private void Init()
        {
            // Detaches and disposes any wrappers from an earlier call, so a repeated SetParam does
            // not subscribe Refresh twice.
            Dispose();

            // Emptying the popup panel makes machinesPop_Opened rebuild it from the new wrappers
            // on the next open.
            machineItems.Children.Clear();

            List<HardChannel> lstChannels = GetWifiChannels();
            if (lstChannels == null || lstChannels.Count == 0)
                return;

            // Null channels, channels without a signal and null wrappers are skipped, so
            // lstStrength can hold fewer entries than there are channels.
            for (int i = 0; i < lstChannels.Count; i++)
            {
                HardChannel hardChannel = lstChannels[i];
                if (hardChannel == null)
                    continue;

                Signal signal = m_AnalysisTime.GetSignalBaseHardChannel(hardChannel);
                if (signal == null)
                    continue;

                WpfStrength wpfStrength = WpfStrength.CreateStrength(signal, hardChannel);
                if (wpfStrength == null)
                    continue;
                // Every wrapper reports into the same Refresh, so any chassis update recomputes
                // the overall minimum.
                wpfStrength.Refresh += new Action(Refresh);

                lstStrength.Add(wpfStrength);
            }
        }

        /// <summary>
        /// 更新机箱信号强度值
        /// </summary>
        private void Refresh()
        {
            // Runs on whatever thread raised the signal's data change. It computes the minimum
            // there, then marshals only the control update to the UI thread. For example, chassis
            // values 3, 5 and 1 show 1 bar.
            if (lstStrength == null || lstStrength.Count == 0)
                return;

            List<int> lstStrengthValue = lstStrength.Select(s => s.GetSignalStrength()).ToList();
            if (lstStrengthValue == null || lstStrengthValue.Count == 0)
                return;

            //获取一组机箱中最小的信号值
            int minShowStrengthValue = lstStrengthValue.Min();

            this.m_StrengthControl.Dispatcher.Invoke(new Action(() =>
            {
                //最左边显示的总信号强度，最小值，对应具体机箱的实时信号强度值
                m_StrengthControl.SignalStrength = minShowStrengthValue;
            }));
        }

        /// <summary>
        /// 获取 Wifi 通道
        /// </summary>
        /// <returns></returns>
        private List<HardChannel> GetWifiChannels()
        {
            // Always returns a non-null list, which is empty when the controller or the channel
            // manager is missing.
            List<HardChannel> lstChannels = new List<HardChannel>();
            if (m_IMainController != null)
            {
                GroupChannelManage groupChannelMange = m_IMainController.GetOnLineGroupChannelManage();
                if (groupChannelMange != null)
                {
                    lstChannels = groupChannelMange.GetChannelBaseChannelStyle(CHANNEL_STYLE.WIFIINTENSION_CHANNEL_STYLE);
                }
            }
            if (lstChannels == null)
                lstChannels = new List<HardChannel>();

            return lstChannels;
        }

        /// <summary>
        /// 点击后弹出所有机箱的信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The popup toggles only with two or more chassis; with one, the main control already
            // shows that chassis's value.
            if (lstStrength == null || lstStrength.Count <= 1)
                return;

            machinesPop.IsOpen = !machinesPop.IsOpen;
        }

        /// <summary>
        /// 弹出所有机箱的信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void machinesPop_Opened(object sender, EventArgs e)
        {
            // A non-empty panel means the popup was already built since the last Init, so it is
            // not rebuilt.
            if (machineItems.Children != null && machineItems.Children.Count > 0)
                return;

            machineItems.Children.Clear();

            int addedMachineCount = 0;
            for (int i = 0; i < lstStrength.Count; i++)
            {
                WpfStrength strength = lstStrength[i];
                if (strength == null)
                    continue;

                StrengthControl contrl = strength.GetStrengthControl();
                string macName = strength.GetMacName();

                if (contrl == null || string.IsNullOrEmpty(macName))
                    continue;

                // Marks the end of a row of three by list index, which also counts skipped
                // entries. With five wrappers, indexes 2 and 4 are row ends and get no right
                // margin.
                bool isLast = (i + 1) % CountOfPerRow == 0 || i == lstStrength.Count - 1;
                Grid grid = CreateGrid(contrl, macName, isLast);

                if (grid != null)
                {
                    addedMachineCount += 1;
                    machineItems.Children.Add(grid);
                }
            }

            // Columns are set from the grids actually added, not from lstStrength.Count.
            SetUnformGridColumns(addedMachineCount);
        }

        /// <summary>
        /// 设置一行中能摆放的机箱个数，机箱数量多于3的，
        /// 只放置3个机箱，然后另起一行放置
        /// </summary>
        /// <param name="count">实际摆放机箱的个数</param>
        private void SetUnformGridColumns(int count)
        {
            // Counts of 0 or 1 give one column, 2 or 3 give that many, and more give 3. For
            // example, 5 chassis fill two rows of three columns.
            Int32 sCols = 1;
            if (count >= 2 && count <= CountOfPerRow)
                sCols = count;
            else if (count > CountOfPerRow)
                sCols = CountOfPerRow;

            machineItems.Columns = sCols;
        }
        
        /// <summary>
        /// 创建一个控件对的的显示信号强度和机箱名称的Grid容器
        /// </summary>
        /// <param name="contrl">显示信号强度的控件</param>
        /// <param name="macName">机器名称</param>
        /// <param name="isLastOfTheRow">该机箱是否为一行中的最后一个机箱</param>
        /// <returns>创建完成的容器</returns>
        private Grid CreateGrid(StrengthControl contrl, string macName, bool isLastOfTheRow)
        {
            // Builds two rows: a star-height row holding the strength control and an auto-height
            // row holding the chassis name at font size 10. Every grid except the last in a row
            // gets a 2-unit right margin.
            Grid grid = new Grid();
            if (!isLastOfTheRow)
                grid.Margin = new Thickness(0, 0, 2, 0);

            RowDefinition rowDefTop = new RowDefinition();
            rowDefTop.Height = new GridLength(1, GridUnitType.Star);

            RowDefinition rowDefBottom = new RowDefinition();
            rowDefBottom.Height = new GridLength(1, GridUnitType.Auto);

            grid.RowDefinitions.Add(rowDefTop);
            grid.RowDefinitions.Add(rowDefBottom);

            // The wrapper's own control is placed here, so it keeps updating while shown in the
            // popup. A WPF element can have only one parent, and the empty-panel check in
            // machinesPop_Opened keeps each control in a single grid.
            grid.Children.Add(contrl);
            contrl.SetValue(Grid.RowProperty, 0);

            TextBlock tbMachineName = new TextBlock() { Text = macName, FontSize = 10 };
            grid.Children.Add(tbMachineName);
            tbMachineName.SetValue(Grid.RowProperty, 1);

            return grid;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private void Dispose()
        {
            // Each wrapper is unhooked from Refresh before its own Dispose zeroes its bars, so the
            // zeroing does not recompute the main display.
            if (lstStrength == null || lstStrength.Count == 0)
                return;

            for (int i = 0; i < lstStrength.Count; i++)
            {
                WpfStrength stregth = lstStrength[i];
                if (stregth == null)
                    continue;

                stregth.Refresh -= new Action(Refresh);
                stregth.Dispose();
            }
            lstStrength.Clear();
        }

        private void BorderMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Closes the popup as soon as the mouse leaves the border.
            machinesPop.IsOpen = false;
        }
    }

    /// <summary>
    /// 把 Wifi 通道的 Signal 组成，方便控件的数据绑定
    /// </summary>
    class WpfStrength : INotifyPropertyChanged
    {
        /// <summary>
        /// The wrapped signal and the control that draws its bars. The control exists only when the
        /// signal was non-null at creation.
        /// </summary>
        Signal m_Signal;
        StrengthControl m_StrengthControl;

        /// <summary>
        /// 信号强度，包含 0
        /// </summary>
        int m_SignalStrength;

        /// <summary>
        /// 机箱名称，由通道关联而来
        /// </summary>
        string m_MacName;

        /// <summary>
        /// 数据值被修改后要发生的事件
        /// </summary>
        public event Action Refresh;

        /// <summary>
        /// 获取机箱名称
        /// </summary>
        /// <returns></returns>
        public string GetMacName()
        {
            return m_MacName;
        }
        /// <summary>
        /// 获取信号强度
        /// </summary>
        /// <returns></returns>
        public int GetSignalStrength()
        {
            return m_SignalStrength;
        }
        /// <summary>
        /// 获取信号显示控件
        /// </summary>
        /// <returns></returns>
        public StrengthControl GetStrengthControl()
        {
            return m_StrengthControl;
        }

        /// <summary>
        /// 创建 Strength 对象
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="hardChannel"></param>
        /// <returns></returns>
        public static WpfStrength CreateStrength(Signal signal, HardChannel hardChannel)
        {
            // Always returns a wrapper. The name fills localized text 22411 with the machine ID
            // plus one, so machine 0 appears as 1. With a null signal, Init leaves the control
            // null, and the popup then skips this entry.
            WpfStrength wifiStrength = new WpfStrength();

            wifiStrength.m_Signal = signal;
            wifiStrength.m_MacName = string.Format(ObdeVio.MultiLanguage.GetText(22411),
                hardChannel.m_nMachineID + 1);

            wifiStrength.Init();

            return wifiStrength;
        }

        private void Init()
        {
            if (m_Signal == null)
                return;

            // Subscribes to data and delete events; Dispose removes both.
            m_Signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(DataChanged);
            m_Signal.EventDelSignal += new EventHandler<SignalEventArgs>(DelSignal);

            this.m_StrengthControl = new StrengthControl() { Height = 12.5 };
        }

        /// <summary>
        /// 当信号删除时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelSignal(object sender, SignalEventArgs e)
        {
            // A deleted signal unhooks and zeroes this wrapper, but it stays in lstStrength. The
            // next Refresh from another chassis therefore shows a minimum of 0.
            Dispose();
        }

        /// <summary>
        /// 当信号数据被改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChanged(object sender, DataChangedEventArgs e)
        {
            // Uses the signal carried in the event args, not m_Signal.
            Signal signal = e.datachangesignal;
            if (signal == null)
                return;

            // The latest value is cast to int and only its first byte is kept. On a little-endian
            // machine that is the least significant byte, so 0x0103 gives 3.
            int lastValue = (int)signal.GetLastStatBufferValue();
            byte[] data = BitConverter.GetBytes(lastValue);
            byte low = data[0];   //获取低位 byte

            this.m_SignalStrength = GetSignalStrength(low);
            SetSignalStrength(this.m_SignalStrength);

            if (Refresh != null)
            {
                Refresh();
            }
        }

        /// <summary>
        /// 获取机箱信号强度个数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int GetSignalStrength(int value)
        {
            // Clamps to 0 to TotalCount bars. For example, 0 gives 0, 3 gives 3 and 200 gives 5.
            int count = 0;
            if (value > 0 && value <= StrengthDefine.TotalCount)
            {
                count = value;
            }
            else if (value > StrengthDefine.TotalCount)
            {
                count = StrengthDefine.TotalCount;
            }
            return count;
        }

        /// <summary>
        /// 设置信号强度
        /// </summary>
        private void SetSignalStrength(int count)
        {
            if (m_StrengthControl == null)
                return;

            // Dispatcher.Invoke blocks the caller until the UI thread has set the value.
            m_StrengthControl.Dispatcher.Invoke(new Action(() =>
                {
                    m_StrengthControl.SignalStrength = count;
                }));
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // A wrapper built with a null signal has nothing to unhook.
            if (m_Signal == null)
                return;

            m_Signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(DataChanged);
            m_Signal.EventDelSignal -= new EventHandler<SignalEventArgs>(DelSignal);

            // Resets the bars to zero so a removed chassis no longer shows a stale value.
            m_SignalStrength = 0;
            SetSignalStrength(m_SignalStrength);
        }

        /// <summary>
        /// 属性改变时提示
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged with the given name when anyone is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }


    /// <summary>
    /// TotalCount is the number of bars a StrengthControl shows and the upper bound
    /// GetSignalStrength clamps to.
    /// </summary>
    class StrengthDefine
    {
        /// <summary>
        /// 总矩形数
        /// </summary>
        public const int TotalCount = 5;
    }
}
