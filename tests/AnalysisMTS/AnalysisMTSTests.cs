using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.AnalysisMTSTests
{
    public class AnalysisMTSTests
    {
        static AnalysisMTS NewRun(params string[] sigIds)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            AnalysisMTS mts = new AnalysisMTS();
            foreach (string id in sigIds)
                mts.GetTrigCondition().m_SelMTSID.Add(new MTSChn { m_SIGID = id });
            XmlElement node = new XmlDocument().CreateElement("Analysis");
            mts.GetTrigCondition().Save(node);
            mts.LoadAnalysis(dir, node, true, false);
            return mts;
        }

        [Fact]
        public void ASampledBlockIsBufferedAndSavedWithItsStatuses()
        {
            AnalysisMTS mts = NewRun("7");
            MTSDataChangedEventArgs args = null;
            mts.EventDataChanged += (s, e) => args = e;
            // 样品状态为 1970年起的秒,毫秒,状态；MTS状态每个选定ID一个值
            Assert.True(mts.AddDHSampleData(0, 2, 0, IntPtr.Zero, "1,500,run|2,0,stop$10.5|11"));
            Assert.Equal(0, args.m_Pos);
            Assert.Equal(2, args.m_Count);

            CMTSSampleStatus[] status;
            Assert.Equal(2, mts.ReadSampleStatusFromFile(0, 5, out status));
            Assert.Equal("stop", status[1].m_Status);
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1, 500).ToLocalTime(), DateTime.FromBinary(status[0].m_Time));
            List<string[]> mtsStatus;
            Assert.Equal(2, mts.ReadMTSStatusFromFile(0, 2, out mtsStatus, "7"));
            Assert.Equal("11", mtsStatus[1][0]);
            List<OneSampleData> buffered;
            Assert.Equal(2, mts.ReadDataFromBuffer(false, 0, 10, out buffered));
            Assert.Equal(new[] { "10.5" }, buffered[0].m_MTSStatus);
            mts.CloseAllFile();
        }

        [Fact]
        public void SamplesWithBadStatusesAreLeftOut()
        {
            AnalysisMTS mts = NewRun("7");
            // 状态字段不足的样品跳过，其余照存
            Assert.True(mts.AddDHSampleData(0, 2, 0, IntPtr.Zero, "bad|2,0,stop$1|2"));
            long pos;
            int count;
            mts.GetBufferInfo(out pos, out count);
            Assert.Equal(1, count);
            // MTS状态个数与选定ID个数不符、或样品个数与每通道点数不符时不加
            Assert.False(mts.AddDHSampleData(0, 1, 0, IntPtr.Zero, "1,0,run$1,2"));
            Assert.False(mts.AddDHSampleData(0, 2, 0, IntPtr.Zero, "1,0,run$1"));
            mts.CloseAllFile();
        }

        [Fact]
        public void TheLatestLiveSampleIsReturnedAsRealData()
        {
            AnalysisMTS mts = new AnalysisMTS();
            mts.GetTrigCondition().m_SelMTSID.Add(new MTSChn { m_SIGID = "7" });
            OneSampleData real;
            Assert.False(mts.GetRealData(false, out real));
            bool raised = false;
            mts.EventRealDataChanged += (s, e) => raised = true;
            Assert.True(mts.AddRealSampleData(0, IntPtr.Zero, "5"));
            Assert.False(mts.AddRealSampleData(0, IntPtr.Zero, "5,6"));
            Assert.True(raised);
            Assert.True(mts.GetRealData(false, out real));
            Assert.Equal(new[] { "5" }, real.m_MTSStatus);
        }
    }
}
