/*
 * Registers the experiment view: the constructor sets its name text ID, short name and GUID.
 * GetBaseControl builds an ExperimentControl fixed at 500 by 400 with an ExpritmentView as the
 * parameter control. It passes both, with a new ExperimentChat, to InitBaseControl, and only after
 * that calls Init on the control with the view.
 */
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// ChatPlugin的摘要说明
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string VIEWPANEL_EXPERIMENT = "BF9A42E3-4312-4C6E-98E2-015EB6B17FB7";//数值记录仪
        public ChatPlugin()
        {
            ChatNameID = 38751;
            ChatShortName = "Experiment";
            ChatGUID = VIEWPANEL_EXPERIMENT;
        }

        public override void GetBaseControl(int width, int height,
            System.Collections.Generic.List<string> projectParam,
            XmlNode node,
            bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl)
        {
            ExperimentControl experimentControl = new ExperimentControl();
            baseControl = experimentControl;
            baseControl.Size = new System.Drawing.Size(500, 400);

            ExpritmentView chatView = new ExpritmentView();
            paramControl = chatView;

            InitBaseControl(baseControl, paramControl, new ExperimentChat(), projectParam, node, isProjectChat);

            experimentControl.Init(chatView);
        }
    }
}
