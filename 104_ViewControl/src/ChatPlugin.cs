/*
 * Registers the load-deviation chart type. The constructor sets its numeric id, short name and
 * GUID. GetBaseControl builds a LoadDeviationControl with a LoadDeviationView as its parameter
 * panel, links the view to the control's recorder view, and then initialises the pair.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string LoadDeviation_GUID = "B35842BF-FE49-4CEF-9A6A-74E618F4A6F3";

        public ChatPlugin()
        {
            this.ChatNameID = 51912;
            this.ChatShortName = "LoadDeviation";
            this.ChatGUID = LoadDeviation_GUID;
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat,
                                    out CommonControl baseControl, out IParamControl paramControl)
        {
            // Integer arithmetic takes 70% of the width and 80% of the height, e.g. 1000×600 gives
            // 700×480.
            LoadDeviationControl control = new LoadDeviationControl(this.m_MainController)
            {
                Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10)
            };

            baseControl = control;
            LoadDeviationView view = new LoadDeviationView();
            paramControl = view;

            view.SetParam(control.m_RecorderView);

            this.InitBaseControl(baseControl, paramControl, new LoadDeviationChat(), projectParam, node, isProjectChat);
            // Init runs after InitBaseControl, which is handed the LoadDeviationChat that Init
            // later looks up through GetChat.
            control.Init();
        }
    }
}
