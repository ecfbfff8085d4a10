/*
 * Supplies the overload chart plugin. GetBaseControl builds an OverloadControl at two thirds of
 * the given size. It pairs the control with an OverloadView for parameters and with an
 * OverloadChat tied to the control's window, and forwards the control's resize events to the
 * chart. It then runs the shared initialisation and finally passes the chart the main controller
 * and the signals it found.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using ObdeVio;
using CommonInterface;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 过载图表插件
    /// </summary>
    public class ChatPlugin: ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatGUID = "38E3A905-083F-410C-4A3D-78C05AC12343";
            ChatNameID = 2901;
            ChatShortName = "Overload";
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, 
            XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new OverloadControl();
            baseControl.Width = nWidth*2/3;
            baseControl.Height = nHeight*2/3;
            paramControl = new OverloadView();
            // Reading Handle creates the control's window if it does not exist yet, so the chart
            // is built on a live handle.
            OverloadChat chat = new OverloadChat(baseControl.Handle);
            ((OverloadControl)baseControl).OverLoadSizeChange += chat.OverLoadSizeChange;
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
            // the chart checks the online time signals (type 1) against their full scale
            List<Signal> lsSignal = new List<Signal>();
            GetOnlineSignalQuery().FindSignal(new List<int> { 1 }, ref lsSignal, true, false);
            chat.SetParam(m_MainController, null, lsSignal);
        }

    }
}
