/*
 * A WinForms panel for a sensor calibration item. The user picks a reference channel, a channel to
 * calibrate, a bridge type, a bridge voltage, an anti-alias filter and an input type, and the
 * panel writes them to the hardware. Initialize fills the channel lists from the usable hardware
 * channels, loads saved settings through ReadParameterFromTemplate and restores the selections.
 * Download checks the choices, stops sampling, writes each parameter, sets up the hardware,
 * restarts scope sampling and saves the settings. m_SensorCalibrationParameter holds the settings
 * that the template read, Initialize, Download and the Parameter property all share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ObdeVio;
using Channel;
using Algorithm;


namespace DORVAREN.Demarcate.SensorCalibrationTest
{
    /// <summary>
    /// A calibration parameter panel. A change of bridge type reconfigures the hardware at once,
    /// while a change to the filter, voltage or measure combos only raises ParameterChanged.
    /// </summary>
    internal sealed class SensorCalibrationTestControl : ADemarcateParameterControl
	{
        #region 内置数据
        /// <summary>
        /// 1/4桥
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
        #endregion
        #region 设计器生成的变量
        private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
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

        /// <summary>
        /// Null until ReadParameterFromTemplate finds a saved node or Download first runs.
        /// Initialize uses it only to restore the combo selections.
        /// </summary>
        private SensorCalibrationParameter m_SensorCalibrationParameter;

        /// <summary>
        /// Channel keys in the same order as the items of both channel combos. Both are filled only
        /// for channels that have a signal, so a combo's SelectedIndex is also a valid index into
        /// this list.
        /// </summary>
        private List<Channel_Key> m_SelectedSignal = new List<Channel_Key>();
        /// <summary>
        /// 当前测量类型可用的通道
        /// </summary>
        public List<Channel_Key> SelectedSignal
        {
            get { return m_SelectedSignal; }
        }

		public SensorCalibrationTestControl()
		{
			InitializeComponent();
        }
        
        /// <summary>
        /// Download needs a bridge type to be selected and needs the two channel indices to differ.
        /// Either failure returns before sampling is stopped, so the hardware is left untouched.
        /// </summary>
        public override void Download()
        {
            if (this.cbBridgeType.SelectedIndex < 0)
            {
                MessageBox.Show(MultiLanguage.GetText(35576),MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Both values are combo indices written by the selection handlers, so this compares
            // list positions, not channel keys.
            if (_mDemarcateItem.CalibrateChannel == _mDemarcateItem.StandardChannel)
            {
                // The tip is hidden before the modal box appears, so the two are not shown
                // together.
                DemarcateEnv.Instance.SysMainController.HideTip();

                MessageBox.Show(MultiLanguage.GetText(35738), MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            //获取默认模块、硬件信息
            int nModuleID, nLineID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nModuleID, out nLineID);
            List<ShowParamInfo> list = DemarcateEnv.Instance.GetShowParamList(nModuleID, nLineID, FormulaDefines.MEASURE_FORCE_TEST);

            // Sampling is stopped before any parameter is changed. ForceScopeSample starts it
            // again once the hardware is set up.
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            // The Tag holds the dictionary only after Initialize found usable channels. Otherwise
            // the combo still has its designer items, and the branch below compares display
            // strings instead.
            if (this.cbBridgeType.Tag is Dictionary<string, DemarcateBridgeType>)
            {
                Dictionary<string, DemarcateBridgeType> bridgeTypes = this.cbBridgeType.Tag as Dictionary<string, DemarcateBridgeType>;
                string strBridgeType = this.cbBridgeType.SelectedItem as string;
                // The display text maps to the DemarcateBridgeType whose InnerName is the value
                // written to the hardware. Text with no key in the dictionary writes nothing.
                if (bridgeTypes.ContainsKey(strBridgeType))
                {
                    ModifyParameter(bridgeTypes[strBridgeType].InnerName, ParamName.PLTY_CurrBU, list);
                }
            }
            else
            {
                // In this fallback, any text that is neither the quarter nor the half string is
                // treated as a full bridge.
                if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
                {
                    ModifyParameter(DemarcateEnv.BridgeQuarter, ParamName.PLTY_CurrBU, list);
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
                {
                    ModifyParameter(DemarcateEnv.BridgeHalf, ParamName.PLTY_CurrBU, list);
                }
                else
                {
                    ModifyParameter(DemarcateEnv.BridgeFull, ParamName.PLTY_CurrBU, list);
                }
            }
            ModifyParameter(cbBridgeVoltage.Text, ParamName.PLTY_BRGV, list);
            ModifyParameter(cbAntiFilter, ParamName.PSmp_HighPass,list);
            ModifyParameter(cbInputType, ParamName.PSmp_InPutType, list);
            // The hardware is set up only after every parameter has been modified, so it takes the
            // whole set in one step.
            DemarcateEnv.Instance.HardWare.SetupHardWare(this.SelectedChannel);
            base.OnParameterDownloaded(this, EventArgs.Empty);

            // A failed restart only shows a message. The settings below are still saved.
            bool bRet = DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            if (!bRet)
            {
                MessageBox.Show(MultiLanguage.GetText(35555), MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (m_SensorCalibrationParameter == null)
            {
                m_SensorCalibrationParameter = new SensorCalibrationParameter();
            }
            // The sample frequency is read after SetupHardWare, so the saved value reflects the
            // new configuration.
            m_SensorCalibrationParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            m_SensorCalibrationParameter.MeasureType = FormulaDefines.MEASURE_FORCE_TEST;
            m_SensorCalibrationParameter.BridgeType = this.cbBridgeType.SelectedItem as string;
            m_SensorCalibrationParameter.BridgeVoltage = this.cbBridgeVoltage.Text;
            m_SensorCalibrationParameter.AntiFilter = this.cbAntiFilter.Text;
            m_SensorCalibrationParameter.InputType = this.cbInputType.Text;
            // The settings are stored under the module ID and the item name, the same pair
            // ReadParameterFromTemplate passes when it reads them back.
            DecmarcateParameterHelper.SaveParameter(nModuleID, this.DecmarcateItemName, m_SensorCalibrationParameter);
        }

        /// <summary>
        /// The order matters. The channel combos must be filled before InitComboBox sets their
        /// indices, and the template must be loaded before the saved bridge type, input, filter and
        /// voltage are restored.
        /// </summary>
        public override void Initialize()
        {
            UpdateDemarcateChannel();

            InitComboBox();
            this.Enabled = DisplayMode;

            // The bridge handler is detached while the combo is filled. Otherwise each selection
            // change would stop sampling and reconfigure the hardware. It is attached again at the
            // end.
            this.cbBridgeType.SelectedIndexChanged -= new EventHandler(OnComboxAntiFilter_SelectedIndexChanged);
            this.ReadParameterFromTemplate();

            // Only one measure type is offered, and it is always selected.
            this.cbMeasureType.Items.Clear();
            this.cbMeasureType.Items.Add(MultiLanguage.GetText(35543));
            this.cbMeasureType.SelectedIndex = 0;

            //更新控件信息
            List<HardChannel> listHardChannel = DemarcateEnv.Instance.UsefullChannels(_mDemarcateItem.MeasureType);
            if (listHardChannel.Count < 1)
            {
                return;
            }
            // The bridge type names come from the first usable channel only, and the other
            // channels are assumed to match.
            Dictionary<string, DemarcateBridgeType> bridgeTypes = DemarcateEnv.Instance.ReadBridgeTypes(listHardChannel[0]);
            this.cbBridgeType.Items.Clear();
            foreach (string bridgeType in bridgeTypes.Keys)
            {
                this.cbBridgeType.Items.Add(bridgeType);
            }
            this.cbBridgeType.Tag = bridgeTypes;
            if (this.cbBridgeType.Items.Count > 0)
            {
                // The default is the last entry. It is overwritten below when a saved bridge type
                // exists.
                this.cbBridgeType.SelectedIndex = this.cbBridgeType.Items.Count - 1;
            }
           
            if (m_SensorCalibrationParameter != null && !string.IsNullOrEmpty(m_SensorCalibrationParameter.BridgeType))
            {
                // A linear search over the same dictionary keys that filled the combo, so
                // positions match. With three keys and no match, the loop ends without a break and
                // index is 2, the last entry. With no keys, index stays -1 and the selection is
                // cleared.
                int index = -1; 
                foreach (string bridgeType in bridgeTypes.Keys)
                {
                    index++;
                    if (bridgeType.Equals(m_SensorCalibrationParameter.BridgeType))
                    {
                        break;
                    }
                }
                this.cbBridgeType.SelectedIndex = index;
            }
            else if (this.cbBridgeType.Items.Count > 0)
            {
                this.cbBridgeType.SelectedIndex = this.cbBridgeType.Items.Count - 1;
            }

            // Each combo's options come from the first channel's parameter list, and then a saved
            // text, if there is one, overrides the default selection.
            BindCombobox(cbInputType, listHardChannel[0], ParamName.PSmp_InPutType);
            if (m_SensorCalibrationParameter != null && !string.IsNullOrEmpty(m_SensorCalibrationParameter.InputType))
            {
                cbInputType.Text = m_SensorCalibrationParameter.InputType;
            }
            BindCombobox(cbAntiFilter, listHardChannel[0], ParamName.PSmp_HighPass);
            if (m_SensorCalibrationParameter != null && !string.IsNullOrEmpty(m_SensorCalibrationParameter.AntiFilter))
            {
                cbAntiFilter.Text = m_SensorCalibrationParameter.AntiFilter;
            }
            BindCombobox(cbBridgeVoltage, listHardChannel[0], ParamName.PLTY_BRGV);
            if (m_SensorCalibrationParameter != null && !string.IsNullOrEmpty(m_SensorCalibrationParameter.BridgeVoltage))
            {
                cbBridgeVoltage.Text = m_SensorCalibrationParameter.BridgeVoltage;
            }

            //添加事件响应
            this.cbBridgeType.SelectedIndexChanged += new EventHandler(OnComboxAntiFilter_SelectedIndexChanged);
        }
        /// <summary>
        /// 更新标定通道信息
        /// </summary>
        private void UpdateDemarcateChannel()
        {
            //更新控件信息
            List<HardChannel> listHardChannel = DemarcateEnv.Instance.UsefullChannels(_mDemarcateItem.MeasureType);
            // With no usable channels, the combos keep whatever they held before.
            if (listHardChannel.Count < 1)
            {
                return;
            }
            //更新数据


            this.cbDecmarcateStandard.SelectedIndexChanged -= new EventHandler(OnSelectedStandardChannelChanged);
            // Removing before adding keeps exactly one subscription, even when Initialize runs
            // more than once.
            this.cbDecmarcateStandard.SelectedIndexChanged += new EventHandler(OnSelectedStandardChannelChanged);

            this.cbDecmarcateCalibrate.SelectedIndexChanged -= new EventHandler(OnSelectedCalibrateChannelChanged);
            this.cbDecmarcateCalibrate.SelectedIndexChanged += new EventHandler(OnSelectedCalibrateChannelChanged);

            List<ChannelCheckedItem> channelInfoList = new List<ChannelCheckedItem>();
            m_SelectedSignal.Clear();
            this.cbDecmarcateStandard.Items.Clear();
            this.cbDecmarcateCalibrate.Items.Clear();
           
            for (int i = 0; i < listHardChannel.Count; i++)
            {
                //获取通道的签名
                Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(listHardChannel[i]);
                // Channels with no signal are skipped in both lists, which keeps the keys and the
                // combo items aligned.
                if (signal == null)
                {
                    continue;
                }
                Channel_Key key = new Channel_Key(listHardChannel[i]);

                ChannelCheckedItem channelItem = new ChannelCheckedItem();
                // Id is the position in the hardware list. When channels are skipped it can have
                // gaps, so it can differ from the combo index.
                channelItem.Id = i;
                channelItem.Channel = key;
                channelItem.ChannelName = signal.GetName();
                channelItem.IsSelect = true;
                channelInfoList.Add(channelItem);
                m_SelectedSignal.Add(key);
            }
            for (int i = 0; i < channelInfoList.Count; i++)
            {
                ChannelCheckedItem first = channelInfoList[i];
                

                this.cbDecmarcateStandard.Items.Add(first.ChannelName);
                this.cbDecmarcateCalibrate.Items.Add(first.ChannelName);
            }

            // Both Tags refer to the same list object as SelectedSignal, so the handlers look up
            // keys by SelectedIndex.
            cbDecmarcateStandard.Tag = this.SelectedSignal;
            cbDecmarcateCalibrate.Tag = this.SelectedSignal;
        }

        /// <summary>
        /// Restores the stored channel indices. An index past the end falls back to 0; for example,
        /// StandardChannel 3 with two signals selects item 0. Setting SelectedIndex fires the
        /// subscribed handler, which writes the value back to the item and raises ParameterChanged.
        /// </summary>
        private void InitComboBox()
        {
            

            if (cbDecmarcateStandard.Items.Count > 0)
            {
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
                // With no reference channels there are none to calibrate either, so the second
                // combo is left alone.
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
                    cbDecmarcateCalibrate.SelectedIndex = _mDemarcateItem.CalibrateChannel;
                }
            }
        }
        #region ADemarcateDeviceParameter 成员
        /// <summary>
        /// Stores the combo index, not the channel key, as the item's StandardChannel. Download
        /// compares that index with CalibrateChannel.
        /// </summary>
        void OnSelectedStandardChannelChanged(object sender, EventArgs e)
        {
            if (cbDecmarcateStandard.Items.Count < 1) return;
            DemarcateItem item = _mDemarcateItem;
            if (item == null)
            {
                return;
            }

            List<Channel_Key> keyList = cbDecmarcateStandard.Tag as List<Channel_Key>;
            Channel_Key key = keyList[cbDecmarcateStandard.SelectedIndex];//取标定通道

            item.StandardChannel = cbDecmarcateStandard.SelectedIndex;
            OnParameterChanged(this, e);
        }
        /// <summary>
        /// Mirrors the reference handler for the channel being calibrated. It stores the combo
        /// index as CalibrateChannel.
        /// </summary>
        void OnSelectedCalibrateChannelChanged(object sender, EventArgs e)
        {
            if (cbDecmarcateStandard.Items.Count < 1)
            {
                return;
            }

            DemarcateItem item = _mDemarcateItem;
            if (item == null)
            {
                return;
            }

            List<Channel_Key> keyList = cbDecmarcateCalibrate.Tag as List<Channel_Key>;
            Channel_Key key = keyList[cbDecmarcateCalibrate.SelectedIndex];//取标定通道
            item.CalibrateChannel = cbDecmarcateCalibrate.SelectedIndex;
            OnParameterChanged(this, e);
        }
        #endregion
        #region 设计器生成的方法

        /// <summary>
        /// Designer layout. The three fixed bridge strings here are the items the string fallback
        /// in Download compares against until Initialize replaces them.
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

        #endregion
        private void StrainValueParameter_Load(object sender, System.EventArgs e)
		{
        }
        /// <summary>
        /// The stored settings replace the field only when a saved node exists. Otherwise the field
        /// keeps its old value, which may be null.
        /// </summary>
        private void ReadParameterFromTemplate()
        {
            //获取默认模块、硬件信息
            int nModuleID, nLineID;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out nModuleID, out nLineID);
            XmlNode deviceNode = DecmarcateParameterHelper.ReadParameter(nModuleID, this.DecmarcateItemName);
            if (deviceNode != null)
            {
                m_SensorCalibrationParameter = new SensorCalibrationParameter();
                m_SensorCalibrationParameter.FromXmlNode(deviceNode);
            }
        }
        /// <summary>
        /// 用于处理桥路类型改变时重新应用工程单位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedBridgeLeadChanged(object sender, EventArgs e)
        {
            // Returns before any hardware change if no channel is usable.
            List<HardChannel> listHardChannel = DemarcateEnv.Instance.UsefullChannels();
            if (listHardChannel.Count < 1)
            {
                return;
            }
            // This tip is not hidden here. Download hides it before its own message box.
            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35541), false);
            //获取默认模块、硬件信息
            int nModuleID, nLineID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nModuleID, out nLineID);
            List<ShowParamInfo> list = DemarcateEnv.Instance.GetShowParamList(nModuleID, nLineID, FormulaDefines.MEASURE_FORCE_TEST);

            DemarcateEnv.Instance.SysMainController.StopSample(false);

            // Only the bridge combo writes the bridge parameter. Any other sender only gets the
            // hardware set up again and sampling restarted.
            if (sender.Equals(this.cbBridgeType))
            {
                if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
                {
                    ModifyParameter(DemarcateEnv.BridgeQuarter, ParamName.PLTY_CurrBU, list);
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
                {
                    ModifyParameter(DemarcateEnv.BridgeHalf, ParamName.PLTY_CurrBU, list);
                }
                else
                {
                    ModifyParameter(DemarcateEnv.BridgeFull, ParamName.PLTY_CurrBU, list);
                }
            }
            // The hardware is set up after the change, and then scope sampling restarts with the
            // new bridge setting.
            DemarcateEnv.Instance.HardWare.SetupHardWare(this.SelectedChannel);
            DemarcateEnv.Instance.SysMainController.ScopSample();

            //选择合适的工程单位
            List<HardChannel> usefullChannels = DemarcateEnv.Instance.UsefullChannels(_mDemarcateItem.MeasureType);
            List<string> paramValues = DemarcateEnv.Instance.GetParamSelectValue(usefullChannels[0], 104);
            if (cbBridgeType.Text == MultiLanguage.GetText(35308))
            {
                for (int i = 0; i < paramValues.Count; i++)
                {
                    paramValues[i] = (System.Convert.ToInt32(paramValues[i]) * 4).ToString();
                }
            }
        }
        /// <summary>
        /// Returns the shared settings. The value is null until a template is read or Download
        /// runs.
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            get { return m_SensorCalibrationParameter; }
        }
        /// <summary>
        /// Wired by the designer to the measure, filter, voltage and bridge combos. Every one of
        /// them raises ParameterChanged, but only the bridge combo also stops sampling and writes
        /// the new bridge type to the hardware.
        /// </summary>
        private void OnComboxAntiFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OnParameterChanged(this, e);
            if (sender.Equals(this.cbBridgeType))
            {
                OnSelectedBridgeLeadChanged(sender, e);
            }
        }


    }
}
