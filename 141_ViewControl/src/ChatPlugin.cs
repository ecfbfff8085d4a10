/*
 * Registers the order-data chart as a plugin with a fixed ID, short name and GUID. When asked for
 * controls, it builds an OrderControl as the drawing surface and an OrderView as the parameter
 * panel, and links both to a new OrderChat.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using ObdeVio;
using Drawing;

namespace ViewControl
{
    /// <summary>
    /// 光标定单数据图插件
    /// </summary>
    [ComVisible(false)]
    [CusomGuid]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin() : base()
        {
            ChatNameID = (int)PluginDefine.Order;
            ChatShortName = "Order";
            ChatGUID = "6360083f-9e38-451e-ba2f-6e5dfb2e858d";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParams,
            System.Xml.XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            OrderControl orderControl = new OrderControl();
            OrderView orderView = new OrderView();

            baseControl = orderControl;
            // The control takes 70% of the width and 80% of the height, using integer division;
            // for example 1000 by 600 gives 700 by 480.
            baseControl.Size = new Size(width * 7 / 10, height * 8 / 10);
            paramControl = orderView;

            InitBaseControl(baseControl, paramControl, new OrderChat(), projectParams, node, isProjectChat);
            // InitParam runs only after InitBaseControl has linked the chat and the view to the
            // control.
            orderControl.InitParam();
        }
    }
}
