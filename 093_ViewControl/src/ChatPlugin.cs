/*
 * Plugs the GPS route view into the host: the constructor sets its numeric ID, short name and
 * GUID. GetBaseControl builds the control and its parameter panel on request, between showing a
 * tip and hiding it.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows;


namespace ViewControl
{
    /// <summary>
    /// 插件类
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [docosahexaenoicacid]
    public class ChatPlugin : ViewControlPluginInterface
    {

        public ChatPlugin()
        {
            ChatNameID = 41001;
            ChatShortName = "GpsRoute";
            ChatGUID = "5CAF4ED8-7ED5-41FC-90D7-7DA8C6139680";
        }
        /// <summary>
        /// 获取控件
        /// </summary>
        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl,
            out IParamControl paramControl)
        {
            m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(41019), false);
            GpsRouteControl controlBase = new GpsRouteControl();  //需要实现ViewBaseControl  
            baseControl = controlBase;

            // Integer arithmetic, so an 800 by 600 area gives a 560 by 480 control.
            baseControl.Size = new System.Drawing.Size(nWidth * 7 / 10, nHeight * 8 / 10);

            paramControl = new GpsRouteView();   //需要实现IParamControl
            base.InitBaseControl(baseControl, paramControl, new GpsRouteChat(), projectParam, node, isProjectChat);
            // Called after the base setup, so the control links to the same GpsRouteView passed to
            // InitBaseControl.
            controlBase.InitParam(paramControl as GpsRouteView);
            m_MainController.HideTip();
        }
     
 
    }
}
