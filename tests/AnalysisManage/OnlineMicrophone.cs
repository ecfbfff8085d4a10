using System;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using Channel;
using MainController;
using ObdeVio;

namespace Tests.AnalysisManageTests
{
    /// <summary>
    /// A live microphone channel (Pa) in the online AnalysisManage as MainControl.CreateAnalysisManage sets it up, with
    /// the analysis plug-ins of the shipped Imports/plugin.xml; its time group, algorithm and signal as
    /// AnalysisTime.CreateAnalogChnSignal makes them, and blocks handed on as Sensor.PickShowAndProcessData hands a
    /// group's block. AnalysisTime and Sensor carry WPF members Mono cannot load: their groups stand alone here.
    /// </summary>
    internal class OnlineMicrophone
    {
        public readonly AnalysisManage Manage;
        public readonly TimeSignal Signal;
        private readonly TimeGroup timeGroup = new TimeGroup();
        private readonly List<Action<Sample_Info>> prepare = new List<Action<Sample_Info>>();
        private long pos;

        public OnlineMicrophone(float sampleFreq)
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            AnalysisPluginManage plugins;
            try { plugins = new AnalysisPluginManage(); }
            finally { Utility.ImportsDir = old; }
            Manage = new AnalysisManage(true, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()))
            {
                m_SampleDataCollect = new SampleDataCollect_Online(), m_EventCollect = new EventCollect(),
                m_AnalysisPluginManage = plugins, m_lstAnalysisType = plugins.AnalysisTypes,
                m_Query = new AnalysisQuery(), m_lstUnit = IniCfgQuery.m_lstUnit,
            };
            Manage.m_OnlineSignalQuery = new DHOnLineController { m_AnalysisManage = Manage };

            ChannelGroup hard = new ChannelGroup { IP = "127.0.0.1", GroupID = 1 };
            hard.GetSampleParam().SetSampleFreq(sampleFreq);
            hard.ChangeLink(true);
            HardChannel channel = new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_bChanUsedFlag = true,
                m_bOnLineFlag = true, m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE,
                MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_ICP_INTER };
            channel.SetEngiUnit("Pa");
            hard.AddChannel(channel);
            Add(timeGroup).InitHardGroup(hard);
            Signal = timeGroup.CreateTimeAlgorithm(channel.m_nMachineID, channel.m_nChannelID, channel.m_TeamID)
                .LinkSourceSignal(hard, channel, "mic");
        }

        /// <summary>An analysis the listed plug-in created, joined as GetAnalysisByCreate joins it (that method also
        /// names AnalysisTime, so it cannot be compiled here).</summary>
        public Analysis Join(Analysis analysis)
        {
            Manage.InitAnalysis(analysis);
            Manage.AddExistAnalysis(analysis);
            prepare.Add(analysis.PrepareSample);
            return analysis;
        }

        /// <summary>A group set up as Analysis.InitGroup sets it up, for an analysis that cannot load here.</summary>
        public T Add<T>(T group) where T : Group
        {
            group.SetOnLineStatus(true);
            group.m_AlgorithmQuery = new DHQuery();
            group.m_Query = Manage.m_Query;
            group.SetCollect(Manage.m_SampleDataCollect, Manage.m_EventCollect);
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            group.InitialGroup();
            prepare.Add(group.PrepareSample);
            return group;
        }

        /// <summary>Sampling starts: each analysis and group is prepared as AnalysisManage.PrepareSample prepares them
        /// (which first asks Windows for the file-mapping partition size).</summary>
        public void Start()
        {
            foreach (Action<Sample_Info> p in prepare)
                p(new Sample_Info { m_IsSampling = true });
        }

        /// <summary>One block of the group's readings (Pa), as a message 5 block.</summary>
        public void Feed(float[] samples)
        {
            byte[] block = new byte[samples.Length * sizeof(float)];
            Buffer.BlockCopy(samples, 0, block, 0, block.Length);
            timeGroup.PickOwnData(0, 0, pos, samples.Length, block);
            pos += samples.Length;
            timeGroup.CalProcessData();
            timeGroup.FireAllAlgDataChangeEvent();
        }
    }
}
