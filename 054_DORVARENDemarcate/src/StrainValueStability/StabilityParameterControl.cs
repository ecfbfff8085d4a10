/*
 * Shows the strain stability test settings, loads them into the hardware and saves them.
 * Initialize fills the combo boxes and text boxes from the first usable channel and overrides them
 * with any values saved in the template. Download stops sampling, writes every control's value
 * into the hardware, starts sampling again and saves the values into m_StrainValueParameter. A
 * bridge type change, or confirming the lead resistance with Enter or by leaving the box, writes
 * to the hardware at once through OnSelectedBridgeLeadChanged. A change of cbContinuous raises
 * SelectedContinuousChanged with 2 or 4.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Channel;

namespace DORVAREN.Demarcate.StrainValueStability
{
    /// <summary>
    /// 静应变稳定性测试参数控件
    /// </summary>
    internal partial class StabilityParameterControl : ADemarcateParameterControl
    {
        private const int BRIDGE_ITEM_QUARTER  = 0;
        private const int BRIDGE_ITEM_HALF     = 1;
        private const int BRIDGE_ITEM_FULL     = 2;

        /// <summary>
        /// Null until ReadParameterFromTemplate finds a saved node or Download creates one, so
        /// every use in Initialize checks it for null first; Parameter exposes it.
        /// </summary>
        private StabilityParameter m_StrainValueParameter;

        public StabilityParameterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes straight through to the base; Initialize uses the value to enable or disable the
        /// whole control.
        /// </summary>
        public override bool DisplayMode
        {
            get
            {
                return base.DisplayMode;
            }
            set
            {
                base.DisplayMode = value;                
            }
        }
        /// <summary>
        /// Order matters: parameters are changed while sampling is stopped, applied with
        /// SetupHardWare, and only then is sampling restarted. The values are saved after the
        /// hardware has been updated, so the saved sample frequency is the one the hardware reports
        /// back.
        /// </summary>
        public override void Download()
        {
            int decInstrumentNo = 0;
            int channelNo = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out decInstrumentNo, out channelNo);
            List<ShowParamInfo> showList = DemarcateEnv.Instance.GetShowParamList(decInstrumentNo, channelNo, 2);
            //----------------------------采样频率---------------------
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            // Tag holds the raw frequencies in the same order as the items, so SelectedIndex
            // indexes it directly; for example fs0 {500, 2000} with "2K" selected (index 1) gives
            // 2000.
            float[] fs0 = (float[])cbSampleFreq.Tag;
            if (fs0.Length > 0 && cbSampleFreq.SelectedIndex >= 0)
            {
                float fNewSampleFreq = fs0[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(fNewSampleFreq);
            }

            //桥路
            if (this.cbBridgeType.Tag is Dictionary<string, DemarcateBridgeType>)
            {
                // Maps each displayed bridge text to a DemarcateBridgeType whose InnerName is the
                // value written to parameter 28 (bridge); when Tag is not such a dictionary, the
                // displayed text is compared with the known quarter and half strings instead.
                Dictionary<string, DemarcateBridgeType> dict = (Dictionary<string, DemarcateBridgeType>)cbBridgeType.Tag;

                string sel = (string )cbBridgeType.SelectedItem;
                if (dict.ContainsKey(sel))
                {
                    ModifyParameter(dict[sel].InnerName, 28, showList);
                }                
            }
            else if(cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
            {
                ModifyParameter(DemarcateEnv.BridgeQuarter, 28, showList);
            }
            else if(cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
            {
                ModifyParameter(DemarcateEnv.BridgeHalf, 28, showList);
            }
            else
            {
                // Any selection that matches neither the quarter nor the half string is written as
                // a full bridge.
                ModifyParameter(DemarcateEnv.BridgeFull, 28, showList);
            }
            //桥压
            ModifyParameter(cbBridgeVoltage.Text, 35, showList);
            //上限频率
            ModifyParameter(cbUpperFreqs, 10, showList);
            //抗混滤波
            ModifyParameter(cbAntiFilter, 14, showList);
            // 104 is the range parameter, the same id Initialize binds cbScope to.
            ModifyParameter(cbScope, 104, showList);
            //系数
            ModifyParameter(txtCoffie, 31, showList);
            ModifyParameter(txtLead, 30, showList);
            ModifyParameter(txtStrainGuageVal, 29, showList);

            // Applies the modified parameters to the selected channel; it must run before
            // ForceScopeSample so the restarted sampling uses the new settings.
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            //让参数间的关系起作用
            OnParameterDownloaded(this, EventArgs.Empty);
            //重新启动数据采集
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            //-------------------------------------------------------------------
            if (m_StrainValueParameter == null)
            {
                m_StrainValueParameter = new StabilityParameter();
            }
            // Read back from the hardware rather than from the combo box, so it is whatever
            // ChangeSampleFreq actually set.
            m_StrainValueParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // Maps combo index 0/1/2 to stored mode 1/2/3, the inverse of the mapping in
            // Initialize; with no selection (-1) the earlier SampleMode is kept.
            switch (cbSampleMode.SelectedIndex)
            {
                case 0:
                    m_StrainValueParameter.SampleMode = 1;
                    break;
                case 1:
                    m_StrainValueParameter.SampleMode = 2;
                    break;
                case 2:
                    m_StrainValueParameter.SampleMode = 3;
                    break;
            }
            // Fixed at 2, the same measure type passed to GetShowParamList and UsefullChannels.
            m_StrainValueParameter.MeasureType = 2;
            m_StrainValueParameter.BridgeType = cbBridgeType.SelectedItem as string;
            m_StrainValueParameter.BridgeVoltage = cbBridgeVoltage.Text;            
            m_StrainValueParameter.UpperFrequence= cbUpperFreqs.Text;
            m_StrainValueParameter.AntiFilter = cbAntiFilter.Text;
            m_StrainValueParameter.Scope = cbScope.Text;
            m_StrainValueParameter.Coffie = txtCoffie.Text;
            m_StrainValueParameter.Lead = txtLead.Text;
            m_StrainValueParameter.StrainGuage = txtStrainGuageVal.Text;
            // Index 0 ("2H") is stored as 2 and index 1 ("4H") as 4; Initialize maps 2 back to
            // index 0 and any other value to index 1.
            m_StrainValueParameter.Continuous = cbContinuous.SelectedIndex == 0 ? 2 : 4;
            DecmarcateParameterHelper.ReadParameter(decInstrumentNo, DecmarcateItemName);
            // Stored under the instrument number and item name; ReadParameterFromTemplate reads it
            // back on the next Initialize.
            DecmarcateParameterHelper.SaveParameter(decInstrumentNo, DecmarcateItemName, m_StrainValueParameter);
        }

        /// <summary>
        /// The two handlers are detached so that selecting items from code below does not write the
        /// bridge to the hardware or raise SelectedContinuousChanged; they are attached again at
        /// the end.
        /// </summary>
        public override void Initialize()
        {
            cbContinuous.SelectedIndexChanged -= this.OnComboxBridgeVoltage_SelectedIndexChanged;
            cbBridgeType.SelectedIndexChanged -= this.OnComboxBridgeVoltage_SelectedIndexChanged;
            this.Enabled = DisplayMode;
            // Must run first, because the rest of the method takes its saved values from
            // m_StrainValueParameter.
            ReadParameterFromTemplate();

            //采样方式
            int iSampleMode = DemarcateEnv.Instance.HardWare.GetSampleMode();
            if (iSampleMode == 2)
            {
                cbSampleMode.SelectedIndex = 1;
            }
            // Hardware mode 1 selects index 0 and mode 3 selects index 2; mode 2 or any other
            // value selects index 1. The box is then disabled, so the mode is shown but cannot be
            // chosen.
            switch (iSampleMode)
            {
                case 1:
                    cbSampleMode.SelectedIndex = 0;
                    break;

                case 3:
                    cbSampleMode.SelectedIndex = 2;
                    break;

                case 2:
                default:
                    cbSampleMode.SelectedIndex = 1;
                    break;
            }
            cbSampleMode.Enabled = false;

            //采样频率字符串
            float[] fs0 = DemarcateEnv.Instance.HardWare.GetSampleFreqList(iSampleMode);
            // Keeps the raw frequencies so Download can turn the selected index back into a value.
            cbSampleFreq.Tag = fs0;
            int iSelectFreq = -1;
            cbSampleFreq.Items.Clear();
            //将数值换算成文字
            for (int i = 0; i < fs0.Length; ++i)
            {
                float f0 = fs0[i];
                // Below 1000 the number is shown as is, below 1000000 it is divided by 1000 with
                // "K", otherwise divided by 1000000 with "M"; for example 2500 shows "2.5K" and
                // 1000000 shows "1M".
                if (f0 < 1000.0f)
                {
                    cbSampleFreq.Items.Add(f0.ToString());
                }
                else if (f0 < 1000000.0f)
                {
                    cbSampleFreq.Items.Add(string.Format("{0}K", f0 / 1000.0f));
                }
                else
                {
                    cbSampleFreq.Items.Add(string.Format("{0}M", f0 / 1000000.0f));
                }
                // The current hardware frequency is preselected, and a saved frequency in the
                // template overrides it below; if neither matches, the index stays -1 and nothing
                // is selected.
                if (f0 == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                {
                    iSelectFreq = i;
                }
            }
            if (m_StrainValueParameter != null && m_StrainValueParameter.SampleFrequency > 0)
            {
                for (int i = 0; i < fs0.Length; ++i)
                {
                    if (m_StrainValueParameter.SampleFrequency == fs0[i])
                    {
                        iSelectFreq = i;
                        break;
                    }
                }
            }
            cbSampleFreq.SelectedIndex = iSelectFreq;

            //测量类型
            cbMeasureType.Items.Clear();
            cbMeasureType.Items.Add(ObdeVio.MultiLanguage.GetText(35543));
            cbMeasureType.SelectedIndex = 0;

            // Everything below binds to the first usable channel of measure type 2; with none, the
            // method returns before filling the bridge, range and resistance fields.
            List<HardChannel> listChan = DemarcateEnv.Instance.UsefullChannels(2);
            if (listChan.Count < 1)
            {
                return;
            }

            // The dictionary keys fill cbBridgeType in enumeration order, and Tag keeps the
            // dictionary for Download and OnSelectedBridgeLeadChanged.
            Dictionary<string, DemarcateBridgeType> dict = DemarcateEnv.Instance.ReadBridgeTypes(listChan[0]);

            cbBridgeType.Items.Clear();
            foreach (string bridgeTypeStr in dict.Keys)
            {
                cbBridgeType.Items.Add(bridgeTypeStr);
            }
            cbBridgeType.Tag = dict;

            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.BridgeType))
            {
                // idx counts keys up to the saved one; with keys A, B, C and saved B it ends at 1.
                // If no key matches it ends at the last index, the same item the else branch
                // picks.
                int idx = -1;
                foreach (string str in dict.Keys)
                {
                    idx++;
                    if (str.Equals(m_StrainValueParameter.BridgeType))
                    {
                        break;
                    }
                }
                cbBridgeType.SelectedIndex = idx;                
            }
            else
            {
                if (cbBridgeType.Items.Count > 0)
                {
                    cbBridgeType.SelectedIndex = cbBridgeType.Items.Count - 1;
                }
            }
            // After each list is filled from the channel parameter, a saved text, if any, is
            // assigned to Text to select the item with that text.
            BindCombobox(cbUpperFreqs, listChan[0], 10);
            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.UpperFrequence))
            {
                cbUpperFreqs.Text = m_StrainValueParameter.UpperFrequence;
            }
            
            BindCombobox(cbAntiFilter, listChan[0], 14);
            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.AntiFilter))
            {
                cbAntiFilter.Text = m_StrainValueParameter.AntiFilter;
            }

            BindCombobox(cbBridgeVoltage, listChan[0], 35);
            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.BridgeVoltage))
            {
                cbBridgeVoltage.Text = m_StrainValueParameter.BridgeVoltage;
            }
            
            BindCombobox(cbScope, listChan[0], 104);    //量程

            // For a full bridge each range item is multiplied by 4, e.g. "500" becomes "2000".
            // The saved range text is matched after this, against the scaled list. Items must be
            // integer strings, or Convert.ToInt32 throws a FormatException.
            string bridgeType = DemarcateEnv.Instance.HardWare.GetParamValue(listChan[0], 28);
            if (bridgeType == DemarcateEnv.BridgeFull)//如果是全桥
            {
                for (int i = 0; i < cbScope.Items.Count; i++)
                {
                    cbScope.Items[i] = string.Format("{0}", Convert.ToInt32(cbScope.Items[i]) * 4);//应变计量程
                }

            }            

            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.Scope))
            {
                cbScope.Text = m_StrainValueParameter.Scope;
            }

            // For text boxes the saved value wins; the box is filled from the channel parameter
            // only when there is no template or the saved value is empty.
            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.Coffie))
            {
                txtCoffie.Text = m_StrainValueParameter.Coffie;
            }
            else
            {
                BindTextBox(txtCoffie, listChan[0], 31); //系数
            }

            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.Lead))
            {
                txtLead.Text = m_StrainValueParameter.Lead;
            }
            else
            {
                BindTextBox(txtLead, listChan[0], 30);  //引线电阻
            }

            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.StrainGuage))
            {
                txtStrainGuageVal.Text = m_StrainValueParameter.StrainGuage;
            }
            else
            {
                BindTextBox(txtStrainGuageVal, listChan[0], 29);  //应变计阻值
            }

            if (m_StrainValueParameter != null)
            {
                cbContinuous.SelectedIndex = (m_StrainValueParameter.Continuous == 2 ? 0 : 1);
            }
            else
            {
                cbContinuous.SelectedIndex = 0;
            }

            // Attached again only after all selections made from code are done.
            cbContinuous.SelectedIndexChanged += this.OnComboxBridgeVoltage_SelectedIndexChanged;
            cbBridgeType.SelectedIndexChanged += this.OnComboxBridgeVoltage_SelectedIndexChanged;
        }

        private void StrainValueParameter_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Leaves m_StrainValueParameter unchanged when no saved node exists, so it stays null or
        /// keeps the earlier value.
        /// </summary>
        private void ReadParameterFromTemplate()
        {
            int decInstrumentNo = 0;
            int channelNo = 0;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out decInstrumentNo, out channelNo);
            System.Xml.XmlNode node = DecmarcateParameterHelper.ReadParameter(decInstrumentNo, DecmarcateItemName);
            if (node != null)
            {
                m_StrainValueParameter = new StabilityParameter();
                m_StrainValueParameter.FromXmlNode(node);
            }
        }
        /// <summary>
        /// 引线电阻，桥路
        /// </summary>
        private void OnSelectedBridgeLeadChanged(object sender, EventArgs e)
        {
            // Writes one parameter at once: parameter 28 when the sender is cbBridgeType, or
            // parameter 30 when it is txtLead. It then applies it, restarts sampling and rebuilds
            // the range list, because the range items depend on the bridge.
            int decInstrumentNo = 0;
            int channelNo = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out decInstrumentNo, out channelNo);
            List<ShowParamInfo> showList = DemarcateEnv.Instance.GetShowParamList(decInstrumentNo, channelNo, 2);
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            //桥路
            if (sender.Equals(cbBridgeType) )
            {
                // Uses "as" so that a missing dictionary or selection falls through to the string
                // comparisons.
                Dictionary<string, DemarcateBridgeType> dict = cbBridgeType.Tag as Dictionary<string, DemarcateBridgeType>;
                string sel = cbBridgeType.SelectedItem as string;
                if (dict != null && sel != null && dict.ContainsKey(sel))
                {
                    ModifyParameter(dict[sel].InnerName, 28, showList);
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
                {
                    ModifyParameter(DemarcateEnv.BridgeQuarter, 28, showList);
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
                {
                    ModifyParameter(DemarcateEnv.BridgeHalf, 28, showList);
                }
                else
                {
                    ModifyParameter(DemarcateEnv.BridgeFull, 28, showList);
                }
            }
            else if (sender.Equals(txtLead))  //引线电阻异常，会自动默认为0.3，就会导致在valuebox_1 keydown里调用引起死循环,因此需检查，当前值与之前是否相等
            {
                // Returning here also leaves the range list untouched; sampling, already stopped
                // above, is restarted before leaving.
                List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
                if (channels.Count < 1 || DemarcateEnv.Instance.GetParamValue(channels[0], 30) == txtLead.Text)
                {
                    DemarcateEnv.Instance.SysMainController.ForceScopeSample();
                    return;
                }
                ModifyParameter(txtLead, 30, showList);
            }
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            List<HardChannel> listChan = DemarcateEnv.Instance.UsefullChannels(2);
            // The list is rebuilt from the hardware after the new setting is applied, then
            // multiplied by 4 when the bridge text matches either of the two localized strings,
            // for example 500 becomes 2000; the saved range text is then selected again.
            BindCombobox(cbScope, listChan[0], 104);//应变计量程

            //桥路类型量程变为单桥的4倍
            if (cbBridgeType.Text == ObdeVio.MultiLanguage.GetText(35359)
                 || cbBridgeType.Text == ObdeVio.MultiLanguage.GetText(35308))
            {
                for (int i = 0; i < cbScope.Items.Count; i++)
                {
                    cbScope.Items[i] = (Convert.ToInt32((string)cbScope.Items[i])) * 4;
                }
            }           
            
            
            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.Scope))
            {
                //量程(模式中记录的)
                cbScope.Text = m_StrainValueParameter.Scope;
            }
             
        }

        #region Overrides

        /// <summary>
        /// Null until a template has been read or Download has run.
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            get { return m_StrainValueParameter; }
        }    
        #endregion
        /// <summary>
        /// Private backing delegate for SelectedContinuousChanged; it is raised only when
        /// cbContinuous changes.
        /// </summary>
        private event EventHandler<SelectedStabilityContinuousChangedEventArgs> m_SelectedContinuousChanged;

        public event EventHandler<SelectedStabilityContinuousChangedEventArgs> SelectedContinuousChanged
        {
            add {
                m_SelectedContinuousChanged += value;
            }
            remove {
                m_SelectedContinuousChanged -= value;
            }
        }
        
        /// <summary>
        /// Shared by every combo box the designer wires up. It always reports a parameter change; a
        /// change of cbContinuous also raises SelectedContinuousChanged with 2 or 4, and a change
        /// of cbBridgeType writes the bridge to the hardware at once.
        /// </summary>
        private void OnComboxBridgeVoltage_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnParameterChanged(this, e);
            {
                if (sender.Equals(cbContinuous))
                {
                    if (null != m_SelectedContinuousChanged)
                    {
                        SelectedStabilityContinuousChangedEventArgs eventArgs =
                            new SelectedStabilityContinuousChangedEventArgs();
                        eventArgs.Continuous = cbContinuous.SelectedIndex == 0 ? 2 : 4;
                        m_SelectedContinuousChanged(this, eventArgs);
                    }
                }
                else if (sender.Equals(cbBridgeType))
                {
                    OnSelectedBridgeLeadChanged(sender, e);
                }
                
            }
        }

        /// <summary>
        /// Text edits in txtLead and txtCoffie only report a change; the lead resistance is written
        /// to the hardware only on Enter or when the box loses focus.
        /// </summary>
        private void OnLead_TextChanged(object sender, EventArgs e)
        {
            OnParameterChanged(this, e);
        }

        private void OnKeyDownLead(object sender, KeyEventArgs e)
        {
            if (sender.Equals(txtLead))
            {
                // KeyData must equal Return exactly, so Enter pressed together with a modifier key
                // does not commit the value.
                if (e.KeyData == Keys.Return)
                {
                    OnSelectedBridgeLeadChanged(sender, e);
                }
            }
        }

        /// <summary>
        /// Leaving the box also commits; after Enter has already written the value, the unchanged
        /// check in OnSelectedBridgeLeadChanged stops a second write.
        /// </summary>
        private void OnLeaveLead(object sender, EventArgs e)
        {
            if (sender.Equals(txtLead))
            {
                OnSelectedBridgeLeadChanged(sender, e);
            }
        }
    }
}
