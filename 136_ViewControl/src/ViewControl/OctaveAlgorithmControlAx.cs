/*
 * A COM-visible control that builds a chart on its own window when loaded with layout XML, and
 * hosts an OctaveAlgorithmControl set up from that XML. Painting and resizing are passed to the
 * chart. A save-layout menu item writes the chart's layout back into XmlData.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Display;
using System.IO;

namespace ViewControl
{
    [ClassInterface(ClassInterfaceType.AutoDispatch), Guid("8D57F939-632F-4444-BC81-DF2D7A1F7664")]
    public class OctaveAlgorithmControlAx : AxCtrl
    {
        Chat chat;
        protected override void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
            // chat stays null unless the load found non-blank XmlData, so paint and resize do
            // nothing before then.
            if (chat != null)
            {
                chat.DrawAllLine(e.Graphics);
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            if (chat != null)
            {
                ExtFun.SendCmd(chat, 0, ClientRectangle, null);
            }
        }

        protected override void AxCtrl_Load(object sender, System.EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(XmlData) == false)
            {
                string serializePath = "";
                // serializePath stays empty unless IsBigData is set.
                if (IsBigData)
                {
                    serializePath = Path.Combine(AxUtil.GetPath(), "DHWordData", DataFileName);
                }
                OctaveAlgorithmControl baseControl = new OctaveAlgorithmControl();
                DisplayFacade facade = new DisplayFacade();
                chat = facade.CreateCommonChat(Handle, ClientRectangle);
                facade = null;
                baseControl.Parent = this;
                baseControl.SetupForWord(Width, Height, XmlData, "Octave",
                    chat,
                    serializePath, IsBigData, null, 2301);
                baseControl.AddMenuOfSaveLayout(SaveLayout_Click);
            }
        }

        void SaveLayout_Click(object sender, System.EventArgs e)
        {
            // The third argument is the inverse of IsBigData.
            XmlData = BaseControl.SaveLayout(XmlData, chat, !IsBigData);
        }
    }
}
