/*
 * Plugin entry for the static status view: sets its name text ID, short name and GUID, and builds
 * the view's control pair when asked.
 */
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using ObdeVio;
using Display;
namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string VIEWPANEL_STATICSTATUS = "F357FB15-C583-468D-9E04-77AF19CEDF76";
        public ChatPlugin()
        {
            ChatNameID = 50851;
            ChatShortName = "StaticStatus";
            ChatGUID = VIEWPANEL_STATICSTATUS;
      
        }

        /// <summary>
        /// The control gets a fixed 800 by 600 size whatever width and height are passed;
        /// InitBaseControl runs with a new StaticStatusChat before control.Init links the control
        /// to its view.
        /// </summary>
        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            StaticStatusControl control = new StaticStatusControl();
            baseControl = control;
            baseControl.Size = new System.Drawing.Size(800, 600);
            StaticStatusView view = new StaticStatusView();
            paramControl = view;
            InitBaseControl(baseControl, paramControl, new StaticStatusChat(), projectParam, node, isProjectChat);
            control.Init(view);

        }
    }
}
