/*
 * Builds a modal dialog for choosing and setting up the signal source, in which a shared
 * SignalSourceWndBusiness singleton drives the controls. The constructor lays out the designer
 * controls, adds one checkbox for each serial port found, and fills the mute port list. It then
 * hands each input control to the singleton before asking the singleton to initialise. Control
 * events and the save button only forward to that singleton, so validation, control state and
 * saving happen there. The form itself only closes with OK when Save returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 信号发生器配置窗口

    /// </summary>
    public class FrmSignalSrcConfig : Form
    {
        /// <summary>
        /// 串口选择面板列表
        /// </summary>
        List<CheckBox> m_lstComCheckBox;
        /// <summary>
        /// 构造函数

        /// </summary>
        public FrmSignalSrcConfig()
        {
            InitializeComponent();
            m_lstComCheckBox = new List<CheckBox>();
            // Starts as Cancel, so only a successful save, which sets OK, tells the caller that a
            // configuration was stored.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            //初始化动态面板
            InitComPanel();
            //初始化MUTE串口
            InitPorts(cbMutePorts);

            #region  控件初始化
            // The controls are handed over before InitSupportedSignalSource and InitForm run
            // below, so the singleton already holds this form's controls when those calls take no
            // arguments.
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.AnglientIpAddressTextBox = txtAnglientIP;
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.BaudRateTextBox = txtStrainRate;
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.IsAnglientUsedCheckBox = ckUseAnglient;
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.IsMuteUsedCheckBox = ckUseMute;
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.MutePortCombobox = cbMutePorts;
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.MutePortTextBox = txtMutePorts;
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.SupportedSignalTypeCombobox = cbSignalType;
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.ComPortsCheckBoxList = m_lstComCheckBox;
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.IsUseMatchChn = ckUseMatchChn;
            #endregion
            SignalSourceWndBusiness.Instance.InitSupportedSignalSource();
            //设置Mute仪器控件
            if (DemarcateEnv.IsMultimeterLAN)
            {
                // The LAN multimeter case uses the free-text box instead of the port list. Both
                // controls sit at the same position, so exactly one of them is shown.
                cbMutePorts.Visible = false;
                txtMutePorts.Visible = true;
            }
            else
            {
                cbMutePorts.Visible = true;
                txtMutePorts.Visible = false;
            }
            InitForm();
        }
        /// <summary>
        /// 通过串口设置
        /// </summary>
        private void InitComPanel()
        {
            //初始化端口的显示
            List<string> portList = new List<string>();
            portList.AddRange(System.IO.Ports.SerialPort.GetPortNames());
            int i = 0;
            CheckBox comItem;
            foreach (string tmpS in portList)
            {
                comItem = new CheckBox();
                comItem.Width = 60;
                comItem.Top = 40;
                // Each port gets a 60-pixel slot on the row at y = 40, where the hidden strain
                // port combo box sits. For COM1 and COM3 the left edges are 187 and 247, and Tag
                // keeps the port name.
                comItem.Left = 187 + i * 60;
                comItem.Text = tmpS;
                comItem.Tag = tmpS;
                this.Controls.Add(comItem);
                this.m_lstComCheckBox.Add(comItem);
                i++;
            }
        }
        /// <summary>
        /// 初始化端口
        /// </summary>
        /// <param name="portListBox"></param>
        private void InitPorts(ComboBox portListBox)
        {
            //初始化端口的显示
            List<string> portList = new List<string>();
            portList.AddRange(System.IO.Ports.SerialPort.GetPortNames());
            // Clearing first lets this run again without duplicate entries. The list shows only
            // the ports that exist when it runs.
            portListBox.Items.Clear();
            foreach (string tmpS in portList)
            {
                portListBox.Items.Add(tmpS);
            }
        }

        /// <summary>
        /// 初始化窗体
        /// </summary>
        private void InitForm()
        {
            SignalSourceWndBusiness.Instance.InitForm();
        }
        /// <summary>
        /// 信号源类型事件响应函数
        /// </summary>
        /// <param name="sender">信号源类型ComboBox控件</param>
        /// <param name="e"></param>
        private void cbSignalType_SelectedIndexChanged(object sender, EventArgs e)
        {
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.UpdateControlState();
        }
        /// <summary>
        /// 通用控件属性响应函数

        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnControlPropertyChanged(object sender, EventArgs e)
        {
            DORVAREN.Demarcate.SignalSourceWndBusiness.Instance.UpdateControlState();
        }
        /// <summary>
        /// 保存配置信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // When Save returns false, the dialog stays open with DialogResult still Cancel, so
            // the user can correct the input and try again.
            bool result=SignalSourceWndBusiness.Instance.Save();
            if (result)
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }
        /// <summary>
        /// 取消并关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Clearing the shared list also empties the singleton's checkbox collection. The
            // checkbox controls stay in Controls until the form is disposed.
            this.m_lstComCheckBox.Clear();
            this.Close();
        }

        #region  界面资源
        private IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbSignalType;
        private System.Windows.Forms.CheckBox ckUseAnglient;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbStrainPorts;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtStrainRate;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtAnglientIP;
        private System.Windows.Forms.CheckBox ckUseMute;
        private System.Windows.Forms.Label label5;
        private ComboBox cbMutePorts;
        private TextBox txtMutePorts;
        private Button btnSubmit;
        private Button btnCancel;
        private CheckBox ckUseMatchChn;

        /// <summary>
        /// components is never assigned in this class, so only the base call releases anything
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions every designer control, with captions looked up by numeric text
        /// id. Enter triggers btnSubmit and Esc triggers btnCancel through AcceptButton and
        /// CancelButton, and changes to the signal type and to the two use checkboxes call
        /// UpdateControlState.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.cbSignalType = new System.Windows.Forms.ComboBox();
            this.ckUseAnglient = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbStrainPorts = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtStrainRate = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtAnglientIP = new System.Windows.Forms.TextBox();
            this.ckUseMute = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbMutePorts = new System.Windows.Forms.ComboBox();
            this.txtMutePorts = new System.Windows.Forms.TextBox();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.ckUseMatchChn = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = ObdeVio.MultiLanguage.GetText(35397);
            // 
            // cbSignalType
            // 
            this.cbSignalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSignalType.FormattingEnabled = true;
            this.cbSignalType.Items.AddRange(new object[] {
            ObdeVio.MultiLanguage.GetText(35751),
            ObdeVio.MultiLanguage.GetText(35752),
            ObdeVio.MultiLanguage.GetText(35398),
            ObdeVio.MultiLanguage.GetText(35399),
            ObdeVio.MultiLanguage.GetText(35741)});
            this.cbSignalType.Location = new System.Drawing.Point(187, 12);
            this.cbSignalType.Name = "cbSignalType";
            this.cbSignalType.Size = new System.Drawing.Size(141, 20);
            this.cbSignalType.TabIndex = 1;
            this.cbSignalType.SelectedIndexChanged += new System.EventHandler(this.cbSignalType_SelectedIndexChanged);
            // 
            // ckUseAnglient
            // 
            this.ckUseAnglient.AutoSize = true;
            this.ckUseAnglient.Location = new System.Drawing.Point(334, 16);
            this.ckUseAnglient.Name = "ckUseAnglient";
            this.ckUseAnglient.Size = new System.Drawing.Size(84, 16);
            this.ckUseAnglient.TabIndex = 2;
            this.ckUseAnglient.Text = ObdeVio.MultiLanguage.GetText(35408);
            this.ckUseAnglient.UseVisualStyleBackColor = true;
            this.ckUseAnglient.CheckedChanged += new System.EventHandler(this.OnControlPropertyChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = ObdeVio.MultiLanguage.GetText(35400);
            // 
            // cbStrainPorts
            // 
            this.cbStrainPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStrainPorts.FormattingEnabled = true;
            this.cbStrainPorts.Location = new System.Drawing.Point(187, 40);
            this.cbStrainPorts.Name = "cbStrainPorts";
            this.cbStrainPorts.Size = new System.Drawing.Size(141, 20);
            this.cbStrainPorts.TabIndex = 4;
            this.cbStrainPorts.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 71);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = ObdeVio.MultiLanguage.GetText(35401);
            // 
            // txtStrainRate
            // 
            this.txtStrainRate.Location = new System.Drawing.Point(187, 68);
            this.txtStrainRate.Name = "txtStrainRate";
            this.txtStrainRate.Size = new System.Drawing.Size(141, 21);
            this.txtStrainRate.TabIndex = 6;
            this.txtStrainRate.Text = "19200";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 101);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = ObdeVio.MultiLanguage.GetText(35402);
            // 
            // txtAnglientIP
            // 
            this.txtAnglientIP.Location = new System.Drawing.Point(187, 98);
            this.txtAnglientIP.Name = "txtAnglientIP";
            this.txtAnglientIP.Size = new System.Drawing.Size(141, 21);
            this.txtAnglientIP.TabIndex = 8;
            // 
            // ckUseMute
            // 
            this.ckUseMute.AutoSize = true;
            this.ckUseMute.Location = new System.Drawing.Point(334, 100);
            this.ckUseMute.Name = "ckUseMute";
            this.ckUseMute.Size = new System.Drawing.Size(84, 16);
            this.ckUseMute.TabIndex = 9;
            this.ckUseMute.Text = ObdeVio.MultiLanguage.GetText(35403);
            this.ckUseMute.UseVisualStyleBackColor = true;
            this.ckUseMute.CheckedChanged += new System.EventHandler(this.OnControlPropertyChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 131);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(89, 12);
            this.label5.TabIndex = 10;
            this.label5.Text = ObdeVio.MultiLanguage.GetText(35404);
            // 
            // cbMutePorts
            // 
            this.cbMutePorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMutePorts.FormattingEnabled = true;
            this.cbMutePorts.Location = new System.Drawing.Point(187, 128);
            this.cbMutePorts.Name = "cbMutePorts";
            this.cbMutePorts.Size = new System.Drawing.Size(141, 20);
            this.cbMutePorts.TabIndex = 11;
            // 
            // txtMutePorts
            // 
            this.txtMutePorts.Location = new System.Drawing.Point(187, 128);
            this.txtMutePorts.Name = "txtMutePorts";
            this.txtMutePorts.Size = new System.Drawing.Size(141, 20);
            this.txtMutePorts.TabIndex = 11;
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(173, 176);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(75, 23);
            this.btnSubmit.TabIndex = 12;
            this.btnSubmit.Text = ObdeVio.MultiLanguage.GetText(35405)+"(&S)";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(254, 176);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = ObdeVio.MultiLanguage.GetText(35406) + "(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ckUseMatchChn
            // 
            this.ckUseMatchChn.AutoSize = true;
            this.ckUseMatchChn.Location = new System.Drawing.Point(334, 71);
            this.ckUseMatchChn.Name = "ckUseMatchChn";
            this.ckUseMatchChn.Size = new System.Drawing.Size(15, 14);
            this.ckUseMatchChn.TabIndex = 14;
            this.ckUseMatchChn.UseVisualStyleBackColor = true;
            this.ckUseMatchChn.Text = ObdeVio.MultiLanguage.GetText(35750);
            // 
            // FrmSignalSrcConfig
            // 
            this.AcceptButton = this.btnSubmit;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(452, 206);
            this.Controls.Add(this.ckUseMatchChn);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.cbMutePorts);
            this.Controls.Add(this.txtMutePorts);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.ckUseMute);
            this.Controls.Add(this.txtAnglientIP);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtStrainRate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbStrainPorts);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ckUseAnglient);
            this.Controls.Add(this.cbSignalType);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSignalSrcConfig";
            this.Text = ObdeVio.MultiLanguage.GetText(35407);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
