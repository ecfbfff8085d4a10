/*
 * A WinForms control for a nonlinear strain demarcation: the user picks sample frequency, bridge
 * type, excitation, filters, scope, lead resistance and strain gauge resistance, and the control
 * loads, applies and saves these values. Initialize fills the lists from the first usable
 * channel's hardware settings, then overlays the values from the saved template. Download writes
 * each choice into the channel's parameter list, sets up the hardware, forces scope sampling, and
 * stores the choices in m_nonlinearParameter and the template. Changing the bridge type, or
 * confirming a lead resistance, applies the change to the hardware at once and rebinds the scope
 * list. Choosing a scope raises SelectedScopeChanged.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
namespace DORVAREN.Demarcate.StrainNonlinear
{
    class StrainNonlinearParameterControl : ADemarcateParameterControl
    {

        #region Field
        private const int BRIDGE_QUARTER = 0;
        private const int BRIDGE_HALF = 1;
        private const int BRIDGE_FULL = 2;

        /// <summary>
        /// Values from the last saved template or the last Download; null until one of them runs.
        /// Initialize, Download and OnSelectedBridgeLeadChanged read it, and Parameter exposes it.
        /// </summary>
        private StrainNonlinearParameter m_nonlinearParameter;
        #endregion Field


        #region Constructor

        public StrainNonlinearParameterControl()
        {
            
            InitializeComponent();

        }

        #endregion Constructor

        #region method


        public override void Initialize()
        {
            // When DisplayMode is false the whole control, and every child input in it, is greyed
            // out.
            this.Enabled = DisplayMode;
            int collectMode;
            List<Channel.HardChannel> channels;
            Dictionary<string, DemarcateBridgeType> bridgetype;

            // Detach the bridge-type and scope handlers while lists are cleared and refilled, so
            // that filling them does not push settings to the hardware; each -= removes one
            // subscription, and the += near the end restores it.
            cbBridgeType.SelectedIndexChanged -= new EventHandler(this.OnComboxMeasureType_SelectedIndexChanged);
            cbScope.SelectedIndexChanged -= new EventHandler(OnComboxMeasureType_SelectedIndexChanged);
            // 从模板中读取，以便获取上次配置参数
            ReadParameterFromTemplate();

            // 采集方式显示
            collectMode = DemarcateEnv.Instance.HardWare.GetSampleMode();
            if (collectMode == 2)
            {
                cbSampleMode.SelectedIndex = 1;
            }
            // Maps the hardware mode 1, 2 or 3 to list index 0, 1 or 2; any other mode shows index
            // 1. Download maps the index back the same way.
            switch (collectMode)
            {
                case 1:
                    cbSampleMode.SelectedIndex = 0;
                    break;
                case 2:
                    cbSampleMode.SelectedIndex = 1;
                    break;
                case 3:
                    cbSampleMode.SelectedIndex = 2;
                    break;
                default:
                    cbSampleMode.SelectedIndex = 1;
                    break;
            }
            // 暂时不考虑采集方式的设置
            cbSampleMode.Enabled = false;
            // 采样频率
            float[] arrSampleFreq = DemarcateEnv.Instance.HardWare.GetSampleFreqList(collectMode);
            // The raw float array is kept in Tag so Download can turn the selected index back into
            // the exact frequency instead of parsing the display text.
            cbSampleFreq.Tag = arrSampleFreq;
            int nIndex = -1;
            cbSampleFreq.Items.Clear();
            for (int nIdx = 0; nIdx < arrSampleFreq.Length; nIdx++)
            {
                float fFreq = arrSampleFreq[nIdx];
                // Display text scales by unit: 500 shows as "500", 2560 as "2.56K", 2500000 as
                // "2.5M".
                if (fFreq < 1000)
                {
                    cbSampleFreq.Items.Add(fFreq.ToString());
                }
                else if (fFreq < 1000 * 1000)
                {
                    cbSampleFreq.Items.Add(string.Format("{0}K", fFreq / 1000.0f));
                }
                else
                {
                    cbSampleFreq.Items.Add(string.Format("{0}M", fFreq / 1000000.0f));
                }

                // Preselects the frequency the hardware currently uses, by exact float equality;
                // with no match nIndex stays -1.
                if (fFreq == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                {
                    nIndex = nIdx;
                }
            }
            // 上一次有设置过采样频率，则取
            if (m_nonlinearParameter != null && m_nonlinearParameter.SampleFrequency > 0)
            {
                // A frequency saved in the template wins over the hardware's current one, but only
                // if it is still in this mode's list.
                for (int nIdx = 0; nIdx < arrSampleFreq.Length; nIdx++)
                {
                    if (m_nonlinearParameter.SampleFrequency == arrSampleFreq[nIdx])
                    {
                        nIndex = nIdx;
                        break;
                    }
                    
                }

            }

            // An index of -1 leaves the list with no selection, and Download then leaves the
            // frequency as it is.
            cbSampleFreq.SelectedIndex = nIndex;

            // 测试方式
            cbMeasureType.Items.Clear();
            // Only one measure type is offered, so the list always shows index 0.
            cbMeasureType.Items.Add(MultiLanguage.GetText(35543));
            cbMeasureType.SelectedIndex = 0;

            // 桥路类型
            channels = DemarcateEnv.Instance.UsefullChannels(_mDemarcateItem.MeasureType);
            // With no usable channel the method stops here: the bridge-related lists stay unfilled
            // and the two handlers stay detached.
            if (channels.Count < 1)
            {
                return;
            }
            // Bridge types are read from the first usable channel only; the other channels are
            // assumed to match it.
            bridgetype = DemarcateEnv.Instance.ReadBridgeTypes(channels[0]);
            cbBridgeType.Items.Clear();
            foreach (string name in bridgetype.Keys)
            {
                cbBridgeType.Items.Add(name);
            }
            // The dictionary maps each display name to a DemarcateBridgeType; Download and
            // OnSelectedBridgeLeadChanged use it to get the InnerName written to hardware.
            cbBridgeType.Tag = bridgetype;
            {
                if (m_nonlinearParameter != null && !string.IsNullOrEmpty(m_nonlinearParameter.BridgeType))
                {
                    // The index is incremented before each compare, so with keys A, B, C a saved
                    // "B" gives 1, and a name not found ends at 2, the last item.
                    int nBridgeTypeIndex = -1;
                    foreach (string name in bridgetype.Keys)
                    {
                        nBridgeTypeIndex++;
                        if (name.Equals(m_nonlinearParameter.BridgeType))
                        {
                            break;
                        }
                    }
                    cbBridgeType.SelectedIndex = nBridgeTypeIndex;
                }
                else if (cbBridgeType.Items.Count > 0)
                {
                    // 选中最后一项
                    cbBridgeType.SelectedIndex = cbBridgeType.Items.Count - 1;
                }

                // Saved text is applied after each binding so that it selects among the freshly
                // bound items.
                BindCombobox(cbUpperFreqs, channels[0], DORVARENHardwareParameter.ANALOG_HIGH_PASS_FILTER);
                if (m_nonlinearParameter != null && !string.IsNullOrEmpty(m_nonlinearParameter.UpperFrequence))
                {
                    cbUpperFreqs.Text = m_nonlinearParameter.UpperFrequence;
                }
                // 低通滤波
                BindCombobox(cbAntiFilter, channels[0], DORVARENHardwareParameter.ANALOG_LOW_PASS_FILTER);
                if (m_nonlinearParameter != null && !string.IsNullOrEmpty(m_nonlinearParameter.AntiFilter))
                {
                    cbAntiFilter.Text = m_nonlinearParameter.AntiFilter;
                }
                // 桥路激励
                BindCombobox(cbBridgeVoltage, channels[0], DORVARENHardwareParameter.BRIDGE_EXCITATION_VOLTAGE);
                if (m_nonlinearParameter != null && !string.IsNullOrEmpty(m_nonlinearParameter.BridgeVoltage))
                {
                    cbBridgeVoltage.Text = m_nonlinearParameter.BridgeVoltage;
                }

                // 量程
                BindCombobox(cbScope, channels[0], DORVARENHardwareParameter.SCOPE);

                // 若为全桥,量程需*4
                string bridgeType = DemarcateEnv.Instance.HardWare.GetParamValue(channels[0], DORVARENHardwareParameter.BRIDGE_MODE);
                // For a full bridge each scope item is shown times four, e.g. "5000" becomes
                // "20000"; each item must be an integer string or Convert.ToInt32 throws.
                if (bridgeType == DemarcateEnv.BridgeFull)
                {
                    for (int i = 0; i < cbScope.Items.Count; i++)
                    {
                        cbScope.Items[i] = string.Format("{0}", Convert.ToInt32(cbScope.Items[i]) * 4);
                    }
                }
                // The saved Scope is the displayed value, already times four for a full bridge, so
                // it matches the converted list.
                if (m_nonlinearParameter != null && !string.IsNullOrEmpty(m_nonlinearParameter.Scope))
                {
                    cbScope.Text = m_nonlinearParameter.Scope;
                }

                // 引线电阻
                if (m_nonlinearParameter != null && !string.IsNullOrEmpty(m_nonlinearParameter.Lead))
                {
                    txtLead.Text = m_nonlinearParameter.Lead;
                }
                else
                {
                    // Without a saved value the text box takes the channel's current hardware
                    // value.
                    BindTextBox(txtLead, channels[0], DORVARENHardwareParameter.BRIDGE_LEAD_RESISTANCE);
                }

                // 应变片阻值
                if (m_nonlinearParameter != null && !string.IsNullOrEmpty(m_nonlinearParameter.StrainGuage))
                {
                    txtStrainGuageVal.Text = m_nonlinearParameter.StrainGuage;
                }
                else
                {
                    BindTextBox(txtStrainGuageVal, channels[0], DORVARENHardwareParameter.STRAIN_RESISTANCE);
                }

                #region EventRegister

                cbBridgeType.SelectedIndexChanged += new EventHandler(this.OnComboxMeasureType_SelectedIndexChanged);
                cbScope.SelectedIndexChanged += new EventHandler(OnComboxMeasureType_SelectedIndexChanged);
                // Scope was set while the handler was detached, so the event is raised once here
                // to report the initial scope.
                if (cbScope.SelectedIndex >= 0)
                {
                    OnSelectedScopeChanged(this, EventArgs.Empty);
                }

                #endregion EventRegister
            }
        }

        public override void Download()
        {
            int nInst, nChn;
            // Instrument and channel locate both the parameter list to edit and the template slot
            // to save into.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nInst, out nChn);

            List<Channel.ShowParamInfo> listValue = DemarcateEnv.Instance.GetShowParamList(nInst, nChn, 2);
            // Sampling is stopped before any setting changes, and ForceScopeSample restarts it
            // after SetupHardWare.
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            // 采样频率
            float[] arrFloat = cbSampleFreq.Tag as float[];
            float fValue;
            // Nothing is changed if the frequency list is empty or nothing is selected.
            if (arrFloat.Length > 0 && cbSampleFreq.SelectedIndex >= 0)
            {
                fValue = arrFloat[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(fValue);
            }

            //桥路类型，前面改变了硬件的配置，后面生成新的主窗口不可再采集

            bool enforceIEPE = false;
            // Tag holds a dictionary only after Initialize found a usable channel; otherwise the
            // fixed quarter, half and full display strings are mapped directly.
            if (cbBridgeType.Tag is Dictionary<string, DemarcateBridgeType>)
            {
                Dictionary<string, DemarcateBridgeType> types = cbBridgeType.Tag as Dictionary<string, DemarcateBridgeType>;
                string selected = cbBridgeType.SelectedItem as string;
                if (types.ContainsKey(selected))
                {
                    ModifyParameter(types[selected].InnerName, DORVARENHardwareParameter.BRIDGE_MODE, listValue);
                    // Three bridge types set enforceIEPE, which shows an information message only
                    // after everything is downloaded and saved.
                    if (selected == MultiLanguage.GetText(35310) || selected == MultiLanguage.GetText(35360) || selected == MultiLanguage.GetText(35361))
                    {
                        enforceIEPE = true;
                    }
                }
            }
            else
            {
                if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
                {
                    ModifyParameter(DemarcateEnv.BridgeQuarter, DORVARENHardwareParameter.BRIDGE_MODE, listValue);
                    // 若是IEPE，提示用户
                    enforceIEPE = true;
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
                {
                    ModifyParameter(DemarcateEnv.BridgeHalf, DORVARENHardwareParameter.BRIDGE_MODE, listValue);
                }
                else
                {
                    ModifyParameter(DemarcateEnv.BridgeFull, DORVARENHardwareParameter.BRIDGE_MODE, listValue);
                }
            }
            // 桥路激励
            ModifyParameter(cbBridgeVoltage.Text, DORVARENHardwareParameter.BRIDGE_EXCITATION_VOLTAGE, listValue);
            // 高通
            ModifyParameter(cbUpperFreqs, DORVARENHardwareParameter.ANALOG_HIGH_PASS_FILTER, listValue);
            // 低通
            ModifyParameter(cbAntiFilter, DORVARENHardwareParameter.ANALOG_LOW_PASS_FILTER, listValue);

            string scope = cbScope.Text;
            // 全桥时量程 / 4 后下载
            if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeFull)
            {
                // Undoes the times-four display for a full bridge with integer division: "20000"
                // gives 5000, "20002" also gives 5000.
                int iTemp = Convert.ToInt32(cbScope.Text) / 4;
                scope = iTemp.ToString();
            }
            ModifyParameter(scope, DORVARENHardwareParameter.SCOPE, listValue);
            // 引线电阻:不会影响自平衡的量程
            ModifyParameter(txtLead, DORVARENHardwareParameter.BRIDGE_LEAD_RESISTANCE, listValue);
            // 应变片阻值
            ModifyParameter(txtStrainGuageVal, DORVARENHardwareParameter.STRAIN_RESISTANCE, listValue);

            // SetupHardWare comes after every ModifyParameter call so the hardware receives all
            // the edited values in one step.
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            OnParameterDownloaded(this, EventArgs.Empty);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();


            if (m_nonlinearParameter == null)
            {
                m_nonlinearParameter = new StrainNonlinearParameter();
            }
            // The frequency is read back from the hardware after the change, not taken from the
            // list.
            m_nonlinearParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // Inverse of the mode mapping in Initialize; any other index leaves SampleMode
            // unchanged.
            switch (cbSampleMode.SelectedIndex)
            {
                case 0:
                    m_nonlinearParameter.SampleMode = 1;
                    break;
                case 1:
                    m_nonlinearParameter.SampleMode = 2;
                    break;
                case 2:
                    m_nonlinearParameter.SampleMode = 3;
                    break;
            }
            m_nonlinearParameter.MeasureType = 2;
            m_nonlinearParameter.BridgeType = cbBridgeType.SelectedItem as string;
            m_nonlinearParameter.BridgeVoltage = cbBridgeVoltage.Text;
            m_nonlinearParameter.UpperFrequence = cbUpperFreqs.Text;
            m_nonlinearParameter.AntiFilter = cbAntiFilter.Text;
            // Scope is saved as displayed, not divided by four, so Initialize can restore it
            // against the converted list.
            m_nonlinearParameter.Scope = cbScope.Text;
            m_nonlinearParameter.Lead = txtLead.Text;
            m_nonlinearParameter.StrainGuage = txtStrainGuageVal.Text;

            #region savetemplate

            {
                // 保存到templatehelper,以便下一次初始化时使用
                // 依次保存模板到templatehelper里，
                DecmarcateParameterHelper.ReadParameter(nInst, DecmarcateItemName);
                // The template keeps the whole parameter object, which ReadParameterFromTemplate
                // turns back into m_nonlinearParameter on the next Initialize.
                DecmarcateParameterHelper.SaveParameter(nInst, DecmarcateItemName, m_nonlinearParameter);
            }
            #endregion savetemplate

            if (enforceIEPE)
            {
                // Shown with the WPF MessageBox, after the hardware has been set up and the
                // template saved.
                System.Windows.MessageBox.Show(MultiLanguage.GetText(35769), MultiLanguage.GetText(35333), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        private void ReadParameterFromTemplate()
        {
            int inst, ch;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out inst, out ch);

            // Uses the instrument from SysMainController; when no node is found
            // m_nonlinearParameter keeps its earlier value, which may be null, and Initialize then
            // falls back to hardware values.
            XmlNode node = DecmarcateParameterHelper.ReadParameter(inst, DecmarcateItemName);
            if (node != null)
            {
                m_nonlinearParameter = new StrainNonlinearParameter();
                m_nonlinearParameter.FromXmlNode(node);
            }
        }


        public override ADemarcateDeviceParameter Parameter
        {
            get
            {
                // Returns null until a template was loaded or Download has run.
                return m_nonlinearParameter;
            }
        }


        #endregion method

        #region property
        public int? SelectedScope
        {
            get
            {
                // Returns null while no scope is selected; otherwise it parses the displayed text,
                // which for a full bridge is four times the hardware value.
                if (cbScope.SelectedIndex < 0)
                {
                    return null;
                }
                else
                {
                    return Convert.ToInt32(cbScope.Text);
                }
            }
        }
        #endregion property

        #region event

        /// <summary>
        /// 当选中应变桥路状态或者应变导线改变时，重新设置采样参数 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedBridgeLeadChanged(object sender, EventArgs e)
        {
            // The tip stays on screen while the hardware is reconfigured and is hidden on both
            // exit paths below.
            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35541), false);
            int inst, ch;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out inst, out ch);

            // 各界面通道内部参数列表
            List<Channel.ShowParamInfo> shows =
                DemarcateEnv.Instance.GetShowParamList(inst, ch, 2);

            // 停止采集
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            // Only the bridge type or the lead resistance can trigger this; for any other sender
            // no parameter is edited but the hardware is set up and the scope list rebound.
            if (sender.Equals(cbBridgeType))
            {
                Dictionary<string, DemarcateBridgeType> types = cbBridgeType.Tag as Dictionary<string, DemarcateBridgeType>;
                string selected = cbBridgeType.SelectedItem as string;
                if (types != null && selected != null && types.ContainsKey(selected))
                {
                    ModifyParameter(types[selected].InnerName, DORVARENHardwareParameter.BRIDGE_MODE, shows);
                }
                else if (cbBridgeType.SelectedItem.ToString().Contains(DemarcateEnv.StringBridgeQuarter))
                {
                    ModifyParameter(DemarcateEnv.BridgeQuarter, DORVARENHardwareParameter.BRIDGE_MODE, shows);
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
                {
                    ModifyParameter(DemarcateEnv.BridgeHalf, DORVARENHardwareParameter.BRIDGE_MODE, shows);
                }
                else
                {
                    ModifyParameter(DemarcateEnv.BridgeFull, DORVARENHardwareParameter.BRIDGE_MODE, shows);
                }
            }
            else if (sender.Equals(txtLead))
            {
                List<Channel.HardChannel> listChannels = DemarcateEnv.Instance.UsefullChannels();
                // No channel, or a lead value equal to the hardware's, means nothing to apply;
                // sampling was stopped above, so it is restarted before returning.
                if (listChannels.Count < 1
                    || DemarcateEnv.Instance.GetParamValue(listChannels[0], DORVARENHardwareParameter.BRIDGE_LEAD_RESISTANCE) == txtLead.Text)
                {
                    DemarcateEnv.Instance.SysMainController.ForceScopeSample();
                    DemarcateEnv.Instance.SysMainController.HideTip();
                    return;
                }

                ModifyParameter(txtLead, DORVARENHardwareParameter.BRIDGE_LEAD_RESISTANCE, shows);
            }
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            // 改变范围
            List<Channel.HardChannel> channels = DemarcateEnv.Instance.UsefullChannels(2);
            // Scope ranges depend on the bridge mode just set, so the list is rebound from the
            // hardware after SetupHardWare.
            BindCombobox(cbScope, channels[0], DORVARENHardwareParameter.SCOPE);
            // 量程需*4
            if (cbBridgeType.Text == MultiLanguage.GetText(35359) || cbBridgeType.Text == MultiLanguage.GetText(35308))
            {
                for (int i = 0; i < cbScope.Items.Count; i++)
                {
                    cbScope.Items[i] = Convert.ToInt32((string)cbScope.Items[i]) * 4;
                }
            }

            // The saved scope is reselected if it exists in the new list.
            if (m_nonlinearParameter != null && !string.IsNullOrEmpty(m_nonlinearParameter.Scope))
            {
                cbScope.Text = m_nonlinearParameter.Scope;
            }


            // 恢复采集
            DemarcateEnv.Instance.SysMainController.HideTip();
        }

        /// <summary>
        /// Occurs when the selected scope changed.
        /// </summary>
        public event EventHandler<SelectedScopeChangedEventArgs> SelectedScopeChanged;

        /// <summary>
        /// Raise the SelectedScopeChanged event to registers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedScopeChanged(object sender, EventArgs e)
        {
            // Does nothing without subscribers or without a selected scope.
            if (SelectedScopeChanged == null)
            {
                return;
            }
            if (cbScope.SelectedIndex < 0)
            {
                return;
            }
            // The event carries the displayed scope as an integer, times four for a full bridge.
            int scope = Convert.ToInt32(cbScope.Text);
            SelectedScopeChangedEventArgs eventArgs = new SelectedScopeChangedEventArgs();
            eventArgs.Scope = scope;
            SelectedScopeChanged(this, eventArgs);
        }

        private void OnComboxMeasureType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shared by every combo box: any change marks the parameters as changed, while only
            // bridge type applies to hardware at once and only scope raises SelectedScopeChanged.
            OnParameterChanged(this, e);
            if (sender.Equals(cbBridgeType))
            {
                OnSelectedBridgeLeadChanged(sender, EventArgs.Empty);
            }

            if (sender.Equals(cbScope))
            {
                OnSelectedScopeChanged(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// 文本改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLead_TextChanged(object sender, EventArgs e)
        {
            // Typing only marks the parameters changed; the lead value reaches the hardware on
            // Enter or when focus leaves the box.
            OnParameterChanged(this, e);
        }

        /// <summary>
        /// 引线电阻，回车判断
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyDownLead(object sender, KeyEventArgs e)
        {
            // Enter and a later Leave can both apply the value; the second call returns early once
            // the hardware already holds that text.
            if (sender.Equals(txtLead) && e.KeyData == Keys.Return)
            {
                OnSelectedBridgeLeadChanged(sender, e);
            }
        }

        /// <summary>
        /// 失去焦点后事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLeaveLead(object sender, EventArgs e)
        {
            if (sender.Equals(txtLead))
            {
                OnSelectedBridgeLeadChanged(sender, e);
            }
        }
        #endregion event

        #region CompenentInit

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-created controls; cbSampleFreq.Tag and cbBridgeType.Tag also carry data used by
        /// Download.
        /// </summary>
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbSampleMode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbSampleFreq;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbMeasureType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbBridgeVoltage;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbBridgeType;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Items hold scope values as text; for a full bridge they are shown times four, and
        /// Download divides by four.
        /// </summary>
        private System.Windows.Forms.ComboBox cbScope;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label14;
        /// <summary>
        /// Has TextChanged, KeyDown and Leave handlers; txtStrainGuageVal has none and is only read
        /// by Download.
        /// </summary>
        private System.Windows.Forms.TextBox txtLead;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbAntiFilter;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbUpperFreqs;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtStrainGuageVal;
        private System.Windows.Forms.Label label8;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only when managed resources are being released.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label11 = new System.Windows.Forms.Label();
            this.cbSampleMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbSampleFreq = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbMeasureType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbBridgeVoltage = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbBridgeType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbScope = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.txtLead = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbAntiFilter = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbUpperFreqs = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.txtStrainGuageVal = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(170, 6);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 2;
            this.label11.Text = "Hz";
            // 
            // cbSampleMode
            // 
            this.cbSampleMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleMode.FormattingEnabled = true;
            this.cbSampleMode.Items.AddRange(new object[] {
            MultiLanguage.GetText(35315),
            MultiLanguage.GetText(35316),
            MultiLanguage.GetText(35317)});
            this.cbSampleMode.Location = new System.Drawing.Point(310, 3);
            this.cbSampleMode.Name = "cbSampleMode";
            this.cbSampleMode.Size = new System.Drawing.Size(91, 20);
            this.cbSampleMode.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(200, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = MultiLanguage.GetText(35460);//采集方式
            // 
            // cbSampleFreq
            // 
            this.cbSampleFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleFreq.FormattingEnabled = true;
            this.cbSampleFreq.Location = new System.Drawing.Point(110, 3);
            this.cbSampleFreq.Name = "cbSampleFreq";
            this.cbSampleFreq.Size = new System.Drawing.Size(60, 20);
            this.cbSampleFreq.TabIndex = 1;
            this.cbSampleFreq.SelectedIndexChanged += new System.EventHandler(this.OnComboxMeasureType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = MultiLanguage.GetText(35459);
            // 
            // cbMeasureType
            // 
            this.cbMeasureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMeasureType.FormattingEnabled = true;
            this.cbMeasureType.Location = new System.Drawing.Point(510, 3);
            this.cbMeasureType.Name = "cbMeasureType";
            this.cbMeasureType.Size = new System.Drawing.Size(100, 20);
            this.cbMeasureType.TabIndex = 6;
            this.cbMeasureType.SelectedIndexChanged += new System.EventHandler(this.OnComboxMeasureType_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(400, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = MultiLanguage.GetText(35472);
            // 
            // cbBridgeVoltage
            // 
            this.cbBridgeVoltage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBridgeVoltage.FormattingEnabled = true;
            this.cbBridgeVoltage.Location = new System.Drawing.Point(905, 3);
            this.cbBridgeVoltage.Name = "cbBridgeVoltage";
            this.cbBridgeVoltage.Size = new System.Drawing.Size(55, 20);
            this.cbBridgeVoltage.TabIndex = 10;
            this.cbBridgeVoltage.SelectedIndexChanged += new System.EventHandler(this.OnComboxMeasureType_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(800, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = MultiLanguage.GetText(35546);
            // 
            // cbBridgeType
            // 
            this.cbBridgeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBridgeType.FormattingEnabled = true;
            this.cbBridgeType.Items.AddRange(new object[] {
            MultiLanguage.GetText(35310),
            MultiLanguage.GetText(35309),
            MultiLanguage.GetText(35308)});
            this.cbBridgeType.Location = new System.Drawing.Point(705, 3);
            this.cbBridgeType.Name = "cbBridgeType";
            this.cbBridgeType.Size = new System.Drawing.Size(90, 20);
            this.cbBridgeType.TabIndex = 8;
            this.cbBridgeType.SelectedIndexChanged += new System.EventHandler(this.OnComboxMeasureType_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(615, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = MultiLanguage.GetText(35339);
            // 
            // cbScope
            // 
            this.cbScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbScope.FormattingEnabled = true;
            this.cbScope.Location = new System.Drawing.Point(80, 29);
            this.cbScope.Name = "cbScope";
            this.cbScope.Size = new System.Drawing.Size(91, 20);
            this.cbScope.TabIndex = 12;
            this.cbScope.SelectedIndexChanged += new System.EventHandler(this.OnComboxMeasureType_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 32);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = MultiLanguage.GetText(35465);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(385, 32);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(17, 12);
            this.label14.TabIndex = 15;
            this.label14.Text = "Ω";
            // 
            // txtLead
            // 
            this.txtLead.Location = new System.Drawing.Point(310, 29);
            this.txtLead.Name = "txtLead";
            this.txtLead.Size = new System.Drawing.Size(70, 21);
            this.txtLead.TabIndex = 14;
            this.txtLead.TextChanged += new System.EventHandler(this.OnLead_TextChanged);
            this.txtLead.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownLead);
            this.txtLead.Leave += new System.EventHandler(this.OnLeaveLead);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(200, 32);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 12);
            this.label7.TabIndex = 13;
            this.label7.Text = MultiLanguage.GetText(35544);
            // 
            // cbAntiFilter
            // 
            this.cbAntiFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntiFilter.FormattingEnabled = true;
            this.cbAntiFilter.Location = new System.Drawing.Point(905, 29);
            this.cbAntiFilter.Name = "cbAntiFilter";
            this.cbAntiFilter.Size = new System.Drawing.Size(91, 20);
            this.cbAntiFilter.TabIndex = 22;
            this.cbAntiFilter.SelectedIndexChanged += new System.EventHandler(this.OnComboxMeasureType_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(800, 35);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 21;
            this.label9.Text = MultiLanguage.GetText(35463);
            // 
            // cbUpperFreqs
            // 
            this.cbUpperFreqs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUpperFreqs.FormattingEnabled = true;
            this.cbUpperFreqs.Location = new System.Drawing.Point(735, 32);
            this.cbUpperFreqs.Name = "cbUpperFreqs";
            this.cbUpperFreqs.Size = new System.Drawing.Size(65, 20);
            this.cbUpperFreqs.TabIndex = 20;
            this.cbUpperFreqs.SelectedIndexChanged += new System.EventHandler(this.OnComboxMeasureType_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(615, 35);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(85, 12);
            this.label10.TabIndex = 19;
            this.label10.Text = MultiLanguage.GetText(35466);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(579, 32);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(17, 12);
            this.label12.TabIndex = 18;
            this.label12.Text = "Ω";
            // 
            // txtStrainGuageVal
            // 
            this.txtStrainGuageVal.Location = new System.Drawing.Point(510, 29);
            this.txtStrainGuageVal.Name = "txtStrainGuageVal";
            this.txtStrainGuageVal.Size = new System.Drawing.Size(70, 21);
            this.txtStrainGuageVal.TabIndex = 17;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(400, 32);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(77, 12);
            this.label8.TabIndex = 16;
            this.label8.Text = MultiLanguage.GetText(35545);
            // 
            // StrainNonlinearParameterControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.label12);
            this.Controls.Add(this.txtStrainGuageVal);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cbAntiFilter);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbUpperFreqs);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.txtLead);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cbScope);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cbBridgeVoltage);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbBridgeType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbMeasureType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.cbSampleMode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbSampleFreq);
            this.Controls.Add(this.label1);
            this.Name = "StrainNonlinearParameterControl";
            this.Size = new System.Drawing.Size(900, 57);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion CompenentInit
    }

    /// <summary>
    /// ScopeChangeEventArgs  
    /// </summary>
    class SelectedScopeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// OnSelectedScopeChanged always sets this; the default of 1000 applies only when it is
        /// never set.
        /// </summary>
        public int Scope
        {
            get { return m_scope; }
            set { m_scope = value; }
        }
        private int m_scope = 1000;
    }
}
