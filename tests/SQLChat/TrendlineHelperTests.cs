extern alias SQLChat;
using System.Collections.Generic;
using Algorithm;
using SQLChat::ViewControl;
using Xunit;

namespace Tests.SQLChatTests
{
    public class TrendlineHelperTests
    {
        [Fact]
        public void ConvertToTrendData_FitsLineAtInputTimes()
        {
            List<STATDATA> data = new List<STATDATA>();
            float[] values = { 1, 4, 5, 8 };
            for (int i = 0; i < values.Length; i++)
                data.Add(new STATDATA { time = i, statValue = values[i] });

            float[] x, y;
            TrendlineHelper.ConvertToTrendData(1, data, out x, out y);

            Assert.Equal(new float[] { 0, 1, 2, 3 }, x);
            // least squares line through the points: y = 1.2 + 2.2 t
            float[] expected = { 1.2f, 3.4f, 5.6f, 7.8f };
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], y[i], 3);

            TrendlineHelper.ConvertToTrendData(1, new List<STATDATA>(), out x, out y);
            Assert.Null(x);
            Assert.Null(y);
        }
    }
}
