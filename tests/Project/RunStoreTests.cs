using System;
using System.IO;
using System.Windows.Forms;
using Algorithm;
using Channel;
using MainController;
using ObdeVio;
using Project;
using Xunit;

namespace Tests.ProjectTests
{
    [Collection("FuntionLib.Funtion")]
    public class RunStoreTests
    {
        const string TimeType = "437EBEBE-DD9B-4F54-96AC-752878ED376B";

        // AnalysisTime cannot be loaded under Mono (its base's WPF member breaks its type), nor can
        // DHProject, Sensor and HardWareUser, which hold it. This stands in for it with its file name
        // and its time group creation (AnalysisTime.CreateGroup<TimeGroup>).
        class TimeAnalysis : Analysis
        {
            public TimeAnalysis() { m_AnalysisMethodType = TimeType; }
            public override string GetFileName() { return "AnalysisTime"; }
            public override Group CreateGroup(int groupType)
            {
                TimeGroup group = new TimeGroup();
                InitGroup(group);
                AddGroup(group);
                return group;
            }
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

        // Two channels at 1000 Hz (a ramp of 0.5 mV a sample, a 3 mV 50 Hz sine) stored over a run in
        // four blocks of 500, read back from the run opened afresh.
        [Fact]
        public void TwoChannelsStoredOverARunReadBackFromTheReopenedRun()
        {
            string old = Utility.ImportsDir;
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "R1"));
            // a plug-in list without analysis plug-ins: AnalysisManage.CreateAnalysis, which names
            // AnalysisTime, cannot run under Mono
            File.WriteAllText(Path.Combine(dir, "plugin.xml"), "<JALNETEC><AnalysisManage/><MathManage/></JALNETEC>");
            Utility.ImportsDir = dir + Path.DirectorySeparatorChar;
            // a message box shown for a failure is closed at once, so that the test fails, not waits
            EventHandler answer = (s, e) => { if (Application.OpenForms.Count > 0) Application.OpenForms[0].Close(); };
            Application.Idle += answer;
            try
            {
                string runPath = dir + "\\R1\\R1.dhprj";
                const int n = 500;
                float[][] values = { new float[4 * n], new float[4 * n] };
                for (int k = 0; k < 4 * n; k++)
                {
                    values[0][k] = 0.5f * k;
                    values[1][k] = (float)(3 * Math.Sin(2 * Math.PI * 50 * k / 1000.0));
                }

                // MainControl.Init: the channels and the time analysis's group, as CreateAnalogChnSignal makes it
                GroupChannelManage channels = new GroupChannelManage();
                ChannelGroup hard = new ChannelGroup { IP = "127.0.0.1", GroupID = 1 };
                hard.GetSampleParam().SetSampleFreq(1000);
                hard.ChangeLink(true);
                for (int i = 0; i < 2; i++)
                    hard.AddChannel(new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_nChannelID = i, m_nMacChnID = i,
                        m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, m_bChanUsedFlag = true, m_bOnLineFlag = true, m_fltADtoMVCoef = 1 });
                channels.GetAllChannelGroup().Add(hard);
                AnalysisManage online = CreateAnalysisManage(true, dir + "\\OnLine\\", new SampleDataCollect_Online { m_GroupManage = channels }, new EventCollect());
                TimeGroup group = (TimeGroup)online.FindAnalysis(TimeType).CreateGroup(0);
                group.InitHardGroup(hard);
                foreach (HardChannel channel in hard.GetAllChannel())
                    group.CreateTimeAlgorithm(channel.m_nMachineID, channel.m_nChannelID, channel.m_TeamID).LinkSourceSignal(hard, channel, "s" + channel.m_nChannelID);

                // DHProject.NewRun
                Run run = new Run();
                Assert.True(run.SetRunPath(runPath));
                run.m_OnlineGroupManange = channels;
                Assert.True(run.CopyInstrParamAndAnalysisParam(online, channels, new PassParam()));

                // MainControl.StartSample (AnalysisManage.PrepareSample asks kernel32 for the mapping
                // size, then prepares each analysis)
                online.FindAnalysis(TimeType).PrepareSample(new Sample_Info { m_IsSampling = true, m_Dir = run.RunDir });
                run.PrePareSample(null, null, false, false, 0);

                // blocks of interleaved frames, stored as AnalysisTime.SaveAnalogRebackData stores them
                for (int b = 0; b < 4; b++)
                {
                    byte[] block = new byte[2 * n * sizeof(float)];
                    for (int i = 0; i < 2 * n; i++)
                        BitConverter.GetBytes(values[i % 2][b * n + i / 2]).CopyTo(block, i * sizeof(float));
                    group.SaveAnalogData(0, 0, b * n, n, block, 0);
                }

                // MainControl.StopSample, then the program closes
                online.StopSample();
                run.StopSample();
                Assert.True(run.SaveRun(false));
                run.CloseRun();

                // opened in a fresh project as DHProject.AddRun does, then again while the first holds
                // its files, as DHProject.IprojectNewRun opens the stored run named as the newest one
                Run[] opened = { new Run(), new Run() };
                foreach (Run r in opened)
                {
                    r.SetRunPath(runPath);
                    r.SetAnalysisManage(CreateAnalysisManage(false, r.RunDir, r.m_SampleDataCollect, r.m_EventCollect));
                    Assert.True(r.OpenRun(runPath));
                }
                foreach (Run r in opened)
                {
                    TimeGroup read = (TimeGroup)r.GetAnalysisManage().FindAnalysis(TimeType).Groups[0];
                    // Run.Init → CheckTotalDataCount: the count of the time group's file (AnalysisTime.CheckTotalDataCount)
                    float freq;
                    long count;
                    Assert.True(read.GetMaxDataCountBaseFile(out freq, out count));
                    r.m_SampleDataCollect.SetTotalDataCount(freq, count);
                    for (int c = 0; c < 2; c++)
                    {
                        float[] y = null, x = null;
                        Assert.Equal(4 * n, ((TimeAlgorithm)read.Algorithms[c]).GetDesTimeSignal().ReadSerialDataFromFile(0, 0, 4 * n, ref y, ref x, true));
                        Assert.Equal(values[c], y);
                        Assert.Equal(0.5f, x[n]);
                    }
                }
            }
            finally
            {
                Application.Idle -= answer;
                Utility.ImportsDir = old;
            }
        }
    }
}
