/*
 * Lets a click on a channel's colour text change that channel's colour. The click handler takes
 * the clicked TextBlock's DataContext as a WPFChannel and asks ElriTix.GetColorBrush for a brush,
 * passing in the current one. If a brush comes back, it is stored on the channel, the colour
 * change is recorded, and the hardware channel info is refreshed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Channel;
using Common;
using FenbeVel;

namespace ParamSetup
{
    /// <summary>
    /// ColorButton.xaml 的交互逻辑
    /// </summary>
    public partial class ColorButton : UserControl
    {
        public ColorButton()
        {
            InitializeComponent();

        }

        private void tbChnColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tbColor = sender as TextBlock;
            WPFChannel wpfChannel = tbColor.DataContext as WPFChannel;
            // Nothing happens if the TextBlock is not bound to a WPFChannel.
            if (wpfChannel != null)
            {
                int colorIndex = 0;
                System.Windows.Media.SolidColorBrush brush = ElriTix.GetColorBrush(ref colorIndex, wpfChannel.ForeBrush);
                // A null brush means no colour was chosen, so the method returns before the
                // channel is touched.
                if (brush == null)
                {
                    return;
                }
                // The brush is assigned before ModifyCANSignalParam and the refresh run.
                wpfChannel.ForeBrush = brush;
                wpfChannel.ModifyCANSignalParam(ChannelParamType.Channel_Color);
                ChangeChannelInfo(wpfChannel);
            }
        }
        /// <summary>
        /// 从工作区间获取通道(显示硬件通道)数据
        /// </summary>
        /// <param name="wpfChannel"></param>
        private void ChangeChannelInfo(WPFChannel wpfChannel)
        {
            // Uses the main controller, hardware controller and hardware channel that the
            // channel's message belongs to.
            HardwareInfo hardwareInfo = wpfChannel.m_WPFMessage.m_HardwareInfo;
            ChangeChannel.ChangeChannelInfo(hardwareInfo.m_MainController, hardwareInfo.m_HardWareCtrl, hardwareInfo.m_HardChannel);
        }

    }
}
