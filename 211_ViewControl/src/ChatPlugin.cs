/*
 * Registers the wavelet chart with the host view framework. When asked for a control, it pairs a
 * WaveletView parameter panel with a WaveletControl display, sizes the display and passes both,
 * with a new WaveletChat, to the shared InitBaseControl setup.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Display;

namespace ViewControl
{
    [CodePerspective]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            this.ChatNameID = 18000;
            this.ChatShortName = "Wavelet";
            this.ChatGUID = "FFBC7834-20D6-4BF7-8388-30B6A5013F1B";
        }

        public override void GetBaseControl(int width, int height, List<String> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            paramControl = new WaveletView();
            baseControl = new WaveletControl();
            // The display takes 70% of the given width and 80% of the height, using integer
            // division; for example, 1000 by 800 gives 700 by 640.
            baseControl.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
            InitBaseControl(baseControl, paramControl, new WaveletChat(), projectParam, node, isProjectChat);
        }
    }
}
