using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 时域阻尼比视图的入口类
    /// </summary>
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            this.ChatShortName = "TimeDump";
            this.ChatGUID = TimeDumpDefine.CHAT_GUID;
            this.ChatNameID = TimeDumpDefine.CHAT_NAMEID;
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam,
                                            XmlNode node, bool isProjectChat, out CommonControl baseControl,
                                            out IParamControl paramControl)
        {
            baseControl = new TimeDumpControl();
            paramControl = new TimeDumpView();
            DisplayFacade df = new DisplayFacade();
            Chat chat = df.CreateCommonChat(baseControl.Handle, baseControl.GetChartRect());
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
        }
    }
}
