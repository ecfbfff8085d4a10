extern alias AnalysisExample;
using System;
using System.IO;
using Algorithm;
using Xunit;
using AnalysisPlugin = AnalysisExample::Algorithm._AnalysisPlugin;
using DemoMathDefine = AnalysisExample::Algorithm.DemoMathDefine;
using FFTDemoAlgorithm = AnalysisExample::Algorithm.FFTDemoAlgorithm;
using FFTDemoGroup = AnalysisExample::Algorithm.FFTDemoGroup;
using StatAlgorithm = AnalysisExample::Algorithm.StatAlgorithm;
using StatDemoGroup = AnalysisExample::Algorithm.StatDemoGroup;

namespace Tests.AnalysisExampleTests
{
    public class DemoAlgorithmTests
    {
        // A continuously sampled time signal at 1024 Hz.
        static Signal TimeSignal(float[] data)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.ChangeSignalName("A");
            signal.SetValid(0);
            signal.SetSampleFreq(1024f);
            signal.SetSampleMode(2);
            signal.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, null, 0, true);
            return signal;
        }

        // The analysis the plug-in hands the manager, and the group its "New" menu creates.
        static Group NewGroup(int groupType)
        {
            Analysis analysis = new AnalysisPlugin().GetAnalysis(null);
            analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            return analysis.CreateGroup(groupType);
        }

        [Fact]
        public void TheFFTOfASineOfAmplitudeTwoPeaksAtItsFrequencyWithAmplitudeTwo()
        {
            float[] data = new float[1024];
            for (int i = 0; i < data.Length; i++)
                data[i] = (float)(2 * Math.Sin(2 * Math.PI * 100 * i / 1024.0));
            FFTDemoGroup group = (FFTDemoGroup)NewGroup(DemoMathDefine.FFT_GROUP);
            FFTDemoAlgorithm alg = group.CreateFFTAlogrithm();
            alg.LinkSourceSignal(TimeSignal(data));
            alg.UpdateDataSource(null, null);

            Signal spectrum = alg.DesSignals[0];
            Assert.Equal("A_Amp", spectrum.GetName());
            Assert.Equal(DemoMathDefine.FFT_SIGNAL_TYPE, spectrum.GetSignalType());
            float[] y = null, x = null;
            Assert.Equal(512, spectrum.ReadBlockDataFromBuffer(0, 0, 512, ref y, ref x));
            int peak = 0;
            for (int i = 1; i < 512; i++)
                if (y[i] > y[peak]) peak = i;
            Assert.Equal(100, peak);
            Assert.Equal(2f, y[peak], 2);
        }

        [Fact]
        public void TheStatisticGivesTheBlocksMaximumAndMinimum()
        {
            float[] data = new float[1024];
            data[10] = 5;
            data[20] = -3;
            StatDemoGroup group = (StatDemoGroup)NewGroup(DemoMathDefine.STAT_GROUP);
            // the group type is saved with the group and read back by DHAnalysis.CreateGroup
            Assert.Equal(DemoMathDefine.STAT_GROUP, group.GroupType);
            group.SetAnalysisBlockSize(1024);
            StatAlgorithm alg = group.CreateStatAlgorithm();
            alg.LinkSourceSignal(TimeSignal(data));
            alg.UpdateDataSource(null, null);

            STATDATA[] max, min;
            alg.DesSignals[0].ReadStatDataFromBuffer(0, 0, 1, out max);
            alg.DesSignals[1].ReadStatDataFromBuffer(0, 0, 1, out min);
            Assert.Equal("A_Max", alg.DesSignals[0].GetName());
            Assert.Equal(5f, max[0].statValue);
            Assert.Equal(-3f, min[0].statValue);
        }
    }
}
