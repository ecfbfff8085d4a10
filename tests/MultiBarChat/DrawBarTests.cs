extern alias MultiBarChat;
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Display;
using Tests.AnalysisManageTests;
using Tests.CommonTests;
using Xunit;

namespace Tests.MultiBarChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class DrawBarTests
    {
        static object Field(object o, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            FieldInfo f = o.GetType().GetField(name, all);
            return f != null ? f.GetValue(o) : o.GetType().GetProperty(name, all).GetValue(o, null);
        }

        // The live board as ChatPlugin.GetBaseControl makes it behind the licence check (MultiBarView is WPF): the chart
        // with the program's chart style, laid out by SetParam from the online time signals, then a block of readings
        // and a paint, as the control paints it.
        [Fact]
        public void TheBoardIsLaidOutWithTheProgramsStyle_AndShowsEachChannelsReading()
        {
            OnlineChannels online = new OnlineChannels(100, "AI1-01", "AI1-02", "AI1-03", "AI1-04", "AI1-05");
            Assembly asm = typeof(MultiBarChat::ViewControl.ChatPlugin).Assembly;
            Chat chat = (Chat)Activator.CreateInstance(asm.GetType("ViewControl.MultiBarChat"), new MultiBarChat::ViewControl.MultiBarParam());
            chat.SetStyleParam(ProgramChartStyle.Create().GetStyle());
            chat.GetType().GetMethod("SetParam").Invoke(chat, new object[] { online.Manage.m_OnlineSignalQuery });
            online.Start();
            online.Feed(new float[] { 0, 100, -200, 300, 42.5f });
            using (Bitmap bmp = new Bitmap(800, 600))
            using (Graphics g = Graphics.FromImage(bmp))
                chat.DrawAllLine(g);

            // each channel's own field: a bar for the first four, a number field for the last
            object[] fields = online.Signals.Select(s => ((IEnumerable)Field(chat, "m_lstBarControl")).Cast<object>()
                .Single(c => c.GetType().GetMethod("GetSignal").Invoke(c, null) == s)).Select(c => Field(c, "m_BaseDraw")).ToArray();
            Func<object, string> level = bar => Field(bar, "m_DataBrush") == Field(Field(bar, "m_BarParam"), "m_BrushForUpValue2") ? "level 2"
                : Field(bar, "m_DataBrush") == Field(Field(bar, "m_BarParam"), "m_BrushForUpValue1") ? "level 1" : "normal";
            Assert.Equal(new[] { "normal", "normal", "level 1", "level 2" }, fields.Take(4).Select(level));
            Assert.Equal(42.5, (double)Field(fields[4], "m_dValue"), 3);
        }

        [Fact]
        public void BarTakesTheAlarmColourOfTheLevelItsReadingReaches()
        {
            // DrawBar is internal: DisplayControl creates it for each bar with the alarm levels
            // MultiBarParam gives (175 - 20 and 280 - 20 by default)
            Type t = typeof(MultiBarChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.DrawBar");
            object bar = Activator.CreateInstance(t, new object[] { new SolidBrush(Color.Blue), null, "F1 (kN)", 155f, 260f });
            MethodInfo setValue = t.GetMethod("SetValue");
            object param = Field(bar, "m_BarParam");
            object level1 = Field(param, "m_BrushForUpValue1");
            object level2 = Field(param, "m_BrushForUpValue2");

            Assert.False((bool)setValue.Invoke(bar, new object[] { 100.0 }));
            Assert.NotSame(level1, Field(bar, "m_DataBrush"));
            Assert.True((bool)setValue.Invoke(bar, new object[] { 200.0 }));
            Assert.Same(level1, Field(bar, "m_DataBrush"));
            // a negative reading alarms by its size, and one past the scale is held at its end
            Assert.True((bool)setValue.Invoke(bar, new object[] { -300.0 }));
            Assert.Same(level2, Field(bar, "m_DataBrush"));
            Assert.True((bool)setValue.Invoke(bar, new object[] { 900.0 }));
            Assert.Equal(400.0, (double)Field(bar, "m_dValue"));
        }
    }
}
