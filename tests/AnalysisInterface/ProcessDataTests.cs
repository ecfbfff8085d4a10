using System.Collections.Generic;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class ProcessDataTests
    {
        static Signal TimeSignal(int count, int start = 0)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            float[] data = new float[count];
            for (int i = 0; i < count; i++)
                data[i] = start + i;
            signal.SaveSerialDataToBuffer(0, start, count, data, 0, null, 0, true);
            return signal;
        }

        [Fact]
        public void GetProcessDataReadsUnprocessedDataAndReportsContinuity()
        {
            Signal signal = TimeSignal(100);
            ProcessData process = new ProcessData();

            float[] data = null;
            int instant;
            List<DATAPOS> pos;
            bool isContinue;
            Assert.True(process.GetProcessData(signal, ref data, 0, out instant, out pos, out isContinue));
            Assert.False(isContinue);
            Assert.Equal(100, pos[0].nPerDataCount);
            Assert.Equal(99f, data[99]);

            process.SetPosCount(instant, 100);
            Assert.False(process.GetProcessData(signal, ref data, 0, out instant, out pos, out isContinue));

            float[] more = { 100, 101, 102 };
            signal.SaveSerialDataToBuffer(0, 100, 3, more, 0, null, 0, true);
            Assert.True(process.GetProcessData(signal, ref data, 0, out instant, out pos, out isContinue));
            Assert.True(isContinue);
            Assert.Equal(100, pos[0].nTotalDataPos);
            Assert.Equal(102f, data[2]);
        }

        [Fact]
        public void GetSyncPosKeepsOnlyTheRangeEverySignalHolds()
        {
            ProcessData process = new ProcessData();
            process.SetPosCount(0, 10);
            int instant;
            bool isContinue;
            List<DATAPOS> pos = process.GetSyncPos(new List<Signal> { TimeSignal(100), TimeSignal(40, 20) }, out instant, out isContinue);

            Assert.Single(pos);
            Assert.Equal(20, pos[0].nTotalDataPos);
            Assert.Equal(40, pos[0].nPerDataCount);
            Assert.False(isContinue);
        }
    }
}
