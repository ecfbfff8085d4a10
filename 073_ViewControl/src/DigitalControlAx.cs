/*
 * COM-visible wrapper (AutoDispatch) that shows a DigitalChatView inside an AxCtrl. Loading builds
 * the view only when XmlData is not blank. Painting and resizing pass work to the view and do
 * nothing until it exists.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Display;
using ViewControl;

namespace ViewControl
{
    [Guid("4F2001E2-55E0-4B46-9C85-460097BDBF62")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class DigitalControlAx : AxCtrl
    {
        /// <summary>
        /// Stays null when XmlData is blank, so painting and resizing do nothing.
        /// </summary>
        DigitalChatView chat;
        public DigitalControlAx()
            : base()
        {
            this.Size = new Size(240, 100);
        }


        protected override void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
            if (this.chat != null)
            {
                this.chat.DrawAllLine(e.Graphics);
            }
           
        }
        
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            if (this.chat != null)
            {
                // Sends the new client rectangle to the view with command 0.
                this.chat.SendCmd(0, this.ClientRectangle, null);
            }
        }

        protected override void AxCtrl_Load(object sender, System.EventArgs e)
        {
            if(!string.IsNullOrWhiteSpace(this.XmlData))
            {
                DigitalControl control = new DigitalControl(false);
                // The view is built on this control's handle with its last flag set to true, where
                // ChatPlugin passes false.
                this.chat = new DigitalChatView(this.Handle, 232, 96, true);
                control.Parent = this;
                // The DigitalControl reads XmlData and DataFileName at the "//LineSourceDataY"
                // path and draws through this view.
                control.SetupForWord(this.Width, this.Height,this.XmlData,"Digital",this.chat,this.DataFileName,this.IsBigData,"//LineSourceDataY", 0);
            }
        }
    }
}
