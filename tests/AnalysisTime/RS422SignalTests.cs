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
            RS422Group group = run.Add(new RS422Group());
            group.InitHardGroup(run.Hard);
            RS422Algorithm alg = group.CreateRS422Algorithm(0, run.Channel.m_nChannelID);
            alg.LinkSourceSignal(run.Hard, run.Channel, "");
            // a record: its position (8 bytes), then the two values
            byte[] data = new byte[4 * 16];
            for (int i = 0; i < 4; i++)
            {
                BitConverter.GetBytes((long)i * 50).CopyTo(data, i * 16);
                BitConverter.GetBytes((float)i).CopyTo(data, i * 16 + 8);
                BitConverter.GetBytes(10f + i).CopyTo(data, i * 16 + 12);
            }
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
