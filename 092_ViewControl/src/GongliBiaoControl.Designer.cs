using FenbeVel;
using ViewControl.Source.CursorFiles;
using System;
using System.Windows.Forms;

namespace ViewControl
{
    partial class GongliBiaoControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewControl.GongliBiaoControl));
            this.HorzScrollBar = new System.Windows.Forms.HScrollBar();
            this.VertScrollBar = new System.Windows.Forms.VScrollBar();
            this.GongliBiao_ContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SpeedMileageItem = new System.Windows.Forms.ToolStripMenuItem();
            this.StartPosItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PositionModifyItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SpeedMileageWnd = new ViewControl.LineControl();
            this.GongliBiao_ContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // HorzScrollBar
            // 
            this.HorzScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.HorzScrollBar.Location = new System.Drawing.Point(0, 180);
            this.HorzScrollBar.Name = "HorzScrollBar";
            this.HorzScrollBar.Size = new System.Drawing.Size(500, 20);
            this.HorzScrollBar.TabIndex = 0;
            this.HorzScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HorzScrollBar_Scroll);

            // 
            // VertScrollBar
            // 
            this.VertScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.VertScrollBar.Location = new System.Drawing.Point(480, 0);
            this.VertScrollBar.Name = "VertScrollBar";
            this.VertScrollBar.Size = new System.Drawing.Size(20, 180);
            this.VertScrollBar.TabIndex = 1;
            this.VertScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.VertScrollBar_Scroll);

            // 
            // GongliBiao_ContextMenu
            // 
            this.GongliBiao_ContextMenu.AllowDrop = true;
            this.GongliBiao_ContextMenu.AllowMerge = false;
            this.GongliBiao_ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SpeedMileageItem,
            this.StartPosItem,
            this.PositionModifyItem});
            this.GongliBiao_ContextMenu.Name = "GongliBiao_ContextMenu";
            this.GongliBiao_ContextMenu.ShowCheckMargin = true;
            this.GongliBiao_ContextMenu.ShowImageMargin = false;
            this.GongliBiao_ContextMenu.Size = new System.Drawing.Size(138, 70);
            // 
            // SpeedMileageItem
            // 
            this.SpeedMileageItem.Name = "SpeedMileageItem";
            this.SpeedMileageItem.ShowShortcutKeys = false;
            this.SpeedMileageItem.Size = new System.Drawing.Size(137, 22);
            this.SpeedMileageItem.Text = ObdeVio.MultiLanguage.GetText(3626);
            // 
            // StartPosItem
            // 
            this.StartPosItem.Name = "StartPosItem";
            this.StartPosItem.ShowShortcutKeys = false;
            this.StartPosItem.Size = new System.Drawing.Size(137, 22);
            this.StartPosItem.Text = ObdeVio.MultiLanguage.GetText(3627);
            // 
            // PositionModifyItem
            // 
            this.PositionModifyItem.Name = "PositionModifyItem";
            this.PositionModifyItem.ShowShortcutKeys = false;
            this.PositionModifyItem.Size = new System.Drawing.Size(137, 22);
            this.PositionModifyItem.Text = ObdeVio.MultiLanguage.GetText(3628);

            // 
            // m_SpeedMileageWnd
            // 
            this.m_SpeedMileageWnd.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(77)))));
            this.m_SpeedMileageWnd.Location = new System.Drawing.Point(480, 8);
            this.m_SpeedMileageWnd.Name = "m_SpeedMileageWnd";
            this.m_SpeedMileageWnd.Size = new System.Drawing.Size(140, 90);
            this.m_SpeedMileageWnd.TabIndex = 2;

            // 
            // GongliBiaoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.VertScrollBar);
            this.Controls.Add(this.HorzScrollBar);
            this.Controls.Add(this.m_SpeedMileageWnd);
            this.DoubleBuffered = true;
            this.Name = "GongliBiaoControl";
            this.Size = new System.Drawing.Size(500, 200);
            this.Padding = new Padding(0, 0, 0, 2);
            this.Load += new System.EventHandler(this.GongliBiao_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.GongliBiao_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GongliBiao_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GongliBiao_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GongliBiao_MouseUp);
            this.Resize += new System.EventHandler(this.GongliBiao_Resize);
            this.GongliBiao_ContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.HScrollBar HorzScrollBar;
        private System.Windows.Forms.VScrollBar VertScrollBar;
        private System.Windows.Forms.ContextMenuStrip GongliBiao_ContextMenu;
        private System.Windows.Forms.ToolStripMenuItem SpeedMileageItem;
        private System.Windows.Forms.ToolStripMenuItem StartPosItem;
        private System.Windows.Forms.ToolStripMenuItem PositionModifyItem;

        private LineControl m_SpeedMileageWnd;       //速度里程显示对话框

        #endregion
    }
}
