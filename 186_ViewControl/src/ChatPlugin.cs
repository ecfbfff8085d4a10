/*
 * Builds the statistical table chart for the plugin host. The constructor sets the chart's ID,
 * short name and GUID. GetBaseControl creates a StatTableControl as the base control, a
 * StatTableView as the parameter control and a StatTableChat, then runs InitBaseControl on them.
 * After that it reads the control's signal finder, controller, project and data preview and wires
 * one TableHelper into the view, the chat and the control.
 */
using Algorithm;
using ObdeVio;
using Display;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
using Common;

namespace ViewControl
{
    [ComVisible(false)]
    [Guid("C6556D55-FE48-4A9E-9E8D-7F82E897169A")]
    public class ChatPlugin 
        : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID =(int)eChatName.ReportData;
            ChatShortName = "StatTable";
            // This string matches the Guid attribute on the class.
            ChatGUID = "C6556D55-FE48-4A9E-9E8D-7F82E897169A";
        }


        public override void GetBaseControl(int width,int height,List<string> projectParams,XmlNode node,bool isProjectChat,out CommonControl baseControl,out IParamControl paramControl)
        {
            TableHelper tableHelper = new TableHelper();
            StatTableControl statControl = new StatTableControl();
            StatTableView CharUI = new StatTableView();
            
            baseControl = statControl;
            baseControl.Size = new Size(535, 360);
            paramControl = CharUI;

            Display.Chat chat = new StatTableChat();
            // The signal finder, controller, project and data preview are read from statControl
            // only after this call.
            InitBaseControl(baseControl, paramControl, chat, projectParams, node, isProjectChat);
            ((StatTableChat)chat).m_IFindSignal = statControl.GetIFindSignal();

            // One TableHelper instance is shared by the view, the chat and the control, so all
            // three act on the same table state.
            tableHelper.SetParam(statControl.GetIMainController(), statControl.GetProject(), statControl, statControl.GetDataPreview());
            CharUI.m_TableHelper = tableHelper;
            ((StatTableChat)chat).m_TableHelper = tableHelper;

            // This runs last because SetParam subscribes to the helper's TableTypeChanged event
            // and shows the helper's user control, and by then the helper already has its
            // parameters.
            statControl.SetParam(tableHelper);
        }
    }
}
