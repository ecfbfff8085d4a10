using System;
using System.Collections.Generic;
using Algorithm;
using Channel;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class RS422SignalTests
    {
        // An RS422 channel split into two values in a run, its group, algorithm and signals as
        // AnalysisTime.CreateRS422Signal makes them, records stored as Sensor.SaveMachineData hands
        // them on, and the second value read back as the export reads a statistic signal.
        [Fact]
        public void ExportReadsTheSplitValueOfEachRecordAtItsTime()
        {
            StoredRun run = new StoredRun(100, 0, new RS422Param { m_ChnParams = new[] { new SignalBaseParam(), new SignalBaseParam() } });
            RS422Group group;
            RS422Algorithm alg = run.AddRS422(out group);
            byte[] data = StoredRun.RS422Records(50, new[] { 0f, 10f }, new[] { 1f, 11f }, new[] { 2f, 12f }, new[] { 3f, 13f });
            group.SaveRS422Data(run.Channel.m_nChannelID, 0, 0, 4, data, data.Length);

            List<DATAPOS> pos;
            List<float[]> y, x;
            List<List<float[]>> z;
            Assert.Equal(4, alg.DesSignals[1].ReadStatDataFromFileEx(0, 0, 200, out pos, out y, out x, out z));
            Assert.Equal(new[] { 10f, 11f, 12f, 13f }, y[0]);
            Assert.Equal(new[] { 0f, 0.5f, 1f, 1.5f }, x[0]);
            group.CloseAllFile();
        }
    }
}
