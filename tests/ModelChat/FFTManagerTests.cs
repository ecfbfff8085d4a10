extern alias ModelChat;
using System;
using System.Collections.Generic;
using Algorithm;
using Xunit;
using VC = ModelChat::ViewControl;

namespace Tests.ModelChatTests
{
    // The model chart's panel (MainPanel, WPF) reads each measuring point's amplitude and phase at the cursor
    // from FFTManager, which keeps one spectrum per signal up to date as the signal's data arrives.
    public class FFTManagerTests
    {
        const int N = 1024;
        const float Fs = 1024f;

        static Signal RecordedSignal()
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSampleFreq(Fs);
            return signal;
        }

        // one block of a tone, stored after the blocks already in the signal, then announced
        static void Feed(Signal signal, long start, float freq, float amplitude)
        {
            float[] data = new float[N];
            for (int i = 0; i < N; i++)
                data[i] = amplitude * (float)Math.Sin(2 * Math.PI * freq * (start + i) / Fs);
            signal.SaveSerialDataToBuffer(0, start, N, data, 0, null, 0, true);
            signal.FireDataChangedEvent(true);
        }

        static VC.FFTManager Manager(Signal signal, bool isAverage)
        {
            return new VC.FFTManager(new List<Signal> { signal }, isAverage, N, (int)WIN_TYPE.WIN_TYPE_RECTANGLE, 0, 0f);
        }

        [Fact]
        public void ToneGivesItsAmplitudeAtItsLine()
        {
            Signal signal = RecordedSignal();
            VC.FFTManager manager = Manager(signal, false);

            float amp, phase;
            Assert.False(manager.GetCursorValue(signal, 64, out amp, out phase));

            Feed(signal, 0, 64f, 2f);
            Assert.True(manager.GetCursorValue(signal, 64, out amp, out phase));
            Assert.Equal(2f, amp, 2);
            Assert.True(manager.GetCursorValue(signal, 100, out amp, out phase));
            Assert.True(amp < 0.01f);
        }

        [Fact]
        public void AveragingAveragesTheBlocksAndSingleBlockKeepsTheLast()
        {
            Signal averaged = RecordedSignal();
            Signal single = RecordedSignal();
            VC.FFTManager avg = Manager(averaged, true);
            VC.FFTManager last = Manager(single, false);
            Feed(averaged, 0, 64f, 2f);
            Feed(averaged, N, 64f, 4f);
            Feed(single, 0, 64f, 2f);
            Feed(single, N, 64f, 4f);

            float amp, phase;
            // the linear average is taken over the blocks' powers: sqrt((2*2 + 4*4) / 2)
            Assert.True(avg.GetCursorValue(averaged, 64, out amp, out phase));
            Assert.Equal((float)Math.Sqrt(10), amp, 2);
            Assert.True(last.GetCursorValue(single, 64, out amp, out phase));
            Assert.Equal(4f, amp, 2);
        }

        [Fact]
        public void UnknownSignalGivesNothingAndPrepareSampleForgetsTheSpectrum()
        {
            Signal signal = RecordedSignal();
            VC.FFTManager manager = Manager(signal, false);
            Feed(signal, 0, 64f, 2f);

            float amp, phase;
            Assert.False(manager.GetCursorValue(RecordedSignal(), 64, out amp, out phase));
            Assert.Equal(0f, amp);

            manager.PrepareSample();
            Assert.False(manager.GetCursorValue(signal, 64, out amp, out phase));

            // after Dispose the signal's data no longer reaches the manager
            manager.Dispose();
            Feed(signal, N, 64f, 2f);
            Assert.False(manager.GetCursorValue(signal, 64, out amp, out phase));
        }
    }
}
