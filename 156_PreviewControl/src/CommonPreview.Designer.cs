namespace PreviewControl
{
    partial class CommonPreview
    {
        /// <summary>
        /// 设计器支持所需的方法（原 Designer 文件缺失）
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "CommonPreview";
            ResumeLayout(false);
        }
    }
}
