using System;
using System.Collections.Generic;
using Algorithm;
using Xunit;

namespace Tests.AnalysisMTSTests
{
    public class OnlineDataManageTests
    {
        static OneSampleData Sample(float value, long time = 0)
        {
            return new OneSampleData { m_DHData = new[] { 0f, value }, m_SampleStatus = new CMTSSampleStatus { m_Time = time } };
        }

        [Fact]
        public void TheBufferKeepsTheLast250SamplesUnderTheirAbsoluteIndex()
        {
            OnlineDataManage buffer = new OnlineDataManage();
            List<OneSampleData> lst = new List<OneSampleData>();
            for (int i = 0; i < 253; i++)
                lst.Add(Sample(i));
            buffer.AddData(lst);
            long pos;
            int count;
            buffer.GetBufferInfo(out pos, out count);
            Assert.Equal(3, pos);
            Assert.Equal(250, count);
            // 早于缓存的位置从最早保留的样品读起，返回下一次要读的位置
            List<OneSampleData> read;
            Assert.Equal(5, buffer.GetData(0, 2, out read));
            Assert.Equal(3f, read[0].m_DHData[1]);
            read[0].m_DHData[1] = -1;
            buffer.GetData(3, 1, out read);
            Assert.Equal(3f, read[0].m_DHData[1]);
        }

        [Fact]
        public void OneChannelIsReadIntoEvenSlotsForStressAndStrain()
        {
            OnlineDataManage buffer = new OnlineDataManage();
            buffer.AddData(new List<OneSampleData> { Sample(4), Sample(5) });
            CMTSSampleStatus[] status;
            float[] data;
            Assert.Equal(2, buffer.GetData(true, 1, 0, 9, out status, out data));
            Assert.Equal(new[] { 4f, 0f, 5f, 0f }, data);
        }

        [Fact]
        public void AChannelReadFromAPositionPastTheBufferGivesNoData()
        {
            OnlineDataManage buffer = new OnlineDataManage();
            buffer.AddData(new List<OneSampleData> { Sample(4), Sample(5) });
            buffer.Reset();
            CMTSSampleStatus[] status;
            float[] data;
            // 读取者保存的位置在清空之前
            Assert.Equal(2, buffer.GetData(false, 1, 2, 10, out status, out data));
            Assert.Empty(data);
        }

        [Fact]
        public void TheTimeOfAPositionIsThatOfTheSampleBeforeIt()
        {
            OnlineDataManage buffer = new OnlineDataManage();
            DateTime t0 = new DateTime(2020, 1, 1), t1 = new DateTime(2020, 1, 2);
            buffer.AddData(new List<OneSampleData> { Sample(0, t0.ToBinary()), Sample(0, t1.ToBinary()) });
            Assert.Equal(t0, buffer.GetCurrentTime(1));
            Assert.Equal(t1, buffer.GetCurrentTime(2));
        }
    }
}
