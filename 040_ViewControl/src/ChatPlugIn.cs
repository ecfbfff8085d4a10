/*
 * Registers the belt-test view as a plug-in under a numeric name ID, a short name and a GUID, and
 * builds its display control and parameter view when asked.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Display;
using Algorithm;
namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugIn : ViewControlPluginInterface
    {
        public ChatPlugIn()
        {
            this.ChatNameID = 52801 /* 包带测试 */;
			this.ChatShortName = "BindBeltTest";
			this.ChatGUID = "892FA34C-FB51-4B41-988E-56F97E4F4EF9";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            var control = new BindBeltTestControl();
            baseControl = control;
            baseControl.Size = new System.Drawing.Size(500, 400);
            
            var view = new BindBeltTestView();
            paramControl = view;
            this.InitBaseControl(baseControl, paramControl, new BindBeltTestChat(), projectParam, node, isProjectChat);
            // Init runs after InitBaseControl and links the control to the same view instance that
            // is returned as paramControl.
            control.Init(view);
        }
    }
}
