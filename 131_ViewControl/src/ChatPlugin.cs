using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

using ObdeVio;
using Display;

namespace ViewControl
{
    [docosahexaenoicacid]
    [ComVisible(false)]
    public class ChatPlugin:ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = 36001;
            ChatShortName = "MultiBar";
            // Fixed identifier for this chart type; changing it breaks the link to saved charts.
            ChatGUID = "49773DD2-E854-489C-8314-19541557F2A6";
        }
        public override void GetBaseControl(int nWidth, int nHeight,
         List<string> projectParam, XmlNode node, bool isProjectChat,
         out CommonControl baseControl, out IParamControl paramControl)
        {
            MultiBarParam param = new MultiBarParam();
            paramControl = new MultiBarView(param);

            MultiBarControl multiBarCtrl = new MultiBarControl();
            baseControl = multiBarCtrl;
            MultiBarChat multiChat = new MultiBarChat(param);

            // The base control is initialised before SetParam and InitParam, which rely on that
            // setup. SetParam lays the board out, which measures with the style's fonts: the chart
            // gets the program's chart style first.
            InitBaseControl(baseControl, paramControl, multiChat, projectParam, node, isProjectChat);
            multiChat.SetStyleParam(m_MainController.GetChartStyle().GetStyle());
            multiChat.SetParam(m_MainController.GetOnlineQuery());
            multiBarCtrl.InitParam();
        }
    }
}
