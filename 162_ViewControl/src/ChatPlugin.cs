/*
 * Registers a chat plugin: the constructor sets the base class's name ID, short name and GUID.
 * GetBaseControl builds a RigitidyCurvesControl and pairs it with a RigitidyCurvesView parameter
 * control and a new RigitidyCurvesChat through InitBaseControl. It calls the control's Init only
 * after that.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Display;
using Algorithm;
using System.Xml;
using System.Runtime.InteropServices;
using System.Drawing;
namespace ViewControl
{
    [ComVisible(false), global::docosahexaenoicacid]

    public class ChatPlugin : ViewControlPluginInterface
    {

        public const string RIGITIDYCURVES_GUID = "779C13D1-510B-4A63-B054-3FD0118B82C7";


        public ChatPlugin()
        {
            base.ChatNameID = 51911;
            base.ChatShortName = "RigitidyCurves";
            base.ChatGUID = RIGITIDYCURVES_GUID;

        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            RigitidyCurvesControl control = new RigitidyCurvesControl(m_MainController);
            // Integer arithmetic truncates, e.g. 1000 by 600 gives a 700 by 480 control.
            control.Size = new Size(width * 7 / 10, height * 8 / 10);
            baseControl = control;


            paramControl = new RigitidyCurvesView();


            base.InitBaseControl(baseControl, paramControl, new RigitidyCurvesChat(), projectParam, node, isProjectChat);
            
            control.Init();
        }
    }
}
