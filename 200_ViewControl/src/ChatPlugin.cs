/*
 * Supplies the host with a chat view: the constructor sets its identity, axis painting and name
 * ID, and GetBaseControl builds a TwoDControl, a TwoDView parameter control and a chat on the
 * control's window, then passes all three to the base initialisation.
 */
using System.Collections.Generic;
using Display;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
            : base()
        {
            ChatGUID = "85C950BE-936A-436B-A267-351613C422ED";
            ChatShortName = "TwoD";
            IsPaintAxis = true;
            ChatNameID = TwoDDefine.CHAT_NAMEID;
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new TwoDControl();
            // Integer sizing: an 800 by 500 area gives 400 by 200; multiplying by two before
            // dividing by five keeps the two-fifths from truncating early.
            baseControl.Size = new Size(nWidth / 2, nHeight * 2 / 5);
            paramControl = new TwoDView();
            DisplayFacade displayFacade = new DisplayFacade();
            Chat chat = displayFacade.CreateCommonChat(baseControl.Handle, baseControl.GetChartRect());
            displayFacade = null;
            base.InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
        }
    }
}
