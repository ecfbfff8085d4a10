/*
 * A settings page for sending analysis data out as a Valrolor stream. InitUI loads the enable
 * flag, IP, port and data-out flag from the hardware controller. It then builds a checkable list
 * of signals of six types from the online query, pre-checking those already chosen for output.
 * Handlers are detached while the controls are filled and reattached afterwards. Sure and Refresh
 * push the edits back in one sequence: stop sampling, reapply the link, set the data-out flag and
 * send the checked signals. Refresh forces the link even when nothing changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Channel;
using FenbeVel;
using Algorithm;
using System.Windows.Data;
using System.ComponentModel;
using ParamCommonControl.OutData.Valrolor;

namespace ParamCommonControl
{
    /// <summary>
    /// ValrolorOutData.xaml 的交互逻辑
    /// </summary>
    public partial class ValrolorOutData : OutDataBase
    {
        /// <summary>
        /// Above this many checked signals the warning text becomes visible. The selection is still
        /// sent unchanged by SetOutPutSignal.
        /// </summary>
        private const int MaxChannelCount = 64;
        private ObservableCollection<WpfSignal> m_WpfSignals;
        /// <summary>
        /// Signal type ids passed to FindSignal. Only signals of these types appear in the list.
        /// </summary>
        private List<int> lstOutPutSignalId;
        public ValrolorOutData()
        {
            InitializeComponent();
            ValidBinding();
            InitOutPutSignalType();
            m_OutDataType = (int)EnumAnalysisStreamDef.enumValrolorStream;
            m_WpfSignals = new ObservableCollection<ParamCommonControl.OutData.Valrolor.WpfSignal>();
            listBoxSignal.ItemsSource = m_WpfSignals;
        }

        private void InitOutPutSignalType()
        {
            lstOutPutSignalId = new List<int>();
            lstOutPutSignalId.Add(Convert.ToInt32(SignalTypeID.EnumSignalTypeIDTime));//时间
            lstOutPutSignalId.Add(Convert.ToInt32(SignalTypeID.EnumSignalTypeIDAcc));//通道 加速度（最终数据）
            lstOutPutSignalId.Add(Convert.ToInt32(SignalTypeID.EnumSignalTypeIDSpeed));//速度
            lstOutPutSignalId.Add(Convert.ToInt32(SignalTypeID.EnumSignalTypeIDSpl));//声压级

            lstOutPutSignalId.Add(Convert.ToInt32(SignalTypeID.EnumSignalTypeIDVibrationDisplacement));//振动位移
            lstOutPutSignalId.Add(Convert.ToInt32(SignalTypeID.EnumSignalTypeIDlnduceVoltage));//感应电压
        }

        /// <summary>
        /// The port box gets validation on "Port", which CreateLink checks through
        /// Validation.GetErrors. The signal list is enabled from both cbUseValrolor and cbOutPutData
        /// through OutPutSignalEnable.
        /// </summary>
        private void ValidBinding()
        {
            txtPort.ValidateBinding("Port", true);

           MultiBinding multiBinding = new MultiBinding();
           Binding useValrolorBinding = new Binding("IsChecked");
           useValrolorBinding.ElementName = "cbUseValrolor";
           useValrolorBinding.Mode = BindingMode.OneWay; ;
           useValrolorBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

           Binding outputBinding = new Binding("IsChecked");
           outputBinding.ElementName = "cbOutPutData";
           outputBinding.Mode = BindingMode.OneWay; ;
           outputBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

           multiBinding.Bindings.Add(useValrolorBinding);
           multiBinding.Bindings.Add(outputBinding);
           multiBinding.Converter = new OutPutSignalEnable();
           listBoxSignal.SetBinding(ListBox.IsEnabledProperty, multiBinding);
        }

        protected override void InitUI()
        {
            // Handlers come off before the controls are filled, so setting txtPort.Text does not
            // run the refresh-button check. AddEvent restores them at the end.
            RemoveEvent();
            bool isEnable;
            string ipAddress;
            int port;
            m_IHardWareCtrl.GetOutDataSource(m_OutDataType,
                 out isEnable, out ipAddress, out port);
            cbUseValrolor.IsChecked = isEnable;
            ipControl.Text = ipAddress;
            txtPort.Text = port.ToString();

            cbOutPutData.IsChecked = m_IHardWareCtrl.IsDataOutTrans();

            List<Signal> outputSignals = m_IHardWareCtrl.GetOutputSignal();
            // The list is rebuilt on every InitUI; InitSignalList clears the old items first.
            InitSignalList(outputSignals);
            SetCkAllStatus();
            // Must follow the cbUseValrolor assignment, because InitLinkInfo reads that check box.
            InitLinkInfo();
            CheckOutPutSignalsCount();
            AddEvent();
        }


        private void InitLinkInfo()
        {
            bool isLink = m_IHardWareCtrl.IsConnectOutDataSource(m_OutDataType);
            // IsChecked.Value throws if the check box is in its indeterminate null state. The same
            // holds for the other reads of IsChecked.Value here.
            bool isEnable = cbUseValrolor.IsChecked.Value;
            string tipInfo = "";
            // Only an enabled but unconnected output shows the error. A disabled or connected
            // output leaves the text empty.
            if(isEnable && !isLink)
            {
                tipInfo = ObdeVio.MultiLanguage.GetText(25828); //"数据输出连接错误";
            }
            tbLinkInfo.Text = tipInfo;
        }

        private void InitSignalList(List<Signal> outputSignals)
        {
            m_WpfSignals.Clear();
            IOnLineQuery onLineQuery = m_IMainController.GetOnlineQuery();
            // With no online query or no matching signals, the list stays empty, and
            // SetCkAllStatus then leaves select-all unchecked.
            if (onLineQuery == null)
            {
                return;
            }
            List<Signal> signals = new List<Signal>();
            onLineQuery.FindSignal(lstOutPutSignalId, ref signals, true, false);
            if (signals == null || signals.Count == 0)
            {
                return;
            }
            for (int i = 0; i < signals.Count; i++)
            {
                Signal signal = signals[i];
                WpfSignal wpfSignal = WpfSignal.CreateWpfSignal(signal);
                // A signal already in the current output list starts checked. Contains relies on
                // Signal equality.
                if (outputSignals.Contains(signal))
                {
                    wpfSignal.IsChecked = true;
                }
                // The handler is subscribed after IsChecked is set, so the initial check state
                // does not trigger the count and select-all logic.
                wpfSignal.PropertyChanged += new PropertyChangedEventHandler(wpfSignal_PropertyChanged);
                m_WpfSignals.Add(wpfSignal);
            }
        }

        private void wpfSignal_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "IsChecked":
                    SetCkAllStatus();
                    CheckOutPutSignalsCount();
                    break;
                default:
                    break;
            }
        }

        private void SetCkAllStatus()
        {
            bool ckAllValue = true;
            // An empty list leaves select-all unchecked instead of counting as all checked.
            if (m_WpfSignals.Count == 0)
            {
                ckAllValue = false;
            }
            else
            {
                foreach (WpfSignal signal in m_WpfSignals)
                {
                    if (!signal.IsChecked)
                    {
                        ckAllValue = false;
                        break;
                    }
                }
            }
            cbAll.IsChecked = ckAllValue;
        }

        private void CheckOutPutSignalsCount()
        {
            // For example, 65 checked signals show the warning and 64 hide it.
            int checkedCount = m_WpfSignals.Where(s=>s.IsChecked).ToList().Count;
            if (checkedCount > MaxChannelCount)
            {
                tbOutPutTip.Visibility = Visibility.Visible;
                return;
            }
            tbOutPutTip.Visibility = Visibility.Collapsed;
        }

        private void AddEvent()
        {
            btnIODefine.Click += new RoutedEventHandler(btnIODefine_Click);
            cbAll.Click += new RoutedEventHandler(cbAll_Click);
            ipControl.IpAddressChangedEvent += new Action(ipControl_IpAddressChangedEvent);
            txtPort.TextChanged += new TextChangedEventHandler(txtPort_TextChanged);
            cbUseValrolor.Click += new RoutedEventHandler(cbUseValrolor_Click);
        }

        private void RemoveEvent()
        {
            btnIODefine.Click -= new RoutedEventHandler(btnIODefine_Click);
            cbAll.Click -= new RoutedEventHandler(cbAll_Click);
            ipControl.IpAddressChangedEvent -= new Action(ipControl_IpAddressChangedEvent);
            txtPort.TextChanged -= new TextChangedEventHandler(txtPort_TextChanged);
            cbUseValrolor.Click -= new RoutedEventHandler(cbUseValrolor_Click);
        }

        private void cbUseValrolor_Click(object sender, RoutedEventArgs e)
        {
            bool useValrolor = cbUseValrolor.IsChecked.Value;
            string ipAddress = ipControl.Text;
            string portTextStr = txtPort.Text;
            int port = 0;
            // A failed parse leaves port at 0, and 0 is still sent.
            Int32.TryParse(portTextStr, out port);
            // Toggling the check box applies the enable state immediately, without waiting for
            // Sure or Refresh.
            m_IHardWareCtrl.SetOutDataSource(m_OutDataType,useValrolor, ipAddress, port);
        }

        void txtPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            FireCheckRefreshButtonStatus();
        }

        void ipControl_IpAddressChangedEvent()
        {
            FireCheckRefreshButtonStatus();
        }

        void cbAll_Click(object sender, RoutedEventArgs e)
        {
            bool ckAllValue = cbAll.IsChecked.Value;
            foreach (WpfSignal wpfSignal in m_WpfSignals)
            {
                // The handler is detached while each item changes, so select-all is not recomputed
                // for every item. The count check runs once after the loop.
                wpfSignal.PropertyChanged -= new PropertyChangedEventHandler(wpfSignal_PropertyChanged);
                wpfSignal.IsChecked = ckAllValue;
                wpfSignal.PropertyChanged += new PropertyChangedEventHandler(wpfSignal_PropertyChanged);
            }
            CheckOutPutSignalsCount();
        }

        void btnIODefine_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal, so this handler returns only after it closes.
            DasLcsWindow dasLcsWindow = new DasLcsWindow();
            dasLcsWindow.SetParam(m_IHardWareCtrl, m_IMainController);
            dasLcsWindow.Owner = m_Owner;
            dasLcsWindow.ShowDialog();
        }

        private bool IsSameLinkParam()
        {
            bool isEnable;
            string ip;
            int port;
            m_IHardWareCtrl.GetOutDataSource(m_OutDataType,
            out isEnable, out ip, out port);
            string portText = txtPort.Text;//直接获取文本框中的值，不要访问Port属性（判断，如果在输入过程中不合法则不设置访问属性）

            bool outPutType = cbUseValrolor.IsChecked.Value;
            string ipAddress = ipControl.Text;
            // Empty port text compares as port 0.
            int portWork = (string.IsNullOrEmpty(portText)) ? 0 : (ObdeVio.ExtFun.ToInt(portText));

            bool isSameParam = false;
            // The link counts as unchanged only if the enable flag, the IP text and the port all
            // match the stored values.
            if (isEnable == outPutType &&
                ip == ipAddress &&
                port == portWork)
            {
                isSameParam = true;
            }
            return isSameParam;
        }

        private void CreateLink(bool isForce)
        {
            // Nothing is sent while the port binding reports a validation error or the port text
            // is empty.
            if (Validation.GetErrors(txtPort).Count > 0)
            {
                return;
            }
            string portText = txtPort.Text;
            if (string.IsNullOrEmpty(portText))
            {
                return;
            }
            bool isSameParam = IsSameLinkParam();

            // Without force, an unchanged link is not reapplied. Refresh passes true, so the same
            // settings are sent again.
            if (!isForce)
            {
                if (isSameParam)
                {
                    return;
                }
            }
            bool dataOutTypeEnableValue = cbUseValrolor.IsChecked.Value;
            string ipAddress = ipControl.Text;
            int port = ObdeVio.ExtFun.ToInt(portText);
            m_IHardWareCtrl.SetOutDataSource(m_OutDataType,dataOutTypeEnableValue, ipAddress, port);
        }

        private void SetOutPutSignal()
        {
            if (m_WpfSignals == null || m_WpfSignals.Count == 0)
            {
                return;
            }

            List<Signal> checkedSignals = m_WpfSignals.Where(s => s.IsChecked).Select(s=>s.m_Signal ).ToList();
            // If nothing is checked, ChangeOutputSignal is not called and the previous output
            // signals stay in place.
            if (checkedSignals == null || checkedSignals.Count == 0)
            {
                return;
            }
            m_IHardWareCtrl.ChangeOutputSignal(checkedSignals);
        }

        private void ModifyParam(bool isForce)
        {
            // Sampling stops before any output setting is changed.
            m_IMainController.StopSample(false);
            CreateLink(isForce);

            bool isOutPutData = cbOutPutData.IsChecked.Value;
            m_IHardWareCtrl.ChangeDataOutTransStatus(isOutPutData);

            SetOutPutSignal();
        }

        public override bool IsRefreshButtonEnable()
        {
            bool isEnable ;
            string ipAddress;
            int port;
            m_IHardWareCtrl.GetOutDataSource(m_OutDataType,
                 out isEnable, out ipAddress, out port);
            bool useValrolor = cbUseValrolor.IsChecked.Value;
            // The button is enabled when the enable state differs from the stored one. It stays
            // disabled when both are off. When enabled but not connected, it is enabled. Otherwise
            // it is enabled only if the IP or port differs.
            if (useValrolor != isEnable)
            {
                return true;
            }
            if (!isEnable)
            {//两个都不启用 则什么都不做
                return false;
            }
            bool isConnect = m_IHardWareCtrl.IsConnectOutDataSource(m_OutDataType);//上诉oututputtype 没有连接的
            if (!isConnect)
            {
                return true;
            }
            return !IsSameLinkParam();
        }

        public override void Refresh()
        {
            ModifyParam(true);
            // The link status text is read again after the forced reapply.
            InitLinkInfo();
        }

        public override void Sure()
        {
            ModifyParam(false);
        }

        public override void Dispose()
        {
            RemoveEvent();
            // Per-item handlers are detached before the list is cleared, so no item keeps a
            // reference to this page's handler.
            foreach (WpfSignal wpfSignal in m_WpfSignals)
            {
                wpfSignal.PropertyChanged -= new PropertyChangedEventHandler(wpfSignal_PropertyChanged);
            }
            m_WpfSignals.Clear();
        }
    }
}
