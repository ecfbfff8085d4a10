/*
 * Hosts the stock-wave chart as a COM-visible control for embedding in documents. On load it takes
 * its layout from XmlData, or else, outside big-data mode, from a file in the DHWordData folder.
 * It then creates a display chart on its own window, places a StockWaveControl child over it and
 * sets that child up with the layout. The chart field is shared by every handler, and saving the
 * layout writes back into XmlData.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using Algorithm;
using Display;
using System;
using System.Drawing;

namespace ViewControl
{
    /// <summary>
    /// 形态选股控件
    /// </summary>    
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [Guid("EA41DF99-AEFD-448A-B6AE-76982B63CDA2")]
    public class StockWaveControlAx : AxCtrl
    {
        Chat chat = null;

        protected override void AxCtrl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Paint and resize can arrive before load has created the chart, while it is still
            // null.
            if (chat != null)
                chat.DrawAllLine(e.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (chat != null) ExtFun.SendCmd(chat, 0, this.ClientRectangle, null);
        }

        protected override void AxCtrl_Load(object sender, EventArgs e)
        {
            string wordData = "";
            if (!String.IsNullOrWhiteSpace(XmlData))
                wordData = XmlData;
            else if (!IsBigData && System.IO.File.Exists(Path.Combine(AxUtil.GetPath(), "DHWordData", DataFileName)))
            {
                // 回到主框架的路径查找
                wordData = System.IO.File.ReadAllText(Path.Combine(AxUtil.GetPath(), "DHWordData", DataFileName));
            }
            Display.DisplayFacade df = new DisplayFacade();
            chat = df.CreateCommonChat(this.Handle, this.ClientRectangle);
            df = null;

            StockWaveControl control = new StockWaveControl();
            control.Size = this.Size;
            control.Parent = this;

            // The layout text is empty when neither XmlData nor the data file supplied one.
            control.SetupForWord(this.Width, this.Height, "StockWave", wordData, chat, DataFileName, IsBigData, null, StockControlDefine.CHAT_NAMEID);
            control.AddMenuOfSaveLayout(new EventHandler(this.SaveLayout_Click));
            chat.EventAddOutSignal += new EventHandler<SignalEventArgs>(control.AddSignal);
        }

        private void SaveLayout_Click(object sender, EventArgs e)
        {
            XmlData = BaseControl.SaveLayout("StockWave", chat, !this.IsBigData);
        }
    }
}
