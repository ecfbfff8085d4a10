extern alias MultiBarChat;
using System;
using System.Drawing;
using System.Reflection;
using Xunit;

namespace Tests.MultiBarChatTests
{
    public class DrawBarTests
    {
        static object Field(object o, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            FieldInfo f = o.GetType().GetField(name, all);
            return f != null ? f.GetValue(o) : o.GetType().GetProperty(name, all).GetValue(o, null);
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
