extern alias BarChat;
extern alias BaseDraw;
using System;
using System.Drawing;
using System.Windows.Forms;
using Algorithm;
using BaseDraw::ViewControl;
using Xunit;

namespace Tests.BaseDrawTests
{
    public class BaseDrawTests
    {
        [Fact]
        public void Bar_TakesTheRmsOfItsSignalOverTheStatInterval()
        {
            // 036's bar cell, as NewBarChatView builds one per signal
            Type type = typeof(BarChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.NewBarChat");
            BaseDrawChat bar = (BaseDrawChat)Activator.CreateInstance(type, true);
            BaseGetSignalValue value = (BaseGetSignalValue)type.GetMethod("GetNewGetBarSignalValue").Invoke(bar, null);

            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSampleFreq(1000f);
            value.m_SelectSignal = signal;
            value.SetStatType(3);       // RMS
            value.SetIntervalTime(1.0); // over 1 s

            // one second of 1, 2, 3, 4, 5, ...: mean square 11
            float[] y = new float[1000];
            for (int i = 0; i < y.Length; i++) y[i] = i % 5 + 1;
            signal.SaveSerialDataToBuffer(0, 0, y.Length, y, 0, null, 0, true);

            // the value the chart's refresh takes before it draws the bar (drawing needs the BarControl)
            bar.GetCurrentValue();
            Assert.Equal(Math.Sqrt(11), value.GetCurrentValue(), 4);
        }

        [Fact]
        public void ScrollBar_ScrollsPictureWithinItsRange()
        {
            BaseDrawScrollBar bar = new BaseDrawScrollBar();
            bar.SetPanelArea(200, 200);
            bar.SetBitmapArea(200, 1200);
            Assert.Equal(new Size(200, 1200), bar.GetDataBitmap().Size);
            bar.SetIsDrawVScrollBar(true);
            bar.SetPerScrollBar(130, 300);
            using (Graphics g = Graphics.FromImage(new Bitmap(200, 200)))
                bar.Draw(g, false);

            ButtonKind kind;
            Assert.True(bar.IsKeyNeedDeal(Keys.Down, out kind));
            Assert.Equal(ButtonKind.Down, kind);
            bar.ClickButton(kind);
            Assert.Equal(300f, bar.GetBitmapStartPos().Y, 1);
            for (int i = 0; i < 10; i++) bar.ClickButton(ButtonKind.Down);
            Assert.Equal(1000f, bar.GetBitmapStartPos().Y, 1);
            for (int i = 0; i < 10; i++) bar.ClickButton(ButtonKind.Up);
            Assert.Equal(0f, bar.GetBitmapStartPos().Y, 1);
        }
    }
}
