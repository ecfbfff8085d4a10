/*
 * Builds the workflow view for the plugin host. The constructor sets the plug-in's number, short
 * name and GUID fields. GetBaseControl first reads a hardware INI setting through GetMode, and if
 * that setting is above zero it calls RS485AutoControl with zero arguments. It then creates the
 * parameter view and the workflow control and passes both, with a new WorkFlowChat, to the base
 * InitBaseControl. InitUI runs last.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Channel;
using System.Windows.Controls.Primitives;

namespace ViewControl
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugIn : ViewControlPluginInterface
    {
        public ChatPlugIn()
        {
            this.ChatNameID = 51039;
            this.ChatShortName = "WorkFlow";
            this.ChatGUID = "900AC1DE-3BEA-402C-B7C0-344010764A41";
        }

        public override void GetBaseControl(int width, int height, System.Collections.Generic.List<string> projectParam, System.Xml.XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            if (GetMode() > 0) //禁止RS485通道进入RS485模式
            {
                m_MainController.GetHardWareCtrl().RS485AutoControl(0, null, "", IntPtr.Zero);
            }

            WorkFlowSetView parameCtrl = new WorkFlowSetView();
            paramControl = parameCtrl; //参数设置界面
            WorkFlowControl control2 = new WorkFlowControl();
            baseControl = control2;
            // The control is sized at 80% of the host area, using integer arithmetic that
            // multiplies before it divides: 1000 x 700 becomes 800 x 560, and a width of 9 becomes
            // 7.
            baseControl.Size = new System.Drawing.Size(width * 8 / 10, height * 8 / 10);
            WorkFlowChat test = new WorkFlowChat();
            InitBaseControl(baseControl, paramControl, test, projectParam, node, isProjectChat);
            // InitUI is called only after InitBaseControl has attached the parameter control, chat
            // object and project data.
            control2.InitUI();

        }
        /// <summary>
        /// 判断是否单独通道模式
        /// </summary>
        int GetMode()
        {
            // Reads StartByHandOrAuto from the SystemParameter section of the hardware
            // configuration file; if the key is missing, 0 is returned, so the RS485 call is
            // skipped.
            ObdeVio.CommonIniFile ini = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            int mode = ini.ReadInt("SystemParameter", "StartByHandOrAuto", 0);
            return mode;
        }
    }
}
