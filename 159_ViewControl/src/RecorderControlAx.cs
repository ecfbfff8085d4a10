/*
 * An ActiveX-visible control that hosts a RecorderControl child and draws through a Chat object.
 * On load it creates the Chat on its own window handle, passes it and the XmlData layout to the
 * child, and adds a save-layout menu entry. Paint and resize forward to that Chat, and saving
 * writes the new layout back into XmlData.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Display;
using System.IO;
using System.Drawing;

namespace ViewControl
{
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("61F18E7B-05E5-414A-A613-9062BABEF576")]
    public class RecorderControlAx : AxCtrl
    {
        /// <summary>
        /// Null until load runs with non-empty XmlData, so paint and resize do nothing before then.
        /// </summary>
        Chat chat;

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
                ExtFun.SendCmd(chat, 0, this.ClientRectangle, null);
            }
        }

        protected override void AxCtrl_Load(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(XmlData))
                return;
            string filename = "";
            // When IsBigData is false, filename stays empty.
            if (IsBigData)
            {
                var path = Path.Combine(AxUtil.GetPath(), "DHWordData");
                filename = Path.Combine(path, DataFileName);
            }
            RecorderControl rec = new RecorderControl();
            rec.Parent = this;
            DisplayFacade CManager = new DisplayFacade();
            // The Chat must exist before SetupForWord, which receives it.
            chat = CManager.CreateCommonChat(this.Handle, ClientRectangle);
            rec.SetupForWord(this.Width, Height, XmlData, "Recorder", chat, filename, IsBigData, null, 2622);
            rec.AddMenuOfSaveLayout(new System.EventHandler(this.SaveLayout_Click));
        }

        private void SaveLayout_Click(object sender, EventArgs e)
        {
            XmlData = BaseControl.SaveLayout(XmlData, chat, !IsBigData);
        }
    }
}
