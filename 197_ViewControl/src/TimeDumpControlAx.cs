/*
 * Hosted as a COM-visible control: on load it builds a chat display over its client area and hands
 * it, with the host's XML, to a TimeDumpControl set up for Word. Paint and resize are forwarded to
 * that chat, and a menu entry writes the saved layout back into XmlData.
 */
using AxUtil = ViewControl.AxUtil;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Display;

namespace ViewControl
{
    [Guid("540CF885-FB9A-4985-8180-6F86C836B8B9")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class TimeDumpControlAx : AxCtrl
    {
        /// <summary>
        /// Stays null until Load sees non-blank XmlData, so Paint and resize do nothing before
        /// then.
        /// </summary>
        private Chat chat = null;
        protected override void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
            if(chat != null)
                chat.DrawAllLine(e.Graphics);
        }       

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (chat != null)
                chat.SendCmd(0, this.ClientRectangle, null);
        }

        protected override void AxCtrl_Load(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.XmlData))
                return;
            string mDataFileName = "";
            // Only big-data mode names a data file, under the DHWordData folder of
            // AxUtil.GetPath(); otherwise the name stays empty.
            if (this.IsBigData)
            {
                mDataFileName = System.IO.Path.Combine( AxUtil.GetPath(),"DHWordData",this.DataFileName );
            }
            TimeDumpControl c = new TimeDumpControl();

            DisplayFacade chatFacade = new DisplayFacade();//创建聊天窗口门面
            chat = chatFacade.CreateCommonChat(this.Handle, this.ClientRectangle);//创建聊天窗口
            chatFacade = null;

            c.Parent = this;
            c.SetupForWord(this.Width, this.Height, this.XmlData, "TimeDump", chat, mDataFileName, this.IsBigData, null, 3101);
            c.AddMenuOfSaveLayout(this.SaveLayout_Click);

        }

        private void SaveLayout_Click(object sender, EventArgs e)
        {
            // Replaces XmlData with what BaseControl.SaveLayout returns for the current chat.
            base.XmlData = BaseControl.SaveLayout(base.XmlData, this.chat, !this.IsBigData);
        }
    }
}
