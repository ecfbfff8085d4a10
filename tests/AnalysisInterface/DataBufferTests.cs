using System.Collections.Generic;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class DataBufferTests
    {
        static DataBuffer StatBuffer(int size)
        {
            DataBuffer buffer = new DataBuffer(DataBuffer.STAT_DATA);
            buffer.SetStatBufferSize(size);
            for (int i = 0; i < 4; i++)
                buffer.AddStatData(0, i, 10f * (i + 1), 0.1 * (i + 1));
            return buffer;
        }

        [Fact]
        public void StatBufferDropsOldestAndAnswersRangeAndSaveIndexQueries()
        {
            DataBuffer buffer = StatBuffer(3);

            Assert.True(buffer.IsStatSerial());
            Assert.Equal(3, buffer.GetAllStatData().Count);
            Assert.Equal(40f, buffer.GetLastStatData().statValue);
            Assert.Equal(0.2f, buffer.GetStatMinPos(), 5);
            Assert.Equal(new List<int> { 2, 3 }, buffer.GetStatSavePos(0, 1));
            Assert.Equal(new[] { 20f, 40f }, buffer.GetStatData(new List<int> { 1, 3 }).ConvertAll(d => d.statValue));

            STATDATA[] range;
            Assert.Equal(2, buffer.GetStatData(0, 0.15f, 0.35f, out range));
            Assert.Equal(1, range[0].nSaveIndex);
            Assert.Equal(0, buffer.GetStatData(1, 0f, 1f, out range));

            STATDATA next;
            Assert.True(buffer.GetNextStatData(0.35, out next));
            Assert.Equal(3, next.nSaveIndex);
            Assert.False(buffer.GetNextStatData(0.45, out next));
        }

        [Fact]
        public void StatTriggerReplaceAndRemoveFollowTheBufferState()
        {
            DataBuffer buffer = StatBuffer(4);
            TrigInfo trig = new TrigInfo { m_TrigType = TrigInfo.TRIG_TYPE_WINDOWIN, m_MinTrigValue = 15, m_MaxTrigValue = 35 };
            STATDATA hit;
            Assert.True(buffer.GetStatTrigData(0, 0f, 1f, trig, out hit));
            Assert.Equal(30f, hit.statValue);
            trig.m_TrigType = TrigInfo.TRIG_TYPE_WINDOWOUT;
            trig.m_MinTrigValue = 5;
            trig.m_MaxTrigValue = 45;
            Assert.False(buffer.GetStatTrigData(0, 0f, 1f, trig, out hit));

            buffer.ReplaceLastStatData(2, new[] { 1f, 2f });
            Assert.Equal(new[] { 10f, 20f, 1f, 2f }, buffer.GetAllStatData().ConvertAll(d => d.statValue));

            float[] removed;
            Assert.True(buffer.GetAndRemoveWillInvalidStatData(3, out removed));
            Assert.Equal(new[] { 10f, 20f, 1f }, removed);
            Assert.False(buffer.GetAndRemoveWillInvalidStatData(1, out removed));
        }
        [Fact]
        public void TimeSerialTriggerFindsTheLastSampleMeetingTheCondition()
        {
            DataBuffer buffer = new DataBuffer(DataBuffer.TIME_SERIAL_DATA);
            buffer.SetSerialBufferSize(64);
            buffer.Reset();
            buffer.AddSerialData(0, 0, 5, new[] { 1f, 8f, 3f, 9f, 2f });
            TrigInfo trig = new TrigInfo { m_TrigType = TrigInfo.TRIG_TYPE_HIGH, m_MinTrigValue = 5 };
            long pos;
            double value;
            Assert.True(buffer.GetSerialTrigData(0, 0, trig, out pos, out value));
            Assert.Equal(3, pos);
            Assert.Equal(9.0, value);
            Assert.False(buffer.GetSerialTrigData(0, 4, trig, out pos, out value));
            Assert.Equal(5, pos);
        }

        [Fact]
        public void CheckBufferGrowsAnArrayShorterThanTheOffset()
        {
            float[] data = new float[0];
            DataBuffer.CheckBuffer(4, ref data, 2);
            Assert.Equal(6, data.Length);
        }

        [Fact]
        public void BlocksAddedAfterSwitchingToComplexReadBackWhole()
        {
            DataBuffer buffer = new DataBuffer(DataBuffer.BLOCK_DATA);
            buffer.SetBlockBufferSize(1);
            buffer.AddBlockData(0, 2, new[] { 1f, 2f }, new[] { 0f, 1f });
            buffer.SetBufferDataType(1);
            buffer.AddBlockData(1, 2, new[] { 1f, 2f, 3f, 4f }, new[] { 0f, 1f });

            float[] y = null, x = null;
            Assert.Equal(2, buffer.GetBlockData(1, 0, 2, ref y, ref x));
            Assert.Equal(new[] { 1f, 2f, 3f, 4f }, y);
        }
    }
}
