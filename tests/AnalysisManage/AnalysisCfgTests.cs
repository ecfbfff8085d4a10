extern alias AnalysisMath;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using Channel;
using ObdeVio;
using Xunit;
using OctaveGroup = AnalysisMath::Algorithm.OctaveGroup;

namespace Tests.AnalysisManageTests
{
    [Collection("FuntionLib.Funtion")]
    public class AnalysisCfgTests
    {
        // A live analog channel as AnalysisTime.CreateAnalogChnSignal makes it (AnalysisTime has WPF
        // members Mono cannot load; its time group sits in AnalysisMTS), and the octave group of
        // AnalysisMath and the strain group of AnalysisStrain read from the shipped
        // Imports/config/english/AnalysisCfg.xml: each window lists the channels of the group's
        // input types (GetInputSignalID(0)) found through the analysis manager.
        [Fact]
        public void OctaveAndStrainWindowsOfferTheTimeChannel()
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                ChannelGroup hard = new ChannelGroup { IP = "127.0.0.1", GroupID = 1 };
                hard.ChangeLink(true);
                HardChannel channel = new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_nChannelID = 1,
                    m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, m_bChanUsedFlag = true, m_bOnLineFlag = true };
                hard.AddChannel(channel);
                TimeGroup timeGroup = new TimeGroup();
                timeGroup.SetOnLineStatus(true);
                timeGroup.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
                timeGroup.InitialGroup();
                timeGroup.InitHardGroup(hard);
                TimeSignal time = timeGroup.CreateTimeAlgorithm(channel.m_nMachineID, channel.m_nChannelID, channel.m_TeamID)
                    .LinkSourceSignal(hard, channel, "mic");
                timeGroup.PrepareSample(new Sample_Info { m_IsSampling = true });
                AnalysisMTS timeAnalysis = new AnalysisMTS();
                timeAnalysis.AddGroup(timeGroup);

                AnalysisPluginManage plugins = new AnalysisPluginManage();
                AnalysisManage manage = new AnalysisManage(true, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()))
                {
                    m_AnalysisPluginManage = plugins
                };
                manage.AddExistAnalysis(timeAnalysis);
                Analysis strainAnalysis = plugins.GetAnalysis("5B59DE35-DFA8-4526-8500-CEAC09CCAD0A");
                manage.InitAnalysis(strainAnalysis);
                manage.AddExistAnalysis(strainAnalysis);
                Group strain = strainAnalysis.CreateGroup(0);
                // AnalysisMath cannot load here (WPF in its members): its groups get the query its
                // Init makes from the same node, SetCfgNode(node, GetFileName())
                Group octave = new OctaveGroup { m_AlgorithmQuery = new DHQuery() };
                octave.m_AlgorithmQuery.SetCfgNode(plugins.m_CfgNode, "AnalysisMath");

                foreach (Group group in new[] { octave, strain })
                {
                    List<Signal> offered = new List<Signal>();
                    manage.FindSignal(group.GetInputSignalID(0), ref offered, true, false);
                    Assert.Equal(new List<Signal> { time }, offered);
                }
                // the octave group does not take its own result, nor the strain group a spectrum
                Assert.DoesNotContain(SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE, octave.GetInputSignalID(0));
                Assert.DoesNotContain(SIGNAL_TYPE.SIGNAL_TYPE_FFT, strain.GetInputSignalID(0));
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
