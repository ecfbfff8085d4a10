namespace DORVAREN.Demarcate.SensorValueLinear
{
    partial class MagLinearControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// 参考通道
        /// </summary>
        private System.Windows.Forms.ComboBox cbDecmarcateStandard;
        /// <summary>
        /// 被校通道
        /// </summary>
        private System.Windows.Forms.ComboBox cbDecmarcateCalibrate;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// 基准电流计
        /// </summary>
        private System.Windows.Forms.ComboBox cbStandardSensor;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// 被检电流计
        /// </summary>
        private System.Windows.Forms.ComboBox cbCalibrateSensor;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbSampleFreq;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cmbChnSignal;
        private System.Windows.Forms.Label label6;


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
            this.cbCalibrateSensor = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbStandardSensor = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbDecmarcateCalibrate = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbDecmarcateStandard = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.cbSampleFreq = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbChnSignal = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbCalibrateSensor
            // 
            this.cbCalibrateSensor.AllowDrop = true;
            this.cbCalibrateSensor.DisplayMember = "SensorName";
            this.cbCalibrateSensor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCalibrateSensor.FormattingEnabled = true;
            this.cbCalibrateSensor.Location = new System.Drawing.Point(638, 3);
            this.cbCalibrateSensor.Name = "cbCalibrateSensor";
            this.cbCalibrateSensor.Size = new System.Drawing.Size(108, 20);
            this.cbCalibrateSensor.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(561, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "被校传感器:";
            // 
            // cbStandardSensor
            // 
            this.cbStandardSensor.AllowDrop = true;
            this.cbStandardSensor.DisplayMember = "SensorName";
            this.cbStandardSensor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStandardSensor.FormattingEnabled = true;
            this.cbStandardSensor.Location = new System.Drawing.Point(447, 3);
            this.cbStandardSensor.Name = "cbStandardSensor";
            this.cbStandardSensor.Size = new System.Drawing.Size(108, 20);
            this.cbStandardSensor.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(375, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "参考传感器：";
            // 
            // cbDecmarcateCalibrate
            // 
            this.cbDecmarcateCalibrate.AllowDrop = true;
            this.cbDecmarcateCalibrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDecmarcateCalibrate.FormattingEnabled = true;
            this.cbDecmarcateCalibrate.Location = new System.Drawing.Point(258, 3);
            this.cbDecmarcateCalibrate.Name = "cbDecmarcateCalibrate";
            this.cbDecmarcateCalibrate.Size = new System.Drawing.Size(108, 20);
            this.cbDecmarcateCalibrate.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(189, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "被校通道：";
            // 
            // cbDecmarcateStandard
            // 
            this.cbDecmarcateStandard.AllowDrop = true;
            this.cbDecmarcateStandard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDecmarcateStandard.FormattingEnabled = true;
            this.cbDecmarcateStandard.Location = new System.Drawing.Point(72, 3);
            this.cbDecmarcateStandard.Name = "cbDecmarcateStandard";
            this.cbDecmarcateStandard.Size = new System.Drawing.Size(108, 20);
            this.cbDecmarcateStandard.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "参考通道：";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(165, 32);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 23;
            this.label11.Text = "Hz";
            // 
            // cbSampleFreq
            // 
            this.cbSampleFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSampleFreq.FormattingEnabled = true;
            this.cbSampleFreq.Location = new System.Drawing.Point(72, 29);
            this.cbSampleFreq.Name = "cbSampleFreq";
            this.cbSampleFreq.Size = new System.Drawing.Size(87, 20);
            this.cbSampleFreq.TabIndex = 22;
            this.cbSampleFreq.SelectedIndexChanged += new System.EventHandler(this.cbSampleFreq_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 33);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 21;
            this.label5.Text = "采样频率：";
            // 
            // cmbChnSignal
            // 
            this.cmbChnSignal.AllowDrop = true;
            this.cmbChnSignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChnSignal.FormattingEnabled = true;
            this.cmbChnSignal.Location = new System.Drawing.Point(258, 30);
            this.cmbChnSignal.Name = "cmbChnSignal";
            this.cmbChnSignal.Size = new System.Drawing.Size(108, 20);
            this.cmbChnSignal.TabIndex = 38;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(189, 33);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(77, 12);
            this.label6.TabIndex = 37;
            this.label6.Text = "信号源通道：";
            // 
            // MagLinearControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbChnSignal);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.cbSampleFreq);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbCalibrateSensor);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbStandardSensor);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbDecmarcateCalibrate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbDecmarcateStandard);
            this.Controls.Add(this.label1);
            this.Name = "MagLinearControl";
            this.Size = new System.Drawing.Size(772, 68);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
