/*
 * An ActiveX control that builds an XY chart over its own window once it is loaded with layout
 * XML, and hosts a recorder control set up from that XML. Paint draws the chart's lines, and a
 * resize passes the new client rectangle to the chart. A save-layout menu item writes the chart's
 * layout back into XmlData. The chart stays null until a load with non-blank XmlData, so paint and
 * resize do nothing before then.
 */
using System;
using Display;
using System.Drawing;
using System.Windows.Forms;
using ObdeVio;
using System.IO;
using System.Runtime.InteropServices;

namespace ViewControl
{
    /// <summary>
    /// 任意趋势的ActiveX控件
    /// </summary>
    [Guid("7D553368-625B-4EB3-87BA-CB7379AB62B2")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class XYRecorderControlAx : AxCtrl
    {
        Chat chat = null;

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
            if (string.IsNullOrWhiteSpace(this.XmlData))
            {
                return;
            }

            string path = "";
            // Only big-data layouts read their data from a file under the DHWordData folder;
            // otherwise the path stays empty.
            if (this.IsBigData)
            {
                path = Path.Combine(AxUtil.GetPath(), "DHWordData", this.DataFileName);
            }

            XYRecorderControl mserControl = new XYRecorderControl();
            DisplayFacade df = new DisplayFacade();
            chat = df.CreateXYChat(this.Handle, this.ClientRectangle);
            mserControl.Parent = this;

            mserControl.SetupForWord(this.Width, this.Height, this.XmlData,
            "XYRecorder", chat, path, this.IsBigData, null, XYDefine.CHAT_NAMEID);

            mserControl.AddMenuOfSaveLayout(SaveLayout_Click);
        }

        private void SaveLayout_Click(object sender, EventArgs e)
        {
            // The third argument is true only when IsBigData is false.
            this.XmlData = BaseControl.SaveLayout(this.XmlData, this.chat, this.IsBigData == false);
        }
    }
}
