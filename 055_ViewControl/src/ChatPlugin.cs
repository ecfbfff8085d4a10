/*
 * Plugin entry for the air-conditioner detection channel. The constructor registers the plugin's
 * numeric id, short name and GUID with the base class. GetBaseControl then builds the channel's
 * display: a DetectControl at a fixed 750×580 size, a DetectView carrying the business parameters,
 * and a chart created by DisplayFacade inside the control's chart window and rectangle. All of
 * these go to InitBaseControl along with the project parameters and XML node.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 空调检测通道插件类
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]                        // 限制为公共windows类型、创建使用此插件的CreateInstance()方法
    public class ChatPlugin : ViewControlPluginInterface
    {
        #region 构造与析构函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChatPlugin()
        {
            // 设置控件的处室化属性
            base.ChatNameID = 4501;
            // The short name and GUID are handed to the base class as the plugin's identity.
            base.ChatShortName = "Detectaircondition";
            base.ChatGUID = "78D368A3-DF49-45DB-AFFE-179472126243";
        }
        
        #endregion  // 构造与析构函数

        #region 公共方法

        /// <summary>
        /// 得到基本控件，并将视图、业务及项目的参数传给通道
        /// </summary>
        /// <param name="nWidth">控件宽度</param>
        /// <param name="nHeight">控件高度</param>
        /// <param name="projectParam">项目参数</param>
        /// <param name="node">包含业务参数的XML文件结点</param>
        /// <param name="isProjectChat">是否是项目中Chat</param>
        /// <param name="baseControl">基本控件</param>
        /// <param name="paramControl">包含业务参数的控件</param>
        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, System.Xml.XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            // 创建基本控件
            DetectControl air = new DetectControl();
            baseControl = air;
            // The size is set before GetChartRect is read, so the chart is created from the
            // rectangle of the resized control.
            baseControl.Size = new Size(750, 580);

            // 创建包含业务的控件
            paramControl = new DetectView();
            // 创建通道包含的Chat
            DisplayFacade displayfacade = new DisplayFacade();
            Chat writeChat = displayfacade.CreateCommonChat(air.GetChatWnd(), baseControl.GetChartRect());
            // This drops only the facade. The created chart stays referenced through writeChat and
            // is passed on below.
            displayfacade = null;
               
            // 初始化基本控件
            base.InitBaseControl(baseControl, paramControl, writeChat, projectParam, node, isProjectChat);
        }
        #endregion  // 公共方法
    }
}
