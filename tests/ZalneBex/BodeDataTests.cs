using System.Collections.Generic;
using Algorithm;
using ZalneBex;
using Xunit;

namespace Tests.ZalneBexTests
{
    public class BodeDataTests
    {
        [Fact]
        public void OrderAmplitudeAndPhaseComeFromTheNewestStatistic()
        {
            AveCountSignal signal = new AveCountSignal();
            signal.GetDataBuffer().SetStatBufferSize(4);
            signal.GetDataBuffer().AddStatData(0, 0, 1f, 2.5, new float[] { 0, 0, 3, -4, 6, 8 });

            float time;
            float[] order1 = BodeData.CalRealTimeData_Stat(signal, 1, out time);
            Assert.Equal(2.5f, time);
            Assert.Equal(5f, order1[0], 4);
            Assert.Equal(53.1301f, order1[1], 3);
            // 阶次0：所有实虚部对合成总值
            float[] total = BodeData.CalRealTimeData_Stat(signal, 0, out time);
            Assert.Equal((float)System.Math.Sqrt(125), total[0], 4);
        }

        [Fact]
        public void OrderAmplitudeAndPhaseComeFromTheRealTimeSpectrumBlock()
        {
            // 阶次谱的实时块缓冲按实部、虚部交替存放(OrderSpectrumSignal: SetBlockBufferSize(n, 1))
            AveCountSignal signal = new AveCountSignal();
            signal.GetDataBuffer().SetBlockBufferSize(4, DataBuffer.COMPLEX_SERIAL_TYPE);
            signal.SetAnalysisBlockSize(4);
            signal.SaveBlockDataToBuffer(0, 4, new float[] { 0, 0, 3, -4, 6, 8, 0, 0 }, new float[4], true);

            float time;
            float[] order1 = BodeData.CalRealTimeData_Block(signal, 1, 0, out time);
            Assert.Equal(5f, order1[0], 4);
            Assert.Equal(53.1301f, order1[1], 3);
        }
    }
}
