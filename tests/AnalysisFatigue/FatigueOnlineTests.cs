using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Algorithm;
using Channel;
using ObdeVio;
using Xunit;

namespace Tests.AnalysisFatigueTests
{
    [Collection("FuntionLib.Funtion")]
    public class FatigueOnlineTests
    {
        const string FatigueKey = "D2883A1B-E15E-4C0F-9F6B-D5CA6DA855E4";

        // The counts a chart reads from one of the algorithm's output signals: its buffered block of the last packet.
        static float[] Read(DHAlgorithm alg, int signalType)
        {
            Signal signal = alg.DesSignals.Find(s => s.GetSignalType() == signalType);
            float[] y = null, x = null;
            signal.ReadBlockDataFromBuffer(3, 0, signal.GetMaxScreenSize(), ref y, ref x);
            return y;
        }

        // Two load channels counted online by the fatigue analysis from the shipped plug-in list, in the online
        // AnalysisManage as MainControl.CreateAnalysisManage sets it up. The channels' time group and algorithms are
        // made as AnalysisTime.CreateAnalogChnSignal makes them (AnalysisTime has WPF members Mono cannot load), and
        // the data are handed on as Sensor.PickShowAndProcessData hands on analog blocks.
        [Fact]
        public void TwoLoadsCountedOnlineFillTheirHistogramsAndMatrix()
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                ChannelGroup hard = new ChannelGroup { IP = "127.0.0.1", GroupID = 1 };
                hard.GetSampleParam().SetSampleFreq(500);
                hard.ChangeLink(true);
                TimeGroup timeGroup = new TimeGroup();
                timeGroup.SetOnLineStatus(true);
                timeGroup.SetDir(dir);
                timeGroup.InitialGroup();
                for (int i = 1; i <= 2; i++)
                    hard.AddChannel(new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_nChannelID = i, m_nMacChnID = i,
                        m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, m_bChanUsedFlag = true, m_bOnLineFlag = true, m_fltADtoMVCoef = 1 });
                timeGroup.InitHardGroup(hard);
                List<Signal> loads = hard.GetAllChannel().ConvertAll(c => (Signal)timeGroup
                    .CreateTimeAlgorithm(c.m_nMachineID, c.m_nChannelID, c.m_TeamID).LinkSourceSignal(hard, c, "load" + c.m_nChannelID));

                AnalysisPluginManage plugins = new AnalysisPluginManage();
                AnalysisManage manage = new AnalysisManage(true, dir)
                {
                    m_EventCollect = new EventCollect(),
                    m_AnalysisPluginManage = plugins,
                    m_lstAnalysisType = plugins.AnalysisTypes,
                };
                // the panel's group, and a ticked channel's algorithm linked to its signal (AnalysisFatigueCtrl.ckbItem_Checked;
                // the plug-in is loaded from its own file, so its own types are reached by reflection)
                Analysis fatigue = plugins.GetAnalysis(FatigueKey);
                manage.InitAnalysis(fatigue);
                manage.AddExistAnalysis(fatigue);
                Group group = fatigue.CreateGroup(0);
                List<DHAlgorithm> algs = loads.ConvertAll(s => group.CreateDHAlgorithm(0));
                for (int c = 0; c < 2; c++)
                    algs[c].GetType().GetMethod("LinkSourceSignal", new[] { typeof(List<Signal>) }).Invoke(algs[c], new object[] { new List<Signal> { loads[c] } });
                Sample_Info info = new Sample_Info { m_IsSampling = true };
                timeGroup.PrepareSample(info);
                fatigue.PrepareSample(info);   // AnalysisManage.PrepareSample's own step (its map sizing calls Windows)

                // 500 Hz (online blocks of 512), 32 samples a ramp: A repeats 0, 1500, 300, 1200; B 0, 1200, 600, 1000; four blocks of 514
                float[][] turns = { new float[] { 0, 1500, 300, 1200 }, new float[] { 0, 1200, 600, 1000 } };
                const int n = 514;
                for (int b = 0; b < 4; b++)
                {
                    byte[] block = new byte[n * 2 * sizeof(float)];
                    for (int i = 0; i < n; i++)
                        for (int c = 0; c < 2; c++)
                        {
                            int t = b * n + i, k = t / 32 % 4;
                            float[] v = turns[c];
                            float value = v[k] + (v[(k + 1) % 4] - v[k]) * (t % 32) / 32f;
                            BitConverter.GetBytes(value).CopyTo(block, (i * 2 + c) * sizeof(float));
                        }
                    timeGroup.PickOwnData(0, 0, b * n, n, block);
                    timeGroup.CalProcessData();
                    timeGroup.FireAllAlgDataChangeEvent();
                }

                // Per repeat A closes 900 about 750 and 1500 about 750, B 400 about 800 and 1200 about 600: 16 small
                // and 15 large cycles, the last large one still open; 8 bins from the smallest to the largest value
                float[][] ranges = { new float[] { 0, 0, 0, 0, 16, 0, 0, 15 }, new float[] { 0, 0, 16, 0, 0, 0, 0, 15 } };
                float[][] means = { new float[] { 0, 0, 0, 0, 0, 0, 0, 31 }, new float[] { 0, 0, 0, 0, 0, 15, 0, 16 } };
                for (int c = 0; c < 2; c++)
                {
                    Assert.Equal(ranges[c], Read(algs[c], SIGNALTYPE.FATIGUERAINFLOWDIM1RANGE));
                    Assert.Equal(means[c], Read(algs[c], SIGNALTYPE.FATIGUERAINFLOWDIM1MEAN));
                    Assert.Equal(31f, Read(algs[c], SIGNALTYPE.FATIGUERAINFLOW).Sum());
                }
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
