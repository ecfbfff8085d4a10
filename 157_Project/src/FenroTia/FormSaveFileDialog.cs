/*
 * Adds a custom button to a save-file dialog and exposes the inner dialog's filter, title and
 * initial directory as string properties. When the inner dialog or the button is missing, the
 * getters return an empty string and the setters do nothing. Button clicks reach subscribers
 * through a hand-written event whose add and remove retry until a compare-and-swap succeeds.
 * InitializeComponent picks the button's x position from the OS version. Version 6.1 and later
 * (such as 10.0) use 267, version 6.0 uses 349, and version 5 or lower uses 347.
 */
using FenroTia.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenroTia
{
    /// <summary>
    /// Inherits OpenDialog and the StoreRuleBtn slot from SaveFileDialogEx, which receives the
    /// created button.
    /// </summary>
    public class FormSaveFileDialog : SaveFileDialogEx
    {
        /// <summary>
        /// Compared with Environment.OSVersion's major number when the button is placed.
        /// </summary>
        private const int WinXP = 5;

        /// <summary>
        /// 按钮
        /// </summary>
        private System.Windows.Forms.Button storeRuleBtn;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 定义一个EventHandler 委托
        /// </summary>
        private EventHandler clickEventHandler;

        /// <summary>
        /// 定义一个可绑定的事件
        /// </summary>
        public event EventHandler ClickEvent
        {
            // Combines against a snapshot and swaps only if the field is unchanged; if another
            // thread swapped first, the loop retries with the newer list so neither subscription
            // is lost.
            add
            {
                EventHandler eventHandler = this.clickEventHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.clickEventHandler, value2, eventHandler2);
                }
                while (eventHandler != (object)eventHandler2);
            }
            // Uses the same compare-and-swap retry as add, so a concurrent add or remove is not
            // overwritten.
            remove
            {
                EventHandler eventHandler = this.clickEventHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.clickEventHandler, value2, eventHandler2);
                }
                while (eventHandler != (object)eventHandler2);
            }
        }

        /// <summary>
        /// 按钮属性
        /// </summary>
        public string ButtonName
        {
            get
            {
                 // Returns an empty string before the button exists.
                 return this.storeRuleBtn != null ? this.storeRuleBtn.Text : "";
            }
            set
            {
                if (this.storeRuleBtn != null)
                {
                    this.storeRuleBtn.Text = value;
                }
            }
        }


        /// <summary>
        /// 类型过滤器
        /// </summary>
        public string Filter
        {
            get
            {
                // Setting Filter, Title or InitialDirectory before OpenDialog exists is silently
                // dropped.
                return this.OpenDialog != null ? this.OpenDialog.Filter : "";
            }
            set
            {
                if (OpenDialog != null)
                {
                    OpenDialog.Filter = value;
                }
            }
        }


        /// <summary>
        /// 保存文件对话框的名称
        /// </summary>
        public string Title
        {
            get
            {
                return this.OpenDialog != null ? this.OpenDialog.Title : "";
            }
            set
            {
                if(this.OpenDialog != null)
                {
                    this.OpenDialog.Title = value;
                }
            }
        }


        /// <summary>
        /// 初始打开路径
        /// </summary>
        public string InitialDirectory
        {
            get
            {
                return this.OpenDialog != null ? this.OpenDialog.InitialDirectory : "";
            }
            set
            {
                if(this.OpenDialog != null)
                {
                    OpenDialog.InitialDirectory = value;
                }
            }
        }


        /// <summary>
        /// 保存事件
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            // Reads the field once into a local, so a concurrent remove between the null check and
            // the call cannot cause a null invocation.
            EventHandler eventHandler = this.clickEventHandler;
            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
        }


        public void Dispose()
        {
            // Disposes only the inner dialog.
            OpenDialog.Dispose();
        }


        protected override void Dispose(bool disposing)
        {
            // Releases the components container only on an explicit dispose, then lets the base
            // class clean up.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// 初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.storeRuleBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            var environment = Environment.OSVersion;
            var nVersionType = environment.Version.Major;
            this.storeRuleBtn.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            if((nVersionType != WinXP) && 
                (environment.Version.Major >= 6) &&
                ((environment.Version.Major != 6) || (environment.Version.Minor >= 1)))
            {
                storeRuleBtn.Location = new Point(267, 0);
            }
            else
            {
                if((nVersionType == WinXP) || (environment.Version.Major <= 5))
                {
                    storeRuleBtn.Location = new Point(347, 0);
                }
                else
                {
                    storeRuleBtn.Location = new Point(349, 0);
                }
            }
            this.storeRuleBtn.Margin = new Padding(1, 0, 3, 6);
            this.storeRuleBtn.Name = "storeRuleBtn";
            this.storeRuleBtn.Size = new Size(75, 23);
            this.storeRuleBtn.TabIndex = 0;
            this.storeRuleBtn.BringToFront();
            this.Controls.Add(this.storeRuleBtn); 
            this.StoreRuleBtn = this.storeRuleBtn;
            this.Name = "FormSaveFileDialog";
            this.Size = new Size(347, 37);
            this.ResumeLayout(false);
        }
    }
}
