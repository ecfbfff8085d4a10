/*
 * COM-visible AxCtrl that hosts the model view. On load it rebuilds a ModelControl in IsForWord
 * mode from the stored XML and creates the ModelChat that paints on this surface; resizes are then
 * forwarded to that chat. A button, shown only for big data, switches the chat between two
 * ShowData states and swaps its caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ViewControl
{
	[Guid("B316ED6A-EA78-4195-A111-85138DD75AE8")]
	[ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
	public class ModelControlAx : ViewControl.AxCtrl
	{
        ModelChat chat;
        Button btn = new Button();
        /// <summary>
        /// True means the next click passes true to ShowData; each click flips it and the caption
        /// with it.
        /// </summary>
        bool b = true;
		public ModelControlAx()
		{
			Size = new Size(560, 430);

            btn.Top = 5;
            btn.Left = 450;
            btn.Height = 25;
            btn.Width = 105;
            btn.Click +=new EventHandler(btn_Click);
            this.btn.Text = ObdeVio.MultiLanguage.GetText(4093);
            Controls.Add(btn);
            btn.Hide();
		}
        /// <summary>
        /// Only reachable after load has created the chat, since the button stays hidden unless
        /// that branch ran.
        /// </summary>
        void btn_Click(object sender, EventArgs e)
        {
            chat.ShowData(b);

            if (b)
            {
                b = false;
                this.btn.Text = ObdeVio.MultiLanguage.GetText(4439);
            }
            else
            {
                b = true;
                this.btn.Text = ObdeVio.MultiLanguage.GetText(4093);
            }
        }
		#region private function

        /// <summary>
        /// Draw with GDI+
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        protected override void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
            if (chat != null)
            {
                this.chat.DrawAllLine(e.Graphics);
            }
        }

      
        #endregion

		#region public function

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			if( chat !=null )
                ExtFun.SendCmd(chat, 0, ClientRectangle, null);
		}
		protected override void AxCtrl_Load(object sender, System.EventArgs e)
		{
            // Nothing is built when XmlData is blank, so paint and resize skip their work while
            // chat stays null. The data file path stays empty unless IsBigData is set.
            if (!string.IsNullOrWhiteSpace(XmlData))
            {
                string temppath = "";
                if (IsBigData)
                {
                    temppath = System.IO.Path.Combine(AxUtil.GetPath(), "DHWordData", DataFileName);
                }
                ViewControl.ModelControl viewControl = new ViewControl.ModelControl(new ViewControl.MainPanel(), true);

                this.chat = new ViewControl.ModelChat();
                chat.Init(viewControl.MainControl);
                viewControl.Parent = this;
                viewControl.SetupForWord(this.Width, this.Height, this.XmlData, "Model", this.chat, temppath, this.IsBigData, "//LineSourceDataY", 0);
                if (IsBigData)
                {
                    btn.Show();
                }
            }
        }
		#endregion

	}
}
