extern alias BaseDraw;
using System.Drawing;
using System.Windows.Forms;
using BaseDraw::ViewControl;
using Xunit;

namespace Tests.BaseDrawTests
{
    public class BaseDrawTests
    {
        class RecordingGraph : BaseDrawGraph
        {
            public object Value;
            public SolidBrush Brush;
            public override void SetDrawValue(object value1, object value2 = null) { Value = value1; }
            public override void Draw(Graphics graph) { Brush = m_ValueBrush; }
        }

        class ValueChat : BaseDrawChat
        {
            public RecordingGraph Graph = new RecordingGraph();
            public ValueChat(object value) { m_BaseDrawGraph = Graph; m_oCurrentValue = value; }
        }

        [Fact]
        public void DrawChat_PassesValueWithAlarmBrush()
        {
            ValueChat chat = new ValueChat("1200");
            chat.GetAlarmModel().UpAlarm1 = true;
            chat.DrawChat(null);
            Assert.Equal("1200", chat.Graph.Value);
            Assert.Same(chat.GetAlarmModel().BrushForUpValue1, chat.Graph.Brush);

            chat = new ValueChat("---");
            chat.GetAlarmModel().UpAlarm1 = true;
            chat.DrawChat(null);
            Assert.Same(chat.GetAlarmModel().BrushForNomalValue, chat.Graph.Brush);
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
