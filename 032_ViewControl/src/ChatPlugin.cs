/*
 * Registers the audio view with the plugin host. The constructor sets the name ID, the short name
 * "Audio" and the GUID constant. GetBaseControl builds a 520×200 AudioControl, an AudioView
 * parameter panel and an AudioChat bound to the control's handle, then passes all three to
 * InitBaseControl.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Display;
using System.Xml;

namespace ViewControl
{
    [ComVisible(false)]
    [global::docosahexaenoicacid]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string VIEWPANEL_AUDIO = "4b9257da-ec8a-44cb-98e2-e32df005ede2";

        #region 所有显示类都!M实现该接口
        public ChatPlugin()
        {
            base.ChatNameID = 17326;
            base.ChatShortName = "Audio";
            base.ChatGUID = ChatPlugin.VIEWPANEL_AUDIO;
        }
        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new AudioControl();
            baseControl.Size = new System.Drawing.Size(520, 200);
            paramControl = new AudioView();
            // Reading Handle creates the window handle if needed, which AudioChat requires to find
            // this control through Control.FromChildHandle.
            this.InitBaseControl(baseControl, paramControl,new AudioChat(baseControl.Handle), projectParam, node, isProjectChat);
        }
        #endregion
    }
}
