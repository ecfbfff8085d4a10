using Display;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 瞬时趋势的插件
    /// </summary>
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            // the short name the Word control (XYRecorderControlAx) and the Word export use
            ChatShortName = "XYRecorder";
            ChatGUID = XYDefine.CHAT_GUID;
            ChatNameID = XYDefine.CHAT_NAMEID;
        }

        public override void GetBaseControl(int nWidth,int nHeight,List<string> projectParam,XmlNode node,bool isProjectChat,out CommonControl baseControl,out IParamControl paramControl)
        {
            paramControl = new XYRecorderView();
            XYRecorderControl recordCtl = new XYRecorderControl();
            baseControl = recordCtl;
            // Starts at half the given width and two fifths of the height.
            baseControl.Size = new Size(nWidth / 2, nHeight * 2 / 5);
            DisplayFacade df = new DisplayFacade();
            // The chat draws into the control's handle, so the control must exist before this
            // call.
            Chat chat = df.CreateXYChat(baseControl.Handle,baseControl.GetChartRect());
            XYChat xychat = (XYChat)chat;
            
            // Signal info is passed to the control only after base initialization.
            base.InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
            recordCtl.SetSignalInfos(xychat.GetListSignalInfo(), xychat.GetListSignalInfoBlock());
            // the chat's pair type (0 by default, or as its layout holds it), which the view shows
            // but hands on only when it is changed
            recordCtl.m_SignalPairType = xychat.GetMiddleData().m_XYPairType;

            // Lets the control follow XY pair type changes raised by the chat.
            xychat.EventChangeXYPairType += recordCtl.ChangeXYPairType;
        }
    }
}
