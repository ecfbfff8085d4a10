using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.AnalysisMTSTests
{
    [Collection("FuntionLib.Funtion")]
    public class MTSBlockTests
    {
        [Fact]
        public void AReadingOfBadStatusIsLeftOutAndTheGoodOnesKeepTheirOwnValues()
        {
            // two live channels; the MTS analysis joined as AnalysisManage.CreateAnalysis joins it, timed collection
            OnlineChannels channels = new OnlineChannels(1000f, "c1", "c2");
            AnalysisMTS mts = channels.Join(new AnalysisMTS(), false);
            mts.GetTrigCondition().m_CollectDataMode = PlaneTrigCondition.TIME_COLLECT_MODE;
            // PrepareSample takes its channels from AnalysisTime (GetAllTimeSignalStoreInfo, MTSLinkSourceSignal),
            // whose type Mono cannot load: the same calls on its time group
            List<Chn_StoreInfo> chns = channels.TimeGroup.GetChnStoreInfo(0);
            BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(AnalysisMTS).GetField("m_MacChns", f).SetValue(mts, chns);
            typeof(AnalysisMTS).GetField("m_DicKeys", f).SetValue(mts, chns.ToDictionary(c => c, c => channels.TimeGroup.FindTimeSignalBaseChnKey(c)));

            // a message 15 block of three readings, the middle one without its status
            float[] block = { 1.25f, -0.5f, 2.5f, 10.125f, 3.75f, 0.123f };
            GCHandle pin = GCHandle.Alloc(block, GCHandleType.Pinned);
            try { Assert.True(mts.AddDHSampleData(0, 3, block.Length * 4, pin.AddrOfPinnedObject(), "0,0,run|1,0|2,0,run$")); }
            finally { pin.Free(); }

            List<OneSampleData> buffered;
            mts.ReadDataFromBuffer(false, 0, 10, out buffered);
            Assert.Equal(new[] { 1.25f, -0.5f }, buffered[0].m_DHData);
            Assert.Equal(new[] { 3.75f, 0.123f }, buffered[1].m_DHData);
            Assert.Equal(new[] { 0, 2 }, buffered.Select(d => DateTime.FromBinary(d.m_SampleStatus.m_Time).ToUniversalTime().Second));
        }
    }
}
