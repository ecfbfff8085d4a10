using System;
using QUANOFEN;
using Xunit;

namespace Tests.Msvc2dTests
{
    public class SerialDataTests
    {
        [Fact]
        public void LongSeriesIsThinnedToEachBatchsExtremesInSampleOrder()
        {
            double[] x = new double[10000], y = new double[10000];
            for (int i = 0; i < x.Length; i++) x[i] = i;
            y[100] = 5;
            y[103] = -3;
            var data = new SerialData(x, y);

            Assert.Equal(1024, data.DrawingCount);
            Assert.Equal(5, data.MaxYValue);
            Assert.Equal(-3, data.MinYValue);
            double px = 0, py = 0;
            data.GetDrawingData(10, ref px, ref py);
            Assert.Equal(new[] { 100.0, 5 }, new[] { px, py });
            data.GetDrawingData(11, ref px, ref py);
            Assert.Equal(new[] { 103.0, -3 }, new[] { px, py });
            int index = 0;
            data.GetData(11, ref px, ref py, ref index);
            Assert.Equal(98, index);
        }

        [Fact]
        public void ShortSeriesIsDrawnAsIsAndBadInputIsRejected()
        {
            var data = new SerialData(new double[] { 0, 1, 2 }, new double[] { 4, -1, 2 }, 128);
            Assert.Equal(3, data.DrawingCount);
            double px = 0, py = 0;
            data.GetDrawingData(1, ref px, ref py);
            Assert.Equal(-1, py);
            Assert.Throws<ArgumentException>(() => new SerialData(new double[2], new double[3]));
            Assert.Throws<ArgumentException>(() => new SerialData(new double[2], new double[2], 129));
        }
    }
}
