/*
 * Builds the parts of one chart on request: a WaterPressControl sized to part of the given area, a
 * WaterPressView handed back as the parameter control, and a WaterPressChat. It then passes all
 * three to the base class's InitBaseControl, and after that initializes the control with the same
 * view and initializes the chart.
 */
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;
using ObdeVio;
using Common;
using Display;
namespace ViewControl
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {

        public ChatPlugin()
            : base()
        {
            this.ChatNameID = 50601;
            this.ChatShortName = "WaterPress";
            this.ChatGUID = "F644DA0A-25F7-4EEA-93FC-172CD01E99FE";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl)
        {
            WaterPressControl control = new WaterPressControl();
            // Multiplying before dividing keeps integer precision, so a 1000 by 600 area gives a
            // 700 by 480 control.
            control.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
            baseControl = control;
            WaterPressView view = new WaterPressView();
            paramControl = view;

            WaterPressChat viewControl = new WaterPressChat();

            this.InitBaseControl(baseControl, paramControl, viewControl, projectParam, node, isProjectChat);
            control.Init(paramControl as WaterPressView);
            viewControl.Init();
        }
    }
}
