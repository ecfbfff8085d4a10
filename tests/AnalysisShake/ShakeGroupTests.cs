extern alias AnalysisShake;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Algorithm;
using Xunit;
using ShakeGroup = AnalysisShake::Algorithm.ShakeGroup;
using ShakeAlgParam = AnalysisShake::Algorithm.ShakeAlgParam;
using ShakeInfo = AnalysisShake::Algorithm.ShakeInfo;
using SignalChannel = AnalysisShake::Algorithm.SignalChannel;

namespace Tests.AnalysisShakeTests
{
    // The whole-body vibration group: one weighting per indicator, each with 23 one-third-octave band
    // weights taken from the weighting curve its indicator uses.
    public class ShakeGroupTests
    {
        [Fact]
        public void EachIndicatorGetsTheBandWeightsOfItsCurve()
        {
            ShakeGroup group = new ShakeGroup();
            group.InitParam();

            Assert.Equal(9, group.GetAllShakeParam().Count);
            ShakeAlgParam displacement = group.GetShakeInfo(0);
            ShakeAlgParam acceleration = group.GetShakeInfo(2);
            ShakeAlgParam kurtosis = group.GetShakeInfo(3);
            // curve 0 (Wd-like, horizontal), 1 and 2: the first band's weights of the three tables
            Assert.Equal(0, displacement.m_nShakeType);
            Assert.Equal(0.853f, displacement.GetFltNum(0));
            Assert.Equal(1, acceleration.m_nShakeType);
            Assert.Equal(0.418f, acceleration.GetFltNum(0));
            Assert.Equal(0.132f, acceleration.GetFltNum(22));
            Assert.Equal(2, kurtosis.m_nShakeType);
            Assert.Equal(0.843f, kurtosis.GetFltNum(0));
            Assert.Equal(0.8f, kurtosis.m_fltWeight);
        }

        // What is saved with the project comes back the same: block size, averaging and each weighting.
        [Fact]
        public void ASavedGroupLoadsWithTheSameWeightings()
        {
            ShakeGroup group = new ShakeGroup();
            group.InitParam();
            group.SetAnalysisBlockSize(2048);
            group.GetShakeInfo(4).m_fltWeight = 0.25f;

            XmlElement node = new XmlDocument().CreateElement("Group");
            group.SaveGroup(node);
            ShakeGroup loaded = new ShakeGroup();
            loaded.LoadGroup(node, Path.Combine(Path.GetTempPath(), "AnalysisShakeTests"), false, false);

            Assert.Equal(2048, loaded.GetAnalysisBlockSize());
            Assert.Equal(0.25f, loaded.GetShakeInfo(4).m_fltWeight);
            Assert.True(group.IsSameParamGroup(loaded));
        }

        // Nine accelerometer channels of 1 m/s² at 4 Hz (1024 Hz), linked as the shake view links
        // them: each channel's one-third-octave spectrum (ISO 2631-1's 23 bands, 0.5 Hz to
        // 80 Hz) has the tone in its 4 Hz band, and nothing in the 16 Hz band.
        [Fact]
        public void EachChannelsBandSpectrumHoldsTheToneInItsBand()
        {
            ShakeGroup group = new ShakeGroup();
            group.m_AlgorithmQuery = new DHQuery();
            group.InitParam();
            group.InitialGroup();
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            var alg = group.CreateShakeAlgorithm();
            Signal[] channels = Enumerable.Range(0, 9).Select(c =>
            {
                float[] data = Enumerable.Range(0, 2048).Select(i => (float)Math.Sin(2 * Math.PI * 4 * i / 1024.0)).ToArray();
                Signal signal = new Signal();
                signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
                signal.Reset();
                signal.SetValid(0);
                signal.SetSampleFreq(1024f);
                signal.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, null, 0, true);
                return signal;
            }).ToArray();
            alg.LinkSourceSignal(channels.Select((s, i) => new ShakeInfo(group, group.GetShakeInfo(i)) { Channel = new SignalChannel { TargetSignal = s } }).ToList());
            alg.UpdateDataSource(null, new DataChangedEventArgs(channels[0]));

            float[] y = null, x = null;
            Signal octave = alg.DesSignals[0];
            octave.ReadBlockDataFromBuffer(octave.GetBufferMaxBlockIndex(), 0, 24, ref y, ref x);
            Assert.Equal(4f, x[9]);
            Assert.Equal(9, Array.IndexOf(y, y.Take(23).Max()));
            Assert.True(y[9] > 0.7 && y[15] < 0.01);

            // A copy of the group (as a run's copy is made) has weightings of its own: a weight
            // changed on the copy leaves the original's algorithm as it was.
            float weight = alg.m_lstShakeAlgParam[4].m_fltWeight;
            ShakeGroup copy = (ShakeGroup)group.Clone(null, new PassParam { dictionary = new Dictionary<string, Signal>() }, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), true);
            copy.ChangeWeight(4, 0.25f);
            Assert.Equal(0.25f, copy.GetShakeAlg().m_lstShakeAlgParam[4].m_fltWeight);
            Assert.Equal(weight, alg.m_lstShakeAlgParam[4].m_fltWeight);
        }
    }
}
