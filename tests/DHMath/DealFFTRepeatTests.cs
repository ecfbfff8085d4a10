using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    public class DealFFTRepeatTests
    {
        [Fact]
        public void ALateRepeatOfSeenSamplesKeepsThePartBlockForTheNextPacket()
        {
            DealFFTRepeat repeat = new DealFFTRepeat();
            int index;
            float[] block;
            repeat.GetFFTData(4, 0, new float[] { 1, 2 }, 2, out index, out block);
            repeat.GetFFTData(4, 0, new float[] { 1 }, 1, out index, out block);
            Assert.Null(block);
            repeat.GetFFTData(4, 2, new float[] { 3, 4 }, 2, out index, out block);
            Assert.Equal(new float[] { 1, 2, 3, 4 }, block);
        }
    }
}
