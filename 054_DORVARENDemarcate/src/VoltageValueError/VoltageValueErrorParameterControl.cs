/*
 * A Windows Forms panel for the voltage-value-error calibration item that shows sample mode,
 * sample frequency, measure type, input type, FFT upper frequency, anti-alias filter and
 * sensitivity coefficient, and pushes them to the hardware. Initialize must run before Download:
 * it loads any saved template into m_decmarcateParameter, fills the lists from the hardware and
 * the first usable channel, and stores the frequency table in cbSampleFreq.Tag, which Download
 * indexes by the selected position. Download applies the settings, reconfigures the selected
 * channel, restarts scope sampling and saves the values back, so the next Initialize restores
 * them.
 */
namespace DORVAREN.Demarcate.VoltageValueError
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using Channel;
    using System.Xml;
    using ObdeVio;

    /// <summary>
    /// 电压值误差参数调整控件。
    /// </summary>
    internal class VoltageValueErrorParameterControl : ADemarcateParameterControl
    {
        /// <summary>
        /// Read once from the hardware INI file and combined with the demarcate scope in
        /// SetControlStatus.
        /// </summary>
        private bool m_bIs29Pzg = false;
        /// <summary>
        /// 构造函数。
        /// </summary>
        public VoltageValueErrorParameterControl()
        {
            // 该调用是 Windows 窗体设计器所必需的。
            InitializeComponent();

            ObdeVio.CommonIniFile cf=new ObdeVio.CommonIniFile(ValteRio.HardWareCfgPath);
            // Key SystemParameter/Is29Pzg; a missing key yields 0, i.e. false, and any nonzero
            // value is true.
            this.m_bIs29Pzg = cf.ReadInt("SystemParameter", "Is29Pzg", 0) != 0;
        }

        /// <summary>
        /// 设置控件的可见性或者可操作性。
        /// </summary>
        public void SetControlStatus()
        {
            // When the flag is set and the scope is Local or System, the four upper-frequency and
            // anti-alias controls are hidden; in every other case they are shown.
            bool bvisible = this.m_bIs29Pzg
                && (DemarcateEnv.CurrentDemarcateScope == DemarcateScope.Local
                || DemarcateEnv.CurrentDemarcateScope == DemarcateScope.System);

            this.label10.Visible = this.cbUpperFreqs.Visible = this.label9.Visible=this.cbAntiFilter.Visible = !bvisible;
        }


  #region 成员变量
        #region ADmarcateParameterControl成员

        /// <summary>
        /// 下载参数。
        /// </summary>
        public override void Download()
        {
            int nDevice = 0;
            int nDevIndex = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nDevice, out nDevIndex);

            List<ShowParamInfo> listParam = DemarcateEnv.Instance.GetShowParamList(nDevice, nDevIndex, 0);

            // 设置采样频率
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            // Tag holds the float table built in Initialize, in the same order as the displayed
            // items, so the selected index maps straight to a frequency; with no selection (-1)
            // the hardware rate is left as it is.
            float[] arrSampleFreq = this.cbSampleFreq.Tag as float[];
            if (arrSampleFreq.Length > 0 && this.cbSampleFreq.SelectedIndex >= 0)
            {
                float raFreq = arrSampleFreq[this.cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(raFreq);
            }

            // 设置输入方式
            ModifyParameter(this.cbInputType, ShowParamType.InputType, listParam);

            // 设置FFT上限频率
            ModifyParameter(this.cbUpperFreqs, ShowParamType.FFTUpperFreqs, listParam);

            // 设置抗混滤波
            ModifyParameter(this.cbAntiFilter, ShowParamType.AntiFilter, listParam);

            // 修改灵敏度系数
            ModifyParameter(this.txtCoffie, ShowParamType.Coffie, listParam);

            // 重新配置仪器
            DemarcateEnv.Instance.HardWare.SetupHardWare(base.SelectedChannel);

            //触发参数下载完成通知
            OnParameterDownloaded(this, EventArgs.Empty);

            // Sampling stopped above resumes only now, after SetupHardWare has applied every
            // setting and listeners have been told the download finished.
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            //保存参数
            if (m_decmarcateParameter == null)
            {
                m_decmarcateParameter = new VoltageValueErrorParameter();
            }
            // The saved frequency is read back from the hardware rather than from the list, so the
            // stored value is the rate actually in effect.
            m_decmarcateParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // Maps list position to the stored code: 0 → 1, 1 → 2, 2 → 3; any other index leaves
            // SampleMode as it already was.
            switch (this.cbSampleMode.SelectedIndex)
            {
                case 0:
                    m_decmarcateParameter.SampleMode = 1;
                    break;
                case 1:
                    m_decmarcateParameter.SampleMode = 2;
                    break;
                case 2:
                    m_decmarcateParameter.SampleMode = 3;
                    break;
            }
            m_decmarcateParameter.MeasureType = 0;
            m_decmarcateParameter.InputType = this.cbInputType.Text;
            m_decmarcateParameter.UpperFreq = this.cbUpperFreqs.Text;
            m_decmarcateParameter.AntiFilter = this.cbAntiFilter.Text;
            m_decmarcateParameter.Coffie = this.txtCoffie.Text;
            DecmarcateParameterHelper.ReadParameter(nDevice, DecmarcateItemName);
            // Persists the values under the current device and item name; the next Initialize
            // reads this node back through ReadParameterFromTemplate.
            DecmarcateParameterHelper.SaveParameter(nDevice, DecmarcateItemName, m_decmarcateParameter);
        }

        /// <summary>
        /// 初始化控件。
        /// </summary>
        public override void Initialize()
        {
            //是否显示此控件
            this.Enabled = DisplayMode;

            // Loaded first because every later step prefers the template's values over hardware
            // and channel defaults.
            this.ReadParameterFromTemplate();


            // 设置采样方式（只读）
            int nSampleMode = DemarcateEnv.Instance.HardWare.GetSampleMode();
            if (nSampleMode == (int)SampleMode.LongRecord)
            {
                this.cbSampleMode.SelectedIndex = 1;
            }
            // Maps the hardware mode onto the fixed list order (transient, long record, trigger);
            // unknown modes display as long record. The box is then locked, since the mode is
            // shown but not chosen here.
            switch (nSampleMode)
            {
                case (int)SampleMode.TransientRecord:
                    this.cbSampleMode.SelectedIndex = 0;
                    break;
                case (int)SampleMode.LongRecord:
                    this.cbSampleMode.SelectedIndex = 1;
                    break;
                case (int)SampleMode.Trigger:
                    this.cbSampleMode.SelectedIndex = 2;
                    break;
                default:
                    this.cbSampleMode.SelectedIndex = 1;
                    break;
            }
            this.cbSampleMode.Enabled = false;


            // 初始化采样频率下拉框
            float[] arrSampleFreq = DemarcateEnv.Instance.HardWare.GetSampleFreqList(nSampleMode);
            // The raw table is kept for Download; only the labels below are formatted.
            this.cbSampleFreq.Tag = arrSampleFreq;
            int nSelectedIndex = -1;
            this.cbSampleFreq.Items.Clear();
            for (int i = 0; i < arrSampleFreq.Length; i++)
            {
                float ra_index = arrSampleFreq[i];
                // Labels scale by thousands: 500 shows as "500", 51200 as "51.2K", 2560000 as
                // "2.56M".
                if (ra_index < 1000.0f)
                {
                    this.cbSampleFreq.Items.Add(ra_index.ToString());
                }
                else
                    if (ra_index < 1000000.0f)
                    {
                        this.cbSampleFreq.Items.Add(string.Format("{0}K", ra_index / 1000.0f));
                    }
                    else
                    {
                        this.cbSampleFreq.Items.Add(string.Format("{0}M", ra_index / 1000000.0f));
                    }

                // Pre-selects the entry equal to the current hardware rate by exact float
                // comparison; a rate absent from the table leaves the index at -1.
                if (ra_index == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                {
                    nSelectedIndex = i;
                }
            }

            // 优先采用参数模板的默认设置
            if (this.m_decmarcateParameter != null
                && this.m_decmarcateParameter.SampleFrequency > 0.0f)
            {
                //查找到对应的下标
                for (int i = 0; i < arrSampleFreq.Length; i++)
                {
                    // A template frequency found in the table overrides the hardware match; if it
                    // is absent, the hardware match (or -1) stands.
                    if (this.m_decmarcateParameter.SampleFrequency == arrSampleFreq[i])
                    {
                        nSelectedIndex = i;
                        break;
                    }
                }
            }

            // -1 leaves the box with no selection, which makes Download skip ChangeSampleFreq.
            this.cbSampleFreq.SelectedIndex = nSelectedIndex;


            // 设置测量类型
            this.cbMeasureType.Items.Clear();
            // Only one measure type is offered, and Download always saves MeasureType 0.
            this.cbMeasureType.Items.Add(MultiLanguage.GetText(35467));
            this.cbMeasureType.SelectedIndex = 0;

            //获得可用的通道，根据传入的检定类型进行获取
            List<HardChannel> arrlist = DemarcateEnv.Instance.UsefullChannels(_mDemarcateItem.MeasureType);
            // With no suitable channel the input, upper-frequency, anti-alias and coefficient
            // boxes stay unbound and keep their previous content.
            if (arrlist.Count < 1)
            {
                return;  //无适合当前检定方式的通道
            }

            // 绑定输入方式下拉框
            BindCombobox(this.cbInputType, arrlist[0], ShowParamType.InputType);
            // Each list is first filled from the first usable channel, then a non-empty template
            // value replaces the selection by its text.
            if (this.m_decmarcateParameter != null
                && !string.IsNullOrEmpty(this.m_decmarcateParameter.InputType))
            {
                this.cbInputType.Text = this.m_decmarcateParameter.InputType;
            }

            // 绑定FFT上限频率下拉框
            BindCombobox(this.cbUpperFreqs, arrlist[0], ShowParamType.FFTUpperFreqs);
            if (this.m_decmarcateParameter != null
                && !string.IsNullOrEmpty(this.m_decmarcateParameter.UpperFreq))
            {
                this.cbUpperFreqs.Text = this.m_decmarcateParameter.UpperFreq;
            }

            // 绑定抗混滤波下拉框
            BindCombobox(this.cbAntiFilter, arrlist[0], ShowParamType.AntiFilter);
            if (this.m_decmarcateParameter != null
                && !string.IsNullOrEmpty(this.m_decmarcateParameter.AntiFilter))
            {
                this.cbAntiFilter.Text = this.m_decmarcateParameter.AntiFilter;
            }

            // 绑定灵敏度系数
            if (this.m_decmarcateParameter != null
                && !string.IsNullOrEmpty(this.m_decmarcateParameter.Coffie))
            {
                // The coefficient comes from the template when one was saved; only otherwise is it
                // filled from the channel.
                this.txtCoffie.Text = this.m_decmarcateParameter.Coffie;
            }
            else
            {
                BindTextBox(this.txtCoffie, arrlist[0], ShowParamType.Coffie);
            }
        }

        //读取模板数据
        private void ReadParameterFromTemplate()
        {
            int nDevice = 0;
            int nDevIndex = 0;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out nDevice, out nDevIndex);

            XmlNode node = DecmarcateParameterHelper.ReadParameter(nDevice, DecmarcateItemName);
            // Without a saved node the field keeps its previous value (null on first use), and the
            // controls fall back to hardware and channel values.
            if (node != null)
            {
                m_decmarcateParameter = new VoltageValueErrorParameter();
                m_decmarcateParameter.FromXmlNode(node);
            }
        }

        /// <summary>
        /// 获取检定参数。
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            // Null until a template has been loaded or Download has run.
            get { return m_decmarcateParameter; }
        }
        #endregion


        #region 控件事件
        /// <summary>
        /// Every list change and coefficient edit is passed on through OnParameterChanged,
        /// including the ones Initialize causes while filling the boxes, since the handlers are
        /// attached in InitializeComponent.
        /// </summary>
        private void OnSelectedChanged(object sender, System.EventArgs e)
        {
            OnParameterChanged(sender, e);
        }

        private void OnCoffieChanged(object sender, System.EventArgs e)
        {
            OnParameterChanged(sender, e);
        }
        #endregion

        #region 控件自动生成代码

        #region 成员变量
        /// <summary>
        /// Shared by Initialize, which reads it to restore selections, and Download, which fills
        /// and saves it.
        /// </summary>
        private VoltageValueErrorParameter m_decmarcateParameter = null;


        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ComboBox cbMeasureType;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbSampleMode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbSampleFreq;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbInputType;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// 上限频率
        /// </summary>
        private System.Windows.Forms.ComboBox cbUpperFreqs;
        private System.Windows.Forms.Label label10;
        /// <summary>
        /// 灵敏度系数
        /// </summary>
        private System.Windows.Forms.TextBox txtCoffie;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// 抗混滤波
        /// </summary>
        private System.Windows.Forms.ComboBox cbAntiFilter;
        private System.Windows.Forms.Label label9;
        #endregion

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.cbMeasureType = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbSampleMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbSampleFreq = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbInputType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbUpperFreqs = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtCoffie = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbAntiFilter = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbMeasureType
            // 
            this.cbMeasureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMeasureType.FormattingEnabled = true;
            this.cbMeasureType.Location = new System.Drawing.Point(515, 3);
            this.cbMeasureType.Name = "cbMeasureType";
            this.cbMeasureType.Size = new System.Drawing.Size(91, 20);
            this.cbMeasureType.TabIndex = 29;
            this.cbMeasureType.SelectedIndexChanged += new System.EventHandler(OnSelectedChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(181, 6);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 28;
            this.label11.Text = "Hz";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(416, 6);
            this.label3.MinimumSize = new System.Drawing.Size(95, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 12);
            this.label3.TabIndex = 27;
            this.label3.Text = "测量类型：";
            // 
            // cbSampleMode
            // 
            this.cbSampleMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleMode.FormattingEnabled = true;
            this.cbSampleMode.Items.AddRange(new object[] {
            "瞬态记录",
            "连续记录",
            "触发连续"});
            this.cbSampleMode.Location = new System.Drawing.Point(319, 3);
            this.cbSampleMode.Name = "cbSampleMode";
            this.cbSampleMode.Size = new System.Drawing.Size(91, 20);
            this.cbSampleMode.TabIndex = 26;
            this.cbSampleMode.SelectedIndexChanged += new System.EventHandler(OnSelectedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(215, 6);
            this.label2.MinimumSize = new System.Drawing.Size(95, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 12);
            this.label2.TabIndex = 25;
            this.label2.Text = "采样方式：";
            // 
            // cbSampleFreq
            // 
            this.cbSampleFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleFreq.FormattingEnabled = true;
            this.cbSampleFreq.Location = new System.Drawing.Point(104, 3);
            this.cbSampleFreq.Name = "cbSampleFreq";
            this.cbSampleFreq.Size = new System.Drawing.Size(71, 20);
            this.cbSampleFreq.TabIndex = 24;
            this.cbSampleFreq.SelectedIndexChanged += new System.EventHandler(OnSelectedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 23;
            this.label1.Text = "采样频率：";
            // 
            // cbInputType
            // 
            this.cbInputType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInputType.FormattingEnabled = true;
            this.cbInputType.Location = new System.Drawing.Point(695, 3);
            this.cbInputType.Name = "cbInputType";
            this.cbInputType.Size = new System.Drawing.Size(91, 20);
            this.cbInputType.TabIndex = 31;
            this.cbInputType.SelectedIndexChanged += new System.EventHandler(OnSelectedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(612, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 30;
            this.label4.Text = "输入方式：";
            // 
            // cbUpperFreqs
            // 
            this.cbUpperFreqs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUpperFreqs.FormattingEnabled = true;
            this.cbUpperFreqs.Location = new System.Drawing.Point(319, 29);
            this.cbUpperFreqs.Name = "cbUpperFreqs";
            this.cbUpperFreqs.Size = new System.Drawing.Size(91, 20);
            this.cbUpperFreqs.TabIndex = 33;
            this.cbUpperFreqs.SelectedIndexChanged += new System.EventHandler(OnSelectedChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(215, 32);
            this.label10.MinimumSize = new System.Drawing.Size(119, 12);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(119, 12);
            this.label10.TabIndex = 32;
            this.label10.Text = "上限频率：";
            // 
            // txtCoffie
            // 
            this.txtCoffie.Location = new System.Drawing.Point(892, 3);
            this.txtCoffie.Name = "txtCoffie";
            this.txtCoffie.Size = new System.Drawing.Size(65, 21);
            this.txtCoffie.TabIndex = 37;
            this.txtCoffie.TextChanged += new System.EventHandler(OnCoffieChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(802, 6);
            this.label7.MinimumSize = new System.Drawing.Size(155, 12);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(155, 12);
            this.label7.TabIndex = 36;
            this.label7.Text = "灵敏度系数：";
            // 
            // cbAntiFilter
            // 
            this.cbAntiFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntiFilter.FormattingEnabled = true;
            this.cbAntiFilter.Location = new System.Drawing.Point(104, 29);
            this.cbAntiFilter.Name = "cbAntiFilter";
            this.cbAntiFilter.Size = new System.Drawing.Size(91, 20);
            this.cbAntiFilter.TabIndex = 35;
            this.cbAntiFilter.SelectedIndexChanged += new System.EventHandler(OnSelectedChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 32);
            this.label9.MinimumSize = new System.Drawing.Size(95, 12);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(95, 12);
            this.label9.TabIndex = 34;
            this.label9.Text = "抗混滤波：";
            // 
            // VoltageValueErrorParameterControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.txtCoffie);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cbAntiFilter);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbUpperFreqs);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.cbInputType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbMeasureType);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbSampleMode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbSampleFreq);
            this.Controls.Add(this.label1);
            this.Name = "VoltageValueErrorParameterControl";
            this.Size = new System.Drawing.Size(1004, 55);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion


        #endregion
    }
}
