/*
 * Sets up an "FFT" chart plugin. The constructor gives it its numeric ID, short name and GUID.
 * GetBaseControl builds an FFTView parameter control and an FFTControl display, then creates a
 * chart on the display's window handle through DisplayFacade. Both controls and the chart are then
 * passed to InitBaseControl.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Display;
using Algorithm;


namespace ViewControl
{
    public class FFTDefine
    {
        public const int CHAT_NAMEID = 2200;
    }

    /// <summary>
    /// 绘图插件接口
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            this.ChatNameID = FFTDefine.CHAT_NAMEID;
            this.ChatShortName = "FFT";
            this.ChatGUID = "499716D9-63DD-4FBA-854A-0AEE1FED679E";
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, System.Xml.XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            paramControl = new FFTView();

            baseControl = new FFTControl();
            // The display is sized to half the given width and two fifths of the height, so
            // 800x600 gives 400x240.
            baseControl.Size = new System.Drawing.Size(nWidth / 2, nHeight*2/5);

            Display.DisplayFacade df = new Display.DisplayFacade();
            Display.Chat c = df.CreateCommonChat(baseControl.Handle, baseControl.GetChartRect());

            df = null;

            InitBaseControl(baseControl, paramControl, c,projectParam, node,isProjectChat);
        }
    }
}
