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
