/*
 * Registers the switch-trigger view with the host through a MEF export and builds its parts.
 * ChatPlugin creates a SwitchCliqueControl, a SwitchCliqueView as the parameter control, and a
 * SwitchCliqueChat. It lets the base class wire them together and then fills the control's
 * channels. SwitchCliqueView meets the IParamControl contract with members that do nothing beyond
 * returning itself or null.
 */
namespace ViewControl
{
    #region 引用命名空间
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Channel;
    using Common;
    using Display;
    using DisplayCommon;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml;
    using Algorithm;
   
    #endregion

    #region ChatPlugin
    /// <summary>
    /// The Export attribute lets a MEF container discover this plugin by its
    /// ViewControlPluginInterface contract.
    /// </summary>
    [Export(typeof(ViewControlPluginInterface))]
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        #region GUID
        public const string VIEWPANEL_SWITCHCLIQUE = "7E971CEC-0DB9-4CD7-B588-B19B4D756921";           
        #endregion
        /// <summary>
        /// 增加通道参数聊天窗口
        /// </summary>
        public ChatPlugin()
        {
            // Identifies this view through the name ID, short name and GUID members of the base
            // plugin class.
            ChatNameID = 51291;
            ChatShortName = "SwitchClique";//切换触发
            ChatGUID = VIEWPANEL_SWITCHCLIQUE;
        }
        /// <summary>
        /// 获取聊天窗口
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="projectParam"></param>
        /// <param name="node"></param>
        /// <param name="isProjectChat"></param>
        /// <param name="baseControl"></param>
        /// <param name="paramControl"></param>
        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat,
                                     out CommonControl baseControl, out IParamControl paramControl)
        {
            SwitchCliqueControl control = new SwitchCliqueControl();
            baseControl = control;
            // The size is fixed at 500 by 400, whatever width and height are passed in.
            baseControl.Size = new System.Drawing.Size(500,400);
            SwitchCliqueView pView = new SwitchCliqueView();
            paramControl = pView;
            base.InitBaseControl(baseControl, paramControl, new SwitchCliqueChat(), projectParam, node, isProjectChat);
            // InitParam runs last, after the base class has set up the control, the parameter view
            // and the chat.
            control.InitParam();
        }
    }
    #endregion

    #region WpfControl
    /// <summary>
    /// 触发通道参数界面
    /// </summary>
    public partial class SwitchCliqueView : System.Windows.Controls.UserControl, IParamControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SwitchCliqueView()
        {
            InitializeComponent();
        }

        #region IParamControl 接口实现



        /// <summary>
        /// 获取参数界面
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.UserControl GetParamControl()
        {
            // The view serves as its own parameter control.
            return this;
        }

        
        /// <summary>
        /// 设置聊天窗口
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="control"></param>
        public void SetChat(Chat chat, CommonControl control)
        {
            
        }

        /// <summary>
        /// 重设参数
        /// </summary>
        public void ResetParam()
        {
           
        }

        /// <summary>
        /// 设置视图同步
        /// </summary>
        /// <param name="bSync"></param>
        public void SetViewSync(bool bSync)
        {
        }

        /// <summary>
        /// 在参数中添加子控件
        /// </summary>
        /// <param name="control"></param>
        public void AddChildControl(System.Windows.Controls.UserControl control)
        {
        }

        /// <summary>
        /// 获取视图同步的CheckBox控件
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            // No view-sync check box is offered, so callers get null.
            return null;
        }

        /// <summary>
        /// 释放控件
        /// </summary>
        public void DisposeControl()
        {
           

        }
        #endregion
    }
    #endregion
}
