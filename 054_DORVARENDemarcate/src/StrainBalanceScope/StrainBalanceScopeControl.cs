/*
 * A WinForms panel for strain-balance channel settings. Initialize fills its lists from the
 * hardware's sample mode and frequency list, the bridge types and option lists of the first usable
 * channel, and any values saved in a template, which take precedence. Download writes every chosen
 * value to the channel parameters through ModifyParameter, sets up the hardware for
 * SelectedChannel, resumes scope sampling and saves a StrainBalanceParameter back through
 * DecmarcateParameterHelper. A bridge-type change, or Enter in or leaving the lead box, applies
 * that one value at once and raises SelectedScopeChanged. Every edit reports a parameter change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Channel;

namespace DORVAREN.Demarcate.StrainBalanceScope
{
    public class StrainBalanceScopeControl : ADemarcateParameterControl
    {
        /// <summary>
        /// Carries the ShowScope selectable values read from the first usable channel after a
        /// bridge or lead value has been applied; ListScope stays null until it is set.
        /// </summary>
        public class ScopeChangedEventArgs : EventArgs{
            private List<string> m_lstScope = null;

            public List<string> ListScope
            {
                get { return m_lstScope; }
                set { m_lstScope = value; }
            }
        }
        private const int BRIDGE_QUARTER = 0;
        private const int BRIDGE_HALF = 1;
        private const int BRIDGE_FULL = 2;
        private IContainer components = null;
        private ComboBox cbBridgeVoltage;
        private Label label14;
        private Label label12;
        private TextBox txtCoffie;
        private TextBox txtStrainGuageVal;
        private ComboBox cbMeasureType;
        private Label label11;
        private TextBox txtLead;
        private Label label6;
        private Label label7;
        private Label label8;
        private ComboBox cbAntiFilter;
        private Label label9;
        private ComboBox cbUpperFreqs;
        private Label label10;
        private Label label5;
        private ComboBox cbBridgeType;
        private Label label4;
        private Label label3;
        private ComboBox cbSampleMode;
        private Label label2;
        private ComboBox cbSampleFreq;
        private Label label1;

        /// <summary>
        /// Null until ReadParameterFromTemplate finds a template node or Download creates one, so
        /// Parameter can return null before either has run.
        /// </summary>
        private StrainBalanceParameter m_StrainBalanceParameter;

        /// <summary>
        /// 选中的Lead引脚数改变
        /// </summary>
        private event EventHandler<ScopeChangedEventArgs> m_SelectedScopeChanged;

        /// <summary>
        /// Explicit accessors forward to the private delegate; in the shown code it is raised only
        /// from OnSelectedBridgeLeadChanged.
        /// </summary>
        public event EventHandler<ScopeChangedEventArgs> SelectedScopeChanged
        {
            add
            {
                 m_SelectedScopeChanged += value;
            }
            remove
            {
                m_SelectedScopeChanged -= value;
            }
        }
        /// <summary>
        ///  清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not during finalization;
            // the base class then disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.cbBridgeVoltage = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.txtCoffie = new System.Windows.Forms.TextBox();
            this.txtStrainGuageVal = new System.Windows.Forms.TextBox();
            this.cbMeasureType = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtLead = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.cbAntiFilter = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbUpperFreqs = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbBridgeType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbSampleMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbSampleFreq = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbBridgeVoltage
            // 
            this.cbBridgeVoltage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBridgeVoltage.FormattingEnabled = true;
            this.cbBridgeVoltage.Location = new System.Drawing.Point(830, 6);
            this.cbBridgeVoltage.Name = "cbBridgeVoltage";
            this.cbBridgeVoltage.Size = new System.Drawing.Size(91, 20);
            this.cbBridgeVoltage.TabIndex = 51;
            this.cbBridgeVoltage.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(906, 35);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(17, 12);
            this.label14.TabIndex = 50;
            this.label14.Text = "Ω";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(522, 34);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(17, 12);
            this.label12.TabIndex = 49;
            this.label12.Text = "Ω";
            // 
            // txtCoffie
            // 
            this.txtCoffie.Location = new System.Drawing.Point(657, 31);
            this.txtCoffie.Name = "txtCoffie";
            this.txtCoffie.Size = new System.Drawing.Size(91, 21);
            this.txtCoffie.TabIndex = 48;
            this.txtCoffie.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // txtStrainGuageVal
            // 
            this.txtStrainGuageVal.Location = new System.Drawing.Point(448, 31);
            this.txtStrainGuageVal.Name = "txtStrainGuageVal";
            this.txtStrainGuageVal.Size = new System.Drawing.Size(70, 21);
            this.txtStrainGuageVal.TabIndex = 47;
            this.txtStrainGuageVal.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // cbMeasureType
            // 
            this.cbMeasureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMeasureType.FormattingEnabled = true;
            this.cbMeasureType.Location = new System.Drawing.Point(448, 6);
            this.cbMeasureType.Name = "cbMeasureType";
            this.cbMeasureType.Size = new System.Drawing.Size(91, 20);
            this.cbMeasureType.TabIndex = 46;
            this.cbMeasureType.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(154, 9);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 45;
            this.label11.Text = "Hz";
            // 
            // txtLead
            // 
            this.txtLead.Location = new System.Drawing.Point(830, 32);
            this.txtLead.Name = "txtLead";
            this.txtLead.Size = new System.Drawing.Size(70, 21);
            this.txtLead.TabIndex = 44;
            this.txtLead.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.txtLead.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownLead);
            this.txtLead.Leave += new System.EventHandler(this.OnLeaveLead);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(765, 35);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 43;
            this.label6.Text = ObdeVio.MultiLanguage.GetText(35544);// "引脚数";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(554, 35);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 12);
            this.label7.TabIndex = 42;
            this.label7.Text = ObdeVio.MultiLanguage.GetText(35471);// "应变片电阻";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(365, 35);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(77, 12);
            this.label8.TabIndex = 41;
            this.label8.Text = ObdeVio.MultiLanguage.GetText(35545);// "系数";
            // 
            // cbAntiFilter
            // 
            this.cbAntiFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntiFilter.FormattingEnabled = true;
            this.cbAntiFilter.Location = new System.Drawing.Point(258, 32);
            this.cbAntiFilter.Name = "cbAntiFilter";
            this.cbAntiFilter.Size = new System.Drawing.Size(91, 20);
            this.cbAntiFilter.TabIndex = 40;
            this.cbAntiFilter.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(187, 35);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(59, 12);
            this.label9.TabIndex = 39;
            this.label9.Text = ObdeVio.MultiLanguage.GetText(35463);// "抗混滤波";
            // 
            // cbUpperFreqs
            // 
            this.cbUpperFreqs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUpperFreqs.FormattingEnabled = true;
            this.cbUpperFreqs.Location = new System.Drawing.Point(77, 32);
            this.cbUpperFreqs.Name = "cbUpperFreqs";
            this.cbUpperFreqs.Size = new System.Drawing.Size(91, 20);
            this.cbUpperFreqs.TabIndex = 38;
            this.cbUpperFreqs.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 35);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 37;
            this.label10.Text = ObdeVio.MultiLanguage.GetText(35466);// "上限频率选择";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(765, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 36;
            this.label5.Text = ObdeVio.MultiLanguage.GetText(35546);// "桥压";
            // 
            // cbBridgeType
            // 
            this.cbBridgeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBridgeType.FormattingEnabled = true;
            this.cbBridgeType.Items.AddRange(new object[] {
            ObdeVio.MultiLanguage.GetText(35310),
            ObdeVio.MultiLanguage.GetText(35309),
            ObdeVio.MultiLanguage.GetText(35308)});
            this.cbBridgeType.Location = new System.Drawing.Point(657, 6);
            this.cbBridgeType.Name = "cbBridgeType";
            this.cbBridgeType.Size = new System.Drawing.Size(91, 20);
            this.cbBridgeType.TabIndex = 35;
            this.cbBridgeType.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(554, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 34;
            this.label4.Text =ObdeVio.MultiLanguage.GetText(35339);// "桥路制式";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(365, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 33;
            this.label3.Text = ObdeVio.MultiLanguage.GetText(35472);// "测量方式";
            // 
            // cbSampleMode
            // 
            this.cbSampleMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleMode.FormattingEnabled = true;
            this.cbSampleMode.Items.AddRange(new object[] {
            ObdeVio.MultiLanguage.GetText(35315),
            ObdeVio.MultiLanguage.GetText(35316) ,
            ObdeVio.MultiLanguage.GetText(35317)});
            this.cbSampleMode.Location = new System.Drawing.Point(258, 6);
            this.cbSampleMode.Name = "cbSampleMode";
            this.cbSampleMode.Size = new System.Drawing.Size(91, 20);
            this.cbSampleMode.TabIndex = 32;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(187, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 31;
            this.label2.Text = ObdeVio.MultiLanguage.GetText(35460);// "采集模式";
            // 
            // cbSampleFreq
            // 
            this.cbSampleFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleFreq.FormattingEnabled = true;
            this.cbSampleFreq.Location = new System.Drawing.Point(70, 6);
            this.cbSampleFreq.Name = "cbSampleFreq";
            this.cbSampleFreq.Size = new System.Drawing.Size(71, 20);
            this.cbSampleFreq.TabIndex = 30;
            this.cbSampleFreq.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 29;
            this.label1.Text = ObdeVio.MultiLanguage.GetText(35459);// "采样频率";
            // 
            // StrainBalanceScopeControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cbBridgeVoltage);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.txtCoffie);
            this.Controls.Add(this.txtStrainGuageVal);
            this.Controls.Add(this.cbMeasureType);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.txtLead);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cbAntiFilter);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbUpperFreqs);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbBridgeType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbSampleMode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbSampleFreq);
            this.Controls.Add(this.label1);
            this.Name = "StrainBalanceScopeControl";
            this.Size = new System.Drawing.Size(910, 56);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region 构造函数
        /// <summary>
        /// 动态应变参数配置控件
        /// </summary>
        public StrainBalanceScopeControl()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Only forwards to the base class; Initialize copies the value into Enabled, so false
        /// disables the whole panel.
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

        #region 方法:Download
        /// <summary>
        /// 下载仪器参数到仪器上
        /// </summary>
        public override void Download()
        {
            int instrumentTypeId = 0;
            int instrumentNumber = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrumentTypeId, out instrumentNumber);
            // This show-parameter list for the default instrument is fetched once and passed to
            // every ModifyParameter call that follows.
            List<ShowParamInfo> lstShowParam = DemarcateEnv.Instance.GetShowParamList(instrumentTypeId, instrumentNumber, 2);

            // Sampling is stopped before the frequency and channel parameters change, and
            // ForceScopeSample restarts it only after SetupHardWare has applied them.
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            // Tag holds the array stored by Initialize, in the same order as the items, so
            // SelectedIndex indexes straight into it. With an empty array or no selection the sample
            // rate is left unchanged.
            float[] avaliableSampleFreqs = cbSampleFreq.Tag as float[];
            if(avaliableSampleFreqs.Length>0 && cbSampleFreq.SelectedIndex >= 0)
            {
                // Example: Tag {500, 1000, 2000} with SelectedIndex 2 sets the sample rate to
                // 2000.
                float sampleFreq = avaliableSampleFreqs[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(sampleFreq);//设置采集频率
            }//if

            //设置桥路制式,只需要设置第一个参数
            if (cbBridgeType.Tag is Dictionary<string,DemarcateBridgeType>)
            {
                // The Tag dictionary maps each displayed key to a DemarcateBridgeType whose
                // InnerName is the value written; if the displayed text is not a key, no bridge
                // type is written.
                Dictionary<string, DemarcateBridgeType> dictInfo = cbBridgeType.Tag as Dictionary<string, DemarcateBridgeType>;
                string innerCode = cbBridgeType.Text;
                if (dictInfo.ContainsKey(innerCode))
                {
                    //可能是四分之一桥路，二分之一桥路或全桥工作制式
                    ModifyParameter(dictInfo[innerCode].InnerName, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeType, lstShowParam);
                }//if
            }
            else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
            {
                // Reached only when Tag holds no such dictionary, which in this code means
                // Initialize returned before setting it; the display text is compared with the
                // quarter and half strings, and any other text counts as full bridge.
                ModifyParameter(DemarcateEnv.BridgeQuarter, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeType, lstShowParam);
            }
            else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
            {
                ModifyParameter(DemarcateEnv.BridgeHalf, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeType, lstShowParam);
            }
            else
            {
                ModifyParameter(DemarcateEnv.BridgeFull, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeType, lstShowParam);
            }//if

            // ModifyParameter is given either a plain string or the control itself, and each call
            // changes one channel parameter in lstShowParam.
            ModifyParameter(cbBridgeVoltage.Text, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeVoltage, lstShowParam);
            ModifyParameter(cbUpperFreqs, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.UpperFrequence, lstShowParam);
            ModifyParameter(cbAntiFilter, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.AntiFilter, lstShowParam);
            ModifyParameter(txtStrainGuageVal, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.StrainGuage, lstShowParam);
            ModifyParameter(txtCoffie, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.Coffie, lstShowParam);
            ModifyParameter(txtLead, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.Lead, lstShowParam);

            // SetupHardWare applies the modified parameters to SelectedChannel; listeners are told
            // of the download before sampling resumes.
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            OnParameterDownloaded(this, EventArgs.Empty);

            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            //应用到文件中
            if (m_StrainBalanceParameter == null)
            {
                m_StrainBalanceParameter = new StrainBalanceParameter();
            }
            // The rate is read back from the hardware rather than from the combo box, so the saved
            // value is whatever the hardware reports after ChangeSampleFreq.
            m_StrainBalanceParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // Index 0 is single, 1 continuous and 2 split; any other index, such as -1, keeps the
            // mode the object already held.
            switch (cbSampleMode.SelectedIndex)
            {
                case 0:
                    m_StrainBalanceParameter.SampleMode = ChannelSample.ChannelSampleInfo.SampleModes.SAMPLEMODE_SINGLE;
                    break;
                case 1:
                    m_StrainBalanceParameter.SampleMode = ChannelSample.ChannelSampleInfo.SampleModes.SAMPLEMODE_CONTINUOUS;
                    break;
                case 2:
                    m_StrainBalanceParameter.SampleMode = ChannelSample.ChannelSampleInfo.SampleModes.SAMPLEMODE_SPLIT;
                    break;
            }//switch
            m_StrainBalanceParameter.MeasureType = HardChannel.MeasureKind.MEASURE_FORCEBALANU;

            // The saved bridge type uses the display-string comparison, not the dictionary's
            // InnerName, so any key other than the quarter or half strings is saved as BridgeFull;
            // IsSavedBridgeType maps this back when loading.
            if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
            {
                m_StrainBalanceParameter.BridgeType = DemarcateEnv.BridgeQuarter;
            }
            else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
            {
                m_StrainBalanceParameter.BridgeType = DemarcateEnv.BridgeHalf;
            }
            else
            {
                m_StrainBalanceParameter.BridgeType = DemarcateEnv.BridgeFull;
            }//if
            // The remaining settings are stored exactly as displayed, so Initialize can put them
            // straight back into Text.
            m_StrainBalanceParameter.BridgeVoltage = cbBridgeVoltage.Text;
            m_StrainBalanceParameter.UpperFrequence = cbUpperFreqs.Text;
            m_StrainBalanceParameter.AntiFilter = cbAntiFilter.Text;
            m_StrainBalanceParameter.StrainGuage = txtStrainGuageVal.Text;
            m_StrainBalanceParameter.Coffie = txtCoffie.Text;
            m_StrainBalanceParameter.Lead = txtLead.Text;

            DecmarcateParameterHelper.ReadParameter(instrumentTypeId, DecmarcateItemName);
            // The file is saved under the instrument type and DecmarcateItemName, the same key
            // ReadParameterFromTemplate reads.
            DecmarcateParameterHelper.SaveParameter(instrumentTypeId, DecmarcateItemName, m_StrainBalanceParameter);
        }
        #endregion

        #region 方法:Initialize
        /// <summary>
        /// 初始化窗体
        /// </summary>
        public override void Initialize()
        {
            Enabled = DisplayMode;
            // While unhooked, setting SelectedIndex below cannot run OnSelectedBridgeLeadChanged
            // and write to the hardware during filling; the method's final statement hooks it up
            // again.
            cbBridgeType.SelectedIndexChanged -= this.OnSelectedIndexChanged;

            // The template is read first so that its values can override the hardware defaults
            // chosen below.
            ReadParameterFromTemplate();

            //采集频点
            int iSample = DemarcateEnv.Instance.HardWare.GetSampleMode();
            //对于应变平衡这个设为连续模式
            if (iSample == 2)
                cbSampleMode.SelectedIndex = 1;
            // Hardware mode 1 selects index 0 (single), 3 selects index 2 (split), and 2 or any
            // other value selects index 1 (continuous); the box is then disabled, so the user
            // cannot change the mode here.
            switch (iSample)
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

            // The raw list goes into Tag, and Download indexes it with SelectedIndex, so the items
            // must be added in exactly this order.
            float[] avaliablequeies = DemarcateEnv.Instance.HardWare.GetSampleFreqList(iSample);
            cbSampleFreq.Tag = avaliablequeies;

            int selectedIndex = -1;
            float queRate;
            cbSampleFreq.Items.Clear();
            for (int i = 0; i < avaliablequeies.Length; i++)
            {
                queRate = avaliablequeies[i];
                // Example: 500 shows as "500", 2500 as "2.5K" and 2000000 as "2M".
                if (queRate < 1000)
                {//低于1千hz
                    cbSampleFreq.Items.Add(queRate.ToString());
                }
                else if (queRate < 1000 * 1000)
                {
                    cbSampleFreq.Items.Add(string.Format("{0}K", queRate / 1000));
                }
                else
                {
                    cbSampleFreq.Items.Add(string.Format("{0}M", queRate / 1000 / 1000));
                }//if
                // The current hardware rate preselects its entry; a template rate that appears in
                // the list then replaces it, and if neither matches, -1 leaves no selection.
                if (queRate == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                    selectedIndex = i;
            }//for
            //设置为读的配置文件中的数据
            if((m_StrainBalanceParameter != null) && (m_StrainBalanceParameter.SampleFrequency > 0))
            {
                for (int i = 0; i < avaliablequeies.Length; i++)
                {
                    if (m_StrainBalanceParameter.SampleFrequency == avaliablequeies[i])
                    {//找到了采样频率
                        selectedIndex = i;
                        break;
                    }//if
                }//for
            }
            cbSampleFreq.SelectedIndex = selectedIndex;

            //测量类型
            cbMeasureType.Items.Clear();
            // Strain balance is the only measure type offered, and Download always saves it as
            // MEASURE_FORCEBALANU.
            cbMeasureType.Items.Add(ObdeVio.MultiLanguage.GetText(35543));// "应变平衡");
            cbMeasureType.SelectedIndex = 0;

            // The first usable channel supplies the bridge types and option lists; with none, the
            // method returns and the remaining controls keep their earlier contents.
            List<HardChannel> lstUseful = DemarcateEnv.Instance.UsefullChannels(2);
            if (lstUseful.Count < 1)
            {
                return;
            }//if
            // Items follow the dictionary's key order; Tag keeps the dictionary so that Download
            // and the bridge handler can look up InnerName by the displayed key.
            Dictionary<string, DemarcateBridgeType> dictBridgeType = DemarcateEnv.Instance.ReadBridgeTypes(lstUseful[0]);
            cbBridgeType.Items.Clear();
            foreach (string key in dictBridgeType.Keys)
            {
                cbBridgeType.Items.Add(key);
            }//foreach
            cbBridgeType.Tag = dictBridgeType;

            #region 桥路线制式
            if ((m_StrainBalanceParameter != null) &&  
                !string.IsNullOrEmpty(m_StrainBalanceParameter.BridgeType))
            {
                // Counts key positions until a match. Example: keys A, B, C matching B selects 1;
                // with no match the loop ends on the last key and selects 2, and an empty
                // dictionary leaves -1.
                int selectedIndex2 = -1;
                foreach (string key in dictBridgeType.Keys)
                {
                    selectedIndex2++;
                    if (IsSavedBridgeType(key, m_StrainBalanceParameter.BridgeType))
                    {
                        break;
                    }//if
                }//foreach
                cbBridgeType.SelectedIndex = selectedIndex2;
            }
            else
            {
                // Without a saved bridge type, the last item is selected by default.
                if (cbBridgeType.Items.Count > 0)
                {
                    //默认是最后一个
                    cbBridgeType.SelectedIndex = cbBridgeType.Items.Count - 1;
                }
            }//if
            #endregion

            // Each list is filled from the channel's options, then a saved template value replaces
            // the displayed choice.
            BindCombobox(cbUpperFreqs, lstUseful[0], Channel.HardChannel.ChannelParameterIds.ChannelParameterId.UpperFrequence);
            if ((m_StrainBalanceParameter != null) && 
                !string.IsNullOrEmpty(m_StrainBalanceParameter.UpperFrequence))
            {
                cbUpperFreqs.Text = m_StrainBalanceParameter.UpperFrequence;
            }
            
            BindCombobox(cbAntiFilter, lstUseful[0], Channel.HardChannel.ChannelParameterIds.ChannelParameterId.AntiFilter);
            if ((m_StrainBalanceParameter != null) &&
                !string.IsNullOrEmpty(m_StrainBalanceParameter.AntiFilter))
            {
                cbAntiFilter.Text = m_StrainBalanceParameter.AntiFilter;
            }

            BindCombobox(cbBridgeVoltage, lstUseful[0], Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeVoltage);
            if ((m_StrainBalanceParameter != null) &&
                !string.IsNullOrEmpty(m_StrainBalanceParameter.BridgeVoltage))
            {
                cbBridgeVoltage.Text = m_StrainBalanceParameter.BridgeVoltage;
            }

            //应变片电阻
            if ((m_StrainBalanceParameter != null) &&
                !string.IsNullOrEmpty(m_StrainBalanceParameter.StrainGuage))
            {
                // Each text box takes the saved template value if there is one, otherwise the
                // channel's current value through BindTextBox.
                txtStrainGuageVal.Text = m_StrainBalanceParameter.StrainGuage;
            }
            else
            {
                BindTextBox(txtStrainGuageVal, lstUseful[0], Channel.HardChannel.ChannelParameterIds.ChannelParameterId.StrainGuage);
            }

            //桥臂系数
            if ((m_StrainBalanceParameter != null) &&
                !string.IsNullOrEmpty(m_StrainBalanceParameter.Coffie))
            {
                txtCoffie.Text = m_StrainBalanceParameter.Coffie;
            }
            else
            {
                BindTextBox(txtCoffie, lstUseful[0], Channel.HardChannel.ChannelParameterIds.ChannelParameterId.Coffie);
            }

            //引线电阻
            if ((m_StrainBalanceParameter != null) &&
                !string.IsNullOrEmpty(m_StrainBalanceParameter.Lead))
            {
                txtLead.Text = m_StrainBalanceParameter.Lead;
            }
            else
            {
                BindTextBox(txtLead, lstUseful[0], Channel.HardChannel.ChannelParameterIds.ChannelParameterId.Lead);
            }
            cbBridgeType.SelectedIndexChanged += this.OnSelectedIndexChanged;
        }
        #endregion
        /// <summary>
        /// Tells whether a bridge type key matches the bridge type value saved in the template.
        /// </summary>
        private static bool IsSavedBridgeType(string key, string savedType)
        {
            // Matches a key that equals the saved value directly, or maps the BridgeQuarter,
            // BridgeHalf or BridgeFull value that Download saves back to its display string.
            // Example: a saved BridgeFull matches the first key that is neither the quarter nor
            // the half string.
            if (key == savedType) return true;
            if (savedType == DemarcateEnv.BridgeQuarter) return key == DemarcateEnv.StringBridgeQuarter;
            if (savedType == DemarcateEnv.BridgeHalf) return key == DemarcateEnv.StringBridgeHalf;
            if (savedType == DemarcateEnv.BridgeFull) return key != DemarcateEnv.StringBridgeQuarter && key != DemarcateEnv.StringBridgeHalf;
            return false;
        }
        /// <summary>
        /// 从模板文件中读取通道配置信息
        /// </summary>
        private void ReadParameterFromTemplate()
        {
            int instrumentTypeId;
            int instrumentNumber;
            // Instrument info comes from SysMainController here; Download gets it from
            // DemarcateEnv.Instance.
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out instrumentTypeId, out instrumentNumber);
            XmlNode xmlNode = DecmarcateParameterHelper.ReadParameter(instrumentTypeId, DecmarcateItemName);
            // With no node, m_StrainBalanceParameter keeps whatever it held before, which may be
            // null.
            if (xmlNode != null)
            {
                m_StrainBalanceParameter = new StrainBalanceParameter();
                m_StrainBalanceParameter.FromXmlNode(xmlNode);
            }
        }
        #region 事件:OnSelectedBridgeChanged
        /// <summary>
        /// Shared by the bridge-type change and the lead commit: it applies only the sender's
        /// value, sets up the hardware, resumes sampling and publishes the new ShowScope list.
        /// </summary>
        private void OnSelectedBridgeLeadChanged(object sender, EventArgs e)
        {
            int instrumentTypeId = 0;
            int instrumentNumber = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrumentTypeId, out instrumentNumber);
            #region 桥路制式
            List<ShowParamInfo> lstShowParam = DemarcateEnv.Instance.GetShowParamList(instrumentTypeId, instrumentNumber, 2);

            DemarcateEnv.Instance.SysMainController.StopSample(false);
            
            //设置桥路制式,只需要设置第一个参数
            if (sender.Equals(cbBridgeType))
            {
                Dictionary<string, DemarcateBridgeType> dictInfo = cbBridgeType.Tag as Dictionary<string, DemarcateBridgeType>;
                string selected = cbBridgeType.SelectedItem as string;
                // Same lookup as in Download, with null checks because SelectedItem or Tag may be
                // missing; otherwise it falls back to comparing display strings.
                if (dictInfo != null && selected != null && dictInfo.ContainsKey(selected))
                {
                    ModifyParameter(dictInfo[selected].InnerName, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeType, lstShowParam);
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeQuarter)
                {
                    ModifyParameter(DemarcateEnv.BridgeQuarter, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeType, lstShowParam);
                }
                else if (cbBridgeType.SelectedItem.ToString() == DemarcateEnv.StringBridgeHalf)
                {
                    ModifyParameter(DemarcateEnv.BridgeHalf,Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeType, lstShowParam);
                }
                else
                {
                    ModifyParameter(DemarcateEnv.BridgeFull, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.BridgeType, lstShowParam);
                }//if
                #endregion
            }
            else if(sender.Equals(txtLead))
            {
                #region 桥路引线
                List<HardChannel> lstUsefull = DemarcateEnv.Instance.UsefullChannels();
                // The channel's current lead value is compared with the text. When they are equal,
                // sampling, stopped above, is restarted and the method returns without
                // SetupHardWare or the event.
                string sOldValue = DemarcateEnv.Instance.GetParamValue(lstUsefull[0], (int)Channel.HardChannel.ChannelParameterIds.ChannelParameterId.Lead);
                if (sOldValue == txtLead.Text)
                {
                    DemarcateEnv.Instance.SysMainController.ForceScopeSample();
                    return;
                }
                ModifyParameter(txtLead, Channel.HardChannel.ChannelParameterIds.ChannelParameterId.Lead, lstShowParam);
                #endregion 
            }
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            List<HardChannel> lstUseful2 = DemarcateEnv.Instance.UsefullChannels(2);
            #region 发出事件
            // The selectable ShowScope values of the first usable channel are read only after
            // SetupHardWare, so subscribers receive the list for the newly applied bridge or lead
            // value.
            List<string> lstScope = DemarcateEnv.Instance.GetParamSelectValue(lstUseful2[0], (int)Channel.HardChannel.ChannelParameterIds.ChannelParameterId.ShowScope);
            ScopeChangedEventArgs eExt = new ScopeChangedEventArgs();
            eExt.ListScope = lstScope;
            m_SelectedScopeChanged(this,eExt);
            #endregion
        }
        #endregion

        public override ADemarcateDeviceParameter Parameter
        {
            // Can be null until a template has been read or Download has run.
            get { return m_StrainBalanceParameter; }
        }

        #region 事件:OnSelectedIndexChanged
        /// <summary>
        /// Every list change is reported as a parameter change, but only the bridge type is applied
        /// at once; the other lists wait for Download. cbSampleMode has no handler attached.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            OnParameterChanged(this, e);
            if (sender.Equals(cbBridgeType))
            {
                OnSelectedBridgeLeadChanged(sender, e);
            }
        }
        #endregion

        #region 事件:OnTextChanged
        /// <summary>
        /// Text edits are only reported; the lead value is applied on Enter or when the box loses
        /// focus.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            OnParameterChanged(this, e);
        }
        #endregion

        #region 事件:OnKeyDown
        private void OnKeyDownLead(object sender, KeyEventArgs e)
        {
            if (sender.Equals(txtLead))
            {
                // KeyData includes modifier keys, so only Enter with no modifier held matches;
                // Shift+Enter does not.
                if (e.KeyData == Keys.Enter)
                {
                    OnSelectedBridgeLeadChanged(sender, e);
                }//if
            }//if
        }
        #endregion 

        #region 事件:OnLeave
        /// <summary>
        /// After Enter has applied a value, leaving the box calls the handler again, finds the
        /// value unchanged and only restarts sampling.
        /// </summary>
        private void OnLeaveLead(object sender, EventArgs e)
        {
            if (sender.Equals(txtLead))
            {
                OnSelectedBridgeLeadChanged(sender, e);
            }//if
        }
        #endregion
    }
}
