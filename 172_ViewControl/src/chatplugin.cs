/*
 * Registers the ShearWaveDouble chart type with a fixed name ID, short name and GUID. On request
 * it builds a control, a parameter view and a chart, links them through the base class, and then
 * initialises the control and the chart in that order.
 */
using Algorithm;
using Display;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string VIEWPANEL_Double = "31754149-1EB3-4A34-8A9D-CAA27751DACF";
		public ChatPlugin()
        {
            ChatNameID = 53694;
            ChatShortName = "ShearWaveDouble";
            ChatGUID = VIEWPANEL_Double;
        }
        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            ShearWaveDoubleControl control = new ShearWaveDoubleControl();
            // Integer arithmetic truncates: a 1000 by 600 area gives a 700 by 480 control.
            control.Size = new Size(width * 7 / 10, height * 8 / 10);
            baseControl = control;

            ShearWaveDoubleView view = new ShearWaveDoubleView(m_IsAnalysis);
            paramControl = view;

            ShearWaveDoubleChat chat = new ShearWaveDoubleChat();
            
            // Both Init calls come after InitBaseControl receives all three parts; the chart's
            // Init needs its m_Parent to already be this ShearWaveDoubleControl.
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
            (control).Init(paramControl as ShearWaveDoubleView);
            chat.Init();
        }

    }
}
