using System;
using System.IO;
using Algorithm;
using Channel;

namespace Tests.AnalysisTimeTests
{
    /// <summary>
    /// One channel of a stored run (offline analysis) and the run's groups, set up as Analysis.InitGroup sets
    /// them up. AnalysisTime carries WPF members Mono cannot load: its groups stand alone here.
    /// </summary>
    internal class StoredRun
    {
        public readonly CDataCollect Collect = new CDataCollect();
        public readonly ChannelGroup Hard = new ChannelGroup { IP = "127.0.0.1", GroupID = 1 };
        public readonly HardChannel Channel;

        public StoredRun(float sampleFreq, int channelStyle, MeasureInfo measure)
        {
            Hard.GetSampleParam().SetSampleFreq(sampleFreq);
            Hard.ChangeLink(true);
            Channel = new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_bChanUsedFlag = true,
                m_bOnLineFlag = true, m_nChannelStyle = channelStyle, m_MeasureInfo = measure };
            Hard.AddChannel(Channel);
        }

        public T Add<T>(T group) where T : Group
        {
            group.SetOnLineStatus(false);
            group.m_AlgorithmQuery = new DHQuery();
            group.SetCollect(Collect, null);
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            group.InitialGroup();
            return group;
        }

        /// <summary>The channel's RS422 group and algorithm as AnalysisTime.CreateRS422Signal makes them.</summary>
        public RS422Algorithm AddRS422(out RS422Group group)
        {
            group = Add(new RS422Group());
            group.InitHardGroup(Hard);
            RS422Algorithm alg = group.CreateRS422Algorithm(0, Channel.m_nChannelID);
            alg.LinkSourceSignal(Hard, Channel, "");
            return alg;
        }

        /// <summary>RS422 records as Sensor.SaveMachineData hands them on: each its position (8 bytes), then its values.</summary>
        public static byte[] RS422Records(long positionStep, params float[][] records)
        {
            int size = 8 + 4 * records[0].Length;
            byte[] data = new byte[records.Length * size];
            for (int i = 0; i < records.Length; i++)
            {
                BitConverter.GetBytes(i * positionStep).CopyTo(data, i * size);
                for (int v = 0; v < records[i].Length; v++)
                    BitConverter.GetBytes(records[i][v]).CopyTo(data, i * size + 8 + 4 * v);
            }
            return data;
        }

        /// <summary>The channel's time group, algorithm and signal as AnalysisTime.CreateAnalogChnSignal makes them.</summary>
        public TimeSignal AddTimeSignal(out TimeGroup group)
        {
            group = Add(new TimeGroup());
            group.InitHardGroup(Hard);
            return group.CreateTimeAlgorithm(Channel.m_nMachineID, Channel.m_nChannelID, Channel.m_TeamID)
                .LinkSourceSignal(Hard, Channel, "run");
        }
    }
}
