/*
 * Builds the digital readout control and its parameter controller for the chart framework. The
 * constructor sets the plugin's GUID, short name and name ID (DigitalDefine.CHAT_NAMEID, 2551).
 * GetBaseControl reads the settings "IsUseNewDigitalChat" and "DigitalChatMinSize" to choose the
 * view type and the control's minimum size. The order is fixed: create the control, create a
 * DigitalView, build the view on the control's handle, call InitBaseControl, then call view.Init.
 */
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using Display;
namespace ViewControl
{
    /// <summary>
    /// 02.04.09 数字化控件
    /// </summary>
	[ComVisible(false)]
	public class ChatPlugin: ViewControlPluginInterface
	{
		public ChatPlugin()
		{
			// Fixed identity of this plugin.
			ChatGUID = "02F83D6A-EA48-41CB-8276-3DC072F61581";
			ChatShortName = "Digital";
			ChatNameID = DigitalDefine.CHAT_NAMEID;
			
		}
		
		/// <summary>
		/// 创建公用窗体控件的唯一接口方法
		/// </summary>
		/// <param name="isProjectChat">是否项目图1中</param>
		/// <param name="baseControl">输出的控件</param>
		/// <param name="paramControl">输出的参数控制器</param>
		public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node, bool isProjectChat,out CommonControl baseControl, out IParamControl paramControl)
		{
          
            // Only the exact string "0" selects the older DigitalChatView. Any other returned
            // value, an empty one included, goes to the else branch and the NewDigitalChatView.
            if (GetQuery().GetDataValue("IsUseNewDigitalChat") == "0")
            {
                // A non-empty DigitalChatMinSize is passed to the control as a string. The bool
                // argument matches the view type: false here and true in the new branch.
                if (GetQuery().GetDataValue("DigitalChatMinSize") != "")
                {
                    baseControl = new DigitalControl(GetQuery().GetDataValue("DigitalChatMinSize"), false);
                }
                else
                {
                    baseControl = new DigitalControl(false);
                }
                paramControl = new DigitalView();
                DigitalChatView view = new DigitalChatView(baseControl.Handle, 232, 96, false);
                InitBaseControl(baseControl, paramControl, view, projectParam, node, isProjectChat);
                // The main controller is passed to the view only after InitBaseControl has linked
                // the control, the parameter controller and the view.
                view.Init(m_MainController);
            }
            else
            {
                if (GetQuery().GetDataValue("DigitalChatMinSize") != "")
                {
                    baseControl = new DigitalControl(GetQuery().GetDataValue("DigitalChatMinSize"), true);
                }
                else
                {
                    baseControl = new DigitalControl(true);
                }
                paramControl = new DigitalView();
                NewDigitalChatView view = new NewDigitalChatView(baseControl.Handle, 232, 96, false);
                InitBaseControl(baseControl, paramControl, view, projectParam, node, isProjectChat);
                view.Init(m_MainController);
            }
		}
		
	}
}
