/*
 * Registers the single shear-wave view as a view plugin. The constructor sets its name resource
 * ID, short name and GUID key. GetBaseControl builds the display control, the parameter view and a
 * ShearWaveSingleChat, passes them to InitBaseControl, and then initializes the display control
 * with that parameter view.
 */
using Display;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string VIEWPANEL_SINGLE = "5DEA324E-4D89-4B07-8071-25E691C9CF47";

        public ChatPlugin()
        {
            ChatNameID = 53671;
            ChatShortName = "ShearWaveSingle";
            ChatGUID = VIEWPANEL_SINGLE;
        }

        //载入一个View
        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            ShearWaveSingleControl baseView = new ShearWaveSingleControl();
            // The control takes 70% of the width and 80% of the height, using integer arithmetic;
            // for example, 1000 x 600 gives 700 x 480.
            baseView.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
            baseControl = baseView;

            ShearWaveSingleView dataControl = new ShearWaveSingleView();
            paramControl = dataControl;

            ShearWaveSingleChat shearWaveChat = new ShearWaveSingleChat();
            InitBaseControl(baseControl, paramControl, shearWaveChat, projectParam, node, isProjectChat);
            // The object passed here is the same ShearWaveSingleView that was assigned to
            // paramControl, cast back to its concrete type.
            baseView.Init(paramControl as ShearWaveSingleView);
        }
    }
}
