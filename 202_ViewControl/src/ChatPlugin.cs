/*
 * Registers the vibration/shock chat as a view-control plugin. The constructor sets the name
 * resource ID, the short name and the fixed GUID, so they can be read when plugins are loaded.
 * GetBaseControl builds a display control and a parameter view and hands the display's recorder
 * view to the parameter view. It then passes both, with a new VibrationShockChat, to
 * InitBaseControl and only afterwards calls the display's Init.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Algorithm;
using Display;
using System.Drawing;
using ObdeVio;
using System.Xml;
using FenbeVel;
using Common;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 聊天插件操作类，继承插件接口
    /// </summary>
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        /// <summary>
        /// 聊天的唯一标识符，每个聊天的GUID各不相同
        /// </summary>
        public const string VibrationShock_GUID = "2F5673FC-6654-47E3-952E-47CD7767ECAC";

        /// <summary>
        /// 构造方法，便于程序在加载聊天插件的时候预先读取聊天的GUID和名称
        /// </summary>
        public ChatPlugin()
            : base()
        {
            this.ChatNameID = 51913;
            ChatShortName = "VibrationShock";
            this.ChatGUID = VibrationShock_GUID;
        }

        /// <summary>
        /// 获取视图和参数窗体
        /// </summary>
        /// <param name="width">窗体宽度</param>
        /// <param name="height">窗体高度</param>
        /// <param name="projectParam">工程参数集合</param>
        /// <param name="node">工况节点</param>
        /// <param name="isProjectChat">是否工程聊天</param>
        /// <param name="baseControl">视图窗体</param>
        /// <param name="paramControl">参数窗体</param>
        override public void GetBaseControl(int width, int height, List<String> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            VibrationShockControl recorderControl = new VibrationShockControl(m_MainController);
            // The display gets 70% of the width and 80% of the height, using integer division;
            // e.g. 1000×600 gives 700×480.
            recorderControl.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
            baseControl = recorderControl;

            VibrationShockView paramView = new VibrationShockView();
            paramControl = paramView;
            // This must happen before InitBaseControl, which receives the parameter view already
            // linked to the display's recorder view.
            paramView.SetParam(recorderControl.m_RecorderView);

            // A new VibrationShockChat is created on each call, so each control pair built here
            // gets its own chat object.
            InitBaseControl(baseControl, paramControl, new VibrationShockChat(), projectParam, node, isProjectChat);
            recorderControl.Init();
        }
    }
}
