extern alias AnalysisSpectrum;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Algorithm;
using ObdeVio;
using Xunit;
using ZalneBex;
using SpectrumPlugin = AnalysisSpectrum::Algorithm._AnalysisPlugin;
using SpectrumAnalysis = ZalneBex.AnalysisSpectrum;

namespace Tests.AnalysisSpectrumTests
{
    // The spectrum analysis plug-in (Imports/AnalysisSpectrum.dll): its analysis' group cuts the
    // reference (force) and response channels into blocks, and the frequency-response step of each
    // pair computes the force channel's auto power spectrum (with the transfer function and coherence).
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class AnalysisSpectrumPluginTests
    {
        const string SpectrumKey = "85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F";
        const float SampleFreq = 1024f;
        const int BlockSize = 1024;

        static float[] Tone(float amplitude, float freq, int count = BlockSize)
        {
            float[] y = new float[count];
            for (int i = 0; i < y.Length; i++)
                y[i] = amplitude * (float)Math.Sin(2 * Math.PI * freq * i / SampleFreq);
            return y;
        }

        static TimeSignal Channel(string serial, float sampleFreq = SampleFreq)
        {
            TimeSignal s = new TimeSignal();
            s.SetSerialNumber(serial);
            s.SetSampleFreq(sampleFreq);
            return s;
        }

        static SpectrumGroup NewGroup(Analysis analysis)
        {
            analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar);
            analysis.m_Query = new MainController.AnalysisQuery();
            SpectrumGroup group = analysis.CreateGroup(1) as SpectrumGroup;
            group.CheckNeedAlgorithm();
            return group;
        }

        static SpectrumGroup NewGroup()
        {
            return NewGroup(new SpectrumPlugin().GetAnalysis(new XmlDocument().CreateElement("Analysis")));
        }

        // Hands one block of each channel to the pair's step and reads back the force spectrum.
        static int Spectrum(SpectrumGroup group, float[] force, float[] response, TimeSignal forceChannel, TimeSignal responseChannel, out float[] aps, out float[] freq)
        {
            TrigTimeSignal forceBlocks = group.AddRefSourceSignal(forceChannel);
            TrigTimeSignal responseBlocks = group.AddRespondSourceSignal(responseChannel);
            FRFAlgorithm frf = group.Algorithms.OfType<FRFAlgorithm>().Single();
            group.PrepareSample(new Sample_Info());

            forceBlocks.SaveBlockDataToBuffer(0, force.Length, force, new float[force.Length], false);
            responseBlocks.SaveBlockDataToBuffer(0, response.Length, response, new float[response.Length], false);
            forceBlocks.FireDataChangedEvent();

            aps = null;
            freq = null;
            return frf.GetApsSignal().ReadBlockDataFromBuffer(0, 0, BlockSize, ref aps, ref freq);
        }

        // The analysis manager finds the plug-in through the shipped Imports/plugin.xml under the
        // analysis' key (its plug-in information builds the WPF view and cannot load here); a 64 Hz tone of amplitude 2 on the force channel gives its power 2^2 = 4 on
        // the 64 Hz line (1 Hz lines: 1024 points at 1024 Hz), within the Hanning window's correction.
        [Fact]
        public void AToneOnTheForceChannelGivesItsPowerOnItsLine()
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                File.Copy(Path.Combine(Utility.BaseDir, "AnalysisSpectrum.dll"), Utility.ImportsDir + "AnalysisSpectrum.dll", true);
                AnalysisPluginManage plugins = new AnalysisPluginManage();
                Analysis analysis = plugins.GetAnalysis(SpectrumKey);
                Assert.IsType<SpectrumAnalysis>(analysis);
                Assert.Equal(SpectrumKey, analysis.AnalysisType);

                float[] aps, freq;
                int n = Spectrum(NewGroup(analysis), Tone(2f, 64f), Tone(1f, 64f), Channel("force"), Channel("response"), out aps, out freq);

                Assert.Equal(BlockSize, n);
                int peak = 0;
                for (int i = 1; i < n / 2; i++)
                    if (aps[i] > aps[peak]) peak = i;
                Assert.Equal(64f, freq[peak], 3);
                Assert.InRange(aps[peak], 3.99f, 4.02f);
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }

        // A block shorter than the analysis block size is not analysed.
        [Fact]
        public void AShortBlockGivesNoSpectrum()
        {
            float[] aps, freq;
            int n = Spectrum(NewGroup(), Tone(2f, 64f, BlockSize / 2), Tone(1f, 64f, BlockSize / 2), Channel("force"), Channel("response"), out aps, out freq);
            Assert.Equal(0, n);
        }

        // Channels sampled at different rates are not paired into a spectrum.
        [Fact]
        public void ChannelsOfDifferentSampleRatesGiveNoSpectrum()
        {
            float[] aps, freq;
            int n = Spectrum(NewGroup(), Tone(2f, 64f), Tone(1f, 64f), Channel("force"), Channel("response", 2048f), out aps, out freq);
            Assert.Equal(0, n);
        }

        // The analysis lists its force channels and their block signals apart from its response
        // channels, pairwise in the same order.
        [Fact]
        public void ForceAndResponseChannelsAreListedApartWithTheirBlockSignals()
        {
            SpectrumAnalysis analysis = new SpectrumPlugin().GetAnalysis(new XmlDocument().CreateElement("Analysis")) as SpectrumAnalysis;
            List<Signal> sources = null, blocks = null;
            analysis.FindSourceDesSignal(ref sources, ref blocks, true);
            Assert.Empty(sources);
            Assert.Empty(blocks);

            SpectrumGroup group = NewGroup(analysis);
            TimeSignal force = Channel("force"), response1 = Channel("response1"), response2 = Channel("response2");
            TrigTimeSignal forceBlocks = group.AddRefSourceSignal(force);
            TrigTimeSignal response1Blocks = group.AddRespondSourceSignal(response1);
            TrigTimeSignal response2Blocks = group.AddRespondSourceSignal(response2);

            analysis.FindSourceDesSignal(ref sources, ref blocks, true);
            Assert.Equal(new Signal[] { force }, sources);
            Assert.Equal(new Signal[] { forceBlocks }, blocks);
            analysis.FindSourceDesSignal(ref sources, ref blocks, false);
            Assert.Equal(new Signal[] { response1, response2 }, sources);
            Assert.Equal(new Signal[] { response1Blocks, response2Blocks }, blocks);
        }
    }
}
