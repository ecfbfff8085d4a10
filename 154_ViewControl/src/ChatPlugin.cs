/*
 * Builds the polar chart plugin, which pairs a PolarControl data control with a PolarView
 * parameter control. It creates the chat through DisplayFacade on the control's handle and chart
 * rectangle, and subscribes the view's RefreshChatParam to the control's LoadViewParam event. It
 * then passes the control, the view and the chat to the base initializer.
 */
using Display;
using System.Collections.Generic;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 雷达和PESQ指标图接口
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            this.ChatNameID = PolarDefine.CHAT_NAMEID;
            this.ChatGUID = PolarDefine.CHAT_GUID;
            this.ChatShortName = "Polar";
        }

        /// <summary>
        /// 得到控件
        /// </summary>
        /// <param name="width">长度</param>
        /// <param name="height">高度</param>
        /// <param name="projectParam">关联工程的相关参数</param>
        /// <param name="node">视图节点</param>
        /// <param name="isProjectChat">是否是工程曲线，如果不是即是定制曲线</param>
        /// <param name="baseControl">数据控件</param>
        /// <param name="paramControl">参数控件</param>
        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new PolarControl();
            // The control takes half the width and two fifths of the height; for 800 by 600 this
            // gives 400 by 240.
            baseControl.Size = new System.Drawing.Size(width / 2, height * 2 / 5);


            paramControl = new PolarView();  //参数控件

            DisplayFacade displayFacade = new DisplayFacade();
            Chat chat = displayFacade.CreatePolarChat(baseControl.Handle, baseControl.GetChartRect());
            displayFacade = null;

            (baseControl as PolarControl).LoadViewParam += (paramControl as PolarView).RefreshChatParam;


            // Runs last, after the chat exists and the event is wired.
            base.InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
        }
    }
}
