/*
 * Hosts a chat inside a COM-visible control. On load it creates the chat over its own window,
 * embeds a TwoDControl configured from the XmlData string, and from then on repaints the chat and
 * forwards resizes to it. A save-layout menu item writes the current layout back into XmlData.
 */
using System;
using System.Windows.Forms;
using Display;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ViewControl
{
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("B19E12B4-E838-4C9A-8ECE-486EC1D9569F")]
    public partial class TwoDControlAx : AxCtrl
    {
        private Chat chat;

        public TwoDControlAx()
        {
            InitializeComponent();
        }

        protected override void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
            if (chat != null)
            {
                chat.DrawAllLine(e.Graphics);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (chat != null)
            {
                ExtFun.SendCmd(chat, OPERATE_ID.OPERATE_VIEW_RESIZE, ClientRectangle, null);
            }
        }

        protected override void AxCtrl_Load(object sender, EventArgs e)
        {
            // Without layout XML nothing is built, so chat stays null and the paint and resize
            // handlers do nothing.
            if (string.IsNullOrWhiteSpace(XmlData))
            {
                return;
            }
            string xmlFile = "";
            // In big-data mode the data comes from a file named by DataFileName in a DHWordData
            // folder; otherwise xmlFile stays empty.
            if (IsBigData)
            {
                xmlFile = Path.Combine(AxUtil.GetPath(), "DHWordData", base.DataFileName);
            }
            TwoDControl twoDControl = new TwoDControl();
            DisplayFacade displayFacade = new DisplayFacade();
            chat = displayFacade.CreateCommonChat(this.Handle, this.ClientRectangle);
            displayFacade = null;

            twoDControl.Parent = this;
            twoDControl.SetupForWord(this.Width, this.Height, base.XmlData, "TwoD", this.chat, xmlFile, IsBigData, null, TwoDDefine.CHAT_NAMEID);
            twoDControl.AddMenuOfSaveLayout(new EventHandler(this.SaveLayout_Click));
        }

        private void SaveLayout_Click(Object sender, EventArgs e)
        {
            // The inverted IsBigData flag goes to SaveLayout, and the returned string replaces
            // XmlData.
            XmlData = BaseControl.SaveLayout(XmlData, chat, !IsBigData);
        }
    }
}
