/*
 * Registers a loading plugin with the framework. The constructor sets the name resource number,
 * the short name and the GUID. GetBaseControl pairs a LoadingView, as the parameter control, with
 * a LoadingControl, as the base control, and passes both with a new LoadingChat document to
 * InitBaseControl. It calls Init on the control last.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
using Display;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string LOADING_GUID = "9B8C9C6B-F430-4E19-8F76-DF8BA530532E"; //Loading
        /// <summary>
        /// 初始化插件，在创建此类对象时由框架自动调用并完成初始化
        /// </summary>
        public ChatPlugin()
        {
            ChatNameID = 32101;
            ChatShortName = "Loading";
            ChatGUID = LOADING_GUID;
        }

        /// <summary>
        /// 获取显示此插件功能的基本控件
        /// </summary>
        /// <param name="paramControl">对应的参数设置控件</param>
        public override void GetBaseControl(int width, int height,
            List<string> projectParams, XmlNode node,
            bool isProjectChat, out CommonControl baseControl,
            out IParamControl paramControl)
        {
            LoadingView loadingView = new LoadingView();
            paramControl = loadingView;

            LoadingControl loadingControl = new LoadingControl(GetIProject());
            baseControl = loadingControl;
            // The control gets a fixed 880 by 600 size, whatever width and height are passed in.
            baseControl.Size = new Size(880, 600);

            //文档
            LoadingChat loadingChat = new LoadingChat();

            InitBaseControl(baseControl, paramControl, loadingChat, projectParams, node, isProjectChat);

            // Init runs only after InitBaseControl has been given the control, its parameter view
            // and the document.
            loadingControl.Init();
        }
    }
}
