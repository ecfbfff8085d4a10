/*
 * Provides the settings panel for the low-pass filter calibration item. Initialize loads the saved
 * template values and fills the controls from the hardware and from the first usable channel,
 * letting saved values take precedence. Download stops sampling, pushes the chosen sample
 * frequency and each control's value to the hardware, then raises the downloaded event. It then
 * saves the values under the item name they were read from. m_FilterParameter carries the saved
 * values between these steps and is exposed through Parameter.
 */
using System;
using System.Collections.Generic; 
using DORVAREN.Demarcate;
using System.Xml;
using DORVAREN.Demarcate.LowerFilter;

namespace DORVAREN.Demarcate.LowerFilter
{ 
    /// <summary>
    /// 低通滤波通道参数配置控件
    /// </summary>
    public partial class LowerFilterParameterControl : ADemarcateParameterControl
    {
        /// <summary>
        /// 滤波参数
        /// </summary>
        private LowerFilterParameter m_FilterParameter = null;
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public LowerFilterParameterControl()
        {
            // Creates the child controls and wires their events; Initialize and Download assume
            // the controls exist.
            InitializeComponent();
        }
        /// <summary>
        /// 当前的显示模式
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
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // The whole panel, including controls enabled further down, is usable only when
            // DisplayMode is true.
            this.Enabled = DisplayMode;//不是演示模式进来的时候 整个Tab页面是不可见
            // Must run before the controls are filled, because each saved value read here takes
            // precedence over the hardware or channel default below.
            ReadParameterFromTemplate(); 

            int index = DemarcateEnv.Instance.HardWare.GetSampleMode();
            // Hardware modes 1, 2 and 3 map to combo items 0, 1 and 2, and any other value shows
            // item 1; Download applies the reverse mapping.
            if (index == 1)
            {
                cbSampleMode.SelectedIndex = 0;
            }
            else if (index == 2)
            {
                cbSampleMode.SelectedIndex = 1;
            }
            else if (index == 3)
            {
                cbSampleMode.SelectedIndex = 2;
            }
            else
            {
                cbSampleMode.SelectedIndex = 1;
            }
            // The mode is only displayed; it cannot be changed from this panel.
            cbSampleMode.Enabled = false;
            float[] sampleFreqs = DemarcateEnv.Instance.HardWare.GetSampleFreqList();
            // The raw frequencies are kept in Tag so Download can map SelectedIndex back to the
            // exact float instead of parsing the formatted label.
            cbSampleFreq.Tag = sampleFreqs;
            int selectedIndex = -1;
            cbSampleFreq.Items.Clear();
            for (int i = 0; i < sampleFreqs.Length; i++)
            {
                float sampleFreq = sampleFreqs[i];
                // Labels are scaled by range: 500 shows as "500", 2000 as "2K" and 2500000 as
                // "2.5M".
                if (sampleFreq < 1000f)
                {
                    cbSampleFreq.Items.Add(sampleFreq.ToString());
                }
                else if (sampleFreq < 1000000f)
                {
                    cbSampleFreq.Items.Add(string.Format("{0}K", sampleFreq / 1000f));
                }
                else
                {
                    cbSampleFreq.Items.Add(string.Format("{0}M", sampleFreq / 1000000f));
                }
                // The hardware's current frequency is preselected by exact float equality.
                if (sampleFreq == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                {
                    selectedIndex = i;
                }
            }
            // A positive saved frequency that is in the list replaces the hardware choice; a saved
            // value not in the list leaves the hardware choice in place.
            if (m_FilterParameter != null && m_FilterParameter.SampleFrequency > 0)
            {
                for (int i = 0; i < sampleFreqs.Length; i++)
                {
                    if (m_FilterParameter.SampleFrequency == sampleFreqs[i])
                    {
                        selectedIndex = i;
                        break;
                    }
                }
            }
            // If nothing matched, the index is -1 and no item is selected; Download then skips the
            // frequency change.
            cbSampleFreq.SelectedIndex = selectedIndex;
                         
            cbMeasureType.Items.Clear();
            //仅处理电压
            cbMeasureType.Items.Add(ObdeVio.MultiLanguage.GetText(35467)); //电压
            // Only one measure type is offered, matching the MeasureType of 0 that Download
            // stores.
            cbMeasureType.SelectedIndex = 0; 
             
            //获取可用通道,检查其测量类型及量程相同
            List<Channel.HardChannel> usefullChannels = DemarcateEnv.Instance.UsefullChannels(0);
            // Every control below is filled from the first channel, so with none available they
            // stay empty.
            if (usefullChannels.Count < 1)
            {
                return;
            }
            // Each combo box is first filled from the first channel and then set to the saved text
            // if there is one; the number passed here must match the one Download passes to
            // ModifyParameter for the same control.
            BindCombobox(cbInputMode, usefullChannels[0], 12);
            if (m_FilterParameter != null && !string.IsNullOrEmpty(m_FilterParameter.InputMode))
            {
                cbInputMode.Text = m_FilterParameter.InputMode;
            }

            BindCombobox(cbAntiFilter, usefullChannels[0], 14);
            if (m_FilterParameter != null && !string.IsNullOrEmpty(m_FilterParameter.AntiFilter))
            {
                cbAntiFilter.Text = m_FilterParameter.AntiFilter;
            }
            
            // The text box is bound from the channel only when there is no saved text, instead of
            // being bound first and then overridden.
            if (m_FilterParameter != null && !string.IsNullOrEmpty(m_FilterParameter.Coffie))
            {
                txtCoffie.Text = m_FilterParameter.Coffie;
            }
            else
            {
                BindTextBox(txtCoffie, usefullChannels[0], 6);
            }

            BindCombobox(cbScope, usefullChannels[0], 90);
            if (m_FilterParameter != null && !string.IsNullOrEmpty(m_FilterParameter.Scope))
            {
                cbScope.Text = m_FilterParameter.Scope;
            }
            BindCombobox(cbFilterType, usefullChannels[0], 82);
            if (m_FilterParameter != null && !string.IsNullOrEmpty(m_FilterParameter.FilterType))
            {
                cbFilterType.Text = m_FilterParameter.FilterType;
            } 

        }

