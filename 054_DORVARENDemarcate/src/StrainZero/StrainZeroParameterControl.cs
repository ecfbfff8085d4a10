/*
 * Provides the strain zero calibration settings panel. Initialize fills the inputs from the first
 * usable strain channel and from any parameter saved in the instrument template. Download writes
 * the chosen values to the hardware and saves them back. m_StrainValueParameter is shared:
 * ReadParameterFromTemplate fills it, Download creates it if absent and rewrites it, and Parameter
 * exposes it. Download depends on the Tag values Initialize puts on cbSampleFreq and cbBridgeType,
 * so Initialize must run first. Edits to most inputs call OnParameterChanged, and the duration
 * combo also raises SelectedContinuousChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Channel;
using ObdeVio;
using System.Xml;


namespace DORVAREN.Demarcate.StrainZero
{
    partial class StrainZeroParameterControl : ADemarcateParameterControl
    {
        private const int BRIDGE_ITEM_QUARTER = 0;  //项目四分桥
        private const int BRIDGE_ITEM_HALF = 1;// 项目半桥
        private const int BRIDGE_ITEM_FULL = 2;// 项目全桥

        /// <summary>
        /// Null until the template holds a saved node or Download runs; every fill step in
        /// Initialize checks it and falls back to hardware values when it is null or the field is
        /// empty.
        /// </summary>
        private StrainZeroParameter m_StrainValueParameter;

        public StrainZeroParameterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When true, Initialize hides cbContinuous and lbTotalMinutes.
        /// </summary>
        public bool IsConfigurable
        {
            get;
            set;
        }

        /// <summary>
        /// Sampling is stopped first and each setting is written through ModifyParameter under a
        /// numeric parameter id. After that the channel is set up, listeners are notified, scope
        /// sampling is restarted, and the UI values are stored and saved under the default
        /// instrument id.
        /// </summary>
        public override void Download()
        {
            int tmId = 0, acqGroupId = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out tmId, out acqGroupId);
            List<ShowParamInfo> showParams = DemarcateEnv.Instance.GetShowParamList(tmId, acqGroupId, AnalysisType.AT_STRAIN);

            DemarcateEnv.Instance.SysMainController.StopSample(false);
            // The Tag holds the raw float list built in Initialize, and item positions match list
            // indices. SelectedIndex therefore picks the real frequency rather than the formatted
            // text such as "2K".
            float[] sampleFreqList = cbSampleFreq.Tag as float[];

            if (sampleFreqList != null && sampleFreqList.Length > 0 && cbSampleFreq.SelectedIndex >= 0)
            {
                float freqValue = sampleFreqList[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(freqValue);
            }

            #region 电阻调整，桥型
            //修改 连接方式
            if (cbBridgeType.Tag is Dictionary<string, DemarcateBridgeType>)
            {
                // Items were filled from this dictionary's keys, so the selected display name maps
                // back to the bridge type whose InnerName is written as parameter 28.
                Dictionary<string, DemarcateBridgeType> modeTypeDict = cbBridgeType.Tag as Dictionary<string, DemarcateBridgeType>;
                string modeTypeName = cbBridgeType.SelectedItem as string;

                if (modeTypeName != null && modeTypeDict.ContainsKey(modeTypeName))
                {
                    ModifyParameter(modeTypeDict[modeTypeName].InnerName, 28, showParams);
                }
            }
            else if (cbBridgeType.SelectedItem.ToString().Contains(DemarcateEnv.StringBridgeQuarter))
            {
                // This fallback runs only when the Tag is not the bridge dictionary: quarter
                // matches by substring, half by exact text, and anything else is written as full
                // bridge.
                ModifyParameter(DemarcateEnv.BridgeQuarter, 28, showParams);
            }
            else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
            {
                ModifyParameter(DemarcateEnv.BridgeHalf, 28, showParams);
            }
            else
            {
                ModifyParameter(DemarcateEnv.BridgeFull, 28, showParams);
            }
            #endregion

            #region 电桥电源 

            ModifyParameter(cbBridgeVoltage.Text, 35, showParams);
            #endregion

            #region 量程修改
            string scope = cbScope.Text;
            // 全桥量程除4为基准量程

            if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeFull)
            {
                // Initialize shows full-bridge ranges at four times the hardware value, so the
                // display value is divided by 4 before writing parameter 104. For example, 40000
                // becomes 10000, and integer division truncates 40002 to 10000.
                int instance = Convert.ToInt32(cbScope.Text) / 4;
                scope = instance.ToString();
            }
            ModifyParameter(scope, 104, showParams);
            #endregion

            // These ids match the ones BindCombobox and BindTextBox read in Initialize, so each
            // input round-trips to the same hardware parameter.
            ModifyParameter(cbUpperFreqs, 10, showParams);
            ModifyParameter(cbAntiFilter, 14, showParams);
            ModifyParameter(txtStrainGuageVal, 29, showParams);
            ModifyParameter(txtCoffie, 31, showParams);
            ModifyParameter(txtLead, 30, showParams);
            // Called only after every value above is set, so the channel receives the full set at
            // once.
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            OnParameterDownloaded(this, EventArgs.Empty);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            if (m_StrainValueParameter == null)
            {
                m_StrainValueParameter = new StrainZeroParameter();
            }

            // Read back from the hardware rather than from the combo, so it records the rate
            // actually in effect, including the previous rate when no frequency was selected.
            m_StrainValueParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // Combo index 0, 1 and 2 store modes 1, 2 and 3, the inverse of the mapping in
            // Initialize; any other index leaves SampleMode unchanged.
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
            // Fixed at 2, because cbMeasureType only ever holds one item.
            m_StrainValueParameter.MeasureType = 2;
            m_StrainValueParameter.BridgeType = cbBridgeType.SelectedItem as string;
            m_StrainValueParameter.IsSTExport = cbIsSTExport.Checked;

            m_StrainValueParameter.BridgeVoltage = cbBridgeVoltage.Text;
            m_StrainValueParameter.Scope = cbScope.Text;
            m_StrainValueParameter.UpperFrequence = cbUpperFreqs.Text;
            m_StrainValueParameter.AntiFilter = cbAntiFilter.Text;
            m_StrainValueParameter.StrainGuage = txtStrainGuageVal.Text;
            m_StrainValueParameter.Coffie = txtCoffie.Text;
            m_StrainValueParameter.Lead = txtLead.Text;
            // Index 0 ("2H") stores 2 and index 1 ("4H") stores 4; Initialize maps 2 back to index
            // 0 and anything else to index 1.
            m_StrainValueParameter.Continuous = cbContinuous.SelectedIndex == 0 ? 2 : 4;
            DecmarcateParameterHelper.SaveParameter(tmId, DecmarcateItemName, m_StrainValueParameter);
        }

        /// <summary>
        /// The duration handler is detached here so that setting the combo's SelectedIndex during
        /// loading does not raise SelectedContinuousChanged; it is reattached near the end.
        /// </summary>
        public override void Initialize()
        {
            Enabled = DisplayMode;
            this.cbContinuous.SelectedIndexChanged -= OnComboxMeasureType_SelectedIndexChanged;
            this.lbTotalMinutes.Visible = this.cbContinuous.Visible = !IsConfigurable;
            // Loads saved values first so the steps below can prefer them over hardware values.
            ReadParameterFromTemplate();

            int sampMode = DemarcateEnv.Instance.HardWare.GetSampleMode();

            if (sampMode == 2)
            {
                cbSampleMode.SelectedIndex = 1;
            }

            // Hardware modes 1, 2 and 3 map to indices 0, 1 and 2, and unknown modes select index
            // 1. The combo is then disabled, so the mode is display-only.
            switch (sampMode)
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



            float[] sampleFreqList = DemarcateEnv.Instance.HardWare.GetSampleFreqList(sampMode);


            cbSampleFreq.Tag = sampleFreqList;
            int sampleFreqIndex = -1;
            cbSampleFreq.Items.Clear();

            for (int i = 0; i < sampleFreqList.Length; i++)
            {
                float freqValue = sampleFreqList[i];

                // Labels scale by thousands: 500 shows "500", 2500 shows "2.5K", 1000000 shows
                // "1M".
                if (freqValue < 1000)
                {
                    cbSampleFreq.Items.Add(freqValue.ToString());
                }
                else if (freqValue < 1000 * 1000)
                {
                    cbSampleFreq.Items.Add(string.Format("{0}K", freqValue / 1000));
                }
                else
                {
                    cbSampleFreq.Items.Add(string.Format("{0}M", freqValue / (1000 * 1000)));
                }

                // Preselects the entry equal to the current hardware rate by exact float
                // comparison. A saved SampleFrequency found in the list overrides it, and if
                // neither matches, -1 leaves nothing selected.
                if (freqValue == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                {
                    sampleFreqIndex = i;
                }
            }
            if (m_StrainValueParameter != null && m_StrainValueParameter.SampleFrequency > 0)
            {
                for (int i = 0; i < sampleFreqList.Length; i++)
                {
                    if (m_StrainValueParameter.SampleFrequency == sampleFreqList[i])
                    {
                        sampleFreqIndex = i;
                        break;
                    }
                }
            }
            cbSampleFreq.SelectedIndex = sampleFreqIndex;


            this.cbMeasureType.Items.Clear();
            this.cbMeasureType.Items.Add(ObdeVio.MultiLanguage.GetText(35543));
            this.cbMeasureType.SelectedIndex = 0;

            List<HardChannel> strainChannels = DemarcateEnv.Instance.UsefullChannels(AnalysisType.AT_STRAIN);

            // With no strain channel, the bridge, filter, voltage, scope and text inputs keep
            // their previous contents.
            if (strainChannels.Count < 1)
            {
                return;
            }
            // All channel-dependent lists come from the first strain channel only.
            Dictionary<string, DemarcateBridgeType> bridgeTypes = DemarcateEnv.Instance.ReadBridgeTypes(strainChannels[0]);

            cbBridgeType.Items.Clear();
            foreach (string typeName in bridgeTypes.Keys)
            {
                cbBridgeType.Items.Add(typeName);
            }
            cbBridgeType.Tag = bridgeTypes;

            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.BridgeType))
            {
                // The saved type is selected by its position in key order, which equals item
                // order. If no key matches, the loop ends on the last key, so with keys A, B, C
                // and saved "X" index 2 is chosen.
                int index = -1;
                foreach (string type in bridgeTypes.Keys)
                {
                    index++;
                    if (type.Equals(m_StrainValueParameter.BridgeType))
                    {
                        break;
                    }
                }
                cbBridgeType.SelectedIndex = index;
            }
            else if (cbBridgeType.Items.Count > 0)
            {
                // Without a saved type, the last item is the default.
                cbBridgeType.SelectedIndex = cbBridgeType.Items.Count - 1;
            }

            this.BindCombobox(this.cbUpperFreqs, strainChannels[0], 10);


            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.UpperFrequence))
            {
                // Setting Text on a drop-down list selects the item with matching text.
                this.cbUpperFreqs.Text = m_StrainValueParameter.UpperFrequence;
            }

            this.BindCombobox(this.cbAntiFilter, strainChannels[0], 14);
            if (m_StrainValueParameter != null
                && !string.IsNullOrEmpty(m_StrainValueParameter.AntiFilter))
            {
                this.cbAntiFilter.Text = m_StrainValueParameter.AntiFilter;
            }

            this.BindCombobox(this.cbBridgeVoltage, strainChannels[0], 35);
            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.BridgeVoltage))
            {
                this.cbBridgeVoltage.Text = m_StrainValueParameter.BridgeVoltage;
            }

            this.BindCombobox(this.cbScope, strainChannels[0], 104);

            //当量程类型为全桥的时候，显示的量程为实际量程的4倍
            string bridgeType = DemarcateEnv.Instance.HardWare.GetParamValue(strainChannels[0], 28);  //桥路类型
            // Full-bridge ranges are multiplied by 4 for display, so 5000 becomes "20000". This
            // happens before the saved Scope is applied because that value was stored as display
            // text.
            if (bridgeType == DemarcateEnv.BridgeFull)
            {
                for (int i = 0; i < this.cbScope.Items.Count; ++i)
                {
                    this.cbScope.Items[i] = string.Format("{0}", Convert.ToInt32(this.cbScope.Items[i]) * 4);
                }
            }

            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.Scope))
            {
                this.cbScope.Text = m_StrainValueParameter.Scope;
            }

            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.StrainGuage))
            {
                // Text boxes take the saved value when present and otherwise read parameters 29,
                // 31 and 30 from the hardware.
                this.txtStrainGuageVal.Text = m_StrainValueParameter.StrainGuage;
            }
            else
            {
                this.BindTextBox(this.txtStrainGuageVal, strainChannels[0], 29);
            }

            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.Coffie))
            {
                this.txtCoffie.Text = m_StrainValueParameter.Coffie;
            }
            else
            {
                this.BindTextBox(this.txtCoffie, strainChannels[0], 31);
            }

            if (m_StrainValueParameter != null && !string.IsNullOrEmpty(m_StrainValueParameter.Lead))
            {
                this.txtLead.Text = m_StrainValueParameter.Lead;
            }
            else
            {
                this.BindTextBox(this.txtLead, strainChannels[0], 30);
            }

            if (m_StrainValueParameter != null)
            {
                this.cbContinuous.SelectedIndex = m_StrainValueParameter.Continuous == 2 ? 0 : 1;
            }
            else
            {
                this.cbContinuous.SelectedIndex = 0;
            }

            this.cbContinuous.SelectedIndexChanged += OnComboxMeasureType_SelectedIndexChanged;

            // 是否导出.st
            string flag = DemarcateEnv.Instance.SysMainController.GetQuery().GetDataValue("IsDH3820DemarcateExport");
            // The checkbox appears only when the query value is "1", and only then is the saved
            // IsSTExport restored.
            if (flag == "1")
            {
                cbIsSTExport.Show();
                if (m_StrainValueParameter != null)
                {
                    this.cbIsSTExport.Checked = m_StrainValueParameter.IsSTExport;
                }
            }
            else
            {
                cbIsSTExport.Hide();
            }
        }

        private void StrainValueParameter_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 从设备模版文件中读取标定参数
        /// </summary>
        private void ReadParameterFromTemplate()
        {
            int tmId = -1, acqGroupId =-1;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out tmId, out acqGroupId);
            // When nothing is saved, the node is null and m_StrainValueParameter keeps whatever it
            // already held.
            XmlNode node = DecmarcateParameterHelper.ReadParameter(tmId, DecmarcateItemName);
            if (node != null)
            {
                m_StrainValueParameter = new StrainZeroParameter();
                m_StrainValueParameter.FromXmlNode(node);
            }
        }

        /// <summary>
        /// Returns null until a template node is loaded or Download has run.
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            get
            {
                return m_StrainValueParameter;
            }

        }

        /// <summary>
        /// Backing delegate for SelectedContinuousChanged, raised only from
        /// OnComboxMeasureType_SelectedIndexChanged.
        /// </summary>
        event EventHandler<SelectedZeroContinuousChangedEventArgs> m_SelectedContinuousChanged;

        public event EventHandler<SelectedZeroContinuousChangedEventArgs> SelectedContinuousChanged
        {
            add { m_SelectedContinuousChanged += value; }
            remove { m_SelectedContinuousChanged -= value; }
        }

        /// <summary>
        /// Shared by the frequency, bridge, filter, voltage, measure-type and duration combos.
        /// Every change reports OnParameterChanged, and only cbContinuous also raises
        /// SelectedContinuousChanged, with 2 or 4 matching the item text.
        /// </summary>
        private void OnComboxMeasureType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnParameterChanged(sender, e);
            if (sender.Equals(cbContinuous))
            {
                if (m_SelectedContinuousChanged != null)
                {
                    SelectedZeroContinuousChangedEventArgs args = new SelectedZeroContinuousChangedEventArgs();
                    args.Continuous = cbContinuous.SelectedIndex == 0 ? 2 : 4;
                    m_SelectedContinuousChanged(this, args);
                }
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            OnParameterChanged(sender, e);
        }

        /// <summary>
        /// Scope and export-flag changes only report OnParameterChanged and raise no duration
        /// event.
        /// </summary>
        private void cbScope_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnParameterChanged(sender, e);
        }
        private void cbIsSTExport_Click(object sender, EventArgs e)
        {
            OnParameterChanged(sender, e);
        }


    }
}
