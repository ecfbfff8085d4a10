/*
 * Registers the WrestShake chart type with the plugin host. The constructor sets its name ID,
 * short name and GUID, and GetBaseControl builds the WrestShakeControl, its WrestShakeView
 * parameter panel and a WrestShakeChat, then wires them together.
 */
#pragma warning disable 1591

namespace ViewControl
{
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using Algorithm;
	using Display;
	using System.Windows.Media;
	using System.Xml;
	using System.Drawing;
	using FenbeVel;
    using System.Runtime.InteropServices;
	
	#region 窗口Interface
    [ComVisible(false), docosahexaenoicacid]
	public class ChatPlugin : ViewControlPluginInterface
	{
		public const string VIEWPANEL_WRESTSHAKE = ("A403CC07-C7AE-47E3-8026-40AB355FFFF7");
        public ChatPlugin()
        {
            ChatNameID = 31401;
            ChatShortName = "WrestShake";
            ChatGUID = VIEWPANEL_WRESTSHAKE;
        }
		/// <summary>
		/// 根据传入的宽度，高度，地址链接，和图形XML节点创建图形
		/// </summary>
		/// <param name="width">图形控件需要的宽度 根据图形显示的屏幕显示可能是无效的参数</param>
		/// <param name="height">图形控件需要的高度 根据图形显示的屏幕显示可能是无效的参数</param>
		/// <param name="projectParam">工程图形句柄链接标识</param>
		/// <param name="node">创建图形需要的图形布局信息节点，如果为NULL则创建一个新的图形</param>
		override public void GetBaseControl(int width, int height, System.Collections.Generic.List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
		{
			// A new control, parameter view and chat are created on every call, and node and
			// isProjectChat reach them only through InitBaseControl.
			WrestShakeControl baseCtrl = new WrestShakeControl();
			baseControl = baseCtrl;
			baseControl.Size= new System.Drawing.Size(800, 600);
			WrestShakeView parView = new WrestShakeView();
			paramControl = parView;
			// baseCtrl.Init is called only after InitBaseControl has received the control,
			// parameter view, chat, project handles and layout node.
			InitBaseControl(baseControl, paramControl, new WrestShakeChat(), projectParam, node, isProjectChat);
			baseCtrl.Init();
		}
	}
	#endregion
}
#pragma warning restore 1591
