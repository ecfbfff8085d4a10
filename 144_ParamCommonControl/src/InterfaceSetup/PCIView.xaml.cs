/*
 * Lists the machines linked for the current group's instrument and interface type, drawn as a wrap
 * panel of machine items after a computer image. RefreshUI and the refresh button both rebuild the
 * panel through PCIInit, and the button first stops sampling and reconnects every machine.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// PCIView.xaml 的交互逻辑
    /// </summary>
    public partial class PCIView : BaseView
    {
        public PCIView()
            : base()
        {
            InitializeComponent();
        }

        private void btnPCIRefresh_Click(object sender, RoutedEventArgs e)
        {
            // m_IsNeedRefresh is held false while sampling stops, the machines reconnect and the
            // panel rebuilds. It is set back to true only after all of that is done.
            m_IsNeedRefresh = false;
            StopSample();
            m_HardWareCtrl.ReConnectAllMac(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
            PCIInit();
            m_IsNeedRefresh = true;
        }

        public override ViewType ViewType
        {
            get { return ParamCommonControl.InterfaceSetup.ViewType.PCI; }
        }

        #region IView 成员

        public override void RefreshUI()
        {
            PCIInit();
        }

        private void PCIInit()
        {
            InitWrapPanel(wpPCI);
        }


        #endregion

        private void InitWrapPanel(WrapPanel wrapPanel)
        {
            List<Channel.Channel_Key_Value> linkMacs = m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
            // Sorting with Channel_Key_Value.Keysort fixes the order of the items before they are
            // added.
            linkMacs.Sort(Channel.Channel_Key_Value.Keysort);
            Image img = Resources["ComputerImage"] as Image;
            // The computer image is a single shared resource instance, and a WPF element can have
            // only one parent. Clearing the panel first detaches it so it can be added again as
            // the first child.
            wrapPanel.Children.Clear();
            wrapPanel.Children.Add(img);
            int nInstrument = GetCurrentGroupConfigInstrumentType();
            int nIntfce = GetCurrentGroupConfigInterfaceType();
            foreach (Channel.Channel_Key_Value keyvalue in linkMacs)
            {
                LinkMachine item = new LinkMachine();
                // The label is resource text 666 filled with the group ID plus one, so group 0
                // shows as 1.
                item.Text = String.Format(ObdeVio.MultiLanguage.GetText(666), keyvalue.m_nChannelGroupID + 1);
                item.m_InstrumentType = nInstrument;
                item.m_InterfaceType = nIntfce;
                item.SetBitmap();
                wrapPanel.Children.Add(item);
            }
        }
    }
}
