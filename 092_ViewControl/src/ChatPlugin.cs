using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 公里标视图插件：the line-kilometre chart (GongliBiaoControl), its parameter view and chat.
    /// The GUID and the name id are chosen here: no file of the part names either.
    /// </summary>
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = 3600;
            ChatShortName = "GongliBiao";
            ChatGUID = "30BDF83E-10E0-4D9E-9A8C-77DA337B8761";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            GongliBiaoView view = new GongliBiaoView();
            baseControl = new GongliBiaoControl(view);
            paramControl = view;
            InitBaseControl(baseControl, paramControl, new GongliBiaoChat(), projectParam, node, isProjectChat);
        }
    }
}
