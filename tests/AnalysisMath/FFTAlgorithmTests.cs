extern alias AnalysisMath;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Algorithm;
using Channel;
using MainController;
using ObdeVio;
using Xunit;
using FFTGroup = AnalysisMath::Algorithm.FFTGroup;

namespace Tests.AnalysisMathTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class FFTAlgorithmTests
    {
        const string AlarmKey = "258F7A66-B376-48F6-8C98-E60931EA6FEC";

        // AnalysisTime and AnalysisMath override Analysis.GetChildConrol, whose signature names WPF
        // types Mono cannot load. This stands in for each under its key and makes its groups as
        // they do (AnalysisTime.CreateGroup<TimeGroup>, AnalysisMath.CreateNewGroup<FFTGroup>).
        class Host : Analysis
        {
            readonly string file;
            public Host(string key, string file) { m_AnalysisMethodType = key; this.file = file; }
            public override Group CreateGroup(int groupType) { return null; }
            public T Create<T>() where T : Group { T g = Activator.CreateInstance<T>(); InitGroup(g); AddGroup(g); return g; }
            public override string GetFileName() { return file; }
        }

        // The online manager set up as MainControl.CreateAnalysisManage does, an analog channel
        // at 1024 Hz made as AnalysisTime.CreateAnalogChnSignal makes it, the math analysis' FFT
        // (1024-point Hanning blocks, amplitude) linked to it as FFTWindow does, and the FFT alarm
        // from the shipped plug-in list over that spectrum with a band around each tone.
        // 2·sin 2π·50t + 0.5·sin 2π·120t comes in 512-point packets, as Sensor.PickShowAndProcessData
        // hands a channel group's packet on (through AnalysisTime, which Mono cannot load).
        [Fact]
        public void ATwoToneChannelGivesEachToneOnItsLineAndTheAlarmTripsOnlyInTheBandAboveItsLimit()
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                AnalysisPluginManage plugins = new AnalysisPluginManage();
                AnalysisManage manage = new AnalysisManage(true, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()))
                {
                    m_EventCollect = new EventCollect(),
                    m_AnalysisPluginManage = plugins,
                    m_lstAnalysisType = plugins.AnalysisTypes,
                    m_Query = new AnalysisQuery(),
                };
                DHOnLineController online = new DHOnLineController { m_AnalysisManage = manage };
                manage.m_OnlineSignalQuery = online;
                Host time = new Host("437EBEBE-DD9B-4F54-96AC-752878ED376B", "AnalysisTime");
                Host math = new Host("ADA510AF-AF13-4B86-A8AE-F58B40DE9012", "AnalysisMath");
                Analysis alarm = plugins.GetAnalysis(AlarmKey);
                foreach (Analysis analysis in new[] { time, math, alarm })
                {
                    manage.InitAnalysis(analysis);
                    manage.AddExistAnalysis(analysis);
                }

                ChannelGroup hard = new ChannelGroup { IP = "127.0.0.1", GroupID = 1 };
                hard.GetSampleParam().SetSampleFreq(1024);
                hard.ChangeLink(true);
                HardChannel channel = new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_fltADtoMVCoef = 1,
                    m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, m_bChanUsedFlag = true, m_bOnLineFlag = true };
                hard.AddChannel(channel);
                TimeGroup timeGroup = time.Create<TimeGroup>();
                timeGroup.InitHardGroup(hard);
                string serial = new SerialNumberManage().GetHardWareSerialNumber(hard.GetChannelPerCase(), 0, channel, false);
                TimeSignal source = timeGroup.CreateTimeAlgorithm(channel.m_nMachineID, channel.m_nChannelID, channel.m_TeamID).LinkSourceSignal(hard, channel, serial);
                math.Create<FFTGroup>().CreateFFTAlogrithm().LinkSignal(source);

                // as the alarm's panel offers the FFT signals and links the chosen one
                List<Signal> spectra = new List<Signal>();
                ((ILookupSignal)online).FindSignal(new List<int> { SIGNAL_TYPE.SIGNAL_TYPE_FFT }, ref spectra);
                Signal spectrum = Assert.Single(spectra);
                DHAlgorithm bands = alarm.CreateGroup(0).CreateDHAlgorithm(0);
                bands.LinkSignal(spectrum);
                bands.GetType().GetMethod("SetAlarmInfo").Invoke(bands, new object[] { "45,55,1;115,125,1;" });

                foreach (Analysis analysis in new[] { time, math })
                    analysis.PrepareSample(new Sample_Info { m_IsSampling = true });
                for (int p = 0; p < 8; p++)
                {
                    byte[] packet = new byte[512 * sizeof(float)];
                    for (int i = 0; i < 512; i++)
                    {
                        double t = (p * 512 + i) / 1024.0;
                        BitConverter.GetBytes((float)(2 * Math.Sin(2 * Math.PI * 50 * t) + 0.5 * Math.Sin(2 * Math.PI * 120 * t))).CopyTo(packet, i * sizeof(float));
                    }
                    timeGroup.PickOwnData(0, 0, p * 512, 512, packet);
                    timeGroup.CalProcessData();
                    timeGroup.FireAllAlgDataChangeEvent();
                }

                // 1 Hz lines, 401 of them shown; the amplitudes within the Hanning's (N+1)/N
                float[] amp = null, freq = null;
                Assert.Equal(4, spectrum.GetBlockCount());
                Assert.Equal(401, spectrum.GetMaxScreenSize());
                Assert.Equal(1024, spectrum.ReadBlockDataFromBuffer(spectrum.GetBufferMaxBlockIndex(), 0, 1024, ref amp, ref freq));
                Assert.Equal(new[] { 50f, 120f }, new[] { freq[50], freq[120] });
                Assert.InRange(amp[50], 1.999f, 2.004f);
                Assert.InRange(amp[120], 0.499f, 0.502f);

                // every block alarms once, in the 45-55 Hz band (its total 2 against the limit 1)
                STATDATA[] alarms;
                bands.DesSignals[0].ReadStatDataFromBuffer(0, 0, 100, out alarms);
                Assert.Equal(4, alarms.Length);
                Assert.All(alarms, a => Assert.InRange(a.statValue, 1.99f, 2.01f));
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
