/*
 * Plugin entry that registers the table chart under a short name, a text ID and a GUID.
 * GetBaseControl builds a TableView as the parameter control and a TableControl as the display
 * control, and joins them to a TableChat through InitBaseControl. It then passes the main
 * controller to that chart.
 */
using System.Collections.Generic;
using ViewControl;
using System.Xml;
using System.Runtime.InteropServices;
using Display;
using CommonInterface;

namespace ViewControl
{
    /// <summary>
    /// CLSID:E2B9E3E3-3CC3-42F9-9EC8-36779A9CAD07
    /// </summary>
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatShortName = "Table";
            ChatNameID = 2651;
            ChatGUID = "E2B9E3E3-3CC3-42F9-9EC8-36779A9CAD07";
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            TableView view = new TableView();
            TableControl baseCtrl = new TableControl();
            paramControl = view;
            baseControl = baseCtrl;
            // Half the width and two fifths of the height, with integer division; for example, 800
            // by 600 gives 400 by 240.
            baseControl.Size = new System.Drawing.Size(nWidth / 2, nHeight * 2 / 5);

            TableChat table = new TableChat(false);
            InitBaseControl(baseControl, paramControl, table, projectParam, node, isProjectChat);
            //把主界面控制器传到控件中
            table.Init(m_MainController);
        }
    }
}
