/*
 * Plugs the stock-wave chart into the view-control host. The constructor records the chart's short
 * name, GUID and name id from StockControlDefine. GetBaseControl builds a StockWaveControl sized
 * from the host view and a StockWaveView as its parameter panel. It then creates a display chart
 * on the control's window handle and passes all three to InitBaseControl.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows;
using System.Drawing;
using Display;

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            this.ChatShortName = "StockWave";
            this.ChatGUID = StockControlDefine.CHAT_GUID;
            this.ChatNameID = StockControlDefine.CHAT_NAMEID;
        }

        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam,
                                            XmlNode node, bool isProjectChat, out CommonControl baseControl,
                                            out IParamControl paramControl)
        {
            // For a 1000×600 host view the control becomes 500×240: the width is halved and the
            // height is multiplied by 0.4, then truncated.
            baseControl = new StockWaveControl();
            // 根据实时图尺寸，控制实际控件尺寸
            baseControl.Size = new System.Drawing.Size(nWidth / 2, (int)(nHeight * 0.4));
            paramControl = new StockWaveView();
            DisplayFacade df = new DisplayFacade();
            // The chart is created after the resize, so the chart rectangle is taken from the
            // already resized control.
            Display.Chat chat = df.CreateCommonChat(baseControl.Handle, baseControl.GetChartRect());
            df = null;
            
            InitBaseControl(baseControl, paramControl, chat, projectParam, node, isProjectChat);
        }
    }
}
