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
    /// Live channels of one hardware group in the online AnalysisManage as MainControl.CreateAnalysisManage sets it up,
    /// with the analysis plug-ins of the shipped Imports/plugin.xml; their time group, algorithms and signals as
    /// AnalysisTime.CreateAnalogChnSignal makes them, and blocks handed on as Sensor.PickShowAndProcessData hands a
    /// group's block. AnalysisTime, AnalysisMath and Sensor carry WPF members Mono cannot load: the two analyses have
    /// stand-ins under their keys. Tests using this set Utility.ImportsDir, so they run in [Collection("FuntionLib.Funtion")].
    /// </summary>
    internal class OnlineChannels
    {
        public static readonly string TestImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
        public readonly AnalysisManage Manage;
        private readonly ChannelGroup hard;
        public readonly StandInAnalysis TimeAnalysis, MathAnalysis;
        public readonly TimeGroup TimeGroup;
        /// <summary>The time signal of each channel, in the group's order.</summary>
        public readonly List<TimeSignal> Signals = new List<TimeSignal>();
        private readonly List<HardWareGroup> hardwareGroups = new List<HardWareGroup>();
        private readonly List<Analysis> analyses = new List<Analysis>();
        private long position;

        /// <summary>
        /// AnalysisTime and AnalysisMath override Analysis.GetChildConrol, whose signature names WPF types Mono cannot
        /// load. This stands in for each under its key and makes its groups as they do
        /// (AnalysisTime.CreateGroup&lt;TimeGroup&gt;, AnalysisMath.CreateNewGroup&lt;FFTGroup&gt;).
        /// </summary>
        public class StandInAnalysis : Analysis
        {
            readonly string file;
            public StandInAnalysis(string key, string file) { m_AnalysisMethodType = key; this.file = file; }
            public override Group CreateGroup(int groupType) { return null; }
            public T Create<T>() where T : Group { T g = Activator.CreateInstance<T>(); InitGroup(g); AddGroup(g); return g; }
            public override string GetFileName() { return file; }
        }

        /// <summary>A group at 127.0.0.1, ID 1, linked, of analog channels used online, numbered from 1.</summary>
        public static ChannelGroup AnalogGroup(float sampleFreq, int count, int instrumentType = 0, int interfaceType = 0)
        {
            ChannelGroup hard = new ChannelGroup();
            hard.Load(ExtFun.ToXmlDoc("<G><MachineIP>127.0.0.1</MachineIP><GroupChannelID>1</GroupChannelID><InterfaceType>" + interfaceType
                + "</InterfaceType><InstrumentType>" + instrumentType + "</InstrumentType></G>").DocumentElement);
            hard.GetSampleParam().SetSampleFreq(sampleFreq);
            hard.ChangeLink(true);
            for (int id = 1; id <= count; id++)
                hard.AddChannel(new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_nChannelID = id, m_nMacChnID = id,
                    m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, m_bChanUsedFlag = true, m_bOnLineFlag = true,
                    m_nInstrumentType = instrumentType, m_nInterfaceType = interfaceType });
            return hard;
        }

        /// <summary>One microphone (ICP, Pa), its signal named "mic".</summary>
        public static OnlineChannels Microphone(float sampleFreq)
        {
            ChannelGroup hard = AnalogGroup(sampleFreq, 1);
            hard.GetAllChannel()[0].MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_ICP_INTER;
            hard.GetAllChannel()[0].SetEngiUnit("Pa");
            return new OnlineChannels(hard, "mic");
        }

        public OnlineChannels(float sampleFreq, params string[] serials) : this(AnalogGroup(sampleFreq, serials.Length), serials) { }

        /// <summary>The group's channels, each given a time signal under its serial number.</summary>
        public OnlineChannels(ChannelGroup hard, params string[] serials)
        {
            AnalysisPluginManage plugins = InImports(() => new AnalysisPluginManage());
            // the online collect asks the online groups (MainControl: m_OnlineDataCollect.m_GroupManage)
            GroupChannelManage groups = new GroupChannelManage();
            groups.GetAllChannelGroup().Add(hard);
            Manage = new AnalysisManage(true, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()))
            {
                m_SampleDataCollect = new SampleDataCollect_Online { m_GroupManage = groups }, m_EventCollect = new EventCollect(),
                m_AnalysisPluginManage = plugins, m_lstAnalysisType = plugins.AnalysisTypes,
                m_Query = new AnalysisQuery(), m_lstUnit = IniCfgQuery.m_lstUnit,
            };
            Manage.m_OnlineSignalQuery = new DHOnLineController { m_AnalysisManage = Manage };
            TimeAnalysis = Join(new StandInAnalysis("437EBEBE-DD9B-4F54-96AC-752878ED376B", "AnalysisTime"));
            MathAnalysis = Join(new StandInAnalysis("ADA510AF-AF13-4B86-A8AE-F58B40DE9012", "AnalysisMath"));

            this.hard = hard;
            TimeGroup = AddHardwareGroup<TimeGroup>();
            for (int i = 0; i < serials.Length; i++)
            {
                HardChannel channel = hard.GetAllChannel()[i];
                Signals.Add(TimeGroup.CreateTimeAlgorithm(channel.m_nMachineID, channel.m_nChannelID, channel.m_TeamID)
                    .LinkSourceSignal(hard, channel, serials[i]));
            }
        }

        static T InImports<T>(Func<T> load)
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = TestImportsDir;
            try { return load(); }
            finally { Utility.ImportsDir = old; }
        }

        /// <summary>An analysis the listed plug-in created, joined as GetAnalysisByCreate joins it (that method also
        /// names AnalysisTime, so it cannot be compiled here); prepared by Start unless its preparing needs WPF.</summary>
        public T Join<T>(T analysis, bool prepare = true) where T : Analysis
        {
            Manage.InitAnalysis(analysis);
            Manage.AddExistAnalysis(analysis);
            if (prepare)
                analyses.Add(analysis);
            return analysis;
        }

        /// <summary>The analysis of the listed plug-in with this key, loaded from the test Imports folder and joined.</summary>
        public Analysis JoinPlugin(string key, bool prepare = true)
        {
            return InImports(() => Join(Manage.m_AnalysisPluginManage.GetAnalysis(key), prepare));
        }

        /// <summary>A group of AnalysisTime over the hardware group, fed with each block.</summary>
        public T AddHardwareGroup<T>() where T : HardWareGroup
        {
            T group = TimeAnalysis.Create<T>();
            group.InitHardGroup(hard);
            hardwareGroups.Add(group);
            return group;
        }

        /// <summary>Sampling starts: each analysis is prepared as AnalysisManage.PrepareSample prepares them
        /// (which first asks Windows for the file-mapping partition size), given the instrument's IO writer as
        /// MainControl hands it.</summary>
        public void Start(IWriteIO writeIO = null)
        {
            foreach (Analysis analysis in analyses)
                analysis.PrepareSample(new Sample_Info { m_IsSampling = true, m_WriteIO = writeIO });
        }

        /// <summary>The host's signal lookup (MainControl.FindSignal): an online signal by its type and serial number.</summary>
        public IFindSignal Host { get { return new OnlineLookup { Online = Manage.m_OnlineSignalQuery }; } }

        class OnlineLookup : IFindSignal
        {
            public ILookupSignal Online;
            public Signal FindSignal(string runSerialNumber, int signalType, string signalSerialNumber)
            {
                return Online.FindSignal(signalType, signalSerialNumber);
            }
            public void FindTermSignal(string runSerialNumber, List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal = true, bool isFindInside = false)
            {
            }
        }

        /// <summary>One block of readings, the channels' values interleaved, as a message 5 block.</summary>
        public void Feed(float[] samples)
        {
            byte[] block = new byte[samples.Length * sizeof(float)];
            Buffer.BlockCopy(samples, 0, block, 0, block.Length);
            Feed(block);
        }

        /// <summary>One block of 4-byte readings, the channels' values interleaved.</summary>
        public void Feed(byte[] block)
        {
            int count = block.Length / sizeof(float) / hard.GetChannelCount();
            TimeGroup.PickOwnData(0, 0, position, count, block);
            position += count;
            foreach (HardWareGroup group in hardwareGroups)
                group.CalProcessData();
            foreach (HardWareGroup group in hardwareGroups)
                group.FireAllAlgDataChangeEvent();
        }
    }
}
