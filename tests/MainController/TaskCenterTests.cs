extern alias BarChat;
using System;
using System.Diagnostics;
using System.Threading;
using Algorithm;
using Display;
using MainController;
using Xunit;

namespace Tests.MainControllerTests
{
    public class TaskCenterTests
    {
        // MainControl's real-time task center: a chart opened on the page is added to it
        // (processChatAddEvent), and once sampling starts its timer refreshes the chart and
        // measures how long the pass took; the stop ends the chart's sample.
        [Fact]
        public void AnAddedChartIsRefreshedWhileSampling()
        {
            Type t = typeof(BarChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.NewBarChatView");
            Chat chat = (Chat)Activator.CreateInstance(t, new object[] { IntPtr.Zero, 64, 217, false });
            TaskCenter center = new TaskCenter();
            center.processChatAddEvent(this, new ChatChangeEventArgs(chat));

            center.Start(new Sample_Info { m_IsSampling = true });
            Stopwatch wait = Stopwatch.StartNew();
            while (center.m_LastRefreshChat == 0 && wait.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
            center.StopSample();

            Assert.True(center.m_LastRefreshChat > 0);
        }
    }
}
