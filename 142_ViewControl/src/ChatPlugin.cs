/*
 * Registers the oscilloscope as a view plugin: the constructor sets its numeric ID, short name and
 * GUID, and GetBaseControl builds the WPF host control, its parameter panel and the chart logic
 * bound to the host's window handle, then passes all three to InitBaseControl.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
using Algorithm;
using Display;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {

        public ChatPlugin()
            : base()
        {
            ChatNameID = 0x1357;
            ChatShortName = "Oscilloscope";
            ChatGUID = "08654D60-5B5F-40FF-B5B5-065BE55D3FCF";
        }


        //获取示波器的显示控件 
        public override void GetBaseControl(int width, int height, List<string> projectParams, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            baseControl = new OscilloscopeControl();
            // Integer division gives half the width and two fifths of the height; for example,
            // 800x500 becomes 400x200.
            baseControl.Size = new System.Drawing.Size(width/2,height*2/5);
            paramControl = new OscilloscopeView();
            
            OscilloscopeChatView chat = new OscilloscopeChatView(baseControl.Handle);
            InitBaseControl(baseControl, paramControl, chat, projectParams, node, isProjectChat);   
        }

        
    }
}
