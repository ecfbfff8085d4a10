using System;
using Algorithm;
using Channel;
using MainController;
using Tests.AnalysisTimeTests;
using ZalneBex;
using Xunit;

namespace Tests.ZalneBexTests
{
    public class TrigTimeSignalTests
    {
        // A response channel of a stored run in the transfer-function group, with its trigger algorithm
        // and trigger-time signal as SpectrumGroup.AddRespondSourceSignal makes them; a trigger block
        // stored as the trigger handler stores it, then the run replayed as TrigTimeAlgorithm replays
        // stored blocks, and the block read as the FRF reads it.
        [Fact]
        public void AStoredTriggerBlockIsReplayedFromTheRunsFile()
        {
            StoredRun run = new StoredRun(1024, (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, null);
            TimeGroup timeGroup;
            TimeSignal source = run.AddTimeSignal(out timeGroup);
            SpectrumGroup group = run.Add(new SpectrumGroup());
            group.m_Query = new AnalysisQuery();
            group.CheckNeedAlgorithm();
            TrigTimeAlgorithm trig = group.GetTrigTimeAlgorithm();
            trig.SetStoreType(1);
            TrigTimeSignal signal = group.AddRespondSourceSignal(source);
            group.PrepareSample(new Sample_Info { m_IsSampling = true });
            float[] block = new float[1024];
            for (int i = 0; i < block.Length; i++)
            {
                block[i] = (float)Math.Sin(i * 0.1);
            }
            trig.SaveData(0, 0, block, block.Length);
            group.StopSample();

            group.PrepareSample(new Sample_Info { m_IsSampling = true });
            trig.UpdateDataSource(source, new DataChangedEventArgs(source));
            float[] y = null, x = null;
            Assert.Equal(1024, signal.ReadBlockDataFromBuffer(0, 0, 1024, ref y, ref x));
            Assert.Equal(block, y);
            Assert.Equal(0.5f, x[512], 5);
            group.CloseAllFile();
            timeGroup.CloseAllFile();
        }
    }
}
