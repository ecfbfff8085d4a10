namespace ViewControl
{
    partial class MsGrid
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
            axMSFlexGrid1.Dispose();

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsGrid));
            this.axMSFlexGrid1 = new AxMSFlexGridLib.AxMSFlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.axMSFlexGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // axMSFlexGrid1
            // 
            this.axMSFlexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axMSFlexGrid1.Location = new System.Drawing.Point(0, 0);
            this.axMSFlexGrid1.Name = "axMSFlexGrid1";
            this.axMSFlexGrid1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMSFlexGrid1.OcxState")));
            this.axMSFlexGrid1.Size = new System.Drawing.Size(525, 277);
            this.axMSFlexGrid1.TabIndex = 0;
            // 
            // MsGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axMSFlexGrid1);
            this.Name = "MsGrid";
            this.Size = new System.Drawing.Size(525, 277);
            ((System.ComponentModel.ISupportInitialize)(this.axMSFlexGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private AxMSFlexGridLib.AxMSFlexGrid axMSFlexGrid1;
    }
}
