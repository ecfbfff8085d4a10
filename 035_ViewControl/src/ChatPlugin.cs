/*
 * Builds a plugin that identifies itself by fixed ID, short name and GUID and produces a control
 * and view pair for a host. GetBaseControl reads a query flag into static BalanceData, creates the
 * view and control, links them both ways, initializes them through the base class, and then stores
 * the scale coefficient and signal query in BalanceData.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using ViewControl.Views;

namespace ViewControl
{
	[ComVisible(false)]
	[docosahexaenoicacid]
	public class ChatPlugin : ViewControlPluginInterface
	{
		public ChatPlugin()
		{
			base.ChatNameID = 3201;
			base.ChatShortName = "Balancer";
			base.ChatGUID = "E037F1DA-2F32-4978-A0DB-BC95408EB691";
		}

		public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
		{
			string dataValue = this.GetQuery().GetDataValue("IsSupportVectorCombine");
			int num = 0;
			if (!string.IsNullOrEmpty(dataValue))
			{
				int.TryParse(dataValue, out num);
			}
			// Only the exact value "1" enables this; a missing or unparsable value leaves num at
			// 0, so it is false.
			BalanceData.IsSupportVectorCombine = (num == 1);
			BalancerView balancerView = new BalancerView();
			BalancetControl balancetControl = new BalancetControl(this.GetOnlineSignalQuery(), this.GetQuery(), balancerView);
			baseControl = balancetControl;
			baseControl.Size = new Size(690, 510);
			paramControl = balancerView;
			BalancerChat balancerChat = new BalancerChat();
			// The control was given the view in its constructor, and this gives the view a
			// reference back to the control.
			balancerView.ctrl = balancetControl;
			this.InitBaseControl(baseControl, paramControl, balancerChat, projectParam, node, isProjectChat);
			BalanceData.m_dbAutoScaleCoief = this.GetAutoScaleCoief();
			BalanceData.m_FindSignal = this.GetSignalQuery();
		}
	}
}
