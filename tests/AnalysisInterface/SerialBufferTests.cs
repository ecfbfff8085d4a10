using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class SerialBufferTests
    {
        [Fact]
        public void DataThatJumpsBackIsKeptAfterTheBufferIsCleared()
        {
            FloatSerialBuffer buffer = new FloatSerialBuffer();
            buffer.Initial(16);
            buffer.AddMachineData(100, 4, new[] { 1f, 2f, 3f, 4f }, 0);
            buffer.AddMachineData(0, 3, new[] { 7f, 8f, 9f }, 0);

            float[] data = new float[3];
            Assert.Equal(3, buffer.GetBuffer(0, 3, data));
            Assert.Equal(new[] { 7f, 8f, 9f }, data);
        }
    }
}
