extern alias StatTableChat;
using Algorithm;
using Xunit;
using DataInfo = StatTableChat::ViewControl.DataInfo;

namespace Tests.StatTableChatTests
{
    public class DataInfoTests
    {
        // a recorded signal: its samples come from the run's data file
        class RecordedSignal : Signal
        {
            public float[] Data;
            public override long ReadSerialDataFromFile(int instantIndex, long start, long count, ref float[] lstYData, ref float[] lstXData, bool isNeedX = false)
            {
                long n = System.Math.Min(count, Data.Length - start);
                lstYData = new float[n];
                System.Array.Copy(Data, start, lstYData, 0, n);
                return n;
            }
        }

        [Fact]
        public void LevelsSplitTheRangeEvenly_AndEverySampleIsCountedInItsLevel()
        {
            RecordedSignal signal = new RecordedSignal { Data = new float[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 7.5f } };
            signal.SetSampleFreq(1);

            DataInfo info = DataInfo.CreateDataInfo(signal, 4, 0, 0, 0, 12);
            Assert.Equal(new float[] { 2.5f, 5, 7.5f, 10 }, info.m_MingYiValue);

            info.CalPinCi();
            // 0 1 2 | 3 4 5 | 6 7 7.5 | 8 9 10 10
            Assert.Equal(new float[] { 3, 3, 3, 4 }, info.m_PinCiValue);
        }

        [Fact]
        public void SetPos_ToAnotherRange_DropsTheOldCountsAndRescales()
        {
            RecordedSignal signal = new RecordedSignal { Data = new float[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 } };
            signal.SetSampleFreq(1);
            DataInfo info = DataInfo.CreateDataInfo(signal, 2, 0, 0, 0, 10);
            info.CalPinCi();

            info.SetPos(0, 0, 6, 10);
            Assert.Equal(new float[] { 8, 10 }, info.m_MingYiValue);
            Assert.Equal(new float[] { 0, 0 }, info.m_PinCiValue);
        }
    }
}
