/*
 * Registers the sound-statistics panel with the host plugin system under a fixed name id, short
 * name and GUID, and builds its controls when asked.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Algorithm;
using System.Drawing;
using ObdeVio;

namespace ViewControl
{
	[ComVisible(false)]
	public class ChatPlugin : ViewControlPluginInterface
	{
        public const string VIEWPANEL_SOUNDSTAT = "E1093A0B-17BD-4189-9A8B-C8778589619F";

        #region constructor
        public ChatPlugin()	{
			ChatNameID = 36101;
			ChatShortName = "SoundStat";
			ChatGUID = VIEWPANEL_SOUNDSTAT;
		}
		#endregion

        #region method

        #region ViewChat内部方法

        
		/// <summary>
		/// Pairs a SoundStatControl sized 500 by 400 with a SoundStatView as the parameter control.
		/// Both go to InitBaseControl together with a new SoundStatChat, and the control's Init is
		/// called only after that returns.
		/// </summary>
		public override void GetBaseControl(int width, int height, List<string> projectParam, System.Xml.XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
		{
			SoundStatControl soundStatCtrl = new SoundStatControl();
			baseControl = soundStatCtrl;
			baseControl.Size = new Size(500,400);
            SoundStatView soundStatView = new SoundStatView();
			paramControl = soundStatView;
			InitBaseControl(baseControl, paramControl, new SoundStatChat(), projectParam, node, isProjectChat);
            soundStatCtrl.Init();
		}
		#endregion
        #endregion
	}
}
