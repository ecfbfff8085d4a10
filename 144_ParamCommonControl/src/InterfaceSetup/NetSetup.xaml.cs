/*
 * A dialog that lists the Ethernet adapters as radio buttons and shows the first valid IPv4
 * address and mask of the selected adapter. On OK it applies the edited values through
 * ObdeVio.MachineInfo.SetIPAddress. GetNets runs in the constructor, checks the first Ethernet
 * adapter and fills the fields for it. CurrentRadioButton holds the selection, with the adapter in
 * its Tag, and is shared by the click handler and the OK button.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    ///     Interaction logic for NetSetup.xaml
    /// </summary>
    public partial class NetSetup
    {
        private RadioButton CurrentRadioButton;

        public NetSetup()
        {
            InitializeComponent();

            Icon = Common.DHNode.LoadBitmap(1,@"logo.png");

            GetNets();
        }

        private void GetNets()
        {
            try
            {
                var nets = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                if (nets == null || nets.Length == 0)
                    return;

                var i = 0;
                foreach (var net in nets)
                {
                    // Adapters of any other type, such as wireless or loopback, get no button.
                    if (net.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Ethernet)
                        continue;

                    var radio = new RadioButton
                                    {
                                        Content = net.Name,
                                        Tag = net,
                                        FocusVisualStyle = null
                                    };
                    radio.Click += radio_Click;
                    gdNets.Children.Add(radio);

                    // The counter only advances for Ethernet adapters, so only the first of them
                    // is checked. With loopback, eth A and eth B, A is checked.
                    if (i++ != 0)
                        continue;

                    CurrentRadioButton = radio;
                    radio.IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the dialog still opens with whatever buttons were added
                // before the failure.
                ObdeVio.Utility.WriteLog(@"InterfaceSetup NetSetup-> GetNets Error" + "\t" + ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }

            // Setting IsChecked in code does not raise Click, so the handler is called directly to
            // fill the fields for the initial selection.
            if (CurrentRadioButton != null && CurrentRadioButton.Tag is System.Net.NetworkInformation.NetworkInterface)
            {
                radio_Click(CurrentRadioButton, null);
            }
        }

        private void radio_Click(object sender, RoutedEventArgs e)
        {
            var radio = sender as RadioButton;
            CurrentRadioButton = radio;

            var nets = radio.Tag as System.Net.NetworkInformation.NetworkInterface;
            var info = nets.GetIPProperties();

            // The fields are cleared first, so an adapter without a valid IPv4 address shows them
            // empty.
            txtIP.Text = null;
            txtSubnet.Text = null;
            foreach (var ipAddr in info.UnicastAddresses)
            {
                // Only IPv4 addresses are considered. The first one whose address and mask both
                // pass NetUtil.IsIPAddress is shown.
                if (ipAddr.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                    continue;

                var strIp = ipAddr.Address.ToString();
                var strMask = ipAddr.IPv4Mask.ToString();

                if (!NetUtil.IsIPAddress(strIp) || !NetUtil.IsIPAddress(strMask))
                    continue;

                txtIP.Text = strIp;
                txtSubnet.Text = strMask;
                break;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With no adapter selected, OK just closes the dialog.
            var nets = CurrentRadioButton == null ? null : CurrentRadioButton.Tag as System.Net.NetworkInformation.NetworkInterface;
            if (nets == null)
            {
                Close();
                return;
            }

            // If either field is not a valid address, nothing happens and the dialog stays open.
            if (NetUtil.IsIPAddress(txtIP.Text.Trim()) && NetUtil.IsIPAddress(txtSubnet.Text.Trim()))
            {
                // The two null arguments are passed unchanged. Result 1 shows message 1063 and
                // result 0 shows message 1064. Any other result closes the dialog without a
                // message.
                var flag = ObdeVio.MachineInfo.SetIPAddress(nets.Id, txtIP.Text.Trim(), txtSubnet.Text.Trim(), null,
                                                   null);
                if (flag == 1)
                {
                    FenbeVel.DHMsgBox.Show(1063, FenbeVel.DHMsgBoxIcon.Question, null, false, 9);
                }
                else if (flag == 0)
                {
                    FenbeVel.DHMsgBox.Show(1064, FenbeVel.DHMsgBoxIcon.Question, null, false, 9);
                }
                Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
