/*
 * Builds the FFT page as a view-control plugin. The constructor sets the page ID, the keyword used
 * when saving project files, and the GUID. GetBaseControl creates the parameter panel and the
 * display control, and draws a chart into the display control's window. It then passes all three
 * to InitBaseControl.
 */
using System.Xml;
using CommonInterface;
using Display;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;


namespace ViewControl
{
    [ ComVisible( false ) ]
    [ ClassInterface(ClassInterfaceType.None) ]
    
    public class ChatPlugin : ViewControlPluginInterface
	{
		public ChatPlugin()
		{
			// 需要自行设置页面的ID（必须设置）
			ChatNameID = FFTDefine.CHAT_NAMEID;

			// 需要自行设置保存项目文件时的关键字（必须设置）
			ChatShortName = "FFTAlgorithm";

			// 需要自行产生一个GUID标记类（必须设置）
			ChatGUID = "499716D9-63DD-4FBA-854A-0AEE1FED679E";
		}

		
		public override void GetBaseControl( int nWidth , int nHeight , List<string> projectParam , XmlNode node , bool isProjectChat , out CommonControl baseControl , out IParamControl paramControl )
		{
			// “参数/条件”框
            paramControl = new FFTAlgorithmView();

            // 用于显示实时查询数据和工作进度的显示结果框
            baseControl = new FFTAlgorithmControl();
			// The size is set before Handle and ClientRectangle are read, so the chart gets the
			// sized area; for example, an 800×600 request gives a 400×240 control.
			baseControl.Size = new Size(nWidth / 2 , nHeight * 2 / 5);

			// 指定一个显示图形
			DisplayFacade displayFacade = new DisplayFacade();
			Chat chat = displayFacade.CreateCommonChat(baseControl.Handle , baseControl.ClientRectangle);
			displayFacade = null;

			// 将参数框和显示框联系起来
			InitBaseControl( baseControl , paramControl , chat , projectParam, node , isProjectChat );
		}
	}
}
