/*
 * Plugin entry that, for a given area, builds a WaterGasControl, a WaterGasView parameter view and
 * a WaterGasChat, links them through the base InitBaseControl, then initialises the control with
 * that view and finally the chat.
 */
using System.Collections.Generic;
using System.Windows;
using Display;
using System.Runtime.InteropServices;

namespace ViewControl
{
	[ComVisible(false)]
	public class ChatPlugin : ViewControlPluginInterface
	{
		public ChatPlugin()
			: base()
		{
			ChatNameID = 50501;
			ChatShortName = "WaterGas";
			ChatGUID = "3F15C94B-4EC7-4936-8F3E-EEBA197679BC";
		}

		public override void GetBaseControl(int width, int height, List<string> projectParam, System.Xml.XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
		{
			WaterGasControl obj = new WaterGasControl();
			// Integer math takes 70% of the width and 80% of the height, so 1000x600 yields
			// 700x480.
			obj.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
			baseControl = obj;

			WaterGasView paramView = new WaterGasView();
			paramControl = paramView;

			WaterGasChat chat = new WaterGasChat();
			InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);

			obj.Init(paramControl as WaterGasView);
			chat.Init();
		}
	}
}
