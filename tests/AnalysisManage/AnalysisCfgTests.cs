extern alias AnalysisMath;
using System.Collections.Generic;
using Algorithm;
using Xunit;
using OctaveGroup = AnalysisMath::Algorithm.OctaveGroup;

namespace Tests.AnalysisManageTests
{
    [Collection("FuntionLib.Funtion")]
    public class AnalysisCfgTests
    {
        // A live analog channel, and the octave group of AnalysisMath and the strain group of AnalysisStrain read
        // from the shipped Imports/config/english/AnalysisCfg.xml: each window lists the channels of the group's
        // input types (GetInputSignalID(0)) found through the analysis manager.
        [Fact]
        public void OctaveAndStrainWindowsOfferTheTimeChannel()
        {
            OnlineChannels channels = new OnlineChannels(1000, "mic");
            Group strain = channels.JoinPlugin("5B59DE35-DFA8-4526-8500-CEAC09CCAD0A").CreateGroup(0);
            // AnalysisMath's groups get the query its Init makes from the same node, SetCfgNode(node, GetFileName())
            Group octave = channels.MathAnalysis.Create<OctaveGroup>();
            channels.Start();

            foreach (Group group in new[] { octave, strain })
            {
                List<Signal> offered = new List<Signal>();
                channels.Manage.FindSignal(group.GetInputSignalID(0), ref offered, true, false);
                Assert.Equal(new List<Signal> { channels.Signals[0] }, offered);
            }
            // the octave group does not take its own result, nor the strain group a spectrum
            Assert.DoesNotContain(SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE, octave.GetInputSignalID(0));
            Assert.DoesNotContain(SIGNAL_TYPE.SIGNAL_TYPE_FFT, strain.GetInputSignalID(0));
        }
    }
}
