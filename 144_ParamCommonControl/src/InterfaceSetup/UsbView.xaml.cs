/*
 * Shows the USB connection state of the current group configuration: a computer image followed by
 * one icon per linked machine. For the instrument/interface pair 57/2, it also shows a sync-clock
 * link status line. Init decides whether the setup button and status line are visible, and
 * RefreshUI and the refresh button rebuild the panel. The refresh button first stops sampling and
 * reconnects all machines through m_HardWareCtrl.
 */
#region 公共类库
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Channel;
using FenbeVel;
#endregion

namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// USB View UI
    /// </summary>
    public partial class UsbView : BaseView
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public UsbView()
        {
            this.InitializeComponent();
        }
        #endregion

        #region 方法 override Init()
        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // The setup button is shown only if the hardware controller reports that the current
            // instrument and interface types support an interface setup.
            this.btnUSBSetup.Visibility = GetVisibility(this.m_HardWareCtrl.IsSupportSetupInterface(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType()));
                   
            ///5916L 同步时钟连接，只在5916L+USB的界面显示
            if (GetCurrentGroupConfigInstrumentType() == 57 && GetCurrentGroupConfigInterfaceType() == 2)
            {
                 // Only the pair 57/2 shows the status line, and USBInit fills its text for the
                 // same pair, so the two conditions must stay identical.
                 this.tbSyncClkLinkStatus.Visibility = GetVisibility(true);
            }
            else
            {
                this.tbSyncClkLinkStatus.Visibility = GetVisibility(false);
            }
        }
        #endregion

        #region 方法 override RefreshUI()
        /// <summary>
        /// 刷新UI
        /// </summary>
        public override void RefreshUI()
        {
            USBInit();
        }
        #endregion

        #region ViewType
        /// <summary>
        /// ViewType
        /// </summary>
        public override ViewType ViewType
        {
            get
            {
                return ViewType.Usb;
            }
        }
        #endregion

        #region btnUSBSetup_Click
        /// <summary>
        /// 打开USB安装程序
        /// </summary>
        private void btnUSBSetup_Click(object sender, RoutedEventArgs e)
        {
            m_HardWareCtrl.SetupInterface(  GetCurrentGroupConfigInstrumentType(),GetCurrentGroupConfigInterfaceType());
        }
        #endregion

 
        #region 刷新USB连接状态
        /// <summary>
        /// 刷新USB连接状态
        /// </summary>
        private void btnUsbRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A tip is shown for the whole reconnect and hidden in finally, whether or not a
                // step throws.
                m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(31610), false);
                // m_IsNeedRefresh is held false while sampling is stopped and the machines are
                // reconnected. If any step throws, the exception is discarded and the flag stays
                // false.
                m_IsNeedRefresh = false;
                // Sampling is stopped before any machine is reconnected.
                StopSample();
                m_HardWareCtrl.ReConnectAllMac(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
                USBInit();
                m_IsNeedRefresh = true;
            }
            catch
            { }
            finally
            {
                m_MainController.HideTip();
            }
        }
        #endregion
             
        #region USB初始化
        /// <summary>
        /// USB初始化
        /// </summary>
        private void USBInit()
        {
            //USB连接状态，用控件wpUSB暂存
            InitWrapPanel(wpUSB);
            ///5916L 同步时钟连接，只在5916L+USB的界面显示
            if (GetCurrentGroupConfigInstrumentType() == 57 && GetCurrentGroupConfigInterfaceType() == 2)
            {
                Show5916SyncClkLinkStatus();
            }
        }
        #endregion

        #region USB连接状态
        /// <summary>
        /// USB连接状态
        /// </summary>
        private void InitWrapPanel(WrapPanel wrapPanel)
        {
            List<Channel_Key_Value> lstLinkMac = this.m_HardWareCtrl.GetExistLinkMacInfo(GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType());
            // Sorting by Channel_Key_Value.Keysort fixes the order of the machine icons in the
            // panel.
            lstLinkMac.Sort(Channel_Key_Value.Keysort);
            System.Windows.Controls.Image img;
            img = this.Resources["ComputerImage"] as System.Windows.Controls.Image;
            // Clearing first detaches the shared ComputerImage resource; a WPF element can have
            // only one parent, so it must be removed before it is added again.
            wrapPanel.Children.Clear();
            wrapPanel.Children.Add(img);
            int it = GetCurrentGroupConfigInstrumentType();
            int it2 = GetCurrentGroupConfigInterfaceType();
            foreach (Channel_Key_Value kv in lstLinkMac)
            {
                // Each label takes the group ID plus one, so group 0 is shown as 1 in the
                // localized text.
                LinkMachine lm = new LinkMachine()
                {
                    Text = string.Format(ObdeVio.MultiLanguage.GetText(666), kv.m_nChannelGroupID + 1),
                    m_InstrumentType=it,
                    m_InterfaceType=it2
                };
                // SetBitmap runs after the initializer has set the instrument and interface types
                // on the element.
                lm.SetBitmap();
                wrapPanel.Children.Add(lm);
            }
        }
        #endregion

        #region 5916L SyncClk
        /// <summary>
        /// 5916L SyncClk
        /// </summary>
        private void Show5916SyncClkLinkStatus()
        {
            // Chooses between two localized texts by the sync-clock link state reported by the
            // hardware controller.
            if (m_HardWareCtrl.Get5916SyncClockLinkStatus())
            {
                tbSyncClkLinkStatus.Text =ObdeVio.MultiLanguage.GetText(31618);
            }
            else
            {
                tbSyncClkLinkStatus.Text = ObdeVio.MultiLanguage.GetText(31619);
            }
        }
        #endregion
    }
}
