/*
 * A borderless, centred splash form with no taskbar entry that shows a 40×40 logo next to one line
 * of status text. Callers change the text through SetTipInfo, which repaints at once, so the new
 * text appears even while the caller keeps the UI thread busy.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Resources;

using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace MilaRix
{
    public class CloseProcessWindow : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label tipInfo;
        private System.Windows.Forms.PictureBox pictureBox1;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloseProcessWindow));
            this.tipInfo = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tipInfo
            // 
            this.tipInfo.AutoSize = true;
            this.tipInfo.Font = new System.Drawing.Font("Microsoft YaHei", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tipInfo.Location = new System.Drawing.Point(58, 18);
            this.tipInfo.Name = "tipInfo";
            this.tipInfo.Size = new System.Drawing.Size(183, 20);
            this.tipInfo.TabIndex = 0;
            this.tipInfo.Text = "……";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(5, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(40, 40);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // CloseProcessWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(87)))), ((int)(((byte)(154)))));
            this.ClientSize = new System.Drawing.Size(255, 55);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.tipInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximumSize = new System.Drawing.Size(271, 73);
            this.Name = "CloseProcessWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public CloseProcessWindow()
        {
            InitializeComponent();
            // The logo file is opened from the images directory and scaled to the picture box's
            // 40×40 size. If the file is missing, FileMode.Open throws, so the form cannot be
            // constructed.
            string path = System.IO.Path.Combine(ObdeVio.Utility.ImagesDir, "logo.PNG");
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.Drawing.Image image = new System.Drawing.Bitmap(fs);

            Bitmap bitmap = new Bitmap(image, new System.Drawing.Size(40, 40));
            this.pictureBox1.Image = bitmap;
        }

        public void SetTipInfo(string str)
        {
            this.tipInfo.Text = str;
            // Refresh redraws the form immediately instead of waiting for the message loop.
            this.Refresh();
        }
    }
}
