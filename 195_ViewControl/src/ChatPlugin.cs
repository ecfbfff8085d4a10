/*
 * Registers a three-dimensional chart type under a fixed ChatNameID, short name and GUID, and
 * builds its control pair. GetBaseControl creates a ThreeDView for parameters and a ThreeDControl
 * for display, then has the base class connect them to a ThreeDChatView.
 */
using System.Collections.Generic;
using Display;
using System.Xml;
using ViewControl;
using System.Runtime.InteropServices;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin() :
            base()
        {
            this.ChatNameID = 2451;
            this.ChatShortName = "ThreeD";
            this.ChatGUID = "86F8FFBD-A233-4712-8000-1F4391C05FBB";
        }

        public override void GetBaseControl(int nWidth, int nHeight, 
            List<string> projectParam, XmlNode node, 
            bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl)
        {
            ThreeDView paraControl = new ThreeDView();
            paramControl = paraControl;

            baseControl = new ViewControl.ThreeDControl();
            // The control takes 80% of each given dimension. Multiplying before the integer
            // division keeps precision: a width of 999 gives 7992 / 10 = 799.
            baseControl.Size = new System.Drawing.Size((nWidth * 8) / 10, (nHeight * 8) / 10);

            ThreeDChatView areaChat = new ThreeDChatView(false);
            base.InitBaseControl(baseControl, paramControl, areaChat, projectParam, node, isProjectChat);
            // This runs after InitBaseControl because it reads the analysis flag from the
            // control's chat, along with the controller's query and project.
            paraControl.SetQuery(baseControl.GetChat().m_isAnalysisChat, m_MainController.GetOnlineQuery(), m_MainController.GetIProject());
        }

    }
}
