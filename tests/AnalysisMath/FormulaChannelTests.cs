extern alias AnalysisMath;
using System;
using System.Collections.Generic;
using Algorithm;
using PhrasesAnalysis;
using Xunit;
using VirChnAlgorithm = AnalysisMath::Algorithm.VirChnAlgorithm;
using VirChnGroup = AnalysisMath::Algorithm.VirChnGroup;

namespace Tests.AnalysisMathTests
{
    /// <summary>
    /// The formula channel as MathSetupModule opens it: the virtual-channel group, the window's
    /// binding of quoted names and VirChnAlgorithm.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class FormulaChannelTests
    {
        const string Formula = "'CH1'*2+Sqrt(Abs('CH2'))";

        static Signal TimeSignal(string name, float[] data)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.ChangeSignalName(name);
            signal.SetValid(0);     // a channel that is sampling
            signal.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, null, 0, true);
            return signal;
        }

        // What AnalysisMath.CreateGroup(0) makes (the analysis itself has WPF members Mono cannot
        // load): the group with the analysis's query, initialised.
        static VirChnGroup NewGroup()
        {
            VirChnGroup group = new VirChnGroup();
            group.m_AlgorithmQuery = new DHQuery();
            group.InitialGroup();
            return group;
        }

        // VirtualWindow.AnalysisMathExp: every token the parser types SymbolType.Signal names a
        // channel; it is bound by name and written back as its 'serial:type' key.
        static string Bind(string formula, List<Signal> channels, List<Signal> sources)
        {
            ExpressionAnslysis parser = new ExpressionAnslysis();
            parser.SetExpression(formula);
            parser.Run();
            Assert.True(parser.m_isSuccee);
            string back = formula;
            for (int i = 0; i < parser.m_expressstore.DataCount; i++)
            {
                if (!parser.m_expressstore.GetSymbolType(i).Equals(SymbolType.Signal))
                    continue;
                string name = parser.m_expressstore.GetValue(i);
                Signal signal = channels.Find(s => s.GetName() == name);
                Assert.NotNull(signal);
                sources.Add(signal);
                string key = signal.GetSerialNumber() + ":" + signal.GetSignalType();
                back = back.Replace("'" + name + "'", "'" + key + "'");
            }
            return back;
        }

        static VirChnAlgorithm Channel(string formula, Signal ch1, Signal ch2)
        {
            List<Signal> sources = new List<Signal>();
            string back = Bind(formula, new List<Signal> { ch1, ch2 }, sources);
            VirChnGroup group = NewGroup();
            group.LinkSourceSignal(sources);
            VirChnAlgorithm alg = (VirChnAlgorithm)group.Algorithms[0];
            alg.SetMathAndUIExpress(back, formula);
            alg.UpdateDataSource(null, new DataChangedEventArgs(ch1));
            return alg;
        }

        [Fact]
        public void Formula_BindsBothChannels_AndComputesEverySample()
        {
            float[] a = new float[1000], b = new float[1000];
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = (float)Math.Sin(i * 0.01);
                b[i] = (i % 7) - 3.5f;
            }
            VirChnAlgorithm alg = Channel(Formula, TimeSignal("CH1", a), TimeSignal("CH2", b));

            Assert.True(alg.IsSucess());
            Assert.Equal(2, alg.SourceSignals.Count);
            float[] y = null, jump = null;
            long n = alg.DesSignals[0].ReadSerialDataFromBuffer(0, 0, 1000, ref y, ref jump, false);
            Assert.Equal(1000, n);
            for (int i = 0; i < a.Length; i++)
                Assert.Equal(a[i] * 2 + (float)Math.Sqrt(Math.Abs(b[i])), y[i], 4);
        }

        [Fact]
        public void UnknownFunction_IsRefused_AndNoValueComputed()
        {
            Signal ch1 = TimeSignal("CH1", new float[] { 1, 2, 3 });
            Signal ch2 = TimeSignal("CH2", new float[] { 4, 9, 16 });
            ExpressionAnslysis parser = new ExpressionAnslysis();
            parser.SetExpression("'CH1'*2+Sqr(Abs('CH2'))");
            parser.Run();
            Assert.False(parser.m_isSuccee);
            Assert.Equal(ErrorType.O2, parser.m_ErrorType);
            Assert.Equal(8, parser.m_EroorIndex);

            // The window commits the formula anyway; the channel's own run refuses it.
            VirChnGroup group = NewGroup();
            group.LinkSourceSignal(new List<Signal> { ch1, ch2 });
            VirChnAlgorithm alg = (VirChnAlgorithm)group.Algorithms[0];
            alg.SetMathAndUIExpress("'" + ch1.GetSerialNumber() + ":" + ch1.GetSignalType() + "'*2+Sqr(Abs('"
                + ch2.GetSerialNumber() + ":" + ch2.GetSignalType() + "'))", "'CH1'*2+Sqr(Abs('CH2'))");
            alg.UpdateDataSource(null, new DataChangedEventArgs(ch1));
            Assert.False(alg.IsSucess());
            float[] y = null, jump = null;
            Assert.Equal(0, alg.DesSignals[0].ReadSerialDataFromBuffer(0, 0, 3, ref y, ref jump, false));
        }
    }
}
