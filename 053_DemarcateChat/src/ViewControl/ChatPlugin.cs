/*
 * Supplies a plug-in that builds a demarcation display from a control, a parameter view and a
 * chart drawn onto the control's window. The constructor sets the plug-in's identifying values,
 * and GetBaseControl creates, wires and sizes the pieces.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace ViewControl
{
	[System.Runtime.InteropServices.ComVisible(false)]
	[docosahexaenoicacid]
	public class ChatPlugin : ViewControlPluginInterface
	{
		public const string VIEWPANEL_DEMARCATE = "5265E868-57B5-42C9-A0BB-86CDE4756F46";

		public ChatPlugin()
			: base()
		{
			ChatNameID = 17701;
			ChatShortName = "Demarcate";
			ChatGUID = VIEWPANEL_DEMARCATE;
		}

		public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node,bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
		{
			DemarcateChat.DemarcateControl demarcateControl = new DemarcateChat.DemarcateControl();
			baseControl = demarcateControl;

			DemarcateChat.DemarcateView demarcateView = new DemarcateChat.DemarcateView();
			paramControl = demarcateView;
			Display.DisplayFacade display = new Display.DisplayFacade();
			// Reading Handle forces the control's window to be created, so the chart has a window
			// to draw on.
			Display.Chat chat = display.CreateCommonChat(demarcateControl.Handle, demarcateControl.GetChartRect());
			display = null;
			InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);

			demarcateControl.SetParam(this.m_MainController.GetOnlineQuery());
			// Integer math truncates: width 1000 and height 600 give a 700 by 480 control.
			baseControl.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
		}
	}
}
