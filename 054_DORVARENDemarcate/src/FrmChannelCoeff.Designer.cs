using System.Windows.Forms;
using ObdeVio;

namespace DORVAREN.Demarcate
{
	partial class FrmChannelCoeff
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

		#region Windows 窗体设计器生成的代码

		private void InitializeComponent()
		{
			this.chnCoeffDataGridView = new System.Windows.Forms.DataGridView();
			this.machineLbl = new System.Windows.Forms.Label();
			this.coefBtn = new System.Windows.Forms.Button();
			this.exitBtn = new System.Windows.Forms.Button();
			this.cbScope = new System.Windows.Forms.ComboBox();
			this.ChnnlSelect = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.nonLineAmeCoeff = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.maxErrorVal = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.chnCoeffDataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// chnCoeffDataGridView
			// 
			this.chnCoeffDataGridView.AllowUserToAddRows = false;
			this.chnCoeffDataGridView.AllowUserToDeleteRows = false;
			this.chnCoeffDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chnCoeffDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.chnCoeffDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.ChnnlSelect,
				this.nonLineAmeCoeff,
				this.maxErrorVal});
			this.chnCoeffDataGridView.Location = new System.Drawing.Point(6, 39);
			this.chnCoeffDataGridView.Name = "chnCoeffDataGridView";
			this.chnCoeffDataGridView.ReadOnly = true;
			this.chnCoeffDataGridView.RowHeadersWidth = 16;
			this.chnCoeffDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.chnCoeffDataGridView.RowTemplate.Height = 23;
			this.chnCoeffDataGridView.Size = new System.Drawing.Size(435, 315);
			this.chnCoeffDataGridView.TabIndex = 0;
			this.chnCoeffDataGridView.RowHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.chnCoeffDataGridView_RowHeaderMouseDoubleClick);
			// 
			// machineLbl
			// 
			this.machineLbl.AutoSize = true;
			this.machineLbl.Location = new System.Drawing.Point(6, 13);
			this.machineLbl.Name = "machineLbl";
			this.machineLbl.Size = new System.Drawing.Size(41, 12);
			this.machineLbl.TabIndex = 1;
			this.machineLbl.Text = MultiLanguage.GetText(35387);
			// 
			// coefBtn
			// 
			this.coefBtn.Location = new System.Drawing.Point(266, 361);
			this.coefBtn.Name = "coefBtn";
			this.coefBtn.Size = new System.Drawing.Size(75, 23);
			this.coefBtn.TabIndex = 3;
			this.coefBtn.Text = MultiLanguage.GetText(35388);
			this.coefBtn.UseVisualStyleBackColor = true;
			this.coefBtn.Click += new System.EventHandler(this.coefBtn_Click);
			// 
			// exitBtn
			// 
			this.exitBtn.Location = new System.Drawing.Point(363, 361);
			this.exitBtn.Name = "exitBtn";
			this.exitBtn.Size = new System.Drawing.Size(75, 23);
			this.exitBtn.TabIndex = 4;
			this.exitBtn.Text = MultiLanguage.GetText(35389);
			this.exitBtn.UseVisualStyleBackColor = true;
			this.exitBtn.Click += new System.EventHandler(this.exitBtn_Click);
			// 
			// cbScope
			// 
			this.cbScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbScope.FormattingEnabled = true;
			this.cbScope.Location = new System.Drawing.Point(53, 10);
			this.cbScope.Name = "cbScope";
			this.cbScope.Size = new System.Drawing.Size(138, 20);
			this.cbScope.TabIndex = 5;
			this.cbScope.SelectedIndexChanged += new System.EventHandler(this.OnSelectedScopeChanged);
			// 
			// ChnnlSelect
			// 
			this.ChnnlSelect.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ChnnlSelect.FillWeight = 206.3027F;
			this.ChnnlSelect.HeaderText = MultiLanguage.GetText(35390);
			this.ChnnlSelect.Name = "ChnnlSelect";
			this.ChnnlSelect.ReadOnly = true;
			// 
			// nonLineAmeCoeff
			// 
			this.nonLineAmeCoeff.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.nonLineAmeCoeff.FillWeight = 86.08314F;
			this.nonLineAmeCoeff.HeaderText = MultiLanguage.GetText(35391);
			this.nonLineAmeCoeff.Name = "nonLineAmeCoeff";
			this.nonLineAmeCoeff.ReadOnly = true;
			// 
			// maxErrorVal
			// 
			this.maxErrorVal.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.maxErrorVal.FillWeight = 7.614212F;
			this.maxErrorVal.HeaderText = MultiLanguage.GetText(35392);
			this.maxErrorVal.Name = "maxErrorVal";
			this.maxErrorVal.ReadOnly = true;
			this.maxErrorVal.Visible = false;
			// 
			// FrmChannelCoeff
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(450, 391);
			this.Controls.Add(this.cbScope);
			this.Controls.Add(this.exitBtn);
			this.Controls.Add(this.coefBtn);
			this.Controls.Add(this.machineLbl);
			this.Controls.Add(this.chnCoeffDataGridView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmChannelCoeff";
			this.ShowInTaskbar = false;
			this.Text = MultiLanguage.GetText(35393);
			((System.ComponentModel.ISupportInitialize)(this.chnCoeffDataGridView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.DataGridView chnCoeffDataGridView;
		private System.Windows.Forms.Label machineLbl;
		private System.Windows.Forms.Button coefBtn;
		private System.Windows.Forms.Button exitBtn;
		private System.Windows.Forms.ComboBox cbScope;
		private System.Windows.Forms.DataGridViewTextBoxColumn ChnnlSelect;
		private System.Windows.Forms.DataGridViewTextBoxColumn nonLineAmeCoeff;
		private System.Windows.Forms.DataGridViewTextBoxColumn maxErrorVal;
	}
}
