extern alias AnalysisMath;
extern alias AnalysisFatigue;
extern alias ThreeDChat;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using DHAnalysis = AnalysisFatigue::Algorithm.DHAnalysis;
using FatigueAlgorithm = AnalysisFatigue::Algorithm.FatigueAlgorithm;
using FatigueGroup = AnalysisFatigue::Algorithm.FatigueGroup;
using MathDefine = AnalysisFatigue::Algorithm.MathDefine;
using FFTGroup = AnalysisMath::Algorithm.FFTGroup;

namespace Tests.ThreeDChatTests
{
    /// <summary>
    /// The 3D chart's rows are WPF points (ThreeDChat) that Mono cannot load, so its reads are taken here as
    /// ThreeDChatView makes them: RefreshChat live, SetAnalysisValue on a run. Utility.ImportsDir is shared state.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class WaterfallTests
    {
        static float[] Reduce(float[] y, float[] x)
        {
            MethodInfo m = typeof(ThreeDChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.ThreeDChatView")
                .GetMethod("ProcessComplexData", BindingFlags.NonPublic | BindingFlags.Static);
            return (float[])m.Invoke(null, new object[] { y.Length == 2 * x.Length, y });
        }

        // A live FFT (1024-point blocks at 1024 Hz) of a channel whose tone moves from 50 to 100 to 150 Hz,
        // block by block; after each block the refresh reads the newest block, which becomes a new row.
        [Fact]
        public void LiveWaterfallAddsEachNewBlockAsItsRow()
        {
            OnlineChannels channels = new OnlineChannels(1024, "channel");
            channels.MathAnalysis.Create<FFTGroup>().CreateFFTAlogrithm().LinkSignal(channels.Signals[0]);
            List<Signal> spectra = new List<Signal>();
            channels.Manage.m_OnlineSignalQuery.FindSignal(new List<int> { SIGNAL_TYPE.SIGNAL_TYPE_FFT }, ref spectra);
            Signal spectrum = Assert.Single(spectra);
            channels.Start();

            for (int b = 0; b < 3; b++)
            {
                float[] packet = new float[1024];
                for (int i = 0; i < packet.Length; i++)
                    packet[i] = (float)Math.Sin(2 * Math.PI * 50 * (b + 1) * i / 1024.0);
                channels.Feed(packet);

                int blockIndex = spectrum.GetBufferMaxBlockIndex();
                float[] y = null, x = null;
                Assert.NotEqual(0, spectrum.ReadBlockDataFromBuffer(blockIndex, 0, spectrum.GetMaxScreenSize(), ref y, ref x));
                float[] row = Reduce(y, x);
                Assert.Equal(b, blockIndex);
                Assert.Equal(50 * (b + 1), x[Array.IndexOf(row, Max(row))]);
            }
        }

        static float Max(float[] v)
        {
            float m = v[0];
            foreach (float f in v) m = Math.Max(m, f);
            return m;
        }

        // A run's fatigue rain-flow matrix of 2 x 2 bins, [1 2; 3 4], stored as the analysis stores each block
        // (SaveRainFlowData): the chart takes it as a matrix, with three edges a side and its four cells.
        [Fact]
        public void RunsTwoByTwoRainFlowMatrixIsReadAsItsFourCells()
        {
            DHAnalysis analysis = new DHAnalysis();
            analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            FatigueGroup group = (FatigueGroup)analysis.CreateGroup(0);
            group.m_AlgorithmQuery = new DHQuery();
            group.InitialGroup();
            group.m_FatigueAlgParam.m_RangeNum = 2;
            FatigueAlgorithm alg = (FatigueAlgorithm)group.CreateDHAlgorithm(MathDefine.FATIGUE_ALGORITHM);
            Signal source = new Signal();
            source.SetSampleFreq(100);
            alg.LinkSourceSignal(new List<Signal> { source });
            typeof(FatigueAlgorithm).GetMethod("SaveRainFlowData", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(alg, new object[] { 0, new float[] { 1, 2, 3, 4 }, null, null });

            Signal s = alg.DesSignals.Find(d => d.GetSignalType() == SIGNAL_TYPE.SIGNAL_RAINFLOW);
            Assert.Equal(AnalysisType.RainFlow, s.GetAnalysisType());
            Assert.True(s.IsBlcokSerial());
            object coords;
            s.GetParamValue("RainFlowCoordData", null, out coords);
            float[][] pp = (float[][])coords;
            Assert.Equal(new[] { 3, 3 }, new[] { pp[0].Length, pp[1].Length });
            float[] vs = null, xs = null;
            s.ReadBlockDataFromFile(s.GetBlockDataIndex(s.GetBufferIntantIndex(), 0d), 0, (pp[0].Length - 1) * (pp[1].Length - 1), ref vs, ref xs);
            Assert.Equal(new float[] { 1, 2, 3, 4 }, vs);
        }
    }
}
