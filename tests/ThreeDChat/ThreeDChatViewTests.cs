extern alias ThreeDChat;
using System;
using System.Reflection;
using Xunit;

namespace Tests.ThreeDChatTests
{
    public class ThreeDChatViewTests
    {
        // The waterfall's rows go through ThreeDChat, whose points are WPF types that do not load
        // under Mono; the view's reduction of each block read before it is charted runs here.
        static float[] Reduce(float[] y, float[] x)
        {
            Type view = typeof(ThreeDChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.ThreeDChatView");
            MethodInfo m = view.GetMethod("ProcessComplexData", BindingFlags.NonPublic | BindingFlags.Static);
            // RefreshChat and SetAnalysisValue pass y.Length == 2 * x.Length as the complex flag
            return (float[])m.Invoke(null, new object[] { y.Length == 2 * x.Length, y });
        }

        [Fact]
        public void ComplexSpectrumBlock_IsChartedAsMagnitudes_RealBlockAsRead()
        {
            float[] freqs = { 0f, 10f, 20f };
            Assert.Equal(new[] { 5f, 13f, 0f }, Reduce(new[] { 3f, 4f, -5f, 12f, 0f, 0f }, freqs));
            Assert.Equal(new[] { 1f, -2f, 3f }, Reduce(new[] { 1f, -2f, 3f }, freqs));
        }
    }
}
