/*
 * Builds the stability view plugin: GetBaseControl creates a StableControl as the display, a
 * StableView as the parameter panel and a StableChatView as the chat, and passes all three to
 * InitBaseControl. It then links the chat to the view and to the control's table and project.
 * StableControl.SetParam must run before InitUI, because InitUI hands curve names to the
 * StableView that SetParam stores.
 */
using System.Collections.Generic;
using Algorithm;
using System.Drawing;
using ObdeVio;
using Display;
using System.Xml;
using System.Windows.Forms;
using RunGongliLine;

namespace ViewControl
{
    /// <summary>
    /// 稳定性管理标准书配置图
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        /// <summary>
        /// Registers the plugin under id 3701 and the short name Stable.
        /// </summary>
        public ChatPlugin()
        {
            ChatNameID = 3701;
            ChatShortName = "Stable";
            ChatGUID = "9AD59777-F2EE-4C3A-A98C-4363CC26BEAB";
        }
        public override void GetBaseControl(int width, int height, List<string> projectParams, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            StableControl stableControl1 = null;
            StableView stableView1 = null;

            stableControl1 = new StableControl();
            stableView1 = new StableView();

            baseControl = stableControl1;
            baseControl.Size = new System.Drawing.Size(535, 360);
            paramControl = stableView1;

            Display.Chat chat = new StableChatView();

            InitBaseControl(baseControl, paramControl, chat, projectParams, node, isProjectChat);

            StableChatView stableChatView = chat as StableChatView;
            stableChatView.SetParam(stableView1, stableControl1.GetTableView(),stableControl1.GetProject());

            stableControl1.SetParam(stableView1);
            stableControl1.InitUI();
        }
    }
}
