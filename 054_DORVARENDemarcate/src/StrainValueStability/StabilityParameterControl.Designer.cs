namespace DORVAREN.Demarcate.StrainValueStability
{
    internal partial class StabilityParameterControl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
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
            this.label1 = new System.Windows.Forms.Label();
            this.cbSampleFreq = new System.Windows.Forms.ComboBox();
            this.cbSampleMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbBridgeType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtLead = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.cbAntiFilter = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbUpperFreqs = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.cbMeasureType = new System.Windows.Forms.ComboBox();
            this.txtCoffie = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.cbBridgeVoltage = new System.Windows.Forms.ComboBox();
            this.cbContinuous = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.cbScope = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtStrainGuageVal = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = ObdeVio.MultiLanguage.GetText(35459);
            // 
            // cbSampleFreq
            // 
            this.cbSampleFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleFreq.FormattingEnabled = true;
            this.cbSampleFreq.Location = new System.Drawing.Point(100, 3);
            this.cbSampleFreq.Name = "cbSampleFreq";
            this.cbSampleFreq.Size = new System.Drawing.Size(71, 20);
            this.cbSampleFreq.TabIndex = 1;
            this.cbSampleFreq.SelectedIndexChanged += new System.EventHandler(this.OnComboxBridgeVoltage_SelectedIndexChanged);
            // 
            // cbSampleMode
            // 
            this.cbSampleMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleMode.FormattingEnabled = true;
            this.cbSampleMode.Items.AddRange(new object[] {
            ObdeVio.MultiLanguage.GetText(35315),
            ObdeVio.MultiLanguage.GetText(35316),
            ObdeVio.MultiLanguage.GetText(35317)});
            this.cbSampleMode.Location = new System.Drawing.Point(305, 3);
            this.cbSampleMode.Name = "cbSampleMode";
            this.cbSampleMode.Size = new System.Drawing.Size(71, 20);
            this.cbSampleMode.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(204, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = ObdeVio.MultiLanguage.GetText(35460);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(375, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = ObdeVio.MultiLanguage.GetText(35472);
            // 
            // cbBridgeType
            // 
            this.cbBridgeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBridgeType.FormattingEnabled = true;
            this.cbBridgeType.Items.AddRange(new object[] {
            ObdeVio.MultiLanguage.GetText(35310),
            ObdeVio.MultiLanguage.GetText(35309),
            ObdeVio.MultiLanguage.GetText(35308)});
            this.cbBridgeType.Location = new System.Drawing.Point(652, 2);
            this.cbBridgeType.Name = "cbBridgeType";
            this.cbBridgeType.Size = new System.Drawing.Size(85, 20);
            this.cbBridgeType.TabIndex = 7;
            this.cbBridgeType.SelectedIndexChanged += new System.EventHandler(this.OnComboxBridgeVoltage_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(549, 5);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = ObdeVio.MultiLanguage.GetText(35339);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(750, 6);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = ObdeVio.MultiLanguage.GetText(35546);
            // 
            // txtLead
            // 
            this.txtLead.Location = new System.Drawing.Point(855, 29);
            this.txtLead.Name = "txtLead";
            this.txtLead.Size = new System.Drawing.Size(48, 21);
            this.txtLead.TabIndex = 19;
            this.txtLead.TextChanged += new System.EventHandler(this.OnLead_TextChanged);
            this.txtLead.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDownLead);
            this.txtLead.Leave += new System.EventHandler(this.OnLeaveLead);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(750, 32);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 18;
            this.label6.Text = ObdeVio.MultiLanguage.GetText(35544);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(545, 31);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 12);
            this.label7.TabIndex = 16;
            this.label7.Text = ObdeVio.MultiLanguage.GetText(35471);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(379, 32);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 12);
            this.label8.TabIndex = 14;
            this.label8.Text = ObdeVio.MultiLanguage.GetText(35465);
            // 
            // cbAntiFilter
            // 
            this.cbAntiFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntiFilter.FormattingEnabled = true;
            this.cbAntiFilter.Location = new System.Drawing.Point(305, 29);
            this.cbAntiFilter.Name = "cbAntiFilter";
            this.cbAntiFilter.Size = new System.Drawing.Size(71, 20);
            this.cbAntiFilter.TabIndex = 13;
            this.cbAntiFilter.SelectedIndexChanged += new System.EventHandler(this.OnComboxBridgeVoltage_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(204, 32);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(59, 12);
            this.label9.TabIndex = 12;
            this.label9.Text = ObdeVio.MultiLanguage.GetText(35463);
            // 
            // cbUpperFreqs
            // 
            this.cbUpperFreqs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUpperFreqs.FormattingEnabled = true;
            this.cbUpperFreqs.Location = new System.Drawing.Point(124, 29);
            this.cbUpperFreqs.Name = "cbUpperFreqs";
            this.cbUpperFreqs.Size = new System.Drawing.Size(71, 20);
            this.cbUpperFreqs.TabIndex = 11;
            this.cbUpperFreqs.SelectedIndexChanged += new System.EventHandler(this.OnComboxBridgeVoltage_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(3, 32);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 10;
            this.label10.Text = ObdeVio.MultiLanguage.GetText(35466);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(175, 6);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 20;
            this.label11.Text = "Hz";
            // 
            // cbMeasureType
            // 
            this.cbMeasureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMeasureType.FormattingEnabled = true;
            this.cbMeasureType.Location = new System.Drawing.Point(475, 3);
            this.cbMeasureType.Name = "cbMeasureType";
            this.cbMeasureType.Size = new System.Drawing.Size(71, 20);
            this.cbMeasureType.TabIndex = 22;
            this.cbMeasureType.SelectedIndexChanged += new System.EventHandler(this.OnComboxBridgeVoltage_SelectedIndexChanged);
            // 
            // txtCoffie
            // 
            this.txtCoffie.Location = new System.Drawing.Point(685, 29);
            this.txtCoffie.Name = "txtCoffie";
            this.txtCoffie.Size = new System.Drawing.Size(60, 21);
            this.txtCoffie.TabIndex = 24;
            this.txtCoffie.TextChanged += new System.EventHandler(this.OnLead_TextChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(900, 32);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(17, 12);
            this.label14.TabIndex = 27;
            this.label14.Text = "Ω";
            // 
            // cbBridgeVoltage
            // 
            this.cbBridgeVoltage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBridgeVoltage.FormattingEnabled = true;
            this.cbBridgeVoltage.Location = new System.Drawing.Point(850, 3);
            this.cbBridgeVoltage.Name = "cbBridgeVoltage";
            this.cbBridgeVoltage.Size = new System.Drawing.Size(71, 20);
            this.cbBridgeVoltage.TabIndex = 28;
            this.cbBridgeVoltage.SelectedIndexChanged += new System.EventHandler(this.OnComboxBridgeVoltage_SelectedIndexChanged);
            // 
            // cbContinuous
            // 
            this.cbContinuous.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbContinuous.FormattingEnabled = true;
            this.cbContinuous.Items.AddRange(new object[] {
            "2H",
            "4H"});
            this.cbContinuous.Location = new System.Drawing.Point(1011, 3);
            this.cbContinuous.Name = "cbContinuous";
            this.cbContinuous.Size = new System.Drawing.Size(71, 20);
            this.cbContinuous.TabIndex = 30;
            this.cbContinuous.SelectedIndexChanged += new System.EventHandler(this.OnComboxBridgeVoltage_SelectedIndexChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(925, 6);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(65, 12);
            this.label13.TabIndex = 29;
            this.label13.Text = ObdeVio.MultiLanguage.GetText(35600);
            // 
            // cbScope
            // 
            this.cbScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbScope.FormattingEnabled = true;
            this.cbScope.Location = new System.Drawing.Point(475, 29);
            this.cbScope.Name = "cbScope";
            this.cbScope.Size = new System.Drawing.Size(71, 20);
            this.cbScope.TabIndex = 63;
            this.cbScope.SelectedIndexChanged += new System.EventHandler(this.OnComboxBridgeVoltage_SelectedIndexChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(1105, 32);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(17, 12);
            this.label12.TabIndex = 66;
            this.label12.Text = "Ω";
            // 
            // txtStrainGuageVal
            // 
            this.txtStrainGuageVal.Location = new System.Drawing.Point(1035, 28);
            this.txtStrainGuageVal.Name = "txtStrainGuageVal";
            this.txtStrainGuageVal.Size = new System.Drawing.Size(68, 21);
            this.txtStrainGuageVal.TabIndex = 65;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(925, 31);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(77, 12);
            this.label15.TabIndex = 64;
            this.label15.Text = ObdeVio.MultiLanguage.GetText(35545);
            // 
            // StabilityParameterControl
            // 
            this.Controls.Add(this.label12);
            this.Controls.Add(this.txtStrainGuageVal);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.cbScope);
            this.Controls.Add(this.cbContinuous);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.cbBridgeVoltage);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.txtCoffie);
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
            this.Name = "StabilityParameterControl";
            this.Size = new System.Drawing.Size(1015, 55);
            this.Load += new System.EventHandler(this.StrainValueParameter_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbSampleMode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbBridgeType;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtLead;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cbAntiFilter;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbUpperFreqs;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbMeasureType;
        private System.Windows.Forms.TextBox txtCoffie;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox cbBridgeVoltage;
        private System.Windows.Forms.ComboBox cbSampleFreq;
        private System.Windows.Forms.ComboBox cbContinuous;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox cbScope;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtStrainGuageVal;
        private System.Windows.Forms.Label label15;
    }
}
