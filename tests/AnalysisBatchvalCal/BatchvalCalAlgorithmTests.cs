extern alias AnalysisBatchvalCal;
using System.IO;
using Algorithm;
using Xunit;
using AnalysisBatchvalCal_ = AnalysisBatchvalCal::Algorithm.AnalysisBatchvalCal;
using BatchvalCalAlgorithm = AnalysisBatchvalCal::Algorithm.BatchvalCalAlgorithm;
using BatchvalCalGroup = AnalysisBatchvalCal::Algorithm.BatchvalCalGroup;

namespace Tests.AnalysisBatchvalCalTests
{
    public class BatchvalCalAlgorithmTests
    {
        const int Freq = 100;

        static Signal TimeSignal(string name, int groupChannelId)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.ChangeSignalName(name);
            signal.SetSampleFreq(Freq);
            signal.SetMacAndChnID(groupChannelId, 1, 0, 0, 0);
            signal.SetValid(0);     // a channel that is sampling
            return signal;
        }

        static void Append(Signal signal, int from, float[] all, int count)
        {
            float[] part = new float[count];
            System.Array.Copy(all, from, part, 0, count);
            signal.SaveSerialDataToBuffer(0, from, count, part, 0, null, 0, true);
        }

        // What AnalysisBatchvalCal.CreateGroup(0) makes, with its query, and the group's algorithm
        // linked to one channel and the reference channel (the last signal).
        static BatchvalCalAlgorithm Link(double deltaTime, Signal channel, Signal reference)
        {
            AnalysisBatchvalCal_ analysis = new AnalysisBatchvalCal_();
            analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            BatchvalCalGroup group = (BatchvalCalGroup)analysis.CreateGroup(0);
            group.m_AlgorithmQuery = new DHQuery();
            group.InitialGroup();
            group.SetDeltaTime(deltaTime);
            BatchvalCalAlgorithm alg = (BatchvalCalAlgorithm)group.CreateDHAlgorithm(0);
            alg.SetDeltaTime(deltaTime);
            alg.LinkSignal(channel, reference);
            return alg;
        }

        [Fact]
        public void EachPointIsTheChannelToReferenceRatioOverThatRatioOneTimeDifferenceEarlier()
        {
            float[] ch = new float[100], rf = new float[100];
            for (int i = 0; i < ch.Length; i++)
            {
                ch[i] = i + 1;
                rf[i] = 1 + i % 5;
            }
            Signal channel = TimeSignal("CH1", 3), reference = TimeSignal("REF", 4);
            BatchvalCalAlgorithm alg = Link(0.5, channel, reference);   // 0.5 s at 100 Hz: 50 points
            Assert.Single(alg.DesSignals);

            // the first half second has no earlier point to compare with
            Append(channel, 0, ch, 50);
            Append(reference, 0, rf, 50);
            alg.UpdateDataSource(null, new DataChangedEventArgs(channel));
            Append(channel, 50, ch, 50);
            Append(reference, 50, rf, 50);
            alg.UpdateDataSource(null, new DataChangedEventArgs(channel));

            float[] y = null, x = null;
            Assert.Equal(100, alg.DesSignals[0].ReadSerialDataFromBuffer(0, 0, 100, ref y, ref x, false));
            for (int i = 0; i < 50; i++)
                Assert.Equal(-1f, y[i]);
            for (int i = 50; i < 100; i++)
                Assert.Equal((ch[i] / rf[i]) / (ch[i - 50] / rf[i - 50]), y[i], 4);
        }

        [Fact]
        public void AnotherTimeDifferenceOnTheSameChannelsIsNotTheSameSetting()
        {
            Signal channel = TimeSignal("CH1", 3), reference = TimeSignal("REF", 4);
            BatchvalCalAlgorithm alg = Link(0.5, channel, reference);

            Assert.True(alg.IsSameParam(Link(0.5, channel, reference)));
            // the results depend on the time difference, so they must be calculated again
            Assert.False(alg.IsSameParam(Link(1.0, channel, reference)));
        }
    }
}
