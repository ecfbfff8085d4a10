extern alias ResonanceFreqModule;
using System;
using System.Linq;
using Algorithm;
using Xunit;
using RF = ResonanceFreqModule::MilaRix;

namespace Tests.ResonanceFreqModuleTests
{
    public class ResonanceFreqSignalItemTests
    {
        // The resonance view hands each channel's new samples to its item: the block's RMS drives the
        // excitation amplitude, and the FFT's peak and the frequency at it are the readings it shows.
        [Fact]
        public void BlockOfASine_GivesItsRmsAndItsSpectralPeakAtItsFrequency()
        {
            const float fs = 1024f;
            const int blockSize = 256;
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSampleFreq(fs);
            // 64 Hz, amplitude 2, on a 0.5 offset
            float[] samples = new float[blockSize];
            for (int i = 0; i < blockSize; i++)
                samples[i] = 0.5f + 2f * (float)Math.Sin(2 * Math.PI * 64 * i / fs);
            signal.SaveSerialDataToBuffer(0, 0, blockSize, samples);

            RF.ResonanceFreqSignalItem item = new RF.ResonanceFreqSignalItem(signal);
            item.SetCalibrateFreq(blockSize, 64f);
            Assert.Equal(0f, item.CalVirValue());

            Assert.Equal(1, item.FillData(new DATAPOS { nTotalDataPos = 0, nPerDataCount = blockSize }, 0));
            // the offset drops out; the deviation is the sample one (over n - 1 points)
            Assert.Equal(Math.Sqrt(2) * Math.Sqrt(blockSize / (blockSize - 1.0)), item.CalVirValue(), 3);

            float[] amplitudes = item.GetFFTData();
            float peak = item.CalMageValue();
            Assert.Equal(2f, peak, 2);
            // the view finds the peak's frequency by the peak value's place in the spectrum
            Assert.Equal(64f, item.GetXData()[amplitudes.ToList().IndexOf(peak)]);
        }
    }
}
