using System.Collections.Generic;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 加载试验数值表插件：ChatPluginManage 创建本类，由它建出图(LoadExperimentChat)、
    /// 显示框(LoadExperimentControl)与参数框(LoadExpritmentView)并联系起来
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        // no file records this chart's key or name id: the GUID and the text id 62740 are chosen
        public const string VIEWPANEL_LOADEXPERIMENT = "D481F3C4-648B-457A-8174-F1DFC14E614B";

        public ChatPlugin()
        {
            ChatNameID = 62740;
            ChatShortName = "LoadExperiment";
            ChatGUID = VIEWPANEL_LOADEXPERIMENT;
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node,
            bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            LoadExperimentControl control = new LoadExperimentControl();
            baseControl = control;
            baseControl.Size = new System.Drawing.Size(500, 400);

            LoadExpritmentView view = new LoadExpritmentView();
            paramControl = view;

            InitBaseControl(baseControl, paramControl, new LoadExperimentChat(), projectParam, node, isProjectChat);

            control.Init(view);
        }
    }
}
