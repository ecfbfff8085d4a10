/*
 * Plugin that builds the model view. GetBaseControl creates three pieces and wires them together:
 * a ModelView as the parameter control, a MainPanel hosted in a ModelControl, and a new ModelChat.
 * The panel's FFT grid hook is bound to the view before the control exists. The chat is
 * initialised with the panel only after InitBaseControl has run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows.Forms;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin:ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = 4096 + 305;
            ChatShortName = "Model";
            ChatGUID = "D1F3273F-7E9D-4947-8912-B9B3D3CF0554";
            
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat,
                out CommonControl baseControl,
                out IParamControl paramControl)
        {
            ModelView view = new ModelView();
            paramControl = view;
            MainPanel mainControl = new MainPanel();
            
            mainControl.AddFFTParamGrid = new Action<System.Windows.Controls.Grid>(view.AddFFTParamGrid);
            ModelControl control = new ModelControl(mainControl);
            baseControl = control;
            // The control gets 70% of the width and 80% of the height, using integer division;
            // e.g. 1000 by 600 gives 700 by 480.
            baseControl.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
            ModelChat modelChat;

            modelChat = new ModelChat();
            InitBaseControl(baseControl, paramControl, modelChat, projectParam, node, isProjectChat);

            modelChat.Init( control.MainControl);

        } // GetBaseControl
    } // end class [ChatPlugin]
} // end namespace
