/*
 * Shows one channel's on/off state as two overlapping toggle buttons, only one of which is visible
 * at a time. The SignalStatus dependency property drives which one is shown, through its change
 * callback. Double-clicking the visible button flips SignalStatus first. It then writes the new
 * status to the WPFChannel bound as the button's DataContext, asks that channel to apply its
 * Channel_Status parameter, and passes the channel's hardware controller and channel identifiers
 * to ChangeChannel.
 */
using Channel;
using Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ParamSetup
{
	/// <summary>ONOFFButton.xaml 的交互逻辑</summary>
	public partial class ONOFFButton : UserControl
	{
		/// <summary>
		/// These are the values SignalStatus is compared against; the change callback treats any
		/// value other than 1 as off.
		/// </summary>
		public const int SIGNAL_STATUS_ON = 1;
		public const int SIGNAL_STATUS_OFF = 0;
		/// <summary>
		/// Registered in the static constructor with a default of -1 and OnSignalStatusChange as
		/// its change callback.
		/// </summary>
		public static DependencyProperty SignalStatusProperty;
		public ONOFFButton()
		{
			InitializeComponent();
        }

        #region 信号状态依赖属性变化函数
        /// <summary>
		/// 依赖属性变化执行函数，判断属性值为ON或者OFF
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnSignalStatusChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF only runs this callback when the value actually changes. For example, going from
            // the default -1 to 0 shows btnOFF, while setting 0 again does nothing.
            int newValue = (int)e.NewValue;
            ONOFFButton btn = (ONOFFButton)d;
            // The on state shows a checked btnON and hides btnOFF; every other value, including
            // -1, shows btnOFF and unchecks btnON.
            if (newValue == ONOFFButton.SIGNAL_STATUS_ON)
            {
                btn.btnON.Visibility = Visibility.Visible;
                btn.btnON.IsChecked = true;
                btn.btnOFF.Visibility = Visibility.Collapsed;
            }
            else
            {
                btn.btnON.IsChecked = false;
                btn.btnON.Visibility = Visibility.Collapsed;
                btn.btnOFF.Visibility = Visibility.Visible;
            }
        }

        public int SignalStatus
        {
            get => ((int)(GetValue(SignalStatusProperty)));
            set => SetValue(SignalStatusProperty, value);
        }
        #endregion

        #region 按钮单击事件无效
        /// <summary>
		/// 按钮单击事件无效
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnON_Click(object sender, RoutedEventArgs e)
        {
            // A single click would otherwise toggle btnON to unchecked; forcing it back to checked
            // means only a double-click can change the state.
            btnON.IsChecked = true;
        }
        #endregion

        #region 按钮双击事件
		/// <summary>
		/// 用于判断按钮是开的还是关闭的依赖属性，用于双击事件执行
		/// </summary>
		static ONOFFButton()
		{
			// The default of -1 matches neither constant, so the first assignment of either 0 or 1
			// fires OnSignalStatusChange and sets the visible button.
			SignalStatusProperty = DependencyProperty.Register(nameof(SignalStatus), typeof(int), typeof(ONOFFButton),
				new PropertyMetadata(-1, OnSignalStatusChange));
		}
		/// <summary>
                /// 关闭按钮双击事件，按钮开启
                /// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOFF_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
            // The visible button switches before the DataContext is checked, so the display
            // changes even when no WPFChannel is bound.
            SignalStatus = SIGNAL_STATUS_ON;
			ToggleButton btn = sender as ToggleButton;
			WPFChannel wpfChannel = btn.DataContext as WPFChannel;
			if (wpfChannel == null)
            {
                return;
            }
			// The status is stored on the channel before ModifyCANSignalParam is called for
			// Channel_Status, and the hardware identifiers are passed on after that.
			wpfChannel.ChnStatus = SIGNAL_STATUS_ON;
			wpfChannel.ModifyCANSignalParam(ChannelParamType.Channel_Status);
            ChangeChannelInfo(wpfChannel);
		}
        /// <summary>
        /// 开启按钮双击事件，按钮关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnON_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// This is the reverse of the OFF handler: it shows the off state, then updates the
			// bound channel, but only when one exists.
			SignalStatus = SIGNAL_STATUS_OFF;
			ToggleButton btn = sender as ToggleButton;
			WPFChannel wpfChannel = btn.DataContext as WPFChannel;
			if (wpfChannel != null)
			{
				wpfChannel.ChnStatus = SIGNAL_STATUS_OFF;
				wpfChannel.ModifyCANSignalParam(ChannelParamType.Channel_Status);
				ChangeChannelInfo(wpfChannel);
			}
        }
        /// <summary>
        /// 修改通道函数
        /// </summary>
        /// <param name="wpfChannel"></param>
        private void ChangeChannelInfo(WPFChannel wpfChannel)
        {
            // The identifiers come from the hardware info of the message that owns this channel.
            HardwareInfo hardwareInfo = wpfChannel.m_WPFMessage.m_HardwareInfo;
			ChangeChannel.ChangeChannelInfo(hardwareInfo.m_MainController, hardwareInfo.m_HardWareCtrl, hardwareInfo.m_HardChannel);
        }
        #endregion
    }
}
