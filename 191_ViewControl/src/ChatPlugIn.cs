/*
 * Builds the stress-load chart for the plug-in host. It pairs a StressLoadControl display with a
 * StressLoadView parameter panel and wires the view to the control's recorder view. It then hands
 * both, with a new StressLoadChat, to InitBaseControl, and initializes the control last.
 */
using System.Collections.Generic;
using Display;
using System.Runtime.InteropServices;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 图单类
    /// </summary>
    [ComVisible(false)] 
    public class ChatPlugin : ViewControlPluginInterface
    {
        /// <summary>
        /// 刚度曲线GUID
        /// </summary>
        public const string StressLoad_GUID = "DCD1C126-068A-4A7F-8A74-1BB800E95030";

        /// <summary>
        /// Fixes the identity values this plug-in reports: name ID, short name and the stress-load
        /// GUID.
        /// </summary>
        public ChatPlugin():base()
        {
            ChatNameID = 51915;
            ChatShortName = "StressLoad";
            ChatGUID = StressLoad_GUID;
        }

        /// <summary>
        /// 获取图单控件和参数设置控件
        /// </summary>
        /// <param name="width">控件宽度</param>
        /// <param name="height">控件高度</param>
        /// <param name="projectParam">项目检测设置</param>
        /// <param name="node">图单参数</param>
        /// <param name="isProjectChat">是否有项目设置</param>
        public override void GetBaseControl(int width, int height, List<string> projectParam, System.Xml.XmlNode node, bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl)
        {
            //图形显示窗口
            StressLoadControl control = new StressLoadControl(m_MainController);
            // Integer math multiplies before dividing, so a 1000 x 600 area gives a 700 x 480
            // control.
            control.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
            baseControl = control;

            StressLoadView view = new StressLoadView();
            paramControl = view;
            view.SetParam(control.m_RecorderView);

            InitBaseControl(baseControl, paramControl, new StressLoadChat(), projectParam, node, isProjectChat);

            // Init runs only after InitBaseControl has received the control, the view and the
            // chat.
            control.Init();
        }
    }
}
