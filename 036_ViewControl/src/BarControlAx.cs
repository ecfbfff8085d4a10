/*
 * Hosts a bar chart inside a COM-visible control whose settings come from the XmlData string. Load
 * builds the chart view and a child BarControl from that XML, paint and resize forward to the
 * view, and the added menu item writes the chart's current layout back into the DrawT element.
 * Until load creates the view, paint, resize and save do nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Display;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Bar专用绘图控件
    /// </summary>
    [GuidAttribute("F8E7AB3D-D6CB-4667-9F08-842B10A97913")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class BarControlAx : AxCtrl
    {
        private BarChatView chat;
        protected override void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
            // The view stays null when XmlData was blank at load, so nothing is drawn.
            if (chat != null)
                chat.DrawAllLine(e.Graphics);
        }
      
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.chat != null)
            {
                ExtFun.SendCmd(this.chat, 0, this.ClientRectangle, null);
            }
        }

        protected override void AxCtrl_Load(object sender, EventArgs e)
        {
            // Returning here leaves the chart null, which disables painting, resizing and layout
            // saving.
            if (string.IsNullOrWhiteSpace(base.XmlData))
                return;

            BarControl BarWnd = new BarControl(false);
            chat = new BarChatView(base.Handle, 64, 217, true);
            BarWnd.Parent = this;
            BarWnd.SetupForWord(this.Width, this.Height, base.XmlData, "Bar", chat,
                DataFileName, IsBigData, "//LineSourceDataY", 0);
            // The handler uses the chart created above, so this menu item only exists once the
            // chart does.
            BarWnd.AddMenuOfSaveLayout(new EventHandler(SaveLayout_Click));
        }

        /// <summary>
        /// 保存当前布局方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveLayout_Click(object sender, EventArgs e)
        {
            QueryCommand command;
            command = new QueryCommand(60);
            chat.Query(command);
            // The layout returned by query 60 is read from m_wParam as text.
            string newXml = command.m_wParam.ToString();
            string oldXml = ObdeVio.ExtFun.ToXmlNode(base.XmlData, "//DrawT").InnerText;
            // Skipping an unchanged layout avoids rewriting XmlData; the replacement targets the
            // whole old DrawT element, tags included.
            if (oldXml != newXml)
            {
                base.XmlData = base.XmlData.Replace(string.Format("<DrawT>{0}</DrawT>", oldXml), string.Format("<DrawT>{0}</DrawT>", newXml));
            }
        }

    }
}
