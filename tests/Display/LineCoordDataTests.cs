using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class LineCoordDataTests
    {
        [Fact]
        public void PointsAppendTrimAndAreFoundByX()
        {
            LineCoordData line = new LineCoordData();
            line.m_dbDelta = 0.05;
            line.AddLineData(new float[] { 0f, 0.1f, 0.2f }, new float[] { 5, 6, 7 });
            line.AddLineData(new float[] { 0.3f, 0.4f }, new float[] { 8, 9 });
            line.AddLineData(new float[] { 9f }, new float[] { 1, 2 });
            Assert.Equal(5, line.Length);

            long pos;
            Assert.True(line.GetNearXDataPos(0.31, out pos));
            Assert.Equal(3, pos);
            Assert.False(line.GetNearXDataPos(2.0, out pos));
            Assert.Equal(4, pos);

            line.DelCount(2);
            Assert.Equal(new[] { 0.2f, 0.3f, 0.4f }, line.m_aXLineCoordData);
            Assert.Equal(new[] { 7f, 8f, 9f }, line.m_aYLineCoordData);
        }

        [Fact]
        public void TimeSerialValuesAppendAtTheUsedCount()
        {
            LineCoordData line = new LineCoordData();
            line.AddLineData(null, new double[] { 1, 2, 3 }, true);
            line.AddLineData(null, new double[] { 4, 5 }, true);
            Assert.Equal(5, line.m_nDataCount);
            Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, line.m_aValrolorYLineCoordData);
            // the float Y buffer that the drawing fills covers every value
            Assert.True(line.m_aYLineCoordData.Length >= line.m_nDataCount);
        }
    }
}