        /// <summary>
        /// 下载
        /// </summary>
        public override void Download()
        {  
            //设置采样频率，采集模式 
            int nSampleMode = DemarcateEnv.Instance.HardWare.GetSampleMode();

            int instrumentIndex = 0;
            int mothinstrumentIndex = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrumentIndex, out mothinstrumentIndex);
            List<Channel.ShowParamInfo> showParams = DemarcateEnv.Instance.GetShowParamList(instrumentIndex, mothinstrumentIndex, 0);
            
            // Sampling is stopped before the frequency and channel parameters change;
            // ForceScopeSample runs only after SetupHardWare.
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            float[] sampleFreqs = cbSampleFreq.Tag as float[];
            // Guards against Initialize not having filled Tag and against SelectedIndex being -1,
            // either of which would break the lookup.
            if (sampleFreqs != null && sampleFreqs.Length > 0 && cbSampleFreq.SelectedIndex >= 0)
            {
                float sampleFreq = sampleFreqs[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(sampleFreq);
            }

            // Each control's value goes into showParams under the same number Initialize used to
            // fill it, so these calls must stay paired with the BindCombobox and BindTextBox
            // calls.
            ModifyParameter(cbInputMode, 12, showParams);         
            ModifyParameter(cbAntiFilter, 14, showParams);
            ModifyParameter(txtCoffie, 6, showParams);
            ModifyParameter(cbScope, 90, showParams);
            ModifyParameter(cbFilterType, 82, showParams);

            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            // Listeners are notified after the hardware is set up and before the values are saved.
            OnParameterDownloaded(this, EventArgs.Empty);

            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            if (m_FilterParameter == null)
            {
                // Created here when no template node was found, so the first download still
                // produces a saved parameter.
                m_FilterParameter = new LowerFilterParameter();
            }
            //低通
            m_FilterParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // Reverse of the Initialize mapping: items 0, 1 and 2 store 1, 2 and 3, and any other
            // index leaves SampleMode unchanged.
            switch (cbSampleMode.SelectedIndex)
            {
                case 0://实时模式
                    m_FilterParameter.SampleMode = 1;
                    break;
                case 1://历史模式
                    m_FilterParameter.SampleMode = 2;
                    break;
                case 2://混合模式
                    m_FilterParameter.SampleMode = 3;
                    break;
            }

            m_FilterParameter.MeasureType = 0;
            m_FilterParameter.InputMode = cbInputMode.Text;
            m_FilterParameter.AntiFilter = cbAntiFilter.Text;
            m_FilterParameter.Coffie = txtCoffie.Text;
            m_FilterParameter.Scope = cbScope.Text;
            m_FilterParameter.FilterType = cbFilterType.Text;

            DecmarcateParameterHelper.ReadParameter(instrumentIndex, DecmarcateItemName); //得到模块的xmlnode，同时构造ParameterDictionary;
            // Saved under DecmarcateItemName, the name ReadParameterFromTemplate loads, so the
            // next Initialize restores these values.
            DecmarcateParameterHelper.SaveParameter(instrumentIndex, DecmarcateItemName, m_FilterParameter);

        }
        /// <summary>
        /// 从配置模板中读取参数
        /// </summary>
        private void ReadParameterFromTemplate()
        {
            //滤波参数
            int instrumentIndex, mothinstrumentIndex;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out instrumentIndex, out mothinstrumentIndex);
            XmlNode amplifyNode = DecmarcateParameterHelper.ReadParameter(instrumentIndex, DecmarcateItemName);
            // Without a node m_FilterParameter is left as it was; while it is null, Initialize
            // uses hardware and channel defaults throughout.
            if (amplifyNode != null)
            {
                m_FilterParameter = new LowerFilterParameter();
                m_FilterParameter.FromXmlNode(amplifyNode);
            }
        }
        /// <summary>
        /// 低通滤波模块参数
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            // Null until a template node has been read or Download has run.
            get { return m_FilterParameter; }
        }

        /// <summary>
        /// combobox值变化的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnComboboxSelectedChanged(object sender, EventArgs e)
        {
            // Every combo box is wired to this handler, so selections set in code during
            // Initialize can also raise the parameter-changed event.
            OnParameterChanged(this, e);
        }
        /// <summary>
        /// 灵敏度的值变化时的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCoffie_TextChanged(object sender, EventArgs e)
        {
            // Raised on every text change, including the text set during Initialize.
            OnParameterChanged(this, e);
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbMeasureType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.cbSampleMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbSampleFreq = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbAntiFilter = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbScope = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtCoffie = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbInputMode = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbFilterType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbMeasureType
            // 
            this.cbMeasureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMeasureType.FormattingEnabled = true;
            this.cbMeasureType.Location = new System.Drawing.Point(539, 6);
            this.cbMeasureType.Name = "cbMeasureType";
            this.cbMeasureType.Size = new System.Drawing.Size(91, 20);
            this.cbMeasureType.TabIndex = 34;
            this.cbMeasureType.SelectedIndexChanged += new System.EventHandler(this.OnComboboxSelectedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(434, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 33;
            this.label3.Text = ObdeVio.MultiLanguage.GetText(35472); 
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(186, 9);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 32;
            this.label11.Text = "Hz";
            // 
            // cbSampleMode
            // 
            this.cbSampleMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleMode.FormattingEnabled = true;
            this.cbSampleMode.Items.AddRange(new object[] {
            ObdeVio.MultiLanguage.GetText(35315),
            ObdeVio.MultiLanguage.GetText(35316),
            ObdeVio.MultiLanguage.GetText(35317)});
            this.cbSampleMode.Location = new System.Drawing.Point(323, 6);
            this.cbSampleMode.Name = "cbSampleMode";
            this.cbSampleMode.Size = new System.Drawing.Size(91, 20);
            this.cbSampleMode.TabIndex = 31;
            this.cbSampleMode.SelectedIndexChanged += new System.EventHandler(this.OnComboboxSelectedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(219, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 30;
            this.label2.Text = ObdeVio.MultiLanguage.GetText(35460); 
            // 
            // cbSampleFreq
            // 
            this.cbSampleFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleFreq.FormattingEnabled = true;
            this.cbSampleFreq.Location = new System.Drawing.Point(109, 6);
            this.cbSampleFreq.Name = "cbSampleFreq";
            this.cbSampleFreq.Size = new System.Drawing.Size(71, 20);
            this.cbSampleFreq.TabIndex = 29;
            this.cbSampleFreq.SelectedIndexChanged += new System.EventHandler(this.OnComboboxSelectedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 28;
            this.label1.Text = ObdeVio.MultiLanguage.GetText(35459); 
            // 
            // cbAntiFilter
            // 
            this.cbAntiFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntiFilter.FormattingEnabled = true;
            this.cbAntiFilter.Location = new System.Drawing.Point(109, 33);
            this.cbAntiFilter.Name = "cbAntiFilter";
            this.cbAntiFilter.Size = new System.Drawing.Size(91, 20);
            this.cbAntiFilter.TabIndex = 43;
            this.cbAntiFilter.SelectedIndexChanged += new System.EventHandler(this.OnComboboxSelectedChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 36);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 42;
            this.label9.Text = ObdeVio.MultiLanguage.GetText(35463); 
            // 
            // cbScope
            // 
            this.cbScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbScope.FormattingEnabled = true;
            this.cbScope.Location = new System.Drawing.Point(499, 33);
            this.cbScope.Name = "cbScope";
            this.cbScope.Size = new System.Drawing.Size(91, 20);
            this.cbScope.TabIndex = 45;
            this.cbScope.SelectedIndexChanged += new System.EventHandler(this.OnComboboxSelectedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(434, 36);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 44;
            this.label6.Text = ObdeVio.MultiLanguage.GetText(35465); 
            // 
            // txtCoffie
            // 
            this.txtCoffie.Location = new System.Drawing.Point(355, 33);
            this.txtCoffie.Name = "txtCoffie";
            this.txtCoffie.Size = new System.Drawing.Size(75, 21);
            this.txtCoffie.TabIndex = 47;
            this.txtCoffie.TextChanged += new System.EventHandler(this.OnCoffie_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(219, 36);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 12);
            this.label7.TabIndex = 46;
            this.label7.Text = ObdeVio.MultiLanguage.GetText(35471); 
            // 
            // cbInputMode
            // 
            this.cbInputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInputMode.FormattingEnabled = true;
            this.cbInputMode.Location = new System.Drawing.Point(741, 6);
            this.cbInputMode.Name = "cbInputMode";
            this.cbInputMode.Size = new System.Drawing.Size(91, 20);
            this.cbInputMode.TabIndex = 49;
            this.cbInputMode.SelectedIndexChanged += new System.EventHandler(this.OnComboboxSelectedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(637, 10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 48;
            this.label4.Text = ObdeVio.MultiLanguage.GetText(35462); 
            // 
            // cbFilterType
            // 
            this.cbFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterType.FormattingEnabled = true;
            this.cbFilterType.Location = new System.Drawing.Point(741, 33);
            this.cbFilterType.Name = "cbFilterType";
            this.cbFilterType.Size = new System.Drawing.Size(91, 20);
            this.cbFilterType.TabIndex = 51;
            this.cbFilterType.SelectedIndexChanged += new System.EventHandler(this.OnComboboxSelectedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(637, 36);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 12);
            this.label5.TabIndex = 50;
            this.label5.Text = ObdeVio.MultiLanguage.GetText(35510); 
            // 
            // LowerFilterParameterControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cbFilterType);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbInputMode);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtCoffie);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cbScope);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cbAntiFilter);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbMeasureType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.cbSampleMode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbSampleFreq);
            this.Controls.Add(this.label1);
            this.Name = "LowerFilterParameterControl";
            this.Size = new System.Drawing.Size(834, 60);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
