using ObdeVio;

namespace DORVAREN.Demarcate.AntiFilter
{
    partial class AntiFilterParameterControl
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
            this.cbSampleMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbSampleFreq = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtCoffie = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbScope = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbAntiFilter = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbUpperFreqs = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbInputMode
            // 
            this.cbInputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInputMode.FormattingEnabled = true;
            this.cbInputMode.Location = new System.Drawing.Point(760, 7);
            this.cbInputMode.Name = "cbInputMode";
            this.cbInputMode.Size = new System.Drawing.Size(91, 20);
            this.cbInputMode.TabIndex = 58;
            this.cbInputMode.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(656, 11);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 57;
            this.label4.Text = ObdeVio.MultiLanguage.GetText(35462);
            // 
            // cbMeasureType
            // 
            this.cbMeasureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMeasureType.FormattingEnabled = true;
            this.cbMeasureType.Location = new System.Drawing.Point(563, 7);
            this.cbMeasureType.Name = "cbMeasureType";
            this.cbMeasureType.Size = new System.Drawing.Size(91, 20);
            this.cbMeasureType.TabIndex = 56;
            this.cbMeasureType.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(463, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 55;
            this.label3.Text = ObdeVio.MultiLanguage.GetText(35472);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(185, 10);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 54;
            this.label11.Text = "Hz";
            // 
            // cbSampleMode
            // 
            this.cbSampleMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleMode.FormattingEnabled = true;
            this.cbSampleMode.Items.AddRange(new object[] {
            ObdeVio.MultiLanguage.GetText(35468),
            ObdeVio.MultiLanguage.GetText(35469),
            ObdeVio.MultiLanguage.GetText(35470)});
            this.cbSampleMode.Location = new System.Drawing.Point(352, 7);
            this.cbSampleMode.Name = "cbSampleMode";
            this.cbSampleMode.Size = new System.Drawing.Size(91, 20);
            this.cbSampleMode.TabIndex = 53;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(218, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 52;
            this.label2.Text = ObdeVio.MultiLanguage.GetText(35460);
            // 
            // cbSampleFreq
            // 
            this.cbSampleFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleFreq.FormattingEnabled = true;
            this.cbSampleFreq.Location = new System.Drawing.Point(108, 7);
            this.cbSampleFreq.Name = "cbSampleFreq";
            this.cbSampleFreq.Size = new System.Drawing.Size(71, 20);
            this.cbSampleFreq.TabIndex = 51;
            this.cbSampleFreq.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 50;
            this.label1.Text = ObdeVio.MultiLanguage.GetText(35459);
            // 
            // txtCoffie
            // 
            this.txtCoffie.Location = new System.Drawing.Point(352, 33);
            this.txtCoffie.Name = "txtCoffie";
            this.txtCoffie.Size = new System.Drawing.Size(91, 21);
            this.txtCoffie.TabIndex = 64;
            this.txtCoffie.TextChanged += new System.EventHandler(this.OnCoffie_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(218, 36);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 12);
            this.label7.TabIndex = 63;
            this.label7.Text = ObdeVio.MultiLanguage.GetText(35471);
            // 
            // cbScope
            // 
            this.cbScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbScope.FormattingEnabled = true;
            this.cbScope.Location = new System.Drawing.Point(558, 33);
            this.cbScope.Name = "cbScope";
            this.cbScope.Size = new System.Drawing.Size(91, 20);
            this.cbScope.TabIndex = 62;
            this.cbScope.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(463, 36);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 61;
            this.label6.Text = ObdeVio.MultiLanguage.GetText(35465);
            // 
            // cbAntiFilter
            // 
            this.cbAntiFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAntiFilter.FormattingEnabled = true;
            this.cbAntiFilter.Location = new System.Drawing.Point(108, 33);
            this.cbAntiFilter.Name = "cbAntiFilter";
            this.cbAntiFilter.Size = new System.Drawing.Size(91, 20);
            this.cbAntiFilter.TabIndex = 60;
            this.cbAntiFilter.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(7, 36);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 59;
            this.label9.Text = ObdeVio.MultiLanguage.GetText(35463);
            // 
            // cbUpperFreqs
            // 
            this.cbUpperFreqs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUpperFreqs.FormattingEnabled = true;
            this.cbUpperFreqs.Location = new System.Drawing.Point(770, 33);
            this.cbUpperFreqs.Name = "cbUpperFreqs";
            this.cbUpperFreqs.Size = new System.Drawing.Size(91, 20);
            this.cbUpperFreqs.TabIndex = 66;
            this.cbUpperFreqs.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(656, 36);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 65;
            this.label10.Text = ObdeVio.MultiLanguage.GetText(35466);
            // 
            // AntiFilterParameterControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cbUpperFreqs);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txtCoffie);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cbScope);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cbAntiFilter);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cbInputMode);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbMeasureType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.cbSampleMode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbSampleFreq);
            this.Controls.Add(this.label1);
            this.Name = "AntiFilterParameterControl";
            this.Size = new System.Drawing.Size(812, 58);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbInputMode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbMeasureType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbSampleMode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbSampleFreq;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtCoffie;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbScope;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbAntiFilter;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbUpperFreqs;
        private System.Windows.Forms.Label label10;
    }
}
