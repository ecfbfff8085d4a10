/*
 * A floating view that lists multi-client server connections. After the base SetParam runs, it
 * adds entries in two passes. First it adds one entry for each linked server that still has an
 * unlinked channel group; these are marked "(!)" and have reconnect disabled. Then it adds one
 * entry for each wholly unlinked server. The title is chosen from what was found. Each entry's
 * relink button stops sampling and asks the hardware controller to reconnect to that entry's
 * address.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl.MachineFloat
{
    /// <summary>
    /// MultiClientFloatView.xaml 的交互逻辑
    /// </summary>
    public partial class MultiClientFloatView : BaseFloatView
    {
        public MultiClientFloatView()
        {
            InitializeComponent();
            // The items control is bound to m_Machines, which SetParam fills.
            machineItemsControl.ItemsSource = m_Machines;

        }

        public override void SetParam(Common.IMainController mainControl, List<Channel.Channel_Key_Value> lstKey)
        {
            base.SetParam(mainControl, lstKey);
            //获取所有已经连接的 以及可能掉线的

            bool existNotCompleteServer = false;
            List<string> linkIpAddress = m_GroupChannelManage.GetLinkServerIP();
            foreach (var item in linkIpAddress)
            {
                bool isExistUnLinkGroup = m_GroupChannelManage.IsServerExistUnLinkGroupChannel(item);
                if (isExistUnLinkGroup)
                {
                    existNotCompleteServer = true;
                     // Reconnect is disabled because the server itself is linked; only some of its
                     // groups are not.
                     ConnectionItem fi = new ConnectionItem()
                        {
                            IPAddress = item,
                            IPInfo = item + " (!)",
                            IsReConnectEnable = false
                        };
                     m_Machines.Add(fi);
                }
            }

            List<string> ipAddress = m_GroupChannelManage.GetUnLinkServerIP();
            foreach (var item in ipAddress)
            {
                ConnectionItem fi = new ConnectionItem()
                {
                    IPAddress= item,
                    IPInfo = item
                };
                m_Machines.Add(fi);
            }

            int titleTextId = 0;
            // The warning title is used only when an incomplete server exists and no server is
            // wholly unlinked. For example, one incomplete server plus one unlinked server still
            // gives the plain title.
            if (existNotCompleteServer && ipAddress.Count == 0)
            {//有不完整的 且没有缺少
                titleTextId = 31607; //"多客户端连接-->有客户端不完整，可能存在掉线情况";
            }
            else
            {
                titleTextId = 31602; //"多客户端连接";
            }
            SetTitle(ObdeVio.MultiLanguage.GetText(titleTextId));
        }

        private void btnRelink_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn==null||btn.DataContext == null)
            {
                return;
            }
            ConnectionItem item = btn.DataContext as ConnectionItem;

            // Sampling is stopped before the reconnect request is sent.
            m_MainControl.StopSample(false);
            m_HardWareCtrl.ReConnectServer(item.IPAddress);
        }
    }
}
