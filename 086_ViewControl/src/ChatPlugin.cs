/*
 * Registers the fatigue-test chart as a plugin: it builds a FatigueTestControl and a
 * FatigueTestView, links the view to the control's recorder view, and runs the base initialization
 * before the control's own Init.
 */
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string FatigueTest_GUID = "CDAE3375-5825-4FE4-8D6B-3DCB4FE5D4F7";


        public ChatPlugin()
        {
            this.ChatNameID = 51914;
            this.ChatShortName = "FatigueTest";
            this.ChatGUID = FatigueTest_GUID;
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            FatigueTestControl fatigueTestControl = new FatigueTestControl(m_MainController);
            // Sizes the control to 70% of the width and 80% of the height, multiplying before
            // dividing so integer division keeps precision; 1000x500 gives 700x400.
            fatigueTestControl.Size = new Size((width * 7) / 10, (height * 8) / 10);
            baseControl = fatigueTestControl;
            FatigueTestView paramcontrol = new FatigueTestView();
            paramControl = paramcontrol;
            paramcontrol.SetParam(fatigueTestControl.m_RecorderView);
            this.InitBaseControl(baseControl, paramControl, new FatigueTestChat(), projectParam, node, isProjectChat);
            fatigueTestControl.Init();
        }
    }
}
