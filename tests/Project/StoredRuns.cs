using System;
using System.IO;
using Algorithm;
using Channel;
using MainController;
using ObdeVio;
using Project;
using Xunit;

namespace Tests.ProjectTests
{
    /// <summary>
    /// Runs stored and opened again as the program stores and opens them, in a folder of their own under a
    /// plug-in list without analysis plug-ins (AnalysisManage.CreateAnalysis, which names AnalysisTime, cannot
    /// run under Mono) set as Utility.ImportsDir until disposed: tests using this run in [Collection("FuntionLib.Funtion")].
    /// </summary>
    internal class StoredRuns : IDisposable
    {
        public const string TimeType = "437EBEBE-DD9B-4F54-96AC-752878ED376B";
        public readonly string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string old = Utility.ImportsDir;

        // AnalysisTime cannot be loaded under Mono (its base's WPF member breaks its type), nor can
        // DHProject, Sensor and HardWareUser, which hold it. This stands in for it with its file name
        // and its time and video group creation (AnalysisTime.CreateGroup<TimeGroup>, <VideoGroup> for type 7).
        class TimeAnalysis : Analysis
        {
            public TimeAnalysis() { m_AnalysisMethodType = TimeType; }
            public override string GetFileName() { return "AnalysisTime"; }
            public override Group CreateGroup(int groupType)
            {
                Group group = groupType == 7 ? (Group)new VideoGroup() : new TimeGroup();
                InitGroup(group);
                AddGroup(group);
                return group;
            }
        }

        public StoredRuns()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "R1"));
            File.WriteAllText(Path.Combine(Dir, "plugin.xml"), "<JALNETEC><AnalysisManage/><MathManage/></JALNETEC>");
            Utility.ImportsDir = Dir + Path.DirectorySeparatorChar;
        }

        public void Dispose()
        {
            Utility.ImportsDir = old;
        }

        // The manager as MainControl.CreateAnalysisManage sets it up, with the time analysis added as
        // GetAnalysisByCreate adds the one it creates.
        static AnalysisManage CreateAnalysisManage(bool online, string dir, CDataCollect collect, EventCollect events)
        {
            AnalysisPluginManage plugins = new AnalysisPluginManage();
            AnalysisManage manage = new AnalysisManage(online, dir)
            {
                m_SampleDataCollect = collect, m_EventCollect = events,
                m_AnalysisPluginManage = plugins, m_lstAnalysisType = plugins.AnalysisTypes
            };
            TimeAnalysis time = new TimeAnalysis();
            manage.InitAnalysis(time);
            manage.AddExistAnalysis(time);
            return manage;
        }

        /// <summary>
        /// The run R1 of the group's channels, its blocks of interleaved frames (perChn a channel each) stored over
        /// it as the program records one; returns the run's path.
        /// </summary>
        public string Store(ChannelGroup hard, int perChn, params byte[][] blocks)
        {
            TimeGroup group = null;
            // MainControl.Init: the time analysis's group, as CreateAnalogChnSignal makes it
            return Record(hard, time =>
            {
                group = (TimeGroup)time.CreateGroup(0);
                group.InitHardGroup(hard);
                foreach (HardChannel channel in hard.GetAllChannel())
                    group.CreateTimeAlgorithm(channel.m_nMachineID, channel.m_nChannelID, channel.m_TeamID).LinkSourceSignal(hard, channel, "s" + channel.m_nChannelID);
            }, () =>
            {
                // the blocks stored as AnalysisTime.SaveAnalogRebackData stores them
                for (int b = 0; b < blocks.Length; b++)
                    group.SaveAnalogData(0, 0, b * perChn, perChn, blocks[b], 0);
            }).RunPath;
        }

        /// <summary>
        /// The run R1 of the group's channels recorded as the program records one: the online time analysis given
        /// its groups by <paramref name="groups"/>, the run made from it and linked to it, <paramref name="feed"/>
        /// handing the online groups their data, then sampling stopped and the run saved and closed.
        /// </summary>
        public Run Record(ChannelGroup hard, Action<Analysis> groups, Action feed)
        {
            string runPath = Dir + "\\R1\\R1.dhprj";
            // MainControl.Init: the channels and the time analysis's groups
            GroupChannelManage channels = new GroupChannelManage();
            channels.GetAllChannelGroup().Add(hard);
            AnalysisManage online = CreateAnalysisManage(true, Dir + "\\OnLine\\", new SampleDataCollect_Online { m_GroupManage = channels }, new EventCollect());
            groups(online.FindAnalysis(TimeType));

            // DHProject.NewRun
            Run run = new Run();
            Assert.True(run.SetRunPath(runPath));
            run.m_OnlineGroupManange = channels;
            Assert.True(run.CopyInstrParamAndAnalysisParam(online, channels, new PassParam()));

            // MainControl.StartSample (AnalysisManage.PrepareSample asks kernel32 for the mapping
            // size, then prepares each analysis)
            online.FindAnalysis(TimeType).PrepareSample(new Sample_Info { m_IsSampling = true, m_Dir = run.RunDir });
            run.PrePareSample(null, null, false, false, 0);
            feed();

            // MainControl.StopSample, then the program closes
            online.StopSample();
            run.StopSample();
            Assert.True(run.SaveRun(false));
            run.CloseRun();
            return run;
        }

        /// <summary>The stored run opened in a fresh project as DHProject.AddRun does.</summary>
        public Run Open(string runPath)
        {
            Run r = new Run();
            r.SetRunPath(runPath);
            r.SetAnalysisManage(CreateAnalysisManage(false, r.RunDir, r.m_SampleDataCollect, r.m_EventCollect));
            Assert.True(r.OpenRun(runPath));
            return r;
        }

        /// <summary>The opened run's time group; its data count set from the group's file (Run.Init → CheckTotalDataCount,
        /// AnalysisTime.CheckTotalDataCount).</summary>
        public static TimeGroup TimeGroupOf(Run r)
        {
            TimeGroup read = (TimeGroup)r.GetAnalysisManage().FindAnalysis(TimeType).Groups[0];
            float freq;
            long count;
            Assert.True(read.GetMaxDataCountBaseFile(out freq, out count));
            r.m_SampleDataCollect.SetTotalDataCount(freq, count);
            return read;
        }
    }
}
