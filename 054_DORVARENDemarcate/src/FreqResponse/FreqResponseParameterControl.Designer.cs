namespace DORVAREN.Demarcate.FreqResponse
{
    partial class FreqResponseParameterControl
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
            this.cbInputMode = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbMeasureType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.cbSampleFreq = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbAntiFilter = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbFullScope = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cbInputMode
            // 
            this.cbInputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInputMode.FormattingEnabled = true;
            this.cbInputMode.Location = new System.Drawing.Point(515, 3);
            this.cbInputMode.Name = "cbInputMode";
            this.cbInputMode.Size = new System.Drawing.Size(91, 20);
            this.cbInputMode.TabIndex = 72;
            this.cbInputMode.SelectedIndexChanged += new System.EventHandler(this.OnSelectedParamChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(425, 7);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 71;
            this.label4.Text = ObdeVio.MultiLanguage.GetText(35462);
            // 
            // cbMeasureType
            // 
            this.cbMeasureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMeasureType.FormattingEnabled = true;
            this.cbMeasureType.Location = new System.Drawing.Point(318, 3);
            this.cbMeasureType.Name = "cbMeasureType";
            this.cbMeasureType.Size = new System.Drawing.Size(91, 20);
            this.cbMeasureType.TabIndex = 70;
            this.cbMeasureType.SelectedIndexChanged += new System.EventHandler(this.OnSelectedParamChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(214, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 69;
            this.label3.Text = ObdeVio.MultiLanguage.GetText(35472);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(186, 6);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 68;
            this.label11.Text = "Hz";
            // 
            // cbSampleFreq
            // 
            this.cbSampleFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleFreq.FormattingEnabled = true;
            this.cbSampleFreq.Location = new System.Drawing.Point(109, 3);
            this.cbSampleFreq.Name = "cbSampleFreq";
            this.cbSampleFreq.Size = new System.Drawing.Size(71, 20);
            this.cbSampleFreq.TabIndex = 67;
            this.cbSampleFreq.SelectedIndexChanged += new System.EventHandler(this.OnSelectedParamChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 66;
            this.label1.Text = ObdeVio.MultiLanguage.GetText(35459);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 78;
            this.label2.Text = ObdeVio.MultiLanguage.GetText(35487);
            // 
            // cbAntiFilter
            // 
            this.cbAntiFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntiFilter.FormattingEnabled = true;
            this.cbAntiFilter.Location = new System.Drawing.Point(318, 29);
            this.cbAntiFilter.Name = "cbAntiFilter";
            this.cbAntiFilter.Size = new System.Drawing.Size(91, 20);
            this.cbAntiFilter.TabIndex = 77;
            this.cbAntiFilter.SelectedIndexChanged += new System.EventHandler(this.OnSelectedParamChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(214, 32);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 76;
            this.label9.Text = ObdeVio.MultiLanguage.GetText(35463);
            // 
            // cbFullScope
            // 
            this.cbFullScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFullScope.FormattingEnabled = true;
            this.cbFullScope.Location = new System.Drawing.Point(115, 29);
            this.cbFullScope.Name = "cbFullScope";
            this.cbFullScope.Size = new System.Drawing.Size(91, 20);
            this.cbFullScope.TabIndex = 74;
            this.cbFullScope.SelectedIndexChanged += new System.EventHandler(this.OnSelectedParamChanged);
            // 
            // FreqResponseParameterControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbAntiFilter);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbFullScope);
            this.Controls.Add(this.cbInputMode);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbMeasureType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.cbSampleFreq);
            this.Controls.Add(this.label1);
            this.Name = "FreqResponseParameterControl";
            this.Size = new System.Drawing.Size(719, 55);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbInputMode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbMeasureType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbSampleFreq;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbAntiFilter;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbFullScope;
    }
}
