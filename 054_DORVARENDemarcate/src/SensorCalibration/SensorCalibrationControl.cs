/*
 * Parameter panel for sensor calibration. The user picks a reference channel, a calibrated
 * channel, a bridge type, bridge voltage, filter and input method, and Download sends them to the
 * hardware. Initialize must run first: it fills both channel lists from the usable channels,
 * restores the saved SensorCalibrationParameter, and fills the bridge, input, filter and voltage
 * lists from the first usable channel, preferring saved values. The channel choices are written
 * back into _mDemarcateItem as indexes into SelectedSignal. Changing the bridge type stops
 * sampling, reconfigures the hardware and restarts the scope; Download does this for every setting
 * and then saves them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using Algorithm;
using Channel;
using Display;
using ObdeVio;


namespace DORVAREN.Demarcate.SensorCalibration
{
    /// <summary>
    /// 传感器标定界面
    /// </summary>
    sealed class SensorCalibrationControl : ADemarcateParameterControl
    {
        #region Fileds

        /// <summary>
        /// 1/4桥 桥路方式
        /// </summary>
        private const int BRIDGE_QUARTER = 0;

        /// <summary>
        /// 半桥
        /// </summary>
        private const int BRIDGE_HALF = 1;

        /// <summary>
        /// 全桥
        /// </summary>
        private const int BRIDGE_FULL = 2;

        /// <summary>
        /// 被选中的信号通道
        /// </summary>
        public List<Channel_Key> SelectedSignal
        {
            get
            {
                return m_SelectedSignal;
            }
        }

        /// <summary>
        /// Keys of the usable channels that have an online signal, in the same order as the entries
        /// of both channel combo boxes, so a combo index is also an index into this list.
        /// SelectedSignal returns this same list, and UpdateDemarcateChannel clears and refills it
        /// in place.
        /// </summary>
        private List<Channel_Key> m_SelectedSignal = new List<Channel_Key>();
        /// <summary>
        /// Holds the saved or last downloaded settings. It stays null until
        /// ReadParameterFromTemplate finds a stored node or Download runs, and Parameter returns it
        /// as it is.
        /// </summary>
        SensorCalibrationParameter m_SensorCalibrationParameter;

        #endregion

        #region Initialization
        public SensorCalibrationControl()
        {
            InitializeComponent();
           
        }

        /// <summary>
        /// 下载参数
        /// </summary>
        public override void Download()
        {
            // A bridge type must be chosen before anything is sent. This check also guarantees
            // that SelectedItem below is not null.
            if (cbBridgeType.SelectedIndex < 0)
            {
                MessageBox.Show(MultiLanguage.GetText(35576), MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Both values are indexes into SelectedSignal. Equal values mean one channel would be
            // both reference and calibrated, so the download is refused.
            if (_mDemarcateItem.CalibrateChannel ==
                _mDemarcateItem.StandardChannel)
            {
                DemarcateEnv.Instance.SysMainController.HideTip();
                MessageBox.Show(MultiLanguage.GetText(35738), MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            int nMachineID, nMacChnID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachineID, out nMacChnID);
            // Parameter descriptions come from the default instrument and channel, and every
            // ModifyParameter call below uses them.
            List<ShowParamInfo> defaultShowParams = DemarcateEnv.Instance.GetShowParamList(nMachineID, nMacChnID, 2);

            // Sampling stops before the settings change and is restarted by ForceScopeSample after
            // SetupHardWare.
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            // Once Initialize has filled the bridge list, the Tag dictionary maps each shown name
            // to a bridge type, and that type's InnerName is sent. Otherwise the shown text is
            // compared with DemarcateEnv's bridge strings.
            if (cbBridgeType.Tag is Dictionary<string, DemarcateBridgeType>)
            {
                Dictionary<string, DemarcateBridgeType> bridges = cbBridgeType.Tag as Dictionary<string, DemarcateBridgeType>;
                string selectedBridge = cbBridgeType.SelectedItem as string;
                if (bridges.ContainsKey(selectedBridge))
                {
                    ModifyParameter(bridges[selectedBridge].InnerName, DemarcatingParameterType.DT_BRIDGE_TYPE, defaultShowParams);
                }
            }
            else
            {
                // Any text other than the quarter-bridge or half-bridge string is sent as a full
                // bridge.
                if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
                {
                    ModifyParameter(DemarcateEnv.BridgeQuarter, DemarcatingParameterType.DT_BRIDGE_TYPE, defaultShowParams);
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
                {
                    ModifyParameter(DemarcateEnv.BridgeHalf, DemarcatingParameterType.DT_BRIDGE_TYPE, defaultShowParams);
                }
                else
                {
                    ModifyParameter(DemarcateEnv.BridgeFull, DemarcatingParameterType.DT_BRIDGE_TYPE, defaultShowParams);
                }
            }
            ModifyParameter(cbBridgeVoltage.Text, DemarcatingParameterType.DT_BRIDGE_VOLTAGE, defaultShowParams);
            ModifyParameter(cbAntiFilter, DemarcatingParameterType.DT_FILTER_BANDWIDTH, defaultShowParams);
            ModifyParameter(cbInputType, DemarcatingParameterType.DT_INPUT_METHOD, defaultShowParams);

            // The bridge, voltage, filter and input type changes above only take effect on the
            // device once SetupHardWare runs, so it must follow every ModifyParameter call.
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            OnParameterDownloaded(this, EventArgs.Empty);
            // If the restart fails, only a message is shown; the settings below are still saved.
            bool success = DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            if (!success)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35555), MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            if (m_SensorCalibrationParameter == null)
            {
                m_SensorCalibrationParameter = new SensorCalibrationParameter();
            }
            // The sample frequency is read back after hardware setup and the restart.
            m_SensorCalibrationParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            m_SensorCalibrationParameter.MeasureType = 2;
            // BridgeType stores the shown name, which Initialize later matches against the
            // dictionary keys to restore the selection.
            m_SensorCalibrationParameter.BridgeType = cbBridgeType.SelectedItem as string;
            m_SensorCalibrationParameter.BridgeVoltage = cbBridgeVoltage.Text;
            m_SensorCalibrationParameter.AntiFilter = cbAntiFilter.Text;
            m_SensorCalibrationParameter.InputType = cbInputType.Text;
            // Settings are stored per machine under DecmarcateItemName, the same key that
            // ReadParameterFromTemplate reads.
            DecmarcateParameterHelper.SaveParameter(nMachineID, DecmarcateItemName, m_SensorCalibrationParameter);
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        public override void Initialize()
        {
            // The channel lists are rebuilt first, because InitComboBox selects by index into
            // them.
            UpdateDemarcateChannel();

            InitComboBox();
            Enabled = DisplayMode;

            // The bridge-type handler is detached while the lists are filled, so these selections
            // cause no hardware reconfiguration. The other combo boxes keep their handlers and
            // still raise OnParameterChanged.
            cbBridgeType.SelectedIndexChanged -= this.OnComboxAntiFilter_SelectedIndexChanged;

            // Saved settings are loaded before the lists are filled, so each list below can prefer
            // its saved value.
            ReadParameterFromTemplate();

            // The measure type list holds one fixed entry, which is selected.
            cbMeasureType.Items.Clear();
            cbMeasureType.Items.Add(MultiLanguage.GetText(35543));
            cbMeasureType.SelectedIndex = 0;

            //类型
            List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels(_mDemarcateItem.MeasureType);
            // Without a usable channel the method stops here. The bridge list keeps its earlier
            // items, and the bridge-type handler detached above stays detached.
            if (channels.Count < 1)
            {
                return;
            }
            // Bridge choices come from the first usable channel, and the dictionary is kept in Tag
            // for Download.
            Dictionary<string, DemarcateBridgeType> dicTypeBridges = DemarcateEnv.Instance.ReadBridgeTypes(channels[0]);
            cbBridgeType.Items.Clear();
            foreach (string key in dicTypeBridges.Keys)
            {
                cbBridgeType.Items.Add(key);
            }
            cbBridgeType.Tag = dicTypeBridges;
            
            
            // By default the last bridge entry is selected.
            if (cbBridgeType.Items.Count > 0)
            {
                cbBridgeType.SelectedIndex = cbBridgeType.Items.Count - 1;
            }
            if (m_SensorCalibrationParameter != null
                && !string.IsNullOrEmpty(m_SensorCalibrationParameter.BridgeType))
            {
                // Finds the position of the saved name among the keys, which match the combo items
                // in order. For keys A, B, C and a saved B, index ends at 1. A name that is not
                // found leaves index at the last position, and an empty dictionary leaves -1,
                // which clears the selection.
                int index = -1;
                foreach (string item in dicTypeBridges.Keys)
                {
                    index++;
                    if (item.Equals(m_SensorCalibrationParameter.BridgeType))
                    {
                        break;
                    }
                }
                cbBridgeType.SelectedIndex = index;
            }
            else if (cbBridgeType.Items.Count > 0)
            {
                cbBridgeType.SelectedIndex = cbBridgeType.Items.Count - 1;
            }

            // Each of the next three lists is bound from the first usable channel's choices, then
            // set to the saved text when there is one.
            BindCombobox(cbInputType, channels[0], DemarcatingParameterType.DT_INPUT_METHOD);
            if (m_SensorCalibrationParameter != null && !string.IsNullOrEmpty(m_SensorCalibrationParameter.InputType))
            {
                cbInputType.Text = m_SensorCalibrationParameter.InputType;
            }

            BindCombobox(cbAntiFilter, channels[0], DemarcatingParameterType.DT_FILTER_BANDWIDTH);
            if (m_SensorCalibrationParameter != null && !string.IsNullOrEmpty(m_SensorCalibrationParameter.AntiFilter))
            {
                cbAntiFilter.Text = m_SensorCalibrationParameter.AntiFilter;
            }

            BindCombobox(cbBridgeVoltage, channels[0], DemarcatingParameterType.DT_BRIDGE_VOLTAGE);
            if (m_SensorCalibrationParameter != null && !string.IsNullOrEmpty(m_SensorCalibrationParameter.BridgeVoltage))
            {
                cbBridgeVoltage.Text = m_SensorCalibrationParameter.BridgeVoltage;
            }

            // The handler is reattached only after every list has been set.
            cbBridgeType.SelectedIndexChanged += this.OnComboxAntiFilter_SelectedIndexChanged;  
        }

        private void UpdateDemarcateChannel()
        {
            // Rebuilds SelectedSignal and both channel combo boxes from the usable channels of the
            // item's measure type. If there are none, everything is left unchanged.
            List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels(_mDemarcateItem.MeasureType);
            if (channels.Count < 1)
            {
                return;
            }
            // Removing before adding leaves exactly one subscription, however many times
            // Initialize runs.
            cbDecmarcateStandard.SelectedIndexChanged -= OnSelectedStandardChannelChanged;
            cbDecmarcateStandard.SelectedIndexChanged += OnSelectedStandardChannelChanged;
            cbDecmarcateCalibrate.SelectedIndexChanged -= OnSelectedCalibrateChannelChanged;
            cbDecmarcateCalibrate.SelectedIndexChanged += OnSelectedCalibrateChannelChanged;

            List<ChannelCheckedItem> items = new List<ChannelCheckedItem>();
            m_SelectedSignal.Clear();
            cbDecmarcateStandard.Items.Clear();
            cbDecmarcateCalibrate.Items.Clear();
            for (int i = 0; i < channels.Count; i++)
            {
                Signal iSignal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(channels[i]);
                // Channels without an online signal are skipped in both the key list and the combo
                // boxes, so the two stay aligned.
                if (iSignal != null)
                {
                    Channel_Key channelKey = new Channel_Key(channels[i]);
                    ChannelCheckedItem item = new ChannelCheckedItem();
                    item.Id = i;
                    item.Channel = channelKey;
                    item.ChannelName = iSignal.GetName();
                    item.IsSelect = true;
                    items.Add(item);
                    m_SelectedSignal.Add(channelKey);
                }
            }
            for (int i = 0; i < items.Count; i++)
            {
                ChannelCheckedItem item = items[i];
                cbDecmarcateStandard.Items.Add(item.ChannelName);
                cbDecmarcateCalibrate.Items.Add(item.ChannelName);
            }
            // Both combo boxes hold the same list, which the selection handlers index with
            // SelectedIndex.
            cbDecmarcateStandard.Tag = SelectedSignal;
            cbDecmarcateCalibrate.Tag = SelectedSignal;
        }

        private void InitComboBox()
        {
            if (cbDecmarcateStandard.Items.Count > 0)
            {
                // A stored index past the end falls back to the first channel; for a stored 5 with
                // 3 signals, index 0 is selected. Setting SelectedIndex on the freshly filled box
                // raises OnSelectedStandardChannelChanged, which writes the chosen index back into
                // _mDemarcateItem.
                if (_mDemarcateItem.StandardChannel >= SelectedSignal.Count)
                {
                    cbDecmarcateStandard.SelectedIndex = 0;
                }
                else
                {
                    cbDecmarcateStandard.SelectedIndex = _mDemarcateItem.StandardChannel;
                }
            }
            else
            {
                // With no channels, nothing is selected in either box.
                return;
            }
            if (cbDecmarcateCalibrate.Items.Count > 0)
            {
                if (_mDemarcateItem.CalibrateChannel >= SelectedSignal.Count)
                {
                    cbDecmarcateCalibrate.SelectedIndex = 0;
                }
                else
                {
                    cbDecmarcateCalibrate.SelectedIndex =
                        _mDemarcateItem.CalibrateChannel;
                }
            }
        }

        /// <summary>
        /// 参考通道改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedStandardChannelChanged(object sender, EventArgs e)
        {
            if (cbDecmarcateStandard.Items.Count < 1)
            {
                return;
            }
            DemarcateItem demarCateItem = _mDemarcateItem;
            if (demarCateItem == null)
            {
                return;
            }
            List<Channel_Key> items = cbDecmarcateStandard.Tag as List<Channel_Key>;
            Channel_Key standardChannel = items[cbDecmarcateStandard.SelectedIndex];
            // The item keeps the combo index, not the channel key, and Download compares these
            // indexes.
            demarCateItem.StandardChannel = cbDecmarcateStandard.SelectedIndex;
            // Listeners are notified after the item is updated.
            OnParameterChanged(this, e);
        }

        /// <summary>
        /// 标定通道改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedCalibrateChannelChanged(object sender, EventArgs e)
        {
            if (cbDecmarcateStandard.Items.Count < 1)
            {
                return;
            }
            DemarcateItem demarCateItem = _mDemarcateItem;
            if (demarCateItem == null)
            {
                return;
            }
             List<Channel_Key> items = cbDecmarcateCalibrate.Tag as List<Channel_Key>;
            Channel_Key calibrateChannel = items[cbDecmarcateCalibrate.SelectedIndex];
            // Same write-back as for the reference channel, but for the calibrated channel's
            // index.
            demarCateItem.CalibrateChannel = cbDecmarcateCalibrate.SelectedIndex;
            OnParameterChanged(this, e);
        }
        #endregion

        #region Component Designer generated code
        
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbBridgeType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cbAntiFilter = new System.Windows.Forms.ComboBox();
            this.cbMeasureType = new System.Windows.Forms.ComboBox();
            this.cbBridgeVoltage = new System.Windows.Forms.ComboBox();
            this.cbInputType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbDecmarcateCalibrate = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbDecmarcateStandard = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "测量类型：";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(187, 33);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "桥路方式：";
            // 
            // cbBridgeType
            // 
            this.cbBridgeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBridgeType.FormattingEnabled = true;
            this.cbBridgeType.Items.AddRange(new object[] {
            "1/4桥",
            "半桥",
            "全桥"});
            this.cbBridgeType.Location = new System.Drawing.Point(256, 30);
            this.cbBridgeType.Name = "cbBridgeType";
            this.cbBridgeType.Size = new System.Drawing.Size(91, 20);
            this.cbBridgeType.TabIndex = 7;
            this.cbBridgeType.SelectedIndexChanged += new System.EventHandler(this.OnComboxAntiFilter_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(409, 33);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "桥压：";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(379, 8);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 12;
            this.label9.Text = "抗混滤波：";
            // 
            // cbAntiFilter
            // 
            this.cbAntiFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntiFilter.FormattingEnabled = true;
            this.cbAntiFilter.Location = new System.Drawing.Point(445, 5);
            this.cbAntiFilter.Name = "cbAntiFilter";
            this.cbAntiFilter.Size = new System.Drawing.Size(91, 20);
            this.cbAntiFilter.TabIndex = 13;
            this.cbAntiFilter.SelectedIndexChanged += new System.EventHandler(this.OnComboxAntiFilter_SelectedIndexChanged);
            // 
            // cbMeasureType
            // 
            this.cbMeasureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMeasureType.FormattingEnabled = true;
            this.cbMeasureType.Location = new System.Drawing.Point(70, 30);
            this.cbMeasureType.Name = "cbMeasureType";
            this.cbMeasureType.Size = new System.Drawing.Size(91, 20);
            this.cbMeasureType.TabIndex = 22;
            this.cbMeasureType.SelectedIndexChanged += new System.EventHandler(this.OnComboxAntiFilter_SelectedIndexChanged);
            // 
            // cbBridgeVoltage
            // 
            this.cbBridgeVoltage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBridgeVoltage.FormattingEnabled = true;
            this.cbBridgeVoltage.Location = new System.Drawing.Point(445, 30);
            this.cbBridgeVoltage.Name = "cbBridgeVoltage";
            this.cbBridgeVoltage.Size = new System.Drawing.Size(91, 20);
            this.cbBridgeVoltage.TabIndex = 28;
            this.cbBridgeVoltage.SelectedIndexChanged += new System.EventHandler(this.OnComboxAntiFilter_SelectedIndexChanged);
            // 
            // cbInputType
            // 
            this.cbInputType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInputType.FormattingEnabled = true;
            this.cbInputType.Location = new System.Drawing.Point(631, 6);
            this.cbInputType.Name = "cbInputType";
            this.cbInputType.Size = new System.Drawing.Size(91, 20);
            this.cbInputType.TabIndex = 33;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(562, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 32;
            this.label2.Text = "输入方式：";
            // 
            // cbDecmarcateCalibrate
            // 
            this.cbDecmarcateCalibrate.AllowDrop = true;
            this.cbDecmarcateCalibrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDecmarcateCalibrate.FormattingEnabled = true;
            this.cbDecmarcateCalibrate.Location = new System.Drawing.Point(256, 4);
            this.cbDecmarcateCalibrate.Name = "cbDecmarcateCalibrate";
            this.cbDecmarcateCalibrate.Size = new System.Drawing.Size(108, 20);
            this.cbDecmarcateCalibrate.TabIndex = 37;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(187, 7);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 12);
            this.label7.TabIndex = 36;
            this.label7.Text = "被校通道：";
            // 
            // cbDecmarcateStandard
            // 
            this.cbDecmarcateStandard.AllowDrop = true;
            this.cbDecmarcateStandard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDecmarcateStandard.FormattingEnabled = true;
            this.cbDecmarcateStandard.Location = new System.Drawing.Point(70, 4);
            this.cbDecmarcateStandard.Name = "cbDecmarcateStandard";
            this.cbDecmarcateStandard.Size = new System.Drawing.Size(108, 20);
            this.cbDecmarcateStandard.TabIndex = 35;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(5, 8);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 12);
            this.label8.TabIndex = 34;
            this.label8.Text = "参考通道：";
            // 
            // SensorCalibrationControl
            // 
            this.Controls.Add(this.cbDecmarcateCalibrate);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cbDecmarcateStandard);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cbInputType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbBridgeVoltage);
            this.Controls.Add(this.cbMeasureType);
            this.Controls.Add(this.cbAntiFilter);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbBridgeType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Name = "SensorCalibrationControl";
            this.Size = new System.Drawing.Size(920, 80);
            this.Load += new System.EventHandler(this.StrainValueParameter_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Initialize replaces the designer items with the keys of the bridge dictionary and keeps
        /// that dictionary in Tag.
        /// </summary>
        private System.Windows.Forms.ComboBox cbBridgeType;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbAntiFilter;
        private System.Windows.Forms.ComboBox cbMeasureType;
        private System.Windows.Forms.ComboBox cbBridgeVoltage;
        private System.Windows.Forms.ComboBox cbInputType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbDecmarcateCalibrate;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbDecmarcateStandard;
        private System.Windows.Forms.Label label8;

        #endregion

        private void StrainValueParameter_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 从模板读取已保存的参数
        /// </summary>
        private void ReadParameterFromTemplate()
        {
            int nMachineID, nMacChnID;
            // Reads the node stored for the default instrument's machine under DecmarcateItemName.
            // If no node is stored, the current m_SensorCalibrationParameter is kept.
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out nMachineID, out nMacChnID);
            XmlNode parameter = DecmarcateParameterHelper.ReadParameter(nMachineID, DecmarcateItemName);
            if (parameter != null)
            {
                m_SensorCalibrationParameter = new SensorCalibrationParameter();
                m_SensorCalibrationParameter.FromXmlNode(parameter);
            }
        }

        private void OnSelectedBridgeLeadChanged(object sender, EventArgs e)
        {
            // Nothing happens when there is no usable channel.
            List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
            if (channels.Count < 1)
            {
                return;
            }
            DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35541), false);

            int nMachineID, nMacChnID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachineID, out nMacChnID);
            List<ShowParamInfo> defaultShowParams = DemarcateEnv.Instance.GetShowParamList(nMachineID, nMacChnID, 2);
            // Same sequence as Download, but for the bridge type only: stop sampling, send the
            // bridge type, set up the hardware, then restart the scope.
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            if (sender.Equals(cbBridgeType))
            {
                // Here the bridge text is always matched against DemarcateEnv's bridge strings,
                // and anything else is sent as a full bridge.
                if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
                {
                    ModifyParameter(DemarcateEnv.BridgeQuarter, DemarcatingParameterType.DT_BRIDGE_TYPE, defaultShowParams);
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
                {
                    ModifyParameter(DemarcateEnv.BridgeHalf, DemarcatingParameterType.DT_BRIDGE_TYPE, defaultShowParams);
                }
                else
                {
                    ModifyParameter(DemarcateEnv.BridgeFull, DemarcatingParameterType.DT_BRIDGE_TYPE, defaultShowParams);
                }
            }

            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            DemarcateEnv.Instance.SysMainController.ScopSample();

            List<HardChannel> channels1 = DemarcateEnv.Instance.UsefullChannels(_mDemarcateItem.MeasureType);
            List<string> voltages = DemarcateEnv.Instance.GetParamSelectValue(channels1[0], 104);
            ////桥路
            if (cbBridgeType.Text == ObdeVio.MultiLanguage.GetText(35308))
            {
                for (int i = 0; i < voltages.Count; i++)
                {
                    voltages[i] = (Convert.ToInt32(voltages[i]) * 4).ToString();
                }
            }            
        }
        #region Properties
        public override ADemarcateDeviceParameter Parameter
        {
            get { return m_SensorCalibrationParameter; }
        }
        #endregion

        private void OnComboxAntiFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change to the bridge type, filter, measure type or bridge voltage list first
            // notifies listeners. Only a bridge type change goes on to reconfigure the hardware.
            this.OnParameterChanged(this, e);

            if (sender.Equals(cbBridgeType))
            {
                OnSelectedBridgeLeadChanged(sender, e);
            }
        }

    }
}
