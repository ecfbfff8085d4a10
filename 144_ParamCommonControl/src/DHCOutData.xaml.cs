/*
 * Edits one external data source's settings: an enable flag, an IP address and a port, read from
 * and written to the hardware controller. The base class's SetParam stores the controllers and
 * calls InitUI. InitUI loads the stored values into the controls with the handlers detached, then
 * reattaches them. Each later edit raises CheckRefreshButtonStatus so the host can ask
 * IsRefreshButtonEnable whether the screen differs from the stored settings or a reconnect is
 * needed. Refresh writes the values even when they are unchanged, while Sure writes them only when
 * they changed; both stop sampling before writing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    /// DHCOutData.xaml 的交互逻辑
    /// </summary>
    public partial class DHCOutData : OutDataBase
    {
        public DHCOutData()
        {
            InitializeComponent();
            // Type 0 selects which out-data source every hardware call in this class reads or
            // writes.
            m_OutDataType = 0;
            ValidBinding();
        }

        private void ValidBinding() 
        {
            // Attaches validation to the port binding; IsPortRight later reads the resulting
            // Validation errors.
            WpfExtFun.ValidateBinding(txtPort, "Port", true);
        }

        protected override void InitUI()
        {
            // Detaching first keeps the control updates below from raising refresh checks and
            // avoids double subscription when InitUI runs again.
            RemoveEvent();
            SetOutDataSourceChnSetupButtonVisibility();
            bool useDHC;
            string ipAddress;
            int port;
            m_IHardWareCtrl.GetOutDataSource(m_OutDataType, out useDHC, out ipAddress, out port);
            cbUseDHC.IsChecked = useDHC;
            ipControl.Text = ipAddress;
            txtPort.Text = port.ToString();
            InitLinkInfo();
            AddEvent();
        }

        private void SetOutDataSourceChnSetupButtonVisibility() 
        {
            string sourceType = m_IMainController.GetQuery().GetDataValue("OutSourceType");
            // An empty value keeps -1, while a value that fails to parse becomes 0 through
            // TryParse; the button shows only when the result equals the DHC_Chn value.
            int outSourceType = -1;
            if (!string.IsNullOrEmpty(sourceType))
            {
                int.TryParse(sourceType, out outSourceType);
            }
            if (outSourceType == (int)CZTB.OutSourceType.OutSourceType_DHC_Chn)
            {
                btnChannelSetup.Visibility = Visibility.Visible;
            }
            else 
            {
                btnChannelSetup.Visibility = Visibility.Collapsed;
            }
        }

        private void AddEvent()
        {
            ipControl.IpAddressChangedEvent += new Action(ipControl_IpAddressChangedEvent);
            txtPort.TextChanged += new TextChangedEventHandler(txtPort_TextChanged);
            cbUseDHC.Click += new RoutedEventHandler(cbUseDHC_Click);
            btnChannelSetup.Click += new RoutedEventHandler(btnChannelSetup_Click);
        }

        private void RemoveEvent()
        {
            ipControl.IpAddressChangedEvent -= new Action(ipControl_IpAddressChangedEvent);
            txtPort.TextChanged -= new TextChangedEventHandler(txtPort_TextChanged);
            cbUseDHC.Click -= new RoutedEventHandler(cbUseDHC_Click);
            btnChannelSetup.Click -= new RoutedEventHandler(btnChannelSetup_Click);
        }

        private void btnChannelSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the channel setup as a modal dialog owned by the host window in m_Owner.
            ChnSetupWindow chnSetupWindow = new ChnSetupWindow();
            chnSetupWindow.SetParam(m_IMainController);
            chnSetupWindow.Owner = m_Owner;
            chnSetupWindow.ShowDialog();
        }

        void cbUseDHC_Click(object sender, RoutedEventArgs e)
        {
            FireCheckRefreshButtonStatus();
        }

        void txtPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            FireCheckRefreshButtonStatus();
        }

        void ipControl_IpAddressChangedEvent()
        {
            FireCheckRefreshButtonStatus();
        }

        /// <summary>
        /// 初始化连接信息
        /// </summary>
        private void InitLinkInfo()
        {
            bool isConnect = m_IHardWareCtrl.IsConnectOutDataSource(m_OutDataType);
            bool isUseDHC = cbUseDHC.IsChecked.Value;

            string info = "";
            // A message is shown only when the source is enabled but not connected; in every other
            // case the text is cleared.
            if (isUseDHC && !isConnect)
            {
                info = ObdeVio.MultiLanguage.GetText(25828);
            }
            tbLinkInfo.Text = info;
        }

        /// <summary>
        /// 判断连接参数是否相同
        /// </summary>
        /// <returns></returns>
        private bool IsSameLinkParam()
        {
            bool res = false;

            bool isUseDHC;
            string ipAddress;
            int port;
            m_IHardWareCtrl.GetOutDataSource(m_OutDataType, out isUseDHC, out ipAddress, out port);

            bool cb_isUseDHC = cbUseDHC.IsChecked.Value;
            string cb_ipAddress = ipControl.Text;
            string cb_port = txtPort.Text;

            // The IP is compared as an exact string and the port as trimmed text, so a stored 8080
            // matches " 8080 " but not "08080".
            if (isUseDHC == cb_isUseDHC && ipAddress == cb_ipAddress &&
                cb_port != null && cb_port.Trim() == port.ToString())
            { 
                res = true;
            }

            return res;
        }

        /// <summary>
        /// 判断控件中端口号是否合法
        /// </summary>
        /// <returns></returns>
        private bool IsPortRight() 
        {
            bool res = false;
            if (System.Windows.Controls.Validation.GetErrors(txtPort).Count == 0)
            {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// 设置联动信号源的参数
        /// </summary>
        private void ModifyParam(bool isForce)
        {
            // Order of guards: an invalid port writes nothing, then unchanged settings write
            // nothing unless forced, then empty port text writes nothing.
            bool isRight = IsPortRight();
            if (!isRight)
            {
                return;
            }

            bool isChange = !IsSameLinkParam();
            if (!isForce && !isChange)
            {
                return;
            }

            string cb_port = txtPort.Text;
            if (string.IsNullOrEmpty(cb_port)) 
            {
                return;
            }
            bool isUseDHC = cbUseDHC.IsChecked.Value;
            string ipAddress = ipControl.Text;
            int port = ObdeVio.ExtFun.ToInt(cb_port);

            // Sampling is stopped before the source is replaced.
            m_IMainController.StopSample(false);
            m_IHardWareCtrl.SetOutDataSource(m_OutDataType, isUseDHC, ipAddress, port);
        }

        public override bool IsRefreshButtonEnable()
        {

            bool isUseDHC;
            string ipAddress;
            int port;
            m_IHardWareCtrl.GetOutDataSource(m_OutDataType, out isUseDHC, out ipAddress, out port);

            bool cb_isUseDHC = cbUseDHC.IsChecked.Value;

            // Toggling the enable flag always enables the button; if the stored source is disabled
            // and unchanged it stays off.
            if (cb_isUseDHC != isUseDHC)
            {
                return true;
            }
            if (!isUseDHC)
            {
                return false;
            }
            bool isConnect = m_IHardWareCtrl.IsConnectOutDataSource(m_OutDataType);
            // When enabled and connected, the button is enabled only if the IP or port text
            // differs from the stored values.
            if (!isConnect) // 未连接，可用来重连接
            {
                return true;
            }

            return !IsSameLinkParam();
        }

        public override void Refresh()
        {
            // Forced write, so pressing refresh with unchanged values still reapplies them and can
            // reconnect; the link message is then recomputed.
            ModifyParam(true);
            InitLinkInfo();
        }

        public override void Sure()
        {
            // Writes only when the screen differs from the stored settings.
            ModifyParam(false);
        }

        public override void Dispose()
        {
            // Detaches the control handlers attached in AddEvent.
            RemoveEvent();
        }
    }
}
