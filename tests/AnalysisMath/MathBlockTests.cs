extern alias AnalysisMath;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.AnalysisMathTests
{
    public class MathBlockTests
    {
        static readonly System.Reflection.Assembly Asm = typeof(AnalysisMath::Algorithm.FilterGroup).Assembly;
        static readonly string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        // What AnalysisMath.CreateGroup makes (the analysis itself has WPF members Mono cannot
        // load): the block's group with the analysis's query, initialised, in its folder.
        static Group NewGroup(string name, bool online = false)
        {
            Group group = (Group)Activator.CreateInstance(Asm.GetType("Algorithm." + name), true);
            group.m_AlgorithmQuery = new DHQuery();
            group.SetOnLineStatus(online);
            group.InitialGroup();
            group.SetDir(Dir);
            return group;
        }

        static Signal Channel(Func<int, double> wave, int n = 1000, float fs = 1000f)
        {
            float[] data = Enumerable.Range(0, n).Select(i => (float)wave(i)).ToArray();
            Signal source = new Signal();
            source.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            source.Reset();
            source.SetValid(0);
            source.SetSampleFreq(fs);
            source.SaveSerialDataToBuffer(0, 0, n, data, 0, null, 0, true);
            return source;
        }

        static float[] Read(Signal signal, int n)
        {
            float[] y = null, x = null;
            Assert.Equal(n, signal.ReadSerialDataFromBuffer(0, 0, n, ref y, ref x, false));
            return y;
        }

        // A block's step created as its window creates it (CreateDHAlgorithm with the block's
        // type); the saved project reopened gets the group back by the type it saved
        // (Analysis.LoadAnalysis) and each step by its AlgType (Group.LoadGroup).
        [Theory]
        [InlineData("AlarmGroup", 30)]
        [InlineData("FourierGroup", 23)]
        [InlineData("ImpersonateGroup", 15)]
        [InlineData("IntegralGroup", 1)]
        [InlineData("ReSampleGroup", 20)]
        [InlineData("ShaftPowerGroup", 19)]
        [InlineData("SpeedAndMileageGroup", 40)]
        [InlineData("StatusLineGroup", 26)]
        [InlineData("StressCompsitionGroup", 22)]
        [InlineData("ThreeDirectionGroup", 24)]
        [InlineData("YBDataGroup", 35)]
        [InlineData("AESaveSetGroup", 38)]
        [InlineData("CepstrumGroup", 11)]
        [InlineData("CycleCounterGroup", 25)]
        [InlineData("FallFilterGroup", 49)]
        [InlineData("FreqDomainIntegralGroup", 37)]
        [InlineData("OverLimitGroup", 28)]
        [InlineData("PulseGroup", 27)]
        [InlineData("RainFlowGroup", 7)]
        [InlineData("RemainStressGroup", 21)]
        [InlineData("ShearWaveSpeedGroup", 45)]
        [InlineData("SmoothFilterGroup", 39)]
        [InlineData("StatGroup", 9)]
        public void EachBlockCreatesItsStepAndGetsItBackFromTheSavedProject(string name, int type)
        {
            Group group = NewGroup(name);
            Assert.NotNull(group.CreateDHAlgorithm(type));
            XmlElement node = new XmlDocument().CreateElement("Group");
            group.SaveGroup(node);
            Assert.Equal(type.ToString(), node.GetAttribute("GroupType"));

            Group loaded = NewGroup(name);
            loaded.LoadGroup(node, Dir, false, false);
            Assert.Equal(type, loaded.Algorithms.Single().GetAlgorithmType());
        }

        // A stored run's FFT (1024-point Hanning blocks) of 2·sin 2π·50t at 1024 Hz, its real part beside its
        // amplitude; the run saved and reopened as Group.LoadGroup reopens it, each spectrum read back from the
        // .fft file as the chart reads a block it no longer holds.
        [Fact]
        public void StoredFFTSpectraAreReadBackFromTheirFileWhenTheRunIsReopened()
        {
            Signal source = Channel(i => 2 * Math.Sin(2 * Math.PI * 50 * i / 1024.0), 4096, 1024f);
            Group group = NewGroup("FFTGroup");
            ((AnalysisMath::Algorithm.FFTGroup)group).SetCalReal(true);
            DHAlgorithm alg = group.CreateDHAlgorithm(4);
            alg.LinkSignal(source);
            alg.PrepareSample(new Sample_Info { m_IsSaveData = true, m_NumberOfBytesToMap = 0x100000 });
            alg.UpdateDataSource(null, new DataChangedEventArgs(source));
            alg.StopSample();
            XmlElement node = new XmlDocument().CreateElement("Group");
            group.SaveGroup(node);
            group.CloseGroup();

            Group reopened = NewGroup("FFTGroup");
            reopened.LoadGroup(node, Dir, false, false);
            // the algorithm's outputs: the real part, then the amplitude; a sine's line is all imaginary
            float[] amp = null, real = null, x = null;
            DHAlgorithm stored = reopened.Algorithms.Single();
            Assert.Equal(401, stored.DesSignals[1].ReadBlockDataFromFile(3, 0, 401, ref amp, ref x));
            Assert.Equal(50f, x[50]);
            Assert.InRange(amp[50], 1.999f, 2.004f);
            Assert.Equal(401, stored.DesSignals[0].ReadBlockDataFromFile(3, 0, 401, ref real, ref x));
            Assert.InRange(real[50], -0.001f, 0.001f);
        }

        // A density block (its 100 bins and two more slots) read from its last slot, as ReadBlockDataFromFile hands
        // its start to CalXData: that slot's x comes back with the edge after it, as for any part of a block.
        [Fact]
        public void ADensityBlockReadFromItsLastSlotGetsItsXValue()
        {
            Signal source = Channel(i => Math.Sin(2 * Math.PI * 5 * i / 1000.0));
            DHAlgorithm alg = NewGroup("DensityGroup").CreateDHAlgorithm(6);
            alg.LinkSignal(source);
            float[] x = null;
            Signal density = alg.DesSignals.OfType<AnalysisMath::Algorithm.DensitySignal>().First();
            Assert.Equal(2, density.CalXData(101, 1, ref x));
        }

        // 1000 Hz resampled to 500 Hz: half the samples, on a sine of the same amplitude.
        [Fact]
        public void ResamplingHalvesTheRateAndKeepsTheWave()
        {
            Signal source = Channel(i => Math.Sin(2 * Math.PI * 5 * i / 1000.0));
            Group group = NewGroup("ReSampleGroup");
            ((AnalysisMath::Algorithm.ReSampleGroup)group).SetReSampleFreq(500f);
            DHAlgorithm alg = ((AnalysisMath::Algorithm.ReSampleGroup)group).CreateReSampleAlgorithm();
            alg.LinkSignal(source);
            alg.CalRange(0, 0, 1, 0);
            alg.UpdateDataSource(null, new DataChangedEventArgs(source));
            float[] y = Read(alg.DesSignals[0], 500);
            Assert.Equal(500f, alg.DesSignals[0].GetSampleFreq());
            Assert.Equal(1.0, y.Skip(100).Take(300).Max(), 1);
            Assert.Equal(-1.0, y.Skip(100).Take(300).Min(), 1);
        }

        // A live 5-point moving average of a ramp lags it by 2 samples once its window is full.
        [Fact]
        public void LiveSmoothingAveragesTheLastPoints()
        {
            Signal source = Channel(i => i, 100);
            Group group = NewGroup("SmoothFilterGroup", true);
            ((AnalysisMath::Algorithm.SmoothFilterGroup)group).SetSmoothPoint(5);
            DHAlgorithm alg = group.CreateDHAlgorithm(39);
            alg.LinkSignal(source);
            group.PrepareSample(new Sample_Info { m_IsSampling = true });
            alg.UpdateDataSource(null, new DataChangedEventArgs(source));
            float[] y = Read(alg.DesSignals[0], 100);
            Assert.Equal(48f, y[50], 3);
        }

        // An SRS step with the damping its window sets (0.02) saved with the project; its step reopened as
        // Group.LoadGroup reopens it, in a group still on the default damping.
        [Fact]
        public void SrsStepGetsItsSettingsBackFromTheSavedProject()
        {
            Group group = NewGroup("SRSGroup");
            ((AnalysisMath::Algorithm.SRSGroup)group).SetSrsParam(AnalysisMath::Algorithm.CgSrsParam.DampRatio, 0.02f);
            XmlElement node = new XmlDocument().CreateElement("Algorithm");
            ((AnalysisMath::Algorithm.SRSGroup)group).CreateSrsAlgorithm().SaveAlgorithm(node);

            var loaded = ((AnalysisMath::Algorithm.SRSGroup)NewGroup("SRSGroup")).CreateSrsAlgorithm();
            loaded.LoadDHAlgorithm(node, Dir, false, false);
            Assert.Equal(0.02f, loaded.m_AlgParam.DampRatio);
        }

        // A stored run's two-dimensional rain-flow count, set up as its RainFlowWindow sets it, of the turns of
        // AnalysisRainFlow's test: stored a line of range bins per mean bin, as the 3D chart reads it.
        [Fact]
        public void TwoDimensionalRainFlowIsStoredALinePerMeanBin()
        {
            Signal source = Channel(i => AnalysisRainFlowTests.RainFlowGroupTests.Turns(i), 1024);
            Group group = NewGroup("RainFlowGroup");
            AnalysisRainFlowTests.RainFlowGroupTests.SetTwoDimensional(group);
            DHAlgorithm alg = group.CreateDHAlgorithm(7);
            alg.LinkSignal(source);
            alg.PrepareSample(new Sample_Info { m_IsSaveData = true, m_NumberOfBytesToMap = 0x100000 });
            alg.UpdateDataSource(null, new DataChangedEventArgs(source));
            float[] y = null, x = null;
            alg.DesSignals.Single().ReadBlockDataFromFile(0, 0, 6, ref y, ref x);
            Assert.Equal(new float[] { 1, 1, 0, 3, 1, 1 }, y);
        }
    }
}
