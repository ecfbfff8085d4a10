using System;
using System.Collections.Generic;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.AnalysisExampleTests
{
    [Collection("FuntionLib.Funtion")]
    public class SetupWindowTests
    {
        // Three channels at 1024 Hz and the example analysis of the shipped list (its types reached by name: the plug-in
        // loads as its own copy). The "Add Group" menu's statistic group (CreateGroup(1)) opens StatView, whose list
        // (SignalView.InitSignals) keeps the signals the window's SignalDelegate finds valid: the three time signals.
        // The block StatView.AddSignal makes on the first, 512-sample blocks of 2·sin(2π·4t) + 0.5: max 2.5, min -1.5.
        [Fact]
        public void TheStatisticWindowListsTheTimeChannelsAndItsBlockGivesMaxAndMin()
        {
            OnlineChannels channels = new OnlineChannels(1024, "a", "b", "c");
            Analysis example = channels.JoinPlugin("A5DD77EE-F0C3-4406-84FE-AEF80A2F68F5");
            dynamic group = example.CreateGroup(1);
            List<Signal> found = new List<Signal>();
            channels.Manage.m_OnlineSignalQuery.FindSignal((List<int>)group.GetInputSignalID(0), ref found, true, false);
            ZalneBex.AlgoUtil.ReomveSignalOfStatType(found);
            dynamic signalDelegate = Activator.CreateInstance(example.GetType().Assembly.GetType("Algorithm.SignalDelegate"));
            Func<Signal, bool> isValid = signalDelegate.IsSignalValid;
            List<Signal> listed = found.FindAll(s => isValid != null && isValid(s));
            Assert.Equal(channels.Signals.ConvertAll(s => (Signal)s), listed);

            group.SetAnalysisBlockSize(512);
            DHAlgorithm alg = group.CreateStatAlgorithm();
            ((dynamic)alg).LinkSourceSignal(listed[0]);
            channels.Start();
            for (int block = 0; block < 8; block++)
            {
                float[] samples = new float[3 * 512];
                for (int i = 0; i < 512; i++)
                    samples[3 * i] = (float)(2 * Math.Sin(2 * Math.PI * 4 * (block * 512 + i) / 1024.0) + 0.5);
                channels.Feed(samples);
            }
            STATDATA[] max, min;
            alg.DesSignals[0].ReadStatDataFromBuffer(0, 0, 100, out max);
            alg.DesSignals[1].ReadStatDataFromBuffer(0, 0, 100, out min);
            Assert.Equal(8, max.Length);
            Assert.All(max, m => Assert.Equal(2.5f, m.statValue, 4));
            Assert.All(min, m => Assert.Equal(-1.5f, m.statValue, 4));
        }
    }
}
