extern alias FFTChat;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Algorithm;
using Xunit;
using VC = FFTChat::ViewControl;

namespace Tests.FFTChatTests
{
    public class FFTControlTests
    {
        const int N = 1024;
        const float Fs = 1024f;

        // FFTControl is a Windows Forms chart on BaseControl; its spectrum code is driven on an instance made
        // without its constructor (no window, no chart), with the settings a layout would load
        static VC.FFTControl Control(WIN_TYPE window, float geZhi)
        {
            var control = (VC.FFTControl)FormatterServices.GetUninitializedObject(typeof(VC.FFTControl));
            FFTAlgParam alg = new FFTAlgParam();
            alg.m_WindowParam = new WindowParam { m_nWinType = window };
            alg.m_fltGeZhi = geZhi;
            Set(control, "m_FFTAlgParam", alg);
            Set(control, "m_nAnalysisBlockSize", N);
            Set(control, "m_bAverage", true);
            return control;
        }

        static void Set(object o, string field, object value)
        {
            typeof(VC.FFTControl).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
        }

        static object Call(object o, string method, params object[] args)
        {
            return typeof(VC.FFTControl).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        internal static float[] Tone(float freq, float amplitude, float offset = 0)
        {
            float[] data = new float[N];
            for (int i = 0; i < N; i++)
                data[i] = offset + amplitude * (float)Math.Sin(2 * Math.PI * freq * i / Fs);
            return data;
        }

        // a line set up as the chart sets up each signal it shows (InitFFTChatParam)
        static VC.FFTChatParam Line(VC.FFTControl control)
        {
            Signal signal = new Signal();
            signal.SetSampleFreq(Fs);
            VC.FFTChatParam line = new VC.FFTChatParam { m_Signal = signal };
            Call(control, "InitFFTChatParam", line);
            return line;
        }

        static float[] Spectrum(VC.FFTControl control, VC.FFTChatParam line, float[] data)
        {
            Assert.True((bool)Call(control, "CalFFT", line.Spectrum, line.m_AddWindow, Fs, data, null));
            float[] amp = new float[N];
            Assert.True(VC.FFTControl.GetFftAmple(line.Spectrum, amp));
            return amp;
        }

        [Fact]
        public void ToneGivesItsAmplitudeAtItsFrequency()
        {
            VC.FFTControl control = Control(WIN_TYPE.WIN_TYPE_RECTANGLE, 0);
            float[] amp = Spectrum(control, Line(control), Tone(64f, 2f));

            int peak = 1;
            for (int i = 1; i < N / 2; i++)
                if (amp[i] > amp[peak]) peak = i;
            Assert.Equal(64, peak);
            Assert.Equal(2f, amp[peak], 2);
            Assert.True(amp[100] < 0.01f);
        }

        [Fact]
        public void FlatTopIsComputedWithAHanningWindowAndStillReported()
        {
            VC.FFTControl control = Control(WIN_TYPE.WIN_TYPE_FLATTOP, 0);
            VC.FFTChatParam line = Line(control);
            float[] amp = Spectrum(control, line, Tone(64f, 2f));

            // a Hanning window spreads a tone on a line over the two lines beside it only (a flat-top one over more)
            Assert.True(amp[63] > 0.5f && amp[65] > 0.5f);
            Assert.True(amp[62] < 0.01f && amp[66] < 0.01f);
            Assert.Equal(WIN_TYPE.WIN_TYPE_FLATTOP, control.GetWindowType());
        }

        [Fact]
        public void OffsetIsRemovedOnlyWhenALineSpacingIsSet()
        {
            VC.FFTControl kept = Control(WIN_TYPE.WIN_TYPE_RECTANGLE, 0);
            VC.FFTControl removed = Control(WIN_TYPE.WIN_TYPE_RECTANGLE, 1f);

            Assert.True(Spectrum(kept, Line(kept), Tone(64f, 2f, 3f))[0] > 1f);
            Assert.True(Spectrum(removed, Line(removed), Tone(64f, 2f, 3f))[0] < 0.01f);
        }

        [Theory]
        [InlineData(5, "Vrms^2/Hz")]
        [InlineData(10, "V")]
        public void UnitFollowsTheSpectrumType(int spectrumType, string unit)
        {
            VC.FFTControl control = Control(WIN_TYPE.WIN_TYPE_RECTANGLE, 0);
            Assert.Equal(unit, Call(control, "GetSignalUnit", spectrumType, "V"));
        }
    }
}
