/*
 * Builds the XY package chart: a WinForms XYPackageControl hosting an XYChat drawing surface,
 * paired with an XYPackageView parameter panel. Both end up holding the control's PackageDataMgr,
 * so edits in the panel change the same data the control draws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Display;
using System.Windows.Forms;
using ObdeVio;
using System.Xml;
namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            // Identity values kept in the inherited plugin fields.
            ChatNameID = 30601;
            ChatShortName = "XYPackage";
            ChatGUID = "c07bc47f-ee4a-49a9-8aa5-921ee46c66c7";
        }
        public override void GetBaseControl(int width, int height, List<string> projectParams, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            XYPackageView XYPackageView = new XYPackageView();
            paramControl = XYPackageView;

            XYPackageControl ctrl = new XYPackageControl();
            baseControl = ctrl;
            // The control takes half the width and two fifths of the height, with integer division
            // truncating; 800 by 500 gives 400 by 200.
            baseControl.Size = new System.Drawing.Size(width / 2, height * 2 / 5);
            DisplayFacade displayFacade = new DisplayFacade();
            // Reading Handle forces the window to be created, so the chart has a surface to draw
            // into.
            Chat chat = displayFacade.CreateXYChat(baseControl.Handle, baseControl.GetChartRect());
            XYChat xychat = (XYChat)chat;
            displayFacade = null;
            //参数区从ViewControlPluginInterface中继承
            base.InitBaseControl(baseControl, paramControl, chat, projectParams, node, isProjectChat);

            ctrl.InitTimer();
            ctrl.SetSignalInfos(xychat.GetListSignalInfo(),xychat.GetListSignalInfoBlock());
            // The control is told whenever the chart switches its XY pair type.
            xychat.EventChangeXYPairType += new Action<int>(ctrl.ChangeXYPairType);

            // The panel edits the control's own manager, not a copy.
            XYPackageView.SetPackageDataMgr(ctrl.GetPackageDataMgr());
        }
    }
}
