/*
 * Describes the detection chart to the plug-in host. The constructor sets its name text ID, short
 * name and GUID. When a control is requested, it builds a DetectView as the parameter control, a
 * DetectControl as the base control and a new DetectChat, lets the base class wire the three
 * together, and only then gives the DetectControl its view.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 插件实现类
    /// </summary>
    [ComVisible(false)]
    [docosahexaenoicacid]
    public class ChatPlugin : ViewControlPluginInterface
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ChatPlugin()
        {
            base.ChatNameID = 32759;
            base.ChatShortName = "DetectairconditionEx";
            base.ChatGUID = "86F6CBBB-AB0A-41C0-9B08-BDE8BF08F59A";
        }

        /// <summary>
        /// 构造图表
        /// </summary>
        /// <param name="nWidth">控制的宽度</param>
        /// <param name="nHeight">控制的高度</param>
        /// <param name="node">xml节点，可能为null，为null不载入</param>
        /// <param name="baseControl">图表控件</param>
        /// <param name="paramControl">参数控件</param>
        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node,
            bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            DetectView detectView = new DetectView();
            paramControl = detectView;

            DetectControl detectControl = new DetectControl();

            baseControl = detectControl;
            baseControl.Size = new System.Drawing.Size(600, 600);

            DetectChat detectChat = new DetectChat();

            // The layout node passed here may be null according to the parameter notes, and this
            // call runs before detectControl.Init links the control to its view.
            base.InitBaseControl(baseControl, paramControl, detectChat, projectParam, node, isProjectChat);

            detectControl.Init(detectView);
        }
    }
}
