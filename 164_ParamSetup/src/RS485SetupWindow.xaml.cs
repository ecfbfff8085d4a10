/*
 * Modal dialog that edits one row's baud rate and parity: SetParam loads the row into the combos,
 * and OK writes back and sends a set-baudrate command only when something changed, while Cancel
 * just closes.
 */
using Channel;
using System;
using System.Windows.Controls;
using System.Windows;
using Common;

namespace ParamSetup
{
    /// <summary>
    /// Interaction logic for RS485SetupWindow.xaml
    /// </summary>
    public partial class RS485SetupWindow : Window
    {
        /// <summary>
        /// RS422设置成员变量
        /// </summary>
        WPFRS485Param m_WPFRS485Param = null;

        IMainController m_MainController;
        public RS485SetupWindow()
        {
            InitializeComponent();
        }

        public void SetParam(WPFRS485Param wpfRS485Param, IMainController mainController)
        {
            m_WPFRS485Param = wpfRS485Param;
            m_MainController = mainController;

            cbBaudrate.Text = m_WPFRS485Param.SignalBaudrate.ToString();
            // Parity values start at 1 while combo indexes start at 0, so ParityCheck 3 selects
            // index 2; values of 0 or less fall back to index 0.
            cbParityCheck.SelectedIndex = m_WPFRS485Param.ParityCheck - 1 < 0 ? 0 : m_WPFRS485Param.ParityCheck - 1;
        }

        private void SetBaudrateOrParityCheck()
        {
            int baudrate;
            ComboBoxItem item = cbBaudrate.SelectedItem as ComboBoxItem;
            // If the item text is not a number, baudrate stays 0.
            int.TryParse(item.Content.ToString(), out baudrate);
            if (m_WPFRS485Param.SignalBaudrate != baudrate || m_WPFRS485Param.ParityCheck-1 != cbParityCheck.SelectedIndex)
            {
                // ParityCheck is updated before strvalue is built because the string reads it
                // back; for channel 5 at 19200 with index 1 it is "5,19200,2".
                m_WPFRS485Param.ParityCheck = cbParityCheck.SelectedIndex + 1;
                m_WPFRS485Param.SignalBaudrate = baudrate; ;
                string strvalue = string.Format("{0},{1},{2}", m_WPFRS485Param.m_HardChannel.m_nChannelID, baudrate, m_WPFRS485Param.ParityCheck);
                m_MainController.GetHardWareCtrl().RS485AutoControl((int)CMD_AUTO_CONTROL_INSTRUMENT.CMD_AUTO_CTRL_SET_BAUDRATE, new Channel_Key(m_WPFRS485Param.m_HardChannel), strvalue, IntPtr.Zero);
                String str = "RS485波特率:" + strvalue;
                System.Console.WriteLine(str);
            }
        }
        private void btnOKButton_Click(object sender, RoutedEventArgs e)
        {
            SetBaudrateOrParityCheck();
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

}
