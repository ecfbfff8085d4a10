using System.Collections.Generic;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    [Collection("FuntionLib.Funtion")]
    public class TrigProcessorTests
    {
        // A trigger channel and a source channel at 1000 Hz, fed as Sensor feeds them in 1000-sample packets, each
        // capture driven on the trigger's data change as the normal-mode model drives it. The trigger (a 10 at
        // sample 32790) lies away from the start of the signals' 32768-sample rings, and 30 pre-trigger samples
        // reach back across their wrap; the source holds its sample numbers, so a 100-sample block with d
        // pre-trigger samples holds 32790 - d to 32889 - d.
        [Fact]
        public void ABlockHoldsTheSamplesFromItsPreTriggerStart()
        {
            OnlineChannels channels = new OnlineChannels(1000f, "trig", "src");
            Signal trig = channels.Signals[0], source = channels.Signals[1];
            int[] delays = { 0, 30 };
            List<float[]> blocks = new List<float[]>();
            foreach (int delay in delays)
            {
                TrigProcessor processor = new TrigProcessor();
                processor.SetParam(trig, new List<Signal> { source }, 100, delay, 5f);
                processor.Reset();
                processor.EventTrig += (s, e) => blocks.Add(e.m_TrigData[0]);
                trig.EventDataChanged += (s, e) => processor.DelData(true);
            }

            channels.Start();
            for (int packet = 0; packet < 34; packet++)
            {
                float[] block = new float[2000];
                for (int i = 0; i < 1000; i++)
                    block[2 * i + 1] = packet * 1000 + i;
                if (packet == 32)
                    block[2 * 790] = 10;
                channels.Feed(block);
            }

            Assert.Equal(2, blocks.Count);
            for (int k = 0; k < 2; k++)
            {
                float[] expected = new float[100];
                for (int i = 0; i < 100; i++)
                    expected[i] = 32790 - delays[k] + i;
                Assert.Equal(expected, blocks[k]);
            }
        }
    }
}
